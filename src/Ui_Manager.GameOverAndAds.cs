/*
 * Drives the end-of-battle flow and the ad and subscription screens of the UI manager. SetGameOver
 * and SetConsumablesReward pick the result art and the consumables reward for the current game
 * mode and battle result. GameOverBegin fades the game screen out, then GameOverEnd fades the
 * game-over screen in. Rewarded ads go through AdLogic, which either shows a video or grants the
 * reward at once; RewardedCompleted then applies the reward selected by Last_AdButton.
 * whichGuiIsOpen is shared state, written by the open and close methods and read by
 * Android_BackButton to decide what the back key does.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public partial class Ui_Manager : MonoBehaviour
{
    /// <summary>
    /// Fills in the game-over screen for the given result, without showing it. It also clears the
    /// round's bonuses and refreshes the ad state. The result is stored in
    /// level_Manager.battleResult, which Restart_GameMode reads later to decide between loading the
    /// next level and replaying this one.
    /// </summary>
    public void SetGameOver(BattleResult tempResult)
    {
        audioBattleManager.StopAudio_Battle();

        // Both bonus flags are cleared here, so a bonus won through an ad lasts for one battle
        // only.
        level_Manager.SetBonusGold(false);
        level_Manager.SetBonusArmy(false);

        // ResetAdButtons unlocks every ad button first. IsRewardedVideo_Available then re-locks
        // them if no video can be shown, so the two calls must stay in this order.
        ResetAdButtons();
        CacheAds();
        // Each game over counts as one round for the interstitial pacing in Interstitial_AdLogic.
        Interstitial_AdLogic();
        IsRewardedVideo_Available();

        level_Manager.battleResult = tempResult;
        int level = level_Manager.levelIndex;

        if (level_Manager.gameMode == GameMode.Campaign)
        {
            gameOver_Gui.restart_Btn.image.sprite = gameOver_Gui.continue_image;
            gameOver_Gui.share_Btn.gameObject.SetActive(false);

            // The title shows the one-based level number, so index 0 displays as 1. The analytics
            // events below receive the raw index instead.
            gameOver_Gui.title_Txt.text = "关卡 " + (level + 1);

            if (tempResult == BattleResult.Win)
            {
                gameOver_Gui.share_Btn.gameObject.SetActive(true);
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_level_win;
                CustomEventsManager.Send_LevelWon("关卡 " + level);
                // Only a campaign win shows the share button and triggers the alManager
                // synchronisation.
                featuresManager.alManager.Synchronize();
            }
            else if (tempResult == BattleResult.Draw || tempResult == BattleResult.Defeat)
            {
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_level_fail;
                CustomEventsManager.Send_LevelLost("关卡 " + level);
            }
        }
        else if (level_Manager.gameMode == GameMode.Custom)
        {
            gameOver_Gui.restart_Btn.image.sprite = gameOver_Gui.continue_image;
            gameOver_Gui.share_Btn.gameObject.SetActive(false);

            gameOver_Gui.title_Txt.text = string.Empty;

			if (tempResult == BattleResult.Win)
            {
                // In custom battles a player win uses the blue-win art and a defeat uses the
                // red-win art.
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_custom_blue_win;
            }
            else if (tempResult == BattleResult.Draw)
            {
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_custom_multi_draw;
            }
            else if (tempResult == BattleResult.Defeat)
            {
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_custom_red_win;
            }
        }
        else if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            gameOver_Gui.restart_Btn.image.sprite = gameOver_Gui.playagain_image;
            gameOver_Gui.share_Btn.gameObject.SetActive(false);
            gameOver_Gui.title_Txt.text = string.Empty;

            if (tempResult == BattleResult.Win)
            {
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_multi_you_win;

                // A multiplayer win is persisted and may also count toward the daily multiplayer
                // win check. Draws and defeats change only the image.
                PlayerPrefs_Saves.SaveMultiplayerWins();
                CheckAddDailyWinMultiplayer();
            }
            else if (tempResult == BattleResult.Draw)
            {
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_custom_multi_draw;
            }
            else if (tempResult == BattleResult.Defeat)
            {
                gameOver_Gui.result_Img.sprite = gameOver_Gui.result_multi_you_lose;
            }
        }
    }

    /// <summary>
    /// Computes the consumables granted for the finished battle and saves them straight away. It
    /// also passes the ad bonus value to the game-over screen. A subscription doubles both numbers:
    /// a multiplayer defeat gives 25 and 125 without one, and 50 and 250 with one.
    /// </summary>
    public void SetConsumablesReward(BattleResult tempResult)
    {
        int levelIndex = level_Manager.levelIndex;
        // Campaign wins scale with the level: level index 4 gives 20 + 4 * 2 = 28, before any
        // subscription doubling.
        int levelWin = 20 + levelIndex * 2;
        int levelLoseTie = 10;
        int customWin = 10;
        int customLoseTie = 10;

        int multiWin = 150;
        int multiLoseTie = 25;

        // If the game mode matches none of the three branches, both values stay 0 and a reward of
        // +0 is shown and saved.
        int finalReward = 0;
        int adValue = 0;

        if (level_Manager.gameMode == GameMode.Campaign)
        {
            if (tempResult == BattleResult.Win)
            {
                finalReward = levelWin;
                adValue = 100;
            }
            else if (tempResult == BattleResult.Draw || tempResult == BattleResult.Defeat)
            {
                finalReward = levelLoseTie;
                adValue = 50;
            }

            // A boss-level win replaces the level-scaled reward with that level's bossReward. It
            // also lowers the ad value from 100 to 50.
            if (level_Manager.LevelsValues[levelIndex].isBossLevel && tempResult == BattleResult.Win)
            {
                finalReward = level_Manager.LevelsValues[levelIndex].bossReward;
                adValue = 50;
            }
        }
        else if (level_Manager.gameMode == GameMode.Custom)
        {
            if (tempResult == BattleResult.Win)
            {
                finalReward = customWin;
                adValue = 0;
            }
            else if (tempResult == BattleResult.Draw || tempResult == BattleResult.Defeat)
            {
                finalReward = customLoseTie;
                adValue = 0;
            }
        }
        else if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            if (tempResult == BattleResult.Win)
            {
                finalReward = multiWin;
                adValue = 100;
            }
            else if (tempResult == BattleResult.Draw || tempResult == BattleResult.Defeat)
            {
                finalReward = multiLoseTie;
                adValue = 125;
            }
        }

        bool active = InAppManager.HAS_SUBSCRIPTION;
        if (active == true)
        {
            finalReward *= 2;
            adValue *= 2;
        }
        // The screen gets the figures after subscription doubling: a level index 4 campaign win
        // with a subscription shows 56, with an ad value of 200.
        gameOver_Gui.SetRewardNumber(finalReward, adValue);
        gameOver_Gui.consumablesReward_Txt.text = "+" + finalReward;

        // The reward is written to saved data and flushed at once, before the player picks
        // anything on the game-over screen.
        PlayerPrefs_Saves.SaveConsumables(finalReward);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Starts the switch from the battle screen to the game-over screen. The game canvas stops
    /// taking input and fades out over 0.6 s, and when the fade completes, GameOverEnd runs.
    /// </summary>
    public void GameOverBegin()
    {
        // Between makes the back key do nothing while the screens cross-fade.
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        float duration = 0.6f;

        game_Gui.thisCanvasGroup.interactable = false;
        game_Gui.thisCanvasGroup.DOFade(0, duration).SetEase(Ease.InCirc).OnComplete(() => GameOverEnd());

        ResetJoysticks();

        // All four camera controllers stop accepting input, so the camera stays still behind the
        // game-over screen.
        game_Gui.cameraBest.canPlay = false;
        game_Gui.cameraFreelook.canPlay = false;
        game_Gui.cameraInputs.canPlay = false;
        game_Gui.cameraTopDown.canPlay = false;
    }

    /// <summary>
    /// Turns off the game canvas and shows the game-over canvas. Its alpha starts at 0 and its
    /// scale at 1.2, and after a 1 s delay both ease to normal over 1.2 s, so it settles fully at
    /// about 2.2 s.
    /// </summary>
    void GameOverEnd()
    {
        game_Gui.SetCanvas(false);

        float duration = 1.2f;
        float delay = 1f;

        gameOver_Gui.SetCanvas(true);
        gameOver_Gui.thisCanvasGroup.interactable = true;
        gameOver_Gui.thisCanvasGroup.alpha = 0;
        gameOver_Gui.thisCanvasGroup.DOFade(1, duration).SetDelay(delay).SetEase(Ease.OutCirc);

        gameOver_Gui.thisRect.localScale = Vector3.one * 1.2f;
        gameOver_Gui.thisRect.DOScale(Vector3.one, duration).SetDelay(delay).SetEase(Ease.OutCirc);
    }

    /// <summary>
    /// Blocks further presses on the game-over screen, then restarts the delayed start. Unity's
    /// StopCoroutine by name only stops coroutines that were started by name, which is how
    /// Restart_CR is started here.
    /// </summary>
    void Restart()
    {
        gameOver_Gui.thisCanvasGroup.interactable = false;

        StopCoroutine("Restart_CR");
        StartCoroutine("Restart_CR");
    }

    IEnumerator Restart_CR()
    {
        // The flag is raised before the 2 s wait, so it is already set while StartGame is pending.
        multiplayerStarted = true;
        yield return new WaitForSeconds(2);
        StartGame();
    }

    /// <summary>
    /// After a campaign win the next level is loaded only while the index is still inside
    /// LevelsValues. Any other result reloads the current level's design.
    /// </summary>
    void Restart_GameMode()
    {
        if (level_Manager.gameMode == GameMode.Campaign)
        {
            if (level_Manager.battleResult == BattleResult.Win)
            {
                if (level_Manager.levelIndex <= level_Manager.LevelsValues.Length - 1)
                {
                    // The target level is advanced first, so the design, buttons and available
                    // texts below are built for the level it selects.
                    level_Manager.SetTargetLevel();

                    level_Manager.GetAvailableValues();
                    level_Manager.SetLevelDesign(level_Manager.LevelsValues[level_Manager.levelIndex].design);

                    level_Manager.ResetPlayerButtons();
                    ClosePlayerTogglesInstantly();

                    SetLevelButtons();
                    SetAvailableTexts();
                }
            }
            else
            {
                level_Manager.GetAvailableValues();
                level_Manager.SetLevelDesign(level_Manager.LevelsValues[level_Manager.levelIndex].design);

                level_Manager.ResetPlayerButtons();
                ClosePlayerTogglesInstantly();

                SetAvailableTexts();
            }
        }
        else if (level_Manager.gameMode == GameMode.Custom)
        {

        }
        else if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            // The multiplayer path resets the multiplayer gold and goes back through the main menu
            // to the connect panel. ReadyPressed then queues the player for the next match without
            // another tap.
            level_Manager.gameMode = GameMode.Multiplayer;
            level_Manager.ResetGoldMultiplayer();

            MainMenu();

            CloseSetUpArmyPanel();
            OpenMultiplayerConnectInstantly();

            ReadyPressed();
        }

        SetAvailableTexts();
    }

    /// <summary>
    /// Resets the mode-specific menu state when leaving the game-over screen. Custom and
    /// multiplayer share the same ResetCustomMode reset.
    /// </summary>
    void Menu_GameMode()
    {
        if (level_Manager.gameMode == GameMode.Campaign)
        {
            level_Manager.ResetPlayerButtons();
            SetLevelButtons();
        }
        else if (level_Manager.gameMode == GameMode.Custom)
        {
            ResetCustomMode();
        }
        else if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            ResetCustomMode();
        }

        SetAvailableTexts();
    }

    public void OpenVip()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Vip_Gui);
        vip_Gui.SetCanvas(true);
    }

    /// <summary>
    /// After the VIP screen closes, the back key quits the application.
    /// </summary>
    void CloseVip()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
        vip_Gui.SetCanvas(false);
    }

    /// <summary>
    /// Reports whether the VIP offer is due: only without a subscription, and only when today's
    /// calendar date is later than the last saved open date. Only the date parts are compared. For
    /// example, a last open at 23:59 and a check at 00:01 the next day give 1 day and return true,
    /// while two times on the same date give 0 and return false.
    /// </summary>
    bool ShouldOpenVIP()
    {
        if (InAppManager.HAS_SUBSCRIPTION == false)
        {
            System.DateTime theTime = System.DateTime.Now;
            return (theTime.Date - PlayerPrefs_Saves.LoadLastDayOpen().Date).Days > 0;
        }
        return false;
    }

    /// <summary>
    /// Writes the price into the subscription button as a weekly price and into the notice text.
    /// The App_Stores.Google value selects one store label and any other store value selects the
    /// other.
    /// </summary>
    public void SetupSubscriptionPrice(string price)
    {
        string store = string.Empty;
        if (packagesManager.whichStore == App_Stores.Google)
        {
            store = "Google";
        }
        else
        {
            store = "iTunes";
        }
        vip_Gui.subscriptionButton_Text.text = price + "/week";
        vip_Gui.subscriptionInfo_Text.text = "VIP Membership offers a weekly subscription, you will be charged for " + price + ".\r\n\r\nThis purchase is auto-renewable subscription.\r\n\r\nAfter buying this subscription, you will unlock the following features: Epic Troop Guard, Epic Troop Ice Dragon, gain 200 gems per day, collect double rewards and remove pop up ads!.\r\n\r\nSubscription Notice:\r\n\r\n- Payment will be charged to " + store + " Account at confirmation of purchase.\r\n- Subscription automatically renews unless auto-renew is turned off at least 24 - hours before the end of the current period.\r\n- Account will be charged for renewal within 24 - hours prior to the end of the current period, and identify the cost of the renewal.\r\n- Subscriptions may be managed by the user and auto - renewal may be turned off by going to the user’s Account Settings after purchase.\r\n- Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable.";
    }

    void OpenMessage(string message)
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Message_Gui);
        message_Gui.SetCanvas(true);
        message_Gui.Message_Txt.text = message;
    }

    /// <summary>
    /// Closing the message sets the back-key state to SetUpArmy_Gui, so the message is expected to
    /// open over the army set-up screen.
    /// </summary>
    void CloseMessage()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.SetUpArmy_Gui);
        message_Gui.SetCanvas(false);
    }

    public void OpenRateInfoPanel(string title, string descr)
    {
        rateInfo_Gui.thisPanel.SetActive(true);
        rateInfo_Gui.title_Txt.text = title;
        rateInfo_Gui.description_Txt.text = descr;
    }

    public void CloseRateInfoPanel()
    {
        rateInfo_Gui.thisPanel.SetActive(false);
    }

    /// <summary>
    /// Shows a short message that fades in over 0.4 s, stays 1.5 s, fades out over 0.4 s and is
    /// then deactivated. DOKill stops any fades still running on the canvas group, so a new toast
    /// restarts the sequence instead of being hidden by an earlier fade-out.
    /// </summary>
    public void OpenToast(string message)
    {
        print("system.out Ui_Manager OpenToast message..........." + message);
        toastCustom_Gui.toast.SetActive(true);
        toastCustom_Gui.toastMessage_Txt.text = message;
        toastCustom_Gui.toastCanvasGroup.DOKill();
        toastCustom_Gui.toastCanvasGroup.alpha = 0;
        toastCustom_Gui.toastCanvasGroup.DOFade(1, 0.4f).SetEase(Ease.OutCirc).OnComplete(() => CloseToast());
    }

    void CloseToast()
    {
        toastCustom_Gui.toastCanvasGroup.DOFade(0, 0.4f).SetDelay(1.5f).SetEase(Ease.InCirc).OnComplete(() => toastCustom_Gui.toast.SetActive(false));
    }

    /// <summary>
    /// Restarts the loading sequence by name, so a second call replaces a running one instead of
    /// running alongside it.
    /// </summary>
    public void Loading()
    {
        StopCoroutine("Loading_CR");
        StartCoroutine("Loading_CR");
    }

    /// <summary>
    /// During loading every panel canvas but the loading screen is enabled at alpha 0, so the
    /// screens initialise without being seen. Afterwards alpha is restored to 1 and the canvases
    /// are disabled, so later opens show them at full opacity.
    /// </summary>
    IEnumerator Loading_CR()
    {
        main_Gui.SetCanvas(true);
        loading_Gui.SetCanvas(true);

        settings_Gui.thisCanvasGroup.alpha = 0;
        inApp_Gui.thisCanvasGroup.alpha = 0;
        setUpArmy_Gui.thisCanvasGroup.alpha = 0;
        game_Gui.thisCanvasGroup.alpha = 0;
        shop_Gui.thisCanvasGroup.alpha = 0;
        multiplayerConnect_Gui.thisCanvasGroup.alpha = 0;
        gameOver_Gui.thisCanvasGroup.alpha = 0;
        pause_Gui.thisCanvasGroup.alpha = 0;
        message_Gui.thisCanvasGroup.alpha = 0;
        animation_Gui.thisCanvasGroup.alpha = 0;
        vip_Gui.thisCanvasGroup.alpha = 0;
        loading_Gui.thisCanvasGroup.alpha = 1;

        // The shop objects are active during loading but its camera is off, so they can initialise
        // without rendering.
        level_Manager.ShopGOs.SetActive(true);
        level_Manager.ShopGOs.transform.Find("Shop Camera").GetComponent<Camera>().enabled = false;

        yield return new WaitForSeconds(loading_Gui.Loading_Delay);

        settings_Gui.thisCanvasGroup.alpha = 1;
        inApp_Gui.thisCanvasGroup.alpha = 1;
        setUpArmy_Gui.thisCanvasGroup.alpha = 1;
        game_Gui.thisCanvasGroup.alpha = 1;
        shop_Gui.thisCanvasGroup.alpha = 1;
        multiplayerConnect_Gui.thisCanvasGroup.alpha = 1;
        gameOver_Gui.thisCanvasGroup.alpha = 1;
        pause_Gui.thisCanvasGroup.alpha = 1;
        message_Gui.thisCanvasGroup.alpha = 1;
        animation_Gui.thisCanvasGroup.alpha = 1;
        vip_Gui.thisCanvasGroup.alpha = 1;
        loading_Gui.thisCanvasGroup.alpha = 1;

        settings_Gui.SetCanvas(false);
        inApp_Gui.SetCanvas(false);
        setUpArmy_Gui.SetCanvas(false);
        game_Gui.SetCanvas(false);
        shop_Gui.SetCanvas(false);
        multiplayerConnect_Gui.SetCanvas(false);
        gameOver_Gui.SetCanvas(false);
        pause_Gui.SetCanvas(false);
        message_Gui.SetCanvas(false);
        animation_Gui.SetCanvas(false);
        loading_Gui.SetCanvas(false);

        // When the offer is due, its date is saved even if isOpen keeps the VIP screen closed, so
        // the offer is not due again until the next calendar day.
        if (ShouldOpenVIP())
        {
            if (isOpen)
            {
                OpenVip();
            }
            PlayerPrefs_Saves.SaveLastDayOpen(System.DateTime.Now);
        }
        else
        {
            vip_Gui.SetCanvas(false);
        }

        // ignoreParentGroups lets the child marker stay at its own alpha when the bonus button's
        // alpha is lowered as it is locked.
        setUpArmy_Gui.bonusGold_Btn.transform.GetChild(0).GetComponent<CanvasGroup>().ignoreParentGroups = true;
        setUpArmy_Gui.bonusArmy_Btn.transform.GetChild(0).GetComponent<CanvasGroup>().ignoreParentGroups = true;

        level_Manager.ShopGOs.SetActive(false);
        Transform shopCamera = level_Manager.ShopGOs.transform.Find("Shop Camera");
        shopCamera.GetComponent<Camera>().enabled = true;
        // An AudioListener is added to the shop camera each time this coroutine reaches this
        // point.
        shopCamera.gameObject.AddComponent<AudioListener>();

        featuresManager.alManager.Begin();
        // Ads are first cached one second after loading ends, once alManager.Begin has run.
        Invoke("CacheAds", 1f);
    }

    /// <summary>
    /// Current screen state, written through SetWhichGuiIsOpen by the open and close methods and
    /// read by Android_BackButton.
    /// </summary>
    public WhichGuiIsOpen whichGuiIsOpen { get; set; }

    void SetWhichGuiIsOpen(WhichGuiIsOpen guiIsOpen)
    {
        whichGuiIsOpen = guiIsOpen;
    }

    /// <summary>
    /// Maps the back key to the action for the current screen state. In multiplayer, while the army
    /// set-up canvas is enabled, the key is ignored whatever the state.
    /// </summary>
    void Android_BackButton()
    {
        if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            if (setUpArmy_Gui.thisCanvas.enabled)
            {
                return;
            }
        }

        switch (whichGuiIsOpen)
        {
            case WhichGuiIsOpen.Between:
                break;
            case WhichGuiIsOpen.CanQuit:
                Application.Quit();
                break;
            case WhichGuiIsOpen.Settings_Gui:
                CloseSettings();
                break;
            case WhichGuiIsOpen.InApp_Gui:
                CloseInAppGui();
                break;
            case WhichGuiIsOpen.SetUpArmy_Gui:
                CloseSetUpArmy();
                break;
            case WhichGuiIsOpen.Game_Gui:
                Pause();
                break;
            case WhichGuiIsOpen.Shop_Gui:
                CloseShop();
                break;
            case WhichGuiIsOpen.MultiplayerConnect_Gui:
                CloseMultiplayerConnect();
                break;
            case WhichGuiIsOpen.Pause_Gui:
                Resume();
                break;
            case WhichGuiIsOpen.Message_Gui:
                CloseMessage();
                break;
            case WhichGuiIsOpen.Vip_Gui:
                CloseVip();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Records which ad button started the current rewarded video. RewardedCompleted reads it to
    /// decide which reward to apply, so it must be set before AdLogic runs.
    /// </summary>
    public LastPressed_AdButton Last_AdButton { get; set; }

    /// <summary>
    /// Shows or hides the game-over consumables button and sets the two bonus buttons to match.
    /// When ads are turned off in the saved settings, both bonus buttons are locked and marked with
    /// their child object. Otherwise an available video unlocks only a button whose child marker is
    /// still inactive, because an active marker means that bonus was already claimed this round.
    /// </summary>
    void SetState_RewardedButtons(bool state)
    {
        if (state == true)
        {
            gameOver_Gui.consumables_Btn.gameObject.SetActive(true);
        }
        else
        {
            gameOver_Gui.consumables_Btn.gameObject.SetActive(false);
        }

        if (PlayerPrefs_Saves.LoadCanShowAds() == false)
        {
            setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().interactable = false;
            setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().alpha = setUpArmy_Gui.alphaAdButtons;
            setUpArmy_Gui.bonusGold_Btn.transform.GetChild(0).gameObject.SetActive(true);

            setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().interactable = false;
            setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().alpha = setUpArmy_Gui.alphaAdButtons;
            setUpArmy_Gui.bonusArmy_Btn.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            if (state == true)
            {
                if (setUpArmy_Gui.bonusGold_Btn.transform.GetChild(0).gameObject.activeSelf == false)
                {
                    setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().interactable = true;
                    setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().alpha = 1;
                }

                if (setUpArmy_Gui.bonusArmy_Btn.transform.GetChild(0).gameObject.activeSelf == false)
                {
                    setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().interactable = true;
                    setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().alpha = 1;
                }
            }
            else
            {
                setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().interactable = false;
                setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().alpha = setUpArmy_Gui.alphaAdButtons;

                setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().interactable = false;
                setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().alpha = setUpArmy_Gui.alphaAdButtons;
            }
        }
    }

    public void ResetAdButtons()
    {
        setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().interactable = true;
        setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().alpha = 1;
        setUpArmy_Gui.bonusGold_Btn.transform.GetChild(0).gameObject.SetActive(false);

        setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().interactable = true;
        setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().alpha = 1;
        setUpArmy_Gui.bonusArmy_Btn.transform.GetChild(0).gameObject.SetActive(false);

        gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().interactable = true;
        gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Requests an interstitial and a rewarded video only when none is loaded, so an ad that is
    /// already waiting is not requested again.
    /// </summary>
    public void CacheAds()
    {
        if (admob_Manager.HasInterstitial() == false)
        {
            admob_Manager.RequestInterstitial();
        }
        if (admob_Manager.HasRewardBasedVideo() == false)
        {
            admob_Manager.RequestRewardBasedVideo();
        }
    }

    /// <summary>
    /// Plays a rewarded video for the button recorded in Last_AdButton. The bridge call runs first
    /// every time. Unity Ads is preferred over AdMob when both have a video, and under
    /// App_Stores.Amazon neither network is used.
    /// </summary>
    void AdLogic()
    {
        JavaInf.showVidewAd("Ui_Manager AdLogic");

        if (isShow == false)
        {
            // The Android bridge reports no completion, so its video's reward is granted here.
            // The ad networks below grant it once, through eventRewarded, when a video completes.
            RewardedCompleted();
            return;
        }

        // With ads turned off in the saved settings, the reward is granted without a video.
        if (PlayerPrefs_Saves.LoadCanShowAds() == false)
        {
            RewardedCompleted();
            return;
        }

        bool admob_available = admob_Manager.HasRewardBasedVideo();
        bool unityAds_available = unityAds_Manager.HasRewardedVideo();

        if (packagesManager.whichStore == App_Stores.Amazon)
        {
            unityAds_available = false;
            admob_available = false;
        }

        if (unityAds_available)
        {
            unityAds_Manager.ShowRewardAds();
        }
        else if (admob_available)
        {
            admob_Manager.ShowRewardBasedVideo();
        }
    }

    /// <summary>
    /// Works out whether any rewarded video can be shown and sets the ad buttons to match. With ads
    /// turned off, SetState_RewardedButtons is still passed true, and that method locks the bonus
    /// buttons itself.
    /// </summary>
    public void IsRewardedVideo_Available()
    {
        if (PlayerPrefs_Saves.LoadCanShowAds() == false)
        {
            SetState_RewardedButtons(true);
            return;
        }

        bool unityAds_available = unityAds_Manager.HasRewardedVideo();
        bool admob_available = admob_Manager.HasRewardBasedVideo();

		if (packagesManager.whichStore == App_Stores.Amazon)
		{
			unityAds_available = false;
			admob_available = false;
		}

        if (!unityAds_available && !admob_available)
        {
            SetState_RewardedButtons(false);
        }
        else if (unityAds_available || admob_available)
        {
            SetState_RewardedButtons(true);
        }
    }

    /// <summary>
    /// Applies the reward for Last_AdButton. For the two bonuses this marks the button claimed,
    /// sets the bonus on the level manager and recalculates the available values and the army. The
    /// game-over choice saves the amount held in gameOver_Gui.finalReward, and the shop choice only
    /// refreshes the texts. After that, a new ad is requested, the buttons are re-evaluated and all
    /// saved data is flushed.
    /// </summary>
    public void RewardedCompleted()
    {
        if (Last_AdButton == LastPressed_AdButton.BonusGold)
        {
            setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().interactable = false;
            setUpArmy_Gui.bonusGold_Btn.GetComponent<CanvasGroup>().alpha = setUpArmy_Gui.alphaAdButtons;
            setUpArmy_Gui.bonusGold_Btn.transform.GetChild(0).gameObject.SetActive(true);

            level_Manager.SetBonusGold(true);

            level_Manager.GetAvailableValues();
            level_Manager.CalculatePlayerArmyValues();

            SetAvailableTexts();
        }
        else if (Last_AdButton == LastPressed_AdButton.BonusArmy)
        {
            setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().interactable = false;
            setUpArmy_Gui.bonusArmy_Btn.GetComponent<CanvasGroup>().alpha = setUpArmy_Gui.alphaAdButtons;
            setUpArmy_Gui.bonusArmy_Btn.transform.GetChild(0).gameObject.SetActive(true);

            level_Manager.SetBonusArmy(true);

            level_Manager.GetAvailableValues();
            level_Manager.CalculatePlayerArmyValues();

            SetAvailableTexts();
        }
        else if (Last_AdButton == LastPressed_AdButton.EarnConsumableGameOver)
        {
            gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().interactable = false;
            gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>().alpha = gameOver_Gui.alphaAdButtons;

            PlayerPrefs_Saves.SaveConsumables(gameOver_Gui.finalReward);
            SetConsumablesTexts();
        }
        else if (Last_AdButton == LastPressed_AdButton.EarnConsumableShop)
        {
            SetConsumablesTexts();
        }

        CacheAds();
        IsRewardedVideo_Available();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Decides whether to show an interstitial after a round. Nothing is counted when ads are off
    /// or a subscription is active. Otherwise the round counter rises by one, and an ad is shown
    /// once the counter reaches roundsAds or once timeBetweenInterstitial seconds have passed since
    /// the last one. With roundsAds at 3 and the time limit not reached, rounds one and two show
    /// nothing and round three shows an ad. Both triggers reset the counter and the timer.
    /// </summary>
    public void Interstitial_AdLogic()
    {
        if (PlayerPrefs_Saves.LoadCanShowAds() == false)
        {
            return;
        }

        if(InAppManager.HAS_SUBSCRIPTION == true)
        {
            return;
        }

        roundsCounter += 1;

        if (roundsCounter >= roundsAds)
        {
            StopCoroutine("ShowInterstitial_CR");
            StartCoroutine("ShowInterstitial_CR");

            roundsCounter = 0;
            lastTimeInterstitial = Time.time;

            return;
        }
        else if (Time.time - lastTimeInterstitial >= timeBetweenInterstitial)
        {
            StopCoroutine("ShowInterstitial_CR");
            StartCoroutine("ShowInterstitial_CR");

            roundsCounter = 0;
            lastTimeInterstitial = Time.time;

            return;
        }
    }

    /// <summary>
    /// Waits 2 s after game over before showing the interstitial. If none is loaded, a new one is
    /// requested and, after 0.5 s, shown.
    /// </summary>
    IEnumerator ShowInterstitial_CR()
    {
        yield return new WaitForSeconds(2);
            
        if (admob_Manager.HasInterstitial())
        {
            admob_Manager.ShowInterstitial();
        }
        else
        {
            admob_Manager.RequestInterstitial();
            yield return new WaitForSeconds(0.5f);
            admob_Manager.ShowInterstitial();
        }
    }

    public void ShowBanner()
    {
    }

    public void HideBanner()
    {
    }
}
