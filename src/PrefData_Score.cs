using System;

/// <summary>
/// Snapshot of each mode's best record; the two long fields are the point-based modes whose scores
/// can grow past int.
/// </summary>
[Serializable]
public class PrefData_Score
{
    public int Standard_MaxStage;           //        일반 모드 최고 라운드 기록
    public int ReturnShot_Score;            //        리턴샷 모드 최고 점수 기록
    public int OneShot_Score;               //        일발필살 모드 최고 점수 기록
    public long TimeAttack_Score;           //        타임어택 모드 최고 점수 기록
    public int BossArena_MaxStage;          //        보스 아레나 모드 최고 라운드 기록 
    public long MonsterFest_Score;          //        몬스터 페스티벌 모드 최고 점수 기록

    //=== Constructor ===
    public PrefData_Score()
    {

    }

    //=== Data Serialize ===
    public void SerializeData(ScoreData _data)
    {
        this.Standard_MaxStage = (int)_data.Standard_MaxStage;               //        일반 모드 최고 라운드 기록
        this.ReturnShot_Score = (int)_data.ReturnShot_Score;                    //        리턴샷 모드 최고 점수 기록
        this.OneShot_Score = (int)_data.OneShot_Score;                          //        일발필살 모드 최고 점수 기록
        // Kept as long so a large time-attack score is not narrowed by the cast.
        this.TimeAttack_Score = (long)_data.TimeAttack_Score;                   //        타임어택 모드 최고 점수 기록
        this.BossArena_MaxStage = (int)_data.BossArena_MaxStage;                //        보스 아레나 모드 최고 라운드 기록 
        this.MonsterFest_Score = (long)_data.MonsterFest_Score;                 //        몬스터 페스티벌 모드 최고 점수 기록
    }
}
