/*
 * A screen whose only control of its own is the back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class InApp_Gui : Gui_Base
{
    public Button back_Btn;
}
