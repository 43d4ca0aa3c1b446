/*
 * Screen transitions fade between the main, settings, in-app, shop, multiplayer-connect,
 * set-up-army and game screens behind the animation_Gui overlay, alongside a repeating
 * countdown-text loop and a short image flash. Each transition follows the same steps. It marks
 * WhichGuiIsOpen as Between, then fades the overlay's CanvasGroup alpha from 0 to 1. It swaps
 * which screen canvases are on while the overlay is opaque, fades the overlay back to 0 and turns
 * it off. Only then does it record the new screen. The overlay, the screen objects, level_Manager
 * and the WhichGuiIsOpen state are shared with the rest of the partial class.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class Ui_Manager : MonoBehaviour {
    //BetweenOpen
    void OpenMainToSetting()
    {
        // Each call starts a fresh coroutine from the local iterator below, so the transition runs
        // over later frames and this method returns at once.
        StartCoroutine(MainToSettings());
        IEnumerator MainToSettings()
        {
            // Between is set before any fading, so anything reading WhichGuiIsOpen sees a
            // transition in progress for the whole fade.
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            // The step is frame time divided by 0.25 seconds. At 60 fps, deltaTime is about 0.0167
            // and the step is about 0.067, so this fade takes about 15 frames and the whole
            // transition about half a second.
            for (float i = 0;i<1; i+=Time.deltaTime/0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }

            // The swap happens while the overlay is fully raised, so the canvas change is hidden
            // behind it.
            main_Gui.SetCanvas(false);
            settings_Gui.SetCanvas(true);

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            // The overlay is switched off only after it has faded out, and the new screen is
            // recorded last.
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.Settings_Gui);

        }
    }
    /// <summary>
    /// Mirrors the settings transition in reverse. Returning to the main screen records CanQuit
    /// rather than a main-screen value.
    /// </summary>
    public void OpenSettingsToMain()
    {
        StartCoroutine(SettingsToMain());
        IEnumerator SettingsToMain()
        {
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime/0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }

            main_Gui.SetCanvas(true);
            settings_Gui.SetCanvas(false);

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);

        }
    }
    /// <summary>
    /// Same fade pattern, swapping the main canvas for the in-app canvas and recording InApp_Gui at
    /// the end.
    /// </summary>
    public void OpenMainToInApp()
    {
        StartCoroutine(MainToInApp());
        IEnumerator MainToInApp()
        {
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }

            main_Gui.SetCanvas(false);
            inApp_Gui.SetCanvas(true);

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.InApp_Gui);

        }
    }
    /// <summary>
    /// Reverse of the in-app transition, ending in the CanQuit state like every return to the main
    /// screen here.
    /// </summary>
    public void OpenInAppToMain()
    {
        StartCoroutine(InAppToMain());
        IEnumerator InAppToMain()
        {
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }

            main_Gui.SetCanvas(true);
            inApp_Gui.SetCanvas(false);

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);

        }
    }
    public void OpenSetUpArmyToMain()
    {
        StartCoroutine(SetUpArmyToMain());
        IEnumerator SetUpArmyToMain()
        {
            // Unlike the other returns, this one also resets level_Manager while the overlay hides
            // the scene.
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }
            main_Gui.SetCanvas(true);
            CloseSetUpArmyPanel();
            // level_Manager goes back to the start menu with LevelDesign.None, matching what the
            // shop return does for its own menu.
            level_Manager.SetStartMenu(true);
            level_Manager.SetLevelDesign(LevelDesign.None);

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);

        }
    }
    public void OpenMainToGame()
    {
        StartCoroutine(MainToGame());
        IEnumerator MainToGame()
        {
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }
            // The set-up panel closes behind the opaque overlay, before the game canvas is shown.
            // The armies were already spawned by StartGame_CR, which opens this screen.
            CloseSetUpArmyPanel();
            game_Gui.SetCanvas(true);
            // The game canvas group's alpha and interactable flag are set explicitly, so the
            // screen is visible and usable whatever state it was left in.
            game_Gui.thisCanvasGroup.alpha = 1;
            game_Gui.thisCanvasGroup.interactable = true;
            // The versus panel is shown only in multiplayer, filled from playerName and enemyName.
            // In any other mode it is hidden.
            if (level_Manager.gameMode == GameMode.Multiplayer)
            {
                game_Gui.versusPanel.gameObject.SetActive(true);
                game_Gui.playerVS_Txt.text = playerName;
                game_Gui.enemyVS_Txt.text = enemyName;
            }
            else
            {
                game_Gui.versusPanel.gameObject.SetActive(false);
            }

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            // gc.Begin runs only after the overlay has faded out and been turned off, just before
            // Game_Gui is recorded.
            gc.Begin();
            SetWhichGuiIsOpen(WhichGuiIsOpen.Game_Gui);

        }
    }
    public void OpenMainToShop()
    {
        StartCoroutine(MainToShop());
        IEnumerator MainToShop()
        {
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;


            // The shop fades use 0.3 seconds per half instead of 0.25. That is about 18 frames
            // each at 60 fps, so about 0.6 seconds in total.
            for (float i = 0; i < 1; i += Time.deltaTime / 0.3f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }
            main_Gui.SetCanvas(false);
            shop_Gui.SetCanvas(true);
            // The shop menu is switched on and the level design set to Settings while the overlay
            // is opaque.
            level_Manager.SetShopMenu(true);
            level_Manager.SetLevelDesign(LevelDesign.Settings);
            for (float i = 0; i < 1; i += Time.deltaTime / 0.3f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.Shop_Gui);

        }
    }
    public void OpenShopToMain()
    {
        StartCoroutine(ShopToMain());
        IEnumerator ShopToMain()
        {
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime / 0.3f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }
            main_Gui.SetCanvas(true);
            shop_Gui.SetCanvas(false);
            // These undo the two calls made when the shop opened, restoring the shop menu flag and
            // LevelDesign.None.
            level_Manager.SetShopMenu(false);
            level_Manager.SetLevelDesign(LevelDesign.None);
            for (float i = 0; i < 1; i += Time.deltaTime / 0.3f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
        }
    }
    public void OpenMainToMultiplayerConnect()
    {
        StartCoroutine(MainToMultiplayerConnect());
        IEnumerator MainToMultiplayerConnect()
        {
            // Plain swap between the main and multiplayer-connect canvases, with no level_Manager
            // calls.
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }

            main_Gui.SetCanvas(false);
            multiplayerConnect_Gui.SetCanvas(true);

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.MultiplayerConnect_Gui);

        }
    }
    public void OpenMultiplayerConnectToMain()
    {
        StartCoroutine(MultiplayerConnectToMain());
        IEnumerator MultiplayerConnectToMain()
        {
            // Reverse of the connect transition, ending in CanQuit.
            SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
            animation_Gui.SetCanvas(true);
            animation_Gui.thisCanvasGroup.alpha = 0;

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0, 1, i);
                yield return null;
            }

            main_Gui.SetCanvas(true);
            multiplayerConnect_Gui.SetCanvas(false);

            for (float i = 0; i < 1; i += Time.deltaTime / 0.25f)
            {
                animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1, 0, i);
                yield return null;
            }
            animation_Gui.SetCanvas(false);
            SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);

        }
    }
    /// <summary>
    /// Loops forever, waking once per delay. It keeps running until the coroutine is stopped or
    /// this component's object is disabled or destroyed.
    /// </summary>
    IEnumerator IE_SetCounterTimeText () {
        while (true) {
            currentDate = System.DateTime.Now;

            // difference is the time since referenceTime, and both it and currentDate are stored
            // in fields rather than locals.
            difference = currentDate.Subtract(referenceTime);

            // If referenceTime was 25 hours ago, TotalHours is 25 and the reward panels are
            // switched off, but only while the counter panel is active. At 10 hours, only the
            // counter text is refreshed.
            if (difference.TotalHours >= 24) {
                if (multiplayerConnect_Gui.counterPanel.activeSelf) {
                    SetRewardPanels(false);
                }
            } else {
                SetCounterTimeText();
            }
            // delay is a shared field, so the update interval depends on however it was set up
            // elsewhere in the class.
            yield return delay;
        }
    }
    /// <summary>
    /// Restarts play from the game-over screen. Unlike the other transitions, it does not set
    /// Between first and records SetUpArmy_Gui only at the end.
    /// </summary>
    IEnumerator IE_DelayOpenSetUpArmy () {
        animation_Gui.SetCanvas(true);
        animation_Gui.thisCanvasGroup.alpha = 0;
        for (float i = 0; i < 1; i += Time.deltaTime / 0.25f) {
            animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp (0, 1, i);
            yield return null;
        }
        // The game-over canvas closes and the set-up panel opens behind the opaque overlay. Then
        // gc is reset and the game mode restarted before the overlay fades out.
        gameOver_Gui.SetCanvas(false);
        OpenSetUpArmyPanel ();
        gc.Reset ();
        Restart_GameMode ();
        for (float i = 0; i < 1; i += Time.deltaTime / 0.25f) {
            animation_Gui.thisCanvasGroup.alpha = Mathf.Lerp (1, 0, i);
            yield return null;
        }
        animation_Gui.SetCanvas(false);
        SetWhichGuiIsOpen (WhichGuiIsOpen.SetUpArmy_Gui);
    }
        /// <summary>
        /// Tints the image from white to red over about 0.15 seconds, then back over another 0.15
        /// seconds.
        /// </summary>
        IEnumerator IE_FlashImage (Image image) {
        Color startColor = Color.white;
        Color endColor = Color.red;

        for (float i = 0; i < 1; i += Time.deltaTime / 0.15f) {
            image.color = Color.Lerp (startColor, endColor, i);
            yield return null;
        }
        for (float i = 0; i < 1; i += Time.deltaTime / 0.15f) {
            image.color = Color.Lerp (endColor, startColor, i);
            yield return null;
        }
        // The loops stop once i reaches 1, before a lerp at exactly 1 is applied, so white is set
        // here to end on the exact start colour.
        image.color = startColor;
    }
}
