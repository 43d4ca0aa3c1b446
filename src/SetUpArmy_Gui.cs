/*
 * Holds the army set-up screen's references for campaign, custom and multiplayer play, grouped
 * under Inspector headers. Ui_Manager binds its buttons and toggles, builds square buttons under
 * the player and enemy section rects, and shows just one of PlayLevels_UIs, PlayCustom_UIs or
 * PlayMultiplayer_UIs, chosen by game mode. In multiplayer it swaps the name backgrounds between
 * normal and ready sprites as each side becomes ready. Its one method shows or hides the main
 * buttons together.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUpArmy_Gui : Gui_Base
{
    [Header("Buttons")]
    public Button play_Btn;
    public Button back_Btn;
    public Button nextLevel_Btn;
    public Button previousLevel_Btn;
    public Button bonusGold_Btn;
    public Button bonusArmy_Btn;
    public Button closeToggles_Btn;
    public Button closeEnemyToggles_Btn;
    public Button setEnemyArmy_Btn;

    [Header("Texts")]
    public Text level_Txt;
    public Text gold_Txt;
    public Text armyNumberTop_Txt;
    public Text armyNumberBottom_Txt;
    public Text bonusGold_Txt;
    public Text bonusArmy_Txt;
    public Text armyBlueGold_Txt;
    public Text armyRedGold_Txt;
    public Text multiAvailableBlueGold_Txt;
    public Text multiAvailableRedGold_Txt;
    public Text multi_player_Txt;
    public Text multi_enemy_Txt;
    public Text multiTime_Txt;

    /// <summary>
    /// OpenSetUpArmy puts both name backgrounds on their normal sprites for multiplayer, and the
    /// ready handlers switch them to the ready sprites.
    /// </summary>
    [Header("Backgrounds")]
    public Image background_Img;
    public Sprite blueArmyBackground;
    public Sprite redArmyBackground;
    public Image playerNameBG;
    public Image enemyNameBG;
    public Sprite normalBlueBG;
    public Sprite normalRedBG;
    public Sprite readyBlueBG;
    public Sprite readyRedBG;

    [Header("Panels")]
    public GameObject LockedPanel;
    public GameObject PlayLevels_UIs;
    public GameObject PlayCustom_UIs;
    public GameObject PlayMultiplayer_UIs;
    public GameObject ButtonsPanel;
    public GameObject EnemyButtonsPanel;
    public GameObject SelectQuadButtons;
    public GameObject EnemySelectQuadButtons;
    public GameObject ButtonSample;
    public GameObject ButtonArmySample;
    public RectTransform ButtonsRect;
    public RectTransform EnemyButtonsRect;

    /// <summary>
    /// The single-player and multiplayer toggles for each side share one handler. ClassicArmyGroup
    /// and LegendaryArmyGroup parent the troop toggles, which TroopToggle finds by path.
    /// </summary>
    [Header("Toggles")]
    public Toggle MyArmy_Toggle;
    public Toggle EnemyArmy_Toggle;
    public Toggle MyArmyMulti_Toggle;
    public Toggle EnemyArmyMulti_Toggle;
    public Toggle ClassicArmy_Toggle;
    public Toggle LegendaryArmy_Toggle;
    public CanvasGroup ClassicArmyGroup;
    public CanvasGroup LegendaryArmyGroup;
    public Color toggleSelected = Color.white;
    public Color toggleNotSelected = new Color(0.5f, 0.5f, 0.5f);

    [Header("Player Sections")]
    public RectTransform BackTopButtonsRect;
    public RectTransform BackBottomButtonsRect;
    public RectTransform FrontTopButtonsRect;
    public RectTransform FrontBottomButtonsRect;
    public CanvasGroup BackTopButtonsGroup;
    public CanvasGroup BackBottomButtonsGroup;
    public CanvasGroup FrontTopButtonsGroup;
    public CanvasGroup FrontBottomButtonsGroup;

    [Header("Enemy Sections")]
    public RectTransform EnemyBackTopButtonsRect;
    public RectTransform EnemyBackBottomButtonsRect;
    public RectTransform EnemyFrontTopButtonsRect;
    public RectTransform EnemyFrontBottomButtonsRect;
    public CanvasGroup EnemyBackTopButtonsGroup;
    public CanvasGroup EnemyBackBottomButtonsGroup;
    public CanvasGroup EnemyFrontTopButtonsGroup;
    public CanvasGroup EnemyFrontBottomButtonsGroup;

    public Vector2 SizeButtons = new Vector2(400, 400);
    public float alphaAdButtons = 0.5f;

    /// <summary>
    /// Changes only play, back, both level arrows and both bonus buttons; the close-toggle buttons
    /// and setEnemyArmy_Btn keep their current state.
    /// </summary>
    public void SetButtons(bool state)
    {
        play_Btn.gameObject.SetActive(state);
        back_Btn.gameObject.SetActive(state);
        nextLevel_Btn.gameObject.SetActive(state);
        previousLevel_Btn.gameObject.SetActive(state);
        bonusGold_Btn.gameObject.SetActive(state);
        bonusArmy_Btn.gameObject.SetActive(state);
    }
}
