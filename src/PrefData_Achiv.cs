/*
 * Serializable achievement record with two ways to fill it. SerializeData copies each counter from
 * AchievementData with an int cast and rebuilds both arrays. SetNewData gives a fresh profile its
 * starting values. Either must run before the arrays are read, because the constructor leaves them
 * null.
 */
using System;

[Serializable]
public class PrefData_Achiv
{
    public int MaxKill_Normal;
    public int MaxKill_Boss;
    public int ReturnShotScore;
    public int StageClearCount;
    public int BuyCount;
    public int RefinedCount;
    public int UpgradeCount;
    public int MaxUpgradeLv;
    public int BmrVairableCnt_Common;
    public int BmrVairableCnt_Uncommon;
    public int BmrVairableCnt_Rare;
    public int BmrVairableCnt_Special;
    public int BmrVairableCnt_Legendary;
    public int BmrVairableCnt_Mythical;
    public int TotalPlayTime;

    public int[] GetBmrIDs;

    public int[] RewardProgress;

    //=== Constructor ===
    public PrefData_Achiv()
    {

    }

    //=== Data Serialize ===
    public void SerializeData(AchievementData _data)
    {
        this.MaxKill_Normal = (int)_data.MaxKill_Normal;
        this.MaxKill_Boss = (int)_data.MaxKill_Boss;
        this.ReturnShotScore = (int)_data.ReturnShotScore;
        this.StageClearCount = (int)_data.StageClearCount;
        this.BuyCount = (int)_data.BuyCount;
        this.RefinedCount = (int)_data.RefinedCount;
        this.UpgradeCount = (int)_data.UpgradeCount;
        this.MaxUpgradeLv = (int)_data.MaxUpgradeLv;
        this.BmrVairableCnt_Common = (int)_data.BmrVairableCnt_Common;
        this.BmrVairableCnt_Uncommon = (int)_data.BmrVairableCnt_Uncommon;
        this.BmrVairableCnt_Rare = (int)_data.BmrVairableCnt_Rare;
        this.BmrVairableCnt_Special = (int)_data.BmrVairableCnt_Special;
        this.BmrVairableCnt_Legendary = (int)_data.BmrVairableCnt_Legendary;
        this.BmrVairableCnt_Mythical = (int)_data.BmrVairableCnt_Mythical;
        this.TotalPlayTime = (int)_data.TotalPlayTime;

        // GetBmrIDs is sized to the source array, so every owned id is copied one by one into a
        // new array.
        this.GetBmrIDs = new int[_data.GetBmrIDs.Length];
        for (int i = 0; i < this.GetBmrIDs.Length; i++)
        {
            this.GetBmrIDs[i] = _data.GetBmrIDs[i];
        }
        // RewardProgress is sized by GameSetting.ArchivementID_MAX rather than by the source, and
        // indexes the source up to that count. The source must hold at least that many entries.
        this.RewardProgress = new int[GameSetting.ArchivementID_MAX];
        for (int i = 0; i < this.RewardProgress.Length; i++)
        {
            this.RewardProgress[i] = (int)_data.RewardProgress[i];
        }
    }

    public void SetNewData()
    {
        this.MaxKill_Normal = 0;
        this.MaxKill_Boss = 0;
        this.ReturnShotScore = 0;
        this.StageClearCount = 0;
        this.BuyCount = 0;
        this.RefinedCount = 0;
        this.UpgradeCount = 0;
        this.MaxUpgradeLv = 0;
        // A new profile starts with one common item counted and GetBmrIDs holding the single id 1.
        // Every RewardProgress entry is zero by array default.
        this.BmrVairableCnt_Common = 1;
        this.BmrVairableCnt_Uncommon = 0;
        this.BmrVairableCnt_Rare = 0;
        this.BmrVairableCnt_Special = 0;
        this.BmrVairableCnt_Legendary = 0;
        this.BmrVairableCnt_Mythical = 0;
        this.TotalPlayTime = 0;
        this.GetBmrIDs = new int[1];
        this.GetBmrIDs[0] = 1;
        this.RewardProgress = new int[GameSetting.ArchivementID_MAX];
    }
}
