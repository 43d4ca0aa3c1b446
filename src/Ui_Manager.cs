/*
 * Drives the game's interface: it holds inspector references to the gameplay managers, ad managers
 * and every GUI panel, and sets them up when the scene starts. Awake applies saved one-time state
 * and which social reward buttons are shown. Start rewrites many labels with Chinese text, lays
 * out the canvas, picks the profile, balance or level-creation mode, restores unlocked troops and
 * enables VIP if a subscription exists. While enabled, it listens to the rewarded-ad events of
 * both ad managers. The later helpers copy gold, army and consumable counts into the setup, shop,
 * multiplayer and game-over texts.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;

using DG.Tweening;

public partial class Ui_Manager : MonoBehaviour
{
    //Store stuff
    [Header("Store Stuff")]
    public InAppManager inAppManager;
    public FeaturesManager featuresManager;

    //References
    [Header("References")]
    public Level_Manager level_Manager;
    public Shop_Manager shop_Manager;
    public Audio_Manager audio_Manager;
    public ShareManager shareManager;
    public PackagesManager packagesManager;
    public PlayerPrefs_Players playerPrefs_Players;
    public GameController gc;
    public AudioBattleManager audioBattleManager;
    public ConnectionScreen connectionScreen;
    public MultiplayerController multiplayerController;

    //Guis
    [Header("Main Guis")]
    public Main_Gui main_Gui;
    public Settings_Gui settings_Gui;
    public InApp_Gui inApp_Gui;
    public SetUpArmy_Gui setUpArmy_Gui;
    public Game_Gui game_Gui;
    public Shop_Gui shop_Gui;
    public MultiplayerConnect_Gui multiplayerConnect_Gui;
    public LevelStats_Gui levelStats_Gui;
    public GameOver_Gui gameOver_Gui;
    public Pause_Gui pause_Gui;
    public Message_Gui message_Gui;
    public Vip_Gui vip_Gui;
    public RateInfo_Gui rateInfo_Gui;
    public ToastCustom_Gui toastCustom_Gui;
    public Animation_Gui animation_Gui;
    public Loading_Gui loading_Gui;

    //Aspect Ratios
    public RectTransform[] AspectRatioRects;

    //Components
    [Header("Components Guis")]
    public GameObject Canvas;
    public CanvasScaler canvasScaler;

    //Ads
    [Header("Ads Managers")]
    public UnityAds_Manager unityAds_Manager;
    public Admob_Manager admob_Manager;

    private Custom_CameraType currentCamera;
    /// <summary>
    /// Starts at Best rather than the enum default, so this has a defined value before any camera
    /// switch has stored one.
    /// </summary>
    private Custom_CameraType lastCamera = Custom_CameraType.Best;

    [HideInInspector] public bool multiplayerStarted;
    private bool isPlayerReady;
    [HideInInspector] public bool isEnemyReady;
    private bool isVIPEnabled;
    private bool canRate;
    private bool isShow;
    private bool isOpen;

    private string playerName = "Player";
    private string enemyName = "Player";
    /// <summary>
    /// Public but hidden in the inspector, so other components can read or set it without it
    /// showing in the editor.
    /// </summary>
    [HideInInspector] public EventResultTroop previousResult;

    private List<RectTransform> PlayerChildRects = new List<RectTransform>();
    private List<RectTransform> EnemyChildRects = new List<RectTransform>();
    private List<Image> ResultImages = new List<Image>();

    private int roundsCounter = 2;
    private int roundsAds = 2;
    private float timeBetweenInterstitial = 300;
    private float time = 0.2f;

    private DateTime referenceTime;
    private DateTime currentDate;
    private TimeSpan difference;

    private float lastTimeInterstitial;

    /// <summary>
    /// A single cached one-second wait that coroutines can reuse instead of creating a new
    /// WaitForSeconds on each yield.
    /// </summary>
    private WaitForSeconds delay = new WaitForSeconds(1);

    private void Awake()
    {
        // The open-GUI state is set first, so that the back button has a defined state before any
        // panel opens.
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);

        // Raises DOTween's tweener and sequence pool capacities to 2500 each up front, so the
        // pools need not grow during play.
        DOTween.SetTweensCapacity(2500, 2500);

        Canvas.SetActive(true);

        // First-run grant: 250 consumables are saved and the flag is cleared. PlayerPrefs.Save
        // writes both to disk at once, so a restart cannot grant the gift again.
        if (PlayerPrefs_Saves.LoadRunOnlyOnce())
        {
            PlayerPrefs_Saves.SaveConsumables(250);
            PlayerPrefs_Saves.SaveRunOnlyOnce(false);
            PlayerPrefs.Save();
        }

        // The Facebook and Twitter reward buttons are shown only while their saved flags are true;
        // each is switched off explicitly otherwise, whatever the scene had.
        if (PlayerPrefs_Saves.LoadFacebookReward())
        {
            shop_Gui.facebookReward_Btn.gameObject.SetActive(true);
        }
        else
        {
            shop_Gui.facebookReward_Btn.gameObject.SetActive(false);
        }

        if (PlayerPrefs_Saves.LoadTwitterReward())
        {
            shop_Gui.twitterReward_Btn.gameObject.SetActive(true);
        }
        else
        {
            shop_Gui.twitterReward_Btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Everything in Start runs after every Awake in the scene, so the saved state applied in Awake
    /// is already in place here.
    /// </summary>
    void Start()
    {
        print("system.out Ui_Manager Start Canvas..............."+Canvas);
        print("system.out Ui_Manager Start canvasScaler..............."+canvasScaler);

        main_Gui.vip_Btn.gameObject.SetActive(false);
        main_Gui.shop_Btn.gameObject.SetActive(true);
        main_Gui.inApp_Btn.gameObject.SetActive(false);

        // Looked up by a hard-coded hierarchy path. If a child is renamed, Find returns null and
        // the call throws, as do the label lookups below.
        canvasScaler.transform.Find("Shop_Panel/BossButtonsInApp_Panel").gameObject.SetActive(false);

        settings_Gui.settings_Btn.transform.Find("Label").GetComponent<Text>().text = "设  置";
        settings_Gui.tutorial_Btn.transform.Find("Label").GetComponent<Text>().text = "教  程";
        settings_Gui.levelstats_Btn.transform.Find("Label").GetComponent<Text>().text = "状  态";

        // GetComponentInChildren<Transform>() returns the Content transform itself, and iterating
        // a Transform yields its direct children, so only the immediate "Message" entries are
        // visited.
        foreach (Transform child in settings_Gui.tutorialContent.transform.Find("Scroll View Tutorial/Content").GetComponentInChildren<Transform>())
        {
            if (child.gameObject.name == "Message")
            {
                string text = child.transform.Find("Message_Txt").GetComponent<Text>().text;
                // Messages are matched by their English opening words. Text that has already been
                // replaced no longer matches, and other messages are left as they are.
                if (text.StartsWith("Tap the buttons") == true)
                {
                    child.transform.Find("Message_Txt").GetComponent<Text>().text = "<size=120>点击按钮选择你想在战场上部署的部队！</size>";
                } else if (text.StartsWith("Tap or swipe") == true)
                {
                    child.transform.Find("Message_Txt").GetComponent<Text>().text = "<size=120>轻触或轻扫灰色小按钮，放置当前选定的部队！</size>";
                }
            }
        }

        multiplayerConnect_Gui.thisCanvas.transform.Find("Multiplayer_Background/Title_Img/Label").GetComponent<Text>().text = "在   线";
        multiplayerConnect_Gui.infoPanel.transform.Find("Title").GetComponent<Text>().text = "胜利 5 次";
        multiplayerConnect_Gui.userNameInput.transform.Find("Placeholder").GetComponent<Text>().text = "请输入你的名字...";
        multiplayerConnect_Gui.loadingPanel.transform.Find("Background/Title").GetComponent<Text>().text = "正 在 匹 配 . . .";

        loading_Gui.thisCanvas.transform.Find("Title").GetComponent<Text>().text = "加 载 中 . . .";

        // The toast is rewritten only when it currently holds one of the two English team names;
        // any other text stays.
        if (toastCustom_Gui.toastMessage_Txt.text == "Blue Army")
        {
            toastCustom_Gui.toastMessage_Txt.text = "蓝  队";
        }
        else if (toastCustom_Gui.toastMessage_Txt.text == "Red Army")
        {
            toastCustom_Gui.toastMessage_Txt.text = "红  队";
        }

        setUpArmy_Gui.EnemyArmy_Toggle.transform.Find("Label").GetComponent<Text>().text = "红  队";
        setUpArmy_Gui.MyArmy_Toggle.transform.Find("Label").GetComponent<Text>().text = "蓝  队";

        setUpArmy_Gui.LegendaryArmyGroup.transform.Find("Content/Guard_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "守卫士";
        setUpArmy_Gui.LegendaryArmyGroup.transform.Find("Content/Mage_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "魔法师";
        setUpArmy_Gui.LegendaryArmyGroup.transform.Find("Content/Rider_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "骑士";
        setUpArmy_Gui.LegendaryArmyGroup.transform.Find("Content/IceDragon_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "冰龙";
        setUpArmy_Gui.LegendaryArmyGroup.transform.Find("Content/FireDragon_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "火龙";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Hammer_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "击锤士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Dual Axes_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "狂燥士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/DualSwords_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "斗剑士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/HorseMan_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "骑兵师";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Boxer_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "斗士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/GiantClub_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "棍棒巨人";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/BallistaMan_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "石弩师";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Ninja_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "忍者士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Axe_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "斧头士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/GrenadeThrower_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "炸弹师";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Giant_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "巨人";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Knight_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "骑士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/2HSword_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "勇士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/CannonMan_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "大炮师";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Viking_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "维京士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/CatapultMan_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "投石师";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/M16_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "突击枪士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/RangedHorseMan_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "矛枪骑师";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Musketeer_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "火枪士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/AxeThrower_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "狂战士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Pistol_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "枪士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Samurai_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "武士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Bow_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "弓箭士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Commando_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "突击士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/CrossBow_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "射箭士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Bomber_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "炸药士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Shield_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "防御士";
        setUpArmy_Gui.ClassicArmyGroup.transform.Find("Content/Spear_Toggle/Army_Img/Name_Txt").GetComponent<Text>().text = "矛枪士";

        // The loading screen is shown only in normal play, not in profile or level-creation mode.
        if (!level_Manager.IsProfile && !level_Manager.CreateLevels)
        {
            Loading();
        }

        // The canvas is initialised and the aspect rects are squared before the cameras and mode
        // checks run. SetEnemyArmyLevel comes after CheckProfileOrBalance, so its panel setup is
        // applied last.
        CanvasInitialize();
        SetAspectRatioRects();
        InitCameras();
        CheckProfileOrBalance();
        SetEnemyArmyLevel();
        SetStateRestoreBtn();

        // Each lockable troop has its own saved flag. When a flag reads false, the matching Unlock
        // method runs with false, applying the saved state to the interface at startup.
        if (PlayerPrefs_Saves.LoadLockedPlayers() == false)
        {
            UnlockAllPlayers(false);
        }

        if (PlayerPrefs_Saves.LoadLockedGuard() == false)
        {
            UnlockGuard(false);
        }

        if (PlayerPrefs_Saves.LoadLockedFireDragon() == false)
        {
            UnlockFireDragon(false);
        }

        if (PlayerPrefs_Saves.LoadLockedMage() == false)
        {
            UnlockMage(false);
        }

        if (PlayerPrefs_Saves.LoadLockedRider() == false)
        {
            UnlockRider(false);
        }

        if (PlayerPrefs_Saves.LoadLockedIceDragon() == false)
        {
            UnlockIceDragon(false);
        }
        // Read from a static field on InAppManager, not from the inAppManager instance referenced
        // above.
        if (InAppManager.HAS_SUBSCRIPTION == true)
        {
            EnableVIP();
        }
    }

    /// <summary>
    /// Both ad managers expose static events, which keep a reference to this handler. Unsubscribing
    /// in OnDisable keeps a disabled or destroyed manager from still receiving reward callbacks.
    /// </summary>
    private void OnEnable()
    {
        UnityAds_Manager.eventRewarded += RewardedCompleted;
        Admob_Manager.eventRewarded += RewardedCompleted;
    }

    private void OnDisable()
    {
        UnityAds_Manager.eventRewarded -= RewardedCompleted;
        Admob_Manager.eventRewarded -= RewardedCompleted;
    }

    void Update()
    {
        // On Android, Unity reports the system back button as the Escape key, so this also handles
        // the Escape key in the editor and on desktop.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Android_BackButton();
        }
    }

    /// <summary>
    /// Runs only in level-creation mode. It opens the setup panel in red-army editing form: the red
    /// background is shown, the enemy buttons and set-enemy button appear, and the player buttons
    /// and all three play-mode UI groups are hidden.
    /// </summary>
    private void SetEnemyArmyLevel()
    {
        if (level_Manager.CreateLevels == true)
        {
            OpenSetUpArmyPanel();
            main_Gui.SetCanvas(false);
            setUpArmy_Gui.background_Img.sprite = setUpArmy_Gui.redArmyBackground;
            setUpArmy_Gui.setEnemyArmy_Btn.gameObject.SetActive(true);
            setUpArmy_Gui.ButtonsPanel.SetActive(false);
            setUpArmy_Gui.EnemyButtonsPanel.SetActive(true);
            setUpArmy_Gui.PlayLevels_UIs.SetActive(false);
            setUpArmy_Gui.PlayCustom_UIs.SetActive(false);
            setUpArmy_Gui.PlayMultiplayer_UIs.SetActive(false);
            level_Manager.SetLevelDesignCreate();
        }
    }

    /// <summary>
    /// Profile mode is checked before balance, so if both flags are set only the profile branch
    /// runs. Either branch skips the start menu, loads the Ruins design and swaps the main canvas
    /// for the game canvas.
    /// </summary>
    private void CheckProfileOrBalance()
    {
        if (level_Manager.IsProfile == true)
        {
            level_Manager.SetStartMenu(false);
            level_Manager.ProfileArmy();
            level_Manager.SetLevelDesign(LevelDesign.Ruins);
            main_Gui.SetCanvas(false);
            game_Gui.SetCanvas(true);
        }
        else if (level_Manager.IsBalance == true)
        {
            level_Manager.SetStartMenu(false);
            level_Manager.SpawnEnemyArmyBalance();
            level_Manager.SpawnPlayerArmyBalance();
            level_Manager.SetLevelDesign(LevelDesign.Ruins);
            main_Gui.SetCanvas(false);
            game_Gui.SetCanvas(true);
        }
    }

    /// <summary>
    /// Folds the rect's pixel offsets into its anchors as fractions of setUpArmy_Gui.SizeButtons,
    /// then zeroes the offsets, so the rect scales with its parent. Example: anchorMin.x 0.2,
    /// offsetMin.x 50 and width 500 give a new anchorMin.x of 0.3.
    /// </summary>
    private void SetAnchors(RectTransform tempRect)
    {
        Vector2 parentSize = setUpArmy_Gui.SizeButtons;

        Vector2 newAnchorsMin = new Vector2(tempRect.anchorMin.x + (tempRect.offsetMin.x / parentSize.x), tempRect.anchorMin.y + (tempRect.offsetMin.y / parentSize.y));
        Vector2 newAnchorsMax = new Vector2(tempRect.anchorMax.x + (tempRect.offsetMax.x / parentSize.x), tempRect.anchorMax.y + (tempRect.offsetMax.y / parentSize.y));

        tempRect.anchorMin = newAnchorsMin;
        tempRect.anchorMax = newAnchorsMax;
        tempRect.offsetMin = tempRect.offsetMax = new Vector2(0, 0);
    }

    private void SetAspectRatioRects()
    {
        for (int i = 0; i < AspectRatioRects.Length; i++)
        {
            SetAspectRatioSize(AspectRatioRects[i]);
        }
    }

    /// <summary>
    /// Makes the rect square using its shorter side, for example 300×200 becomes 200×200. Equal
    /// sides take the else branch with the same result. SetSizeWithCurrentAnchors keeps the anchors
    /// and resizes around the pivot.
    /// </summary>
    private void SetAspectRatioSize(RectTransform tempRect)
    {
        Vector2 auxSize = tempRect.rect.size;
        float result = 0;
        if (auxSize.x < auxSize.y)
        {
            result = auxSize.x;
        }
        else
        {
            result = auxSize.y;
        }
        tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, result);
        tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, result);
    }

    /// <summary>
    /// The shop, multiplayer and game-over screens all show the same saved consumable count. Each
    /// call refreshes all three so they stay in step.
    /// </summary>
    public void SetConsumablesTexts()
    {
        shop_Gui.consumables_Txt.text = string.Empty + PlayerPrefs_Saves.LoadConsumables();
        multiplayerConnect_Gui.consumables_Txt.text = string.Empty + PlayerPrefs_Saves.LoadConsumables();
        gameOver_Gui.consumables_Txt.text = string.Empty + PlayerPrefs_Saves.LoadConsumables();
    }

    public void SetMultiplayWinsText()
    {
        multiplayerConnect_Gui.wins_Txt.text = string.Empty + PlayerPrefs_Saves.LoadMultiplayerWins();
    }

    /// <summary>
    /// Fills the setup panel from Level_Manager's current values. The level label shows levelIndex
    /// plus one, so index 0 displays as level 1. The army count shows the active player troops over
    /// maxArmy.
    /// </summary>
    private void SetAvailableTexts()
    {
        setUpArmy_Gui.level_Txt.text = "关卡 " + (level_Manager.levelIndex + 1);
        setUpArmy_Gui.gold_Txt.text = string.Empty + level_Manager.availableGold;
        setUpArmy_Gui.armyNumberTop_Txt.text = string.Empty + level_Manager.CountActiveArmyPlayer();
        setUpArmy_Gui.armyNumberBottom_Txt.text = string.Empty + level_Manager.maxArmy;
        setUpArmy_Gui.bonusGold_Txt.text = "+" + level_Manager.bonusGoldValue;
        setUpArmy_Gui.bonusArmy_Txt.text = "+" + level_Manager.bonusArmyValue;
        setUpArmy_Gui.multiAvailableBlueGold_Txt.text = string.Empty + level_Manager.tempUserAvailableGold;
        setUpArmy_Gui.multiAvailableRedGold_Txt.text = string.Empty + level_Manager.tempEnemyAvailableGold;
        // levelIndex is also used to index LevelsValues, so it must be within that array's range.
        // Boss levels turn the label red, and other levels reset it to white.
        if (level_Manager.LevelsValues[level_Manager.levelIndex].isBossLevel == true)
        {
            setUpArmy_Gui.level_Txt.color = Color.red;
        }
        else
        {
            setUpArmy_Gui.level_Txt.color = Color.white;
        }
    }

    /// <summary>
    /// The two gold labels themselves hold the running custom-mode totals. Both are parsed with
    /// int.Parse, so any non-integer text throws a FormatException. The price changes only the army
    /// whose button panel is active, and the player panel is checked first. Example: blue shows
    /// 120, AddTroop with a price of 30 gives 150, and RemoveTroop gives 90. Other result values,
    /// or neither panel active, write both totals back unchanged.
    /// </summary>
    private void SetArmiesGoldCustom(int tempPrice, EventResultTroop tempResult)
    {
        int blueArmyGold = int.Parse(setUpArmy_Gui.armyBlueGold_Txt.text);
        int redArmyGold = int.Parse(setUpArmy_Gui.armyRedGold_Txt.text);

        if (setUpArmy_Gui.ButtonsPanel.activeInHierarchy == true)
        {
            if (tempResult == EventResultTroop.AddTroop)
            {
                blueArmyGold = blueArmyGold + tempPrice;
            }
            else if (tempResult == EventResultTroop.RemoveTroop)
            {
                blueArmyGold = blueArmyGold - tempPrice;
            }
        }
        else if (setUpArmy_Gui.EnemyButtonsPanel.activeInHierarchy == true)
        {
            if (tempResult == EventResultTroop.AddTroop)
            {
                redArmyGold = redArmyGold + tempPrice;
            }
            else if (tempResult == EventResultTroop.RemoveTroop)
            {
                redArmyGold = redArmyGold - tempPrice;
            }
        }

        setUpArmy_Gui.armyBlueGold_Txt.text = string.Empty + blueArmyGold;
        setUpArmy_Gui.armyRedGold_Txt.text = string.Empty + redArmyGold;
    }

    /// <summary>
    /// Resets the blue total to "0", so the next SetArmiesGoldCustom starts counting from zero.
    /// </summary>
    private void ResetBlueArmyGoldCustom()
    {
        setUpArmy_Gui.armyBlueGold_Txt.text = string.Empty + 0;
    }

    private void ResetRedArmyGoldCustom()
    {
        setUpArmy_Gui.armyRedGold_Txt.text = string.Empty + 0;
    }

    /// <summary>
    /// The multiplayer counterpart of SetAvailableTexts: it refreshes only the two temporary
    /// available-gold labels, for example after either side spends gold.
    /// </summary>
    public void SetAvailableTextsMultiplayer()
    {
        setUpArmy_Gui.multiAvailableBlueGold_Txt.text = string.Empty + level_Manager.tempUserAvailableGold;
        setUpArmy_Gui.multiAvailableRedGold_Txt.text = string.Empty + level_Manager.tempEnemyAvailableGold;
    }
}
