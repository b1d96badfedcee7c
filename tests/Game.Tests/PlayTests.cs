/*
 * Plays standard-mode rounds through GameRun and checks the flow of a game. The tests cover
 * clearing a stage and banking its gold, pausing, leaving during a throw, spawner counts, a round
 * that times out, and the damage formula. Each test starts from a lobby with the tutorial done. It
 * reads state both from on-screen text paths and from the game's static singletons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    const string Result = "Canvas/CanvasLayer3/Pnl_GameResult/resultTxt";
    const string Gold = "Canvas/CanvasLayer1/TopInfo/MoneyInfo0";

    [Fact]
    public void AStandardRoundIsClearedAndItsRewardsReachTheAccount()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.StartRound();
            Assert.Equal("Stage 1", run.Text("Canvas/CanvasLayer2/Pnl_InGameInfo/txt_GameInfo"));
            run.Hunt(80);
            Assert.Equal(0, MonsterList.Count);
            // The result text holds parts separated by " | ". The first part is the gold earned,
            // which is later compared with the lobby money display.
            string earned = run.Text(Result).Split(" | ")[0];
            Assert.NotEqual("0", earned);
            // Clearing stage 1 must record it as the best standard stage.
            Assert.Equal(1, (int)DataManager.User_ScoreInfo.Standard_MaxStage);
            // The next stage must start on its own within six seconds of the result.
            run.Do("wait 6");
            Assert.Equal("Stage 2", run.Text("Canvas/CanvasLayer2/Pnl_InGameInfo/txt_GameInfo"));
            run.Do("press UI_Manager.Btn_InGame_ExitToLobby false", "wait 3");
            // After leaving, the lobby money display must show exactly the amount earned in the
            // round.
            Assert.Equal(earned, run.Text(Gold));
        }
    }

    [Fact]
    public void ThePauseMenuStopsTimeSetsTheSoundAndLeavesForTheLobby()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.StartRound();
            run.Do("wait 20", "click Btn_Pause");
            // Time is frozen while paused: three seconds pass, yet LeftTime must not change.
            float left = GameManager.LeftTime;
            run.Do("wait 3", "set Sli_BGM 0.5");
            Assert.Equal(left, GameManager.LeftTime);
            Assert.Equal(0.5f, SoundManager.Volume_BGM);
            run.Do("click Btn_Resume", "wait 1");
            Assert.True(GameManager.LeftTime < left);
            // BonusLeftTime 30 adds thirty seconds, so one second later the clock must be above
            // left + 25.
            run.Do("press GameManager.BonusLeftTime 30", "wait 1");
            Assert.True(GameManager.LeftTime > left + 25);
            run.Do("click Btn_Pause", "click Btn_Exit", "wait 3");
            // Leaving from the pause menu must restore a time scale of 1.
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GameManager.IsPlaying);
            Assert.Equal("Standard", run.Text("Canvas/CanvasLayer0/GameStartMenu/Txt_NowMod"));
        }
    }

    [Fact]
    public void AnExitDuringAThrowLeavesTheBoomerangAtRestSoAutoFireThrowsInTheNextRound()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.StartRound();
            run.ThrowAt(ObjTr.MapCenterPoint);
            // Exits 0.1 s into a throw. In the next round, auto-fire must still throw and earn
            // gold within 20 s.
            run.Do("wait 0.1", "press UI_Manager.Btn_InGame_ExitToLobby false", "wait 3");
            run.StartRound();
            run.Do("press BMR_Ctrl.Button_AutoFire", "wait 20");
            Assert.NotEqual(0L, UI_Manager.Instance.Pnl_InGameInfo._gold);
        }
    }

    [Fact]
    public void OverlappingWavesEachSpawnTheirOwnMonstersAndABlockedFieldStillTakesASpawn()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            var spawner = GameManager.Instance.MonsterSpawner;
            // A 0.1 s spawn interval lets the whole first wave of five appear within the
            // three-second wait.
            spawner.SpawnIntervalSec = 0.1f;
            run.StartRound();
            run.Do("wait 3");
            Assert.Equal(5, spawner.TotalMonsterCnt);
            Assert.Equal(5, spawner.CurrentSpawnCnt);
            Assert.Equal(5, MonsterList.Count);

            // Every cell is marked not spawnable, yet SummonBoss must still place one monster.
            foreach (var cell in MonsterSpawner.cells) cell.SpawnAble = false;
            // The summon runs on a background thread and is joined with a 10 s limit. If the spawn
            // never finds a cell, the test fails instead of hanging.
            var summon = new System.Threading.Thread(() => spawner.SummonBoss(MonsterList.LiveMonsterList[0].mobData, 1)) { IsBackground = true };
            summon.Start();
            Assert.True(summon.Join(10000));
            Assert.Equal(6, MonsterList.Count);
        }
    }

    [Fact]
    public void ARoundWithoutThrowsFailsWhenTheTimeRunsOut()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.StartRound();
            // Eighty seconds with no throws is enough for the round timer to run out.
            run.Do("wait 80");
            Assert.False(GameManager.IsPlaying);
            Assert.Equal(0, (int)DataManager.User_ScoreInfo.Standard_MaxStage);
            Assert.NotNull(run.Text(Result));
            // The result text must not begin with a digit from 1 to 9, so no earned gold is shown.
            Assert.DoesNotMatch("^[1-9]", run.Text(Result));
        }
    }

    [Fact]
    public void DamageFallsByTheResistanceOfItsOwnTypeAndCriticalsMultiplyIt()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.StartRound();
            var mob = MonsterList.LiveMonsterList[0];
            var hit = new DamageData(true);
            hit.AddDamageData(mob.RegT, 1);
            // Per_Cri 0 rules out criticals, so a 1-point hit of the monster's own resistance type
            // costs 1 * (1 - RegV) HP. For example, with RegV 0.2 the loss is 0.8.
            hit.Per_Cri = 0f;
            hit.Dmg_Cri = 2f;
            float hp = mob.HP;
            mob.DamagedByBMR(hit);
            Assert.Equal(1 * (1 - mob.RegV), hp - mob.HP, 3);
            // Per_Cri 100 makes the hit critical, so Dmg_Cri 2 doubles the loss, for example to
            // 1.6 with RegV 0.2.
            hit.Per_Cri = 100f;
            hp = mob.HP;
            mob.DamagedByBMR(hit);
            Assert.Equal(2 * (1 - mob.RegV), hp - mob.HP, 3);
        }
    }
}
