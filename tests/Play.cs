/*
 * Wraps one launch of the scene for tests. A temporary prefs file seeds player preferences,
 * console output goes into one StringWriter, and a Host runs text commands such as click, wait,
 * drag, key and call against the built scene. Tests build a Play, run commands with Do, read back
 * only the output those commands printed, and inspect objects by path through the helper
 * accessors. Relaunch rebuilds the scene on the same prefs file, so state kept across launches can
 * be checked. Dispose restores stdout, clears the test subscription flag and deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A launch of the example's scene driven by its commands, without waiting for real time.</summary>
public class Play : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    public readonly string PrefsFile;
    public Host Host;
    public Ui_Manager Ui => Host.Ui;

    public Play(string prefs = "", string store = "Google", bool profile = false, bool balance = false, bool create = false, string relay = "")
    {
        PrefsFile = Path.GetTempFileName();
        File.WriteAllText(PrefsFile, prefs);
        // The subscription flag is global, so it is cleared before launch; this stops a test that
        // turned it on from leaking into the next one.
        InAppManager.SetSubscriptionForTest(false);
        Launch(new GameScene.Options { PrefsFile = PrefsFile, Store = Enum.Parse<App_Stores>(store), Profile = profile, Balance = balance, CreateLevels = create, Relay = relay });
    }

    public void Launch(GameScene.Options options)
    {
        // Console is process-wide, which is why the assembly turns off parallel tests; capturing
        // it here is what lets Do slice out each command's output.
        Console.SetOut(Output);
        Host = new Host(GameScene.Build(options), Output, false);
    }

    /// <summary>
    /// Only the prefs file is passed, so store, profile, balance, level creation and relay fall
    /// back to the Options defaults.
    /// </summary>
    public void Relaunch() { Launch(new GameScene.Options { PrefsFile = PrefsFile }); }

    /// <summary>Runs each command line; the output of this call only.</summary>
    public string Do(params string[] lines)
    {
        // The buffer length is recorded before running, so the returned text holds only what these
        // lines printed, such as "refused" or "sound: addTroop".
        int start = Output.GetStringBuilder().Length;
        foreach (string line in lines) Host.Execute(line);
        return Output.ToString().Substring(start);
    }

    /// <summary>Runs frames, sleeping a little between them, until the condition holds (network replies).</summary>
    public bool Until(Func<bool> condition)
    {
        // At most 600 frames, each one wait unit followed by a 5 ms sleep, before giving up; the
        // final check reports whether the condition was met.
        for (int i = 0; i < 600 && !condition(); i++)
        {
            Host.Wait(1);
            System.Threading.Thread.Sleep(5);
        }
        return condition();
    }

    public static string Square(string section, int column, int row) => section + "/Button Column " + column + " Row " + row;

    /// <summary>Places the selected troop on the first squares of the player's front-top section.</summary>
    public string Place(int count, string troop = "Hammer_Toggle", string section = "FrontTopButtonsRect")
    {
        Do("click " + troop);
        // Squares fill column by column: i / 3 is the column and i % 3 the row, so a count of 4
        // clicks (0,0), (0,1), (0,2), (1,0).
        return Do(Enumerable.Range(0, count).Select(i => "click " + Square(section, i / 3, i % 3)).ToArray());
    }

    public string Show(string path) => Host.Show(Host.Find(path));
    public bool Active(string path) => Host.Find(path).activeInHierarchy;
    public bool CanvasOn(Gui_Base gui) => gui.thisCanvas.enabled;
    public string Sprite(string path) => Get<Image>(path).sprite?.name;
    public T Get<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();
    public string Text(string path) => Get<Text>(path).text;
    /// <summary>
    /// The null default keeps a missing key apart from an empty value.
    /// </summary>
    public string Pref(string key) => PlayerPrefs.GetString(key, null);

    public void Dispose()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        InAppManager.SetSubscriptionForTest(false);
        File.Delete(PrefsFile);
    }
}
