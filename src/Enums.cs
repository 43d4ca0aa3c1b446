/// <summary>
/// The fixed sets of values the game switches on. Army.None marks an empty square and has no entry
/// in Level_Manager.Troops. QuadID's declared order is the order in which FullArmy fills a side.
/// WhichGuiIsOpen is the value Host prints as the open screen.
/// </summary>
public enum GameMode { Campaign, Custom, Multiplayer }

public enum LevelDesign { None, Ruins, Settings }

public enum Army
{
    None,
    Guard, Mage, Rider, IceDragon, FireDragon,
    Hammer, DualAxes, DualSwords, HorseMan, Boxer, GiantClub, BallistaMan, Ninja, Axe, GrenadeThrower,
    Giant, Knight, TwoHSword, CannonMan, Viking, CatapultMan, M16, RangedHorseMan, Musketeer, AxeThrower,
    Pistol, Samurai, Bow, Commando, CrossBow, Bomber, Shield, Spear
}

public enum QuadID { BackTop, BackBottom, FrontTop, FrontBottom }

public enum BattleResult { None, Win, Draw, Defeat }

public enum Custom_CameraType { Best, Freelook, Inputs, TopDown, Head }

public enum WhichGuiIsOpen
{
    CanQuit, Between, Settings_Gui, InApp_Gui, SetUpArmy_Gui, Game_Gui, Shop_Gui,
    MultiplayerConnect_Gui, Pause_Gui, Message_Gui, Vip_Gui
}

public enum LastPressed_AdButton { None, BonusGold, BonusArmy, EarnConsumableGameOver, EarnConsumableShop }

public enum App_Stores { Google, Apple, Amazon }

public enum WhoBeatBoss { None, Player, Enemy }
