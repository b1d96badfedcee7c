/*
 * Tests the mission list through GameRun. Progress is produced by real play (hunting a round), by
 * shop and upgrade actions, and by writing DataManager fields directly. Rewards are then claimed
 * by clicking the mission's enabled claim button, as the player would. Mission rows are found by
 * ID among the SCV_MissionItem components, and their labels and the achievement counters are
 * checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// First throws if no row has that ID.
    /// </summary>
    static SCV_MissionItem Mission(int id)
    {
        return Object.FindObjectsOfType<SCV_MissionItem>().First(m => m.ID == id);
    }

    /// <summary>Clicks the claim button of a mission, as the player would; false when it is not clickable.</summary>
    static bool Claim(GameRun run, int id)
    {
        // Only buttons that are active and enabled count, in engine object order, so the number
        // given to click is a position in this filtered list.
        var enabled = Engine.Objects.Where(g => g.activeInHierarchy && g.name == "btn_RewardGet")
            .Select(g => g.GetComponent<UnityEngine.UI.Button>()).Where(b => b.enabled).ToList();
        // FindIndex gives -1 when no enabled button belongs to the mission, which makes n 0.
        int n = enabled.FindIndex(b => b.GetComponentInParent<SCV_MissionItem>().ID == id) + 1;
        if (n == 0) return false;
        run.Do("click btn_RewardGet " + n, "wait 0.2");
        return true;
    }

    [Fact]
    public void KillsOfARoundShowInTheKillMissionWhoseReachedTierIsClaimed()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.StartRound();
            // Hunts for up to 80 seconds, then leaves with false, waits for the lobby and opens
            // the missions menu (4).
            run.Hunt(80);
            run.Do("press UI_Manager.Btn_InGame_ExitToLobby false", "wait 3", "press UI_Manager.Btn_Show_LobbyMenu 4", "wait 0.5");
            int kills = (int)DataManager.User_Achievement.MaxKill_Normal;
            Assert.True(kills >= 5);
            // Progress reads as kills over the first target: 7 kills would show "7/5".
            Assert.Equal(kills + "/5", Mission(2).txt_Progress.text);

            long rs2 = DataManager.User_RefinedSoul_2;
            Assert.True(Claim(run, 2));
            // The first tier pays 10 of the second refined soul and moves the row to level 2,
            // stored as RewardProgress[2] = 1.
            Assert.Equal(rs2 + 10, (long)DataManager.User_RefinedSoul_2);
            Assert.Equal("Lv.2", Mission(2).txt_Lv.text);
            Assert.Equal(1, (int)DataManager.User_Achievement.RewardProgress[2]);
        }
    }

    [Fact]
    public void AnUnreachedTierCannotBeClaimedAndTheLastTierEndsTheMission()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Do("press UI_Manager.Btn_Show_LobbyMenu 4", "wait 0.5");
            long gold = DataManager.User_Gold;
            // A new profile has no boss kills, so mission 3's button is not clickable and no gold
            // moves.
            Assert.False(Claim(run, 3));
            Assert.Equal(gold, (long)DataManager.User_Gold);

            DataManager.User_Achievement.MaxKill_Boss = 100;
            for (int tier = 1; tier <= 3; tier++)
            {
                // The kill count was written outside the UI, so the row is refreshed before each
                // claim to enable its button.
                Mission(3).RefreshSCV();
                Assert.True(Claim(run, 3));
            }
            Assert.Equal("Lv. MAX", Mission(3).txt_Lv.text);
            // After the third tier the row shows MAX and offers nothing to claim.
            Assert.False(Claim(run, 3));
        }
    }

    [Fact]
    public void PlayIsCountedUnderTheNamesTheMissionsRead()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.Type("add money 100000");
            // Buys the first item of shop tab 1 and confirms it, which should count one purchase.
            run.Do("press UI_Manager.Btn_Show_LobbyMenu 2", "press UI_Panel_Shop.Btn_ChangeTap 1", "wait 0.2",
                   "click btn_Purchase 1", "click Accpet", "wait 0.5", "press GetItemPanel.Btn_OkAndClose", "wait 1");
            Assert.Equal(1, (int)DataManager.User_Achievement.BuyCount);
            new Upgrader().Upgrade(UpgradeType.LevelUp, Inventory.Weapon(1), DB.GetBMRmData(1));
            Assert.Equal(1, (int)DataManager.User_Achievement.UpgradeCount);
            // One level-up from level 1 records 2 as the highest upgrade level.
            Assert.Equal(2, (int)DataManager.User_Achievement.MaxUpgradeLv);

            StatisticsManager.Instance.ClearGame(G_GameMode.RETURNSHOT, 7, G_ResultType.StageClear);
            Assert.Equal(7, (int)DataManager.User_Achievement.ReturnShotScore);
            // A failed game with the higher score 9 must leave the stored 7.
            StatisticsManager.Instance.ClearGame(G_GameMode.RETURNSHOT, 9, G_ResultType.Fail);
            Assert.Equal(7, (int)DataManager.User_Achievement.ReturnShotScore);
            run.Do("press UI_Manager.Btn_Close_LobbyMenu", "press UI_Manager.Btn_Show_LobbyMenu 4", "wait 0.5");
            // Mission 9 reads the Return Shot score: 7 against a target of 5.
            Assert.Equal("7/5", Mission(9).txt_Progress.text);
        }
    }
}
