/*
 * Shows one shared modal message box, in an OK form or an accept/cancel form, and a timed text
 * label, reached through a static instance set in Awake and cleared in OnDestroy. Each box call
 * first resets the box to 400x300 and rebinds every button to CloseBox, then applies the caller's
 * size and action, so actions from earlier boxes are dropped. Box calls raise the UI manager's
 * curtain and set the static BlockEscapeKey, which CloseBox or the label's delayed ResetLabel
 * clears again. The label hides itself after a delay scheduled with Invoke by method name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MsgWindow : MonoBehaviour{

    //Instance

    static UI_MsgWindow instance;
    /// <summary>
    /// Returns the most recently awoken window; it is null before Awake and after OnDestroy.
    /// </summary>
    public static UI_MsgWindow Instance
    {
        get { return instance; }
    }

    void Awake() {
        instance = this;
    }

    // Component

    [Header("Msg Box - 0")]
    public GameObject Box00;
    public UIText MsgBoxText;
    public Button   Ok;
    public Button   Accpet;
    public Button   Cancel;
    public RectTransform BoxRect;

    [Header("Msg Label - 0")]
    public GameObject Label;
    public Text LabelText;

    [Header("Msg Qiit")]
    public GameObject MsgBox_AppQuit;

    // Field

    public static bool BlockEscapeKey = false;
    /// <summary>
    /// Only ShowMsgBox_OK reads this flag; when it is false, that call returns without showing
    /// anything or setting BlockEscapeKey.
    /// </summary>
    public bool isUseAble = true;

    public void ShowMsgBox_OK(string _MsgTxt, System.Action _ActionOK = null, float _BoxWidth = 500, float _BoxHeight = 400)
    {
        if (!isUseAble)
        {
            return;
        }
        BlockEscapeKey = true;
        UI_Manager.Instance.SetCurtain(true, 4);

        gameObject.SetActive(true);
        // This must run before the buttons and size are set, because it restores 400x300 and
        // strips all listeners. Running it later would undo the caller's size and action.
        ResetMsgBox();

        Accpet.gameObject.SetActive(false);
        Cancel.gameObject.SetActive(false);
        Ok.gameObject.SetActive(true);

        MsgBoxText.text = _MsgTxt;

        // The reset already left the box at 400x300, so only sizes that differ are applied. With
        // both defaults kept here, 500 and 400, the OK box ends up 500x400.
        if(_BoxWidth != 400) 
        {
            BoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _BoxWidth);
        }
        if (_BoxHeight != 300)
        {
            BoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _BoxHeight);
        }

        // This is added after the CloseBox listener from ResetMsgBox, so a click hides the box and
        // then runs the action.
        if (_ActionOK != null) Ok.onClick.AddListener(() => { _ActionOK(); });

        Box00.SetActive(true);
    }

    public void ShowMsgBox_YesNo(
        string _MsgTxt, 
        System.Action _ActionOK = null, System.Action _ActionCancel = null, float _BoxWidth = 400, float _BoxHeight = 300)
    {
        BlockEscapeKey = true;
        UI_Manager.Instance.SetCurtain(true, 4);

        gameObject.SetActive(true);
        ResetMsgBox();

        Accpet.gameObject.SetActive(true);
        Cancel.gameObject.SetActive(true);
        Ok.gameObject.SetActive(false);

        MsgBoxText.text = _MsgTxt;

        if (_BoxWidth != 400)
        {
            BoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _BoxWidth);
        }
        if (_BoxHeight != 300)
        {
            BoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _BoxHeight);
        }

        // Accept and Cancel each close the box through their CloseBox listener, whether or not a
        // callback is given here.
        if (_ActionOK != null) Accpet.onClick.AddListener(() => { _ActionOK(); });
        if (_ActionCancel != null) Cancel.onClick.AddListener(() => { _ActionCancel(); });

        Box00.SetActive(true);
    }

    /// <summary>
    /// This is the method name handed to Invoke and CancelInvoke. It must match ResetLabel exactly,
    /// because those calls find the method by its name.
    /// </summary>
    static readonly string RESET_LABEL = "ResetLabel";
    /// <summary>
    /// _Time is in seconds and is passed to Invoke; a new label cancels the old one's pending
    /// ResetLabel.
    /// </summary>
    public void ShowMsgLabel(string _MsgTxt, float _Time, bool _EventSystemCtrl = true)
    {
        BlockEscapeKey = true;
        CancelInvoke(RESET_LABEL);

        gameObject.SetActive(true);
        Label.SetActive(true);

        LabelText.text = _MsgTxt;

        // With the flag set, event-system input stays off until ResetLabel turns it back on. Both
        // branches schedule the same hide.
        if (_EventSystemCtrl)
        {
            UI_Manager.EventSystemEnable = false;
            Invoke(RESET_LABEL, _Time);
        }
        else
        {
            Invoke(RESET_LABEL, _Time);
        }
    }

    // Method

    // 라벨을 비표시하고 입력을 복구합니다. ~> invoke

    void ResetLabel()
    {
        // This turns input back on whenever it is off, including for a label shown without
        // _EventSystemCtrl.
        if (!UI_Manager.EventSystemEnable)
        {
            UI_Manager.EventSystemEnable = true;
        }
        BlockEscapeKey = false;
        Label.SetActive(false);
    }

    void ResetMsgBox()
    {
        BoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400);
        BoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300);

        Ok.onClick.RemoveAllListeners();
        Accpet.onClick.RemoveAllListeners();
        Cancel.onClick.RemoveAllListeners();

        Ok.onClick.AddListener(CloseBox);
        Accpet.onClick.AddListener(CloseBox);
        Cancel.onClick.AddListener(CloseBox);
    }

    void CloseBox() {

        // Lowers the curtain that both box methods raise. Only Box00 is hidden; the window's own
        // GameObject stays active.
        UI_Manager.Instance.SetCurtain(false, 0);
        Box00.SetActive(false);
        BlockEscapeKey = false;
    }

    public void BTN_CloseQuitMsgBox() {
        // Hides the quit object without touching BlockEscapeKey or the curtain.
        MsgBox_AppQuit.SetActive(false);
    }

    void OnDestroy() {
        // Clears the static reference so Instance no longer returns this destroyed window.
        instance = null;
    }
}
