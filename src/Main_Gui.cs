/*
 * Main menu panel whose buttons Ui_Manager binds to the game modes, settings, shop, in-app and VIP
 * screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class Main_Gui : Gui_Base
{
    public Button campaign_Btn;
    public Button custom_Btn;
    public Button multiplayer_Btn;
    public Button settings_Btn;
    public Button shop_Btn;
    public Button inApp_Btn;
    public Button vip_Btn;
}
