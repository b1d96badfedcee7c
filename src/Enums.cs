/// <summary>
/// Named value sets shared by the game's code: damage elements, game modes with their difficulty
/// steps, languages, lobby panels and menus, upgrade steps and their result codes, shop, reward,
/// box and cost kinds, and monster, skill and movement traits. A small class of fixed UI IDs closes
/// the set. Several of these enums sit on byte, and some fix their numbers by hand.
/// </summary>
public enum DMG_Type : byte { NONE = 0, PHYSIC = 1, FIRE = 2, WATER = 3, LIGHTNING = 4, EARTH = 5 }

public enum Mob_State { IDLE = 0, MOVE = 1, SKILL = 2, DEATH = 3 }

/// <summary>
/// MODE_COUNT is not a mode. Its value 5 equals the number of modes declared before it.
/// </summary>
public enum G_GameMode { STANDARD = 0, TIMEATTACK = 1, RETURNSHOT = 2, MONSTERFEST = 3, INFINITY = 4, MODE_COUNT = 5 }

public enum G_Language { KOREAN = 0, ENGLISH = 1 }

public enum G_ResultType { Fail, StageClear, EndAndRewardGet }

public enum G_LoginType { Local, GooglePlay, iCloud }

public enum SaveDataType : byte { AccountData = 0, BMRData = 1, ShopData = 2, ScoreData = 3, ArchivementData = 4 }

public enum Rarity : byte { Common = 0, Uncommon = 1, Rare = 2, Special = 3, Legendary = 4, Mythical = 5 }

public enum TOP_INFO_TYPE { GOLD = 0, SOUL = 1, DIAMOND = 2 }

public enum Info_TimeAttack
{
    NONE = 0,
    Act1Normal = 1, Act2Normal = 2, Act3Normal = 3, Act4Normal = 4,
    /// <summary>
    /// Each Hard act is its Normal act plus 4: Act1Normal is 1 and Act1Hard is 5, up to Act4Hard at
    /// 8.
    /// </summary>
    Act1Hard = 5, Act2Hard = 6, Act3Hard = 7, Act4Hard = 8
}

public enum Info_MonsterFest { NONE = 0, Normal = 1, Hard = 2, Extreme = 3 }

/// <summary>
/// T_BATTLE takes 1 after NONE, and the rest count up to T_OPTION at 5.
/// </summary>
public enum TutorialTap { NONE = 0, T_BATTLE, T_INVEN, T_COMBINE, T_SHOP, T_OPTION }

/// <summary>Each panel's value is its index in UI_Manager.Pnl_LobbyMenu.</summary>
public enum LobbyPanel
{
    NONE = -1,
    /// <summary>
    /// Scenes.BuildUI fills Pnl_LobbyMenu as inventory, combine, shop, option, reward, upgrade,
    /// mode. That order matches these values from 0 to 6, and the reward panel's thisPanelType is
    /// set to RewardPanel, which is 4.
    /// </summary>
    InventoryPanel = 0, CombinePanel = 1, ShopPanel = 2, OptionPanel = 3, RewardPanel = 4, UpgradePanel = 5, GameModePanel = 6
}

/// <summary>
/// Only the values 0 and 4 have names here.
/// </summary>
public enum LobbyMenu { BmrInfos = 0, Achievement = 4 }

public enum UpgradeType : byte
{
    /// <summary>
    /// The unnumbered members count up from LevelUp at 0, so Disassemble is 8.
    /// </summary>
    LevelUp = 0, GradeUp, TypeChange, SkillEnchance, AddSocket, Evolution, CreateCombination, SkillReroll, Disassemble
}

public enum UpgradeResultCode
{
    /// <summary>
    /// Success is another name for Pass, and both are 0. The failures count on from there, with
    /// Fail_Paid at 1 through Fail_RarityMAX at 8.
    /// </summary>
    Pass = 0, Success = Pass, Fail_Paid, Fail_Gold, Fail_Diamond, Fail_Soul, Fail_SkillMAX, Fail_SkillNOT, Fail_GradeMAX, Fail_RarityMAX
}

public enum ShopItemTap : byte { ItemShop = 0, BoxShop = 1, DiamondShop = 2 }

public enum CombineTap : byte { MythicalBMR = 0, RuneCombine = 1, Totem = 2, Etc = 3 }

public enum RewardType { Gold, Diamond, Rs1, Rs2, Rs3, BmrBox_Low, BmrBox_Mid, BmrBox_High }

/// <summary>Mix recipe IDs of the mythical tier (the result weapon's ID in DB_Mix and DB_BMR).</summary>
public enum MythicalBMR { Mythical_501 = 501, Mythical_502 = 502 }

public enum MonsterType { NORMAL, SPECIAL, HERO, BOSS }

/// <summary>
/// On a byte base, Heal takes 1 after NONE, and Absorption ends the list at 7.
/// </summary>
public enum MonsterSkill : byte { NONE = 0, Heal, Heal_All, DefUp, DefUp_All, Invincible, Invincible_All, Absorption }

public enum MonsterSpawnerState { INIT = 0, READY, START, END, OFF }

public enum TargetType { Monster }

public enum RootType { ROOT_IN_GAME, ROOT_UI }

public enum EffectColor { White, Purple, Physics, Fire, Water, Lightning, Earth, Blood, Rainbow }

public enum BMR_ActiveEffectType { Dash, Both }

public enum ShopItemType
{
    Gold, Diamond, BMR_SpdUp, BMR_SizeUp, BMR_CriPer, BMR_CriDmg, BMR_Regen, FreeBuff_Gold, FreeBuff_Duration_5X,
    Soul_Low, Soul_Mid, Soul_High, Refined_2X, GetSoul_2X, GetGold_2X, Diamond_2X, Box_Low, Box_Mid, Box_High, Box_Parts
}

public enum CostType { Gold, Diamond, Soul1, Soul2, Soul3, Parts, Ad, Cash }

public enum BoxGrade { Low, Mid, High }

public enum GetPath { ShopBox, Combine, Disassemble }

public enum SkillType { NONE = 0, CastSkill, BuffDmgUp, AddExtraDamage }

public enum ActiveType { NONE = 0, Hit, Passive }

public enum SkillCondition { None, DmgType }

public enum MixWayState { DISABLE, ENABLE_EMPTY, ENABLE_FILLED }

public enum DirCut { Horizon, Vertical, Both }

public enum MoveDir : byte { L_To_R = 0, R_To_L = 1, U_to_D = 2, D_to_U = 3 }

public static class UIIDTop
{
    public const int UpDate_MonsterCount = 3;
}
