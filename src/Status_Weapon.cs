/*
 * Builds weapon stats from raw data and DB master data. Duration comes from base duration, level
 * and grade, capped by a game setting; critical chance and damage come from shop bonuses. Per-type
 * damage is scaled by level, grade and rarity factors, then multiplied by a per-type amplifier
 * into TotalDamageData, which the indexer, the sum and the text getters read. InitStatus must run
 * before the duration or critical properties are used, since it creates their arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Status_Weapon
{
    private static DmgDicComparer Comparer = new DmgDicComparer();

    private Dictionary<DMG_Type, float> BaseDamageData = new Dictionary<DMG_Type, float>(Comparer);
    private Dictionary<DMG_Type, float> Damage_01 = new Dictionary<DMG_Type, float>(Comparer);
    private Dictionary<DMG_Type, float> Amplify_02 = new Dictionary<DMG_Type, float>(Comparer);
    private Dictionary<DMG_Type, float> TotalDamageData = new Dictionary<DMG_Type, float>(Comparer);

    /// <summary>
    /// A flat amount added after the stage-one scaling.
    /// </summary>
    private float Factor_BaseDmg = 5f;


    /// <summary>
    /// Index 0 is the current duration, index 1 the maximum.
    /// </summary>
    private float[] duration;
    public float Duration_Max { get { return duration[1]; } }
    public float Duration_Current { get { return duration[0]; } set { duration[0] = value; } }

    /// <summary>
    /// Index 0 is the chance, index 1 the damage multiplier.
    /// </summary>
    private float[] critical;
    public float Critical_Per { get { return critical[0]; } }
    public float Critical_Dmg { get { return critical[1]; } }

    public float this[DMG_Type _DamageType]
    {
        get
        {
            // Damage types this weapon lacks read as 0.
            if (TotalDamageData.ContainsKey(_DamageType))
                return TotalDamageData[_DamageType];
            else
                return 0;
        }
    }

    private StringBuilder sb = new StringBuilder(256);

    public float GetAllTotalDamageValue()
    {
        float sum = 0;
        foreach (var item in TotalDamageData)
        {
            sum += item.Value;
        }
        return sum;
    }

    public void InitStatus(BMR_RawData _rawData)
    {
        BMR_mData mData = DB.GetBMRmData(_rawData);

        duration = new float[2];
        // For example, base 10, level 20 and grade 3 give 10 + 2 + 3 = 15, then the cap applies.
        duration[1] = Mathf.Min(mData.BaseDuration + ((int)_rawData.Lv_Base * 0.1f) + (int)_rawData.Grade, GameSetting.Max_WeaponDuration);
        duration[0] = duration[1];

        critical = new float[2];
        // Chance is 0.5 per bonus point, and damage starts at 2 plus 0.05 per point: 10 points
        // give 5 and 2.5.
        critical[0] = (int)DataManager.User_ShopData.BonusCriticalChance * 0.5f;
        critical[1] = 2f + ((int)DataManager.User_ShopData.BonusCriticalDamage * 0.05f);

        BaseDamageData.Clear();
        for (int i = 0; i < _rawData.DmgTypes.Length; i++)
        {
            // DmgTypes and BaseDmg are paired by index; a repeated type makes Add throw.
            BaseDamageData.Add(_rawData.DmgTypes[i], mData.BaseDmg[i]);
        }

        Calculation_01(_rawData, mData);
        Calculation_02(_rawData, mData);
        Calculation_Total(_rawData, mData);
    }


    /// <summary>
    /// 단계1. 레어도+레벨+별+기본데이터를 이용한다
    /// </summary>
    private void Calculation_01(BMR_RawData _rawData, BMR_mData _mData)
    {
        float level = (int)_rawData.Lv_Base;
        float star = (int)_rawData.Grade;
        float rarity = (byte)_mData.Rarity;

        // Level 10 gives 1 + 2 + 0.1 * 0.1 = 3.01.
        float F1_level = 1f + (level * 0.2f) + (level * 0.01f * (level * 0.01f));
        // Grade 3 gives 1 + 9 * 0.12 = 2.08; rarity 2 gives 1 + 4 * 0.25 = 2.
        float F2_star = 1f + (star * star * 0.12f);
        float F3_rarity = 1f + (rarity * rarity * 0.25f);

        Damage_01.Clear();
        for (int i = 0; i < _rawData.DmgTypes.Length; i++)
        {
            DMG_Type currentType = _rawData.DmgTypes[i];
            Damage_01.Add(currentType, 0f);
            // For example, base 10 with the factors above gives 10 * 3.01 * 2.08 * 2 + 5 =
            // 130.216.
            Damage_01[currentType] = (BaseDamageData[currentType] * F1_level) * F2_star * F3_rarity + Factor_BaseDmg;
        }
    }

    private void Calculation_02(BMR_RawData _rawData,BMR_mData _mData)
    {
        Amplify_02.Clear();
        // Each of the type values 0 to 5 gets an amplifier of 1, so the totals equal stage one.
        for (int i = 0; i < 6; i++)
        {
            DMG_Type currentType = (DMG_Type)(byte)i;
            Amplify_02.Add(currentType, 1);
        }
    }

    private void Calculation_Total(BMR_RawData _rawData, BMR_mData _mData)
    {
        TotalDamageData.Clear();

        for (int i = 0; i < _rawData.DmgTypes.Length; i++)
        {
            DMG_Type currentType = _rawData.DmgTypes[i];
            // A type outside 0 to 5 has no amplifier entry, and the lookup throws.
            TotalDamageData.Add(currentType, Damage_01[currentType] * Amplify_02[currentType]);
        }
    }

    public string Get_DamageValueText_TotalOne()
    {
        float totalValue = GetAllTotalDamageValue();
        return DefString.ToDamageString(totalValue);
    }

    public string Get_DamageValueText_SingleAll()
    {
        // The shared builder is cleared and reused; the result holds one coloured line per damage
        // type.
        WBUtil.ClearBuilder(sb);

        foreach (var item in TotalDamageData)
        {
            sb.AppendLine(DefString.DamageToColorText(item.Value, item.Key));
        }
        return sb.ToString();
    }


}
