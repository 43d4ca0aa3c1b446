/*
 * Checks the shop, rewarded bonuses, ads and subscription through Play, using prefs seeded from
 * text. Consumables is the gem balance, read back from PlayerPrefs, and Relaunch confirms what
 * lasts across launches. Ad and purchase outcomes are read from captured output lines and from
 * whether toggles and buttons are interactable.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// 600 gems cover the guard's 500 but not the mage.
    /// </summary>
    const string Rich = "Consumables\t600\nRunOnlyOnce\t0\n";

    [Fact]
    public void BuyingTheGuardSpendsGemsAndUnlocksItForGood()
    {
        using var play = new Play(Rich);
        play.Do("wait 3", "click shop_Btn", "wait 0.5");
        Assert.Equal(WhichGuiIsOpen.Shop_Gui, play.Ui.whichGuiIsOpen);
        Assert.True(play.Ui.level_Manager.ShopGOs.activeSelf);
        Assert.Equal("600", play.Text("Shop_Gui/consumables_Txt"));
        Assert.True(play.Active("buyGuard_Btn"));
        Assert.False(play.Get<UnityEngine.UI.Toggle>("Guard_Toggle").interactable);

        // The guard costs 500, leaving 100 in both the pref and the label; its buy button hides
        // and the mage's appears.
        play.Do("click buyGuard_Btn");
        Assert.Equal("100", play.Pref("Consumables"));
        Assert.Equal("100", play.Text("Shop_Gui/consumables_Txt"));
        Assert.False(play.Active("buyGuard_Btn"));
        Assert.True(play.Active("buyMage_Btn"));
        Assert.True(play.Get<UnityEngine.UI.Toggle>("Guard_Toggle").interactable);

        // Escape closes the shop back to the main menu and hides the shop objects.
        play.Do("key Escape", "wait 0.5");
        Assert.True(play.CanvasOn(play.Ui.main_Gui));
        Assert.False(play.Ui.level_Manager.ShopGOs.activeSelf);

        // After relaunching from the same prefs file, the guard stays unlocked and the mage stays
        // locked.
        play.Relaunch();
        play.Do("wait 3");
        Assert.True(play.Get<UnityEngine.UI.Toggle>("Guard_Toggle").interactable);
        Assert.False(play.Get<UnityEngine.UI.Toggle>("Mage_Toggle").interactable);
    }

    [Fact]
    public void TooFewGemsFlashTheBuyButtonAndSpendNothing()
    {
        using var play = new Play(Rich);
        // The button colour is sampled 0.05 after the click, while it is still tinted dark grey;
        // neither the gems nor the lock change.
        play.Do("wait 3", "click shop_Btn", "wait 0.5", "click buyMage_Btn", "wait 0.05");
        Assert.Equal(new Color(50f / 255f, 50f / 255f, 50f / 255f), play.Get<UnityEngine.UI.Image>("buyMage_Btn").color);
        Assert.Equal("600", play.Pref("Consumables"));
        Assert.False(play.Get<UnityEngine.UI.Toggle>("Mage_Toggle").interactable);
    }

    [Fact]
    public void EachSocialRewardIsGrantedOnce()
    {
        using var play = new Play(Rich);
        // A social reward adds 100 gems and hides only its own button; after a relaunch it stays
        // hidden and pays nothing again.
        play.Do("wait 3", "click shop_Btn", "wait 0.5", "click facebookReward_Btn");
        Assert.Equal("700", play.Pref("Consumables"));
        Assert.False(play.Active("facebookReward_Btn"));
        Assert.True(play.Active("twitterReward_Btn"));

        play.Relaunch();
        play.Do("wait 3", "click shop_Btn", "wait 0.5");
        Assert.False(play.Active("facebookReward_Btn"));
        Assert.Equal("700", play.Pref("Consumables"));
    }

    [Fact]
    public void RewardedBonusesRaiseTheGoldOnceAndTheGameOverGems()
    {
        using var play = new Play();
        // The gold bonus doubles level 1's gold from 100 to 200 and is refused the second time;
        // the army bonus raises the troop room from 6 to 9.
        play.Do("wait 3", "click campaign_Btn", "wait 1", "click bonusGold_Btn");
        Assert.Equal("200", play.Text("gold_Txt"));
        Assert.Contains("refused", play.Do("click bonusGold_Btn"));
        play.Do("click bonusArmy_Btn");
        Assert.Equal("9", play.Text("armyNumberBottom_Txt"));

        play.Place(4);
        // Claiming the game-over gems leaves the pref at 370, which the test writes as 250 + 20 +
        // 100, and makes the button non-interactable.
        play.Do("click play_Btn", "wait 7.5", "click consumables_Btn");
        Assert.Equal(250 + 20 + 100 + "", play.Pref("Consumables"));
        Assert.False(play.Get<CanvasGroup>("consumables_Btn").interactable);

        // After restart the gold shows 150 and the gold bonus can be claimed again.
        play.Do("click restart_Btn", "wait 1");
        Assert.Equal("150", play.Text("gold_Txt"));
        Assert.True(play.Get<CanvasGroup>("bonusGold_Btn").interactable);
    }

    [Fact]
    public void InterstitialShowsOnTheFirstGameOverThenEverySecond()
    {
        using var play = new Play();
        play.Do("wait 3", "click campaign_Btn", "wait 1");
        var shown = new System.Collections.Generic.List<bool>();
        // Three game-overs in a row; the interstitial should be logged on the first and third
        // only.
        for (int i = 0; i < 3; i++)
        {
            play.Place(1);
            string output = play.Do("click play_Btn", "wait 9", "click restart_Btn", "wait 1");
            shown.Add(output.Contains("ads: admob interstitial shown"));
        }
        Assert.Equal(new[] { true, false, true }, shown);
    }

    [Fact]
    public void SubscriptionUnlocksItsTroopsDoublesRewardsAndStopsInterstitials()
    {
        using var play = new Play();
        // The flag is set before Relaunch so the new scene reads it at start; the constructor's
        // launch ran with it off.
        InAppManager.SetSubscriptionForTest(true);
        play.Relaunch();
        play.Do("wait 3");
        Assert.True(play.Get<UnityEngine.UI.Toggle>("Guard_Toggle").interactable);
        Assert.True(play.Get<UnityEngine.UI.Toggle>("IceDragon_Toggle").interactable);
        Assert.False(play.Get<UnityEngine.UI.Toggle>("Mage_Toggle").interactable);
        Assert.Null(play.Pref("LockedGuard"));

        play.Do("click campaign_Btn", "wait 1");
        play.Place(4);
        string output = play.Do("click play_Btn", "wait 9");
        // With the subscription the game-over reward shows +40, and no interstitial line is
        // printed.
        Assert.Equal("+40", play.Text("consumablesReward_Txt"));
        Assert.DoesNotContain("interstitial shown", output);
    }

    [Fact]
    public void VipScreenOpensClosesAndShowsThePrice()
    {
        using var play = new Play();
        // The call command opens the VIP screen without going through a menu; closing it returns
        // to CanQuit.
        play.Do("wait 3", "call OpenVip");
        Assert.True(play.CanvasOn(play.Ui.vip_Gui));
        play.Do("click Vip_Gui/back_Btn");
        Assert.False(play.CanvasOn(play.Ui.vip_Gui));
        Assert.Equal(WhichGuiIsOpen.CanQuit, play.Ui.whichGuiIsOpen);

        // The price string goes into the button label with a weekly suffix and into the
        // subscription info text.
        play.Do("call SetupSubscriptionPrice $1.99");
        Assert.Equal("$1.99/week", play.Text("subscriptionButton_Text"));
        Assert.Matches(new Regex("charged for \\$1\\.99.*Google Account", RegexOptions.Singleline), play.Text("subscriptionInfo_Text"));
    }
}
