/*
 * Checks the game modes through GameRun. This covers unlocking Return Shot, the stage stepping
 * limits, and the rule that only the returning boomerang hurts in Return Shot. It also checks
 * Infinity's periodic banking of gold. Tests play by throwing at world points and by moving a
 * monster onto the boomerang directly, then read GameManager, the monster and DataManager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests
{
    const string Label = "Canvas/CanvasLayer4/MsgWindow/Label/LabelText";

    [Fact]
    public void ReturnShotIsLockedOnANewProfileAndOpensAfterAStandardClear()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            // Steps the mode selector once forward to Return Shot. Selecting it is refused with a
            // message and the mode panel stays closed.
            run.Do("press UI_GameStartMenu.Btn_ChangeMode 1");
            Assert.Equal("Return Shot", run.Text("Canvas/CanvasLayer0/GameStartMenu/Txt_NowMod"));
            run.Do("press UI_GameStartMenu.Btn_SelectMode");
            Assert.Equal("this mode locked", run.Text(Label));
            Assert.Null(run.Text("Canvas/CanvasLayer1/ModePanel/txt_Title"));

            run.Type("score standard 1");
            // After a standard clear is recorded, the same press opens the mode panel.
            run.Do("wait 2", "press UI_GameStartMenu.Btn_SelectMode");
            Assert.Equal("Return Shot", run.Text("Canvas/CanvasLayer1/ModePanel/txt_Title"));
        }
    }

    [Fact]
    public void TheStageStepsStopAtTheBestStageReachedPlusOne()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Type("score standard 3");
            // With best stage 3, the steps are clamped: +10 stops at 4, -1 gives 3, -10 stops at
            // 1.
            run.Do("press UI_GameStartMenu.Btn_SelectMode", "press ModePanel.Button_StageSelect 10");
            Assert.Equal(4, GameManager.NowStageID);
            run.Do("press ModePanel.Button_StageSelect -1");
            Assert.Equal(3, GameManager.NowStageID);
            run.Do("press ModePanel.Button_StageSelect -10");
            Assert.Equal(1, GameManager.NowStageID);
        }
    }

    [Fact]
    public void InReturnShotOnlyTheReturningBoomerangHurts()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Type("score standard 1");
            run.Do("press UI_GameStartMenu.Btn_ChangeMode 1");
            run.StartRound();
            Assert.Equal(G_GameMode.RETURNSHOT, GameManager.GameMode);
            var mob = MonsterList.LiveMonsterList[0];
            float hp = mob.HP;
            // Throws far above the centre, so at 0.3 seconds the boomerang is still going out.
            run.ThrowAt(ObjTr.MapCenterPoint + new Vector3(0, 20, 0));
            run.Do("wait 0.3");
            // Puts the monster on the outgoing boomerang; its HP must not change.
            mob.RootObject.m_Transform.position = BMR.Instance.transform.position;
            run.Do("wait 0.1");
            Assert.Equal(hp, mob.HP);
            run.Do("wait 0.6");
            // A second throw while it flies turns it back, as moveReturn shows.
            run.ThrowAt(ObjTr.MapCenterPoint);
            Assert.True(BMR.Instance.moveReturn);
            run.Do("wait 0.1");
            mob.RootObject.m_Transform.position = BMR.Instance.transform.position;
            run.Do("wait 0.1");
            // Touching the returning boomerang must hurt or kill.
            Assert.True(mob.HP < hp || mob.isDie);
        }
    }

    [Fact]
    public void InfinityBanksItsEarningsEverySixtySecondsWhileItGoesOn()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Type("score standard 1");
            // Stepping backwards wraps to Infinity.
            run.Do("press UI_GameStartMenu.Btn_ChangeMode -1");
            Assert.Equal("Infinity", run.Text("Canvas/CanvasLayer0/GameStartMenu/Txt_NowMod"));
            run.StartRound();
            // Before 60 seconds of play no gold has been banked.
            run.Hunt(50);
            Assert.Equal(0L, (long)DataManager.User_Gold);
            // Another 15 seconds passes the 60 second mark while the round still runs, so some
            // gold must be banked.
            run.Hunt(15);
            Assert.True(GameManager.IsPlaying);
            long banked = DataManager.User_Gold;
            Assert.True(banked > 0);
            // Leaving with true shows the result panel and keeps at least the banked gold.
            run.Do("press UI_Manager.Btn_InGame_ExitToLobby true", "wait 1");
            Assert.NotNull(run.Text("Canvas/CanvasLayer3/Pnl_GameResult/resultTxt"));
            Assert.True((long)DataManager.User_Gold >= banked);
        }
    }
}
