/*
 * Follows a fresh start from the first scene. The save notice must appear after one second, then
 * the lobby of a new profile with no money, Boomerang 1 and the Standard mode.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheNoticeShowsThenLoadingReachesTheLobbyOfANewProfile()
    {
        using (var run = new GameRun())
        {
            run.Do("wait 1");
            Assert.StartsWith("Game data will be saved on the device", run.Text("AppFirstScene/app_LoadingText"));
            run.Do("wait 15");
            Assert.Equal("0", run.Text("Canvas/CanvasLayer1/TopInfo/MoneyInfo0"));
            Assert.Contains("Boomerang 1", run.Text("Canvas/CanvasLayer1/TopInfo/txt_L"));
            Assert.Equal("Standard", run.Text("Canvas/CanvasLayer0/GameStartMenu/Txt_NowMod"));
        }
    }
}
