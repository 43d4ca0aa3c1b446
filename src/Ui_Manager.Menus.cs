/*
 * Drives the menu and in-battle screens by switching canvases, toggles, panels and camera rigs on
 * the shared GUI holders, and by calling the level, shop, audio and connection managers. Much of
 * the state lives in fields that several methods share: currentCamera and lastCamera for the
 * camera cycle, and referenceTime, currentDate and difference for the daily-reward timer. Several
 * screens open or close through string-named coroutines that first wait for the target GUI to stop
 * moving, and only then swap canvases and record which GUI is open. Persistent progress (daily
 * wins, reward time, username, levels completed) is read and written through PlayerPrefs_Saves,
 * and PlayerPrefs.Save is called after the writes that must survive right away.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class Ui_Manager : MonoBehaviour
{
    private void CloseEnemyTogglesInstantly()
    {
        // Hides the button that closes the enemy toggles and shows the quad buttons again at once,
        // with no transition.
        setUpArmy_Gui.closeEnemyToggles_Btn.gameObject.SetActive(false);
        setUpArmy_Gui.EnemySelectQuadButtons.SetActive(true);

        CloseEnemyTogglesPanels();
    }

    /// <summary>
    /// Sets the previous and next level buttons from the current level index. Both buttons are
    /// first enabled, then only the end ones are disabled, so no earlier state carries over.
    /// </summary>
    private void SetLevelButtons()
    {
        // Enable Buttons
        setUpArmy_Gui.previousLevel_Btn.interactable = true;
        setUpArmy_Gui.nextLevel_Btn.interactable     = true;

        int currentIndex = level_Manager.levelIndex;
        // This is the last valid index, not the count. With 4 levels it is 3: index 0 disables
        // previous and index 3 disables next. With a single level both buttons end up disabled.
        int length       = level_Manager.LevelsValues.Length - 1;

        // Disable Buttons
        if (currentIndex == 0)
        {
            setUpArmy_Gui.previousLevel_Btn.interactable = false;
        }

        if (currentIndex == length)
        {
            setUpArmy_Gui.nextLevel_Btn.interactable = false;
        }
    }

    public void NextLevel()
    {
		// The button's interactable flag is the bounds guard. SetLevelButtons turns it off at the
		// last level, so a call from elsewhere cannot step past the end of LevelsValues.
		if (!setUpArmy_Gui.nextLevel_Btn.interactable)
		{
			return;
		}

		// The order matters. The index moves first, so the available values, the design lookup and
		// the button reset below all read the new level.
		level_Manager.NextLevel();
		level_Manager.GetAvailableValues();
		level_Manager.SetLevelDesign(level_Manager.LevelsValues[level_Manager.levelIndex].design);
		level_Manager.ResetPlayerButtons();

		// The UI refresh runs after the level manager updates, so the buttons and texts show the
		// new index.
		SetLevelButtons();
		SetAvailableTexts();
		audio_Manager.MenuClick();
    }

    public void PreviousLevel()
    {
		// This mirrors NextLevel. A disabled previous button at index 0 stops the index from going
		// below zero.
		if (!setUpArmy_Gui.previousLevel_Btn.interactable)
		{
			return;
		}

		level_Manager.PreviousLevel();
		level_Manager.GetAvailableValues();
		level_Manager.SetLevelDesign(level_Manager.LevelsValues[level_Manager.levelIndex].design);
		level_Manager.ResetPlayerButtons();

		SetLevelButtons();
		SetAvailableTexts();
		audio_Manager.MenuClick();
    }

    /// <summary>
    /// Handler for the player-army toggle. It acts only when status is true, so the off event from
    /// the paired toggle is ignored and the enemy handler does the work instead.
    /// </summary>
    private void MyArmy(bool status)
    {
        if (status)
        {
            // The single-player and multiplayer toggle pairs are recolored together, so both sets
            // stay in step no matter which screen fired the event.
            setUpArmy_Gui.MyArmy_Toggle.GetComponent<Image>().color           = setUpArmy_Gui.toggleSelected;
            setUpArmy_Gui.MyArmy_Toggle.GetComponentInChildren<Text>().color  = setUpArmy_Gui.toggleSelected;
            setUpArmy_Gui.EnemyArmy_Toggle.GetComponent<Image>().color        = setUpArmy_Gui.toggleNotSelected;
            setUpArmy_Gui.EnemyArmy_Toggle.GetComponentInChildren<Text>().color = setUpArmy_Gui.toggleNotSelected;

            setUpArmy_Gui.MyArmyMulti_Toggle.GetComponent<Image>().color           = setUpArmy_Gui.toggleSelected;
            setUpArmy_Gui.MyArmyMulti_Toggle.GetComponentInChildren<Text>().color  = setUpArmy_Gui.toggleSelected;
            setUpArmy_Gui.EnemyArmyMulti_Toggle.GetComponent<Image>().color        = setUpArmy_Gui.toggleNotSelected;
            setUpArmy_Gui.EnemyArmyMulti_Toggle.GetComponentInChildren<Text>().color = setUpArmy_Gui.toggleNotSelected;

            setUpArmy_Gui.background_Img.sprite  = setUpArmy_Gui.blueArmyBackground;
            setUpArmy_Gui.ButtonsPanel.SetActive(true);
            setUpArmy_Gui.EnemyButtonsPanel.SetActive(false);

            // Closing the enemy toggles here stops them from staying open behind the player panel
            // that is now showing.
            CloseEnemyTogglesInstantly();
        }
    }

    /// <summary>
    /// This is the counterpart of MyArmy. The same eight colors are inverted, the background
    /// becomes the red sprite, and the enemy button panel is swapped in.
    /// </summary>
    private void EnemyArmy(bool status)
    {
        if (status)
        {
            setUpArmy_Gui.MyArmy_Toggle.GetComponent<Image>().color            = setUpArmy_Gui.toggleNotSelected;
            setUpArmy_Gui.MyArmy_Toggle.GetComponentInChildren<Text>().color   = setUpArmy_Gui.toggleNotSelected;
            setUpArmy_Gui.EnemyArmy_Toggle.GetComponent<Image>().color         = setUpArmy_Gui.toggleSelected;
            setUpArmy_Gui.EnemyArmy_Toggle.GetComponentInChildren<Text>().color  = setUpArmy_Gui.toggleSelected;

            setUpArmy_Gui.MyArmyMulti_Toggle.GetComponent<Image>().color            = setUpArmy_Gui.toggleNotSelected;
            setUpArmy_Gui.MyArmyMulti_Toggle.GetComponentInChildren<Text>().color   = setUpArmy_Gui.toggleNotSelected;
            setUpArmy_Gui.EnemyArmyMulti_Toggle.GetComponent<Image>().color         = setUpArmy_Gui.toggleSelected;
            setUpArmy_Gui.EnemyArmyMulti_Toggle.GetComponentInChildren<Text>().color  = setUpArmy_Gui.toggleSelected;

            setUpArmy_Gui.background_Img.sprite  = setUpArmy_Gui.redArmyBackground;
            setUpArmy_Gui.ButtonsPanel.SetActive(false);
            setUpArmy_Gui.EnemyButtonsPanel.SetActive(true);

            ClosePlayerTogglesInstantly();
        }
    }

    /// <summary>
    /// Returns the custom setup screen to its default: the player army is selected, no toggle
    /// panels are open, the button selections of both sides are reset, and the classic army group
    /// is shown.
    /// </summary>
    private void ResetCustomMode()
    {
        setUpArmy_Gui.MyArmy_Toggle.GetComponent<Image>().color           = setUpArmy_Gui.toggleSelected;
        setUpArmy_Gui.MyArmy_Toggle.GetComponentInChildren<Text>().color  = setUpArmy_Gui.toggleSelected;
        setUpArmy_Gui.EnemyArmy_Toggle.GetComponent<Image>().color        = setUpArmy_Gui.toggleNotSelected;
        setUpArmy_Gui.EnemyArmy_Toggle.GetComponentInChildren<Text>().color = setUpArmy_Gui.toggleNotSelected;

        setUpArmy_Gui.MyArmyMulti_Toggle.GetComponent<Image>().color           = setUpArmy_Gui.toggleSelected;
        setUpArmy_Gui.MyArmyMulti_Toggle.GetComponentInChildren<Text>().color  = setUpArmy_Gui.toggleSelected;
        setUpArmy_Gui.EnemyArmyMulti_Toggle.GetComponent<Image>().color        = setUpArmy_Gui.toggleNotSelected;
        setUpArmy_Gui.EnemyArmyMulti_Toggle.GetComponentInChildren<Text>().color = setUpArmy_Gui.toggleNotSelected;

        // Besides the colors, the isOn values are set directly so the toggles' checked state
        // matches the player-selected look.
        setUpArmy_Gui.MyArmy_Toggle.isOn       = true;
        setUpArmy_Gui.EnemyArmy_Toggle.isOn    = false;
        setUpArmy_Gui.MyArmyMulti_Toggle.isOn    = true;
        setUpArmy_Gui.EnemyArmyMulti_Toggle.isOn = false;

        setUpArmy_Gui.background_Img.sprite  = setUpArmy_Gui.blueArmyBackground;
        setUpArmy_Gui.ButtonsPanel.SetActive(true);
        setUpArmy_Gui.EnemyButtonsPanel.SetActive(false);

        ClosePlayerTogglesInstantly();
        CloseEnemyTogglesInstantly();

        level_Manager.ResetPlayerButtons();
        level_Manager.ResetEnemyButtons();

        ResetArmyPanels();
    }

    /// <summary>
    /// Like ClassicArmy(true), but it runs with no toggle event and also makes sure the legendary
    /// group object is active, so a later switch can reveal it by changing its CanvasGroup alone.
    /// </summary>
    private void ResetArmyPanels()
    {
        setUpArmy_Gui.ClassicArmy_Toggle.image.color   = setUpArmy_Gui.toggleSelected;
        setUpArmy_Gui.LegendaryArmy_Toggle.image.color = setUpArmy_Gui.toggleNotSelected;

        setUpArmy_Gui.ClassicArmyGroup.alpha          = 1.0f;
        setUpArmy_Gui.ClassicArmyGroup.interactable   = true;
        setUpArmy_Gui.ClassicArmyGroup.blocksRaycasts = true;

        // A CanvasGroup with alpha 0, interactable false and blocksRaycasts false is invisible and
        // lets clicks pass through while its object stays active.
        setUpArmy_Gui.LegendaryArmyGroup.alpha          = 0.0f;
        setUpArmy_Gui.LegendaryArmyGroup.interactable   = false;
        setUpArmy_Gui.LegendaryArmyGroup.blocksRaycasts = false;
        setUpArmy_Gui.LegendaryArmyGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Handler for the classic-army toggle. Like the other toggle handlers, it ignores the false
    /// event from the toggle being turned off.
    /// </summary>
    private void ClassicArmy(bool status)
    {
        if (status)
        {
            setUpArmy_Gui.ClassicArmy_Toggle.image.color   = setUpArmy_Gui.toggleSelected;
            setUpArmy_Gui.LegendaryArmy_Toggle.image.color = setUpArmy_Gui.toggleNotSelected;

            setUpArmy_Gui.ClassicArmyGroup.alpha          = 1.0f;
            setUpArmy_Gui.ClassicArmyGroup.interactable   = true;
            setUpArmy_Gui.ClassicArmyGroup.blocksRaycasts = true;

            setUpArmy_Gui.LegendaryArmyGroup.alpha          = 0.0f;
            setUpArmy_Gui.LegendaryArmyGroup.interactable   = false;
            setUpArmy_Gui.LegendaryArmyGroup.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// This shows the legendary group and hides the classic one with the same three CanvasGroup
    /// properties, reversed.
    /// </summary>
    private void LegendaryArmy(bool status)
    {
        if (status)
        {
            setUpArmy_Gui.ClassicArmy_Toggle.image.color   = setUpArmy_Gui.toggleNotSelected;
            setUpArmy_Gui.LegendaryArmy_Toggle.image.color = setUpArmy_Gui.toggleSelected;

            setUpArmy_Gui.ClassicArmyGroup.alpha          = 0.0f;
            setUpArmy_Gui.ClassicArmyGroup.interactable   = false;
            setUpArmy_Gui.ClassicArmyGroup.blocksRaycasts = false;

            setUpArmy_Gui.LegendaryArmyGroup.alpha          = 1.0f;
            setUpArmy_Gui.LegendaryArmyGroup.interactable   = true;
            setUpArmy_Gui.LegendaryArmyGroup.blocksRaycasts = true;
        }
    }

	/// <summary>
	/// Moves through the cameras in the order Best, Freelook, Inputs, TopDown, then back to Best.
	/// From Head it returns to lastCamera. Any value not listed falls to Best.
	/// </summary>
	public void NextCamera()
	{
		if (currentCamera == Custom_CameraType.Head)
		{
			// The head camera is detached from the bot before the type changes, while
			// currentCamera still says Head.
			gc.RemoveHeadCameraFromBot();
		}

		if (currentCamera == Custom_CameraType.Head)
		{
			currentCamera = lastCamera;
		}
		else if (currentCamera == Custom_CameraType.Best)
		{
			currentCamera = Custom_CameraType.Freelook;
		}
		else if (currentCamera == Custom_CameraType.Freelook)
		{
			currentCamera = Custom_CameraType.Inputs;
		}
		else if (currentCamera == Custom_CameraType.Inputs)
		{
			currentCamera = Custom_CameraType.TopDown;
		}
		else
		{
			currentCamera = Custom_CameraType.Best;
		}

		// At this point currentCamera already holds the new type, so ChangeCamera stores that same
		// value in lastCamera.
		ChangeCamera(currentCamera);
	}

    /// <summary>
    /// Turns on exactly one camera. Each branch shows one panel, activates one camera object, sets
    /// canPlay true on that camera only, and deactivates the other four objects and panels.
    /// </summary>
    public void ChangeCamera(Custom_CameraType type)
    {
        // Entering Head leaves lastCamera unchanged, so the cycle can go back to the camera in use
        // before Head.
        if (currentCamera != Custom_CameraType.Head)
        {
            lastCamera = currentCamera;
        }

        currentCamera = type;

        // Joysticks and cameras are reset before the branch, so no leftover input or camera state
        // carries into the camera now active.
        ResetJoysticks();
        ResetCameras();

        if (type == Custom_CameraType.Best)
        {
            game_Gui.cameraInputsPanel.SetActive(false);
            game_Gui.cameraTopDownPanel.SetActive(false);
            game_Gui.cameraHeadPanel.SetActive(false);
            game_Gui.cameraFreelookPanel.SetActive(false);
            game_Gui.cameraBestPanel.SetActive(true);

            game_Gui.cameraBest_GameObject.SetActive(true);
            // The Best camera has separate move and rotate joysticks, and both are reset. The Head
            // branch has no joystick and resets none.
            game_Gui.cameraBest_JoystickMove.Reset();
            game_Gui.cameraBest_JoystickRotate.Reset();

            game_Gui.cameraBest.canPlay        = true;
            game_Gui.cameraInputs.canPlay      = false;
            game_Gui.cameraTopDown.canPlay     = false;
            game_Gui.cameraHead.canPlay        = false;
            game_Gui.cameraFreelook.canPlay    = false;

            game_Gui.cameraInputs_GameObject.SetActive(false);
            game_Gui.cameraTopDown_GameObject.SetActive(false);
            game_Gui.cameraHead_GameObject.SetActive(false);
            game_Gui.cameraFreelook_GameObject.SetActive(false);

            // The switch button's sprite shows the active camera type. Head uses the same sprite
            // as Best.
            game_Gui.cameraSwitch_Btn.image.sprite = game_Gui.spriteCamera1;
        }
        else if (type == Custom_CameraType.Freelook)
		{
			game_Gui.cameraInputsPanel.SetActive(false);
			game_Gui.cameraTopDownPanel.SetActive(false);
			game_Gui.cameraHeadPanel.SetActive(false);
			game_Gui.cameraBestPanel.SetActive(false);
			game_Gui.cameraFreelookPanel.SetActive(true);

			game_Gui.cameraFreelook_GameObject.SetActive(true);
			game_Gui.cameraFreelook_Joystick.Reset();

			game_Gui.cameraFreelook.canPlay    = true;
			game_Gui.cameraInputs.canPlay      = false;
			game_Gui.cameraTopDown.canPlay     = false;
			game_Gui.cameraHead.canPlay        = false;
			game_Gui.cameraBest.canPlay        = false;

			game_Gui.cameraInputs_GameObject.SetActive(false);
			game_Gui.cameraTopDown_GameObject.SetActive(false);
			game_Gui.cameraHead_GameObject.SetActive(false);
			game_Gui.cameraBest_GameObject.SetActive(false);

			game_Gui.cameraSwitch_Btn.image.sprite = game_Gui.spriteCamera2;
		}
		else if (type == Custom_CameraType.Inputs)
        {
            game_Gui.cameraFreelookPanel.SetActive(false);
            game_Gui.cameraTopDownPanel.SetActive(false);
            game_Gui.cameraHeadPanel.SetActive(false);
            game_Gui.cameraBestPanel.SetActive(false);
            game_Gui.cameraInputsPanel.SetActive(true);

            game_Gui.cameraInputs_GameObject.SetActive(true);
            game_Gui.cameraInputs_Joystick.Reset();

            game_Gui.cameraInputs.canPlay      = true;
            game_Gui.cameraFreelook.canPlay    = false;
            game_Gui.cameraTopDown.canPlay     = false;
            game_Gui.cameraHead.canPlay        = false;
            game_Gui.cameraBest.canPlay        = false;

            game_Gui.cameraFreelook_GameObject.SetActive(false);
            game_Gui.cameraTopDown_GameObject.SetActive(false);
            game_Gui.cameraHead_GameObject.SetActive(false);
            game_Gui.cameraBest_GameObject.SetActive(false);

            game_Gui.cameraSwitch_Btn.image.sprite = game_Gui.spriteCamera3;
        }
        else if (type == Custom_CameraType.TopDown)
        {
            game_Gui.cameraInputsPanel.SetActive(false);
            game_Gui.cameraFreelookPanel.SetActive(false);
            game_Gui.cameraHeadPanel.SetActive(false);
            game_Gui.cameraBestPanel.SetActive(false);
            game_Gui.cameraTopDownPanel.SetActive(true);

            game_Gui.cameraTopDown_GameObject.SetActive(true);
            game_Gui.cameraTopDown_Joystick.Reset();

            game_Gui.cameraTopDown.canPlay     = true;
            game_Gui.cameraFreelook.canPlay    = false;
            game_Gui.cameraInputs.canPlay      = false;
            game_Gui.cameraHead.canPlay        = false;
            game_Gui.cameraBest.canPlay        = false;

            game_Gui.cameraInputs_GameObject.SetActive(false);
            game_Gui.cameraFreelook_GameObject.SetActive(false);
            game_Gui.cameraHead_GameObject.SetActive(false);
            game_Gui.cameraBest_GameObject.SetActive(false);

            game_Gui.cameraSwitch_Btn.image.sprite = game_Gui.spriteCamera4;
        }
        else if (type == Custom_CameraType.Head)
        {
            game_Gui.cameraInputsPanel.SetActive(false);
            game_Gui.cameraFreelookPanel.SetActive(false);
            game_Gui.cameraTopDownPanel.SetActive(false);
            game_Gui.cameraBestPanel.SetActive(false);
            game_Gui.cameraHeadPanel.SetActive(true);

            game_Gui.cameraHead_GameObject.SetActive(true);

            game_Gui.cameraHead.canPlay        = true;
            game_Gui.cameraFreelook.canPlay    = false;
            game_Gui.cameraInputs.canPlay      = false;
            game_Gui.cameraTopDown.canPlay     = false;
            game_Gui.cameraBest.canPlay        = false;

            game_Gui.cameraInputs_GameObject.SetActive(false);
            game_Gui.cameraFreelook_GameObject.SetActive(false);
            game_Gui.cameraTopDown_GameObject.SetActive(false);
            game_Gui.cameraBest_GameObject.SetActive(false);

            game_Gui.cameraSwitch_Btn.image.sprite = game_Gui.spriteCamera1;
        }
    }

    /// <summary>
    /// Pausing mutes battle audio, clears joystick input so nothing stays held, and swaps the game
    /// canvas for the pause canvas.
    /// </summary>
    public void Pause()
    {
        audioBattleManager.MuteAudio();

        ResetJoysticks();

        SetWhichGuiIsOpen(WhichGuiIsOpen.Pause_Gui);
        pause_Gui.SetCanvas(true);
        game_Gui.SetCanvas(false);
        // A time scale of 0 stops time-scaled updates and scaled waits such as WaitForSeconds
        // until Resume or MainMenu sets it back to 1.
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// Undoes Pause step by step: it unmutes, swaps the canvases back, marks the game GUI as open
    /// and restores normal time.
    /// </summary>
    private void Resume()
    {
        audioBattleManager.UnmuteAudio();

        SetWhichGuiIsOpen(WhichGuiIsOpen.Game_Gui);
        pause_Gui.SetCanvas(false);
        game_Gui.SetCanvas(true);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Leaves any battle state for the main menu. Every in-game canvas is closed, the game
    /// controller is reset, and the level design is cleared.
    /// </summary>
    private void MainMenu()
    {
        audioBattleManager.StopAudio_Battle();

        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
        gameOver_Gui.SetCanvas(false);
        pause_Gui.SetCanvas(false);
        game_Gui.SetCanvas(false);
        main_Gui.SetCanvas(true);

        gc.Reset();
        level_Manager.SetStartMenu(true);
        level_Manager.SetLevelDesign(LevelDesign.None);

        Menu_GameMode();
        // The time scale is restored here too, because this can be reached from the pause screen,
        // where it is 0.
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// The shop texts, ad state and boss lock state are refreshed before the shop canvas opens, so
    /// it shows current values.
    /// </summary>
    private void OpenShop()
    {
        SetConsumablesTexts();
        CacheAds();
        IsRewardedVideo_Available();
        shop_Manager.CheckIfBossIsLocked();

        // The coroutine is stopped and started by name. StopCoroutine with a string stops only
        // coroutines started with the same string, so a repeat call restarts the wait instead of
        // running two at once.
        StopCoroutine("OpenShop_CR");
        StartCoroutine("OpenShop_CR");
    }

    IEnumerator OpenShop_CR()
    {
        // The wait lasts as long as the shop GUI reports it is moving. The canvases swap only
        // after any transition has finished.
        while (shop_Manager.moving)
        {
            yield return null;
        }

        main_Gui.SetCanvas(false);
        shop_Manager.SetCanvas(true);
        SetWhichGuiIsOpen(WhichGuiIsOpen.Shop_Gui);
    }

    /// <summary>
    /// Same restart pattern as OpenShop. Closing restores the main canvas and the CanQuit state.
    /// </summary>
    private void CloseShop()
    {
        StopCoroutine("CloseShop_CR");
        StartCoroutine("CloseShop_CR");
    }

    IEnumerator CloseShop_CR()
    {
        while (shop_Manager.moving)
        {
            yield return null;
        }

        shop_Manager.SetCanvas(false);
        main_Gui.SetCanvas(true);
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
    }

    public void FailBuy(Image tempImage)
    {
        StartCoroutine(FailBuy_CR(tempImage));
    }

    /// <summary>
    /// Flashes the given image between dark gray (50) and light gray (200) four times. Each color
    /// holds for 0.08 s, so the flash lasts about 0.64 s and ends on the light gray.
    /// </summary>
    IEnumerator FailBuy_CR(Image tempImage)
    {
        for (int i = 0; i < 4; i++)
        {
            tempImage.color = new Color(50f / 255f, 50f / 255f, 50f / 255f);

            // WaitForSeconds uses scaled time, so the flash would stall if the time scale were 0.
            yield return new WaitForSeconds(0.08f);

            tempImage.color = new Color(200f / 255f, 200f / 255f, 200f / 255f);

            yield return new WaitForSeconds(0.08f);
        }
    }

    // Multiplayer Connection Screen //
    public void ReadyPressed()
    {
        // The connection attempt starts before the connect screen opens. The GUI state becomes
        // Between while the result is awaited.
        connectionScreen.Connect();
        OpenConnectScreen();
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
    }

    /// <summary>
    /// Aborting returns the state to the connect GUI, where the ready button was pressed.
    /// </summary>
    public void CancelPressed()
    {
        connectionScreen.Abort();
        CloseConnectScreen();
        SetWhichGuiIsOpen(WhichGuiIsOpen.MultiplayerConnect_Gui);
    }

    /// <summary>
    /// Called once a match is made. The multiplayer setup timer is set to 80 and both names are
    /// stored and shown before the setup-army screen opens.
    /// </summary>
    public void OpenMultiplayerSetupArmy(string playerName, string enemyName)
    {
        MultiplayerSetTime(80);
        CloseConnectScreen();

        this.playerName = playerName;
        this.enemyName  = enemyName;

        setUpArmy_Gui.multi_player_Txt.text = playerName;
        setUpArmy_Gui.multi_enemy_Txt.text  = enemyName;

        OpenSetUpArmy();
    }

    /// <summary>
    /// Tears down every screen a disconnect could happen on, including setup, connect and the game
    /// canvas, and returns to the main menu.
    /// </summary>
    public void Disconnected()
    {
        connectionScreen.Disconnect();
        CloseSetUpArmy();
        CloseConnectScreen();
        game_Gui.SetCanvas(false);
        multiplayerConnect_Gui.SetCanvas(false);
        main_Gui.SetCanvas(true);
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
    }

    /// <summary>
    /// Refreshes the same texts and the reward button as OpenMultiplayerConnect, but swaps the
    /// canvases at once with no wait for motion.
    /// </summary>
    private void OpenMultiplayerConnectInstantly()
    {
        SetConsumablesTexts();
        SetMultiplayWinsText();
        SetDailyReward_Btn();
        main_Gui.SetCanvas(false);
        multiplayerConnect_Gui.SetCanvas(true);
        SetWhichGuiIsOpen(WhichGuiIsOpen.MultiplayerConnect_Gui);
    }

    /// <summary>
    /// Texts and the reward button are refreshed first. The canvas opens only after the GUI stops
    /// moving, with the same named-coroutine restart.
    /// </summary>
    private void OpenMultiplayerConnect()
    {
        SetConsumablesTexts();
        SetMultiplayWinsText();
        SetDailyReward_Btn();
        StopCoroutine("OpenMultiplayerConnect_CR");
        StartCoroutine("OpenMultiplayerConnect_CR");
    }

    IEnumerator OpenMultiplayerConnect_CR()
    {
        while (multiplayerConnect_Gui.moving)
        {
            yield return null;
        }

        multiplayerConnect_Gui.SetCanvas(true);
        SetWhichGuiIsOpen(WhichGuiIsOpen.MultiplayerConnect_Gui);
    }

    private void CloseMultiplayerConnect()
    {
        StopCoroutine("CloseMultiplayerConnect_CR");
        StartCoroutine("CloseMultiplayerConnect_CR");
    }

    IEnumerator CloseMultiplayerConnect_CR()
    {
        while (multiplayerConnect_Gui.moving)
        {
            yield return null;
        }

        multiplayerConnect_Gui.SetCanvas(false);
        SetWhichGuiIsOpen(WhichGuiIsOpen.CanQuit);
    }

    /// <summary>
    /// Puts the stored username into the input field only when one was saved. Otherwise the field
    /// keeps its current text.
    /// </summary>
    private void InitUserName()
    {
        if (PlayerPrefs_Saves.LoadUsername() != string.Empty)
        {
            multiplayerConnect_Gui.userNameInput.text = PlayerPrefs_Saves.LoadUsername();
        }
    }

    private void SetUserName()
    {
        // Only a name that isn't blank after trimming trailing whitespace is saved. Otherwise the
        // stored name is left as it was.
        if (!multiplayerConnect_Gui.userNameInput.text.TrimEnd(null).Equals(string.Empty))
        {
            // The untrimmed text is what gets saved. Trimming is used only for the blank check.
            PlayerPrefs_Saves.SaveUserName(multiplayerConnect_Gui.userNameInput.text);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Fills the three shared time fields that SetCounterTimeText reads. DateTime.Parse throws on a
    /// stored string it cannot parse, and it parses with the current culture.
    /// </summary>
    private void SetDateTimeVariables()
    {
        referenceTime = DateTime.Parse(PlayerPrefs_Saves.LoadDailyReferenceTime());
        currentDate   = DateTime.Now;
        difference    = currentDate.Subtract(referenceTime);
    }

    private void SetDailyReward_Btn()
    {
        // The reward can be claimed only while the info panel is visible, meaning no cooldown
        // counter is showing, and after at least 5 daily multiplayer wins.
        int wins = PlayerPrefs_Saves.LoadDailyWinsMultiplayer();

        if (multiplayerConnect_Gui.infoPanel.activeSelf && wins >= 5)
        {
            multiplayerConnect_Gui.dailyReward_Btn.interactable = true;
        }
        else
        {
            multiplayerConnect_Gui.dailyReward_Btn.interactable = false;
        }
    }

    /// <summary>
    /// Grants the reward and starts a new cooldown. The reference time is set to midnight of today,
    /// the daily wins go back to 0, and all of it is saved.
    /// </summary>
    private void GetDailyReward()
    {
        PlayerPrefs_Saves.SaveConsumables(500);
        PlayerPrefs_Saves.SaveDailyReferenceTime(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0));
        PlayerPrefs_Saves.SaveDailyWinsMultiplayer(0);
        PlayerPrefs.Save();

        // Passing true shows the countdown panel and hides the info panel and its exclamation
        // mark. The button is then disabled by hand.
        SetRewardPanels(true);
        multiplayerConnect_Gui.dailyReward_Btn.interactable = false;
        SetConsumablesTexts();
        // The shared time fields are reloaded before the stars and the countdown, because both
        // depend on the values just saved.
        SetDateTimeVariables();
        SetStarImages();
        SetCounterTimeText();
    }

    private void SetDailyRewardPanels()
    {
        StopCoroutine("SetDailyRewardPanels_CR");
        StartCoroutine("SetDailyRewardPanels_CR");
    }

    /// <summary>
    /// Once the daily panel stops moving, this decides between the countdown and the info panel by
    /// comparing calendar dates only.
    /// </summary>
    IEnumerator SetDailyRewardPanels_CR()
    {
        while (multiplayerConnect_Gui.daily_moving)
        {
            yield return null;
        }

        SetDateTimeVariables();
        SetStarImages();

        // Using .Date on both sides drops the time of day. A reward claimed late on one day gives
        // days = 1 on the next calendar day, however few hours have passed.
        TimeSpan sinceReference = currentDate.Date - DateTime.Parse(PlayerPrefs_Saves.LoadDailyReferenceTime()).Date;
        int days     = sinceReference.Days;

        // A value under 1 means the claim was made today, so the countdown is shown. Otherwise the
        // reward period is open and the info panel is shown.
        if (days < 1)
        {
            SetRewardPanels(true);
        }
        else
        {
            SetRewardPanels(false);
        }

        bool playerBeatBoss = PlayerPrefs_Saves.LoadWhoBeatBoss() == WhoBeatBoss.Player;

        if (days >= 1 && playerBeatBoss)
        {
            PlayerPrefs_Saves.SaveDailyWinsMultiplayer(0);
        }
    }

    /// <summary>
    /// The countdown panel and the info panel are exclusive. The exclamation mark follows the info
    /// panel.
    /// </summary>
    private void SetRewardPanels(bool state)
    {
        multiplayerConnect_Gui.counterPanel.SetActive(state);
        multiplayerConnect_Gui.infoPanel.SetActive(!state);
        multiplayerConnect_Gui.exclamationImg.SetActive(!state);
    }

    private void SetCounterTimeText()
    {
        // The next reward comes one day after the reference. For example, with a midnight
        // reference and a current time of 15:30:00, timeLeft is 8:30:00 and the text reads
        // "08:30:00".
        DateTime nextReward = referenceTime.AddDays(1);
        TimeSpan timeLeft   = nextReward.Subtract(currentDate);

        if (timeLeft.Ticks >= 0)
        {
            // A DateTime built from the TimeSpan ticks is formatted only for its time of day. A
            // negative span would be invalid here, so the text is updated only when timeLeft is
            // zero or more.
            multiplayerConnect_Gui.dailyRewardWait_Txt.text = string.Empty + new DateTime(timeLeft.Ticks).ToString("HH:mm:ss");
        }
    }

    /// <summary>
    /// A win counts toward the daily total only while the info panel shows, not during the cooldown
    /// countdown.
    /// </summary>
    private void CheckAddDailyWinMultiplayer()
    {
        if (multiplayerConnect_Gui.infoPanel.activeSelf)
        {
            int currentValue = PlayerPrefs_Saves.LoadDailyWinsMultiplayer();
            currentValue++;
            PlayerPrefs_Saves.SaveDailyWinsMultiplayer(currentValue);
            PlayerPrefs.Save();

            SetStarImages();
        }
    }

    /// <summary>
    /// All stars are turned off first, then the first wins are lit. The loop stops at the array
    /// length, so a count of 7 with 5 stars lights all 5 and does not index past the end.
    /// </summary>
    private void SetStarImages()
    {
        int value = PlayerPrefs_Saves.LoadDailyWinsMultiplayer();
        int len   = multiplayerConnect_Gui.StarImages.Length;

        for (int i = 0; i < len; i++)
        {
            multiplayerConnect_Gui.StarImages[i].sprite = multiplayerConnect_Gui.star_Off;
        }

        for (int i = 0; i < value; i++)
        {
            if (i == len)
            {
                break;
            }

            multiplayerConnect_Gui.StarImages[i].sprite = multiplayerConnect_Gui.star_On;
        }
    }

    /// <summary>
    /// Builds the level list once: two columns of cloned images in the scroll view. It sizes the
    /// content for the number of rows and adds each image to ResultImages in level order.
    /// </summary>
    private void LevelStats_Initialize()
    {
        // Calculate Scale Factor
        float factor  = canvasScaler.matchWidthOrHeight;
        // Each screen-to-reference ratio is raised to the match factor and the results are
        // multiplied. For example, 1920x1080 against 960x540 with factor 0.5 gives 2^0.5 * 2^0.5 =
        // 2.
        float scaleFactor = Mathf.Pow(Screen.width / canvasScaler.referenceResolution.x, factor) * Mathf.Pow(Screen.height / canvasScaler.referenceResolution.y, factor);

        // Get Number Of Levels
        int num    = level_Manager.LevelsValues.Length;
        int rows   = 2;
        Vector2 scrollView_size = levelStats_Gui.scrollView.rect.size;

        // Calculate Content Height
        float height             = 2f * Mathf.Abs(levelStats_Gui.imgY);
        // loops is the number of row gaps. With 5 levels, 5/2 = 2 and the count is odd, so there
        // are 2 gaps for 3 rows. With 4 levels it is 2 - 1 = 1 gap for 2 rows. With 0 it becomes
        // -1 and the loop below does not run.
        int loops                = num > 0 ? num / rows : 0;
        loops                    = num % rows == 0 ? loops - 1 : loops;

        for (int i = 0; i < loops; i++)
        {
            height += levelStats_Gui.imgDiffY;
        }

        // The content is never shorter than the visible view, so short lists fill the area.
        if (height <= scrollView_size.y)
        {
            height = scrollView_size.y;
        }

        // Set ScrollView Size
        levelStats_Gui.scrollView.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, scrollView_size.x);
        levelStats_Gui.scrollView.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        // Start Positioning The Images
        int posCount = 0;
        float xPos   = 0f;
        float yPos   = levelStats_Gui.imgY;

        // posCount counts the images on the current row. For k = 0 and 1 it stays on the first row
        // at imgY. At k = 2 it reaches 2, y drops by imgDiffY, and the count restarts.
        for (int k = 0; k < num; k++)
        {
            // Calculate X Position
            if (k % rows == 0)
            {
                xPos = levelStats_Gui.img1PosX;
            }
            else if (k % rows == 1)
            {
                xPos = levelStats_Gui.img2PosX;
            }

            // Calculate Y Position
            if (posCount == rows)
            {
                yPos -= levelStats_Gui.imgDiffY;
                posCount = 0;
            }

            // Instantiate GameObject.
            GameObject go       = Instantiate(levelStats_Gui.img1_Row1.gameObject);
            // The world position kept by SetParent does not matter here, because localPosition is
            // assigned after sizing.
            go.transform.SetParent(levelStats_Gui.scrollView.transform, true);
            go.SetActive(true);
            go.name             = "Image " + k;

            // Get Image And Text Components
            Image image         = go.transform.GetComponent<Image>();
            Text  imageText     = go.transform.GetChild(0).GetComponent<Text>();

            // Add Image To List
            ResultImages.Add(image);
            // ResultImages[k] now matches level index k, which SetLevelsStats relies on. The label
            // adds the one-based level number.
            imageText.text = "关卡 " + (k + 1);

            // Get RectTransform And Scale Image
            RectTransform rt = go.GetComponent<RectTransform>();
            // The size is scaled by the factor computed above, but the positions below are not
            // scaled.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, levelStats_Gui.img_Size.x * scaleFactor);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, levelStats_Gui.img_Size.y * scaleFactor);

            // Set Position And Increment Pos Count
            rt.localPosition = new Vector3(xPos, yPos, 0.0f);
            posCount++;
        }
    }

    /// <summary>
    /// Marks each level by the saved completed count: levels with an index below it are complete. A
    /// count of 3 marks indices 0 to 2. ResultImages must already hold one image per level from
    /// LevelStats_Initialize.
    /// </summary>
    private void SetLevelsStats()
    {
        int max         = level_Manager.LevelsValues.Length;
        int levelStats  = PlayerPrefs_Saves.LoadLevelsCompleted();

        for (int i = 0; i < max; i++)
        {
            bool levelCompleted = i < levelStats;

            if (levelCompleted)
            {
                ResultImages[i].sprite = levelStats_Gui.completed;
            }
            else
            {
                ResultImages[i].sprite = levelStats_Gui.incompleted;
            }
        }
    }

    /// <summary>
    /// Campaign progress is recorded only for wins outside the custom and multiplayer modes. Those
    /// two modes return before any save.
    /// </summary>
    public void SaveGameOver(BattleResult tempResult)
    {
        if (level_Manager.gameMode == GameMode.Custom)
        {
            return;
        }

        if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            return;
        }

        if (tempResult == BattleResult.Win)
        {
            // Saves the one-based number of the level just won, unless an earlier level was
            // replayed, so the stored count never goes down.
            int current = level_Manager.levelIndex + 1;
            if (current > PlayerPrefs_Saves.LoadLevelsCompleted())
            {
                PlayerPrefs_Saves.SaveLevelsCompleted(current);
            }
        }
    }
}
