/*
 * References for the multiplayer connect screen. Ui_Manager binds its back, ready, cancel and
 * daily-reward buttons in CanvasInitialize. It shows or hides loadingPanel through
 * OpenConnectScreen and CloseConnectScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerConnect_Gui : Gui_Base
{
    public Button back_Btn;
    public Button ready_Btn;
    public Button cancel_Btn;
    public Button dailyReward_Btn;

    public InputField userNameInput;
    public Text consumables_Txt;
    public Text wins_Txt;
    public Text dailyRewardWait_Txt;

    public GameObject infoPanel;
    public GameObject counterPanel;
    public GameObject loadingPanel;
    public GameObject exclamationImg;

    public Image[] StarImages;
    public Sprite star_On;
    public Sprite star_Off;

    [HideInInspector] public bool moving;
    [HideInInspector] public bool daily_moving;
}
