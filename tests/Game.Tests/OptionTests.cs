/*
 * Drives the lobby option panel through scripted GameRun commands and checks what each setting
 * changes. Several tests use two runs that share one prefs file, so settings saved in the first
 * run must come back in the second. The tests cover the language switch, accepting versus
 * cancelling option changes, cloud save and load with its cooldown, the damage-number toggle
 * during a round, and the Escape quit box. Each run is disposed before the next one starts on the
 * same prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionTests
{
    const string Msg = "Canvas/CanvasLayer4/MsgWindow/Box00/MsgBoxText";
    const string Notice = "AppFirstScene/app_LoadingText";

    [Fact]
    public void SwitchingToKoreanChangesTheLobbyAndTheNextStartsNotice()
    {
        string prefs;
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            prefs = run.Prefs;
            Assert.Equal("Options", run.Text("Canvas/CanvasLayer0/Btn_Menu3/Label"));
            // Dropdown index 0 is the Korean entry here. SetOption true applies the choice, after
            // which the menu label must show the Korean text.
            run.Do("click Btn_Menu3", "set dropdown_Language 0", "press UI_Panel_Option.SetOption true");
            Assert.Equal("설정", run.Text("Canvas/CanvasLayer0/Btn_Menu3/Label"));
        }
        // A plain GameRun starts from the first scene rather than the lobby, so the loading notice
        // can be read one second in.
        using (var run = new GameRun(prefs))
        {
            run.Do("wait 1");
            Assert.StartsWith("게임데이터는", run.Text(Notice));
        }
    }

    [Fact]
    public void AcceptedOptionsAreSavedAndReadAtTheNextStartWhileCancelledOnesRollBack()
    {
        string prefs;
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            prefs = run.Prefs;
            // Option 3 is checked through onHUD, so it is the toggle this test turns off before
            // accepting.
            run.Do("click Btn_Menu3", "set slider_BGM 0.25", "press UI_Panel_Option.OnValueChangeOption 3", "press UI_Panel_Option.SetOption true");
            Assert.False(OptionManager.Instance.onHUD);
            // SetOption false cancels, so the SFX slider moved to 0.5 must roll back to 1.
            run.Do("click Btn_Menu3", "set slider_SFX 0.5", "press UI_Panel_Option.SetOption false");
            Assert.Equal(1f, SoundManager.Volume_SFX);
            Profile.SkipTutorials();
        }
        using (var run = GameRun.Lobby(prefs))
        {
            Assert.Equal(0.25f, SoundManager.Volume_BGM);
            Assert.Equal(1f, SoundManager.Volume_SFX);
            Assert.False(OptionManager.Instance.onHUD);
            // onDMG was never touched, so it must still be on after the restart.
            Assert.True(OptionManager.Instance.onDMG);
        }
    }

    [Fact]
    public void ACloudLoadBringsBackTheSavedMoneyAndASecondLoadTooSoonWaits()
    {
        string prefs;
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            prefs = run.Prefs;
            run.Type("add gold 777");
            run.Do("click Btn_Menu3", "press UI_Panel_Option.Btn_SaveCloud", "click Accpet", "wait 1");
            Assert.Equal("Saved to the cloud.", run.Text(Msg));
            run.Do("click Ok");
            // Gold added after the cloud save should be lost: the load must restore the saved 777
            // and then request a quit.
            run.Type("add gold 1000");
            run.Do("press UI_Panel_Option.Btn_LoadCloud", "click Accpet", "wait 3");
            Assert.Equal("Loaded from the cloud. The game will restart.", run.Text(Msg));
            Profile.SkipTutorials();
            run.Do("click Ok");
            Assert.True(Engine.QuitRequested);
        }
        using (var run = GameRun.Lobby(prefs))
        {
            // Only the 777 from the cloud save remains, because the load replaced the later 1000.
            Assert.Equal(777L, (long)DataManager.User_Gold);
            run.Do("click Btn_Menu3", "press UI_Panel_Option.Btn_LoadCloud");
            // The first load started a cooldown, so an immediate second load is refused with a
            // message giving the minutes left to wait.
            Assert.StartsWith("You can load again in 9 min", run.Text(Msg));
        }
    }

    [Fact]
    public void WithDamageNumbersOffHitsShowNone()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Do("click Btn_Menu3", "press UI_Panel_Option.OnValueChangeOption 4", "press UI_Panel_Option.SetOption true");
            run.StartRound();
            bool shown = false;
            // Runs at most 40 steps of 0.1 s and stops early once the field is clear. A throw is
            // made only when the boomerang is ready.
            for (int i = 0; i < 40 && MonsterList.Count > 0; i++)
            {
                if (BMR.Instance.throw_Ready) run.ThrowAt(MonsterList.LiveMonsterList[0].transform.position);
                run.Do("wait 0.1");
                // An active DMG_Text object in any single sample is enough to fail the test.
                shown |= Engine.Objects.Any(g => g.activeInHierarchy && g.name == "DMG_Text");
            }
            // Earning gold proves the hits landed, so missing damage text cannot be explained by
            // missed throws.
            Assert.True(UI_Manager.Instance.Pnl_InGameInfo._gold > 0);
            Assert.False(shown);
        }
    }

    [Fact]
    public void EscapeInTheLobbyOpensTheQuitBoxAndYesQuits()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Do("key Escape");
            Assert.True(UI_MsgWindow.Instance.MsgBox_AppQuit.activeInHierarchy);
            run.Do("click Yes", "wait 0.5");
            Assert.True(Engine.QuitRequested);
        }
    }
}
