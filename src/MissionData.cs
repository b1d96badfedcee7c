/// <summary>
/// One tier of a mission in DB_Achievement.
/// </summary>
public class MissionData
{
    public int ID;
    public string InfoTxt;
    public int Lv;
    public int ReqValue;
    public int PreValue;
    public RewardType RewardT;
    public int RewardV;
}
