/*
 * Plays one of four clips through a single AudioSource as a one-shot, so effects overlap rather
 * than cut each other off.
 */
using UnityEngine;

public class Audio_Manager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip addTroop;
    public AudioClip removeTroop;
    public AudioClip failAddTroop;
    public AudioClip menuClick;

    public void AddTroop()
    {
        audioSource.PlayOneShot(addTroop);
    }

    public void RemoveTroop()
    {
        audioSource.PlayOneShot(removeTroop);
    }

    public void FailAddTroop()
    {
        audioSource.PlayOneShot(failAddTroop);
    }

    public void MenuClick()
    {
        audioSource.PlayOneShot(menuClick);
    }
}
