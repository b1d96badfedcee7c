///
/// Manager들을 Coroutine Keyward
/// Manager's name is Tag.
///
using UnityEngine;

/// <summary>
/// Shared yield instructions and tag strings for coroutines.
/// </summary>
public class CoroutineKeyward
{
    /// <summary>
    /// Each WaitUntil is built once, when the class is first used, and every coroutine reuses it.
    /// Its lambda reads the static flag anew on each frame a coroutine is suspended on it, so the
    /// coroutine resumes on the first frame the condition holds.
    /// </summary>
    public static WaitUntil WAIT_LOADING = new WaitUntil(() => AppLoading.Instance.AllLoadDone == true);
    public static WaitUntil WAIT_PLAYING = new WaitUntil(() => GameManager.IsPlaying == true);
    public static WaitUntil WAIT_CURTAIN = new WaitUntil(() => UILoadingPanel.curtainIsDown == true);
    public static WaitUntil WAIT_SPAWNEND = new WaitUntil(()=> GameManager.IsSpawnDone == true);
    public static WaitUntil WAIT_ADS_DONE = new WaitUntil(() => UnityAdsHelper.IsRequestIng == false);
    public static WaitUntil WAIT_PURCHASE = new WaitUntil(() => InAppPurchaseManager.IsDoingPurchase == false);
    public static WaitUntil WAIT_CLOUD = new WaitUntil(() => CloudManager.IsProcessing == false);
    public static WaitUntil WAIT_SAVEDONE = new WaitUntil(() => DataManager.IsSaveDone == true);

    #region TAG
    public static string TAG_GAME_MGR = "GAMEMGR";
    public static string TAG_MOB_LIST = "MOBLIST";

    public static string TAG_LOADINGPNL = "LOADINGPNL";
    #endregion
}
