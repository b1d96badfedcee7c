/*
 * Defines one monster's stat record, with a lookup into DB.DB_MonsterData by ID and a factory that
 * turns a record into a HERO variant.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
[Serializable]
public class MonsterData
{
    public int ID;
    public int Lv;
    public string Name;
    public string Prefab;

    public float Hp;
    public float Hp_Per;
    public float Def;
    public float Def_Per;

    public DMG_Type RegT;
    public float RegV;
    public float RegV_Per;

    public MonsterType MobType;
    public MonsterSkill Skill1;
    public MonsterSkill Skill2;

    public float AddGold;
    public float MoveSpd;
    public int Score;

    public MonsterData()
    {

    }
    /// <summary>
    /// Linear scan that returns the first record with a matching ID, or null; the returned object
    /// is the list entry itself, so edits to it change the shared table.
    /// </summary>
    public static MonsterData GetData(int _ID)
    {
        MonsterData result = null;
        for (int i = 0; i < DB.DB_MonsterData.Count; i++)
            if (DB.DB_MonsterData[i].ID == _ID)
                return DB.DB_MonsterData[i];
        return result;
    }

    /// <summary>
    /// 몬스터의 값을 몇몇만 변경하여 히어로를 생성한다
    /// </summary>
    public static MonsterData CreateHero(MonsterData _Other)
    {
        // Builds a new object, so the source record stays unchanged; only MobType (forced to HERO)
        // and Score (times 10, e.g. 25 becomes 250) differ from the source.
        MonsterData Hero = new MonsterData()
        {
            ID = _Other.ID,
            Lv = _Other.Lv,
            Name = _Other.Name,
            Prefab = _Other.Prefab,

            Hp = _Other.Hp,
            Hp_Per = _Other.Hp_Per,
            Def = _Other.Def,
            Def_Per = _Other.Def_Per,

            RegT = _Other.RegT,
            RegV = _Other.RegV,
            RegV_Per = _Other.RegV_Per,

            MobType = MonsterType.HERO,
            Skill1 = _Other.Skill1,
            Skill2 = _Other.Skill2,

            AddGold = _Other.AddGold,
            MoveSpd = _Other.MoveSpd,
            Score = _Other.Score * 10
        };
        
        return Hero;
    }
}
