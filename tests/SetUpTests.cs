/*
 * Exercises the army set-up screen through Play. Each test opens campaign or custom mode from the
 * main menu, then clicks troop toggles and grid squares. It checks gold, troop counts, sound lines
 * in the captured output and which panels are active.
 */
using Xunit;

public class SetUpTests
{
    const string Front = "FrontTopButtonsRect";

    /// <summary>
    /// The 3 wait lets the main menu come up, and the 1 after the click lets set-up open; callers
    /// dispose the returned Play.
    /// </summary>
    static Play Campaign(string prefs = "")
    {
        var play = new Play(prefs);
        play.Do("wait 3", "click campaign_Btn", "wait 1");
        return play;
    }

    [Fact]
    public void CampaignSetUpPlacesAndRemovesTroopsWithinTheGold()
    {
        using var play = Campaign();
        Assert.Equal(WhichGuiIsOpen.SetUpArmy_Gui, play.Ui.whichGuiIsOpen);
        Assert.Equal("关卡 1", play.Text("level_Txt"));
        Assert.Equal("100", play.Text("gold_Txt"));
        Assert.Equal("6", play.Text("armyNumberBottom_Txt"));
        Assert.False(play.Ui.setUpArmy_Gui.previousLevel_Btn.interactable);

        // A square click right after selecting a quad is refused and the next-level button is
        // hidden; after a 0.5 wait the toggles' close button is active and squares accept troops.
        play.Do("click SelectQuadButtons/Button Column 1 Row 0");
        Assert.False(play.Active("nextLevel_Btn"));
        Assert.Contains("refused", play.Do("click " + Play.Square(Front, 0, 0)));
        play.Do("wait 0.5");
        Assert.True(play.Active("closeToggles_Btn"));

        // The default troop costs 10, so gold goes 100 to 90; clicking the same square again
        // removes the troop and refunds it.
        Assert.Contains("sound: addTroop", play.Do("click " + Play.Square(Front, 0, 0)));
        Assert.Equal("90", play.Text("gold_Txt"));
        Assert.Equal("1", play.Text("armyNumberTop_Txt"));
        Assert.Contains("sound: removeTroop", play.Do("click " + Play.Square(Front, 0, 0)));
        Assert.Equal("100", play.Text("gold_Txt"));

        // A giant costs 60, leaving 40, so a second giant at (1,1) fails and the gold stays at 40.
        play.Place(1, "Giant_Toggle");
        Assert.Equal("40", play.Text("gold_Txt"));
        Assert.Contains("sound: failAddTroop", play.Do("click " + Play.Square(Front, 1, 1)));
        Assert.Equal("40", play.Text("gold_Txt"));

        play.Do("click closeToggles_Btn", "wait 0.6");
        Assert.True(play.Active("nextLevel_Btn"));
        Assert.True(play.Active("SelectQuadButtons"));
    }

    [Fact]
    public void TroopRoomLimitsTheCount()
    {
        using var play = Campaign();
        // Six hammers spend 60 of the 100 gold; the seventh fails on the troop room of 6, not on
        // gold, since 40 remains.
        play.Place(6);
        Assert.Contains("sound: failAddTroop", play.Do("click " + Play.Square(Front, 2, 0)));
        Assert.Equal("6", play.Text("armyNumberTop_Txt"));
        Assert.Equal("40", play.Text("gold_Txt"));
    }

    [Fact]
    public void OneDragAddsToAllSquaresOrRemovesFromAll()
    {
        using var play = Campaign();
        // One drag over three empty squares places a troop on each of them.
        play.Do("drag " + Play.Square(Front, 0, 0) + " | " + Play.Square(Front, 0, 1) + " | " + Play.Square(Front, 0, 2));
        Assert.Equal(3, play.Ui.level_Manager.CountActiveArmyPlayer());

        // Starting on a placed troop removes; the empty square on the way stays empty.
        play.Do("click " + Play.Square(Front, 0, 1));
        // The click cleared (0,1), so this drag starts on the troop at (0,0); all gold is refunded
        // and previousResult is back to None once the drag ends.
        play.Do("drag " + Play.Square(Front, 0, 0) + " | " + Play.Square(Front, 0, 1) + " | " + Play.Square(Front, 0, 2));
        Assert.Equal(0, play.Ui.level_Manager.CountActiveArmyPlayer());
        Assert.Equal("100", play.Text("gold_Txt"));
        Assert.Equal(Ui_Manager.EventResultTroop.None, play.Ui.previousResult);
    }

    [Fact]
    public void LockedLevelCannotBeStarted()
    {
        using var play = Campaign();
        // Level 2 is not yet beaten, so its locked panel shows, and the gold label switches to
        // that level's 150.
        play.Do("click nextLevel_Btn");
        Assert.Equal("关卡 2", play.Text("level_Txt"));
        Assert.True(play.Active("LockedPanel"));
        Assert.Equal("150", play.Text("gold_Txt"));

        // Starting a locked level shows a message and sends set-up back to level 1; after
        // dismissing it, the grid still works.
        play.Do("click play_Btn");
        Assert.Equal("请先完成前面的关卡!", play.Text("Message_Gui/Message_Txt"));
        Assert.Equal("关卡 1", play.Text("level_Txt"));
        play.Do("click ok_Btn", "click SelectQuadButtons/Button Column 0 Row 0", "wait 0.5");
        Assert.True(play.Active("closeToggles_Btn"));
    }

    [Fact]
    public void CustomSetUpPlacesEachTeamApartWithOneLegendaryTroopATeam()
    {
        // Prefs are written as tab-separated key and value lines, one per line.
        using var play = new Play("LockedPlayers\t0\n");
        play.Do("wait 3", "click custom_Btn", "wait 1");
        Assert.True(play.Active("PlayCustom_UIs"));
        Assert.False(play.Active("PlayLevels_UIs"));

        // Starting with only the player's team placed is rejected with a message.
        play.Place(2, "Knight_Toggle");
        Assert.Equal("60", play.Text("armyBlueGold_Txt"));
        play.Do("click play_Btn");
        Assert.Equal("红队没有军队!", play.Text("Message_Gui/Message_Txt"));

        play.Do("click ok_Btn", "click EnemyArmy_Toggle", "click EnemySelectQuadButtons/Button Column 0 Row 0", "wait 0.5");
        // On the enemy side the player's own squares are hidden, so each team places on its own
        // grid.
        Assert.False(play.Active(Play.Square(Front, 0, 0)));
        play.Do("click LegendaryArmy_Toggle");
        play.Place(1, "Guard_Toggle", "EnemyFrontTopButtonsRect");
        // After one legendary guard, a second legendary troop for the same team fails.
        Assert.Contains("sound: failAddTroop", play.Do("click Mage_Toggle", "click " + Play.Square("EnemyFrontTopButtonsRect", 1, 1)));
        // The team gold labels count what each side has spent: two knights show 60 and one guard
        // shows 150.
        Assert.Equal("150", play.Text("armyRedGold_Txt"));
        Assert.Equal("60", play.Text("armyBlueGold_Txt"));

        play.Do("click MyArmy_Toggle");
        // The limit is per team, so the still-selected mage fits on the player's side and adds 200
        // to the 60.
        Assert.Contains("sound: addTroop", play.Do("click " + Play.Square(Front, 2, 2)));
        Assert.Equal("260", play.Text("armyBlueGold_Txt"));
    }
}
