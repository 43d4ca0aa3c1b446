/*
 * Loading screen panel that exposes a single delay value set in the Inspector.
 */
using UnityEngine;

public class Loading_Gui : Gui_Base
{
    public float Loading_Delay = 2f;
}
