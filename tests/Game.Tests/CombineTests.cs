/*
 * Drives the combine panel end to end through GameRun. A helper builds a lobby run whose console
 * codes set the best stage, the money and three materials, then opens the panel and picks the
 * first recipe. Each test then fills material slots from the inventory and presses create. Results
 * are checked in DataManager's weapon list and money, in the success percentage and in the message
 * label.
 */
using System.Linq;
using Xunit;

public class CombineTests
{
    /// <summary>
    /// Path of the message label that shows refusals; the last test reads it twice.
    /// </summary>
    const string Label = "Canvas/CanvasLayer4/MsgWindow/Label/LabelText";

    /// <summary>Best stage 100, money, and the three materials of recipe 501 at the given level code.</summary>
    static GameRun AtTheCombinePanel(string level, bool money = true)
    {
        var run = GameRun.Lobby(Play.TutorialDone());
        // With money false the code "add gold 0" still goes through the console but leaves the
        // money at zero, which leads to the gold refusal later.
        run.Type("score standard 100", money ? "add money 1000000" : "add gold 0",
                 "add bmr 04019" + level, "add bmr 04029" + level, "add bmr 03019" + level);
        run.Do("press UI_Manager.Btn_Show_LobbyMenu 1", "wait 0.3", "click CombineMixItem 1");
        return run;
    }

    /// <summary>
    /// Fills the slots from "from" up to count - 1, taking the first inventory cell each time. For
    /// example, PutMaterials(run, 3, 2) fills only slot 2.
    /// </summary>
    static void PutMaterials(GameRun run, int count, int from = 0)
    {
        for (int slot = from; slot < count; slot++)
            run.Do("press UI_Panel_Combine.Btn_SelectMaterialSlot " + slot, "click InvenSlot 1", "wait 0.2");
    }

    [Fact]
    public void TheMaterialsOfARecipeBecomeItsMythicalWeapon()
    {
        using (var run = AtTheCombinePanel("9998"))
        {
            PutMaterials(run, 3);
            Assert.Equal("100%", run.Text("Canvas/CanvasLayer1/Pnl_Combine/Txt_Perc"));
            run.Do("press UI_Panel_Combine.Btn_CreateCombineItem", "wait 5");
            var ids = DataManager.User_BMRList.bmrs.Select(b => (int)b.ID).ToList();
            // The starting weapon (ID 1) stays, and the three materials are replaced by the single
            // result 501.
            Assert.Equal(new[] { 1, 501 }, ids);
            // Combine costs 10000 gold and 100 diamonds out of the 1000000 of each that "add
            // money" gave.
            Assert.Equal(1000000L - 10000, (long)DataManager.User_Gold);
            Assert.Equal(1000000L - 100, (long)DataManager.User_Diamond);
            run.Do("press UI_Panel_Combine.Btn_CloseResultCombine");
        }
    }

    [Fact]
    public void AFailedCombineCostsTheMaterialsLevelsAndTheMoney()
    {
        using (var run = AtTheCombinePanel("0099"))
        {
            PutMaterials(run, 3);
            // The third argument is the decimal precision of the float comparison.
            Assert.Equal(4.5f, new CombineCreator().GetSuccessProbablyPercent(UI_Manager.Instance.Pnl_Combine.SelectMaterialsINum), 3);
            run.Do("press UI_Panel_Combine.Btn_CreateCombineItem", "wait 5");
            Assert.Equal(4, DataManager.User_BMRList.Count);
            foreach (var b in DataManager.User_BMRList.bmrs.Skip(1))
                Assert.InRange((int)b.Lv_Base, 100 - 33, 100 - 16);
            Assert.Equal(1000000L - 10000, (long)DataManager.User_Gold);
        }
    }

    [Fact]
    public void AnItemInOneSlotIsNotOfferedForAnotherSlotOfTheSameMaterial()
    {
        using (var run = AtTheCombinePanel("9998"))
        {
            // Slot 1 is made to ask for material 401. With slot 0 filled, opening slot 1 must then
            // list no inventory cell at all.
            Selected.SelectCombine.mixData.Slot[1] = 401;
            PutMaterials(run, 1);
            run.Do("press UI_Panel_Combine.Btn_SelectMaterialSlot 1", "wait 0.2");
            Assert.DoesNotContain(UnityEngine.Engine.Objects, g => g.activeInHierarchy && g.name == "InvenSlot");
        }
    }

    [Fact]
    public void CombineIsRefusedBeforeStageOneHundredAndWithoutMaterialsOrMoney()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Do("press UI_Manager.Btn_Show_LobbyMenu 1");
            // No score was typed, so the best stage is below 100 and the panel must stay shut.
            Assert.Equal("Combine opens after stage 100.", run.Text("Canvas/CanvasLayer4/MsgWindow/Box00/MsgBoxText"));
            Assert.False(UI_Manager.Instance.Pnl_Combine.gameObject.activeSelf);
        }
        using (var run = AtTheCombinePanel("9998", money: false))
        {
            PutMaterials(run, 2);
            run.Do("press UI_Panel_Combine.Btn_CreateCombineItem");
            // Two of the three slots are filled, so the missing material is refused before the
            // money is checked.
            Assert.Equal("Materials are missing.", run.Text(Label));
            PutMaterials(run, 3, 2);
            run.Do("wait 1", "press UI_Panel_Combine.Btn_CreateCombineItem");
            Assert.Equal("Not enough gold.", run.Text(Label));
            // Neither refusal used anything up: the starting weapon and the three materials are
            // all still there.
            Assert.Equal(4, DataManager.User_BMRList.Count);
        }
    }
}
