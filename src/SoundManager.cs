/*
 * Plays background music and sound effects from clips loaded once from Resources and indexed by
 * clip name. Init starts a loading coroutine that reports progress under "SoundManager", fills the
 * dictionaries and, once the WAIT_LOADING coroutines finish plus two seconds, starts the lobby
 * music. Play_SFX limits how often each effect name can play on SfxPlayer, while the UI player has
 * no such limit. Static members use the instance set in Awake and throw a null reference before it
 * exists or after OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MEC;

public class SoundManager : MonoBehaviour {

    const string THIS = "SoundManager";

    private static SoundManager instance;

    public AudioSource BgmPlayer;
    public AudioSource SfxPlayer;
    public AudioSource SfxPlayer_UI;

    private Dictionary<string, AudioClip> BgmDic = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> SfxDic = new Dictionary<string, AudioClip>();
    private Dictionary<string, int> SfxLimitCnt = new Dictionary<string, int>();
    /// <summary>
    /// Per-effect flag that stays false for 0.075 s after the effect plays on SfxPlayer.
    /// </summary>
    private Dictionary<string, bool> SfxPlayReady = new Dictionary<string, bool>();

    public static SoundManager Instance {
        get {
            if (instance == null) return null;
            return instance;
        }
    }

    public static float Volume_BGM {
        get { return instance.BgmPlayer.volume; }
        set { instance.BgmPlayer.volume = value; }
    }
    /// <summary>
    /// The getter reads only SfxPlayer, while the setter applies the value to both effect players.
    /// </summary>
    public static float Volume_SFX {
        get { return instance.SfxPlayer.volume; }
        set { instance.SfxPlayer_UI.volume = value; instance.SfxPlayer.volume = value; }
    }

    void Awake() {
        instance = this;
    }

    public void Init() {
        Timing.RunCoroutine(SoundResourceLoad());
    }

    IEnumerator<float> SoundResourceLoad() {
        AppLoading.Instance.LoadStart(THIS);
        // 시작
        AppLoading.Instance.UpdateLoadProgress(THIS, 1);

        // Clip names become dictionary keys below, and Dictionary.Add throws ArgumentException if
        // two clips in a folder share a name.
        AudioClip[] bgmAll = Resources.LoadAll<AudioClip>("Sounds/BGM/");
        yield return Timing.WaitForOneFrame;

        AppLoading.Instance.UpdateLoadProgress(THIS, 10);
        AudioClip[] sfxAll = Resources.LoadAll<AudioClip>("Sounds/SFX/");
        yield return Timing.WaitForOneFrame;

        // BGM 로딩
        AppLoading.Instance.UpdateLoadProgress(THIS, 50);
        for (int i = 0; i < bgmAll.Length; ++i) {
            BgmDic.Add(bgmAll[i].name, bgmAll[i]);
        }
        yield return Timing.WaitForOneFrame;

        // SFX 로딩
        AppLoading.Instance.UpdateLoadProgress(THIS, 60);
        for (int i = 0; i < sfxAll.Length; ++i) {
            SfxDic.Add(sfxAll[i].name, sfxAll[i]);
            SfxLimitCnt.Add(sfxAll[i].name, 0);
            SfxPlayReady.Add(sfxAll[i].name, true);
        }
        yield return Timing.WaitForOneFrame;

        // 끝
        AppLoading.Instance.UpdateLoadProgress(THIS, 100);
        Resources.UnloadUnusedAssets();
        // The lobby music starts only after the coroutines tagged WAIT_LOADING finish and a
        // further two seconds pass.
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_LOADING);
        yield return Timing.WaitForSeconds(2f);

        Play_BGM(SoundKey.BGM_Lobby);
    }

    /// <summary>
    /// Nothing plays while SfxPlayer is disabled, and unknown names are ignored.
    /// </summary>
    public static void Play_SFX(string _Sfx) {
        if (!instance.SfxPlayer.enabled)
            return;

        // Both dictionaries gain their keys together during loading, so any clip found in SfxDic
        // also has a flag. Example: two calls with one name in the same frame play the clip once,
        // and the name can play again after 0.075 s.
        if (instance.SfxDic.ContainsKey(_Sfx) && instance.SfxPlayReady[_Sfx]) {
            instance.SfxPlayer.PlayOneShot(instance.SfxDic[_Sfx]);
            instance.SfxPlayReady[_Sfx] = false;
            instance.PlayEndProcess(_Sfx);
        }
    }
    /// <summary>
    /// UI sounds have no repeat limit and no enabled check.
    /// </summary>
    public static void Play_SFX_UI(string _Sfx) {

        if (instance.SfxDic.ContainsKey(_Sfx)) {
            instance.SfxPlayer_UI.PlayOneShot(instance.SfxDic[_Sfx]);
        }
    }
    void PlayEndProcess(string _Sfx) {
        Timing.RunCoroutine(EndProcess(_Sfx));
    }
    IEnumerator<float> EndProcess(string _Sfx) {
        yield return Timing.WaitForSeconds(0.075f);
        SfxPlayReady[_Sfx] = true;
    }

    public static void Stop_BGM() {
        instance.BgmPlayer.Stop();
    }

    public static void Pause_BGM() {
        instance.BgmPlayer.Pause();
    }
    public static void Resume_BGM() {
        instance.BgmPlayer.UnPause();
    }
	
    public static void Play_BGM(string _Bgm) {

        // An unknown name leaves the current music playing.
        if (instance.BgmDic.ContainsKey(_Bgm)) {
            instance.BgmPlayer.Stop();
            instance.BgmPlayer.clip = instance.BgmDic[_Bgm];
            instance.BgmPlayer.Play();
        }
        else {
            // BGM ERROR
        }
    }
    public void BTN_PlayClickCound() {
        SFX.Play_SFX_UI("click");
    }

    void OnDestroy() {
        instance = null;
    }
}

/// <summary>
/// Clip-name keys; each must match the name of a clip under Sounds/BGM or Sounds/SFX to play.
/// </summary>
public class SoundKey {

    public const string BGM_Lobby = "bgm_lobby";
    public const string BGM_Standard = "bgm_standard";

    public const string Sfx_UpOk = "ui_upgrade_ok";         // 강화 성공
    public const string Popup_On = "popup_on";              // 버튼 팝업 On
    public const string Popup_Off = "popup_off";            // 버튼 팝업 Off
    public const string Explosion_0 = "explosion_0";        // 폭발 0
    public const string Explosion_1 = "explosion_1";        // 폭발 1
    public const string Explosion_2 = "explosion_2";        // 폭발 2
    public const string Hit_Basic = "hit_basic";
    public const string Hit_Fire = "hit_fire";
    public const string Hit_Water = "hit_water";
    public const string Hit_Lightning = "hit_lightning";
    public const string Hit_Earth = "hit_earth";

    // 스킬 캐스팅
    public static readonly string[] SFX_Fire = { "sfx_f_0", "sfx_f_1", "sfx_f_2", "sfx_f_3" }; // 화염
    public static readonly string[] SFX_Water = { "sfx_w_0", "sfx_w_1", "sfx_w_2", "sfx_w_3" }; // 물
    public static readonly string[] SFX_Lightning = { "sfx_l_0", "sfx_l_1", "sfx_l_2", "sfx_l_3" }; // 번개
    public static readonly string[] SFX_Earth = { "sfx_e_0", "sfx_e_1", "sfx_e_2", "sfx_e_3" }; // 대지

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so each index falls from 0 to 3
    /// across the four names.
    /// </summary>
    public static string RandomSFX_Fire { get { return SFX_Fire[Random.Range(0, SFX_Fire.Length)]; } }
    public static string RandomSFX_Water { get { return SFX_Water[Random.Range(0, SFX_Water.Length)]; } }
    public static string RandomSFX_Lightning { get { return SFX_Lightning[Random.Range(0, SFX_Lightning.Length)]; } }
    public static string RandomSFX_Earth { get { return SFX_Earth[Random.Range(0, SFX_Earth.Length)]; } }
}
