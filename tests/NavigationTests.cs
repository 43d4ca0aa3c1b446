/*
 * Checks screen navigation: the settings tabs and the level stats they list, and the back key on
 * each screen. Also covered are the store-dependent restore button, the message box and the
 * self-hiding toast.
 */
using UnityEngine;
using Xunit;

public class NavigationTests
{
    [Fact]
    public void SettingsTabsShowTheirContentAndTheLevelStats()
    {
        using var play = new Play("LevelsCompleted\t1\n");
        play.Do("wait 3", "click Main_Gui/settings_Btn", "wait 1");
        Assert.Equal(WhichGuiIsOpen.Settings_Gui, play.Ui.whichGuiIsOpen);
        Assert.True(play.CanvasOn(play.Ui.settings_Gui));
        Assert.True(play.Active("settingsContent"));

        play.Do("click Settings_Gui/tutorial_Btn");
        Assert.True(play.Active("tutorialContent"));
        Assert.False(play.Active("settingsContent"));
        Assert.StartsWith("<size=120>点击按钮", play.Text("Content/Message/Message_Txt"));

        play.Do("click Settings_Gui/levelstats_Btn");
        Assert.False(play.Active("tutorialContent"));
        Assert.Equal("completed", play.Sprite("Image 0"));
        Assert.Equal("incompleted", play.Sprite("Image 1"));
        Assert.Equal("关卡 5", play.Text("Image 4/Level_Txt"));
        // With one level completed the first entry is marked completed and the rest incompleted.
        // The list has five entries, so Host.Find throws for a sixth.
        Assert.Throws<System.ArgumentException>(() => play.Host.Find("Image 5"));
    }

    [Fact]
    public void BackKeyClosesEachScreenAndQuitsFromTheMainMenu()
    {
        using var play = new Play();
        play.Do("wait 3", "click Main_Gui/settings_Btn", "wait 1", "key Escape", "wait 1");
        Assert.Equal(WhichGuiIsOpen.CanQuit, play.Ui.whichGuiIsOpen);
        Assert.True(play.CanvasOn(play.Ui.main_Gui));
        Assert.False(play.CanvasOn(play.Ui.settings_Gui));

        play.Do("call OpenMainToInApp", "wait 1");
        Assert.Equal(WhichGuiIsOpen.InApp_Gui, play.Ui.whichGuiIsOpen);
        play.Do("key Escape", "wait 1");
        Assert.False(play.CanvasOn(play.Ui.inApp_Gui));

        // During a fade the state is Between and the key does nothing.
        play.Do("click Main_Gui/settings_Btn", "key Escape");
        Assert.False(SceneRunner.QuitRequested);
        play.Do("wait 1", "click Settings_Gui/back_Btn", "wait 1");
        // On the main menu Escape is not handled as navigation: Execute reports false and a quit
        // is requested instead.
        Assert.False(play.Host.Execute("key Escape"));
        Assert.True(SceneRunner.QuitRequested);
    }

    [Theory]
    [InlineData("Apple", true)]
    [InlineData("Google", false)]
    public void RestoreButtonShowsForTheAppleStoreOnly(string store, bool shown)
    {
        using var play = new Play(store: store);
        Assert.Equal(shown, play.Host.Find("restore_Btn").activeSelf);
    }

    [Fact]
    public void MessageClosesWithOkAndToastHidesAgain()
    {
        using var play = new Play();
        play.Do("wait 3", "click campaign_Btn", "wait 1", "click play_Btn");
        // Pressing play with no troops placed opens the message screen instead of starting.
        Assert.Equal("请先添加一些士兵!", play.Text("Message_Gui/Message_Txt"));
        Assert.Equal(WhichGuiIsOpen.Message_Gui, play.Ui.whichGuiIsOpen);
        play.Do("click ok_Btn");
        Assert.False(play.CanvasOn(play.Ui.message_Gui));

        play.Do("call OpenToast hello", "wait 1");
        Assert.True(play.Active("toast"));
        Assert.Equal("hello", play.Ui.toastCustom_Gui.toastMessage_Txt.text);
        // The toast is visible one second after opening and hidden again by 2.5 seconds.
        play.Do("wait 1.5");
        Assert.False(play.Active("toast"));
    }
}
