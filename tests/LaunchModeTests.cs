/*
 * Starts the game in its profile, balance and level-creation launch modes. It checks that each
 * skips the normal menus and opens straight on its own screen. Profile and balance fight to game
 * over without any clicks. Level creation prints the placed enemy army as lines of ArmyPlacement
 * code.
 */
using System.Linq;
using Xunit;

public class LaunchModeTests
{
    [Fact]
    public void ProfileStartsOnTheGameScreenWithoutLoadingAndFightsToGameOver()
    {
        using var play = new Play(profile: true);
        Assert.False(play.CanvasOn(play.Ui.loading_Gui));
        Assert.True(play.CanvasOn(play.Ui.game_Gui));
        Assert.True(play.Ui.level_Manager.Ruins.activeSelf);
        // Profile mode skips loading and starts with 72 troops already on the battlefield.
        Assert.Equal(72, play.Ui.level_Manager.Battlefield.transform.childCount);
        play.Do("wait 7.5");
        Assert.True(play.CanvasOn(play.Ui.gameOver_Gui));
    }

    [Fact]
    public void BalanceSpawnsBothShippedArmiesAndFightsToGameOver()
    {
        using var play = new Play(balance: true);
        Assert.True(play.CanvasOn(play.Ui.game_Gui));
        Assert.True(play.Ui.level_Manager.Ruins.activeSelf);
        Assert.Equal(9, play.Ui.level_Manager.Battlefield.transform.childCount);
        play.Do("wait 7.5");
        Assert.True(play.CanvasOn(play.Ui.gameOver_Gui));
    }

    [Fact]
    public void LevelCreationPlacesAnyTroopOnTheRedPanelAndPrintsIt()
    {
        using var play = new Play(create: true);
        Assert.True(play.CanvasOn(play.Ui.setUpArmy_Gui));
        Assert.False(play.CanvasOn(play.Ui.main_Gui));
        Assert.True(play.Active("EnemyButtonsPanel"));
        Assert.False(play.Active("ButtonsPanel"));
        // This overload fails if any name passes play.Active, so none of the three mode panels may
        // be shown.
        Assert.DoesNotContain(new[] { "PlayLevels_UIs", "PlayCustom_UIs", "PlayMultiplayer_UIs" }, play.Active);
        Assert.Equal("redArmyBackground", play.Sprite("background_Img"));

        play.Place(7, "Giant_Toggle", "EnemyFrontTopButtonsRect");
        string printed = play.Do("click setEnemyArmy_Btn");
        Assert.Equal(7, play.Ui.level_Manager.CountActiveArmyEnemy());
        // Each of the seven Giants gives one printed line with its quad and grid coordinates.
        Assert.Equal(7, printed.Split('\n').Count(l => l.Contains("new ArmyPlacement(Army.Giant, QuadID.FrontTop, ")));
        Assert.Contains("new ArmyPlacement(Army.Giant, QuadID.FrontTop, 2, 0),", printed);
    }
}
