/*
 * Drives the in-game heads-up display: Show resets the gauges, earned-item counters and right-side
 * texts, labels the stage or mode, and starts MEC coroutines under TAG that poll game state every
 * 0.2 seconds while GameManager.IsPlaying holds. Time-limited modes get the timer gauge and lose
 * the earn-items tab and end-game button, while other modes get the reverse. Outside callers feed
 * TopInfoUpdate and UpdateBuff to add to the gold, soul and diamond totals and to mirror buff
 * flags onto icons. In INFINITY mode an Invoke chain calls InfiniteModeAutoSave every 60 seconds
 * while play continues.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class UI_InGameInfo : InGameUI
{
    public Text txt_GameInfo;
    public Text[] txt_InfoRight;
    public Image img_TimerGauge;
    public GameObject obj_Tap_EarnItems;
    public GameObject obj_Tap_TimeGauge;
    public GameObject obj_Btn_EndGame;
    public Image img_TimerIcon;

    [Header("Bottom Info")]
    public Text txt_DurationTxt;
    public Image img_DurationGauge;
    public Image img_AutoButton;


    [Header("Top Info")]
    public Text[] txt_EarnItems;

    //0. 구슬 내구도 버프
    //1. BMR 파워 버프
    //2. 골드 2배
    //3. 소울 2배
    //4. 다이아 2배
    [Header("Buff Icon")]
    public GameObject[] BuffList;

    private const string READY = "Ready";
    private const string TAG = "IngameInfo";


    /// <summary>
    /// Both builders are cleared with WBUtil.ClearBuilder and reused on every refresh; because max
    /// capacity equals capacity, an append that would grow the text past that limit throws instead
    /// of growing.
    /// </summary>
    StringBuilder sb_Dur = new StringBuilder(13, 13);
    StringBuilder sb_Info = new StringBuilder(64, 64);
    int dur_Left, dur_Right;

    /// <summary>
    /// Unity's Invoke and IsInvoking look the method up by this string, so it must match
    /// InfiniteModeAutoSave exactly.
    /// </summary>
    private const string PLAYINGSAVE = "InfiniteModeAutoSave";
    /// <summary>
    /// lastData holds the whole second last drawn so the timer text is rebuilt only when that
    /// second changes.
    /// </summary>
    private int lastData = 0;
    private int nowData;
    public long _gold;

    public int _soul;

    public int _diamond;

    public override void Show()
    {
        // Stopping everything under TAG first means a repeated Show does not leave an older timer
        // or duration loop running beside the new ones.
        Timing.KillCoroutines(TAG);
        gameObject.SetActive(true);

        img_TimerGauge.fillAmount = 1;
        img_DurationGauge.fillAmount = 1;

        txt_DurationTxt.text = READY;

        for (int i = 0; i < 3; ++i)
            txt_EarnItems[i].text = DefString.Get1StringFrom1Int(0); // Earn Items 업데이트
        txt_InfoRight[1].text = string.Empty; // Score 초기화
        txt_InfoRight[0].text = string.Empty; // Remain 몬스터 수 초기화

        switch (GameManager.GameMode)
        {
            case G_GameMode.STANDARD:
                txt_GameInfo.text = "Stage " + GameManager.NowStageID;
                break;

            case G_GameMode.RETURNSHOT:
                txt_GameInfo.text = "Stage " + GameManager.NowStageID;
                break;

            default:
                txt_GameInfo.text = DefString.ToString(GameManager.GameMode, true);
                break;
        }

        if (GameManager.NowModeIsTimeLimted)
            Timing.RunCoroutine(TimerGaugeRefresh(), TAG); // 타이머 갱신

        obj_Tap_EarnItems.SetActive(!GameManager.NowModeIsTimeLimted);
        obj_Btn_EndGame.SetActive(!GameManager.NowModeIsTimeLimted);
        obj_Tap_TimeGauge.SetActive(GameManager.NowModeIsTimeLimted);
        img_TimerIcon.enabled = GameManager.NowModeIsTimeLimted;

        // 우측 위 업데이트
        UpdateBuff(-1);

        // 획득 골드 초기화
        _gold = 0;
        _diamond = 0;
        _soul = 0;

        // 내구도 갱신
        Timing.RunCoroutine(DurationTxtRefresh(), TAG);

        // The IsInvoking check keeps a repeated Show from starting a second 60-second chain while
        // one is already pending.
        if (!IsInvoking(PLAYINGSAVE) && GameManager.GameMode == G_GameMode.INFINITY)
            Invoke(PLAYINGSAVE, 60);
    }

    /// <summary>
    /// lobby로 빠져 나오진 않고 결과/누적 보상만 받음
    /// </summary>
    private void InfiniteModeAutoSave()
    {
        // Returning here also ends the chain, because the re-Invoke at the bottom is skipped once
        // play stops or the mode changes.
        if (!GameManager.IsPlaying || GameManager.GameMode != G_GameMode.INFINITY)
            return;

        GameManager.Instance.GetReward(true);

        Invoke(PLAYINGSAVE, 60);
    }

    /// <summary>
    /// -1 refreshes all five icons and 0 to 4 refresh one each, in the order listed above BuffList;
    /// any other value does nothing.
    /// </summary>
    public void UpdateBuff(int updateIdx)
    {
        switch (updateIdx)
        {
            case -1:
                BuffList[0].SetActive(ShopManager.Instance.isOn_BuffDuration);
                BuffList[1].SetActive(ShopManager.Instance.isOn_BuffGold);
                BuffList[2].SetActive(DataManager.User_ShopData.on_GetGold_2X);
                BuffList[3].SetActive(DataManager.User_ShopData.on_GetSoul_2X);
                BuffList[4].SetActive(DataManager.User_ShopData.on_Diamond_2X);
                break;
            case 0: //슬롯에게 메세지를 받아 변경 
                BuffList[0].SetActive(ShopManager.Instance.isOn_BuffDuration);
                break;
            case 1:
                BuffList[1].SetActive(ShopManager.Instance.isOn_BuffGold);
                break;
            case 2:
                BuffList[2].SetActive(DataManager.User_ShopData.on_GetGold_2X);
                break;
            case 3:
                BuffList[3].SetActive(DataManager.User_ShopData.on_GetSoul_2X);
                break;
            case 4:
                BuffList[4].SetActive(DataManager.User_ShopData.on_Diamond_2X);
                break;
        }
    }

    IEnumerator<float> TimerGaugeRefresh()
    {
        txt_InfoRight[1].text = string.Empty; // Score 초기화

        // Before the first draw, waits for the coroutine tagged WAIT_PLAYING to finish. Example:
        // LeftTime 125.7 gives TimeSpan 2 minutes 5 seconds, so 2 and 5 are formatted and joined
        // with ':'.
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);

        WBUtil.ClearBuilder(sb_Info);
        txt_InfoRight[1].text = sb_Info.Append(DefString.ToBMR6Char(TimeSpan.FromSeconds(GameManager.LeftTime).Minutes)).
        Append(':').Append(DefString.ToBMR6Char(TimeSpan.FromSeconds(GameManager.LeftTime).Seconds)).ToString();
        lastData = (int)GameManager.LeftTime; // 이전 초 갱신
        nowData = -1; // 처라히나 전엔 0 실행

        // LEFT TIME 정보 갱신
        while (GameManager.IsPlaying)
        {
            nowData = (int)GameManager.LeftTime;

            // Casting truncates, so LeftTime 59.9 and 59.1 both give 59 and only the first causes
            // a redraw; nothing is redrawn until IsLimitTimerInit is true.
            if (GameManager.IsLimitTimerInit == true && lastData != nowData)
            {
                WBUtil.ClearBuilder(sb_Info);
                txt_InfoRight[1].text = sb_Info.Append(DefString.ToBMR6Char(TimeSpan.FromSeconds(GameManager.LeftTime).Minutes)).
                Append(':').Append(DefString.ToBMR6Char(TimeSpan.FromSeconds(GameManager.LeftTime).Seconds)).ToString();
                lastData = nowData; // 이전 초 갱신
            }

            // The gauge is updated on every 0.2-second tick, not just when the second changes.
            img_TimerGauge.fillAmount = (GameManager.LeftTime / GameManager.LimitTime); // Gauge 수정
            yield return Timing.WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// idx 0, 1 and 2 add value to gold, soul or diamond and redraw that counter, and 3 ignores
    /// value and shows MonsterList.Count; any other idx does nothing. With the default value of 0,
    /// a call only redraws.
    /// </summary>
    public void TopInfoUpdate(int idx, int value = 0)
    {
        if (idx == 0)
        {
            _gold += value;
            txt_EarnItems[0].text = DefString.ToMoneyString(_gold);
        }
        else if (idx == 1)
        {
            _soul += value;
            txt_EarnItems[1].text = DefString.ToMoneyString(_soul);
        }
        else if (idx == 2)
        {
            _diamond += value;
            txt_EarnItems[2].text = DefString.ToMoneyString(_diamond);
        }
        else if (idx == 3)
            txt_InfoRight[0].text = MonsterList.Count.ToString();
    }

    

    /// <summary>
    /// Both durations are truncated to int for the text, so 47.8 of 100 shows as 47/100, while the
    /// gauge uses the untruncated values.
    /// </summary>
    IEnumerator<float> DurationTxtRefresh()
    {
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);
        while (GameManager.IsPlaying)
        {
            img_DurationGauge.fillAmount = (BMR.Instance.bmr_Duration / BMR.Instance.bmr_MaxDuration);
            
            WBUtil.ClearBuilder(sb_Dur);
            dur_Left = (int)BMR.Instance.bmr_Duration;
            dur_Right = (int)BMR.Instance.bmr_MaxDuration;
            txt_DurationTxt.text = sb_Dur.Append(DefString.ToBMR6Char(dur_Left)).Append('/').
                Append(DefString.ToBMR6Char(dur_Right)) .ToString();

            yield return Timing.WaitForSeconds(0.2f);
        }
    }
}
