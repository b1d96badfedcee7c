/*
 * Runs the startup load as a singleton coroutine that starts each manager's init one frame apart.
 * It then waits until 13 named load entries have registered and every one reports 100. After that
 * it refreshes the money display, initializes the weapon and shop, and unloads unused assets.
 * Subsystems report through LoadStart and UpdateLoadProgress, keyed by string, and LoadProgress
 * averages those entries into the 0–1 value that Progress mirrors each frame. Instance is null
 * until Awake runs and again after OnDestroy.
 */
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AppLoading : MonoBehaviour
{
    private static AppLoading instance = null;
    public static AppLoading Instance
    {
        get
        {
            if (instance == null)
            {
                return null;
            }

            return instance;
        }
    }

    // Reading All Check!
    public Dictionary<string, float> LoadingStates = new Dictionary<string, float>();
    /// <summary>
    /// The start-up wait compares with equality, so exactly this many distinct keys must be
    /// registered through LoadStart before loading can finish.
    /// </summary>
    public const int AllLoadCount = 13;
    public bool AllLoadDone = false;

    private WaitUntil WaitLoadStartAll;

    public TutorialCtrl Tutorial;

    public float Progress = 0;

    public float LoadProgress
    {
        get
        {
            float _progress = 0;

            foreach (var stateData in this.LoadingStates)
            {
                // Each entry holds a 0–100 percent; scaling by 0.01 and dividing by the entry
                // count yields their mean as a 0–1 fraction, e.g. entries at 100 and 50 give 0.5 +
                // 0.25 = 0.75, and an empty dictionary gives 0.
                _progress += stateData.Value * 0.01f / this.LoadingStates.Count;
            }

            return _progress;
        }
    }


    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The predicate reads the static instance, which Awake has already set by the time Start
        // runs.
        WaitLoadStartAll = new WaitUntil(() => instance.LoadingStates.Count == AllLoadCount);
        OptionManager.Instance.OptionPrefCheck();
        MEC.Timing.Instance.RunCoroutineOnInstance(StartInitAll());
    }

    private IEnumerator<float> StartInitAll()
    {
        // Any stored "Tutorial" key is removed before Check_Tutorial decides whether to add the
        // tutorial component.
        if (PlayerPrefs.HasKey("Tutorial"))
        {
            PlayerPrefs.DeleteKey("Tutorial");
        }

        if (TutorialCtrl.Check_Tutorial())
        {
            Tutorial = gameObject.AddComponent<TutorialCtrl>();
            Tutorial.InitTutorial();
        }

        // DataManager.Init runs at once; each later init is started one frame after the previous
        // one, and LoadReserve then waits another frame before calling it.
        DataManager.Instance.Init();
        yield return Timing.WaitForOneFrame;
        Timing.Instance.RunCoroutineOnInstance(this.LoadReserve(DB.LoadDatabase));
        yield return Timing.WaitForOneFrame;
        Timing.Instance.RunCoroutineOnInstance(this.LoadReserve(GameManager.Instance.Init));

        yield return Timing.WaitForOneFrame;
        Timing.Instance.RunCoroutineOnInstance(this.LoadReserve(SoundManager.Instance.Init));

        yield return Timing.WaitForOneFrame;
        Timing.Instance.RunCoroutineOnInstance(this.LoadReserve(UI_Manager.Instance.Init));

        yield return Timing.WaitForOneFrame;
        Timing.Instance.RunCoroutineOnInstance(this.LoadReserve(MapManager.Instance.Init));

        yield return Timing.WaitForOneFrame;
        Timing.Instance.RunCoroutineOnInstance(this.LoadReserve(PoolManager.Instance.PoolItemCreate_Pre));

        yield return Timing.WaitForOneFrame;

        // Waiting for all 13 keys first matters because AllCheck returns true on an empty or
        // partial dictionary whose registered entries are all at 100.
        yield return Timing.WaitUntilDone(WaitLoadStartAll);

        while (!AllLoadDone)
        {
            Progress = LoadProgress;
            AllLoadDone = AllCheck();
            yield return Timing.WaitForOneFrame;
        }

        UI_Manager.Instance.Pnl_TopInfo.RefreshInfo_Money();

        BMR.Instance.InitFirstStart();
        ShopManager.Instance.InitShopManager();

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Wraps a plain init call so it runs one frame after the coroutine starts instead of
    /// immediately.
    /// </summary>
    private IEnumerator<float> LoadReserve(Action DoAction)
    {
        yield return Timing.WaitForOneFrame;
        DoAction();
    }

    public void LoadStart(string _key)
    {
        if (LoadingStates.ContainsKey(_key))
        {
            return;
        }

        // A new key starts at 0.01, not 0; a duplicate registration keeps the entry's current
        // value.
        LoadingStates.Add(_key, 0.01f);
    }

    public void UpdateLoadProgress(string _key, float _percent)
    {
        if (!LoadingStates.ContainsKey(_key))
        {
            return;
        }

        // Unknown keys and percents outside 0–100 are ignored, leaving the previous value in
        // place.
        if (_percent < 0 || _percent > 100)
        {
            return;
        }

        LoadingStates[_key] = _percent;
    }

    public bool AllCheck()
    {
        int _count = 0;

        foreach (var _state in LoadingStates)
        {
            // Exact float comparison: an entry counts as finished only when it was set to exactly
            // 100.
            if (_state.Value == 100)
            {
                _count++;
            }
        }

        return (_count == LoadingStates.Count);
    }

    void OnDestroy()
    {
        // Clears the static reference so Instance returns null once this object is gone.
        instance = null;
    }
}
