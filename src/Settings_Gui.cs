/*
 * Settings screen with three tab buttons; ShowSettingsTab activates only one content object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings_Gui : Gui_Base
{
    public Button settings_Btn;
    public Button tutorial_Btn;
    public Button levelstats_Btn;
    public Button back_Btn;
    public Button restore_Btn;

    public GameObject settingsContent;
    public GameObject tutorialContent;
    public GameObject levelStatsContent;
}
