/*
 * Checks weapon upgrades in two ways. One is the inventory's upgrade panel, where the button is
 * held and released as a player would. The other is a direct call to Upgrader.Upgrade, whose
 * result codes show success, paid failure and each cap. InInventory applies cheat codes, opens
 * lobby menu 0 and picks item 1, which Inventory.Weapon(1) then returns.
 */
using Xunit;

public class UpgradeTests
{
    const string Panel = "Canvas/Pnl_Upgrade/";

    static GameRun InInventory(params string[] codes)
    {
        var run = GameRun.Lobby(Play.TutorialDone());
        run.Type(codes);
        run.Do("press UI_Manager.Btn_Show_LobbyMenu 0");
        run.Pick(1);
        return run;
    }

    /// <summary>Holds the upgrade button long enough for one try, then lets go.</summary>
    static void Hold(GameRun run, UpgradeType type)
    {
        // The int value of the upgrade type selects the panel mode. The release and the 0.1 s wait
        // let the panel show its result.
        run.Do("press UI_Panel_Inventory.Btn_ShowUpgradePnl " + (int)type, "press UI_Panel_Upgrade.Btn_PointerDown", "wait 1.1",
               "press UI_Panel_Upgrade.Btn_PointerUp", "wait 0.1");
    }

    [Fact]
    public void HoldingTheButtonLevelsTheWeaponUpAndChargesTheGold()
    {
        using (var run = InInventory("add gold 100000"))
        {
            var weapon = Inventory.Weapon(1);
            Hold(run, UpgradeType.LevelUp);
            Assert.Equal("Upgrade succeeded!", run.Text(Panel + "Txt_Msg"));
            Assert.Equal("+1", run.Text(Panel + "Txt_BMR_Level"));
            Assert.Equal(2, (int)weapon.Lv_Base);
            // Going from level 1 to 2 costs 420 gold, and the next level's shown cost doubles to
            // 840.
            Assert.Equal(100000L - 420, (long)DataManager.User_Gold);
            Assert.Equal("-840", run.Text(Panel + "Txt_Cost").Split(" | ")[0]);
        }
    }

    [Fact]
    public void WithoutTheMoneyTheUpgradeIsRefusedAndNothingChanges()
    {
        using (var run = InInventory())
        {
            // Without cheat codes the gold is 0, so the level-up is refused and both the level and
            // the balance stay unchanged.
            Hold(run, UpgradeType.LevelUp);
            Assert.Equal("Not enough gold.", run.Text(Panel + "Txt_Msg"));
            Assert.Equal(1, (int)Inventory.Weapon(1).Lv_Base);
            Assert.Equal(0L, (long)DataManager.User_Gold);
        }
    }

    [Fact]
    public void GradeUpAddsAGradeAndAFailedEvolutionStillCharges()
    {
        using (var run = InInventory("add money 1000000", "add soul 5000"))
        {
            var weapon = Inventory.Weapon(1);
            var upgrader = new Upgrader();
            var data = DB.GetBMRmData(weapon);
            int grade = (int)weapon.Grade;
            // With enough money and soul, GradeUp succeeds and adds exactly one grade.
            Assert.Equal(UpgradeResultCode.Success, upgrader.Upgrade(UpgradeType.GradeUp, weapon, data));
            Assert.Equal(grade + 1, (int)weapon.Grade);

            long diamonds = DataManager.User_Diamond;
            // This Evolution fails but is still paid: the ID stays 1 and 100 diamonds are spent.
            Assert.Equal(UpgradeResultCode.Fail_Paid, upgrader.Upgrade(UpgradeType.Evolution, weapon, data));
            Assert.Equal(1, (int)weapon.ID);
            Assert.Equal(diamonds - 100, (long)DataManager.User_Diamond);
        }
    }

    [Fact]
    public void TheCapsStopGradeSkillsAndRarity()
    {
        using (var run = InInventory("add money 100000000", "add bmr 40190000"))
        {
            var upgrader = new Upgrader();
            var weapon = Inventory.Weapon(1);
            var data = DB.GetBMRmData(weapon);
            // With no second skill, a reroll returns Fail_SkillNOT. Two enchants pass and fill
            // ID_Skill_2, a third returns Fail_SkillMAX, and a reroll then passes.
            Assert.Equal(UpgradeResultCode.Fail_SkillNOT, upgrader.Upgrade(UpgradeType.SkillReroll, weapon, data));
            Assert.Equal(UpgradeResultCode.Pass, upgrader.Upgrade(UpgradeType.SkillEnchance, weapon, data));
            Assert.Equal(UpgradeResultCode.Pass, upgrader.Upgrade(UpgradeType.SkillEnchance, weapon, data));
            Assert.NotEqual(0, (int)weapon.ID_Skill_2);
            Assert.Equal(UpgradeResultCode.Fail_SkillMAX, upgrader.Upgrade(UpgradeType.SkillEnchance, weapon, data));
            Assert.Equal(UpgradeResultCode.Pass, upgrader.Upgrade(UpgradeType.SkillReroll, weapon, data));

            // At grade 10, GradeUp returns Fail_GradeMAX.
            weapon.Grade = 10;
            Assert.Equal(UpgradeResultCode.Fail_GradeMAX, upgrader.Upgrade(UpgradeType.GradeUp, weapon, data));
            var legend = Inventory.Weapon(401);
            // Evolution of weapon 401 returns Fail_RarityMAX.
            Assert.Equal(UpgradeResultCode.Fail_RarityMAX, upgrader.Upgrade(UpgradeType.Evolution, legend, DB.GetBMRmData(legend)));
        }
    }
}
