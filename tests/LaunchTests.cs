/*
 * Checks first launch: the loading screen, the main menu state, and that the 250 starting
 * Consumables are granted once.
 */
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchGrantsTheStartingGemsOnceAndShowsTheMainMenu()
    {
        using var play = new Play();
        play.Do("wait 0.5");
        Assert.True(play.CanvasOn(play.Ui.loading_Gui));
        Assert.Equal(1f, play.Ui.loading_Gui.thisCanvasGroup.alpha);
        string screen = play.Do("wait 3", "screen");
        Assert.Contains("screen: CanQuit", screen);
        Assert.Contains("[Main_Gui]", screen);
        Assert.DoesNotContain("[Loading_Gui]", screen);
        Assert.Equal("250", play.Pref("Consumables"));
        Assert.Contains("active=True", play.Show("facebookReward_Btn"));
        Assert.Equal("设  置", play.Text("Settings_Gui/settings_Btn/Label"));

        // After a relaunch the total stays 250, so the grant is not repeated.
        play.Relaunch();
        play.Do("wait 3");
        Assert.Equal("250", play.Pref("Consumables"));
    }
}
