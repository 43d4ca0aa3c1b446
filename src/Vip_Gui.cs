/*
 * Extends Gui_Base with public references to two Text labels and a back Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Vip_Gui : Gui_Base
{
    public Text subscriptionButton_Text;
    public Text subscriptionInfo_Text;
    public Button back_Btn;
}
