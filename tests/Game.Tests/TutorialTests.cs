/*
 * Walks a new profile through each tutorial, pressing Next and doing the actions each step asks
 * for while checking the step text. A restart must then show no tutorial. The second test checks
 * which PlayerPrefs tutorial values make Check_Tutorial return true or false.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    const string Step = "Canvas/CanvasLayer4/RootTutorial(Clone)/Txt_TutorialMsg";

    /// <summary>
    /// The 0.3 s after each press lets the next step's text appear before it is read.
    /// </summary>
    static void Next(GameRun run, int times = 1)
    {
        for (int i = 0; i < times; i++) run.Do("press TutorialObject.Btn_ClickNext", "wait 0.3");
    }

    [Fact]
    public void ANewProfileIsWalkedThroughTheTutorialsWhichThenStayDone()
    {
        string prefs;
        using (var run = new GameRun())
        {
            prefs = run.Prefs;
            // Seventeen seconds cover loading and the start of the battle tutorial.
            run.Do("wait 17");
            Assert.Equal("Tutorial step 100", run.Text(Step));
            Next(run);
            Assert.Equal("Tutorial step 101", run.Text(Step));
            Next(run);
            run.Do("wait 7");
            Assert.Equal("Tutorial step 102", run.Text(Step));
            Next(run, 2);
            run.ThrowAt(ObjTr.MapCenterPoint);
            run.Do("wait 5");
            Assert.Equal("Tutorial step 104", run.Text(Step));
            Next(run);
            // Hunting clears the tutorial round so that step 105 can appear.
            run.Hunt(60);
            run.Do("wait 3");
            Assert.Equal("Tutorial step 105", run.Text(Step));
            Next(run);
            // Gold is read before the reward, so the comparison isolates the 5000 tutorial bonus.
            long earned = DataManager.User_Gold;
            run.Do("wait 4");
            Assert.Equal("Tutorial complete! 5000 gold.", run.Text("Canvas/CanvasLayer4/MsgWindow/Box00/MsgBoxText"));
            run.Do("click Ok");
            Assert.Equal(earned + 5000, (long)DataManager.User_Gold);
            // The battle tutorial is marked done by storing 1 under TUTORIAL_BATTLE.
            Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_BATTLE"));

            run.Do("press UI_Manager.Btn_Show_LobbyMenu 0", "wait 0.3");
            Assert.Equal("Tutorial step 200", run.Text(Step));
            Next(run, 11);
            run.Do("press UI_Manager.Btn_Close_LobbyMenu", "press UI_Manager.Btn_Show_LobbyMenu 2", "wait 0.3");
            Assert.Equal("Tutorial step 400", run.Text(Step));
            Next(run, 6);
            run.Do("press UI_Manager.Btn_Close_LobbyMenu", "press UI_Manager.Btn_Show_LobbyMenu 3", "wait 0.3");
            Assert.Equal("Tutorial step 500", run.Text(Step));
            Next(run, 5);
            Assert.False(TutorialCtrl.Check_Tutorial());
        }
        using (var run = GameRun.Lobby(prefs))
        {
            // After the restart there must be no TutorialObject and no step text.
            Assert.Null(Object.FindObjectOfType<TutorialObject>());
            Assert.Null(run.Text(Step));
        }
    }

    [Fact]
    public void TheTutorialIsDoneOnlyWhenBattleShopAndOptionAreOneAndInventoryIsSet()
    {
        using (var run = GameRun.Lobby())
        {
            foreach (var key in new[] { "TUTORIAL_BATTLE", "TUTORIAL_SHOP", "TUTORIAL_OPTION" }) PlayerPrefs.SetInt(key, 1);
            Assert.True(TutorialCtrl.Check_Tutorial());
            // On a new profile, the three keys at 1 give true. Setting INVEN to -1 turns the
            // result false, and setting SHOP to 2 turns it true again.
            PlayerPrefs.SetInt("TUTORIAL_INVEN", -1);
            Assert.False(TutorialCtrl.Check_Tutorial());
            PlayerPrefs.SetInt("TUTORIAL_SHOP", 2);
            Assert.True(TutorialCtrl.Check_Tutorial());
        }
    }
}
