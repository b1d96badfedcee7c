/*
 * Exercises the lobby shop: each test opens it on a chosen tab with cheat codes applied, buys rows
 * by index with a confirming click, and checks balances, grants and refusals. Rows are addressed
 * by their position within a tab, so these tests depend on the shop's row order.
 */
using System.Linq;
using Xunit;

public class ShopTests
{
    const string Msg = "Canvas/CanvasLayer4/MsgWindow/Box00/MsgBoxText";

    /// <summary>
    /// Opens lobby menu 2 and switches to the requested tab. The 0.2 s wait lets the rows be built
    /// before a test clicks them.
    /// </summary>
    static GameRun InShop(int tab, params string[] codes)
    {
        var run = GameRun.Lobby(Play.TutorialDone());
        run.Type(codes);
        run.Do("press UI_Manager.Btn_Show_LobbyMenu 2", "press UI_Panel_Shop.Btn_ChangeTap " + tab, "wait 0.2");
        return run;
    }

    /// <summary>Clicks the row's buy button and says yes.</summary>
    static void Buy(GameRun run, int row)
    {
        run.Do("click btn_Purchase " + row, "click Accpet", "wait 0.5");
    }

    [Fact]
    public void AGoldBoxGivesAWeaponAndASpeedBonusChangesTheBoomerang()
    {
        // "add money 100000" sets up both gold and diamonds, since both balances are asserted
        // against 100000.
        using (var run = InShop(1, "add money 100000"))
        {
            Buy(run, 1);
            // Row 1 of tab 1 costs 3000 gold and adds a second weapon.
            Assert.Equal(100000L - 3000, (long)DataManager.User_Gold);
            Assert.Equal(2, DataManager.User_BMRList.Count);
            Assert.True(UI_Manager.Instance.Pnl_GetItem.gameObject.activeSelf);
            // The item panel is closed before switching back to tab 0.
            run.Do("press GetItemPanel.Btn_OkAndClose", "wait 1", "press UI_Panel_Shop.Btn_ChangeTap 0", "wait 0.2");

            float speed = BMR.Instance.bmr_MoveSpd;
            Buy(run, 2);
            // Row 2 of tab 0 costs 100 diamonds, raises BonusWeaponSpd to 1 and makes the
            // boomerang faster.
            Assert.Equal(1, (int)DataManager.User_ShopData.BonusWeaponSpd);
            Assert.Equal(100000L - 100, (long)DataManager.User_Diamond);
            Assert.True(BMR.Instance.bmr_MoveSpd > speed);
        }
    }

    [Fact]
    public void EachKindOfGrantArrives()
    {
        using (var run = InShop(0, "add money 100000"))
        {
            Buy(run, 1);
            // Row 1 of tab 0 grants the ShopGold amount from GameSetting.
            Assert.Equal(100000L + GameSetting.VariableValue_ShopGold, (long)DataManager.User_Gold);
            Buy(run, 7);
            // Row 7 costs 10 diamonds and gives 10 back, a net change of zero. A second later its
            // price text reads as a timer starting with 0h29m.
            Assert.Equal(100000L - 10 + 10, (long)DataManager.User_Diamond);
            run.Do("wait 1");
            Assert.StartsWith("0h29m", run.Text("Canvas/CanvasLayer1/Pnl_Shop/grid_ShopItem/ShopItem(Clone)/txt_Price", 7));
            Buy(run, 7); // the free diamond row's button is hidden while its timer runs
            run.Do("wait 1.1");
            Assert.True(ShopManager.Instance.isOn_BuffGold);

            run.Do("press UI_Panel_Shop.Btn_ChangeTap 1", "wait 0.2");
            Buy(run, 4);
            // Row 4 of tab 1 must grant more than 100000 refined soul.
            Assert.True((long)DataManager.User_RefinedSoul_1 > 100000);
            run.Do("press GetItemPanel.Btn_OkAndClose", "wait 1");

            int size = DataManager.User_InventorySize;
            // The extra inventory slot is bought from the inventory's ExtendSlot item and must
            // raise the size by exactly one.
            run.Do("press UI_Manager.Btn_Close_LobbyMenu", "press UI_Manager.Btn_Show_LobbyMenu 0", "click ExtendSlot(Clone)", "click Accpet", "wait 0.2");
            Assert.Equal(size + 1, DataManager.User_InventorySize);
        }
    }

    [Fact]
    public void TooLittleMoneyIsRefusedAndNothingIsSpent()
    {
        using (var run = InShop(1))
        {
            // No cheat codes are given, so the 3000-gold box is refused and no weapon is added.
            Buy(run, 1);
            Assert.Equal("Not enough gold.", run.Text(Msg));
            Assert.Equal(1, DataManager.User_BMRList.Count);
        }
    }

    [Fact]
    public void ACashRowGetsTheUnpaidAnswerAndGrantsNothing()
    {
        using (var run = InShop(2))
        {
            // The product list must already be initialized. The purchase then ends unpaid, grants
            // no diamonds and leaves IsDoingPurchase false.
            Assert.True(InAppPurchaseManager.Instance.isInitProductsList);
            Buy(run, 1);
            Assert.Equal("The purchase was not completed.", run.Text(Msg));
            Assert.Equal(0L, (long)DataManager.User_Diamond);
            Assert.False(InAppPurchaseManager.IsDoingPurchase);
        }
    }
}
