/*
 * Lobby menu for picking the game mode. Start waits for loading, then initializes the mode panel
 * and shows the mode read from GameManager. The arrow buttons step GameManager.GameMode through
 * indices 0 to 4, skip modes GameSetting reports as not developed, and refresh the label and lobby
 * background; Btn_Down also shrinks the pressed arrow and Btn_Up restores it. Btn_SelectMode opens
 * the mode panel only for unlocked modes.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameStartMenu : MonoBehaviour
{
    public ModePanel MainModePanel;
    public Text Txt_NowMod;
    public Transform[] Tr_ModeSelectButtons;

    /// <summary>
    /// Holds MODE_COUNT until InitFirst copies the current mode.
    /// </summary>
    public G_GameMode MODE = G_GameMode.MODE_COUNT;

    void Start()
    {
        Timing.Instance.RunCoroutineOnInstance(InitFirst());
    }

    IEnumerator<float> InitFirst()
    {
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_LOADING);
        MainModePanel.Init_First();
        MODE = GameManager.GameMode;
        Txt_NowMod.text = DefString.ToString(MODE, true);
    }

    /// <summary>
    /// Steps the mode by _sel, 1 or -1 from the arrows, wrapping the first step at the ends: index
    /// 4 plus 1 becomes 0, and 0 minus 1 becomes 4.
    /// </summary>
    public void Btn_ChangeMode(int _sel)
    {
        int modeIndex = (byte)GameManager.GameMode;
        modeIndex += _sel;
        if (modeIndex >= 5)
        {
            modeIndex = 0;
        }
        else if (modeIndex < 0)
        {
            modeIndex = 4;
        }
        MODE = (G_GameMode)(byte)modeIndex;

        // Further steps in the same direction are taken without that wrap until a developed mode
        // is found.
        while (!GameSetting.IsDevelopedThisMode(MODE))
        {
            modeIndex += _sel;
            MODE = (G_GameMode)(byte)modeIndex;
        }
        GameManager.GameMode = MODE;
        Txt_NowMod.text = DefString.ToString(MODE, true);
        UI_Manager.Instance.MainLobby_Object.ChageGameMode_ApplyLobbyBG();
    }


    public void Btn_SelectMode()
    {
        if (GameSetting.IsUnlock(MODE))
        {
            MainModePanel.Show();
        }
        else
        {
            // Only these two modes show a locked message; other locked modes do nothing visible.
            if (MODE == G_GameMode.INFINITY || MODE == G_GameMode.RETURNSHOT)
                UI_MsgWindow.Instance.ShowMsgLabel("this mode locked", 1f, true);
        }

        UI_Manager.DisableEventSystem(.25f);
    }

    public void Btn_CloselMode()
    {
        MainModePanel.Hide();
    }
    
    public void Btn_Down(int _sel)
    {
        SFX.Play_SFX_UI("click");
        int modeIndex = (byte)GameManager.GameMode;
        modeIndex += _sel;
        if (modeIndex >= 5)
        {
            modeIndex = 0;
        }
        else if (modeIndex < 0)
        {
            modeIndex = 4;
        }
        MODE = (G_GameMode)(byte)modeIndex;

        while (!GameSetting.IsDevelopedThisMode(MODE))
        {
            modeIndex += _sel;
            MODE = (G_GameMode)(byte)modeIndex;
        }
        GameManager.GameMode = MODE;
        Txt_NowMod.text = DefString.ToString(MODE, true);
        UI_Manager.Instance.MainLobby_Object.ChageGameMode_ApplyLobbyBG();

        // Index 1 is the +1 arrow and index 0 the -1 arrow; a pressed arrow drops to 90% scale.
        if (_sel == 1)
        {
            Tr_ModeSelectButtons[1].localScale = Unit.Vector3_One * 0.9f;
        }
        else if (_sel == -1)
        {
            Tr_ModeSelectButtons[0].localScale = Unit.Vector3_One * 0.9f;
        }
    }

    public void Btn_Up(int _sel)
    {
        if (_sel == 1)
        {
            Tr_ModeSelectButtons[1].localScale = Unit.Vector3_One;
        }
        else if (_sel == -1)
        {
            Tr_ModeSelectButtons[0].localScale = Unit.Vector3_One;
        }
    }
}
