/*
 * Drives the game through scripted Play sessions to check campaign, custom-mode and in-battle
 * behaviour. Each test starts a fresh Play, usually through Battle, then issues waits, clicks and
 * keys. It then asserts on canvases, texts, sprites, saved prefs and printed output. A campaign
 * fight is decided after Battle's one-second wait plus 6.5 more.
 */
using UnityEngine;
using Xunit;

public class BattleTests
{
    // Level 1's enemy is three Hammers: four beat it, two lose to it.
    static Play Battle(int hammers, string prefs = "")
    {
        var play = new Play(prefs);
        play.Do("wait 3", "click campaign_Btn", "wait 1");
        play.Place(hammers);
        play.Do("click play_Btn", "wait 1");
        return play;
    }

    [Fact]
    public void CampaignWinEndsOnTheGameOverScreenAndContinuesToTheNextLevel()
    {
        using var play = Battle(4);
        Assert.Equal(WhichGuiIsOpen.Game_Gui, play.Ui.whichGuiIsOpen);
        Assert.False(play.CanvasOn(play.Ui.setUpArmy_Gui));
        Assert.False(play.Ui.game_Gui.versusPanel.activeSelf);
        // Seven children are the four placed blue Hammers plus the three enemy Hammers.
        Assert.Equal(7, play.Ui.level_Manager.Battlefield.transform.childCount);

        string output = play.Do("wait 6.5");
        Assert.True(play.CanvasOn(play.Ui.gameOver_Gui));
        Assert.Equal("关卡 1", play.Text("GameOver_Gui/title_Txt"));
        Assert.Equal("result_level_win", play.Sprite("result_Img"));
        Assert.Equal("+20", play.Text("consumablesReward_Txt"));
        // 270 is the 250 granted on a first launch plus the 20 win reward, and the same value is
        // saved to the Consumables pref.
        Assert.Equal("270", play.Text("GameOver_Gui/consumables_Txt"));
        Assert.Equal("270", play.Pref("Consumables"));
        Assert.Equal("1", play.Pref("LevelsCompleted"));
        Assert.Contains("analytics: level won", output);
        Assert.True(play.Active("share_Btn"));
        Assert.Contains("share: 关卡 1", play.Do("click share_Btn"));

        // After a win, restart advances to level 2 and opens the set-up screen with the
        // battlefield emptied.
        play.Do("click restart_Btn", "wait 1");
        Assert.Equal(WhichGuiIsOpen.SetUpArmy_Gui, play.Ui.whichGuiIsOpen);
        Assert.Equal("关卡 2", play.Text("level_Txt"));
        Assert.Equal(0, play.Ui.level_Manager.Battlefield.transform.childCount);
    }

    [Fact]
    public void ProgressIsKeptAfterQuitting()
    {
        using var play = Battle(4);
        play.Do("wait 6.5", "quit");
        // Relaunch keeps the saved prefs, so LevelsCompleted 1 makes the campaign open on the next
        // level.
        play.Relaunch();
        play.Do("wait 3", "click campaign_Btn", "wait 1");
        Assert.Equal("关卡 2", play.Text("level_Txt"));
    }

    [Fact]
    public void CampaignLossGivesNoProgressAndReplaysTheLevel()
    {
        using var play = Battle(2);
        play.Do("wait 6.5");
        Assert.Equal("result_level_fail", play.Sprite("result_Img"));
        // A loss still pays 10, but leaves LevelsCompleted unset, and restart reopens level 1.
        Assert.Equal("+10", play.Text("consumablesReward_Txt"));
        Assert.Null(play.Pref("LevelsCompleted"));

        play.Do("click restart_Btn", "wait 1");
        Assert.Equal("关卡 1", play.Text("level_Txt"));
        Assert.Equal("100", play.Text("gold_Txt"));
    }

    [Fact]
    public void BossLevelWinPaysTheBossReward()
    {
        // LevelsCompleted 4 opens level 5, whose title is drawn red; the win there pays 200
        // instead of 20.
        using var play = new Play("LevelsCompleted\t4\nConsumables\t0\nRunOnlyOnce\t0\n");
        play.Do("wait 3", "click campaign_Btn", "wait 1");
        Assert.Equal("关卡 5", play.Text("level_Txt"));
        Assert.Equal(Color.red, play.Get<UnityEngine.UI.Text>("level_Txt").color);
        play.Place(8, "Giant_Toggle");
        play.Do("click play_Btn", "wait 7.5");
        Assert.Equal("+200", play.Text("consumablesReward_Txt"));
        Assert.Equal("5", play.Pref("LevelsCompleted"));
    }

    [Fact]
    public void ReplayingAnEarlierLevelKeepsLaterProgress()
    {
        using var play = new Play("LevelsCompleted\t3\nRunOnlyOnce\t0\n");
        play.Do("wait 3", "click campaign_Btn", "wait 1");
        // With three levels completed the campaign opens on level 4, so three presses step through
        // 3 and 2 to 1.
        play.Do("click previousLevel_Btn", "click previousLevel_Btn", "click previousLevel_Btn");
        Assert.Equal("关卡 1", play.Text("level_Txt"));
        play.Place(4);
        play.Do("click play_Btn", "wait 7.5");
        Assert.Equal("result_level_win", play.Sprite("result_Img"));
        // Winning an earlier level never lowers LevelsCompleted.
        Assert.Equal("3", play.Pref("LevelsCompleted"));
    }

    [Theory]
    [InlineData(3, 1, "result_custom_blue_win")]
    [InlineData(1, 1, "result_custom_multi_draw")]
    [InlineData(1, 3, "result_custom_red_win")]
    public void CustomBattleShowsWhichTeamWon(int blue, int red, string image)
    {
        using var play = new Play();
        play.Do("wait 3", "click custom_Btn", "wait 1");
        play.Place(blue);
        play.Do("click EnemyArmy_Toggle");
        play.Place(red, section: "EnemyFrontTopButtonsRect");
        play.Do("click play_Btn", "wait 7.5");
        Assert.Equal(image, play.Sprite("result_Img"));
        // Custom battles show no level title, pay 10 whatever the outcome and record no campaign
        // progress.
        Assert.Equal("", play.Text("GameOver_Gui/title_Txt"));
        Assert.Equal("+10", play.Text("consumablesReward_Txt"));
        Assert.Null(play.Pref("LevelsCompleted"));
    }

    [Fact]
    public void CameraButtonCyclesAndTappingATroopFollowsIt()
    {
        using var play = Battle(4);
        Assert.True(play.Ui.game_Gui.cameraBest.canPlay);
        // The switch cycles four camera modes shown by spriteCamera1 to 4, starting on the best
        // camera; mode 2 is free look.
        play.Do("click cameraSwitch_Btn");
        Assert.Equal("spriteCamera2", play.Sprite("cameraSwitch_Btn"));
        Assert.True(play.Active("cameraFreelookPanel"));

        // Tapping a troop by its battlefield name gives the head camera a target; the next switch
        // clears it and goes to free look.
        play.Do("click Battlefield/Blue Hammer FrontTop 0 0");
        Assert.True(play.Ui.game_Gui.cameraHead.canPlay);
        Assert.True(play.Active("cameraHeadPanel"));
        Assert.NotNull(play.Ui.game_Gui.cameraHead.target);

        play.Do("click cameraSwitch_Btn");
        Assert.Null(play.Ui.game_Gui.cameraHead.target);
        Assert.True(play.Ui.game_Gui.cameraFreelook.canPlay);
        play.Do("click cameraSwitch_Btn", "click cameraSwitch_Btn");
        Assert.Equal("spriteCamera4", play.Sprite("cameraSwitch_Btn"));
        play.Do("click cameraSwitch_Btn");
        Assert.Equal("spriteCamera1", play.Sprite("cameraSwitch_Btn"));
        Assert.True(play.Active("cameraBestPanel"));
    }

    [Fact]
    public void PauseFreezesTheBattleAndMutesItsSound()
    {
        using var play = Battle(4);
        Assert.Contains("sound: battle muted", play.Do("click pause_Btn"));
        // Time scale 0 freezes the battle, so the eight-second wait reaches no game over.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(play.Ui.audioBattleManager.battleAudio.mute);
        play.Do("wait 8");
        Assert.Equal(WhichGuiIsOpen.Pause_Gui, play.Ui.whichGuiIsOpen);
        Assert.False(play.CanvasOn(play.Ui.gameOver_Gui));

        play.Do("key Escape", "wait 6");
        Assert.False(play.Ui.audioBattleManager.battleAudio.mute);
        Assert.True(play.CanvasOn(play.Ui.gameOver_Gui));
    }

    [Fact]
    public void PauseMenuReturnsToTheMainMenuWithTheMapCleared()
    {
        using var play = Battle(4);
        play.Do("click pause_Btn", "click Pause_Gui/menu_Btn", "wait 8");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(play.CanvasOn(play.Ui.main_Gui));
        Assert.False(play.CanvasOn(play.Ui.game_Gui));
        Assert.False(play.CanvasOn(play.Ui.gameOver_Gui));
        Assert.Equal(0, play.Ui.level_Manager.Battlefield.transform.childCount);
        Assert.False(play.Ui.level_Manager.Ruins.activeSelf);
        Assert.Equal(0, play.Ui.level_Manager.CountActiveArmyPlayer());
    }
}
