/*
 * Watches the static list of live monsters for one scene and ends the round from it. One MEC
 * coroutine, tagged TAG_MOB_LIST, either waits for the spawner to finish and the list to empty,
 * then reports a stage clear, or fails the game when the count stays at the limit. The static
 * helpers let monsters remove themselves and let skills pick a random live target.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;
using System.Linq;
using System;

[Serializable]
public class MonsterList : MonoBehaviour
{
    #region SET_FIELD
    // 현재 맵 위에 존재하는 적의 수를 파악 -> monsterController가 관리
    static List<MonsterCharacter> SummonedMonstersList = new List<MonsterCharacter>();
    /// <summary>
    /// The getter returns the shared list, or null after OnDestroy has cleared it.
    /// </summary>
    public static List<MonsterCharacter> LiveMonsterList { get { if (SummonedMonstersList == null) return null; else { return SummonedMonstersList; } } set { SummonedMonstersList = value; } }

    MonsterSpawner MobSpawner;
    WaitUntil WAIT_SPAW_END;
    WaitUntil WAIT_MOB_ZERO;
    bool max_Warning = false;
    bool isOn_Warning = false;
    int count_Warning = 0;

    /// <summary>
    /// The count read by the observers and by CastSkill's group loops.
    /// </summary>
    public static int Count { get { return SummonedMonstersList.Count; } }
    #endregion

    private void Start()
    {
        MobSpawner = GetComponent<MonsterSpawner>();
        // The predicates are built once, after the spawner component is fetched, and are then
        // reused by each EndPlayObserver run.
        WAIT_SPAW_END = new WaitUntil(() => MobSpawner.State == MonsterSpawnerState.END);
        WAIT_MOB_ZERO = new WaitUntil(() => SummonedMonstersList.Count == 0);
    }

    #region MONSTER_SPAWN_REGION
    public void InitObserver_MonsterCountZero()
    {
        // Both observers use the same tag, so starting either one kills the other.
        Timing.KillCoroutines(CoroutineKeyward.TAG_MOB_LIST);
        Timing.RunCoroutine(EndPlayObserver(), CoroutineKeyward.TAG_MOB_LIST);
    }

    public void InitObserver_MonsterCountMax()
    {
        max_Warning = false;
        isOn_Warning = false;
        count_Warning = 0;
        // The warning state is reset before each new run so that a count left over from an earlier
        // round cannot trigger a failure.
        Timing.KillCoroutines(CoroutineKeyward.TAG_MOB_LIST);
        Timing.RunCoroutine(MaxCountObserver(), CoroutineKeyward.TAG_MOB_LIST);
    }

    IEnumerator<float> EndPlayObserver()
    {
        // The observer waits in order: first until spawning has ended, then until no monsters are
        // left.
        yield return Timing.WaitUntilDone(WAIT_SPAW_END);
        yield return Timing.WaitUntilDone(WAIT_MOB_ZERO);
        // 몬스터 스포너가 이벤트 등으로 강제 종료됬을 시 처리
        if (MobSpawner.State == MonsterSpawnerState.OFF)
        {
            // An OFF spawner means the round was stopped from outside, so it ends with no result.
            Timing.KillCoroutines(CoroutineKeyward.TAG_MOB_LIST);
            yield return Timing.WaitForOneFrame;
        }
        else // StageClear
        {
            // The 2-second pause comes before the clear result is reported.
            yield return Timing.WaitForSeconds(2f);
            GameManager.Instance.Game_End_Result(G_ResultType.StageClear);
            Timing.KillCoroutines(CoroutineKeyward.TAG_MOB_LIST);
        }
    }

    IEnumerator<float> MaxCountObserver()
    {
        // The check loop starts only once play has begun, and it ends when play stops.
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);

        // 패배한 상태면 체크안함
        while (GameManager.IsPlaying)
        {
            // The limit is checked every 0.1 seconds. Dropping below it resets the warning count,
            // which makes a running WarningMaxCount stop.
            max_Warning = (Count >= GameSetting.MaxMonsterCount_MonsterFest) ? true : false;
            if(!max_Warning)
            {
                count_Warning = 0;
            }
            else if (!isOn_Warning)
            {
                // isOn_Warning keeps a second warning coroutine from starting while one is already
                // counting.
                Timing.RunCoroutine(WarningMaxCount());
            }
            yield return Timing.WaitForSeconds(0.1f);
        }
    }

    IEnumerator<float> WarningMaxCount()
    {
        isOn_Warning = true;
        // The limit must hold at each of 5 checks, one second apart. Any check below the limit, or
        // play ending, stops the count without a result.
        while (count_Warning < 5)
        {
            yield return Timing.WaitForSeconds(1f);
            if(!GameManager.IsPlaying)
            {
                max_Warning = false;
            }
            if (!max_Warning)
                break;
            count_Warning++;
        }
        // Fail is reported only when the full 5-second count was reached while still at the limit.
        if (max_Warning && count_Warning == 5)
            GameManager.Instance.Game_End_Result(G_ResultType.Fail);
        //최대 몬스터 경고표시 시간은 5초이다. 5초 후 패배조건, 빈 공간 생길 시 본코루틴 리셋
        isOn_Warning = false;
    }
    #endregion 
    #region UTIL_METHOD
    public static void RemoveMonster(MonsterCharacter _Target)
    {
        // The first entry with the same ObjectID is removed. The count display is refreshed even
        // when no entry matched.
        for (int i = 0; i < SummonedMonstersList.Count; i++)
            if (SummonedMonstersList[i].ObjectID == _Target.ObjectID)
            {
                SummonedMonstersList.RemoveAt(i);
                break;
            }
        // The top UI monster count is kept in step with the list after each removal.
        UI_Manager.Instance.Pnl_InGameInfo.TopInfoUpdate(UIIDTop.UpDate_MonsterCount);
    }

    static MonsterCharacter temp;
    public static MonsterCharacter RandomOne()
    {
        if (SummonedMonstersList.Count == 0)
            return null;
        // With no entry alive or active the loop below would never end.
        if (!SummonedMonstersList.Exists(m => !m.isDie || m.isActive))
            return null;

        // Die
        while (true)
        {
            // 살아있으면 반환 아니면 계속 시도
            temp = SummonedMonstersList[UnityEngine.Random.Range(0, SummonedMonstersList.Count)];
            // Random entries are drawn until one is alive or active, and that one is returned. The
            // shared static temp holds the last pick.
            if (!temp.isDie || temp.isActive)
                break;
        }

        return temp;
    }
    #endregion

    private void OnDestroy()
    {
        // Clearing the static list here makes LiveMonsterList return null once this component is
        // destroyed.
        SummonedMonstersList = null;
    }
}
