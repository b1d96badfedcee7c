/*
 * Runs the first-play tutorial as an animator-driven sequence of steps. CheckTutorial creates the
 * tutorial canvas only when no PlayerPrefs entry exists under its key, and both skipping and
 * finishing write that entry, so the tutorial is not created again afterwards. Each step advances
 * through Tutorial_NextInfo, which performs that step's game action by TutorialIndex, fires the
 * animator's next trigger and increments the index. WaitNextAction and CheckThrow advance it
 * automatically once a game condition is met, and short input lockouts separate the steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class Tutorial : MonoBehaviour {
    /// <summary>
    /// True from canvas creation until the tutorial is skipped or completed.
    /// </summary>
    public static bool isTutorialCanvasOn = false;
    const string KEY = "Tutorial";
    const string NEXT = "next";

    /// <summary>
    /// True from step 0 until the tutorial is skipped or completed.
    /// </summary>
    public static bool isActiveTutorial = false;

    public Text MsgBoxText;
    public Animator Anim;
    public bool TutorialEnd = false;
    public int TutorialIndex;

    public static void CheckTutorial()
    {
        bool b = PlayerPrefs.HasKey(KEY);
        if (!b)
        {
            Timing.RunCoroutine(TutorialObjectCreate());
        }
    }

    static IEnumerator<float> TutorialObjectCreate()
    {
        isTutorialCanvasOn = true;
        //로딩 커튼이 내려갈 때 까지 대기
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_LOADING);
        // The canvas is parented under the UI manager and made last sibling so it draws over the
        // other UI, but stays hidden until the curtain wait finishes.
        GameObject TutorialCanvas = Instantiate(Resources.Load("UI/Tutorial") as GameObject);
        TutorialCanvas.transform.SetParent(UI_Manager.Instance.transform);
        TutorialCanvas.transform.SetAsLastSibling();
        TutorialCanvas.SetActive(false);

        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_CURTAIN);

        TutorialCanvas.SetActive(true);
    }

    public void Btn_SkipTutorial()
    {
        TutorialEnd = true;
        isActiveTutorial = false;
        isTutorialCanvasOn = false;
        // HasKey accepts any stored value, so skipping (1) and finishing (2) both stop later
        // creation.
        PlayerPrefs.SetInt(KEY, 1);
        PlayerPrefs.Save();
        Destroy(gameObject);
    }



    /// <summary>
    /// Actions are keyed to the index before the increment at the end, so step N's action runs when
    /// leaving step N.
    /// </summary>
    public void Tutorial_NextInfo()
    {
        if (TutorialIndex == 0)
        {
            isActiveTutorial = true;
            TutorialEnd = false;
        }
        else if (TutorialIndex == 39)//튜토리얼 마무리
        {
            // The last step grants 5000 gold, saves, destroys the tutorial and returns before the
            // trigger and increment.
            DataManager.User_Gold += 5000;
            UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#tutorial_reward"],null,540,400);      
            TutorialEnd = true;
            PlayerPrefs.SetInt(KEY, 2);
            PlayerPrefs.Save();
            DataManager.Instance.SaveUserData(SaveDataType.AccountData);

            isActiveTutorial = false;
            isTutorialCanvasOn = false;
            Destroy(gameObject);
            return;
        }
        else if (TutorialIndex == 8)
        {
            UI_Manager.Instance.GameStartMenu.Btn_SelectMode();
        }
        else if (TutorialIndex == 10)
        {
            UI_Manager.Instance.GameStartMenu.MainModePanel.Button_GameStart();
        }
        else if (TutorialIndex == 16)
        {
            // Auto-fire is switched on and CheckThrow is started; after the increment below the
            // index is 17, the step CheckThrow checks for.
            BMR_Ctrl.Instance.Button_AutoFire();
            Timing.RunCoroutine(CheckThrow());
        }
        else if (TutorialIndex == 17)
        {
            BMR_Ctrl.Instance.Pointer_Down();
        }
        else if (TutorialIndex == 21)
        {
            UI_Manager.Instance.Btn_InGame_ExitToLobby(false);
        }
        else if (TutorialIndex == 22)
        {
            UI_Manager.Instance.Btn_Show_LobbyMenu(0);
        }
        else if (TutorialIndex == 25)
        {
            UI_Manager.Instance.Pnl_Inventory.Tutorial_SelectFirstItem();
        }
        else if (TutorialIndex == 28)
        {
            UI_Manager.Instance.Btn_Close_LobbyMenu();
        }
        else if (TutorialIndex == 29)
        {
            UI_Manager.Instance.Btn_Show_LobbyMenu(1);
        }
        else if (TutorialIndex == 31)
        {
            UI_Manager.Instance.Btn_Close_LobbyMenu();
        }
        else if (TutorialIndex == 32)
        {
            UI_Manager.Instance.Btn_Show_LobbyMenu(2);
        }
        else if (TutorialIndex == 35)
        {
            UI_Manager.Instance.Btn_Close_LobbyMenu();
        }
        else if (TutorialIndex == 36)
        {
            UI_Manager.Instance.Btn_Show_LobbyMenu(3);
        }
        else if (TutorialIndex == 38)
        {
            UI_Manager.Instance.Btn_Close_LobbyMenu();
        }

        //스페셜 이벤트 끝나고 조작버튼 과다터치 방지.
        if (TutorialIndex != 10)
        {
            // Blocks UI input for 1.25 seconds after each step except step 10, which starts the
            // game.
            Timing.RunCoroutine(ClickInterval());
        }

        //무조건 Next
        Anim.SetTrigger(NEXT);
        TutorialIndex++;
    }

    public void WaitNextAction()
    {
        Timing.RunCoroutine(WaitUntilNextAction());
    }

    /// <summary>
    /// Satisfied once no monsters remain; used to hold step 19.
    /// </summary>
    private WaitUntil waitClear = new WaitUntil(() => MonsterList.Count == 0);

    IEnumerator<float> WaitUntilNextAction()
    {
        //한 프레임 대기도 혹시모를 몬스터 0 체크 방지용
        yield return Timing.WaitForOneFrame;

        // Step 11 waits for play to begin and then blocks input for 2 seconds; step 19 waits until
        // every monster is cleared; other steps advance after the single frame. A skipped or
        // finished tutorial is not advanced.
        switch (TutorialIndex)
        {
            case 11:

                yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);
                UI_Manager.EventSystemEnable = false;
                yield return Timing.WaitForSeconds(2.0f);
                UI_Manager.EventSystemEnable = true;

                break;
            case 19:
                yield return Timing.WaitUntilDone(waitClear);
                break;
        }

        if (!TutorialEnd)
            Tutorial_NextInfo();
    }

    IEnumerator<float> ClickInterval()
    {
        UI_Manager.EventSystemEnable = false;
        yield return Timing.WaitForSeconds(1.25f);
        UI_Manager.EventSystemEnable = true;
    }

    /// <summary>
    /// If the player has not thrown within 6 seconds of auto-fire, the tutorial moves on by itself,
    /// but only if it is still at step 17 and was not skipped.
    /// </summary>
    IEnumerator<float> CheckThrow()
    {
        yield return Timing.WaitForSeconds(6.0f);
        if (TutorialIndex == 17 && !TutorialEnd)
            Tutorial_NextInfo();
    }

    public void Tutorial_TextChange(string _Key)
    {
        // Replaces the message box text with the DB text stored under _Key.
        MsgBoxText.text = DB.DB_TextData[_Key];
    }
}
