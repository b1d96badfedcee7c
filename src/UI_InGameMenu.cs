using UnityEngine;
using UnityEngine.UI;

public class UI_InGameMenu : InGameUI
{
    public Slider Sli_BGM, Sli_SFX;

    public Button Exit_Infinite; // 보상 획득을 위한 Exit 버튼

    private bool isOptionValueChanged = false;

    /// <summary>
    /// Pauses the game by setting timeScale to 0. Hide must always run to restore 1.
    /// </summary>
    public override void Show()
    {
        // Play can end while this opens, for example during an ad, so the pause is skipped.
        if (!GameManager.IsPlaying) return; // 광고 중에 빠진 경우
        if (TutorialObject.isActiveTutorial)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(DB.DB_TextData["#msg_cant_tutorial"], 1f, true);
            return;
        }

        Time.timeScale = 0f;
        Sli_BGM.value = SoundManager.Volume_BGM; // 이전 Option Value
        Sli_SFX.value = SoundManager.Volume_SFX;
        // Resets the dirty flag after the sliders are set. Setting Slider.value can fire
        // OnValueChanged_Sound, which would mark the flag and cause a save with nothing changed.
        isOptionValueChanged = false;
        Exit_Infinite.enabled = false;
        base.Show();
    }

    public override void Hide()
    {
        Time.timeScale = 1f;
        // Saves options only if a slider moved while the menu was open.
        if(isOptionValueChanged)
            OptionManager.Instance.SaveOptionValues();

        Exit_Infinite.enabled = true;
        base.Hide();
    }

    public void OnValueChanged_Sound(bool _IsBGM)
    {
        isOptionValueChanged = true;
        if (_IsBGM)
            SoundManager.Volume_BGM = Sli_BGM.value;
        else
            SoundManager.Volume_SFX = Sli_SFX.value;

        // Sound는 사운드 패널 열릴 때부터 계속 업데이트 한다
    }

    public void Btn_ExitToLobby()
    {
        // Only these two modes get a result screen on exit. The flag is passed through to
        // Btn_InGame_ExitToLobby.
        if (GameManager.GameMode == G_GameMode.INFINITY || GameManager.GameMode == G_GameMode.MONSTERFEST)
            UI_Manager.Instance.Btn_InGame_ExitToLobby(true);
        else
            UI_Manager.Instance.Btn_InGame_ExitToLobby(false);
    }
}
