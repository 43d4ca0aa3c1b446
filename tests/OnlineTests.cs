/*
 * Plays online matches against a scripted Peer over a RelayServer that xUnit starts for each test
 * and stops in Dispose. Matching enters the name Alice and queues the game. A Peer then connects,
 * names itself and exchanges text lines with the game through the relay. Tests send PLACE, CLEAR
 * and READY lines and read what the game sends back. Because the game reacts on its own frames,
 * checks use play.Until for conditions that arrive over the network.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Relay;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port, read back through relay.Port.
    /// </summary>
    readonly RelayServer relay = new RelayServer("127.0.0.1", 0);

    public OnlineTests() { relay.Start(); }

    public void Dispose() { relay.Stop(); }

    /// <summary>The other side of a match, played by the test over the relay.</summary>
    sealed class Peer : IDisposable
    {
        readonly TcpClient client;
        readonly StreamWriter writer;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        public Peer(int port, string name)
        {
            client = new TcpClient("127.0.0.1", port);
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(client.GetStream());
            // The background thread queues every received line until the connection closes. The
            // IOException on close is caught so Dispose does not fail the thread.
            new System.Threading.Thread(() => { try { string l; while ((l = reader.ReadLine()) != null) lines.Add(l); } catch (IOException) { } }) { IsBackground = true }.Start();
            Send("NAME " + name);
        }

        public void Send(string line) { writer.WriteLine(line); }
        /// <summary>
        /// Waits up to five seconds for the next line and returns null if none arrives.
        /// </summary>
        public string Next() { return lines.TryTake(out string line, 5000) ? line : null; }
        public void Dispose() { client.Close(); }
    }

    Play Matching(string prefs = "")
    {
        var play = new Play(prefs, relay: "127.0.0.1:" + relay.Port);
        play.Do("wait 3", "click multiplayer_Btn", "wait 0.5", "type userNameInput Alice", "click ready_Btn");
        return play;
    }

    static bool InSetUp(Play play) => play.Ui.whichGuiIsOpen == WhichGuiIsOpen.SetUpArmy_Gui;

    [Fact]
    public void MatchAgainstAPeerMirrorsTheSquaresAndStartsOnceBothAreReady()
    {
        using var play = Matching();
        Assert.True(play.Active("loadingPanel"));
        using var peer = new Peer(relay.Port, "Bot");
        Assert.True(play.Until(() => InSetUp(play)));
        Assert.Equal("PAIRED Alice", peer.Next());
        Assert.Equal("Bot", play.Text("multi_enemy_Txt"));
        Assert.Equal("Alice", play.Pref("UserName"));
        Assert.True(play.Active("PlayMultiplayer_UIs"));

        string enemySquare = Play.Square("EnemyFrontTopButtonsRect", 0, 0) + "/Army_Img";
        peer.Send("PLACE " + (int)QuadID.FrontTop + " " + (int)Army.Knight + " 0 0 1");
        Assert.True(play.Until(() => play.Sprite(enemySquare) == "Knight"));
        // One enemy Knight takes the red gold from 1000 to 970, so a Knight costs 30.
        Assert.Equal("970", play.Text("multiAvailableRedGold_Txt"));
        peer.Send("CLEAR");
        Assert.True(play.Until(() => play.Ui.level_Manager.CountActiveArmyEnemy() == 0));
        Assert.Equal("1000", play.Text("multiAvailableRedGold_Txt"));

        play.Place(2, "Knight_Toggle");
        Assert.Equal("940", play.Text("multiAvailableBlueGold_Txt"));
        // Each of the two placed Knights is echoed with its grid position and a trailing 1.
        Assert.Equal("PLACE 2 " + (int)Army.Knight + " 0 0 1", peer.Next());
        Assert.Equal("PLACE 2 " + (int)Army.Knight + " 0 1 1", peer.Next());
        play.Do("click " + Play.Square("FrontTopButtonsRect", 0, 1));
        // Clicking the occupied square again sends the same position with a trailing 0.
        Assert.Equal("PLACE 2 " + (int)Army.Knight + " 0 1 0", peer.Next());

        peer.Send("PLACE 2 " + (int)Army.Hammer + " 0 0 1");
        peer.Send("READY");
        Assert.True(play.Until(() => play.Sprite("enemyNameBG") == "readyRedBG"));
        play.Do("click play_Btn");
        Assert.Equal("READY", peer.Next());
        Assert.Equal("readyBlueBG", play.Sprite("playerNameBG"));

        // A late clear, a second ready and the peer leaving once both are ready change nothing.
        peer.Send("CLEAR");
        peer.Send("READY");
        peer.Dispose();
        // The pause gives the relay time to deliver the late lines and the disconnect before the
        // game runs its next frames.
        System.Threading.Thread.Sleep(300);
        play.Do("wait 1");
        Assert.False(play.CanvasOn(play.Ui.main_Gui));
        Assert.True(play.Until(() => play.Ui.whichGuiIsOpen == WhichGuiIsOpen.Game_Gui));
        // Two troops remain: one blue Knight after the removal, and the peer's Hammer.
        Assert.Equal(2, play.Ui.level_Manager.Battlefield.transform.childCount);
        play.Do("wait 7");
        // The battle sound must have started exactly once despite the second READY.
        Assert.Single(Regex.Matches(play.Output.ToString(), "sound: play battleAudio"));
        Assert.Equal("result_multi_you_win", play.Sprite("result_Img"));
        Assert.Equal("+150", play.Text("consumablesReward_Txt"));
        Assert.Equal("1", play.Pref("MultiplayerWins"));

        play.Do("click restart_Btn", "wait 1");
        Assert.True(play.Active("loadingPanel"));
        using var second = new Peer(relay.Port, "Bot2");
        // Restart queues again, and the next peer gets a fresh set-up with no enemy troops left
        // over.
        Assert.True(play.Until(() => InSetUp(play) && play.Text("multi_enemy_Txt") == "Bot2"));
        Assert.Equal(0, play.Ui.level_Manager.CountActiveArmyEnemy());
    }

    [Fact]
    public void PeerLeavingTheSetUpSendsThePlayerToTheMainMenu()
    {
        using var play = Matching();
        var peer = new Peer(relay.Port, "Bot");
        Assert.True(play.Until(() => InSetUp(play)));
        peer.Dispose();
        Assert.True(play.Until(() => play.Ui.whichGuiIsOpen == WhichGuiIsOpen.CanQuit));
        play.Do("wait 1");
        Assert.True(play.CanvasOn(play.Ui.main_Gui));
        Assert.False(play.CanvasOn(play.Ui.setUpArmy_Gui));
    }

    [Fact]
    public void SetUpTimeRunningOutMakesThePlayerReady()
    {
        using var play = Matching();
        using var peer = new Peer(relay.Port, "Bot");
        Assert.True(play.Until(() => InSetUp(play)));
        Assert.Equal("80", play.Text("multiTime_Txt"));
        // The set-up clock starts at 80, so at 79.5 seconds the player is not yet ready; by 80.5
        // it has reached 0 and READY has been sent.
        play.Do("wait 79.5");
        Assert.Equal("normalBlueBG", play.Sprite("playerNameBG"));
        play.Do("wait 1");
        Assert.Equal("0", play.Text("multiTime_Txt"));
        Assert.Equal("readyBlueBG", play.Sprite("playerNameBG"));
        Assert.Equal("PAIRED Alice", peer.Next());
        Assert.Equal("READY", peer.Next());
    }

    [Fact]
    public void CancelWhileMatchingGoesBack()
    {
        using var play = Matching();
        play.Do("click cancel_Btn");
        Assert.False(play.Active("loadingPanel"));
        Assert.Equal(WhichGuiIsOpen.MultiplayerConnect_Gui, play.Ui.whichGuiIsOpen);

        // Nobody is waiting any more: a newcomer is not paired with the cancelled player.
        using var peer = new Peer(relay.Port, "Bot");
        play.Do("wait 1");
        // The game stays out of set-up because the relay no longer pairs the cancelled player.
        Assert.False(InSetUp(play));
    }

    [Fact]
    public void DailyRewardAfterFiveWinsIsGrantedOnceADay()
    {
        using var play = new Play("DailyWinsMultiplayer\t5\nConsumables\t0\nRunOnlyOnce\t0\n");
        play.Do("wait 3", "click multiplayer_Btn", "wait 0.5");
        Assert.True(play.Active("infoPanel"));
        Assert.True(play.Get<Button>("dailyReward_Btn").interactable);

        play.Do("click dailyReward_Btn");
        Assert.Equal("500", play.Pref("Consumables"));
        // With five daily wins the reward pays 500 and resets the counter to 0; the wait countdown
        // then persists across a relaunch.
        Assert.Equal("0", play.Pref("DailyWinsMultiplayer"));
        Assert.True(play.Active("counterPanel"));
        Assert.Matches(@"^\d\d:\d\d:\d\d$", play.Text("dailyRewardWait_Txt"));
        Assert.False(play.Get<Button>("dailyReward_Btn").interactable);

        play.Relaunch();
        play.Do("wait 3", "click multiplayer_Btn", "wait 0.5");
        Assert.True(play.Active("counterPanel"));
        Assert.False(play.Get<Button>("dailyReward_Btn").interactable);
    }
}
