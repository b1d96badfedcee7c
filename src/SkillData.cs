/// <summary>
/// One row of DB_Skill.
/// </summary>
public class SkillData
{
    public int ID;
    public int CID;
    public int Lv;
    public string Name;
    public SkillType SkillType;
    public ActiveType ActiveType;
    public string Prefab;
    public float Proc;
    public float Time;
    public float Value;
    public DMG_Type DmgType;
    public SkillCondition Condition;
    public int Rarity;
    public bool Unique;
    public bool UseAble;
    public int CreateCount;
}
