/*
 * Drives the single battle AudioSource: it plays, stops, mutes and unmutes it. Muting leaves
 * playback running, and every call except play logs a line.
 */
using UnityEngine;

public class AudioBattleManager : MonoBehaviour
{
    public AudioSource battleAudio;

    public void PlayAudio_Battle()
    {
        battleAudio.Play();
    }

    public void MuteAudio()
    {
        battleAudio.mute = true;
        print("sound: battle muted");
    }

    public void UnmuteAudio()
    {
        battleAudio.mute = false;
        print("sound: battle unmuted");
    }

    public void StopAudio_Battle()
    {
        battleAudio.Stop();
        print("sound: battle stopped");
    }
}
