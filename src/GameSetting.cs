/*
 * Holds game limits and prices. Some are fixed; others are computed on each read from
 * DataManager's current user data, so they change as the player progresses. Difficulty enums for
 * time attack and monster fest map to stage IDs and step values, with 1 for unlisted values. Mode
 * extensions report whether a mode is built and whether the player's best standard stage unlocks
 * it.
 */
using System;
using UnityEngine;

public static class GameSetting
{
    #region Value
    public const float FreeBuffTime = 1800;               // 공짜 시간 30분
    public const int Inventory_DefaultSize = 15;
    public const int Inventory_MaxSize = 100;                   // 인벤토리 최대 수치
    public const int MaxSpawnCount = 40;                        // 몬스터 한꺼번에 소환가능한 한계수.
    public const int MaxStandardStage = 8000;                   // 스테이지 8000이 최대치.
    public const int MaxBMRsLevel = 10000;                      // BMr's 최대값.
    public const int MaxMonsterCount_MonsterFest = 100;

    /// <summary>
    /// Read fresh on each access: an inventory size of 15 costs 15 * 10 + 50 = 200.
    /// </summary>
    public static int Cost_InventoryUpgrade { get { return DataManager.User_InventorySize * 10 + 50; } }
    /// <summary>
    /// Each shop upgrade costs its current bonus level, truncated to int, times 50 plus 100; level
    /// 3 costs 250.
    /// </summary>
    public static int Cost_ShopUpgrade_Spd { get { return (int)DataManager.User_ShopData.BonusWeaponSpd * 50 + 100; } }        // Target : spd upgrade Cost.
    public static int Cost_ShopUpgrade_Size { get { return (int)DataManager.User_ShopData.BonusWeaponSize * 50 + 100; } }    // Target : Size upgrade Cost.
    public static int Cost_ShopUpgrade_CriChance { get { return (int)DataManager.User_ShopData.BonusCriticalChance * 50 + 100; } }            // Target : Critical upgrade Cost.
    public static int Cost_ShopUpgrade_CriDamage { get { return (int)DataManager.User_ShopData.BonusCriticalDamage * 50 + 100; } }            // Target : Critical Power.
    /// <summary>
    /// Grows a little faster than linearly with the best standard stage. Stage 0 gives 1^1.12 *
    /// 4000 + 200000 = 204000, and stage 8000 gives roughly 94 million, still within int range.
    /// </summary>
    public static int VariableValue_ShopGold { get {
            float tempBase = (int)DataManager.User_ScoreInfo.Standard_MaxStage + 1;
            return (int)(Mathf.Pow(tempBase, 1.12f) * 4000 + 200000);}}              // 보물창고 턴당 골드.

    /// <summary>
    /// The cast is applied before integer division, so a best stage of 250 gives 100 + 25 = 125
    /// here and 50 + 5 = 55 for Min_BoxParts.
    /// </summary>
    public static int Max_BoxParts { get { return 100 + (int)DataManager.User_ScoreInfo.Standard_MaxStage / 10; } }
    public static int Min_BoxParts { get { return 50 + (int)DataManager.User_ScoreInfo.Standard_MaxStage / 50; } }
    public static int ArchivementID_MAX = 16;
    public static DateTime DefalutShopTime = new DateTime(1999, 1, 1);                  // Target : update Time.

    public static int MaxLevel_ShopUpgrade_Spd = 30;
    public static int MaxLevel_ShopUpgrade_Size = 20;
    public static int MaxLevel_ShopUpgrade_CriChance = 100;
    public static int MaxLevel_ShopUpgrade_CriDamage = 9999;
    public static float Max_WeaponDuration = 345600.0f;                      // Target : time limit.
    /// <summary>
    /// Equals the largest long that ToBMR6Char formats ("999.99G"); MaxSoul likewise formats as
    /// "999.99M".
    /// </summary>
    public static long MaxMoney = 999999999999;
    public static int MaxSoul = 999999999;

    public const int Cell_MaxWidth = 9;
    public const int Cell_MaxHeight = 9;

    // ReadyTime : for Game Start Wait.
    public static readonly float Play_ReadyTime = 5.0f;

    // Get StageID from enum Info_TimeAttack
    #region TimeAttack
    public static int StageID_TimeAttack(Info_TimeAttack _Difficult)
    {
        // Stage IDs rise with act and difficulty; unlisted values fall back to stage 1.
        switch (_Difficult)
        {
            case Info_TimeAttack.Act1Normal:	{ return 50 ; }
            case Info_TimeAttack.Act2Normal:	{ return 180; }
            case Info_TimeAttack.Act3Normal:	{ return 390; }
            case Info_TimeAttack.Act4Normal:	{ return 680; }
            case Info_TimeAttack.Act1Hard:		{ return 1290; }
            case Info_TimeAttack.Act2Hard:		{ return 2100; }
            case Info_TimeAttack.Act3Hard:		{ return 3910; }
            case Info_TimeAttack.Act4Hard:		{ return 7880; }
            default:							{ return 1; }
        }
    }
    #endregion
    #region Monster Horde Fest
    public static int StageID_MonsterFest(Info_MonsterFest _Difficult)
    {
        switch (_Difficult)
        {
            case Info_MonsterFest.Normal: { return 1000; }
            case Info_MonsterFest.Hard: { return 3000; }
            case Info_MonsterFest.Extreme: { return 6000; }
            default: { return 1; }
        }
    }
    /// <summary>
    /// Step added per difficulty; as in StageID_MonsterFest, an unlisted value returns 1.
    /// </summary>
    public static int AddValue_MonstetFest(Info_MonsterFest _Difficult)
    {
        switch (_Difficult)
        {
            case Info_MonsterFest.Normal: { return 5; }
            case Info_MonsterFest.Hard: { return 10; }
            case Info_MonsterFest.Extreme: { return 15; }
            default: { return 1; }
        }
    }
    public static int Cost_DeleteSkill = 100; // Target : StageSkill Delete Cost.

    #endregion
    #endregion

    /// <summary>
    /// Reports whether a mode is available in this build. TIMEATTACK, MONSTERFEST and any unlisted
    /// value return false.
    /// </summary>
    public static bool IsDevelopedThisMode(this G_GameMode _mode)
    {
        switch (_mode)
        {
            case G_GameMode.STANDARD: { return true; }
            case G_GameMode.TIMEATTACK: { return false; }
            case G_GameMode.RETURNSHOT: { return true; }
            case G_GameMode.MONSTERFEST: { return false; }
            case G_GameMode.INFINITY: { return true; }
            default: { return false; }
        }
    }
    /// <summary>
    /// The best standard stage must be strictly above the threshold: 100 does not open TIMEATTACK
    /// or MONSTERFEST, but 101 does; RETURNSHOT and INFINITY need at least stage 1.
    /// IsDevelopedThisMode is not consulted.
    /// </summary>
    public static bool IsUnlock(this G_GameMode _mode)
    {
        switch (_mode)
        {
            case G_GameMode.STANDARD: { return true; }
            case G_GameMode.TIMEATTACK: { return (int)DataManager.User_ScoreInfo.Standard_MaxStage > 100; }
            case G_GameMode.RETURNSHOT: { return (int)DataManager.User_ScoreInfo.Standard_MaxStage > 0; }
            case G_GameMode.MONSTERFEST: { return (int)DataManager.User_ScoreInfo.Standard_MaxStage > 100; }
            case G_GameMode.INFINITY: { return (int)DataManager.User_ScoreInfo.Standard_MaxStage > 0; }

            default: { return false; }
        }
    }
}
