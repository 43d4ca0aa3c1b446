/*
 * Shop screen references. Shop_Manager wires the buy and social-reward buttons, and Ui_Manager
 * wires back_Btn.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_Gui : Gui_Base
{
    public Text consumables_Txt;
    public Button back_Btn;
    public Button facebookReward_Btn;
    public Button twitterReward_Btn;

    [Header("Boss Troops")]
    public Button buyGuard_Btn;
    public Button buyFireDragon_Btn;
    public Button buyMage_Btn;
    public Button buyRider_Btn;
    public Button buyIceDragon_Btn;
}
