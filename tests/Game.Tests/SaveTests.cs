/*
 * Checks persistence across restarts by running the game twice on one prefs file. The tests cover
 * a full profile round trip, a pending cloud bundle applied at start, the contents of a
 * first-start profile, and a save edited outside the game. The tampering test edits the prefs file
 * directly as JSON. It then expects the game to quit and flag a cheater, and the edited value to
 * stay in the file.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class SaveTests
{
    [Fact]
    public void TheProfileComesBackAtTheNextStart()
    {
        string prefs;
        using (var first = GameRun.Lobby(Play.TutorialDone()))
        {
            prefs = first.Prefs;
            Profile.SkipTutorials();
        }
        using (var run = GameRun.Lobby(prefs))
        {
            run.Type("add gold 4321", "add diamond 12", "add bmr 200000", "score standard 6");
            run.Do("press UI_Manager.Btn_Show_LobbyMenu 0");
            // Picks the slot by the INumber of Inventory.Weapon(2), then equips it. The second run
            // checks this through the equipped ID 2 and the Boomerang 2 label.
            run.Pick((int)Inventory.Weapon(2).INumber);
            run.Do("click Btn_Equip", "press UI_Manager.Btn_Close_LobbyMenu");
            // These achievement fields are set directly and must read back unchanged after the
            // restart.
            DataManager.User_Achievement.MaxKill_Normal = 9;
            DataManager.User_Achievement.RewardProgress[2] = 1;
            Profile.SkipTutorials();
            run.Do("quit");
        }
        using (var run = GameRun.Lobby(prefs))
        {
            Assert.Equal(4321L, (long)DataManager.User_Gold);
            Assert.Equal(12L, (long)DataManager.User_Diamond);
            Assert.Equal(2, DataManager.User_BMRList.Count);
            Assert.Equal(2, (int)BMR.Instance.bmr_Data.ID);
            Assert.Contains("Boomerang 2", run.Text("Canvas/CanvasLayer1/TopInfo/txt_L"));
            Assert.Equal(6, (int)DataManager.User_ScoreInfo.Standard_MaxStage);
            Assert.Equal(9, (int)DataManager.User_Achievement.MaxKill_Normal);
            Assert.Equal(1, (int)DataManager.User_Achievement.RewardProgress[2]);
        }
    }

    [Fact]
    public void APendingBundleIsAppliedBeforeLoadingEndsAndThenDropped()
    {
        string prefs;
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            prefs = run.Prefs;
            Profile.SkipTutorials();
            run.Type("add gold 4321");
            run.Do("click Btn_Menu3", "press UI_Panel_Option.Btn_SaveCloud", "click Accpet", "wait 1", "click Ok");
            // Stores the cloud copy as a pending bundle. The gold added after it must be replaced
            // by the bundle at the next start.
            DataManager.Instance.PreserveNewDataLoad(NPBinding.CloudServices.GetString("SaveData"));
            run.Type("add gold 1000");
            run.Do("quit");
        }
        // A plain GameRun goes through loading, which is where the bundle must be applied.
        using (var run = new GameRun(prefs))
        {
            run.Do("wait 15");
            // The bundle's 4321 must win over the later extra 1000, and the TEMP key must be gone
            // from the secure prefs once the bundle is used.
            Assert.Equal(4321L, (long)DataManager.User_Gold);
            Assert.Equal("4321", run.Text("Canvas/CanvasLayer1/TopInfo/MoneyInfo0"));
            Assert.False(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("TEMP"));
        }
    }

    [Fact]
    public void AFirstStartMakesANewProfile()
    {
        using (var run = GameRun.Lobby())
        {
            Assert.Equal(1, DataManager.User_BMRList.Count);
            Assert.Equal(1, (int)DataManager.User_BMRList.bmrs[0].ID);
            Assert.Equal(1, (int)DataManager.User_BMRList.bmrs[0].isEquip);
            // A new profile holds one equipped weapon with ID 1, the default inventory size and no
            // gold.
            Assert.Equal(GameSetting.Inventory_DefaultSize, DataManager.User_InventorySize);
            Assert.Equal(0L, (long)DataManager.User_Gold);
            // The first start marks the save type as Local and writes an AccountData key.
            Assert.Equal("Local", UnityEngine.PlayerPrefs.GetString("SaveType"));
            Assert.True(UnityEngine.PlayerPrefs.HasKey("AccountData"));
        }
    }

    [Fact]
    public void ATamperedSaveEndsTheGameWithoutSavingOverIt()
    {
        string prefs;
        using (var run = GameRun.Lobby())
        {
            prefs = run.Prefs;
            run.Type("add gold 100");
        }
        var json = JsonNode.Parse(File.ReadAllText(prefs)).AsObject();
        string score = json["ScoreData"].GetValue<string>();
        // Changes only the first character, using B when it is A and A otherwise, so the stored
        // value always differs from what the game wrote.
        string tampered = (score[0] == 'A' ? "B" : "A") + score.Substring(1);
        json["ScoreData"] = tampered;
        File.WriteAllText(prefs, json.ToJsonString());

        using (var run = new GameRun(prefs))
        {
            run.Do("wait 15");
            Assert.True(UnityEngine.Engine.QuitRequested);
            Assert.True(UnityEngine.Object.FindObjectOfType<Detector>().isCheater);
        }
        // The file still holds the tampered value, so the game did not save over it before
        // quitting.
        Assert.Equal(tampered, JsonNode.Parse(File.ReadAllText(prefs))["ScoreData"].GetValue<string>());
    }
}
