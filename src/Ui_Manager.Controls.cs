/*
 * Wires the menu, set-up, game and game-over controls to Ui_Manager's handlers. It also runs the
 * set-up screen's transitions, troop locking and the multiplayer ready countdown. CanvasInitialize
 * binds every button and toggle once and then builds the set-up squares and starting state; later,
 * OpenSetUpArmy fades an overlay in, prepares the screen for the current game mode under it, and
 * fades it out. A troop toggle's interactable flag is its lock state: IsTroopUnlocked reads it and
 * the Unlock methods set it. In multiplayer each side becomes ready by countdown or by message,
 * and the battle starts once both are ready.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class Ui_Manager : MonoBehaviour
{
    /// <summary>
    /// Seconds left in the multiplayer set-up countdown. MultiplayerSetTime sets it and
    /// MultiplayerTime_CR decrements it.
    /// </summary>
    private int multiplayerTime;

    /// <summary>
    /// Binds the private handlers to their controls, as the scene's events would, and builds the
    /// set-up squares and the level-stats images. Runs first in Start.
    /// </summary>
    private void CanvasInitialize()
    {
        // gameMode must be set before OpenSetUpArmy, because its coroutine branches on the mode
        // after the fade-in.
        main_Gui.campaign_Btn.onClick.AddListener(() => { level_Manager.gameMode = GameMode.Campaign; OpenSetUpArmy(); });
        main_Gui.custom_Btn.onClick.AddListener(() => { level_Manager.gameMode = GameMode.Custom; OpenSetUpArmy(); });
        // Multiplayer opens the connect screen first, not the set-up screen.
        main_Gui.multiplayer_Btn.onClick.AddListener(() => { level_Manager.gameMode = GameMode.Multiplayer; SetDailyRewardPanels(); OpenMultiplayerConnect(); });
        main_Gui.settings_Btn.onClick.AddListener(OpenMainToSetting);
        main_Gui.shop_Btn.onClick.AddListener(OpenShop);
        main_Gui.inApp_Btn.onClick.AddListener(OpenMainToInApp);
        main_Gui.vip_Btn.onClick.AddListener(OpenVip);

        settings_Gui.settings_Btn.onClick.AddListener(() => ShowSettingsTab(settings_Gui.settingsContent));
        settings_Gui.tutorial_Btn.onClick.AddListener(() => ShowSettingsTab(settings_Gui.tutorialContent));
        settings_Gui.levelstats_Btn.onClick.AddListener(() => ShowSettingsTab(settings_Gui.levelStatsContent));
        settings_Gui.back_Btn.onClick.AddListener(CloseSettings);
        settings_Gui.restore_Btn.onClick.AddListener(inAppManager.RestorePurchases);
        inApp_Gui.back_Btn.onClick.AddListener(CloseInAppGui);
        vip_Gui.back_Btn.onClick.AddListener(CloseVip);
        shop_Gui.back_Btn.onClick.AddListener(CloseShop);
        message_Gui.ok_Btn.onClick.AddListener(CloseMessage);

        multiplayerConnect_Gui.back_Btn.onClick.AddListener(CloseMultiplayerConnect);
        multiplayerConnect_Gui.ready_Btn.onClick.AddListener(() => { SetUserName(); ReadyPressed(); });
        multiplayerConnect_Gui.cancel_Btn.onClick.AddListener(CancelPressed);
        multiplayerConnect_Gui.dailyReward_Btn.onClick.AddListener(GetDailyReward);

        setUpArmy_Gui.play_Btn.onClick.AddListener(CheckCanStartGame);
        setUpArmy_Gui.back_Btn.onClick.AddListener(CloseSetUpArmy);
        // After a level change, the lock-panel check runs for the level now shown.
        setUpArmy_Gui.nextLevel_Btn.onClick.AddListener(() => { NextLevel(); CheckCanOpenLockPanel(); });
        setUpArmy_Gui.previousLevel_Btn.onClick.AddListener(() => { PreviousLevel(); CheckCanOpenLockPanel(); });
        setUpArmy_Gui.closeToggles_Btn.onClick.AddListener(BeginPlayerCloseToggles);
        setUpArmy_Gui.closeEnemyToggles_Btn.onClick.AddListener(BeginEnemyCloseToggles);
        setUpArmy_Gui.MyArmy_Toggle.onValueChanged.AddListener(MyArmy);
        setUpArmy_Gui.MyArmyMulti_Toggle.onValueChanged.AddListener(MyArmy);
        setUpArmy_Gui.EnemyArmy_Toggle.onValueChanged.AddListener(EnemyArmy);
        setUpArmy_Gui.EnemyArmyMulti_Toggle.onValueChanged.AddListener(EnemyArmy);
        setUpArmy_Gui.ClassicArmy_Toggle.onValueChanged.AddListener(ClassicArmy);
        setUpArmy_Gui.LegendaryArmy_Toggle.onValueChanged.AddListener(LegendaryArmy);
        // Last_AdButton records which reward the ad is for, so it is assigned before AdLogic runs.
        setUpArmy_Gui.bonusGold_Btn.onClick.AddListener(() => { Last_AdButton = LastPressed_AdButton.BonusGold; AdLogic(); });
        setUpArmy_Gui.bonusArmy_Btn.onClick.AddListener(() => { Last_AdButton = LastPressed_AdButton.BonusArmy; AdLogic(); });
        setUpArmy_Gui.setEnemyArmy_Btn.onClick.AddListener(PrintEnemyArmySetUp);

        game_Gui.cameraSwitch_Btn.onClick.AddListener(NextCamera);
        game_Gui.pause_Btn.onClick.AddListener(Pause);
        pause_Gui.resume_Btn.onClick.AddListener(Resume);
        pause_Gui.menu_Btn.onClick.AddListener(MainMenu);
        gameOver_Gui.restart_Btn.onClick.AddListener(() => StartCoroutine(IE_DelayOpenSetUpArmy()));
        gameOver_Gui.menu_Btn.onClick.AddListener(MainMenu);
        // Shares a fixed prefix plus the one-based level number; levelIndex 4 shares the prefix
        // followed by 5.
        gameOver_Gui.share_Btn.onClick.AddListener(() => shareManager.Share("关卡 " + (level_Manager.levelIndex + 1)));
        gameOver_Gui.consumables_Btn.onClick.AddListener(() => { Last_AdButton = LastPressed_AdButton.EarnConsumableGameOver; AdLogic(); });

        // Each troop toggle selects its troop; legendary troops start locked.
        foreach (TroopValues troop in level_Manager.Troops)
        {
            // The listener below captures selected and toggle, both bound to this troop.
            TroopValues selected = troop;
            Toggle toggle = TroopToggle(troop.army);
            // Every initialize starts bosses locked and other troops selectable; UnlockTroop later
            // sets interactable to true.
            toggle.interactable = !troop.isBoss;
            toggle.onValueChanged.AddListener(on => { if (on) SelectTroop(selected, toggle); });
            // A listener fires only on later changes, so a toggle already on in the scene selects
            // its troop here. If several are on, the last one in Troops order wins.
            if (toggle.isOn)
            {
                SelectTroop(selected, toggle);
            }
        }

        // The player and enemy sides each get one set of square buttons per quadrant: back and
        // front, top and bottom.
        InitSelectQuadButtons();
        InitButtonsArmy(setUpArmy_Gui.BackTopButtonsRect.gameObject, QuadID.BackTop);
        InitButtonsArmy(setUpArmy_Gui.BackBottomButtonsRect.gameObject, QuadID.BackBottom);
        InitButtonsArmy(setUpArmy_Gui.FrontTopButtonsRect.gameObject, QuadID.FrontTop);
        InitButtonsArmy(setUpArmy_Gui.FrontBottomButtonsRect.gameObject, QuadID.FrontBottom);
        InitEnemySelectQuadButtons();
        InitEnemyButtonsArmy(setUpArmy_Gui.EnemyBackTopButtonsRect.gameObject, QuadID.BackTop);
        InitEnemyButtonsArmy(setUpArmy_Gui.EnemyBackBottomButtonsRect.gameObject, QuadID.BackBottom);
        InitEnemyButtonsArmy(setUpArmy_Gui.EnemyFrontTopButtonsRect.gameObject, QuadID.FrontTop);
        InitEnemyButtonsArmy(setUpArmy_Gui.EnemyFrontBottomButtonsRect.gameObject, QuadID.FrontBottom);
        ClosePlayerTogglesInstantly();
        CloseEnemyTogglesInstantly();
        ResetBlueArmyGoldCustom();
        ResetRedArmyGoldCustom();

        // The settings screen starts on its settings tab.
        ShowSettingsTab(settings_Gui.settingsContent);
        LevelStats_Initialize();
        SetConsumablesTexts();

        InitUserName();
        SetDateTimeVariables();
        StartCoroutine(IE_SetCounterTimeText());
    }

    /// <summary>
    /// Finds the toggle at "Content/" plus the troop's toggleName, under the legendary group for
    /// bosses and the classic group otherwise. If that child is missing, Find returns null and
    /// GetComponent throws.
    /// </summary>
    public Toggle TroopToggle(Army army)
    {
        string path = "Content/" + level_Manager.GetTroop(army).toggleName;
        CanvasGroup group = level_Manager.IsBoss(army) ? setUpArmy_Gui.LegendaryArmyGroup : setUpArmy_Gui.ClassicArmyGroup;
        return group.transform.Find(path).GetComponent<Toggle>();
    }

    /// <summary>
    /// The lock state exists only in the toggle, so the result matches whatever CanvasInitialize
    /// and the Unlock methods last set.
    /// </summary>
    public bool IsTroopUnlocked(Army army)
    {
        return TroopToggle(army).interactable;
    }

    /// <summary>
    /// Makes this troop, its price and the sprite on the toggle's Army_Img child the current
    /// placement values in level_Manager.
    /// </summary>
    void SelectTroop(TroopValues troop, Toggle toggle)
    {
        level_Manager.armyValue = troop.army;
        level_Manager.priceValue = troop.price;
        level_Manager.spriteValue = toggle.transform.Find("Army_Img").GetComponent<Image>().sprite;
    }

    /// <summary>
    /// Only the passed content stays active; passing tutorialContent hides the other two. Level
    /// stats are recomputed only when their tab is opened.
    /// </summary>
    void ShowSettingsTab(GameObject content)
    {
        settings_Gui.settingsContent.SetActive(content == settings_Gui.settingsContent);
        settings_Gui.tutorialContent.SetActive(content == settings_Gui.tutorialContent);
        settings_Gui.levelStatsContent.SetActive(content == settings_Gui.levelStatsContent);

        if (content == settings_Gui.levelStatsContent)
        {
            SetLevelsStats();
        }
    }

    void CloseSettings()
    {
        OpenSettingsToMain();
    }

    void CloseInAppGui()
    {
        OpenInAppToMain();
    }

    // Restoring purchases is offered on the Apple store only.
    void SetStateRestoreBtn()
    {
        settings_Gui.restore_Btn.gameObject.SetActive(packagesManager.whichStore == App_Stores.Apple);
    }

    /// <summary>
    /// The open-gui state reads Between for the whole transition and changes to SetUpArmy_Gui only
    /// after the overlay is hidden again.
    /// </summary>
    public void OpenSetUpArmy()
    {
        StartCoroutine(MainToSetUpArmy());
        IEnumerator MainToSetUpArmy()
        {
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            // i advances by frame time over 0.25 seconds, so at 60 frames a second each step is
            // about 0.067 and the fade takes about 15 frames. The loop stops before i reaches 1,
            // so the last alpha set is just under full.
            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }

            // The screen is prepared for the current mode while the overlay covers it.
            main_Gui.SetCanvas(false);
            multiplayerConnect_Gui.SetCanvas(false);
            level_Manager.SetStartMenu(false);
            ResetCustomMode();
            // Campaign loads the first incomplete level and checks the lock panel. The other modes
            // hide the lock panel and reset both sides' gold before applying their level design.
            if (level_Manager.gameMode == GameMode.Campaign)
            {
                PlayFirstIncompleteLevel();
                CheckCanOpenLockPanel();
            }
            else
            {
                setUpArmy_Gui.LockedPanel.SetActive(false);
                level_Manager.GetAvailableValues();
                ResetBlueArmyGoldCustom();
                ResetRedArmyGoldCustom();
                if (level_Manager.gameMode == GameMode.Custom)
                {
                    level_Manager.SetLevelDesignCustom();
                }
                else
                {
                    // Multiplayer also resets its gold and puts both name backgrounds back to the
                    // not-ready sprites.
                    level_Manager.ResetGoldMultiplayer();
                    level_Manager.SetLevelDesignMultiplayer();
                    setUpArmy_Gui.playerNameBG.sprite = setUpArmy_Gui.normalBlueBG;
                    setUpArmy_Gui.enemyNameBG.sprite = setUpArmy_Gui.normalRedBG;
                }
                SetAvailableTexts();
            }
            OpenSetUpArmyPanel();

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.SetUpArmy_Gui);
        }
    }

    /// <summary>
    /// Only the mode group that matches gameMode is shown, and the main buttons are re-enabled.
    /// </summary>
    void OpenSetUpArmyPanel()
    {
        setUpArmy_Gui.SetCanvas(true);
        setUpArmy_Gui.thisCanvasGroup.interactable = true;
        setUpArmy_Gui.PlayLevels_UIs.SetActive(level_Manager.gameMode == GameMode.Campaign);
        setUpArmy_Gui.PlayCustom_UIs.SetActive(level_Manager.gameMode == GameMode.Custom);
        setUpArmy_Gui.PlayMultiplayer_UIs.SetActive(level_Manager.gameMode == GameMode.Multiplayer);
        setUpArmy_Gui.SetButtons(true);
    }

    void CloseSetUpArmy()
    {
        OpenSetUpArmyToMain();
    }

    void InitCameras()
    {
        currentCamera = Custom_CameraType.Best;
        ChangeCamera(Custom_CameraType.Best);
    }

    void ResetJoysticks()
    {
        game_Gui.cameraBest_JoystickMove.Reset();
        game_Gui.cameraBest_JoystickRotate.Reset();
        game_Gui.cameraFreelook_Joystick.Reset();
        game_Gui.cameraInputs_Joystick.Reset();
        game_Gui.cameraTopDown_Joystick.Reset();
    }

    void ResetCameras()
    {
        game_Gui.cameraBest.ResetCamera();
        game_Gui.cameraFreelook.ResetCamera();
        game_Gui.cameraInputs.ResetCamera();
        game_Gui.cameraTopDown.ResetCamera();
        game_Gui.cameraHead.ResetCamera();
    }

    public void UnlockGuard(bool save) { UnlockTroop(Army.Guard, save, PlayerPrefs_Saves.SaveLockedGuard); }
    public void UnlockFireDragon(bool save) { UnlockTroop(Army.FireDragon, save, PlayerPrefs_Saves.SaveLockedFireDragon); }
    public void UnlockMage(bool save) { UnlockTroop(Army.Mage, save, PlayerPrefs_Saves.SaveLockedMage); }
    public void UnlockRider(bool save) { UnlockTroop(Army.Rider, save, PlayerPrefs_Saves.SaveLockedRider); }
    public void UnlockIceDragon(bool save) { UnlockTroop(Army.IceDragon, save, PlayerPrefs_Saves.SaveLockedIceDragon); }

    // The troop's toggle becomes selectable; with save its Locked flag is saved false.
    void UnlockTroop(Army army, bool save, System.Action<bool> saveLocked)
    {
        TroopToggle(army).interactable = true;
        if (save)
        {
            saveLocked(false);
        }
    }

    /// <summary>
    /// Each legendary troop is unlocked without saving its own flag; only the single LockedPlayers
    /// flag is saved, and only when save is true.
    /// </summary>
    public void UnlockAllPlayers(bool save)
    {
        UnlockGuard(false);
        UnlockFireDragon(false);
        UnlockMage(false);
        UnlockRider(false);
        UnlockIceDragon(false);
        if (save)
        {
            PlayerPrefs_Saves.SaveLockedPlayers(false);
        }
    }

    // The subscription's own troops, unlocked for as long as it lasts, so nothing is saved.
    void EnableVIP()
    {
        isVIPEnabled = true;
        UnlockGuard(false);
        UnlockIceDragon(false);
    }

    // Level creation: the placed enemy army in the form of a level's levelSetUp.ArmySetUp.
    void PrintEnemyArmySetUp()
    {
        level_Manager.SetEnemyArmyValues();
        print("ArmySetUp = {");
        foreach (ArmyPlacement p in level_Manager.EnemyArmyValues)
        {
            print("    new ArmyPlacement(Army." + p.army + ", QuadID." + p.quad + ", " + p.column + ", " + p.row + "),");
        }
        print("}");
    }

    void OpenConnectScreen()
    {
        multiplayerConnect_Gui.loadingPanel.SetActive(true);
    }

    void CloseConnectScreen()
    {
        multiplayerConnect_Gui.loadingPanel.SetActive(false);
    }

    /// <summary>
    /// The named Stop and Start restart the countdown from the new value. Unity's StopCoroutine by
    /// name stops only routines started with the same name, so both calls use the string form.
    /// </summary>
    void MultiplayerSetTime(int seconds)
    {
        multiplayerTime = seconds;
        StopCoroutine("MultiplayerTime_CR");
        StartCoroutine("MultiplayerTime_CR");
    }

    // The set-up time counts down once a second; at zero this player is made ready.
    IEnumerator MultiplayerTime_CR()
    {
        // Starting from 3, the text shows 3, 2 and 1 with a delay wait after each, then 0. A start
        // of 0 or less shows 0 and makes the player ready at once.
        while (multiplayerTime > 0)
        {
            setUpArmy_Gui.multiTime_Txt.text = string.Empty + multiplayerTime;
            yield return delay;
            multiplayerTime--;
        }
        setUpArmy_Gui.multiTime_Txt.text = string.Empty + 0;
        MultiplayerPlayerReady();
    }

    /// <summary>
    /// Marking the player ready, stopping the countdown and sending the army happen once; the start
    /// check runs on every call.
    /// </summary>
    void MultiplayerPlayerReady()
    {
        if (!isPlayerReady)
        {
            isPlayerReady = true;
            StopCoroutine("MultiplayerTime_CR");
            setUpArmy_Gui.playerNameBG.sprite = setUpArmy_Gui.readyBlueBG;
            multiplayerController.Send_ControlArmy();
        }
        StartMultiplayerWhenReady();
    }

    public void MultiplayerEnemyReady()
    {
        // Repeated enemy-ready calls return early, so the enemy's sprite change and start check
        // run once per round.
        if (isEnemyReady)
        {
            return;
        }
        isEnemyReady = true;
        setUpArmy_Gui.enemyNameBG.sprite = setUpArmy_Gui.readyRedBG;
        StartMultiplayerWhenReady();
    }

    // Both ready starts the battle once: Restart sets multiplayerStarted at once.
    void StartMultiplayerWhenReady()
    {
        if (isPlayerReady && isEnemyReady && !multiplayerStarted)
        {
            Restart();
        }
    }

    /// <summary>
    /// Clears the enemy's placements, restores its available gold to the full multiplayer amount,
    /// and refreshes the multiplayer gold texts.
    /// </summary>
    public void ResetEnemyPlayerMultiplayer()
    {
        level_Manager.ResetEnemyButtons();
        level_Manager.tempEnemyAvailableGold = level_Manager.multiplayerGold;
        SetAvailableTextsMultiplayer();
    }
}
