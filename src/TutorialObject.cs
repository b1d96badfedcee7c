/*
 * Drives the tutorial overlay by writing a step number into the Animator's "state" integer,
 * computed as the tab's byte value times 100 plus the step within that tab, so a tab value of 2 at
 * step 3 gives 203. PlayTutorial_IDX starts a tab, Btn_ClickNext advances one step and runs the
 * game action tied to some steps, and ExtraWaitNext holds a step back until a game condition is
 * met. State 0 is set between battle steps and when a tab ends. SetString and SetImage look up
 * text and sprite from the current step number, so NowAnimIndex must be set before them. InitRoot
 * must run before the battle steps that wait on its conditions.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class TutorialObject : MonoBehaviour
{
    TutorialCtrl tutorialCtrl;

    public RectTransform Rect;
    public Animator Anim;

    public TutorialTap nowTutorialTap;
    public int NowAnimIndex;
    public int NowTapIndex;

    public Image Img_Help;
    public Text Txt_TutorialMsg;
    public SpriteAtlas Atlas_Tutorial;

    private const string NEXT = "CurrentAnimView";
    private const string STATE = "state";

    private string lang;
    WaitUntil Wait_Flying, Wait_GameEnd, Wait_GoToLobby;

    /// <summary>
    /// Static flag set while any tab's tutorial runs and cleared when one ends.
    /// </summary>
    public static bool isActiveTutorial = false;

    /// <summary>
    /// Puts the overlay above its sibling UI, picks the "_kor" or "_eng" sprite suffix from the
    /// system language, and creates the three conditions reused by ExtraWaitNext.
    /// </summary>
    public void InitRoot(TutorialCtrl Ctrl)
    {
        Rect.SetAsLastSibling();


        lang = Application.systemLanguage == SystemLanguage.Korean ? "_kor" : "_eng";
        Wait_Flying = new WaitUntil(() => BMR.Instance.moveThrow == true);
        Wait_GameEnd = new WaitUntil(() => MonsterList.Count == 0);
        Wait_GoToLobby = new WaitUntil(() => UI_Manager.Instance.MainLobby_Object.gameObject.activeInHierarchy == true);

        tutorialCtrl = Ctrl;
    }

    /// <summary>
    /// The battle tab does not show its first view at once: ExtraWaitNext(100) waits for the
    /// loading curtain and one more second. It also leaves NowTapIndex untouched. Tabs not listed
    /// here do nothing.
    /// </summary>
    public void PlayTutorial_IDX(TutorialTap _Tap, int _Idx)
    {
        nowTutorialTap = _Tap;

        switch (_Tap)
        {
            case TutorialTap.T_BATTLE:
                isActiveTutorial = true;
                NowAnimIndex = (byte)_Tap * 100 + _Idx;
                Timing.RunCoroutine(ExtraWaitNext(100));
                break;
            case TutorialTap.T_INVEN:
                isActiveTutorial = true;
                NowTapIndex = _Idx;
                NowAnimIndex = (byte)_Tap * 100 + _Idx;
                CurrentAnimView();
                break;
            case TutorialTap.T_SHOP:
                isActiveTutorial = true;
                NowTapIndex = _Idx;
                NowAnimIndex = (byte)_Tap * 100 + _Idx;
                CurrentAnimView();
                break;
            case TutorialTap.T_OPTION:
                isActiveTutorial = true;
                NowTapIndex = _Idx;
                NowAnimIndex = (byte)_Tap * 100 + _Idx;
                CurrentAnimView();
                break;
        }
    }

    private void AnimShowHide()
    {
        Anim.SetInteger(STATE, 0);
    }

    private void CurrentAnimView()
    {
        Anim.SetInteger(STATE, NowAnimIndex);
    }

    /// <summary>
    /// Advances one step and recomputes the state from NowTapIndex. Some steps trigger a UI action
    /// and still fall through to the normal view; others set state 0 and return, leaving
    /// ExtraWaitNext to show the step later. A tab's last step sets state 0, clears
    /// isActiveTutorial and reports the end to tutorialCtrl.
    /// </summary>
    public void Btn_ClickNext()
    {
        UI_Manager.DisableEventSystem(.25f);
        NowTapIndex++;
        NowAnimIndex = (byte)nowTutorialTap * 100 + NowTapIndex;
        float delay = 0;

        SFX.Play_SFX_UI("click");

        switch (nowTutorialTap)
        {
            case TutorialTap.T_BATTLE:

                if (NowAnimIndex == 101)
                {
                    UI_Manager.Instance.GameStartMenu.Btn_SelectMode();
                }
                else if (NowAnimIndex == 102)
                {
                    AnimShowHide();
                    // Stage 1 is set before the start button is pressed, so the battle tutorial
                    // starts on that stage.
                    GameManager.NowStageID = 1;
                    UI_Manager.Instance.GameStartMenu.MainModePanel.Button_GameStart();
                    Timing.RunCoroutine(ExtraWaitNext(102));
                    return;
                }

                else if (NowAnimIndex == 104)
                {
                    AnimShowHide();
                    Timing.RunCoroutine(ExtraWaitNext(104));
                    return;
                }
                else if (NowAnimIndex == 105)
                {
                    AnimShowHide();
                    Timing.RunCoroutine(ExtraWaitNext(105));
                    return;
                }
                else if (NowAnimIndex == 106)
                {
                    AnimShowHide();
                    Timing.RunCoroutine(ExtraWaitNext(106));
                    return;
                }

                break;
            case TutorialTap.T_INVEN:

                if (NowAnimIndex == 202)
                {
                    UI_Manager.Instance.Pnl_Inventory.Tutorial_SelectFirstItem();
                }
                else if (NowAnimIndex == 207 || NowAnimIndex == 209)
                {
                    UI_Manager.Instance.Pnl_Inventory.Btn_ViewInfoChange(true);
                }

                else if (NowAnimIndex == 211)
                {
                    NowAnimIndex = 0;
                    CurrentAnimView();
                    isActiveTutorial = false;
                    tutorialCtrl.End_Tutorial(TutorialTap.T_INVEN, -1);
                    return;
                }

                break;

            case TutorialTap.T_COMBINE:
                break;

            case TutorialTap.T_SHOP:

                if (NowAnimIndex == 406)
                {
                    NowAnimIndex = 0;
                    CurrentAnimView();
                    isActiveTutorial = false;
                    tutorialCtrl.End_Tutorial(TutorialTap.T_SHOP, 1);
                    return;
                }
                break;

            case TutorialTap.T_OPTION:

                if (NowAnimIndex == 505)
                {
                    NowAnimIndex = 0;
                    CurrentAnimView();
                    isActiveTutorial = false;
                    tutorialCtrl.End_Tutorial(TutorialTap.T_OPTION, 1);
                    return;
                }
                break;
        }

        // Calls CurrentAnimView by name through Unity's Invoke, so NEXT must keep matching that
        // method's name; delay stays 0.
        Invoke(NEXT, delay);
    }

    /// <summary>
    /// Waits for the condition tied to a battle step, then shows that step. 104 waits for
    /// moveThrow, locks control and after 4 s turns the collider off; 105 restores both, waits
    /// until MonsterList is empty and blocks input for 2 s; 106 returns to the lobby, ends the
    /// battle tutorial and grants the reward.
    /// </summary>
    private IEnumerator<float> ExtraWaitNext(int idx)
    {
        if (idx == 100)
        {
            yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_CURTAIN);
            yield return Timing.WaitForSeconds(1f);
        }
        else if (idx == 102)
        {
            yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);
        }
        else if (idx == 104)
        {
            yield return Timing.WaitUntilDone(Wait_Flying);
            BMR_Ctrl.Instance.Lock_Ctrl = true;
            yield return Timing.WaitForSeconds(4f);
            BMR.Instance.ColliderEnableSet = false;
        }
        else if (idx == 105)
        {
            BMR_Ctrl.Instance.Lock_Ctrl = false;
            BMR.Instance.ColliderEnableSet = true;

            yield return Timing.WaitUntilDone(Wait_GameEnd);
            UI_Manager.EventSystemEnable = false;
            yield return Timing.WaitForSeconds(2);
            UI_Manager.EventSystemEnable = true;
        }
        else if (idx == 106)
        {
            UI_Manager.Instance.Btn_InGame_ExitToLobby(false);
            UI_MsgWindow.Instance.isUseAble = true;
            yield return Timing.WaitUntilDone(Wait_GoToLobby);
            yield return Timing.WaitForSeconds(1f);

            nowTutorialTap = TutorialTap.NONE;
            isActiveTutorial = false;
            AppLoading.Instance.Tutorial.End_Tutorial(TutorialTap.T_BATTLE,1);
           
            // The ObscuredLong is turned into a long, 5000 is added and the sum is wrapped again,
            // then saved below.
            DataManager.User_Gold = (ObscuredLong)((long)DataManager.User_Gold + 5000);
            UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#tutorial_reward"], null, 540f, 400f);
            DataManager.Instance.SaveUserData(SaveDataType.AccountData);
        }

        // Step 106 is stored but not shown, so the overlay stays at state 0 after the tutorial
        // ends.
        NowAnimIndex = idx;
        if (NowAnimIndex != 106)
            CurrentAnimView();
    }

    public void SetString()
    {
        Txt_TutorialMsg.text = DB.DB_TextData[NowAnimIndex.ToString()];
    }

    public void SetImage()
    {
        // The sprite name is the step plus the language suffix, so step 203 in English reads
        // "203_eng".
        Img_Help.sprite = Atlas_Tutorial.GetSprite(NowAnimIndex.ToString() + lang);
    }
}
