/*
 * Runs one play session: mode, stage, timers, earned currency, kill counts and score. These are
 * exposed through static properties that read the instance set in Awake, so they need a live
 * GameManager. Game_Start or Game_Retry compute stage factors, reset rewards and call Mode_Start.
 * Mode_Start kills earlier tagged coroutines, resets the spawner and starts TimerOn for the mode,
 * which may also start LimitTimer; both wait for the WAIT_PLAYING coroutine before counting. When
 * the limit runs out with monsters left, TimeEnd ends the game as a failure through
 * Game_End_Result. That method clears monsters, clamps and pays rewards, records statistics, saves
 * and shows the result panel.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;
using CodeStage.AntiCheat.ObscuredTypes;

public enum G_State : int
{
    Title = 0,
    Game = 1,
    Train = 2,
    Lobby = 3,
    InGame = 4
}

public class GameManager : MonoBehaviour
{
    public readonly float gameSpd = 1.0f;

    private static GameManager instance = null;
    /// <summary>
    /// Returns null when no GameManager exists, since OnDestroy clears the field.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                return null;
            }
            return instance;
        }
    }

    // 현재 게임 상태
    public G_State nowState = G_State.Title;

    // ==============================
    //    [ 현재 진행 중인 게임 상태 ]

    private G_GameMode gameMode = G_GameMode.STANDARD;
    public static G_GameMode GameMode
    {
        get { return instance.gameMode; }
        set { instance.gameMode = value; }
    }

    private bool isPlaying = false;
    /// <summary>
    /// Setting false resets the map before the flag is stored; setting true only stores it.
    /// Game_End_Result writes the field directly, so it does not pass through this reset.
    /// </summary>
    public static bool IsPlaying
    {
        get { return instance.isPlaying; }
        set {
            if (value == false)
            {
                MapManager.Instance.ResetMap();
            }
            instance.isPlaying = value; }
    }

    private bool isSpawnEnd = false;
    public static bool IsSpawnDone
    {
        get { return instance.isSpawnEnd; }
        set { instance.isSpawnEnd = value; }
    }

    // 플레이 시간
    private float playStartTime;
    private float playTime;
    public static float PlayTime
    { get { return instance.playTime; } }

    // 제한 시간 (-1일 경우 무제한)
    private float limitStartTime;
    private float leftTime;
    private float limitTime;
    public static float LimitTime
    { get { return instance.limitTime; } }
    public static float LeftTime
    { get { return instance.leftTime; } }

    // 총 몬스터 수여
    public MonsterSpawner MonsterSpawner;
    public static int MaxMonsterCount
    { get { return instance.MonsterSpawner.TotalMonsterCnt; } }
    /// <summary>
    /// Counts live monsters in MonsterList, while MaxMonsterCount comes from the spawner's total.
    /// </summary>
    public static int NowMonsterCount
    { get { return MonsterList.Count; } }

    // 현재 게임모드의 제한 시간 적용 여부
    public static bool NowModeIsTimeLimted
    {
        get
        {
            // Only STANDARD, TIMEATTACK and RETURNSHOT report a time limit, matching the modes
            // that TimeEnd can end.
            switch (instance.gameMode)
            {
                case G_GameMode.STANDARD:
                    return true;
                case G_GameMode.TIMEATTACK:
                    return true;
                case G_GameMode.RETURNSHOT:
                    return true;
                case G_GameMode.MONSTERFEST:
                    return false;
                case G_GameMode.INFINITY:
                    return false;
                default:
                    return false;
            }
        }
    }


    // 무한 모드에서 몬스터 체력 / 방어력 추가 비율 수치 
    public static float StageFactor_1 = 0;
    public static float StageFactor_2 = 0;

    // 현재 스테이지 ID
    private ObscuredInt stageID = 1;
    public static int NowStageID
    {
        get { return (int)instance.stageID; }
        set { instance.stageID = value; }
    }

    public static int NowActNum
    {
        get
        {
            // 무한 모드일 경우 1~4번 월드에서만 돌게 적용한다
            int tempStageId = (int)instance.stageID;

            // Stages below 40 map ten per act; later stages wrap every 40. For example, stage 15
            // gives 14/10+1 = 2, stage 40 gives (39%40)/10+1 = 4, and stage 45 gives (44%40)/10+1
            // = 1.
            if (tempStageId < 40)
            {
                return ((tempStageId - 1) / 10) + 1;
            }
            else
            {
                return (((tempStageId - 1) % 40) / 10) + 1;
            }

        }
    }

    [Header(" [ Ingame Values - Earn Money ] ")]
    public ObscuredLong EarnGold = 0;
    public ObscuredInt EarnSoul = 0;
    public ObscuredInt EarnDiamond = 0;

    [Header(" [ Ingame Values - Earn Money ] ")]
    public ObscuredInt KillMob_Normal = 0;
    public ObscuredInt KillMob_Hero = 0;
    public ObscuredInt KillMob_Special = 0;
    public ObscuredInt KillMob_Boss = 0;

    [Header(" [ Ingame Values - Score ] ")]
    public ObscuredLong Score = 0;

    private bool isTraining = false;
    public bool SkillTestOn = false;

    // 제한 시간 초기화 여부
    private bool isLimitTimerInit = false;
    public static bool IsLimitTimerInit
    {
        get { return instance.isLimitTimerInit; }
    }

    //===================================================================
    //                           연동 DATA
    //===================================================================

    private Info_TimeAttack selected_TimeAttack = Info_TimeAttack.NONE;
    public static Info_TimeAttack D_TimeAttack
    {
        get { return instance.selected_TimeAttack; }
        set { instance.selected_TimeAttack = value; }
    }

    private Info_MonsterFest selected_MonsterFest = Info_MonsterFest.NONE;
    public static Info_MonsterFest D_MonsterFest
    {
        get { return instance.selected_MonsterFest; }
        set { instance.selected_MonsterFest = value; }
    }

    //===================================================================



    //=== 획득한 자원 추가 메서드 ===
    // BaseGold : 몬스터에 따른 기본 골드 획득량
    public void AddResultGold(float BaseGold)
    {
        // Rolls between 90% and 110% of BaseGold and truncates to int, so a BaseGold of 100 yields
        // 90 to 110. The UI receives the same rolled amount.
        long GetGold = (int)Random.Range(BaseGold * 0.9f, BaseGold * 1.1f);

        EarnGold += GetGold;
        UI_Manager.Instance.Pnl_InGameInfo.TopInfoUpdate((int)TOP_INFO_TYPE.GOLD, (int)GetGold);
    }//=== End of AddResultGold() ===

    public void AddResultSoul(int Soul)
    {
        EarnSoul += Soul;
        UI_Manager.Instance.Pnl_InGameInfo.TopInfoUpdate((int)TOP_INFO_TYPE.SOUL, Soul);
    }//=== End of AddResultSoul() ===

    public void AddResultDiamond(int Diamond)
    {
        EarnDiamond += Diamond;
        UI_Manager.Instance.Pnl_InGameInfo.TopInfoUpdate((int)TOP_INFO_TYPE.DIAMOND, Diamond);
    }//=== End of AddResultDiamond() ===

    //=== 몬스터 타입에 따른 처치 수 증가 메서드 ===
    public void AddKillCount(MonsterType Type)
    {
        // Types other than these four leave every counter unchanged.
        switch (Type)
        {
            case MonsterType.NORMAL:
                KillMob_Normal++;
                break;
            case MonsterType.HERO:
                KillMob_Hero++;
                break;
            case MonsterType.SPECIAL:
                KillMob_Special++;
                break;
            case MonsterType.BOSS:
                KillMob_Boss++;
                break;
        }
    }//=== End of AddKillCount() ===

    // 타임어택 & 몬스터 페스티벌에서 점수 추가할 때, 주어진 추가 배율을 곱해준다
    public void AddScore(int _Score)
    {
        // Time attack multiplies by the truncated seconds left divided by 5, plus 1. With 300 s
        // left, 100 points become 100 × 61 = 6100; under 5 s left the factor is 1. Monster fest
        // multiplies by wave count plus 10, so wave 3 gives ×13. Other modes add nothing.
        if (GameMode == G_GameMode.TIMEATTACK)
        {
            Score += (_Score * ((int)leftTime / 5 + 1));
        }
        else if (GameMode == G_GameMode.MONSTERFEST)
        {
            Score += (_Score * (MonsterSpawner.WaveCount + 10));
        }
    }

    void Awake()
    {
        instance = this;
    }

    //=== 초기화 메서드 ===
    public void Init()
    {
        // Sets MEC's slow-update interval to one second.
        Timing.Instance.TimeBetweenSlowUpdateCalls = 1.0f;
    }

    public void Game_Start(bool _IsTrainingMap = false)
    {
        // 훈련장 적용 부분
        if ((this.isTraining = _IsTrainingMap) == true)
        {
            GameManager.NowStageID = 1;
            GameMode = G_GameMode.STANDARD;
        }

        // For stage 10, factor 1 is 10^1.6 ≈ 39.8 and factor 2 is 1 + 10^1.25 × 0.001 ≈ 1.0178.
        // Stage 1 gives 1 and 1.001.
        StageFactor_1 = Mathf.Pow(stageID, 1.6f);
        StageFactor_2 = 1 + Mathf.Pow(stageID, 1.25f) * 0.001f;

        BMR.Instance.ResetDuration();
        MapManager.Instance.InitMapTiles();
        RewardReset();
        Mode_Start();
        // 스폰 종료 여부 초기화
        IsSpawnDone = false;
    }

    public void Game_Retry()
    {
        // Unlike Game_Start, a retry shows the loading panel and does not rebuild map tiles or
        // change the training flag or mode.
        UILoadingPanel.Instance.Show(true);
        BMR.Instance.ResetDuration();

        StageFactor_1 = Mathf.Pow(stageID, 1.6f);
        StageFactor_2 = 1 + Mathf.Pow(stageID, 1.25f) * 0.001f;

        RewardReset();
        Mode_Start();
        // 스폰 종료 여부 초기화
        IsSpawnDone = false;
    }

    //=== END ===
    void OnDestroy()
    {
        instance = null;
    }

    //===================================================================================
    //                                  각종 타이밍 및 초기화
    //===================================================================================
    // 모드에 따른 타이밍 시작
    private void Mode_Start()
    {
        // 코루틴 종료
        Timing.KillCoroutines(CoroutineKeyward.TAG_GAME_MGR);

        // The tagged game-manager coroutines (earlier TimerOn and LimitTimer), mob-list coroutines
        // and the spawner's own coroutines are all stopped before the spawner is reinitialised.
        // This way a retry never leaves two timers running.
        Timing.KillCoroutines(CoroutineKeyward.TAG_MOB_LIST);
        Instance.MonsterSpawner.TimingSpawner.KillCoroutinesOnInstance();

        UI_Manager.Instance.Pnl_InGameInfo.Show();
        MonsterSpawner.InitSpawner();

        // Standard and return shot start their limit after the first spawn ends, and time attack
        // starts it at play start. Monster fest and infinity run no limit timer but still count
        // play time, and MODE_COUNT starts nothing.
        switch (gameMode)
        {
            case G_GameMode.STANDARD:
                Timing.Instance.RunCoroutineOnInstance(TimerOn(true, false), CoroutineKeyward.TAG_GAME_MGR);
                break;
            case G_GameMode.TIMEATTACK:
                Timing.Instance.RunCoroutineOnInstance(TimerOn(true, true), CoroutineKeyward.TAG_GAME_MGR);
                break;
            case G_GameMode.RETURNSHOT:
                Timing.Instance.RunCoroutineOnInstance(TimerOn(true, false), CoroutineKeyward.TAG_GAME_MGR);
                break;
            case G_GameMode.MONSTERFEST:
                Timing.Instance.RunCoroutineOnInstance(TimerOn(false, true), CoroutineKeyward.TAG_GAME_MGR);
                break;
            case G_GameMode.INFINITY:
                Timing.Instance.RunCoroutineOnInstance(TimerOn(false, true), CoroutineKeyward.TAG_GAME_MGR);
                break;
            case G_GameMode.MODE_COUNT:
                break;
        }
    }

    // 보상 관련 요소 초기화
    private void RewardReset()
    {
        // Score and leftTime are not reset here.
        EarnGold = 0;
        EarnSoul = 0;
        EarnDiamond = 0;
        KillMob_Normal = 0;
        KillMob_Hero = 0;
        KillMob_Special = 0;
        KillMob_Boss = 0;
        playTime = 0;
        limitTime = 0;
    }

    // 전체 몬스터 제거
    private void ClearAllMonster()
    {
        // The spawner is switched off first, so nothing new spawns while each live monster is
        // reset and returned to the pool and the list is emptied.
        MonsterSpawner.State = MonsterSpawnerState.OFF;
        for (int i = 0; i < MonsterList.Count; i++)
        {
            MonsterList.LiveMonsterList[i].ResetMonsterData(false);
            PoolManager.SaveEnemy(MonsterList.LiveMonsterList[i].RootObject);
        }
        MonsterList.LiveMonsterList.Clear();
    }

    // 게임 종료
    public void Game_Exit()
    {
        ClearAllMonster();
    }
    /// <summary>
    /// Order matters here. Playing stops, rewards are zeroed or clamped, added to the account
    /// without saving it, then score and achievement data are recorded and saved. RewardReset runs
    /// only after the result panel has been shown.
    /// </summary>
    public void Game_End_Result(G_ResultType type)
    {
        isPlaying = false;
        BMR.Instance.ReturnBMR();
        ClearAllMonster();
        RewardProcessing(type);
        GetReward(false);
        RecordAndSave(type);
        UI_Manager.Instance.Pnl_GameResult.Show(type);
        RewardReset();
    }

    // 게임 종료 시 정보(업적) 기록 & 파일 변경
    private void RecordAndSave(G_ResultType type)
    {
        StatisticsManager.Instance.KillMonsterCountUp(MonsterType.NORMAL, KillMob_Normal);
        StatisticsManager.Instance.KillMonsterCountUp(MonsterType.HERO, KillMob_Hero);
        StatisticsManager.Instance.KillMonsterCountUp(MonsterType.SPECIAL, KillMob_Special);
        StatisticsManager.Instance.KillMonsterCountUp(MonsterType.BOSS, KillMob_Boss);
        StatisticsManager.Instance.AddTotalPlayTime(PlayTime);
        StatisticsManager.Instance.ClearGame(gameMode, stageID, type, playTime);

        // 정보 변경
        DataManager.Instance.SaveUserData(SaveDataType.ScoreData);
        DataManager.Instance.SaveUserData(SaveDataType.ArchivementData);
    }

    // 획득 정보 처리(최대치 유지 등)
    private void RewardProcessing(G_ResultType _result)
    {
        // A failure wipes earnings in every mode except monster fest, which keeps them. On any
        // other result, gold is capped at MaxMoney, and diamonds and soul are capped at MaxSoul.
        if (_result == G_ResultType.Fail && gameMode != G_GameMode.MONSTERFEST)
        {
            // 실패 시 보상 0으로 출력
            EarnGold = 0;
            EarnSoul = 0;
            EarnDiamond = 0;
        }
        else
        {
            // 재화 최대치 벗어날 경우 예외처리 추가
            if (EarnGold > GameSetting.MaxMoney)
            {
                EarnGold = GameSetting.MaxMoney;
            }
            if (EarnDiamond > GameSetting.MaxSoul)
            {
                EarnDiamond = GameSetting.MaxSoul;
            }
            if (EarnSoul > GameSetting.MaxSoul)
            {
                EarnSoul = GameSetting.MaxSoul;
            }
        }
    }

    /// <summary>
    /// Adds earnings to the account, then caps gold and diamonds at MaxMoney and soul at MaxSoul.
    /// With true, earnings are zeroed so a later call cannot add them twice, and account and BMR
    /// data are saved. Game_End_Result passes false, so nothing is saved here.
    /// </summary>
    public void GetReward(bool _IsPlayingInfinite = false)
    {
        // 계정 골드 / 파츠 / 다이아 획득
        DataManager.User_Gold += EarnGold;
        DataManager.User_Diamond += EarnDiamond;
        BMR.Instance.bmr_Data.GetSoul += EarnSoul;

        if (DataManager.User_Gold > GameSetting.MaxMoney)
        {
            DataManager.User_Gold = GameSetting.MaxMoney;
        }
        if (DataManager.User_Diamond > GameSetting.MaxMoney)
        {
            DataManager.User_Diamond = GameSetting.MaxMoney;
        }
        if (BMR.Instance.bmr_Data.GetSoul > GameSetting.MaxSoul)
        {
            BMR.Instance.bmr_Data.GetSoul = GameSetting.MaxSoul;
        }

        if (_IsPlayingInfinite)
        {
            EarnGold = 0;
            EarnDiamond = 0;
            EarnSoul = 0;
            DataManager.Instance.SaveUserData(SaveDataType.AccountData);
            DataManager.Instance.SaveUserData(SaveDataType.BMRData);
        }
    }

    // 제한 시간 초과 처리
    private void TimeEnd()
    {
        // Modes without a time limit fall through and the game keeps running.
        switch (gameMode)
        {
            case G_GameMode.STANDARD:
                Game_End_Result(G_ResultType.Fail);
                break;
            case G_GameMode.TIMEATTACK:
                Game_End_Result(G_ResultType.Fail);
                break;
            case G_GameMode.RETURNSHOT:
                Game_End_Result(G_ResultType.Fail);
                break;
        }
    }

    //=== 타이머 메서드 ===
    // _LimitTimerOn: 제한 시간 설정 여부, _AtCheckStartTiming: 제한 시간 시작 체크를 시작 타이밍에 체크할지?
    private IEnumerator<float> TimerOn(bool _LimitTimerOn, bool _AtCheckStartTiming = true)
    {
        // 초기화
        playTime = 0.0f;
        limitTime = SetLeftTime();
        leftTime = limitTime;
        isLimitTimerInit = false;


        // No limit timer starts while the tutorial is active, so the limit never fires.
        if (_LimitTimerOn == true && TutorialObject.isActiveTutorial == false)
        {
            Timing.Instance.RunCoroutineOnInstance(LimitTimer(_AtCheckStartTiming), CoroutineKeyward.TAG_GAME_MGR);
        }

        // 게임 시작 전이라면 대기
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);

        // Play time is measured from the moment the WAIT_PLAYING coroutine finishes.
        playStartTime = Time.time;

        while (isPlaying == true)
        {
            yield return Timing.WaitForSeconds(0.25f);

            // Updated every 0.25 s, so the value can trail real elapsed time by up to a quarter
            // second. The loop ends once isPlaying turns false.
            playTime = Time.time - playStartTime;
        }
    }

    private IEnumerator<float> LimitTimer(bool _AtTiming)
    {
        // 게임 시작 전이라면 대기
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);

        // _AtTiming 설정이 False 라면 첫 번째 웨이브가 끝난 이후부터 체크한다
        if (_AtTiming == false)
        {
            yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_SPAWNEND);
        }

        // The start time is taken after the waits, so the limit counts from play start or from the
        // first spawn end.
        limitStartTime = Time.time;
        isLimitTimerInit = true;

        // 훈련장 여부 확인
        if (isTraining)
        {
            // In training the timer counts as initialised, but no countdown runs, so leftTime
            // stays at limitTime.
            yield break;
        }

        // 몬스터 다 잡기 전까지 타이머 GO
        while (isPlaying == true)
        {
            // 0.1초 단위로 끊으면서 체크한다
            yield return Timing.WaitForSeconds(0.10f);

            // Recomputed from the start time each tick; BonusLeftTime adds to limitTime too.
            leftTime = limitTime - (Time.time - limitStartTime);

            // 시간 초과
            if (leftTime <= 0 && isPlaying)
            {
                // 시간 경과와 몬스터 처지 막타 타이밍이 겹칠 경우 처리
                yield return Timing.WaitForOneFrame;

                // 시간 경과와 몬스터 처지 막타 타이밍 이후에도 처리할 몬스터 수가 남아있을 때 처리
                if (MonsterList.Count > 0)
                {
                    // Game_End_Result sets isPlaying to false, which ends this loop. If no
                    // monsters remain, the timer keeps looping without ending the game.
                    TimeEnd();
                }
            }
        }
    }

    // 현재 게임모드에 따른 제한 시간 수치 체크
    private float SetLeftTime()
    {
        // Values are seconds: 60 for standard and return shot, 300 for time attack.
        switch (gameMode)
        {
            case G_GameMode.STANDARD:
                return 60;
            case G_GameMode.TIMEATTACK:
                return 60 * 5;
            case G_GameMode.RETURNSHOT:
                return 60;
            case G_GameMode.MONSTERFEST:
                return -1;
            case G_GameMode.INFINITY:
                return -1;
            case G_GameMode.MODE_COUNT:
                // 예외 처리 방지
                return 0;
            default:
                return 60 * 5;
        }
    }
    public void BonusLeftTime(float _time)
    {
        // Both are raised because LimitTimer rebuilds leftTime from limitTime each tick. For
        // example, with 10 s left, adding 5 gives 15, and the gain survives the next recompute.
        limitTime += _time;
        leftTime += _time;
    }
}
