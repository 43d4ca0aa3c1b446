/*
 * Message panel with its text and the OK button that Ui_Manager binds to CloseMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message_Gui : Gui_Base
{
    public Text Message_Txt;
    public Button ok_Btn;
}
