/*
 * Holds one hit's damage as a per-type table, plus a miss flag and two crit values. SetSkillDmg,
 * InitData and ResetData rebuild the table, while OverlapDamageData replaces one entry and
 * AddDamageData adds to one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
[Serializable]
public class DamageData
{
    public Dictionary<DMG_Type, ObscuredFloat> DmgInfo = new Dictionary<DMG_Type, ObscuredFloat>(new DmgDicComparer());

    public bool isMiss;
    public ObscuredFloat Per_Cri;
    public ObscuredFloat Dmg_Cri;

    public DamageData(bool notmiss = true)
    {
        // notmiss is inverted, so new DamageData() is a hit and new DamageData(false) is a miss.
        isMiss = !notmiss;
        Per_Cri = 0.0f;
        Dmg_Cri = 1.0f;
    }

    public void SetMissData(bool MissOrZero)
    {
        // Entries are added without clearing first, so DmgInfo must not already hold these keys or
        // Add throws.
        if(MissOrZero)//미스임 근데 이건 플레이어에겐 필요가 없음
        {
            isMiss = true;
            Per_Cri = 0;
            Dmg_Cri = 0;
            DmgInfo.Add(DMG_Type.PHYSIC, 0);
        }
        else//몬스터의 일격
        {
            isMiss = false;
            Per_Cri = 0;
            Dmg_Cri = 0;

            // Adds a zero entry for each enum value from 0 through 5, six entries in all.
            for (int i = 0; i <= 5; i++)
                DmgInfo.Add((DMG_Type)i, 0);
        }
    }

    public void SetSkillDmg(DMG_Type _Type, float _Damage)
    {
        isMiss = false;
        DmgInfo.Clear();

        DmgInfo.Add(_Type, _Damage);
        Per_Cri = BMR.Instance.Status_Equiped.Critical_Per;
        Dmg_Cri = BMR.Instance.Status_Equiped.Critical_Dmg;
    }

    public void InitData(Status_Weapon _data)
    {
        isMiss = false;
        Per_Cri = _data.Critical_Per;
        Dmg_Cri = _data.Critical_Dmg;

        DmgInfo.Clear();
        // Adds one entry per type in the equipped list, each valued by the weapon's indexer; a
        // repeated type in that list would make Add throw.
        for (int i = 0; i < BMR.Instance.bmr_Data.DmgTypes.Length; i++)
        {
            DMG_Type type = BMR.Instance.bmr_Data.DmgTypes[i];

            DmgInfo.Add(type, (float)_data[type]);
        }
    }

    public void ResetData()
    {
        isMiss = false;
        Per_Cri = 0.0f;
        Dmg_Cri = 1.0f;
        DmgInfo.Clear();
    }

    public void OverlapDamageData(DMG_Type _T, float _DMG)
    {
        if (DmgInfo.ContainsKey(_T))
            DmgInfo[_T] = _DMG;
        else
            DmgInfo.Add(_T, _DMG);
    }

    /// <summary>
    /// Example: with PHYSIC at 10, AddDamageData(PHYSIC, 5) gives 15, while
    /// OverlapDamageData(PHYSIC, 5) gives 5.
    /// </summary>
    public void AddDamageData(DMG_Type _T, float _DMG)
    {
        if (DmgInfo.ContainsKey(_T))
            DmgInfo[_T] = DmgInfo[_T] + _DMG;
        else
            DmgInfo.Add(_T, _DMG);
    }
}
