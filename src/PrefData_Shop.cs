/*
 * Serializable shop state: bonus upgrade levels, four boost flags and three timers. SerializeData
 * casts each value from UserShopData, and breaks every timer into six integers from year to second
 * so it can be stored without a DateTime.
 */
using System;

[Serializable]
public class PrefData_Shop
{
    public int BonusWeaponSpd;              //        무기스피드 강화 수치
    public int BonusWeaponSize;            //        무기크기 강화 수치
    public int BonusCriticalChance;       //        치명타 확률 강화 수치
    public int BonusCriticalDamage;      //        치명타 데미지 강화 수치
    public int BonusDurationRegen;      //        지속시간 재생 강화 수치

    public bool on_GetGold_2X;      //        골드 획득량 증가
    public bool on_GetSoul_2X;      //         획득 가능 재료 수 증가
    public bool on_Refined_2X;      //        재료 정제 증가 확률
    public bool on_Diamond_2X;      //        다이아 보상 증가 확률

    /// <summary>
    /// The t0 fields hold Timer0_FreeDia, t1 Timer1_Duration and t2 Timer2_Gold, each split into
    /// year, month, day, hour, minute and second.
    /// </summary>
    public int t0_year;
    public int t0_month;
    public int t0_day;
    public int t0_h;
    public int t0_m;
    public int t0_s;
    public int t1_year;
    public int t1_month;
    public int t1_day;
    public int t1_h;
    public int t1_m;
    public int t1_s;
    public int t2_year;
    public int t2_month;
    public int t2_day;
    public int t2_h;
    public int t2_m;
    public int t2_s;

    //=== Constructor ===
    public PrefData_Shop()
    {

    }

    //=== Data Serialize ===
    public void SerializeData(UserShopData _data)
    {
        // Bonus levels are cast to int from the source values.
        this.BonusWeaponSpd = (int)_data.BonusWeaponSpd;
        this.BonusWeaponSize = (int)_data.BonusWeaponSize;
        this.BonusCriticalChance = (int)_data.BonusCriticalChance;
        this.BonusCriticalDamage = (int)_data.BonusCriticalDamage;
        this.BonusDurationRegen = (int)_data.BonusDurationRegen;

        // Each boost flag is cast to bool from its source field.
        this.on_GetGold_2X = (bool)_data.on_GetGold_2X;
        this.on_GetSoul_2X = (bool)_data.on_GetSoul_2X;
        this.on_Refined_2X = (bool)_data.on_Refined_2X;
        this.on_Diamond_2X = (bool)_data.on_Diamond_2X;

        // Sub-second parts of the timers are not stored.
        this.t0_year = _data.Timer0_FreeDia.Year;
        this.t0_month = _data.Timer0_FreeDia.Month;
        this.t0_day = _data.Timer0_FreeDia.Day;
        this.t0_h = _data.Timer0_FreeDia.Hour;
        this.t0_m = _data.Timer0_FreeDia.Minute;
        this.t0_s = _data.Timer0_FreeDia.Second;
        this.t1_year = _data.Timer1_Duration.Year;
        this.t1_month = _data.Timer1_Duration.Month;
        this.t1_day = _data.Timer1_Duration.Day;
        this.t1_h = _data.Timer1_Duration.Hour;
        this.t1_m = _data.Timer1_Duration.Minute;
        this.t1_s = _data.Timer1_Duration.Second;
        this.t2_year = _data.Timer2_Gold.Year;
        this.t2_month = _data.Timer2_Gold.Month;
        this.t2_day = _data.Timer2_Gold.Day;
        this.t2_h = _data.Timer2_Gold.Hour;
        this.t2_m = _data.Timer2_Gold.Minute;
        this.t2_s = _data.Timer2_Gold.Second;
    }
}
