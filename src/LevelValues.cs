using System.Collections.Generic;

// One troop placed on a square: which troop, which section and where in its grid.
[System.Serializable]
public class ArmyPlacement
{
    public Army army;
    public QuadID quad;
    public int column;
    public int row;

    public ArmyPlacement(Army army, QuadID quad, int column, int row)
    {
        this.army = army;
        this.quad = quad;
        this.column = column;
        this.row = row;
    }
}

[System.Serializable]
public class LevelSetUp
{
    public List<ArmyPlacement> ArmySetUp = new List<ArmyPlacement>();
}

// A campaign level: its map, budget, troop room and the enemy's placed troops.
[System.Serializable]
public class LevelValues
{
    public LevelDesign design = LevelDesign.Ruins;
    public int gold;
    public int maxArmy;
    public bool isBossLevel;
    public int bossReward;
    public LevelSetUp levelSetUp = new LevelSetUp();
}

// A row of the troop table: the troop, its price (also its strength in battle), whether it is a
// legendary (boss) troop and the name of its toggle in the set-up screen.
[System.Serializable]
public class TroopValues
{
    public Army army;
    public int price;
    public bool isBoss;
    public string toggleName;

    public TroopValues(Army army, int price, bool isBoss, string toggleName)
    {
        this.army = army;
        this.price = price;
        this.isBoss = isBoss;
        this.toggleName = toggleName;
    }
}
