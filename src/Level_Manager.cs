/*
 * Holds the battle setup: the mode and level, both sides' squares, the gold and troop budget, and
 * fixed tables of troops, levels and test armies. GetAvailableValues sets the budget from the
 * mode, CalculatePlayerArmyValues subtracts what is already placed, and SetAvailableGold and
 * SetAvailableArmy adjust it per change. Multiplayer spends from tempUserAvailableGold rather than
 * availableGold. Spawn turns placements into named Troop objects under Battlefield, mirrored by
 * side, while NextLevel, PreviousLevel and SetTargetLevel keep levelIndex inside the levels table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Level_Manager : MonoBehaviour
{
    [Header("Launch Modes")]
    public bool IsProfile;
    public bool IsBalance;
    public bool CreateLevels;

    [Header("References")]
    public GameController gc;
    public GameObject ShopGOs;
    public GameObject StartMenuGOs;
    public GameObject Ruins;
    public GameObject Settings;
    public GameObject Battlefield;

    [Header("State")]
    public GameMode gameMode = GameMode.Campaign;
    public int levelIndex;
    public int lastPlayedLevelIndex;
    public BattleResult battleResult;

    [Header("Selected Troop")]
    public Army armyValue;
    public int priceValue;
    [HideInInspector] public Sprite spriteValue;
    public QuadID quadValue;

    [Header("Squares")]
    public int sides = 3;
    public float offsetButtons = 4f;
    public List<ButtonArmyValues> ButtonsPlayerValues = new List<ButtonArmyValues>();
    public List<ButtonArmyValues> ButtonsEnemyValues = new List<ButtonArmyValues>();
    public List<ArmyPlacement> EnemyArmyValues = new List<ArmyPlacement>();
    /// <summary>
    /// Troop counts per type; after Tally, a type with no troops has no key at all.
    /// </summary>
    public Dictionary<Army, int> PlayerCounters = new Dictionary<Army, int>();
    public Dictionary<Army, int> EnemyCounters = new Dictionary<Army, int>();

    [Header("Budget")]
    public int availableGold;
    public int availableArmy;
    public int maxArmy;
    /// <summary>
    /// These are added to the budget by GetAvailableValues while the matching private flag is set.
    /// </summary>
    public int bonusGoldValue = 100;
    public int bonusArmyValue = 3;
    public int multiplayerGold = 1000;
    public int multiplayerArmy = 15;
    /// <summary>
    /// Multiplayer working gold for each side, spent in place of availableGold.
    /// </summary>
    public int tempUserAvailableGold;
    public int tempEnemyAvailableGold;
    private bool bonusGold;
    private bool bonusArmy;

    /// <summary>
    /// Holds one entry per Army value except None, which GetTroop relies on because First throws
    /// when nothing matches. The first entry is a boss, which is why ToggleGroups turns on the
    /// first non-boss afterwards.
    /// </summary>
    public TroopValues[] Troops =
    {
        new TroopValues(Army.Guard, 150, true, "Guard_Toggle"),
        new TroopValues(Army.Mage, 200, true, "Mage_Toggle"),
        new TroopValues(Army.Rider, 180, true, "Rider_Toggle"),
        new TroopValues(Army.IceDragon, 250, true, "IceDragon_Toggle"),
        new TroopValues(Army.FireDragon, 300, true, "FireDragon_Toggle"),
        new TroopValues(Army.Hammer, 10, false, "Hammer_Toggle"),
        new TroopValues(Army.DualAxes, 15, false, "Dual Axes_Toggle"),
        new TroopValues(Army.DualSwords, 15, false, "DualSwords_Toggle"),
        new TroopValues(Army.HorseMan, 30, false, "HorseMan_Toggle"),
        new TroopValues(Army.Boxer, 10, false, "Boxer_Toggle"),
        new TroopValues(Army.GiantClub, 50, false, "GiantClub_Toggle"),
        new TroopValues(Army.BallistaMan, 40, false, "BallistaMan_Toggle"),
        new TroopValues(Army.Ninja, 25, false, "Ninja_Toggle"),
        new TroopValues(Army.Axe, 12, false, "Axe_Toggle"),
        new TroopValues(Army.GrenadeThrower, 35, false, "GrenadeThrower_Toggle"),
        new TroopValues(Army.Giant, 60, false, "Giant_Toggle"),
        new TroopValues(Army.Knight, 30, false, "Knight_Toggle"),
        new TroopValues(Army.TwoHSword, 25, false, "2HSword_Toggle"),
        new TroopValues(Army.CannonMan, 45, false, "CannonMan_Toggle"),
        new TroopValues(Army.Viking, 20, false, "Viking_Toggle"),
        new TroopValues(Army.CatapultMan, 55, false, "CatapultMan_Toggle"),
        new TroopValues(Army.M16, 40, false, "M16_Toggle"),
        new TroopValues(Army.RangedHorseMan, 35, false, "RangedHorseMan_Toggle"),
        new TroopValues(Army.Musketeer, 30, false, "Musketeer_Toggle"),
        new TroopValues(Army.AxeThrower, 20, false, "AxeThrower_Toggle"),
        new TroopValues(Army.Pistol, 25, false, "Pistol_Toggle"),
        new TroopValues(Army.Samurai, 30, false, "Samurai_Toggle"),
        new TroopValues(Army.Bow, 15, false, "Bow_Toggle"),
        new TroopValues(Army.Commando, 45, false, "Commando_Toggle"),
        new TroopValues(Army.CrossBow, 20, false, "CrossBow_Toggle"),
        new TroopValues(Army.Bomber, 35, false, "Bomber_Toggle"),
        new TroopValues(Army.Shield, 20, false, "Shield_Toggle"),
        new TroopValues(Army.Spear, 12, false, "Spear_Toggle"),
    };

    /// <summary>
    /// Campaign levels in play order, indexed by levelIndex; gold and maxArmy are the level's
    /// budget. Example: index 1 gives 150 gold and 8 troops, and only the last level is marked as a
    /// boss level with a reward.
    /// </summary>
    public LevelValues[] LevelsValues =
    {
        new LevelValues { gold = 100, maxArmy = 6, levelSetUp = new LevelSetUp { ArmySetUp = {
            new ArmyPlacement(Army.Hammer, QuadID.FrontTop, 0, 0), new ArmyPlacement(Army.Hammer, QuadID.FrontTop, 0, 1),
            new ArmyPlacement(Army.Hammer, QuadID.FrontBottom, 0, 1) } } },
        new LevelValues { gold = 150, maxArmy = 8, levelSetUp = new LevelSetUp { ArmySetUp = {
            new ArmyPlacement(Army.Hammer, QuadID.FrontTop, 0, 0), new ArmyPlacement(Army.Axe, QuadID.FrontTop, 0, 2),
            new ArmyPlacement(Army.Axe, QuadID.FrontBottom, 0, 0), new ArmyPlacement(Army.Bow, QuadID.BackTop, 1, 1),
            new ArmyPlacement(Army.Viking, QuadID.FrontBottom, 0, 2) } } },
        new LevelValues { gold = 200, maxArmy = 10, levelSetUp = new LevelSetUp { ArmySetUp = {
            new ArmyPlacement(Army.Knight, QuadID.FrontTop, 0, 1), new ArmyPlacement(Army.Knight, QuadID.FrontBottom, 0, 1),
            new ArmyPlacement(Army.Viking, QuadID.FrontTop, 1, 1), new ArmyPlacement(Army.Viking, QuadID.FrontBottom, 1, 1),
            new ArmyPlacement(Army.Bow, QuadID.BackTop, 1, 1), new ArmyPlacement(Army.Bow, QuadID.BackBottom, 1, 1) } } },
        new LevelValues { gold = 300, maxArmy = 12, levelSetUp = new LevelSetUp { ArmySetUp = {
            new ArmyPlacement(Army.Giant, QuadID.FrontTop, 0, 1), new ArmyPlacement(Army.Knight, QuadID.FrontTop, 0, 0),
            new ArmyPlacement(Army.Knight, QuadID.FrontBottom, 0, 0), new ArmyPlacement(Army.Knight, QuadID.FrontBottom, 0, 2),
            new ArmyPlacement(Army.Samurai, QuadID.BackTop, 0, 1), new ArmyPlacement(Army.Samurai, QuadID.BackBottom, 0, 1),
            new ArmyPlacement(Army.CrossBow, QuadID.BackTop, 2, 1) } } },
        new LevelValues { gold = 500, maxArmy = 12, isBossLevel = true, bossReward = 200, levelSetUp = new LevelSetUp { ArmySetUp = {
            new ArmyPlacement(Army.Guard, QuadID.FrontTop, 1, 1), new ArmyPlacement(Army.Giant, QuadID.FrontTop, 0, 0),
            new ArmyPlacement(Army.Giant, QuadID.FrontBottom, 0, 2), new ArmyPlacement(Army.Knight, QuadID.FrontBottom, 0, 0),
            new ArmyPlacement(Army.Knight, QuadID.FrontBottom, 0, 1), new ArmyPlacement(Army.Knight, QuadID.FrontTop, 0, 2),
            new ArmyPlacement(Army.Musketeer, QuadID.BackTop, 1, 1) } } },
    };

    // The balance mode's two armies, placed as a level's enemy is.
    public List<ArmyPlacement> BalancePlayerArmy = new List<ArmyPlacement>
    {
        new ArmyPlacement(Army.Giant, QuadID.FrontTop, 0, 1), new ArmyPlacement(Army.Giant, QuadID.FrontBottom, 0, 1),
        new ArmyPlacement(Army.Musketeer, QuadID.BackTop, 1, 1), new ArmyPlacement(Army.Bow, QuadID.BackBottom, 1, 1),
    };
    public List<ArmyPlacement> BalanceEnemyArmy = new List<ArmyPlacement>
    {
        new ArmyPlacement(Army.Knight, QuadID.FrontTop, 0, 0), new ArmyPlacement(Army.Knight, QuadID.FrontTop, 0, 2),
        new ArmyPlacement(Army.Knight, QuadID.FrontBottom, 0, 0), new ArmyPlacement(Army.Knight, QuadID.FrontBottom, 0, 2),
        new ArmyPlacement(Army.CannonMan, QuadID.BackTop, 1, 1),
    };
    // The profile mode fills every square of both sides with these troops.
    public Army profilePlayerTroop = Army.Knight;
    public Army profileEnemyTroop = Army.Samurai;

    /// <summary>
    /// A linear search that throws for Army.None or any army absent from Troops.
    /// </summary>
    public TroopValues GetTroop(Army army)
    {
        return Troops.First(t => t.army == army);
    }

    /// <summary>
    /// None is checked first because GetTroop would throw for it, so empty squares count as
    /// non-boss.
    /// </summary>
    public bool IsBoss(Army army)
    {
        return army != Army.None && GetTroop(army).isBoss;
    }

    // The base budget of the current mode, with the rewarded bonuses while they last.
    public void GetAvailableValues()
    {
        // Custom mode keeps these defaults, which give no base gold and one troop per square.
        // Examples: Custom with sides 3 gives 0 gold and 36 troops, Campaign level 0 gives 100 and
        // 6, and Multiplayer gives 1000 and 15. With both bonuses set, level 0 becomes 200 gold
        // and 9 troops.
        int gold = 0;
        int army = sides * sides * 4;
        if (gameMode == GameMode.Campaign)
        {
            gold = LevelsValues[levelIndex].gold;
            army = LevelsValues[levelIndex].maxArmy;
        }
        else if (gameMode == GameMode.Multiplayer)
        {
            gold = multiplayerGold;
            army = multiplayerArmy;
        }

        availableGold = gold + (bonusGold ? bonusGoldValue : 0);
        maxArmy = army + (bonusArmy ? bonusArmyValue : 0);
        // availableArmy starts at the full maximum; CalculatePlayerArmyValues takes placed troops
        // off afterwards.
        availableArmy = maxArmy;
    }

    // Takes the troops already on the player's squares off the budget.
    public void CalculatePlayerArmyValues()
    {
        // Spent is the sum of every square's returnMoney. In multiplayer availableGold stays at
        // the base and the remainder goes to tempUserAvailableGold, so the call can repeat safely.
        // Elsewhere availableGold itself shrinks, so the call must follow a fresh
        // GetAvailableValues or the same troops are subtracted twice. Example: 150 gold with
        // squares worth 30 and 15 leaves 105.
        int spent = ButtonsPlayerValues.Sum(b => b.returnMoney);
        availableArmy = maxArmy - CountActiveArmyPlayer();
        if (gameMode == GameMode.Multiplayer)
        {
            tempUserAvailableGold = availableGold - spent;
        }
        else
        {
            availableGold -= spent;
        }
    }

    /// <summary>
    /// Adds the value to whichever pool the mode spends from; a negative value spends gold.
    /// </summary>
    public void SetAvailableGold(int value)
    {
        if (gameMode == GameMode.Multiplayer)
        {
            tempUserAvailableGold += value;
        }
        else
        {
            availableGold += value;
        }
    }

    public void SetAvailableArmy(int value)
    {
        availableArmy += value;
    }

    /// <summary>
    /// These flags take effect at the next GetAvailableValues call, not immediately.
    /// </summary>
    public void SetBonusGold(bool state)
    {
        bonusGold = state;
    }

    public void SetBonusArmy(bool state)
    {
        bonusArmy = state;
    }

    /// <summary>
    /// Restores both sides to the full multiplayer gold; ResetPlayerGoldMultiplayer instead copies
    /// availableGold, which holds the multiplayer base only after GetAvailableValues has run in
    /// that mode.
    /// </summary>
    public void ResetGoldMultiplayer()
    {
        tempUserAvailableGold = multiplayerGold;
        tempEnemyAvailableGold = multiplayerGold;
    }

    public void ResetPlayerGoldMultiplayer()
    {
        tempUserAvailableGold = availableGold;
    }

    public int CountActiveArmyPlayer()
    {
        // Counts occupied squares, meaning those whose armyValue is not None.
        return ButtonsPlayerValues.Count(b => b.armyValue != Army.None);
    }

    public int CountActiveArmyEnemy()
    {
        return ButtonsEnemyValues.Count(b => b.armyValue != Army.None);
    }

    public bool CanAddMoreTroops()
    {
        // Compares the placed squares with maxArmy, not availableArmy: with maxArmy 6 and 6 troops
        // placed it returns false.
        return CountActiveArmyPlayer() < maxArmy;
    }

    // One legendary troop a team: the blue squares when the blue panel shows, else the red ones.
    public bool CanAddBossEachTeamCustom(Army army, bool isBlueTeam)
    {
        if (!IsBoss(army))
        {
            return true;
        }
        // For a boss, the team is refused if it already holds any boss, including the same one.
        List<ButtonArmyValues> team = isBlueTeam ? ButtonsPlayerValues : ButtonsEnemyValues;
        return !team.Any(b => IsBoss(b.armyValue));
    }

    // The player's troop tally; custom battles keep both teams' tallies through SetCountersValuesCustom.
    public void SetCountersValues(int value, bool isPlayer, Army army)
    {
        // For the player, adds the value to that troop's count, starting from 0 when the key is
        // absent. For the enemy, both tallies are rebuilt from the squares instead, and the value
        // and army are not used.
        if (isPlayer)
        {
            PlayerCounters.TryGetValue(army, out int count);
            PlayerCounters[army] = count + value;
        }
        else
        {
            SetCountersValuesCustom();
        }
    }

    public void SetCountersValuesCustom()
    {
        PlayerCounters = Tally(ButtonsPlayerValues);
        EnemyCounters = Tally(ButtonsEnemyValues);
    }

    Dictionary<Army, int> Tally(List<ButtonArmyValues> squares)
    {
        // Counts occupied squares per troop: Knight, Knight, Bow gives Knight 2 and Bow 1.
        return squares.Where(b => b.armyValue != Army.None).GroupBy(b => b.armyValue).ToDictionary(g => g.Key, g => g.Count());
    }

    public void ResetPlayerButtons()
    {
        ResetButtons(ButtonsPlayerValues);
        PlayerCounters.Clear();
    }

    public void ResetEnemyButtons()
    {
        ResetButtons(ButtonsEnemyValues);
        EnemyCounters.Clear();
    }

    /// <summary>
    /// Empties each square and its refund and hides its picture; each square's armyImage must be
    /// set.
    /// </summary>
    void ResetButtons(List<ButtonArmyValues> squares)
    {
        foreach (ButtonArmyValues b in squares)
        {
            b.armyValue = Army.None;
            b.returnMoney = 0;
            b.armyImage.sprite = null;
            b.armyImage.gameObject.SetActive(false);
        }
    }

    // The first level not yet completed, or the last level once all are.
    public void SetTargetLevel()
    {
        // Example with 5 levels: 2 completed gives index 2, and 7 completed gives index 4.
        levelIndex = Mathf.Min(PlayerPrefs_Saves.LoadLevelsCompleted(), LevelsValues.Length - 1);
    }

    public void NextLevel()
    {
        levelIndex = Mathf.Min(levelIndex + 1, LevelsValues.Length - 1);
    }

    public void PreviousLevel()
    {
        levelIndex = Mathf.Max(levelIndex - 1, 0);
    }

    /// <summary>
    /// At most one of the two scenery roots shows, and None hides both.
    /// </summary>
    public void SetLevelDesign(LevelDesign design)
    {
        Ruins.SetActive(design == LevelDesign.Ruins);
        Settings.SetActive(design == LevelDesign.Settings);
    }

    /// <summary>
    /// Custom, multiplayer and create modes all use the Ruins scenery.
    /// </summary>
    public void SetLevelDesignCustom()
    {
        SetLevelDesign(LevelDesign.Ruins);
    }

    public void SetLevelDesignMultiplayer()
    {
        SetLevelDesign(LevelDesign.Ruins);
    }

    public void SetLevelDesignCreate()
    {
        SetLevelDesign(LevelDesign.Ruins);
    }

    public void SetStartMenu(bool state)
    {
        StartMenuGOs.SetActive(state);
    }

    public void SetShopMenu(bool state)
    {
        ShopGOs.SetActive(state);
    }

    /// <summary>
    /// Takes a snapshot of the enemy squares as new placements in square order, skipping empty
    /// squares, so later square edits do not change it.
    /// </summary>
    public void SetEnemyArmyValues()
    {
        EnemyArmyValues = Placements(ButtonsEnemyValues);
    }

    List<ArmyPlacement> Placements(List<ButtonArmyValues> squares)
    {
        return squares.Where(b => b.armyValue != Army.None).Select(b => new ArmyPlacement(b.armyValue, b.quadID, b.column, b.row)).ToList();
    }

    public void SpawnPlayerArmy()
    {
        Spawn(Placements(ButtonsPlayerValues), true);
    }

    public void SpawnEnemyArmy(List<ArmyPlacement> army)
    {
        Spawn(army, false);
    }

    public void SpawnPlayerArmyBalance()
    {
        Spawn(BalancePlayerArmy, true);
    }

    public void SpawnEnemyArmyBalance()
    {
        Spawn(BalanceEnemyArmy, false);
    }

    public void ProfileArmy()
    {
        // With sides 3 this spawns 36 Knights against 36 Samurai.
        Spawn(FullArmy(profilePlayerTroop), true);
        Spawn(FullArmy(profileEnemyTroop), false);
    }

    List<ArmyPlacement> FullArmy(Army army)
    {
        var placements = new List<ArmyPlacement>();
        // Placements are ordered by quad in QuadID's declared order, then by column, then by row.
        foreach (QuadID quad in System.Enum.GetValues(typeof(QuadID)))
            for (int column = 0; column < sides; column++)
                for (int row = 0; row < sides; row++)
                    placements.Add(new ArmyPlacement(army, quad, column, row));
        return placements;
    }

    void Spawn(List<ArmyPlacement> army, bool isPlayer)
    {
        foreach (ArmyPlacement p in army)
        {
            // The name records the side, troop, quad, column and row, e.g. "Red Knight FrontTop 0
            // 2".
            GameObject go = new GameObject((isPlayer ? "Blue " : "Red ") + p.army + " " + p.quad + " " + p.column + " " + p.row);
            // worldPositionStays is false, so only the local position set below decides where the
            // troop stands.
            go.transform.SetParent(Battlefield.transform, false);
            // The player's side stands on the left, the enemy's mirrored on the right.
            float x = ((p.quad == QuadID.FrontTop || p.quad == QuadID.FrontBottom ? 1 : 4) + p.column) * (isPlayer ? -1 : 1);
            // Top quads are raised by 3 in z, plus the row: FrontTop row 2 gives z = 5, and
            // FrontBottom row 2 gives z = 2.
            float z = (p.quad == QuadID.BackTop || p.quad == QuadID.FrontTop ? 3 : 0) + p.row;
            go.transform.localPosition = new Vector3(x, 0, z);

            Troop troop = go.AddComponent<Troop>();
            troop.army = p.army;
            troop.isPlayer = isPlayer;
            troop.power = GetTroop(p.army).price;
            troop.gc = gc;
        }
    }
}
