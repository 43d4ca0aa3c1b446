/*
 * Drives the army set-up screen: it builds the square selection grids for both sides, handles
 * clicks that add or remove troops, checks whether a match may start, and then spawns the armies.
 * The init methods create one quadrant selector per side, each with four big buttons, plus a grid
 * of small troop buttons per quadrant, and register them with level_Manager. Opening a quadrant is
 * a three-step DOTween chain (Begin, Middle, End): it shrinks the panel to zero, moves the chosen
 * quadrant's button grid in while it is invisible, then grows the panel back. Closing runs the
 * same chain in reverse. Behaviour branches on level_Manager.gameMode across Campaign, Custom and
 * Multiplayer, and in Multiplayer every grid change is also sent through multiplayerController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public partial class Ui_Manager : MonoBehaviour
{
    void CloseSetUpArmyPanel()
    {
        // The set-up canvas is always hidden; only Multiplayer also clears the name highlights and
        // ready flags and drops the connection, so that reopening starts a fresh match.
        setUpArmy_Gui.SetCanvas(false);
        if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            setUpArmy_Gui.playerNameBG.sprite = setUpArmy_Gui.normalBlueBG;
            setUpArmy_Gui.enemyNameBG.sprite = setUpArmy_Gui.normalRedBG;

            isPlayerReady = false;
            isEnemyReady = false;
            multiplayerStarted = false;
            connectionScreen.Disconnect();
            CloseMessage();
        }
    }

    void SetButtonsParent(RectTransform rect, CanvasGroup group, RectTransform parent, bool state)
    {
        // worldPositionStays is false, so the grid takes the parent's local space and does not
        // keep its old world placement.
        rect.SetParent(parent, false);
        // Anchors from zero to one plus a zero sizeDelta make the grid fill its new parent
        // exactly, whichever parent it is moved to.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        // Being the first sibling makes it draw behind the parent's other children.
        rect.SetAsFirstSibling();
    }

    void EndCloseToggles()
    {
        // This is the last step of both the player and the enemy close chains, so it restores
        // input and the level arrows for either side.
        setUpArmy_Gui.thisCanvasGroup.interactable = true;
        setUpArmy_Gui.nextLevel_Btn.gameObject.SetActive(true);
        setUpArmy_Gui.previousLevel_Btn.gameObject.SetActive(true);
    }

    //reset all button armies
    void ResetArmies()
    {
        // Available gold and army counts are reloaded before any mode-specific reset uses them.
        level_Manager.GetAvailableValues();

        if (level_Manager.gameMode == GameMode.Campaign)
        {
            level_Manager.ResetPlayerButtons();
        }

        if (level_Manager.gameMode == GameMode.Custom)
        {
            // Custom resets only the side being edited: the blue grid if its panel is active,
            // otherwise the red grid if that one is active. If neither is active, no buttons are
            // cleared, but the counters are still refreshed.
            if (setUpArmy_Gui.ButtonsPanel.activeInHierarchy)
            {
                level_Manager.ResetPlayerButtons();
                ResetBlueArmyGoldCustom();
            }
            else
            {
                if (setUpArmy_Gui.EnemyButtonsPanel.activeInHierarchy)
                {
                    level_Manager.ResetEnemyButtons();
                    ResetRedArmyGoldCustom();
                }
            }

            level_Manager.SetCountersValuesCustom();
        }
        else
        {
            if (level_Manager.gameMode == GameMode.Multiplayer)
            {

                level_Manager.ResetPlayerButtons();
                level_Manager.ResetPlayerGoldMultiplayer();

                // The peer is told to clear its copy of this side's army, so both screens stay in
                // step.
                multiplayerController.Send_ClearArmy();
            }
        }

        if (level_Manager.gameMode == GameMode.Campaign)
        {
            // The level layout is redrawn for the current mode after the buttons are cleared.
            level_Manager.SetLevelDesign(level_Manager.LevelsValues [level_Manager.levelIndex].design);
        }
        else if (level_Manager.gameMode == GameMode.Custom)
        {

            level_Manager.SetLevelDesignCustom();
        }
        else if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            level_Manager.SetLevelDesignMultiplayer();
        }


        SetLevelButtons();
        SetAvailableTexts();

        // Both selectors are put back to their quadrant view without animation.
        ClosePlayerTogglesInstantly();


        CloseEnemyTogglesInstantly();

    }

	//add army button or grab gold
	public void ButtonsEvent (ButtonArmyValues tempValue)
	{
	    // Stays None when the click does nothing, for example when a remove is blocked because
	    // previousResult is AddTroop.
	    EventResultTroop tempEvent = EventResultTroop.None;
	    int tempGold = 0;

        bool isActive = tempValue.armyImage.IsActive ();
		// Custom passes false as the player flag to SetCountersValues; every other mode passes
		// true.
		bool tempIsPlayer = true;
		if (level_Manager.gameMode == GameMode.Custom)
		{
			tempIsPlayer = false;
		}

        if (isActive)
		{
			// previousResult holds the first action that worked, so later calls only repeat that
			// kind of action until it is set back to None. Once an add has been recorded, an
			// occupied square is left untouched.
			if ((previousResult == EventResultTroop.RemoveTroop) || (previousResult == EventResultTroop.None))
			{
                if (level_Manager.gameMode == GameMode.Multiplayer)
                {

                    // This is sent before armyValue is cleared below, so the message still carries
                    // the troop being removed.
                    multiplayerController.Send_Troop((int) tempValue.quadID, (int) tempValue.armyValue, tempValue.column, tempValue.row, false);
                }


               
                tempEvent = EventResultTroop.RemoveTroop;
				tempGold = tempValue.returnMoney;
                
                // The removed troop's stored price is refunded and one army slot is freed. For
                // example, returnMoney 30 adds 30 gold back.
                level_Manager.SetAvailableGold(tempValue.returnMoney);
                level_Manager.SetAvailableArmy(1);
                level_Manager.SetCountersValues(-1, tempIsPlayer, tempValue.armyValue);

                tempValue.armyImage.gameObject.SetActive(false);
				tempValue.armyImage.sprite = null;
				tempValue.armyValue = Army.None;
				tempValue.returnMoney = 0;

                
                SetAvailableTexts();
                SetAvailableTextsMultiplayer();


            }
		}
		else
		{
			// An empty square can only be filled while no action has been recorded yet, or when
			// the recorded action is an add.
			if ((previousResult == EventResultTroop.AddTroop) || (previousResult == EventResultTroop.None))
			{
                int tempPriceVariable = level_Manager.priceValue;
                // This is the gold that would be left after buying. For example, availableGold 100
                // and priceValue 30 give 70, which is allowed; availableGold 20 gives -10, which
                // fails.
                int tempAvailableGold = level_Manager.availableGold - tempPriceVariable;
				int tempAvailableArmy = level_Manager.availableArmy;

                bool tempCanAdd = level_Manager.CanAddMoreTroops();
				
				if (level_Manager.gameMode == GameMode.Custom)
				{
					// In Custom mode troops are free and unlimited, so the gold, price and slot
					// checks below always pass.
					tempAvailableGold = 0;
					tempPriceVariable = 0;
					tempAvailableArmy = 1;
					tempCanAdd = true;
				}
                


                if (level_Manager.gameMode == GameMode.Multiplayer)
                {
                    // Multiplayer checks gold against tempUserAvailableGold instead of
                    // availableGold, and ignores the army slot limit.
                    tempAvailableGold = level_Manager.tempUserAvailableGold - tempPriceVariable;
                    tempAvailableArmy = 1;
                }

                // Building levels overrides every mode and makes placement free.
                if (level_Manager.CreateLevels)
                {
                    tempAvailableGold = 0;
                    tempPriceVariable = 0;
                    tempAvailableArmy = 1;
                    tempCanAdd = true;
                }

                //check the one-boss-a-team limit
                bool isCanAddBossEachTeam = level_Manager.CanAddBossEachTeamCustom(level_Manager.armyValue, setUpArmy_Gui.ButtonsPanel.activeSelf);
                // This check runs after all the overrides above, so the boss limit applies even in
                // Custom and level building.
                if (!isCanAddBossEachTeam)
                {
                    tempCanAdd = false;
                }

                if (tempAvailableGold >= 0 && tempAvailableArmy > 0 && tempCanAdd != false)
                {
                    tempEvent = EventResultTroop.AddTroop;
                    // tempGold takes the full priceValue even when tempPriceVariable was zeroed
                    // for free modes. Only the deduction below uses the zeroed price.
                    tempGold = level_Manager.priceValue;
                    
                    level_Manager.SetAvailableGold(-tempPriceVariable);
                    level_Manager.SetAvailableArmy(-1);
                    level_Manager.SetCountersValues(1, tempIsPlayer, level_Manager.armyValue);

                    tempValue.armyImage.gameObject.SetActive(true);
                    tempValue.armyImage.sprite = level_Manager.spriteValue;
                    tempValue.armyValue = level_Manager.armyValue;
                    // The price paid is stored on the square so that a later remove refunds the
                    // same amount.
                    tempValue.returnMoney = level_Manager.priceValue;

                    if (level_Manager.gameMode == GameMode.Multiplayer)
                    {

                        // This is sent after armyValue is assigned, so the peer receives the newly
                        // placed troop type.
                        multiplayerController.Send_Troop((int) tempValue.quadID, (int) tempValue.armyValue, tempValue.column, tempValue.row, true);
                    }

                    
                    SetAvailableTexts();
                    SetAvailableTextsMultiplayer();

                }
				else
				{
					tempEvent = EventResultTroop.FailAddTroop;
				}
			}
		}

        // The sound follows the outcome. A click that did nothing (None) plays no sound.
        if (tempEvent == EventResultTroop.AddTroop)
        {
            audio_Manager.AddTroop();
        }
        else
        {
            if (tempEvent == EventResultTroop.RemoveTroop)
            {
                audio_Manager.RemoveTroop();
            }
            else
            {
                if (tempEvent == EventResultTroop.FailAddTroop)
                {
                    audio_Manager.FailAddTroop();
                }
            }
        }

        // This runs for every outcome, including None and FailAddTroop, with tempGold 0 unless a
        // troop was added or removed.
        SetArmiesGoldCustom(tempGold, tempEvent);

        // Only the first successful add or remove is latched. Failed attempts never set
        // previousResult.
        if (previousResult == EventResultTroop.None)
        {
            if ((tempEvent == EventResultTroop.AddTroop) || (tempEvent == EventResultTroop.RemoveTroop))
            {
                previousResult = tempEvent;
            }
        }

    }

    void PlayFirstIncompleteLevel()
	{
		// SetTargetLevel chooses the level index first; values and design are then loaded for that
		// index before the buttons and texts are redrawn.
		level_Manager.SetTargetLevel();
		level_Manager.GetAvailableValues();
		level_Manager.SetLevelDesign(level_Manager.LevelsValues [level_Manager.levelIndex].design);
		SetLevelButtons();
		SetAvailableTexts();
	}

    //check is level unlocked
    public void CheckCanOpenLockPanel()
    {
        // The lock overlay shows exactly when the current level index is beyond the saved
        // completed count.
        setUpArmy_Gui.LockedPanel.SetActive(!CheckCanStartLevel(level_Manager.levelIndex));
    }

	void CheckCanStartGame ()
	{
		if (level_Manager.gameMode == GameMode.Campaign)
		{
			// Campaign needs the level unlocked and at least one placed player troop. The index is
			// recorded as the last played level before the game starts.
			if (CheckCanStartLevel (level_Manager.levelIndex))
			{
				if (level_Manager.CountActiveArmyPlayer () > 0)
				{
					level_Manager.lastPlayedLevelIndex = level_Manager.levelIndex;
					StartGame ();
				}
				else
				{
					OpenMessage ("请先添加一些士兵!");
				}
			}
			else
			{
				// For a locked level, the view jumps to the target level and redraws it, and the
				// message explains why.
				level_Manager.SetTargetLevel ();
				level_Manager.GetAvailableValues ();
				level_Manager.SetLevelDesign (level_Manager.LevelsValues [level_Manager.levelIndex].design);

				OpenMessage ("请先完成前面的关卡!");
				SetLevelButtons ();
				SetAvailableTexts ();
			}
		}
		else
		{
			if (level_Manager.gameMode == GameMode.Custom)
			{
				// Custom needs troops on both sides. The nested checks choose a message: one for
				// both sides empty, one when only blue is empty, one when only red is empty.
				if (level_Manager.CountActiveArmyPlayer () > 0 && level_Manager.CountActiveArmyEnemy () > 0)
				{
					StartGame ();
				}
				else
				{
					if (level_Manager.CountActiveArmyPlayer () == 0 && level_Manager.CountActiveArmyEnemy () == 0)
					{
						OpenMessage ("请先添加一些士兵!");
					}
					else
					{
						if (level_Manager.CountActiveArmyPlayer () == 0)
						{
							OpenMessage ("蓝队没有军队!");
						}
						else
						{
							if (level_Manager.CountActiveArmyEnemy () == 0)
							{
								OpenMessage ("红队没有军队!");
							}
						}
					}
				}
			}
			else
			{
				if (level_Manager.gameMode == GameMode.Multiplayer)
				{
					// Multiplayer does not start the game here; it only marks this player ready.
					if (level_Manager.CountActiveArmyPlayer () > 0)
					{
						MultiplayerPlayerReady ();
					}
					else
					{
						OpenMessage ("请先添加一些士兵!");
					}
				}
			}
		}
	}

	bool CheckCanStartLevel (int targetIndex)
	{
		bool tempCan = true;

		int tempLevelsCompleted = PlayerPrefs_Saves.LoadLevelsCompleted ();
		
		// A level is open when its index is at most the saved completed count. For example, with 3
		// completed, indices 0 to 3 are playable and 4 is locked.
		if (targetIndex > tempLevelsCompleted)
		{
			tempCan = false;
		}

		return tempCan;
	}

	void StartGame ()
	{
        JavaInf.showInterAd("Ui_Manager StartGame");

        audioBattleManager.UnmuteAudio ();

        // Stopping the coroutine by name first means repeated presses restart a single delayed
        // start instead of running two. The string has to match the StartGame_CR method name.
        StopCoroutine ("StartGame_CR");
		StartCoroutine ("StartGame_CR");
	}

	IEnumerator StartGame_CR ()
	{
		// A half-second delay comes before the armies spawn.
		yield return new WaitForSeconds (0.5f);

		// Spawning happens before ResetArmies resets the set-up buttons and level design below.
		StartGameMode ();

		//all buttons out
		if (level_Manager.gameMode == GameMode.Custom)
		{
			setUpArmy_Gui.SetButtons (false);
		}

		ResetArmies ();

        //in a multiplayer game, tell the other player this side is ready
        if (level_Manager.gameMode == GameMode.Multiplayer)
        {
            // The remote player's set-up state is reset here, and then the other side is notified.
            ResetEnemyPlayerMultiplayer();

            multiplayerController.Send_ControlArmy();
        }

        OpenMainToGame();
	}

	void StartGameMode ()
	{
		if (level_Manager.gameMode == GameMode.Campaign)
		{
			// Campaign takes the enemy army from the level's stored set-up. Custom and Multiplayer
			// first build EnemyArmyValues and spawn from that.
			level_Manager.SpawnEnemyArmy (level_Manager.LevelsValues [level_Manager.levelIndex].levelSetUp.ArmySetUp);
			level_Manager.SpawnPlayerArmy ();
		}
		else
		{
			if (level_Manager.gameMode == GameMode.Custom)
			{
				level_Manager.SetEnemyArmyValues ();
				level_Manager.SpawnEnemyArmy (level_Manager.EnemyArmyValues);
				
				level_Manager.SpawnPlayerArmy ();
			}
			else
			{
				if (level_Manager.gameMode == GameMode.Multiplayer)
				{
					level_Manager.SetEnemyArmyValues ();
					level_Manager.SpawnEnemyArmy (level_Manager.EnemyArmyValues);
					
					level_Manager.SpawnPlayerArmy ();
				}
			}
		}
	}

	void InitSelectQuadButtons ()
	{
		// This is a fixed 2x2 grid with no gaps. For example, with SizeButtons 400x400 each button
		// is 200x200, centred at (100,-100), (100,-300), (300,-100) and (300,-300).
		int sides = 2;
		float offsetButtons = 0f;

		float sizeX = (setUpArmy_Gui.SizeButtons.x / sides) - offsetButtons;
		float sizeY = (setUpArmy_Gui.SizeButtons.y / sides) - offsetButtons;

		// Positions are the centres of each cell, measured rightward and downward from the grid's
		// top-left.
		float x = (sizeX / 2f) + (offsetButtons / 2f);
		float y = (-sizeY / 2f) - (offsetButtons / 2f);

		for (int i = 0; i < sides; i++)
		{
			for (int j = 0; j < sides; j ++)
			{
				GameObject newButton = Instantiate (setUpArmy_Gui.ButtonSample);
				//keep form local position
				newButton.transform.SetParent (setUpArmy_Gui.SelectQuadButtons.transform, true);

				newButton.SetActive (true);
				newButton.name = "Button Column " + i + " Row " + j;

				Button newButtonUi = newButton.GetComponent <Button> ();
				// Every button gets a click sound, plus a listener that records its quadrant and
				// opens that quadrant's grid.
				newButtonUi.onClick.AddListener (() => audio_Manager.MenuClick ());

				// Column 0 maps to the back quadrants and column 1 to the front ones; row 0 is top
				// and row 1 is bottom.
				if (i == 0)
				{
					if (j == 0)
					{
						newButtonUi.onClick.AddListener 
						( 
							() => 
							{
							level_Manager.quadValue = QuadID.BackTop;
							BeginPlayerOpenToggles ();
						    }
					    );
					}
					else
					{
						if (j == 1)
						{
							newButtonUi.onClick.AddListener 
							( 
								() =>
								{
								level_Manager.quadValue = QuadID.BackBottom;
								BeginPlayerOpenToggles ();
							    }
						    );
						}
					}
				}
				else
				{
					if (i == 1)
					{
						if (j == 0)
						{
							newButtonUi.onClick.AddListener 
							( 
								() => 
								{
								level_Manager.quadValue = QuadID.FrontTop;
								BeginPlayerOpenToggles ();
							    }
						    );
						}
						else
						{
							if (j == 1)
							{
								newButtonUi.onClick.AddListener 
								( 
									() => 
									{
									level_Manager.quadValue = QuadID.FrontBottom;
									BeginPlayerOpenToggles ();
								    }
							    );
							}
						}
					}
				}

				RectTransform rectSquare = newButton.GetComponent<RectTransform> ();
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sizeX);
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, sizeY);
				rectSquare.localPosition = new Vector3 (x, y, 0f);

				SetAnchors (rectSquare);

                y -= (sizeY + offsetButtons);


                // Each button's first child is kept as the place its quadrant's troop grid goes
                // back to when closed. The order is column-major: index 0 BackTop, 1 BackBottom, 2
                // FrontTop, 3 FrontBottom.
                PlayerChildRects.Add(rectSquare.GetChild(0).GetComponent <RectTransform> ());

            }
                   
			x += (sizeX + offsetButtons);
			// y goes back to the top row at the start of each new column.
			y = (-sizeY / 2f) - (offsetButtons / 2f);
		}
	}


	//small squares for one level
	void InitButtonsArmy (GameObject SideToggles, QuadID tempQuadID)
	{
		int sides = level_Manager.sides;
		float offsetButtons = level_Manager.offsetButtons;

		// Each slot is SizeButtons divided by sides, and the button is shrunk by the offset to
		// leave a gap. For example, with 400, 4 sides and an offset of 4, buttons are 96 wide and
		// their centres sit at 50, 150, 250 and 350.
		float sizeX = (setUpArmy_Gui.SizeButtons.x / sides) - offsetButtons;
		float sizeY = (setUpArmy_Gui.SizeButtons.y / sides) - offsetButtons;

		float x = (sizeX / 2f) + (offsetButtons / 2f);
		float y = (- sizeY / 2f) - (offsetButtons / 2f);

		for (int i = 0; i < sides; i++)
		{
			for (int j = 0; j < sides; j ++)
			{
				GameObject newButton = Instantiate (setUpArmy_Gui.ButtonArmySample);
				//keep form local position
				newButton.transform.SetParent (SideToggles.transform, true);

				newButton.SetActive (true);
				newButton.name = "Button Column " + i + " Row " + j;

				Button newButtonUi = newButton.GetComponent <Button> ();

				// Each small square starts empty and records its quadrant and its grid position,
				// which ButtonsEvent later sends over the network.
				ButtonArmyValues tempValue = new ButtonArmyValues ();
				tempValue.button = newButtonUi;
				tempValue.armyImage = newButtonUi.transform.GetChild (0).GetComponent <Image> ();
				tempValue.armyValue = Army.None;
				tempValue.returnMoney = 0;
				tempValue.quadID = tempQuadID;
				tempValue.column = i;
				tempValue.row = j;

				//for big buttons
				newButton.GetComponent <ArmyButton> ().buttonArmyValues = tempValue;

				// Player squares from all quadrants are added to a single ButtonsPlayerValues
				// list.
				level_Manager.ButtonsPlayerValues.Add (tempValue);
                RectTransform rectSquare = newButton.GetComponent<RectTransform> ();
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sizeX);
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, sizeY);
				rectSquare.localPosition = new Vector3 (x, y, 0f);

				SetAnchors (rectSquare);

                y -= (sizeY + offsetButtons);
			}
			x += (sizeX + offsetButtons);
			y = (-sizeY / 2f) - (offsetButtons / 2f);
		}
	}


    bool CheckBeginPlayerOpenToggles()
    {
        // Only Campaign can refuse to open a quadrant, and it does so when the level is locked.
        // The other modes always allow it.
        bool isCan = false;
        if (level_Manager.gameMode == GameMode.Campaign)
        {
            if (CheckCanStartLevel(level_Manager.levelIndex))
            {
                isCan = true;
            }
            else
            {
                OpenMessage("请先完成前面的关卡!");
                SetLevelButtons();
                SetAvailableTexts();
            }
        }
        else
        {
            if (level_Manager.gameMode == GameMode.Custom)
            {
                isCan = true;
            }
            else
            {
                if (level_Manager.gameMode == GameMode.Multiplayer)
                {
                    isCan = true;
                }
            }
        }
        return isCan;
    }

    void BeginPlayerOpenToggles()
	{
		if (!CheckBeginPlayerOpenToggles ())
		{
			return;
		}

		// Input is blocked and the level arrows hidden while the section opens; they come back
		// with EndPlayerOpenToggles and EndCloseToggles.
		setUpArmy_Gui.thisCanvasGroup.interactable = false;
		setUpArmy_Gui.nextLevel_Btn.gameObject.SetActive (false);
		setUpArmy_Gui.previousLevel_Btn.gameObject.SetActive (false);

		// Any running scale tween on the panel is killed first, so a new chain does not fight a
		// half-finished one.
		setUpArmy_Gui.ButtonsRect.DOKill ();
		setUpArmy_Gui.ButtonsRect.DOScale (new Vector3 (0f, 0f, 0f), time).SetEase (Ease.InBack).OnComplete 
		(
			()=> MiddlePlayerOpenToggles ()
			
		);
    }

	void MiddlePlayerOpenToggles ()
	{
		// The quadrant selector is hidden and the chosen grid moved in while the panel is at zero
		// scale, so the swap is never seen.
		setUpArmy_Gui.SelectQuadButtons.SetActive (false);
		SetPlayerTogglePanel ();

		setUpArmy_Gui.ButtonsRect.DOKill ();
		setUpArmy_Gui.ButtonsRect.DOScale (new Vector3 (1f, 1f, 1f), time).SetEase (Ease.OutBack).OnComplete 
		(
			()=> EndPlayerOpenToggles ()
			
		);
	}

	void EndPlayerOpenToggles ()
	{
		setUpArmy_Gui.thisCanvasGroup.interactable = true;
		// The close button only appears once the panel has fully grown back.
		setUpArmy_Gui.closeToggles_Btn.gameObject.SetActive (true);
	}

	void BeginPlayerCloseToggles ()
	{
		setUpArmy_Gui.thisCanvasGroup.interactable = false;
		setUpArmy_Gui.closeToggles_Btn.gameObject.SetActive (false);

		setUpArmy_Gui.ButtonsRect.DOKill ();
		setUpArmy_Gui.ButtonsRect.DOScale (new Vector3 (0f, 0f, 0f), time).SetEase (Ease.InBack).OnComplete 
		(
			()=> MiddlePlayerCloseToggles ()
			
		);
	}

	void MiddlePlayerCloseToggles ()
	{
		//open all buttons
		setUpArmy_Gui.SelectQuadButtons.SetActive (true);
		ClosePlayerTogglesPanels ();
		
		setUpArmy_Gui.ButtonsRect.DOKill ();
		setUpArmy_Gui.ButtonsRect.DOScale (new Vector3 (1f, 1f, 1f), time).SetEase (Ease.OutBack).OnComplete 
		(
			()=> EndCloseToggles ()
			
		);
	}

	/// <summary>
	/// The grid for level_Manager.quadValue is moved into ButtonsRect, where it fills the enlarged
	/// panel. Quadrant values not listed here leave the panel unchanged.
	/// </summary>
	void SetPlayerTogglePanel ()
	{
		if (level_Manager.quadValue == QuadID.BackTop)
		{
			SetButtonsParent (setUpArmy_Gui.BackTopButtonsRect, setUpArmy_Gui.BackTopButtonsGroup, setUpArmy_Gui.ButtonsRect, true);
		}
		else
		{
			if (level_Manager.quadValue == QuadID.BackBottom)
			{
				SetButtonsParent (setUpArmy_Gui.BackBottomButtonsRect, setUpArmy_Gui.BackBottomButtonsGroup, setUpArmy_Gui.ButtonsRect, true);
			}
			else
			{
				if (level_Manager.quadValue == QuadID.FrontTop)
				{
					SetButtonsParent (setUpArmy_Gui.FrontTopButtonsRect, setUpArmy_Gui.FrontTopButtonsGroup, setUpArmy_Gui.ButtonsRect, true);
				}
				else
				{
					if (level_Manager.quadValue == QuadID.FrontBottom)
					{
						SetButtonsParent (setUpArmy_Gui.FrontBottomButtonsRect, setUpArmy_Gui.FrontBottomButtonsGroup, setUpArmy_Gui.ButtonsRect, true);
					}
				}
			}
		}
	}

	void ClosePlayerTogglesPanels ()
	{
        // Nothing is moved before InitSelectQuadButtons has filled PlayerChildRects. Otherwise
        // indices 0 to 3 follow the column-major order set there.
        if (PlayerChildRects.Count == 0)
        {
            return;
        }
        SetButtonsParent (setUpArmy_Gui.BackTopButtonsRect, setUpArmy_Gui.BackTopButtonsGroup, PlayerChildRects [0], false);
		SetButtonsParent (setUpArmy_Gui.BackBottomButtonsRect, setUpArmy_Gui.BackBottomButtonsGroup, PlayerChildRects [1], false);
		SetButtonsParent (setUpArmy_Gui.FrontTopButtonsRect, setUpArmy_Gui.FrontTopButtonsGroup, PlayerChildRects [2], false);
		SetButtonsParent (setUpArmy_Gui.FrontBottomButtonsRect, setUpArmy_Gui.FrontBottomButtonsGroup, PlayerChildRects [3], false);
	}

	/// <summary>
	/// This does the same as the close chain without any tween or input lock, for resets that must
	/// take effect at once.
	/// </summary>
	void ClosePlayerTogglesInstantly ()
	{
		setUpArmy_Gui.closeToggles_Btn.gameObject.SetActive (false);
		setUpArmy_Gui.SelectQuadButtons.SetActive (true);

		ClosePlayerTogglesPanels ();

		setUpArmy_Gui.nextLevel_Btn.gameObject.SetActive (true);
		setUpArmy_Gui.previousLevel_Btn.gameObject.SetActive (true);
	}

	void InitEnemySelectQuadButtons ()
	{
		int sides = 2;
		float offsetButtons = 0f;

		float sizeX = (setUpArmy_Gui.SizeButtons.x / sides) - offsetButtons;
		float sizeY = (setUpArmy_Gui.SizeButtons.y / sides) - offsetButtons;

		float x = (sizeX / 2f) + (offsetButtons / 2f);
		float y = (-sizeY / 2f) - (offsetButtons / 2f);

		for (int i = 0; i < sides; i++)
		{
			for (int j = 0; j < sides; j ++)
			{
				// The enemy selector reuses the player layout, but its columns are mirrored:
				// column 0 holds the front quadrants and column 1 the back ones.
				GameObject newButton = Instantiate (setUpArmy_Gui.ButtonSample);
				newButton.transform.SetParent (setUpArmy_Gui.EnemySelectQuadButtons.transform, true);
				
				newButton.SetActive (true);
				newButton.name = "Button Column " + i + " Row " + j;

				Button newButtonUi = newButton.GetComponent <Button> ();
				newButtonUi.onClick.AddListener (() => audio_Manager.MenuClick ());

				if (i == 0)
				{
					if (j == 0)
					{
						newButtonUi.onClick.AddListener 
						( 
							() => 
							{
							level_Manager.quadValue = QuadID.FrontTop;
							BeginEnemyOpenToggles ();
						    }
					    );
					}
					else
					{
						if (j == 1)
						{
							newButtonUi.onClick.AddListener 
							( 
								() =>
								{
								level_Manager.quadValue = QuadID.FrontBottom;
								BeginEnemyOpenToggles ();
							    }
						    );
						}
					}
				}
				else
				{
					if (i == 1)
					{
						if (j == 0)
						{
							newButtonUi.onClick.AddListener 
							( 
								() =>
								{
								level_Manager.quadValue = QuadID.BackTop;
								BeginEnemyOpenToggles ();
							    }
						    );
						}
						else
						{
							if (j == 1)
							{
								newButtonUi.onClick.AddListener 
								( 
									() =>
									{
									level_Manager.quadValue = QuadID.BackBottom;
									BeginEnemyOpenToggles ();
								    }
							    );
							}
						}
					}
				}

				RectTransform rectSquare = newButton.GetComponent<RectTransform> ();
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sizeX);
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, sizeY);
				rectSquare.localPosition = new Vector3 (x, y, 0f);

				SetAnchors (rectSquare);

				y -= (sizeY + offsetButtons);


                // Enemy child rects are column-major in this mirrored order: 0 FrontTop, 1
                // FrontBottom, 2 BackTop, 3 BackBottom.
                EnemyChildRects.Add(rectSquare.GetChild(0).GetComponent<RectTransform>());

            }
			x += (sizeX + offsetButtons);
			y = (-sizeY / 2f) - (offsetButtons / 2f);
		}
	}

	void InitEnemyButtonsArmy (GameObject SideToggles, QuadID tempQuadID)
	{
		int sides = level_Manager.sides;
		float offsetButtons = level_Manager.offsetButtons;

		float sizeX = (setUpArmy_Gui.SizeButtons.x / sides) - offsetButtons;
		float sizeY = (setUpArmy_Gui.SizeButtons.y / sides) - offsetButtons;

		float x = (sizeX / 2f) + (offsetButtons / 2f);
		float y = (-sizeY / 2f) - (offsetButtons / 2f);

		for (int i = 0; i < sides; i++)
		{
			for (int j = 0; j < sides; j++)
			{
				GameObject newButton = Instantiate (setUpArmy_Gui.ButtonArmySample);
				//keep form local position
				newButton.transform.SetParent (SideToggles.transform, true);
				
				newButton.SetActive (true);
				newButton.name = "Button Column " + i + " Row " + j;

				Button newButtonUi = newButton.GetComponent <Button> ();

				ButtonArmyValues tempValue = new ButtonArmyValues ();
				tempValue.button = newButtonUi;
				tempValue.armyImage = newButtonUi.transform.GetChild (0).GetComponent <Image> ();
				tempValue.armyValue = Army.None;
				tempValue.returnMoney = 0;
				tempValue.quadID = tempQuadID;
				tempValue.column = i;
				tempValue.row = j;

				//for big buttons
				newButton.GetComponent <ArmyButton> ().buttonArmyValues = tempValue;

				// Enemy squares go to ButtonsEnemyValues, so ResetEnemyButtons and the enemy
				// counters use a separate list from the player's.
				level_Manager.ButtonsEnemyValues.Add (tempValue);
				
				RectTransform rectSquare = newButton.GetComponent<RectTransform> ();
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sizeX);
				rectSquare.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, sizeY);
				rectSquare.localPosition = new Vector3 (x, y, 0f);
				// Negative X scale flips each enemy square horizontally, mirroring the player's
				// grid.
				rectSquare.localScale = new Vector3 (-1, 1f, 1f);

				SetAnchors (rectSquare);

				y -= (sizeY + offsetButtons);
			}
			x += (sizeX + offsetButtons);
			y = (-sizeY / 2f) - (offsetButtons / 2f);
		}
	}

	/// <summary>
	/// Unlike the player side, opening an enemy quadrant has no mode or lock check.
	/// </summary>
	void BeginEnemyOpenToggles ()
	{
		setUpArmy_Gui.thisCanvasGroup.interactable = false;
		setUpArmy_Gui.nextLevel_Btn.gameObject.SetActive (false);
		setUpArmy_Gui.previousLevel_Btn.gameObject.SetActive (false);

		setUpArmy_Gui.EnemyButtonsRect.DOKill ();
		setUpArmy_Gui.EnemyButtonsRect.DOScale (new Vector3 (0f, 0f, 0f), time).SetEase (Ease.InBack).OnComplete 
		(
			()=> MiddleEnemyOpenToggles ()
			
		);
	}

	void MiddleEnemyOpenToggles ()
	{
		// The enemy selector is hidden and the chosen enemy grid moved in while EnemyButtonsRect
		// is at zero scale.
		setUpArmy_Gui.EnemySelectQuadButtons.SetActive (false);
		SetEnemyTogglePanel ();

		setUpArmy_Gui.EnemyButtonsRect.DOKill ();
		setUpArmy_Gui.EnemyButtonsRect.DOScale (new Vector3 (1f, 1f, 1f), time).SetEase (Ease.OutBack).OnComplete 
		(
			()=> EndEnemyOpenToggles ()
			
		);
	}

	void EndEnemyOpenToggles ()
	{
		setUpArmy_Gui.thisCanvasGroup.interactable = true;
		setUpArmy_Gui.closeEnemyToggles_Btn.gameObject.SetActive (true);
	}

	void BeginEnemyCloseToggles ()
	{
		setUpArmy_Gui.thisCanvasGroup.interactable = false;
		setUpArmy_Gui.closeEnemyToggles_Btn.gameObject.SetActive (false);

		setUpArmy_Gui.EnemyButtonsRect.DOKill ();
		setUpArmy_Gui.EnemyButtonsRect.DOScale (new Vector3 (0f, 0f, 0f), time).SetEase (Ease.InBack).OnComplete 
		(
			()=> MiddleEnemyCloseToggles ()
			
		);
	}

	void MiddleEnemyCloseToggles ()
	{
		setUpArmy_Gui.EnemySelectQuadButtons.SetActive (true);
		// After the grids are back in place, the close chain ends with the same EndCloseToggles
		// that the player side uses.
		CloseEnemyTogglesPanels ();
		
		setUpArmy_Gui.EnemyButtonsRect.DOKill ();
		setUpArmy_Gui.EnemyButtonsRect.DOScale (new Vector3 (1f, 1f, 1f), time).SetEase (Ease.OutBack).OnComplete 
		(
			()=> EndCloseToggles ()
			
		);
	}

	/// <summary>
	/// This uses the same quadValue field as the player side, so the value set by the last selector
	/// click decides which enemy grid is shown.
	/// </summary>
	void SetEnemyTogglePanel ()
	{
		if (level_Manager.quadValue == QuadID.BackTop)
		{
			SetButtonsParent (setUpArmy_Gui.EnemyBackTopButtonsRect, setUpArmy_Gui.EnemyBackTopButtonsGroup, setUpArmy_Gui.EnemyButtonsRect, true);
		}
		else
		{
			if (level_Manager.quadValue == QuadID.BackBottom)
			{
				SetButtonsParent (setUpArmy_Gui.EnemyBackBottomButtonsRect, setUpArmy_Gui.EnemyBackBottomButtonsGroup, setUpArmy_Gui.EnemyButtonsRect, true);
			}
			else
			{
				if (level_Manager.quadValue == QuadID.FrontTop)
				{
					SetButtonsParent (setUpArmy_Gui.EnemyFrontTopButtonsRect, setUpArmy_Gui.EnemyFrontTopButtonsGroup, setUpArmy_Gui.EnemyButtonsRect, true);
				}
				else
				{
					if (level_Manager.quadValue == QuadID.FrontBottom)
					{
						SetButtonsParent (setUpArmy_Gui.EnemyFrontBottomButtonsRect, setUpArmy_Gui.EnemyFrontBottomButtonsGroup, setUpArmy_Gui.EnemyButtonsRect, true);
					}
				}
			}
		}
	}

	void CloseEnemyTogglesPanels ()
	{
		if (EnemyChildRects.Count == 0)
		{
			return;
		}
		// The indices follow the mirrored enemy order: the back grids go to entries 2 and 3, and
		// the front grids to entries 0 and 1.
		SetButtonsParent (setUpArmy_Gui.EnemyBackTopButtonsRect, setUpArmy_Gui.EnemyBackTopButtonsGroup, EnemyChildRects [2], false);
		SetButtonsParent (setUpArmy_Gui.EnemyBackBottomButtonsRect, setUpArmy_Gui.EnemyBackBottomButtonsGroup, EnemyChildRects [3], false);
		SetButtonsParent (setUpArmy_Gui.EnemyFrontTopButtonsRect, setUpArmy_Gui.EnemyFrontTopButtonsGroup, EnemyChildRects [0], false);
		SetButtonsParent (setUpArmy_Gui.EnemyFrontBottomButtonsRect, setUpArmy_Gui.EnemyFrontBottomButtonsGroup, EnemyChildRects [1], false);
	}
}
