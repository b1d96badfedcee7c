/*
 * Checks the developer console and the test button through GameRun. Codes are typed into the
 * console and their effects are read back from DataManager, from the top money text and from the
 * console log. A last test checks the TestStack component's contents after loading.
 */
using System.Linq;
using Xunit;

public class DevTests
{
    const string Gold = "Canvas/CanvasLayer1/TopInfo/MoneyInfo0";

    [Fact]
    public void ConsoleCodesChangeTheMoneyAndTheWeaponsAndTheTestButtonGrantsNineteen()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            // "add bmr 40190000" adds one weapon after the starting one, which the asserts below
            // read as ID 401 at grade 9.
            run.Type("add gold 5000", "add bmr 40190000");
            Assert.Equal(5000L, (long)DataManager.User_Gold);
            Assert.NotEqual("0", run.Text(Gold));
            Assert.Equal(2, DataManager.User_BMRList.Count);
            Assert.Equal(401, (int)DataManager.User_BMRList.bmrs[1].ID);
            Assert.Equal(9, (int)DataManager.User_BMRList.bmrs[1].Grade);

            run.Do("press TEST.BTN_ASD");
            Assert.Equal(21, DataManager.User_BMRList.Count);
            // The test button adds 19 weapons after the first two, with IDs 401 to 419 in order.
            Assert.Equal(Enumerable.Range(401, 19), DataManager.User_BMRList.bmrs.Skip(2).Select(b => (int)b.ID));
        }
    }

    [Fact]
    public void CodesParseWithSpacesOrUnderscoresInAnyCaseAndBadOnesChangeNothing()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            // "add golf 5" (unknown word) and "add gold" (no amount) must change nothing. The two
            // score codes show that the last value is kept, not the highest: 9000, then 12.
            run.Type("Add_Diamond_7", "set gold 9", "add golf 5", "add gold", "score standard 9000", "score standard 12");
            Assert.Equal(7L, (long)DataManager.User_Diamond);
            Assert.Equal(9L, (long)DataManager.User_Gold);
            Assert.Equal(12, (int)DataManager.User_ScoreInfo.Standard_MaxStage);
            // An unknown weapon ID adds nothing, so only the starting weapon remains.
            run.Type("add bmr 99990000");
            Assert.Equal(1, DataManager.User_BMRList.Count);
            run.Do("press Dev_Editor.BTN_ViewDevMenu");
            // The log names applied codes in upper case with underscores and greys out the code it
            // could not apply.
            Assert.StartsWith(" | > Apply Cheat - CODE_ADD_DIAMOND_ | > Apply Cheat - CODE_SET_GOLD_ | > <color=#888888>add golf 5</color>",
                run.Text("Canvas/Dev_Editor/Obj_Console/Txt_Console"));
        }
    }

    [Fact]
    public void TheTestStackIsFilledAndReorderedByItsInvokes()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            var stack = UnityEngine.Object.FindObjectOfType<TestStack>();
            // Expects 50 entries, with 0 on top and 9999 at the bottom, while test2 stays empty.
            Assert.Equal(50, stack.test.Count);
            Assert.Equal(0, stack.test.Peek());
            Assert.Equal(9999, stack.test.Last());
            Assert.Empty(stack.test2);
        }
    }
}
