/*
 * Records the player's achievement counters in DataManager.User_Achievement and score records in
 * User_ScoreInfo. It reports new bests and milestones to CloudManager's leaderboards and
 * achievements. Each counter is capped at 999999999, either with Mathf.Min on the sum or by
 * clamping after an increment. Shop purchase, upgrade and disassemble counts save the achievement
 * data at once. Play time, kills, clears, max level and new BMR do not call SaveUserData
 * themselves. Access goes through a single instance set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class StatisticsManager : MonoBehaviour
{
    #region Instance

    private static StatisticsManager instance;

    public static StatisticsManager Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    #endregion Instance
    public UI_Panel_Reward Pnl_Reward;

    /// <summary>
    /// 누적 플레이 시간 추가 (GamePlayScene이 끝나는 곳마다 호출해줘야 정상)
    /// 몬스터 필드에 플레이어가 있는 시간
    /// </summary>
    public void AddTotalPlayTime(float _time)
    {
        // The cast drops the fraction, so 12.9 seconds adds 12.
        int time = (int)_time;
        DataManager.User_Achievement.TotalPlayTime
            = Mathf.Min(999999999, DataManager.User_Achievement.TotalPlayTime + time);
    }

    /// <summary>
    /// 몬스터 타입 별 처치 정보 (공격으로 처치한 몬스터 수량 추가 및 누적 정보와 비교 = 갱신)
    /// </summary>
    public void KillMonsterCountUp(MonsterType _type, int _count)
    {
        // Zero or negative counts are ignored, so the kill totals never go down here.
        if (_count <= 0)
            return;

        switch (_type)
        {
            // A boss kill counts toward both the boss total and the normal total; 3 bosses add 3
            // to each.
            case MonsterType.BOSS:
                DataManager.User_Achievement.MaxKill_Boss
                    = Mathf.Min(999999999, DataManager.User_Achievement.MaxKill_Boss + _count);

                DataManager.User_Achievement.MaxKill_Normal
                    = Mathf.Min(999999999, DataManager.User_Achievement.MaxKill_Normal + _count);

                break;
            default:
                DataManager.User_Achievement.MaxKill_Normal
                    = Mathf.Min(999999999, DataManager.User_Achievement.MaxKill_Normal + _count);

                break;
        }
    }

    public void AddCount_BuyShopItem()
    {
        // Incrementing before clamping keeps the count at 999999999 once it gets there.
        DataManager.User_Achievement.BuyCount++;

        if (DataManager.User_Achievement.BuyCount > 999999999)
            DataManager.User_Achievement.BuyCount = 999999999;

        DataManager.Instance.SaveUserData(SaveDataType.ArchivementData);
    }

    public void AddCount_Upgrade()
    {
        DataManager.User_Achievement.UpgradeCount++;

        if (DataManager.User_Achievement.UpgradeCount > 999999999)
            DataManager.User_Achievement.UpgradeCount = 999999999;

        DataManager.Instance.SaveUserData(SaveDataType.ArchivementData);
    }

    #region Maximum

    /// <summary>
    /// 도달한 최대 강화수치 갱신 (구글 리더보드에 전달)
    /// </summary>
    public void MaxLevelUpdate(int _Lv)
    {
        // Only a strictly higher level is stored and posted; the leaderboard gets the level minus
        // one, so reaching 5 posts 4.
        if (DataManager.User_Achievement.MaxUpgradeLv < _Lv)
        {
            DataManager.User_Achievement.MaxUpgradeLv = _Lv;
            CloudManager.Instance.SetLeaderBoardScore("LEADERBOARD_ID_MAX_UPGRADE_LEVEL", _Lv - 1);
        }
    }

    public void AddCount_Disassemble()
    {
        DataManager.User_Achievement.RefinedCount++;

        if (DataManager.User_Achievement.RefinedCount > 999999999)
            DataManager.User_Achievement.RefinedCount = 999999999;

        DataManager.Instance.SaveUserData(SaveDataType.ArchivementData);
    }

    #endregion Maximum


    #region StageClear


    /// <summary>
    /// 클리어 이벤트
    /// </summary>
    /// <param name="_StageID"> Standard = 스테이지id, ReturnShot,TimeAttack = 도달 스테이지 (클리어한 마지막 번호) </param>
    public void ClearGame(G_GameMode _Mode, int _StageID, G_ResultType _Result, float _PlayTime = -1)
    {
        // Failed games change nothing; any other result counts as a clear.
        if (_Result == G_ResultType.Fail)
            return;

        switch (_Mode)
        {
            case G_GameMode.STANDARD:
                DataManager.User_Achievement.StageClearCount++;
                if (DataManager.User_Achievement.StageClearCount > 999999999)
                    DataManager.User_Achievement.StageClearCount = 999999999;

                Clear_Standard(_StageID);
                break;

            // ReturnShot takes _StageID as the last stage reached. It keeps the value only when it
            // beats the stored score, writing it to both the score record and the achievement data
            // before posting it.
            case G_GameMode.RETURNSHOT:
                DataManager.User_Achievement.StageClearCount++;
                if (DataManager.User_Achievement.StageClearCount > 999999999)
                    DataManager.User_Achievement.StageClearCount = 999999999;

                if (DataManager.User_ScoreInfo.ReturnShot_Score < _StageID)
                {
                    DataManager.User_ScoreInfo.ReturnShot_Score = _StageID;
                    DataManager.User_Achievement.ReturnShotScore = _StageID;
                    CloudManager.Instance.SetLeaderBoardScore("LEADERBOARD_ID_RETURNSHOT_SCORE", _StageID);
                }
                break;

            // Any other mode records nothing and does not add to the clear count.
            default:
                break;
        }
    }

    /// <summary>
    /// 스탠다드 게임 클리어 이벤트
    /// </summary>
    private void Clear_Standard(int stageNum)
    {
        // The leaderboard is only updated for a new best stage.
        if (DataManager.User_ScoreInfo.Standard_MaxStage < stageNum)
        {
            DataManager.User_ScoreInfo.Standard_MaxStage = stageNum;
            CloudManager.Instance.SetLeaderBoardScore("LEADERBOARD_ID_STANDARD_MAX_STAGE", stageNum);
        }

        // Achievements fire only on these exact stage numbers, whether or not the stage is a new
        // best. Clearing stage 100 again calls the same unlock again, and stage 150 unlocks
        // nothing.
        switch (stageNum)
        {
            case 100:
                CloudManager.Instance.SetUnlockAchievement("ACHIEVEMENT_ID_STAGE_100");
                break;

            case 200:
                CloudManager.Instance.SetUnlockAchievement("ACHIEVEMENT_ID_STAGE_200");
                break;

            case 500:
                CloudManager.Instance.SetUnlockAchievement("ACHIEVEMENT_ID_STAGE_500");
                break;

            case 1000:
                CloudManager.Instance.SetUnlockAchievement("ACHIEVEMENT_ID_STAGE_1000");
                break;

            case 5000:
                CloudManager.Instance.SetUnlockAchievement("ACHIEVEMENT_ID_STAGE_5000");
                break;
        }
    }

    /// <summary>
    /// 타임어택 게임 클리어 이벤트 (사용 안함)
    /// </summary>
    private void Clear_TimeAttack(float playTime)
    {

    }

    //신규 성장재료 획득 /BMR획득
    public void GetNewBMR(int _ID)
    {
        // The ID goes to SetAddNewBMR on every call, then the counter for its hundreds band is
        // raised: 0–99 Common, 100–199 Uncommon, on up to 500 and above for Mythical. For example,
        // ID 250 counts as Rare, and a negative ID lands in Common.
        DataManager.User_Achievement.SetAddNewBMR(_ID);

        if (_ID < 100)
        {
            DataManager.User_Achievement.BmrVairableCnt_Common++;
            if (DataManager.User_Achievement.BmrVairableCnt_Common > 999999999)
                DataManager.User_Achievement.BmrVairableCnt_Common = 999999999;
        }
        else if (_ID < 200)
        {
            DataManager.User_Achievement.BmrVairableCnt_Uncommon++;
            if (DataManager.User_Achievement.BmrVairableCnt_Uncommon > 999999999)
                DataManager.User_Achievement.BmrVairableCnt_Uncommon = 999999999;
        }
        else if (_ID < 300)
        {
            DataManager.User_Achievement.BmrVairableCnt_Rare++;
            if (DataManager.User_Achievement.BmrVairableCnt_Rare > 999999999)
                DataManager.User_Achievement.BmrVairableCnt_Rare = 999999999;
        }
        else if (_ID < 400)
        {
            DataManager.User_Achievement.BmrVairableCnt_Special++;
            if (DataManager.User_Achievement.BmrVairableCnt_Special > 999999999)
                DataManager.User_Achievement.BmrVairableCnt_Special = 999999999;
        }
        else if (_ID < 500)
        {
            DataManager.User_Achievement.BmrVairableCnt_Legendary++;
            if (DataManager.User_Achievement.BmrVairableCnt_Legendary > 999999999)
                DataManager.User_Achievement.BmrVairableCnt_Legendary = 999999999;
        }
        else if (_ID >= 500)
        {
            DataManager.User_Achievement.BmrVairableCnt_Mythical++;
            if (DataManager.User_Achievement.BmrVairableCnt_Mythical > 999999999)
                DataManager.User_Achievement.BmrVairableCnt_Mythical = 999999999;
        }
    }

    #endregion StageClear
}
