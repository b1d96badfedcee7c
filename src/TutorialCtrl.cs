/*
 * Tracks five tutorial progress values saved in PlayerPrefs and drives the tutorial UI.
 * Check_Tutorial reloads them into static fields and reports whether any tutorial is still
 * required. End_Tutorial stores one value, saves, and rechecks, destroying the tutorial root once
 * none remain. InitTutorial builds that root and starts the battle tutorial after loading if it is
 * unfinished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialCtrl : MonoBehaviour
{
    public TutorialTap nowTutorialState;
    public static bool isTutorialGameOn;

    private const string KEY_TUTORIAL_BATTLE = "TUTORIAL_BATTLE";
    private const string KEY_TUTORIAL_INVEN = "TUTORIAL_INVEN";
    private const string KEY_TUTORIAL_COMBINE = "TUTORIAL_COMBINE";
    private const string KEY_TUTORIAL_SHOP = "TUTORIAL_SHOP";
    private const string KEY_TUTORIAL_OPTION = "TUTORIAL_OPTION";

    /// <summary>
    /// Static, so Check_Tutorial can fill them without an instance; a missing key reads as 0.
    /// </summary>
    public static int Progress_Battle;
    public static int Progress_Inven;
    public static int Progress_Combine;
    public static int Progress_Shop;
    public static int Progress_Option;



    //타임리미트 튜토리얼용
    public static bool isBlockEscape = false;

    private TutorialObject Tutorial_Root;

    /// <summary>
    /// 첫번째 튜토리얼
    /// </summary>
    /// <returns>true = 튜토리얼 필요</returns>
    public static bool Check_Tutorial()
    {
        if (PlayerPrefs.HasKey(KEY_TUTORIAL_BATTLE))
        {
            Progress_Battle = PlayerPrefs.GetInt(KEY_TUTORIAL_BATTLE);
        }
        else
        {
            Progress_Battle = 0;
        }

        if (PlayerPrefs.HasKey(KEY_TUTORIAL_INVEN))
        {
            Progress_Inven = PlayerPrefs.GetInt(KEY_TUTORIAL_INVEN);
        }
        else
        {
            Progress_Inven = 0;
        }

        if (PlayerPrefs.HasKey(KEY_TUTORIAL_COMBINE))
        {
            Progress_Combine = PlayerPrefs.GetInt(KEY_TUTORIAL_COMBINE);
        }
        else
        {
            Progress_Combine = 0;
        }

        if (PlayerPrefs.HasKey(KEY_TUTORIAL_SHOP))
        {
            Progress_Shop = PlayerPrefs.GetInt(KEY_TUTORIAL_SHOP);
        }
        else
        {
            Progress_Shop = 0;
        }

        if (PlayerPrefs.HasKey(KEY_TUTORIAL_OPTION))
        {
            Progress_Option = PlayerPrefs.GetInt(KEY_TUTORIAL_OPTION);
        }
        else
        {
            Progress_Option = 0;
        }



        // Battle, Shop and Option must be exactly 1, and Inven may be any non-zero value; Combine
        // is loaded but not tested. For example, ending Battle with _Progress 2 keeps this
        // returning true.
        if (Progress_Battle == 1 &&
            Progress_Inven != 0 &&
            Progress_Shop == 1 &&
            Progress_Option == 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void End_Tutorial(TutorialTap _T, int _Progress = 1)
    {
        switch (_T)
        {
            case TutorialTap.T_BATTLE:
                PlayerPrefs.SetInt(KEY_TUTORIAL_BATTLE, _Progress);
                break;
            case TutorialTap.T_INVEN:
                PlayerPrefs.SetInt(KEY_TUTORIAL_INVEN, _Progress);
                break;
            case TutorialTap.T_COMBINE:
                PlayerPrefs.SetInt(KEY_TUTORIAL_COMBINE, _Progress);
                break;
            case TutorialTap.T_SHOP:
                PlayerPrefs.SetInt(KEY_TUTORIAL_SHOP, _Progress);
                break;
            case TutorialTap.T_OPTION:
                PlayerPrefs.SetInt(KEY_TUTORIAL_OPTION, _Progress);
                break;
        }
        // Saving before the recheck matters because Check_Tutorial reloads every value from
        // PlayerPrefs. A TutorialTap with no case writes nothing but still triggers the recheck.
        PlayerPrefs.Save();

        if (!Check_Tutorial())
        {
            // Needs Tutorial_Root set by InitTutorial; after teardown this component is disabled.
            Destroy(Tutorial_Root.gameObject);
            this.enabled = false;
        }
    }

    public void InitTutorial()
    {
        var ob_T = Resources.Load<GameObject>("UI/RootTutorial");
        // The root is parented to canvas layer 4 and given this controller so it can report back.
        Tutorial_Root = Instantiate(ob_T, UI_Manager.Instance.CanvasLayer[4].transform).GetComponent<TutorialObject>();
        Tutorial_Root.InitRoot(this);

        // Uses Progress_Battle as last loaded by Check_Tutorial; the static defaults to 0, so
        // without that call the battle tutorial starts.
        if (Progress_Battle != 1)
        {
            // The message window stays unusable while the battle tutorial runs.
            UI_MsgWindow.Instance.isUseAble = false;
            MEC.Timing.RunCoroutine(StartTutorialCoroutine());
        }
        Resources.UnloadUnusedAssets();
    }

    IEnumerator<float> StartTutorialCoroutine()
    {
        // Waits one frame, then until the coroutine tagged WAIT_LOADING finishes, before playing
        // battle step 0.
        yield return MEC.Timing.WaitForOneFrame;
        yield return MEC.Timing.WaitUntilDone(CoroutineKeyward.WAIT_LOADING);
        Tutorial_Root.PlayTutorial_IDX(TutorialTap.T_BATTLE, 0);
    }

    public void ShowTutorial(TutorialTap _T, int _Idx)
    {
        Tutorial_Root.PlayTutorial_IDX(_T, _Idx);
    }
}
