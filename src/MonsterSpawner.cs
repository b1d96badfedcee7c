#pragma warning disable 0649
#pragma warning disable 0414
#pragma warning disable 618

using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Drives one stage's spawning. InitSpawner loads the wave plan, then a mode-specific coroutine
/// spawns each wave onto free field cells. The statics are shared across the scene and cleared in
/// OnDestroy.
/// </summary>
public class MonsterSpawner : MonoBehaviour
{
    public Timing TimingSpawner;

    /// <summary>
    /// 몬스터 소환 트랜스폼
    /// </summary>
    public static Transform MonsterSpawnRoot;

    /// <summary>
    /// 필드 셀 배열
    /// </summary>
    public static Cell[]    cells;


    public MonsterList      SummonedMobList;
    public MonsterSpawnerState State;                      //소환 코루틴 State값

    public MonsterSpawnData TotalSpawnData;                 //소환할 전체 스테이지 몬스터 데이터
    public MonsterSpawnPool SpawnPool = new MonsterSpawnPool(); //스테이지별 등장몹들 정보

    //소환시간 설정
    public float        SpawnIntervalSec        = 5.0f;    //스폰 예약 시간 모드별 다를 수있으니 SpawnManager 인스펙터에서 설정시간 변경할것
    public float        SpawnIntervalSec_Short  = 0.2f;    //매몬스터별 소환 예약시간 모드별 다를 수있으니 SpawnManager 인스펙터에서 설정시간 변경할것

    //보스 생성
    public ObscuredBool isBossStage;
    public ObscuredInt  BossID;

    //몬스터 소환 정보
    public int CurrentSpawnCnt;
    public int TotalMonsterCnt;

    public int MaxWaveCount;    //최대 웨이브
    public int WaveCount;       //몇번째 웨이브

    public bool isInfiniteSpawn;//무한스폰
    private bool isLastHeroSpawn;

    ////셀
    ////셀 순환 변수
    private Queue<Cell> DisableCells = new Queue<Cell>();


    /// <summary>
    /// The static root and cell array are set here and nulled in OnDestroy, so they are valid only
    /// while this object exists. Inactive cells are gathered too.
    /// </summary>
    private void Awake()
    {

        MonsterSpawnRoot = transform;
        SummonedMobList = GetComponent<MonsterList>();
        cells =  ObjTr.Instance.tr_FieldCells.GetComponentsInChildren<Cell>(true);
    }

    /// <summary>
    /// Order matters. GetSpawnList must fill TotalSpawnData before any coroutine reads it. INFINITY
    /// sets no boss and no count observer.
    /// </summary>
    public void InitSpawner()
    {
        //기초 설정
        State = MonsterSpawnerState.READY;
        SpawnPool.ResetPools();

        WaveCount = 1;
        CurrentSpawnCnt = 0;

       //소환리스트 구하기 및 적용......
        GetSpawnList();

        // Reset before SetBoss recomputes it. Infinite modes never call SetBoss, so the final hero
        // stays off there.
        isLastHeroSpawn = false;

        switch (GameManager.GameMode)
        {
            case G_GameMode.STANDARD:
                TimingSpawner.RunCoroutineOnInstance(Calculate_SpawnCount());//총 소환 마리수 계산
                TimingSpawner.RunCoroutineOnInstance(StartSpawning_Classic());//클래식 모드 소환 시작
                SummonedMobList.InitObserver_MonsterCountZero();
                SetBoss();
                break;

            case G_GameMode.TIMEATTACK:
                TimingSpawner.RunCoroutineOnInstance(Calculate_SpawnCount());//총 소환 마리수 계산
                TimingSpawner.RunCoroutineOnInstance(StartSpawning_Classic());//타임어택 모드 소환 시작
                SummonedMobList.InitObserver_MonsterCountZero();
                SetBoss();
                break;

            case G_GameMode.RETURNSHOT:
                TimingSpawner.RunCoroutineOnInstance(Calculate_SpawnCount());//총 소환 마리수 계산
                TimingSpawner.RunCoroutineOnInstance(StartSpawning_Classic());//리턴샷 모드 소환 시작
                SummonedMobList.InitObserver_MonsterCountZero();
                SetBoss();
                break;

            case G_GameMode.MONSTERFEST:
                TimingSpawner.RunCoroutineOnInstance(StartSpawning_Infinite(3f));//무한소환 모드 시작
                SummonedMobList.InitObserver_MonsterCountMax();
                break;

            case G_GameMode.INFINITY:
                TimingSpawner.RunCoroutineOnInstance(StartSpawning_Infinite(5f));//무한소환 모드 시작
                break;

            default:
                break;
        }

    }

    //프리 제너레이션
    private IEnumerator<float> PreGenerationMonster()
    {
        yield return TimingSpawner.WaitForSecondsOnInstance(0.5f);
        
        //커튼이 내려가면 시작
        while (UILoadingPanel.curtainIsDown == false) yield return TimingSpawner.WaitForSecondsOnInstance(0.1f);

        //현재 소환데이터 안의 몬스터 아이디 조회
        List<int> MobIDs = SpawnPool.GetMonsterIDs();
        
        MonsterData TargetData;
        GameObject TargetObj;
        
        //몬스터 생성 후 풀에 저장
        for (int i = 0; i < MobIDs.Count; i++)
        {
            TargetData = DB.GetMonsterData(MobIDs[i]);
            TargetObj = Resources.Load($"Monster/Normal/{TargetData.Prefab}") as GameObject;
            
            for (int j = 0; j < 40; j++)
            {
                var newMob = Instantiate(TargetObj, PoolManager.Instance.Root_Monster).GetComponent<EnemyObject>();
                newMob.m_Object.name = TargetData.Prefab;
                PoolManager.SaveEnemy(newMob);
            }
           
        }
        
        //보스
        if (isBossStage)
        {
            TargetData = DB.GetMonsterData         (BossID);
            TargetObj = Resources.Load($"Monster/Normal/{TargetData.Prefab}") as GameObject;
            var newMob = Instantiate(TargetObj, PoolManager.Instance.Root_Monster).GetComponent<EnemyObject>();
            newMob.m_Object.name = TargetData.Prefab;
            PoolManager.SaveEnemy(newMob);
        }

    }

    /// <summary>
    /// Maps the current mode and stage to a wave-plan ID. Stages up to 40 cycle through plans 1 to
    /// 10, and later stages through 101 to 110: stage 23 uses 3, stage 47 uses 107.
    /// </summary>
    void GetSpawnList()
    {
        int _NowSageID = 0;

        TotalSpawnData = null;

        switch (GameManager.GameMode)
        {
            case G_GameMode.TIMEATTACK:
                GameManager.NowStageID = GameSetting.StageID_TimeAttack(GameManager.D_TimeAttack);

                // Time attack uses plan 1001 below level 5 and plan 1002 from level 5 up.
                _NowSageID = (int)GameManager.D_TimeAttack < 5 ? 1001 : 1002;
                break;

            case G_GameMode.MONSTERFEST:
                GameManager.NowStageID = GameSetting.StageID_MonsterFest(GameManager.D_MonsterFest);
                break;

            default:
                int _nowStage = GameManager.NowStageID;
                if (_nowStage <= 40) _NowSageID = (_nowStage - 1) % 10 + 1;
                else                 _NowSageID = (_nowStage - 1) % 10 + 101;

                break;
        }

        for (int ii = 0; ii < DB.DB_MonsterSpawn.Count; ii++)
        {

            if (DB.DB_MonsterSpawn[ii].ID == _NowSageID)
            {
                TotalSpawnData = DB.DB_MonsterSpawn[ii];
                break;
            }
        }

        // With no matching plan, TotalSpawnData stays null and the spawn pool is not rebuilt.
        if (TotalSpawnData == null)
        {
            return;
        }

        //소환할 몹 리스트 추가
        SpawnPool.InitSpawnPool(GameManager.NowActNum);
    }

    #region 소환
    //클래식 모드 스폰 코루틴
    private IEnumerator<float> StartSpawning_Classic()
    {
        UI_Manager.GameReady();
        yield return TimingSpawner.WaitForSecondsOnInstance(GameSetting.Play_ReadyTime);     //GameSetting.Play_ReadyTime 초동안 대기


        //소환 시작
        if (State == MonsterSpawnerState.READY) State = MonsterSpawnerState.START;        //소환 코루틴 State값변경
        GameManager.IsPlaying = true;

        // Runs waves 1 through TotalWave. WaveCount advances only after a wave has been started.
        while (WaveCount <= TotalSpawnData.TotalWave)
        {
            //예외등록 : 소환 중지
            if (State == MonsterSpawnerState.READY)
            {
                // Stops every coroutine on this Timing instance, including wave coroutines that
                // are already running.
                TimingSpawner.KillCoroutinesOnInstance();
                break;
            }

            //타임어택일때만.. 40이하일때만 소환
            if (GameManager.GameMode == G_GameMode.TIMEATTACK)
            {
                //일반적인 소환
                yield return TimingSpawner.WaitForSecondsOnInstance(0.1f);
                // With 40 or more alive, time attack waits a full interval and retries the same
                // wave without advancing WaveCount.
                if (MonsterList.Count >= GameSetting.MaxSpawnCount)
                {
                    yield return TimingSpawner.WaitForSecondsOnInstance(SpawnIntervalSec);
                    continue;
                }
            }

            //소환
            TimingSpawner.RunCoroutineOnInstance(SpawnMonster(WaveCount));

            //소환 종료까지 대기
            yield return TimingSpawner.WaitForSecondsOnInstance(SpawnIntervalSec);
            // Each wave runs as its own coroutine with its own wave list, so the next wave can
            // start while this one is still spawning if it takes longer than SpawnIntervalSec.
            WaveCount++;
        }

        //보스 소환 및 대기
        if (isBossStage)
        {
            // The boss comes one second after the last wave was started, not after all of its
            // monsters have appeared.
            yield return TimingSpawner.WaitForSecondsOnInstance(1);
            MonsterData bossData = MonsterData.GetData(BossID);
            CreateMonster(bossData);
        }

        //소환 종료. 코루틴 끝. 코루틴 State값변경
        if (State != MonsterSpawnerState.READY) State = MonsterSpawnerState.END;        //소환 코루틴 State값변경
        // Set only after the boss, if any, has been created.
        GameManager.IsSpawnDone = true;

    }

    //무한 모드
    private IEnumerator<float> StartSpawning_Infinite(float _spawnIntervalTime)
    {
        UI_Manager.GameReady();
        yield return TimingSpawner.WaitForSecondsOnInstance(GameSetting.Play_ReadyTime);     //GameSetting.Play_ReadyTime 초동안 대기


        //소환 시작
        if (State == MonsterSpawnerState.READY) State = MonsterSpawnerState.START;        //소환 코루틴 State값변경
        GameManager.IsPlaying = true;

        // Endless loop that replays waves 1 to TotalWave until IsPlaying turns false, reloading
        // the spawn pool after each pass.
        while (GameManager.IsPlaying)
        {
            while (WaveCount <= TotalSpawnData.TotalWave)
            {
                if (GameManager.IsPlaying == false)
                {
                    break;
                }

                //예외등록 : 소환 중지
                if (State == MonsterSpawnerState.READY)
                {
                    TimingSpawner.KillCoroutinesOnInstance();
                    break;
                }

                // 인피니티 일때만.. 40이하일때만 소환
                if (GameManager.GameMode == G_GameMode.INFINITY && MonsterList.Count >= GameSetting.MaxSpawnCount)
                {
                    //일반적인 소환
                    yield return TimingSpawner.WaitForSecondsOnInstance(_spawnIntervalTime);
                    // Here only INFINITY holds at 40 live monsters, and the same wave is retried
                    // after the interval.
                    continue;
                }

                //소환
                TimingSpawner.RunCoroutineOnInstance(SpawnMonster(WaveCount));

                //소환 종료까지 대기
                yield return TimingSpawner.WaitForSecondsOnInstance(_spawnIntervalTime);
                WaveCount++;
            }

            // Restarts the plan from the first wave for the next pass.
            WaveCount = 1;

            //몬스터 페스티벌 맵 변경
            if (GameManager.GameMode == G_GameMode.MONSTERFEST)
            {
                // Each finished pass moves monster festival to a later stage before the pool below
                // is rebuilt.
                GameManager.NowStageID += GameSetting.AddValue_MonstetFest(GameManager.D_MonsterFest);
            }

            //다음 맵 소환 몬스터 리스트 불러오기
            SpawnPool.InitSpawnPool(GameManager.NowActNum);

            // Keeps the outer loop from spinning within one frame when the inner loop runs no
            // wave.
            yield return TimingSpawner.WaitForSecondsOnInstance(0.1f);
        }
    }

    //몬스터 소환
    private IEnumerator<float> SpawnMonster(int _Wave)
    {
        //이번 웨이브에 소환시킬 몬스터 데이터 불러오기
        List<SpawnInfo> ThisWaveInfo = TotalSpawnData.GetSpawnInfoAtWave(_Wave);    //웨이브 애 소환할 몹 정보 구해오기

        //소환 시작
        for (int ii = 0; ii < ThisWaveInfo.Count; ii++)
        {
            //예외등록 : 소환 중지
            if (GameManager.IsPlaying == false)
            {
                break;
            }

            //소환 몬스터 정보 뽑아오기
            MonsterData spawnData = SpawnPool.GetRadomMonsterData(ThisWaveInfo[ii].mobLv);

            //몬스터 소환하기
            int jj = 0;
            // jj advances only after a monster is created, so a hold at 40 retries the same
            // monster rather than skipping it.
            while (jj < ThisWaveInfo[ii].mobCount)
            {
                //예외등록 : 소환 중지
                if (GameManager.IsPlaying == false)
                {
                    break;
                }

                //몬스터 소환 딜레이 주고 한마리씩 소환
                //타임어택, 무한모드 일때만 체크
                if (GameManager.GameMode == G_GameMode.TIMEATTACK || GameManager.GameMode == G_GameMode.INFINITY)
                {
                    // Time attack and infinity also check the 40 cap before every single monster,
                    // not just once per wave.
                    if (MonsterList.Count >= GameSetting.MaxSpawnCount)
                    {
                        yield return TimingSpawner.WaitForSecondsOnInstance(SpawnIntervalSec_Short);
                        continue;
                    }
                }

                //20200106. 펜던트 퀘스트 아이템. 몬스터 40레벨 다 차있을때 히어로 소환
                if (isLastHeroSpawn && ii == ThisWaveInfo.Count - 1 && jj == ThisWaveInfo[ii].mobCount - 1 && _Wave == MaxWaveCount)
                {
                    // The final hero replaces only the last monster of the last entry, and only
                    // in the wave numbered MaxWaveCount. It is built from that entry's monster
                    // data.
                    MonsterData tempData = MonsterData.CreateHero(spawnData);
                    CreateMonster(tempData);
                }
                else
                {
                    //몬스터 소환
                    CreateMonster(spawnData);
                }




                //소환 정보 갱신
                CurrentSpawnCnt++;
                // Counts normal and hero spawns alike. The boss created in StartSpawning_Classic
                // is not counted.
                UI_Manager.Instance.Pnl_InGameInfo.TopInfoUpdate(UIIDTop.UpDate_MonsterCount);
                jj++;

                //몬스터 소환 딜레이 주고 한마리씩 소환
                yield return TimingSpawner.WaitForSecondsOnInstance(SpawnIntervalSec_Short);
            }
        }
    }

    /// <summary>
    /// Sums mobCount over every entry of waves 1 to SpawnData.Count. A plan whose first wave has
    /// entries of 3 and 5 and whose second has 4 gives 12.
    /// </summary>
    private IEnumerator<float> Calculate_SpawnCount()
    {
        yield return TimingSpawner.WaitForSecondsOnInstance(0.1f);

        int _mobSum = 0;
        MaxWaveCount = TotalSpawnData.TotalWave;

        for (int ii = 1; ii <= TotalSpawnData.SpawnData.Count; ii++)                                         //웨이브 반복 소환
        {
            //해당 웨이브 정보만큼 몹을 몇마리씩 생산하는지 정보를 불러온다.
            for (int jj = 0; jj < TotalSpawnData.SpawnData[ii].Count; jj++)
            {
                _mobSum += TotalSpawnData.SpawnData[ii][jj].mobCount;
            }
        }

        TotalMonsterCnt = _mobSum;
    }
    #endregion
    /// <summary>
    /// Keeps drawing cells until one is OnAble. Every draw blocks that cell for 4 s; when every
    /// open cell is blocked, a blocked one is drawn.
    /// </summary>
    private void CreateMonster(MonsterData data, int _StageID = -1)
    {
        Cell spawnCell = null;

        //최대소환 버그방지 : 빈 셀 찾을때까지 반복
        while (true)
        {
            spawnCell = SelectSpawnSell();          //출현 장소(셀) 구하기
            if (spawnCell.OnAble) break;

        }
        
        //몬스터 불러오기
        EnemyObject spawnObject = PoolManager.LoadEnemy(data.Prefab, spawnCell.Transform.position, data.MobType);
        // _StageID is -1 for wave spawns and the classic boss. Only SummonBoss passes a stage.
        spawnObject.MobScript.InitMonsterData(data, spawnCell, _StageID);
        MonsterList.LiveMonsterList.Add(spawnObject.MobScript);
    }

    //갓 보스 소환
    public void SummonBoss(MonsterData _Data, int _Stage)
    {
        CreateMonster(_Data, _Stage);
    }
     
    //보스 조건 걸기 1: 스테이지가 10의 배수 또는 타임어택 보스는 스테이지 번호가 약속된 숫자
    private void SetBoss(int _setID=0)
    {
        BossID = 0;
        isBossStage = GameManager.NowStageID % 10 == 0;
        isLastHeroSpawn = (isBossStage == false) ? GameManager.NowStageID > 40 : false;

        if (isBossStage == false) return;

        switch (GameManager.GameMode)
        {
            case G_GameMode.STANDARD:
                BossID = 5000 + (GameManager.NowActNum * 100);
                int _bossIDValue = 0;
                if (_setID == 0) _bossIDValue = (GameManager.NowStageID-1) / 40 % 3 + 1;
                else             _bossIDValue = _setID;
                BossID += _bossIDValue;
                break;

            case G_GameMode.TIMEATTACK:
                BossID = 5000 + (GameManager.NowActNum * 100);
                int _bossIDValue2 = 0;
                if (_setID == 0) _bossIDValue2 = (GameManager.NowStageID - 1) / 40 % 3 + 1;
                else _bossIDValue2 = _setID;
                BossID += _bossIDValue2;
                break;

            case G_GameMode.RETURNSHOT:
                BossID = 5000 + (GameManager.NowActNum * 100);
                int _bossIDValue3 = 0;
                if (_setID == 0) _bossIDValue3 = (GameManager.NowStageID - 1) / 40 % 3 + 1;
                else _bossIDValue3 = _setID;
                BossID += _bossIDValue3;
                break;

            default:
                // Other modes take _setID as is, which is 0 when none is given.
                BossID = _setID;
                break;
        }


    }


    /// <summary>
    /// Invoke finds the method by this name, so it must stay equal to RestoreCellsEnable's name.
    /// </summary>
    private const string CELLRESTORE = "RestoreCellsEnable";
    //셀 선택
    private Cell SelectSpawnSell()
    {
        // The int overload of Random.Range excludes the upper bound, so every index is valid.
        int selectcellIndex = Random.Range(0, cells.Length);

        //소환 가능한 셀을 찾을때까지 루프시킨다
        bool anyOpen = System.Array.Exists(cells, c => c.SpawnAble && c.OnAble);
        while (anyOpen && (cells[selectcellIndex].SpawnAble == false || cells[selectcellIndex].OnAble == false))
        {
            selectcellIndex = Random.Range(0, cells.Length);
        }
        cells[selectcellIndex].SpawnAble = false;

        //4초후 다시 소환 가능하게 변경
        DisableCells.Enqueue(cells[selectcellIndex]);
        // Every release uses the same 4 s delay and the queue is first in, first out, so each
        // RestoreCellsEnable frees the cell blocked earliest, the one whose 4 s have passed.
        Invoke(CELLRESTORE, 4);

        return cells[selectcellIndex];
    }

    //셀 순환
    private void RestoreCellsEnable()
    {
        // One dequeue per Invoke keeps the queue length equal to the number of pending releases.
        Cell readyToSpawn = DisableCells.Dequeue();
        readyToSpawn.SpawnAble = true;
    }

    //<씬 끝>-------------------------------------------
    private void OnDestroy()
    {
        // Statics outlive the scene, and clearing them keeps the next scene from reaching
        // destroyed cells.
        MonsterSpawnRoot = null;
        cells = null;
    }

} 
