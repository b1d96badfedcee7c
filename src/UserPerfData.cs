/*
 * Serializable containers for saved player state: achievements, best scores, account currencies,
 * owned weapons, shop bonuses and timers, plus the BMR_mData definition record. AchievementData,
 * ScoreData, UserAccountData, UserBMRData and UserShopData each pair a Reset method, which sets
 * new-player values, with ParsePrefData, which copies a matching PrefData record into the obscured
 * fields. UserBMRData keeps owned entries in an array that it grows and shrinks with Array.Resize
 * and searches by INumber. The new-player defaults line up: AchievementData starts with GetBmrIDs
 * holding 1, and UserBMRData starts with one entry whose ID is 1.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
[Serializable]
public class AchievementData
{
    /// <summary>
    /// Progress per achievement, keyed by index. Reset fills keys 0 to ArchivementID_MAX - 1 with
    /// zero, while ParsePrefData uses the saved array's indices, so the key count follows the save.
    /// </summary>
    public Dictionary<int, ObscuredInt> RewardProgress = new Dictionary<int, ObscuredInt>();


    //각 항목을 관리 
    public ObscuredInt MaxKill_Normal;
    public ObscuredInt MaxKill_Boss;
    public ObscuredInt ReturnShotScore;
    public ObscuredInt StageClearCount;
    public ObscuredInt BuyCount;
    public ObscuredInt RefinedCount; //등급변화
    public ObscuredInt UpgradeCount;
    public ObscuredInt MaxUpgradeLv;
    //콜렉션업적   보유한 무기
    public ObscuredInt BmrVairableCnt_Common;
    public ObscuredInt BmrVairableCnt_Uncommon;
    public ObscuredInt BmrVairableCnt_Rare;
    public ObscuredInt BmrVairableCnt_Special;
    public ObscuredInt BmrVairableCnt_Legendary;
    public ObscuredInt BmrVairableCnt_Mythical;
    public ObscuredInt TotalPlayTime;//플레이 타임 초단위

    //수집 중복 보상방지
    public int[] GetBmrIDs;

    public AchievementData()
    {
    }
    /// <summary>
    /// New-player state: counters at zero except MaxUpgradeLv and BmrVairableCnt_Common at 1, and
    /// GetBmrIDs holding only 1, the ID of the starter entry that UserBMRData.GetStartBMR builds.
    /// </summary>
    public void ResetArchivementData()
    {
        MaxKill_Normal = 0;
        MaxKill_Boss = 0;
        ReturnShotScore = 0;
        StageClearCount = 0;
        BuyCount = 0;
        RefinedCount = 0;
        UpgradeCount = 0;
        MaxUpgradeLv = 1;
        BmrVairableCnt_Common = 1;
        BmrVairableCnt_Uncommon = 0;
        BmrVairableCnt_Rare = 0;
        BmrVairableCnt_Special = 0;
        BmrVairableCnt_Legendary = 0;
        BmrVairableCnt_Mythical = 0;
        TotalPlayTime = 0;

        GetBmrIDs = new int[1];
        GetBmrIDs[0] = 1;

        // Cleared before refilling, since Dictionary.Add throws on a key that is already present.
        RewardProgress.Clear();
        for (int i = 0; i < GameSetting.ArchivementID_MAX; i++)
        {
            RewardProgress.Add(i, 0);
        }
    }

    public void ParsePrefData(PrefData_Achiv _data)
    {
        MaxKill_Normal = _data.MaxKill_Normal;
        MaxKill_Boss = _data.MaxKill_Boss;
        ReturnShotScore = _data.ReturnShotScore;
        StageClearCount = _data.StageClearCount;
        BuyCount = _data.BuyCount;
        RefinedCount = _data.RefinedCount;
        UpgradeCount = _data.UpgradeCount;
        MaxUpgradeLv = _data.MaxUpgradeLv;
        BmrVairableCnt_Common = _data.BmrVairableCnt_Common;
        BmrVairableCnt_Uncommon = _data.BmrVairableCnt_Uncommon;
        BmrVairableCnt_Rare = _data.BmrVairableCnt_Rare;
        BmrVairableCnt_Special = _data.BmrVairableCnt_Special;
        BmrVairableCnt_Legendary = _data.BmrVairableCnt_Legendary;
        BmrVairableCnt_Mythical = _data.BmrVairableCnt_Mythical;
        TotalPlayTime = _data.TotalPlayTime;

        // The element-by-element copy gives this object its own array, independent of the one in
        // _data.
        GetBmrIDs = new int[_data.GetBmrIDs.Length];
        for (int i = 0; i < GetBmrIDs.Length; i++)
            GetBmrIDs[i] = _data.GetBmrIDs[i];

        RewardProgress.Clear();
        for (int i = 0; i < _data.RewardProgress.Length; i++)
        {
            RewardProgress.Add(i, _data.RewardProgress[i]);
        }
    }

    /// <summary>
    /// Returns true when the ID is not yet recorded. Example: with GetBmrIDs {1}, IsGetNewBMR(1) is
    /// false and IsGetNewBMR(3) is true.
    /// </summary>
    public bool IsGetNewBMR(int _BmrID)
    {
        for (int i = 0; i < GetBmrIDs.Length; i++)
            if (GetBmrIDs[i] == _BmrID)
                return false;

        return true;
    }

    public void SetAddNewBMR(int _BmrID)
    {
        // Appends without a duplicate check and grows the array by one on each call; calling
        // IsGetNewBMR first keeps each ID listed once.
        Array.Resize(ref GetBmrIDs, GetBmrIDs.Length + 1);
        GetBmrIDs[GetBmrIDs.Length - 1] = _BmrID;
    }

}

[Serializable]
public class ScoreData
{
    public ObscuredInt Standard_MaxStage;
    public ObscuredInt ReturnShot_Score;
    public ObscuredInt OneShot_Score;
    public ObscuredLong TimeAttack_Score;
    public ObscuredInt BossArena_MaxStage;
    public ObscuredLong MonsterFest_Score;

    public ScoreData()
    {

    }

    public void ResetScoreData()
    {
        Standard_MaxStage = 0;
        ReturnShot_Score = 0;
        OneShot_Score = 0;
        TimeAttack_Score = 0;
        BossArena_MaxStage = 0;
        MonsterFest_Score = 0;
    }

    public void ParsePrefData(PrefData_Score _data)
    {
        Standard_MaxStage = _data.Standard_MaxStage;
        ReturnShot_Score = _data.ReturnShot_Score;
        OneShot_Score = _data.OneShot_Score;
        TimeAttack_Score = _data.TimeAttack_Score;
        BossArena_MaxStage = _data.BossArena_MaxStage;
        MonsterFest_Score = _data.MonsterFest_Score;
    }
}

[Serializable]
public class UserAccountData
{
    public string UserID;
    public string UserName;

    public ObscuredLong Gold;
    public ObscuredLong Parts;
    public ObscuredLong Diamond;

    public ObscuredLong RSoul1;
    public ObscuredLong RSoul2;
    public ObscuredLong RSoul3;

    public ObscuredInt InvenSize;

    public ObscuredInt AttendanceCount;
    public AttendanceTime LastAttendanceDay;


    public UserAccountData()
    {

    }

    public void ResetUserData()
    {
        UserID = "@NEW";
        UserName = "@NEW";
        Gold = 0;
        Parts = 0;
        Diamond = 0;
        RSoul1 = 0;
        RSoul2 = 0;
        RSoul3 = 0;
        InvenSize = GameSetting.Inventory_DefaultSize;
        AttendanceCount = 0;
        LastAttendanceDay = new AttendanceTime(DateTime.Now);
    }

    public void ParsePrefData(PrefData_Acc _data)
    {
        UserID = _data.UserID;
        UserName = _data.UserName;
        Gold = _data.Gold;
        Parts = _data.Parts;
        Diamond = _data.Diamond;
        RSoul1 = _data.RSoul1;
        RSoul2 = _data.RSoul2;
        RSoul3 = _data.RSoul3;

        InvenSize = _data.InvenSize;

        AttendanceCount = _data.AttendanceCount;
        // Only year, month and day are read from the save, so the attendance date is rebuilt from
        // those three parts alone.
        LastAttendanceDay = new AttendanceTime(_data.LastDay_Year, _data.LastDay_Month, _data.LastDay_Day);
    }
}

[Serializable]
public class UserBMRData
{
    [SerializeField]
    public BMR_RawData[] bmrs = new BMR_RawData[0];

    public UserBMRData()
    {

    }

    public int Count
    {
        get
        {
            return bmrs.Length;
        }
    }

    /// <summary>
    /// Replaces the whole array with fresh BMR_RawData objects, one per saved entry, so objects
    /// held from before the load are no longer in it.
    /// </summary>
    public void ParsePrefData(PrefData_AllBMR _data)
    {
        bmrs = new BMR_RawData[_data.List.Length];
        for (int i = 0; i < bmrs.Length; i++)
        {
            bmrs[i] = new BMR_RawData();
            bmrs[i].ParsePrefData(_data.List[i]);
        }
    }

    /// <summary>
    /// Returns the first entry with the given INumber, or null; GetFindFromINumber does the same.
    /// </summary>
    public BMR_RawData FindINumber(int _INum)
    {
        for (int i = 0; i < bmrs.Length; i++)
            if(bmrs[i].INumber == _INum)
                return bmrs[i];

        return null;
    }

    /// <summary>
    /// Always ends with exactly one entry, the starter from GetStartBMR.
    /// </summary>
    public void ResetBMRData()
    {
        bmrs = null;
        bmrs = new BMR_RawData[0];

        GetStartBMR();
    }

    void GetStartBMR()
    {
        BMR_RawData data = new BMR_RawData();
        data.INumber = 1; //첫번째 생성된 애
        data.ID = 1;
        data.isEquip = 1; //장비턴
        data.Grade = 1;
        data.Lv_Base = 1;
        data.Socket = 0;
        data.Lv_Speed = 1;
        data.Lv_Dur = 1;

        data.ID_Skill_1 = 0;
        data.ID_Skill_2 = 0;

        data.DmgTypes = new DMG_Type[2];
        data.DmgTypes[0] = DMG_Type.PHYSIC; //기본값 물리 흙 들어가는군
        data.DmgTypes[1] = DMG_Type.EARTH;

        data.GetSoul = 0;

        Add(data);
    }

    /// <summary>
    /// Keeps the INumber that _AddData already has; lookups and Remove rely on INumbers being
    /// unique.
    /// </summary>
    public void Add(BMR_RawData _AddData)
    {
        int length = bmrs.Length + 1;
        Array.Resize(ref bmrs, length);
        bmrs[length - 1] = _AddData;
    }

    public void Remove(BMR_RawData _RemoveData)
    {
        Remove(_RemoveData.INumber);
    }

    public void Remove(int _INumber)
    {
        //찾는다. 그리고 뒤에 애들로 검색 알아서 합친 후 사이즈 일괄 조정
        int del_idx = -1;

        // The loop has no break, so when INumbers repeat, the last match is the one removed.
        for (int i = 0; i < bmrs.Length; i++)
            if (bmrs[i].INumber == _INumber)
                del_idx = i;

        // An unknown INumber leaves the array unchanged.
        if (del_idx == -1)
            return;

        // Shifts entries by copying field values forward into the existing objects rather than
        // moving references, then drops the last object. Example: for [A(1), B(2), C(3)],
        // Remove(2) makes B take C's values and drops C from the array, so a reference held to B
        // now reads INumber 3.
        for (int i = del_idx; i < bmrs.Length-1; i++)
        {
            bmrs[i].SetCopy(bmrs[i + 1]);
        }
        Array.Resize(ref bmrs, bmrs.Length - 1);
    }

    void SetCopyData(BMR_RawData _Other)
    {
    }

    public BMR_RawData GetFindFromINumber(int _INumber)
    {
        for (int i = 0; i < bmrs.Length; i++)
            if (bmrs[i].INumber == _INumber)
                return bmrs[i];

        return null;
    }

    /// <summary>
    /// Renumbers slots 1..n-1 to their index plus one. Slot 0 keeps its INumber.
    /// </summary>
    public void TrimINumber()
    {
        //1번 BMR은 초기 BMR 부여
        for (int i = 1; i < bmrs.Length; i++)
            bmrs[i].INumber = i + 1;
    }


    //프로퍼티
    public BMR_RawData this[int _idx]
    {
        // An index at or past the end gives null; a negative index still throws
        // IndexOutOfRangeException.
        get
        {
            if (_idx >= bmrs.Length)
                return null;
            else
                return bmrs[_idx];
        }
    }
}

[Serializable]
public class BMR_RawData
{
    /// <summary>
    /// UserBMRData finds and removes entries by INumber, not by ID.
    /// </summary>
    public ObscuredInt INumber;
    public int isEquip;
    public ObscuredInt ID; //몇번 타입?
    public ObscuredInt Grade; //레어등급

    //그 해당하는 강화수치
    public ObscuredInt Lv_Base;
    public ObscuredInt Socket;
    public ObscuredInt Lv_Speed;
    public ObscuredInt Lv_Dur;

    public ObscuredInt GetSoul;

    public ObscuredInt ID_Skill_1;
    public ObscuredInt ID_Skill_2;

    public DMG_Type[] DmgTypes;

    public BMR_RawData()
    {

    }

    /// <summary>
    /// DmgTypes gets a new array copied element by element, so this entry does not share it with
    /// _data.
    /// </summary>
    public void ParsePrefData(PrefData_BMR _data)
    {
        INumber = _data.INumber;
        isEquip = _data.isEquip;
        ID = _data.ID;
        Grade = _data.Grade;
        Lv_Base = _data.Lv_Base;
        Socket = _data.Socket;
        Lv_Speed = _data.Lv_Speed;
        Lv_Dur = _data.Lv_Dur;
        GetSoul = _data.GetSoul;

        ID_Skill_1 = _data.ID_Skill_1;
        ID_Skill_2 = _data.ID_Skill_2;

        DmgTypes = new DMG_Type[_data.DmgTypes.Length];
        for (int i = 0; i < DmgTypes.Length; i++)
            DmgTypes[i] = _data.DmgTypes[i];
    }

    /// <summary>
    /// Copies every field including INumber, so after Remove's shift an entry carries its
    /// successor's INumber; DmgTypes is a fresh array, not shared with _Other.
    /// </summary>
    public void SetCopy(BMR_RawData _Other)
    {
        INumber = _Other.INumber;
        isEquip = _Other.isEquip;
        ID = _Other.ID;

        Grade = _Other.Grade;
        Lv_Base = _Other.Lv_Base;
        Socket = _Other.Socket;
        Lv_Speed = _Other.Lv_Speed;
        Lv_Dur = _Other.Lv_Dur;

        GetSoul = _Other.GetSoul;

        ID_Skill_1 = _Other.ID_Skill_1;
        ID_Skill_2 = _Other.ID_Skill_2;

        DmgTypes = new DMG_Type[_Other.DmgTypes.Length];
        for (int i = 0; i < DmgTypes.Length; i++)
            DmgTypes[i] = _Other.DmgTypes[i];
    }
}

[Serializable]
public class BMR_mData
{
    public int ID;
    public string Name;
    public string Prefab;
    public string Effect_Bmr;

    public EffectColor Effect_Hit;

    public Rarity Rarity;

    public DMG_Type[] DmgTypes;
    public float[] BaseDmg;
    public float BaseDuration;
    public int MinGrade;
    public int MaxGrade;
    public int Skill;
    public BMR_mData()
    {
    
    }
}


//기획서 참조
//2019.05.09(V1.10) 상점 데이터 관리
[Serializable]
public class UserShopData
{
    public ObscuredInt BonusWeaponSpd;
    public ObscuredInt BonusWeaponSize;
    public ObscuredInt BonusCriticalChance;
    public ObscuredInt BonusCriticalDamage;
    public ObscuredInt BonusDurationRegen;

    public ObscuredBool on_GetGold_2X;
    public ObscuredBool on_GetSoul_2X;
    public ObscuredBool on_Refined_2X;
    public ObscuredBool on_Diamond_2X;

    public DateTime Timer0_FreeDia;
    public DateTime Timer1_Duration;
    public DateTime Timer2_Gold;

    public UserShopData()
    {
    }

    /// <summary>
    /// New-player shop state: no bonuses, every doubling flag off, and all three timers at
    /// GameSetting.DefalutShopTime.
    /// </summary>
    public void ResetShopData()
    {
        BonusWeaponSpd = 0;
        BonusWeaponSize = 0;
        BonusCriticalChance = 0;
        BonusCriticalDamage = 0;
        BonusDurationRegen = 0;

        on_GetGold_2X = false;
        on_GetSoul_2X = false;
        on_Refined_2X = false;
        on_Diamond_2X = false;

        Timer0_FreeDia = GameSetting.DefalutShopTime;
        Timer1_Duration = GameSetting.DefalutShopTime;
        Timer2_Gold = GameSetting.DefalutShopTime;
    }

    public void ParsePrefData(PrefData_Shop _data)
    {
        BonusWeaponSpd = _data.BonusWeaponSpd;
        BonusWeaponSize = _data.BonusWeaponSize;
        BonusCriticalChance = _data.BonusCriticalChance;
        BonusCriticalDamage = _data.BonusCriticalDamage;
        BonusDurationRegen = _data.BonusDurationRegen;

        on_GetGold_2X = _data.on_GetGold_2X;
        on_GetSoul_2X = _data.on_GetSoul_2X;
        on_Refined_2X = _data.on_Refined_2X;
        on_Diamond_2X = _data.on_Diamond_2X;

        // A saved year below 1000 counts as unset and falls back to DefalutShopTime, so year 0
        // gives the default. Otherwise the six parts build the DateTime, which throws
        // ArgumentOutOfRangeException for a part out of range, such as month 13.
        if (_data.t0_year < 1000)
        {
            Timer0_FreeDia = GameSetting.DefalutShopTime;
        }
        else
        {
            Timer0_FreeDia = new DateTime(_data.t0_year, _data.t0_month, _data.t0_day,
               _data.t0_h, _data.t0_m, _data.t0_s);
        }

        // Same rule as for Timer0_FreeDia.
        if (_data.t1_year < 1000)
        {
            Timer1_Duration = GameSetting.DefalutShopTime;
        }
        else
        {
            Timer1_Duration = new DateTime(_data.t1_year, _data.t1_month, _data.t1_day,
               _data.t1_h, _data.t1_m, _data.t1_s);
        }

        // Same rule again, for Timer2_Gold.
        if (_data.t2_year < 1000)
        {
            Timer2_Gold = GameSetting.DefalutShopTime;
        }
        else
        {
            Timer2_Gold = new DateTime(_data.t2_year, _data.t2_month, _data.t2_day,
               _data.t2_h, _data.t2_m, _data.t2_s);
        }
    }
}
