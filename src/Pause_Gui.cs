/*
 * Pause panel whose two buttons Ui_Manager binds to Resume and MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause_Gui : Gui_Base
{
    public Button resume_Btn;
    public Button menu_Btn;
}
