/*
 * Fills the end-of-game result panel with the play time, the gold, soul and diamonds collected by
 * the in-game info panel, and a result image picked by name. On a clear in standard mode outside
 * the tutorial, it shows the next-stage button, asks UI_Manager to auto-enter the next stage, and
 * runs a MEC coroutine that fills a five-second gauge. That coroutine runs until the time is up or
 * Btn_CancelAutoEnter clears autoEnterNext. Account data is saved when gold or diamonds were
 * earned, and BMR data when soul was. The effects player is stopped before the panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using MEC;

public class UI_ResultPanel : InGameUI {

    // Comp

    public bool autoEnterNext = false;
    public Image resultImage;
    public UIText resultPlayTime;
    public Text resultTxt;
    public Text resultTxt_Bonus;

    public GameObject btn_NextStage;
    public GameObject AutoEnterCancel;
    public Image AutoEnterGauge;

    // Field

    StringBuilder str = new StringBuilder(128,128);
    /// <summary>
    /// Shown in place of the three amounts after a failed run.
    /// </summary>
    string Nothing = "0\n0\n0";
    
    /// <summary>
    /// Placeholders in the play-time template that Show reads from resultPlayTime.originText.
    /// </summary>
    string H = "{H}";
    string M = "{M}";
    string S = "{S}";
    
    /// <summary>
    /// Sprite names for the result image, chosen by GetResultImage.
    /// </summary>
    string Clear  = "g_clear";
    string Fail   = "g_fail";
    string End    = "g_end";

    /// <summary>
    /// Bonus note shown beside each doubled reward; it is loaded in Init.
    /// </summary>
    string msg2X;

    // > auto enter
    float elapcedTime_Auto;
    /// <summary>
    /// Seconds the auto-enter gauge takes to fill.
    /// </summary>
    float maxTime_Auto = 5.0f;
    float onStartTime;

    // > Initialize
    public override void Init()
    {
        resultPlayTime.SetOriginText();
        msg2X = DB.DB_TextData["#msg_2x"];
    }

    // < Show
    public void Show(G_ResultType _result) {

        // play time
        WBUtil.ClearBuilder(str);
        str.Append(resultPlayTime.originText);
        // Only the hour, minute and second parts are used, so 3725 seconds gives 1, 2 and 5, and
        // whole days drop out of the hours.
        System.TimeSpan _time = System.TimeSpan.FromSeconds(GameManager.PlayTime);
        str.Replace(H, _time.Hours.ToString()).Replace(M, _time.Minutes.ToString()).Replace(S, _time.Seconds.ToString());
        resultPlayTime.text = str.ToString();

        // gold, diamond
        WBUtil.ClearBuilder(str);

        // The amounts are read from the in-game info panel as they stand when Show is called.
        long gold = UI_Manager.Instance.Pnl_InGameInfo._gold;
        int  soul = UI_Manager.Instance.Pnl_InGameInfo._soul;
        int  diamond = UI_Manager.Instance.Pnl_InGameInfo._diamond;

        if (_result != G_ResultType.Fail)
        {
            str.AppendLine(DefString.ToMoneyString(gold));
            str.AppendLine(DefString.ToMoneyString(soul));
            str.AppendLine(DefString.ToMoneyString(diamond));
            resultTxt.text = str.ToString();

            WBUtil.ClearBuilder(str);

            // Writes one bonus line per reward, blank when that reward isn't doubled, so the lines
            // pair with gold, soul and diamond in resultTxt.
            if (DataManager.User_ShopData.on_GetGold_2X)
            {
                str.AppendLine(msg2X);
            }
            else
            {
                str.AppendLine(string.Empty);
            }
            if (DataManager.User_ShopData.on_GetSoul_2X)
            {
                str.AppendLine(msg2X);
            }
            else
            {
                str.AppendLine(string.Empty);
            }
            if (DataManager.User_ShopData.on_Diamond_2X)
            {
                str.Append(msg2X);
            }
            else
            {
                str.AppendLine(string.Empty);
            }

            resultTxt_Bonus.text = str.ToString();
        }
        else
        {
            SFX.Play_SFX_UI("ui_game_fail");
            resultTxt.text = Nothing;
            resultTxt_Bonus.text = string.Empty;
        }

        // image (initialize)
        resultImage.sprite = SpriteManager.GetWindow_UI(GetResultImage(_result));

        // active button || auto
        bool AutoClearNext = false;

        if (GameManager.GameMode == G_GameMode.STANDARD)
        {
            // Only a stage clear in standard mode can lead on to the next stage.
            AutoClearNext = _result == G_ResultType.StageClear;
            if (AutoClearNext) SFX.Play_SFX_UI("ui_game_clear");

            if (AutoClearNext && !TutorialObject.isActiveTutorial)
            {
                btn_NextStage.SetActive(true);
                // Set before the coroutine starts, because AutoTimer stops as soon as this flag is
                // false.
                autoEnterNext = AutoClearNext;

                UI_Manager.AutoEnter_NextStage();
                Timing.RunCoroutine(AutoTimer());
            }
            else
            {
                // Tutorial runs hide both the next-stage and cancel controls.
                AutoEnterCancel.SetActive(false);
                btn_NextStage.SetActive(false);
            }
        }
        else
        {
            AutoEnterCancel.SetActive(false);
            btn_NextStage.SetActive(false);
        }
       
        // save
        if (gold != 0 || diamond != 0) DataManager.Instance.SaveUserData(SaveDataType.AccountData);
        if (soul != 0) DataManager.Instance.SaveUserData(SaveDataType.BMRData);

        SoundManager.Instance.SfxPlayer.Stop();
        //base
        base.Show();   
    }

    public override void Hide(){
        base.Hide();
    }

    /// <summary>
    /// Any result type not listed yields null as the sprite name.
    /// </summary>
    string GetResultImage(G_ResultType result) {
        switch (result) {
            case G_ResultType.StageClear: return Clear;
            case G_ResultType.EndAndRewardGet: return End;
            case G_ResultType.Fail: return Fail;
        }
        return null;
    }

    IEnumerator<float> AutoTimer()
    {
        // The fill amount is elapsed time over 5 seconds, so after 2.5 seconds the gauge is half
        // full.
        onStartTime = Time.time;
        AutoEnterCancel.SetActive(true);
        AutoEnterGauge.fillAmount = 0;
        elapcedTime_Auto = 0;
        while (elapcedTime_Auto < maxTime_Auto)
        {
            // A cancel leaves the gauge where it stopped.
            if (!autoEnterNext) break;

            elapcedTime_Auto = Time.time - onStartTime;
            AutoEnterGauge.fillAmount = elapcedTime_Auto / maxTime_Auto;
            yield return Timing.WaitForSeconds(0.015f);
        }
    }

    public void Btn_CancelAutoEnter()
    {
        // AutoTimer sees this flag on its next step and ends.
        autoEnterNext = false;
        AutoEnterCancel.SetActive(false);
    }
}
