/*
 * Runs the options panel, which applies changes live and then keeps or undoes them on close. Show
 * takes a snapshot of the BGM and SFX volumes, the language and the HUD and damage toggles, and
 * loads them into the controls. OnValueChangeOption writes each control change straight to
 * SoundManager or OptionManager. SetOption records whether to keep the changes and calls Hide.
 * Hide saves through OptionManager when the changes were accepted; on any other close the snapshot
 * is restored, since Show resets isValueSave to false. The cloud save and load buttons check
 * sign-in and cloud readiness before asking for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Option : LobbyMenuPanel
{
    /// <summary>
    /// Snapshot values taken in Show and written back by Hide when the changes are not kept.
    /// </summary>
    float origin_VolumeBGM = 0;
    float origin_VolumeSFX = 0;
    G_Language origin_Language;
    bool origin_HUD_On = false;
    bool origin_DMG_On = false;
    public Sprite[] LangImg;

    public G_Language LANG;

    public Slider slider_BGM;
    public Slider slider_SFX;

    public Dropdown dropdown_Language;
    public Image img_HUD;
    public Image img_DMG;
    public UIText txt_HUD;
    public UIText txt_DMG;
    public Image img_Language;

    string txt_ON;
    string txt_OFF;

    /// <summary>
    /// Decides in Hide between saving and restoring; Show resets it to false on every opening.
    /// </summary>
    bool isValueSave = false;

    public void SetOption(bool _Accept)
    {
        isValueSave = _Accept;
        Hide();
    }

    public override void Init()
    {
        thisPanelType = LobbyPanel.OptionPanel;
        // The order matters: OnValueChangeOption casts the chosen index directly to G_Language,
        // and Show uses the language's int value as the index.
        dropdown_Language.options[0].text = DB.DB_TextData["#korean"];
        dropdown_Language.options[1].text = DB.DB_TextData["#english"];
        txt_ON = DB.DB_TextData["#on"];
        txt_OFF = DB.DB_TextData["#off"];

        // Messages used by the cloud buttons: index 0 when the cloud is not ready, 1 to confirm a
        // save, 2 to confirm a load.
        txtCloud = new string[3];
        txtCloud[0] = DB.DB_TextData["#fail_authenticated"];
        txtCloud[1] = DB.DB_TextData["#msg_save_cloud"];
        txtCloud[2] = DB.DB_TextData["#msg_load_cloud"];
    }

    public override void Show()
    {
        if (TutorialCtrl.Progress_Option == 0)
            AppLoading.Instance.Tutorial.ShowTutorial(TutorialTap.T_OPTION, 0);

        UI_Manager.Instance.CanvasLayer[0].SetActive(false);
        // The SFX player is enabled while the window is open so volume changes can be heard; on a
        // close it is turned off again if SFX volume is 0 or below.
        SoundManager.Instance.SfxPlayer.enabled = true;

        LANG = OptionManager.GameLanguage;

        //변경전 값 임시 저장
        origin_VolumeBGM = SoundManager.Volume_BGM;
        origin_VolumeSFX = SoundManager.Volume_SFX;
        origin_Language = OptionManager.GameLanguage;
        // Setting the dropdown value here may fire its change callback; the value matches the
        // current language, so that writes back the same language.
        dropdown_Language.value = (int)OptionManager.GameLanguage;
        origin_HUD_On = OptionManager.Instance.onHUD;
        origin_DMG_On = OptionManager.Instance.onDMG;


        //창 열릴때 에셋 초기화
        slider_BGM.value = SoundManager.Volume_BGM;
        slider_SFX.value = SoundManager.Volume_SFX;
        // The caption key is "#" plus the language enum name in lower case.
        string language = "#" + OptionManager.GameLanguage.ToString().ToLower();
        dropdown_Language.captionText.text = DB.DB_TextData[language];
        img_HUD.sprite = OptionManager.Instance.onHUD == true ? SpriteManager.GetWindow_UI("uibox_blue") : SpriteManager.GetWindow_UI("uibox_red");
        txt_HUD.text = OptionManager.Instance.onHUD == true ? txt_ON : txt_OFF;
        img_DMG.sprite = OptionManager.Instance.onDMG == true ? SpriteManager.GetWindow_UI("uibox_blue") : SpriteManager.GetWindow_UI("uibox_red");
        txt_DMG.text = OptionManager.Instance.onDMG == true ? txt_ON : txt_OFF;
        // LangImg is indexed by the language's int value, so it needs one sprite per language.
        img_Language.sprite = LangImg[(int)OptionManager.GameLanguage];

        isValueSave = false;


        base.Show();
    }
    public override void Hide()
    {
        if (isValueSave == true)
        {
            // On acceptance the live values already in effect are saved; nothing is rolled back.
            OptionManager.Instance.SaveOptionValues();
        }
        else
        {
            // 변경된 값이 저장이 필요 없는 창을 닫았을때
            OptionManager.GameLanguage = origin_Language;

            SoundManager.Volume_BGM = origin_VolumeBGM;
            SoundManager.Volume_SFX = origin_VolumeSFX;
            OptionManager.Instance.onHUD = origin_HUD_On;
            OptionManager.Instance.onDMG = origin_DMG_On;
        }
        // Checked after any rollback, so the volume that stays in effect decides whether the SFX
        // player is turned off.
        if (SoundManager.Volume_SFX <= 0)
            SoundManager.Instance.SfxPlayer.enabled = false;

        UI_Manager.Instance.NowOn_LobbyPanel = LobbyPanel.NONE;
        nowOnPanel = null;
        UI_Manager.Instance.CanvasLayer[0].SetActive(true);

        base.Hide();
    }

    string[] txtCloud;
    public static int tutorialProgress = 0;



    #region Button CallBacks and function
    public void Btn_SaveCloud()
    {
        // The save button has three outcomes. If the player is not signed in, it starts login. If
        // the cloud is ready, it asks for confirmation and starts the save on yes. Otherwise it
        // shows the not-ready message and starts cloud initialisation.
        if (Social.localUser.authenticated == false)
            CloudManager.Instance.Login();
        else if (CloudManager.Instance.isInitCloud == true)
            UI_MsgWindow.Instance.ShowMsgBox_YesNo(txtCloud[1],
                DataManager.Instance.SaveData_Cloud_Start,
                null, 400, 300);
        else
        {
            UI_MsgWindow.Instance.ShowMsgBox_OK(txtCloud[0], null, 500, 400);
            NPBinding.CloudServices.Initialise();
        }
    }
    public void Btn_LoadCloud()
    {
        // Loading is also time-gated: while loading is not yet allowed, only the remaining time is
        // shown and no sign-in check runs.
        if (OptionManager.Instance.LastCloudLoadTime.GetCloudUseAble() == false)
        {
            UI_MsgWindow.Instance.ShowMsgBox_OK(OptionManager.Instance.LastCloudLoadTime.GetLeftTime(), null, 600, 400);
        }
        else
        {
            if (Social.localUser.authenticated == false)
                CloudManager.Instance.Login();
            else if (CloudManager.Instance.isInitCloud == true)
                UI_MsgWindow.Instance.ShowMsgBox_YesNo(txtCloud[2],
                    DataManager.Instance.LoadData_Cloud_Start,
                    null, 400, 300);
            else
            {
                UI_MsgWindow.Instance.ShowMsgBox_OK(txtCloud[0], null, 500, 400);
                NPBinding.CloudServices.Initialise();
            }
        }
    }
    public void OnValueChangeOption(int OptionNum)
    {
        // Option numbers 0 to 4 map to BGM volume, SFX volume, language, HUD toggle and damage
        // toggle; any other number is ignored.
        if (OptionNum < 0 || OptionNum > 4) return;

        // 배경음 조절
        if (OptionNum == 0)
            SoundManager.Volume_BGM = slider_BGM.value;

        // 공격음 조절
        else if (OptionNum == 1)
            SoundManager.Volume_SFX = slider_SFX.value;

        // 언어 변경
        else if (OptionNum == 2)
        {
            OptionManager.GameLanguage = (G_Language)dropdown_Language.value;
            img_Language.sprite = LangImg[(int)OptionManager.GameLanguage];
        }
        // 체력바 표시
        else if (OptionNum == 3)
        {
            // Each toggle press flips the stored flag, then redraws the button from the new value.
            OptionManager.Instance.onHUD = !OptionManager.Instance.onHUD;
            bool b = OptionManager.Instance.onHUD;
            img_HUD.sprite = b == true ? SpriteManager.GetWindow_UI("uibox_blue") : SpriteManager.GetWindow_UI("uibox_red");
            txt_HUD.text = b == true ? txt_ON : txt_OFF;
        }
        // 데미지 표시
        else if (OptionNum == 4)
        {
            OptionManager.Instance.onDMG = !OptionManager.Instance.onDMG;
            bool b = OptionManager.Instance.onDMG;
            img_DMG.sprite = b == true ? SpriteManager.GetWindow_UI("uibox_blue") : SpriteManager.GetWindow_UI("uibox_red");
            txt_DMG.text = b == true ? txt_ON : txt_OFF;
        }
    }
    #endregion
}
