/*
 * Exercises the inventory panel through GameRun on a profile holding the starting weapon plus a
 * second one. Cells are picked by weapon instance number, buttons are pressed, and the results are
 * read from the weapon data objects, the money fields and the panel's texts and widgets. Some
 * tests set fields on a weapon's data directly before picking it, so that the panel works on those
 * values.
 */
using UnityEngine;
using Xunit;

public class InventoryTests
{
    const string Panel = "Canvas/CanvasLayer1/Pnl_Inventory/";

    static GameRun WithSecondWeapon()
    {
        var run = GameRun.Lobby(Play.TutorialDone());
        // Adds the weapon that Inventory.Weapon(2) finds, then opens lobby menu 0, the inventory.
        run.Type("add bmr 200000");
        run.Do("press UI_Manager.Btn_Show_LobbyMenu 0", "wait 0.2");
        return run;
    }

    [Fact]
    public void TheCellsShowBothWeaponsTheSecondIsEquippedAndTheFirstSold()
    {
        using (var run = WithSecondWeapon())
        {
            var second = Inventory.Weapon(2);
            run.Pick((int)second.INumber);
            Assert.Equal("Boomerang 2", run.Text(Panel + "BmrName"));
            // Switches to the detailed view, where the total damage text appears.
            run.Do("press UI_Panel_Inventory.Btn_ViewInfoChange true");
            Assert.NotNull(run.Text(Panel + "BmrTotalDmgText"));
            run.Do("click Btn_Equip");
            Assert.Contains("Boomerang 2", run.Text("Canvas/CanvasLayer1/TopInfo/txt_L"));
            Assert.Equal(1, (int)second.isEquip);

            var first = Inventory.Weapon(1);
            // The price is taken before the sale. Gold starts at zero on this profile, so
            // afterwards the gold must equal it.
            long price = ItemCreator.GetSellMoney(first, Rarity.Common);
            run.Pick((int)first.INumber);
            run.Do("click Btn_Destroy", "press UI_DestroyBMRWindow.Btn_Sell", "click Accpet", "wait 0.5");
            Assert.Equal(price, (long)DataManager.User_Gold);
            Assert.Equal(1, DataManager.User_BMRList.Count);
            // Only weapon 2 remains, now at index 0.
            Assert.Equal(2, (int)DataManager.User_BMRList.bmrs[0].ID);
        }
    }

    [Fact]
    public void TheEquippedWeaponCanNeitherBeEquippedAgainNorDestroyed()
    {
        using (var run = WithSecondWeapon())
        {
            run.Pick((int)Inventory.Weapon(1).INumber);
            var inventory = UI_Manager.Instance.Pnl_Inventory;
            // The starting weapon is equipped, so its destroy button is hidden and its equip
            // button is disabled. Picking weapon 2 shows and enables both.
            Assert.False(inventory.Btn_Destroy.activeInHierarchy);
            Assert.False(inventory.Btn_Equip.enabled);
            run.Pick((int)Inventory.Weapon(2).INumber);
            Assert.True(inventory.Btn_Destroy.activeInHierarchy);
            Assert.True(inventory.Btn_Equip.enabled);
        }
    }

    [Fact]
    public void DeletingTheSkillsCostsSoulsAndAnEmptyCellDeselects()
    {
        using (var run = WithSecondWeapon())
        {
            var weapon = Inventory.Weapon(1);
            weapon.ID_Skill_1 = 18;
            // Five souls above the deletion cost, so exactly 5 should remain after deleting.
            weapon.GetSoul = GameSetting.Cost_DeleteSkill + 5;
            run.Pick((int)weapon.INumber);
            run.Do("press UI_Panel_Inventory.Btn_SkillDeleteAll", "click Accpet");
            Assert.Equal(0, (int)weapon.ID_Skill_1);
            Assert.Equal(5, (int)weapon.GetSoul);
            // A second delete finds no skill and shows a message instead of charging again.
            run.Do("press UI_Panel_Inventory.Btn_SkillDeleteAll");
            Assert.Equal("No skill", run.Text("Canvas/CanvasLayer4/MsgWindow/Label/LabelText"));

            // Clicking an empty cell clears the selection and hides the info box.
            run.Do("click EmptySlot 1");
            Assert.False(Selected.IsSelecting_BMR);
            Assert.False(UI_Manager.Instance.Pnl_Inventory.BmrBasicInfo.activeSelf);
        }
    }

    [Fact]
    public void DisassemblyTurnsTheWeaponsSoulsIntoRefinedSoulsAndPartsByItsRarityRatios()
    {
        using (var run = WithSecondWeapon())
        {
            var second = Inventory.Weapon(2);
            second.GetSoul = 1000;
            // Grade factor: grade 0 gives 1, grade 9 gives 1.9.
            float grade = 1 + (int)second.Grade * 0.1f;
            run.Pick((int)second.INumber);
            run.Do("click Btn_Destroy", "press UI_DestroyBMRWindow.Btn_Disassemble", "click Accpet", "wait 0.5");
            Assert.Equal(1, DataManager.User_BMRList.Count);
            // Each range is a centre of 60, 10 or 30 from the 1000 souls, plus or minus a fifth,
            // times the grade factor. At factor 1 the first refined soul must be 48 to 72; the
            // third gets none.
            Assert.InRange((long)DataManager.User_RefinedSoul_1, (long)(48 * grade), (long)(72 * grade));
            Assert.InRange((long)DataManager.User_RefinedSoul_2, (long)(8 * grade), (long)(12 * grade));
            Assert.Equal(0L, (long)DataManager.User_RefinedSoul_3);
            Assert.InRange((long)DataManager.User_Parts, (long)(24 * grade), (long)(36 * grade));
            run.Do("press GetItemPanel.Btn_OkAndClose");
        }
    }
}
