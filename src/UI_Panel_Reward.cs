/*
 * Runs the reward panel. Init starts a coroutine that loads one mission item prefab and builds one
 * item per distinct run of mission IDs, one item per frame. Show and Refresh switch to the current
 * tab and refresh every built item. CheckAnyGetAbleReward sets an animator flag when any item can
 * be claimed.
 */
using UnityEngine;
using MEC;


using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Panel_Reward : LobbyMenuPanel
{
    #region Message
    /// <summary>
    /// Static localized label, filled in Init and readable without a panel reference.
    /// </summary>
    public static string MsgGet;
    #endregion

    public Transform Root_ScvItems;
    List<SCV_MissionItem> ScvItems = new List<SCV_MissionItem>();

    public GameObject[] Taps;
    public Image[] Img_TapButtons;

    /// <summary>
    /// Tab shown by Refresh and changed by BTN_ChangeTap.
    /// </summary>
    public int viewIdx = 1;

    const string ANIMKEY = "getable";
    public Animator RewardBtnAnim;

    public Text txt_InfoStatistics;
    private string[] infoTxt;

    public override void Init()
    {
        Timing.RunCoroutine(CreateSCV());
        MsgGet = DB.DB_TextData["#get"];


    }
    IEnumerator<float> CreateSCV()
    {
        string Path = "UI/MissionSCVItem";
        GameObject _SCV = Resources.Load(Path) as GameObject;
        // Each item is created on its own frame, so ScvItems fills over several frames, and a
        // Refresh before it finishes only sees part of the list.
        yield return Timing.WaitForOneFrame;
        int createID = 0;

        for (int i = 0; i < DB.DB_MissionData.Count; i++)
        {
            // Rows whose ID equals the previous row's are skipped, so IDs 1, 1, 2 give two items.
            // Because createID starts at 0, leading rows with ID 0 create nothing.
            if (DB.DB_MissionData[i].ID == createID)
                continue;

            createID = DB.DB_MissionData[i].ID;
            SCV_MissionItem newSCV = Instantiate(_SCV).GetComponent<SCV_MissionItem>();
            newSCV.Tr.SetParent(Root_ScvItems);
            newSCV.Tr.localScale = Vector3.one;
            newSCV.InitSCV(DB.DB_MissionData[i].ID);
            ScvItems.Add(newSCV);
            yield return Timing.WaitForOneFrame;
        }

        // Copies each item's mission text once all items exist.
        infoTxt = new string[ScvItems.Count];
        for (int i = 0; i < infoTxt.Length; i++)
            infoTxt[i] = ScvItems[i].txt_MissionInfo.text;
    }

    public override void Hide()
    {
        UI_Manager.Instance.NowOn_LobbyPanel = LobbyPanel.NONE;
        UI_Manager.Instance.Btn_Close.SetActive(false);
        nowOnPanel = null;
        UI_Manager.Instance.CanvasLayer[0].SetActive(true);

        base.Hide();
    }
    public override void Show()
    {
        UI_Manager.Instance.CanvasLayer[0].SetActive(false);

        Refresh();

        base.Show();
    }

    public override void Refresh()
    {
        for (int i = 0; i < Taps.Length; i++)
            Taps[i].SetActive(i == viewIdx);

        for (int i = 0; i < ScvItems.Count; i++)
            ScvItems[i].RefreshSCV();
    }

    public void BTN_ChangeTap(int _Idx)
    {
        viewIdx = _Idx;
        for (int i = 0; i < Taps.Length; i++)
            Taps[i].SetActive(i == _Idx);
    }

    public void CheckAnyGetAbleReward()
    {
        bool anyRewardGetAble = false;
        for (int i = 0; i < ScvItems.Count; i++)
            if (ScvItems[i].IsGetRewardAble())
            {
                anyRewardGetAble = true;
                break;
            }

        // The animator flag is true when at least one item reports a claimable reward.
        RewardBtnAnim.SetBool(ANIMKEY, anyRewardGetAble);
    }
}
