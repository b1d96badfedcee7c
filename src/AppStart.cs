/*
 * Sets a 60 fps target, single-touch input and a screen that never sleeps. On quit it nulls the
 * static wait handles and tags in CoroutineKeyward and clears static data held by DB, Selected and
 * DefString.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppStart : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 60;

        Input.multiTouchEnabled = false;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void OnApplicationQuit()
    {
        StaticFieldKill();
    }

    private void StaticFieldKill()
    {
        CoroutineKeyward.WAIT_LOADING = null;
        CoroutineKeyward.WAIT_PLAYING = null;
        CoroutineKeyward.WAIT_CURTAIN = null;
        CoroutineKeyward.WAIT_SPAWNEND = null;

        CoroutineKeyward.TAG_GAME_MGR = null;
        CoroutineKeyward.TAG_MOB_LIST = null;
        CoroutineKeyward.TAG_LOADINGPNL = null;

        DB.KillStaticField();
        Selected.Kill();
        DefString.str = null;
    }
}
