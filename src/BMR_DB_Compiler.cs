using UnityEngine;
using UnityEditor;
using System;
using System.Collections.Generic;
using WB_Json;


[System.Serializable]
public struct SpawnInfo
{
    /// <summary>
    /// 몬스터의 레벨 1,2,3
    /// </summary>
    public int mobLv;
    /// <summary>
    /// 해당 레벨에서 등장시킬 몬스터의 숫자
    /// </summary>
    public int mobCount;

    public SpawnInfo(int _mobLv, int _mobCount)
    {
        // Holds one (monster level, how many to spawn) pair read from a MobLvN/CountN column pair
        // of a spawn row.
        mobLv = _mobLv;
        mobCount = _mobCount;
    }
}

[System.Serializable]
public class StageWaveData
{
    public int Wave;

    public List<SpawnInfo> SpawnListThisWave = new List<SpawnInfo>();
}

/// <summary>
/// 몬스터 소환 스케줄(웨이브별로 등장해야할 몬스터 레벨 정보) Json파일로부터 받아온 데이터
/// </summary>
[System.Serializable]
public class MonsterSpawnData
{
    public int ID;
    public int TotalWave;

    //웨이브당 소환해야하는 정보.
    /// <summary>
    /// Key = stackWaveNum, Value = 몬스터 레벨 정보
    /// </summary>
    public Dictionary<int, List<SpawnInfo>> SpawnData = new Dictionary<int, List<SpawnInfo>>();

    /// <summary>
    /// DB에는 웨이브별로 등장할 몬스터레벨 데이터와 등장할 마릿수가 세트로 구성되어 있다.
    /// </summary>
    public void InsertSpawnData(JSONNode json)
    {
        // Every row of one spawn schedule carries the same ID, so overwriting it on each row keeps
        // it stable.
        ID = json["ID"].AsInt;
        int wave = json["Wave"].AsInt;

        // Several rows may share a wave number; their entries are appended to the same list rather
        // than replacing it.
        if (false == SpawnData.ContainsKey(wave))
        {
            SpawnData.Add(wave, new List<SpawnInfo>());
        }

        string mobLvStr, mobCountStr;
        int count = 1;
        // Reads MobLv1/Count1, MobLv2/Count2, ... until the first missing MobLv column, so columns
        // must be numbered without gaps. A row with no MobLv1 still creates an empty list for its
        // wave.
        while (true)
        {
            mobLvStr = "MobLv" + DefString.Get1StringFrom1Int(count);
            mobCountStr = "Count" + DefString.Get1StringFrom1Int(count);

            if (json[mobLvStr] == null)
            {
                break;
            }

            SpawnInfo spawnInfo = new SpawnInfo(json[mobLvStr].AsInt, json[mobCountStr].AsInt);
            SpawnData[wave].Add(spawnInfo);
            count++;
        }

        // Counts distinct wave keys, so TotalWave equals the highest wave only when waves are
        // numbered without gaps.
        TotalWave = SpawnData.Count;
    }

    /// <summary>
    /// Wave에 해당하는 몬스터 레벨 리스트 정보를 Get
    /// </summary>
    public List<SpawnInfo> GetSpawnInfoAtWave(int _Wave)
    {
        // Callers must handle null: it marks a wave past the schedule or a wave number the table
        // never listed.
        if (!SpawnData.ContainsKey(_Wave))
        {
            return null;//지정 웨이브만큼 다 소환했거나 잘못된 업데이트를 한 것.
        }
        return SpawnData[_Wave];
    }
}

/// <summary>
/// 몬스터를 리스폰할 때 몬스터 레벨에 맞게 해당 레벨의 랜덤한 몬스터가 소환되도록 예비 설정해놓는다
/// </summary>
public class SpawnRawData
{
    public int ID;
}

/// <summary>
/// 몬스터 ID를 몬스터 레벨별로 분류하여 저장한다
/// </summary>
public class MonsterSpawnPool
{
    /// <summary>
    /// 몬스터 ID를 몬스터 레벨별로 분류하여 저장한다.
    /// </summary>
    public Dictionary<int, List<int>> Pools = new Dictionary<int, List<int>>();
    List<int> AllMobsID = new List<int>();

    public void ResetPools()
    {
        Pools.Clear();
    }

    /// <summary>
    /// Monster IDs of chapter N lie strictly between N*100 and N*100+100, e.g. chapter 3 takes
    /// 301..399; 300 and 400 are excluded.
    /// </summary>
    public void InitSpawnPool(int _actNum)
    {
        Pools.Clear();

        int minNum = _actNum * 100; int maxNum = minNum + 100;

        List<MonsterData> mobLv = (DB.DB_MonsterData.FindAll(d => d.ID > minNum && d.ID < maxNum));
        for (int i = 0; i < mobLv.Count; ++i)
        {
            if (false == Pools.ContainsKey(mobLv[i].Lv))
            {
                Pools.Add(mobLv[i].Lv, new List<int>());
            }

            // Skips duplicate IDs so a repeated table row does not raise that monster's pick
            // chance.
            if (false == Pools[mobLv[i].Lv].Contains(mobLv[i].ID))
            {
                Pools[mobLv[i].Lv].Add(mobLv[i].ID);
            }
        }
    }

    /// <summary>
    /// 0부터 스폰할 몬스터 레벨 중에 랜덤한 몬스터 ID가 key lv에 있는 몬스터 ID 중에서 랜덤으로 선택
    /// </summary>
    public int GetRandomMonsterID(int Lv)
    {
        // Throws if no monster of this level exists in the current chapter; InitSpawnPool must run
        // first.
        return Pools[Lv][UnityEngine.Random.Range(0, Pools[Lv].Count)];
    }

    public MonsterData GetRadomMonsterData(int Lv)
    {
        int id = Pools[Lv][UnityEngine.Random.Range(0, Pools[Lv].Count)];

        for (int i = 0; i < DB.DB_MonsterData.Count; i++)
        {
            if (DB.DB_MonsterData[i].ID == id)
            {
                return DB.DB_MonsterData[i];
            }
        }

        return null;
    }

    public List<int> GetMonsterIDs()
    {
        // The same list instance is cleared and refilled on every call, so a caller holding an
        // earlier result sees it change.
        AllMobsID.Clear();
        // Only pool keys 0, 1 and 2 are collected; monsters of any other level are left out.
        for (int i = 0; i < 3; ++i)
        {
            if (false == Pools.ContainsKey(i))
            {
                continue;
            }

            for (int j = 0; j < Pools[i].Count; ++j)
            {
                AllMobsID.Add(Pools[i][j]);
            }
        }

        return AllMobsID;
    }
}
