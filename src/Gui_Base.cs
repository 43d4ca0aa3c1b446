/*
 * Shared by every screen: SetCanvas switches only the Canvas component, leaving the object and its
 * children active.
 */
using UnityEngine;

public class Gui_Base : MonoBehaviour
{
    public Canvas thisCanvas;
    public CanvasGroup thisCanvasGroup;

    public void SetCanvas(bool state)
    {
        thisCanvas.enabled = state;
    }
}
