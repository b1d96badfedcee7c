/*
 * Holds the state of three skill slots, filled by InitStatus from the DB data for its three ID
 * arguments after a full reset; each slot then gets either damage data or a damage-type buff. An
 * ID of 0 marks an empty slot, and every loop skips it. ActiveHitSkill rolls each Hit slot's proc
 * chance and dispatches by skill type to SkillManager. DmgBuff keeps a multiplier per damage type,
 * read through GetBuffValue with a default of 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Status_Skill
{
    private static DmgDicComparer Comparer = new DmgDicComparer();

    private const string TestFormat = "{0} [{1}] : {2}/{3}";
    /// <summary>
    /// These arrays run in parallel, each indexed by slot 0 to 2.
    /// </summary>
    public SkillData[] Skills = new SkillData[3];
    public ObscuredInt[] IDs = new ObscuredInt[3];
    public ObscuredInt[] Levels = new ObscuredInt[3];
    public string[] Names = new string[3];
    public ActiveType[] ActiveTypes = new ActiveType[3];
    public SkillType[] SkillTypes = new SkillType[3];

    public ObscuredFloat[] Procs = new ObscuredFloat[3];
    public ObscuredFloat[] Times = new ObscuredFloat[3];
    public DamageData[] DMG = new DamageData[]
    {
        new DamageData(true), new DamageData(true), new DamageData(true)
    };
    /// <summary>
    /// Only buffed damage types have a key here.
    /// </summary>
    public Dictionary<DMG_Type, ObscuredFloat> DmgBuff = new Dictionary<DMG_Type, ObscuredFloat>(Comparer);    
    public string[] CastPrefabs = new string[3];

    /// <summary>
    /// Slots are judged by ID alone.
    /// </summary>
    public bool HasSkill { get { return ((int)IDs[0] != 0 || (int)IDs[1] != 0 || (int)IDs[2] != 0); } }

    public bool HasHitActive { get { return (ActiveTypes[0] == ActiveType.Hit || ActiveTypes[1] == ActiveType.Hit || ActiveTypes[2] == ActiveType.Hit); } }

    public bool HasPassiveActive { get { return (ActiveTypes[0] == ActiveType.Passive || ActiveTypes[1] == ActiveType.Passive || ActiveTypes[2] == ActiveType.Passive); } }

    public void InitStatus(int _ID1, int _ID2, int _IDU, bool _GenPreSkill = false)
    {
        // Resetting first leaves slots with ID 0 at the cleared defaults.
        ResetStatus();
        IDs[0] = _ID1;
        IDs[1] = _ID2;
        IDs[2] = _IDU;

        if (_ID1 != 0)
            Skills[0] = DB.GetSkillData(_ID1);
        if (_ID2 != 0)
            Skills[1] = DB.GetSkillData(_ID2);
        if (_IDU != 0)
            Skills[2] = DB.GetSkillData(_IDU);

        for (int i = 0; i < 3; i++)
        {
            if ((int)IDs[i] == 0)
                continue;

            // The stored ID is overwritten with the ID from the loaded skill data.
            IDs[i] = Skills[i].ID;
            Levels[i] = Skills[i].Lv;
            Names[i] = Skills[i].Name;
            ActiveTypes[i] = Skills[i].ActiveType;
            SkillTypes[i] = Skills[i].SkillType;
            Procs[i] = Skills[i].Proc;
            Times[i] = Skills[i].Time;

            // Only Hit skills keep a cast prefab; with _GenPreSkill, the pool for slot i is
            // generated up front.
            if (Skills[i].ActiveType == ActiveType.Hit)
            {
                CastPrefabs[i] = Skills[i].Prefab;
                if (_GenPreSkill)
                {
                    SkillManager.Instance.PreSkillPoolGeneration(Skills[i], i);
                }
            }
        }

        // DamageInit reads the Skills and SkillTypes filled above, so it must run after the loop.
        DamageInit();
    }

    private void DamageInit()
    {
        for (int i = 0; i < 3; i++)
        {
            if ((int)IDs[i] == 0)
                continue;

            var skillType = SkillTypes[i];
            // Critical values are copied from the equipment, and the skill's single damage type
            // gets the sum of all BMR damage entries times the skill Value; for example, fire 100
            // and earth 50 with Value 0.5 give 75.
            if (skillType == SkillType.CastSkill || skillType == SkillType.AddExtraDamage)
            {
                DMG[i].Per_Cri = BMR.Instance.Status_Equiped.Critical_Per;
                DMG[i].Dmg_Cri = BMR.Instance.Status_Equiped.Critical_Dmg;
                DMG[i].DmgInfo.Clear();
                DMG[i].DmgInfo.Add(Skills[i].DmgType, 0);
                foreach (var item in BMR.Instance.DMG_Data.DmgInfo)
                {
                    DMG[i].DmgInfo[Skills[i].DmgType] = DMG[i].DmgInfo[Skills[i].DmgType] + (item.Value * Skills[i].Value);
                }

            }
            else if (skillType == SkillType.BuffDmgUp)
            {
                // Two slots that give a buff for the same damage type multiply.
                DmgBuff[Skills[i].DmgType] = GetBuffValue(Skills[i].DmgType) * Skills[i].Value;
            }
        }
    }

    public void ResetStatus()
    {
        foreach (var item in DMG)
        {
            // Each DamageData is reset in place, not replaced.
            item.ResetData();
        }

        for (int i = 0; i < 3; i++)
        {
            Skills[i] = null;
            IDs[i] = 0;
            Levels[i] = 0;
            Names[i] = string.Empty;
            ActiveTypes[i] = ActiveType.NONE;
            SkillTypes[i] = SkillType.NONE;
            CastPrefabs[i] = string.Empty;
            Procs[i] = 0;
            Times[i] = 0;
        }
        DmgBuff.Clear();
    }

    public void ActiveHitSkill()
    {
        for (int i = 0; i < 3; i++)
        {
            if ((int)IDs[i] == 0)
                continue;

            if (ActiveTypes[i] != ActiveType.Hit)
                continue;

            // The dice falls between 0 and 100 and the skill fires when its Proc is at least the
            // roll, so Proc reads as a percentage: 30 fires about 30% of hits, and 100 fires on
            // every hit.
            float Dice = UnityEngine.Random.Range(0f, 100f);
            if (Procs[i] < Dice)
                continue;

            // Other skill types are ignored here.
            switch (SkillTypes[i])
            {
                case SkillType.CastSkill:
                    SkillManager.SkillCastOn(i, CastPrefabs[i]);
                    break;
                case SkillType.AddExtraDamage:
                    SkillManager.AddExtraDamage(i);
                    break;
                case SkillType.BuffDmgUp:
                    SkillManager.AddExtraBuff(i, Times[i]);
                    break;
            }
        }
    }

    public float GetBuffValue(DMG_Type _T)
    {
        // A type without a buff yields a multiplier of 1, so the result can always be multiplied
        // in.
        if (DmgBuff.ContainsKey(_T) == false)
            return 1;
        
        return DmgBuff[_T];
    }

}
