/*
 * Reads and writes the game's lasting settings and progress through Unity's PlayerPrefs, one fixed
 * key per value. Booleans are stored as the ints 1 or 0, dates as invariant-culture sortable
 * strings, and enums as their int values, so each Load and Save pair shares one key and one
 * encoding. Loads never fail on a missing key: each returns its own default instead. Saves only
 * set values; callers such as Shop_Manager call PlayerPrefs.Save to write them to disk.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefs_Saves
{
    /// <summary>
    /// Fallback for date keys that were never written and for stored text that does not parse.
    /// </summary>
    private const string DefaultDate = "2000-01-01T00:00:00";

    /// <summary>
    /// Only a stored 1 reads as true, so an unexpected stored value such as 2 reads as false.
    /// </summary>
    private static bool LoadBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void SaveBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// A missing key yields DefaultDate's text, which parses, and a stored string that fails
    /// TryParse also falls back to DefaultDate, so malformed data never throws here.
    /// </summary>
    private static DateTime LoadDate(string key)
    {
        DateTime date;
        if (DateTime.TryParse(PlayerPrefs.GetString(key, DefaultDate), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            return date;
        }
        return DateTime.Parse(DefaultDate, CultureInfo.InvariantCulture);
    }

    private static void SaveDate(string key, DateTime value)
    {
        // The "s" pattern with the invariant culture gives text that LoadDate parses back with the
        // same culture; fractions of a second are not written.
        PlayerPrefs.SetString(key, value.ToString("s", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Every flag defaults to true when never saved: first run pending, both social rewards
    /// unclaimed, all legendary troops locked, ads allowed.
    /// </summary>
    public static bool LoadRunOnlyOnce() { return LoadBool("RunOnlyOnce", true); }
    public static void SaveRunOnlyOnce(bool value) { SaveBool("RunOnlyOnce", value); }

    public static bool LoadFacebookReward() { return LoadBool("FacebookReward", true); }
    public static void SaveFacebookReward(bool value) { SaveBool("FacebookReward", value); }

    public static bool LoadTwitterReward() { return LoadBool("TwitterReward", true); }
    public static void SaveTwitterReward(bool value) { SaveBool("TwitterReward", value); }

    public static bool LoadLockedPlayers() { return LoadBool("LockedPlayers", true); }
    public static void SaveLockedPlayers(bool value) { SaveBool("LockedPlayers", value); }

    public static bool LoadLockedGuard() { return LoadBool("LockedGuard", true); }
    public static void SaveLockedGuard(bool value) { SaveBool("LockedGuard", value); }

    public static bool LoadLockedFireDragon() { return LoadBool("LockedFireDragon", true); }
    public static void SaveLockedFireDragon(bool value) { SaveBool("LockedFireDragon", value); }

    public static bool LoadLockedMage() { return LoadBool("LockedMage", true); }
    public static void SaveLockedMage(bool value) { SaveBool("LockedMage", value); }

    public static bool LoadLockedRider() { return LoadBool("LockedRider", true); }
    public static void SaveLockedRider(bool value) { SaveBool("LockedRider", value); }

    public static bool LoadLockedIceDragon() { return LoadBool("LockedIceDragon", true); }
    public static void SaveLockedIceDragon(bool value) { SaveBool("LockedIceDragon", value); }

    public static bool LoadCanShowAds() { return LoadBool("CanShowAds", true); }
    public static void SaveCanShowAds(bool value) { SaveBool("CanShowAds", value); }

    public static int LoadConsumables() { return PlayerPrefs.GetInt("Consumables", 0); }
    // Adds the amount to the stored consumables; a negative amount spends.
    public static void SaveConsumables(int amount) { PlayerPrefs.SetInt("Consumables", LoadConsumables() + amount); }

    /// <summary>
    /// No value is passed to SaveMultiplayerWins: each call adds one win, so a stored 3 becomes 4.
    /// </summary>
    public static int LoadMultiplayerWins() { return PlayerPrefs.GetInt("MultiplayerWins", 0); }
    public static void SaveMultiplayerWins() { PlayerPrefs.SetInt("MultiplayerWins", LoadMultiplayerWins() + 1); }

    /// <summary>
    /// Unlike the total wins, the daily count is replaced with the given value rather than added to
    /// it.
    /// </summary>
    public static int LoadDailyWinsMultiplayer() { return PlayerPrefs.GetInt("DailyWinsMultiplayer", 0); }
    public static void SaveDailyWinsMultiplayer(int value) { PlayerPrefs.SetInt("DailyWinsMultiplayer", value); }

    public static int LoadLevelsCompleted() { return PlayerPrefs.GetInt("LevelsCompleted", 0); }
    public static void SaveLevelsCompleted(int value) { PlayerPrefs.SetInt("LevelsCompleted", value); }

    /// <summary>
    /// Returns an empty string until a name is saved; both methods use the key "UserName".
    /// </summary>
    public static string LoadUsername() { return PlayerPrefs.GetString("UserName", string.Empty); }
    public static void SaveUserName(string value) { PlayerPrefs.SetString("UserName", value); }

    /// <summary>
    /// Returns text rather than a DateTime, after a round trip through LoadDate, so an unparsable
    /// entry comes back as DefaultDate's text.
    /// </summary>
    public static string LoadDailyReferenceTime() { return LoadDate("DailyReferenceTime").ToString("s", CultureInfo.InvariantCulture); }
    public static void SaveDailyReferenceTime(DateTime value) { SaveDate("DailyReferenceTime", value); }

    public static DateTime LoadLastDayOpen() { return LoadDate("LastDayOpen"); }
    public static void SaveLastDayOpen(DateTime value) { SaveDate("LastDayOpen", value); }

    /// <summary>
    /// With no key the default is WhoBeatBoss.None; a stored int with no matching member still
    /// casts without error.
    /// </summary>
    public static WhoBeatBoss LoadWhoBeatBoss() { return (WhoBeatBoss) PlayerPrefs.GetInt("WhoBeatBoss", (int) WhoBeatBoss.None); }
    public static void SaveWhoBeatBoss(WhoBeatBoss value) { PlayerPrefs.SetInt("WhoBeatBoss", (int) value); }
}
