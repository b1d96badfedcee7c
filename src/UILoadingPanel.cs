using System.Collections.Generic;
using MEC;
using UnityEngine;

/// <summary>
/// Scene singleton for the curtain between the lobby and play: Show lowers it, curtainIsDown turns true once it
/// covers the screen, and it lifts itself once the switch behind it is made. At start the loading screen covers
/// the screen, so the curtain counts as down.
/// </summary>
public class UILoadingPanel : MonoBehaviour
{
    private static UILoadingPanel instance;
    public static UILoadingPanel Instance { get { return instance; } }

    public static bool curtainIsDown = true;
    public static bool BlockEscapeKey = false;

    public GameObject Curtain;
    public LoadingSmile Smile;

    private const float TimeDown = 0.5f;
    private const float TimeHold = 1.0f;

    void Awake()
    {
        instance = this;
        curtainIsDown = true;
        BlockEscapeKey = false;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <param name="_ToGame">true when play starts behind the curtain, false when the lobby comes back.</param>
    public void Show(bool _ToGame)
    {
        Timing.KillCoroutines(CoroutineKeyward.TAG_LOADINGPNL);
        curtainIsDown = false;
        BlockEscapeKey = true;
        Curtain.SetActive(true);
        Smile._Play();
        Timing.RunCoroutine(CurtainFlow(), CoroutineKeyward.TAG_LOADINGPNL);
    }

    private IEnumerator<float> CurtainFlow()
    {
        yield return Timing.WaitForSeconds(TimeDown);
        curtainIsDown = true;

        yield return Timing.WaitForSeconds(TimeHold);
        Curtain.SetActive(false);
        BlockEscapeKey = false;
    }
}
