/*
 * Scene-wide UI controller with a static instance that Awake sets and OnDestroy clears, so the
 * static helpers need a live UI_Manager. Init reports loading progress to AppLoading, then
 * translates texts, initializes panels, sets the drag threshold and shows the lobby. Moving
 * between lobby and in-game goes through Change_UI_State, which waits for the curtain coroutine
 * before it swaps canvas layers, camera and music. It also owns input-blocking curtains,
 * EventSystem toggling, a screen flash, the ready/start countdown, the auto-advance timer, and the
 * in-game next, retry and exit buttons.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_Manager : MonoBehaviour
{
    private const string THIS = "UI_Manager";

    private static UI_Manager instance;
    public static UI_Manager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    [HideInInspector]
    public EventSystem EventSystem;
    /// <summary>
    /// Reads and writes instance.EventSystem directly, so it fails with a NullReferenceException
    /// when no UI_Manager exists.
    /// </summary>
    public static bool EventSystemEnable
    {
        get { return instance.EventSystem.enabled; }
        set { instance.EventSystem.enabled = value; }
    }

    [Header("Etc")]
    public Transform Disable_PoolUI;
    public Transform ClickBlock_Curtain;
    public GameObject AllBlock_Curtain;
    public GameObject Purchase_Curtain;

    [Header("ON / OFF - Lobby / InGame")]
    public GameObject InGame_Objects;
    public UI_MainLobbyObject MainLobby_Object;

    [Header("Inven Slot Marker")]
    public Transform Tr_SelectMarker;
    public Transform Tr_EquipMarker;

    [Header("Canvas - All")]
    public GameObject[] CanvasLayer; // For Curtain, Etc

    [Header("Menu Panel Components - Lobby")]
    public LobbyMenuPanel[] Pnl_LobbyMenu;
    public GameObject Btn_Close;
    public UI_Panel_Upgrade Pnl_Upgrade;
    public UI_GameStartMenu GameStartMenu;
    public GameObject GameModeMenu;
    public GameObject Pnl_Upgrader;
    public UI_TopLobbyInfo Pnl_TopInfo;
    public UI_Panel_Inventory Pnl_Inventory;
    public UI_Panel_Combine Pnl_Combine;
    public LobbyPanel NowOn_LobbyPanel = LobbyPanel.NONE;

    [Header("Menu Panel Components - InGame")]
    public UI_ResultPanel Pnl_GameResult;
    public UI_InGameMenu Pnl_InGameMenu;
    public UI_InGameInfo Pnl_InGameInfo;

    [Header("Fore Canvas UI Member")]
    public GetItemPanel Pnl_GetItem;

    [Header("Flash - Componenet")]
    public Image Img_FlashPanel;

    [Header("Ready - Componenet")]
    public Image Img_ReadyMsg;
    public GameObject Obj_ReadyBox;

    /// <summary>
    /// Filled from CanvasLayer in Start; SetCurtain indexes it, so curtains can only be placed
    /// after Start has run.
    /// </summary>
    Transform[] Tr_Canvas; // For Curtain, Etc

    float elapcedTime_Flash = 0f;

    float elapcedTime_GameReady = 0f;

    float elapcedTime_AutoEnter = 0f;

    float maxTime_AutoEnter = 0f;

    Color ColorZero = new Color(1, 1, 1, 0f);
    const string IMG_Ready = "ingame_ready";
    const string IMG_Start = "ingame_start";

    private float dragThresholdCM = 0.5f;
    private const float inchToCm = 2.54f;
    private const string EVENTSYSTEM = "RestoreEventSystem";
    private float readyStartTime;
    private float autoEnter_StartTime;

    public void Start()
    {
        #region CANVAS LAYER INIT
        Tr_Canvas = new Transform[CanvasLayer.Length];

        for (int i = 0; i < Tr_Canvas.Length; ++i)
            Tr_Canvas[i] = CanvasLayer[i].transform;
        #endregion
    }

    public void Init()
    {
        AppLoading.Instance.LoadStart(THIS);
        Timing.RunCoroutine(InitCoroutine());
    }

    /// <summary>
    /// Progress is reported as 50 and then 100 on separate frames, and the UI setup below then
    /// waits for the WAIT_LOADING coroutine.
    /// </summary>
    IEnumerator<float> InitCoroutine()
    {
        maxTime_AutoEnter = 5;

        yield return Timing.WaitForOneFrame; // 다음 번 코루틴을 위해 대기

        AppLoading.Instance.UpdateLoadProgress(THIS, 50f);

        yield return Timing.WaitForOneFrame; // 다음 번 코루틴을 위해 대기

        AppLoading.Instance.UpdateLoadProgress(THIS, 100f);

        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_LOADING);

        UIText[] allTxt = GetComponentsInChildren<UIText>(true);

        for (int i = 0; i < allTxt.Length; ++i)
        {
            // Only texts flagged with translate are localized; the search includes inactive
            // children.
            if (allTxt[i].translate == true)
                allTxt[i].TranslateUIText();
        }

        for (int i = 0; i < Pnl_LobbyMenu.Length; ++i)
            Pnl_LobbyMenu[i].Init();

        SetDragThreshold();

        Pnl_GameResult.Init();

        InGame_Objects.SetActive(false);
        MainLobby_Object.SetActive(true);

        Pnl_Upgrade.Init();

        MainLobby_Object.ChageGameMode_ApplyLobbyBG();
    }

    private void SetDragThreshold()
    {
        // Converts half a centimetre to pixels: at 326 dpi, 0.5 * 326 / 2.54 = 64.17, which
        // truncates to 64. If Screen.dpi reports 0, the threshold becomes 0.
        EventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
    }

    public void Btn_Show_LobbyMenu(int _Idx)
    {
        // 100스테이지 미만이면 미션 못 들어 감
        if (_Idx == 1 && (int)DataManager.User_ScoreInfo.Standard_MaxStage < 100)
        {
            UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#msg_combine_100stg"], null, 500f, 400f);
            return;
        }

        Pnl_LobbyMenu[_Idx].Show();

        // NowOn_LobbyPanel is read after the panel's Show, and the close button is shown only for
        // NONE, CombinePanel or RewardPanel.
        if (NowOn_LobbyPanel == LobbyPanel.NONE || NowOn_LobbyPanel == LobbyPanel.CombinePanel || NowOn_LobbyPanel == LobbyPanel.RewardPanel)
            Btn_Close.SetActive(true);
        else
            Btn_Close.SetActive(false);
    }

    public void Btn_Close_LobbyMenu() // X / Back 버튼
    {
        Btn_Close.SetActive(false);
        CanvasLayer[0].SetActive(true); // Menu HeadSet ON
        LobbyMenuPanel.nowOnPanel = null;
        // The enum value is used as an index, so the LobbyPanel order must match the order of
        // Pnl_LobbyMenu.
        Pnl_LobbyMenu[(int)NowOn_LobbyPanel].Hide();
    }

    public void Btn_Show_UpgradePanel(UpgradeType _Type)
    {
        CanvasLayer[1].SetActive(false); // Menu HeadSet OFF
        Pnl_Upgrade.Show(_Type);
    }


    /// <summary>
    /// When active, the marker is reparented to the slot, centred and set to unit scale; when
    /// inactive, it is parked under the UI pool root.
    /// </summary>
    public void Set_SelectSlotMarker(bool _Active, Transform _TargetSlot = null)
    {
        if (_Active)
        {
            Tr_SelectMarker.SetParent(_TargetSlot);
            Tr_SelectMarker.localPosition = Vector3.zero;
            Tr_SelectMarker.localScale = Unit.Vector3_One;
        }
        else
            Tr_SelectMarker.SetParent(ObjTr.Instance.root_Pool_UI);
    }
    public void Set_EquipedBMRMarker(bool _Active, Transform _TargetSlot = null)
    {
        if (_Active)
        {
            Tr_EquipMarker.SetParent(_TargetSlot);
            Tr_EquipMarker.localPosition = Vector3.zero;
            Tr_EquipMarker.localScale = Unit.Vector3_One;
        }
        else
            Tr_EquipMarker.SetParent(ObjTr.Instance.root_Pool_UI);
    }

    /// <summary>
    /// Turning the curtain off parks it under Disable_PoolUI. Turning it on clamps the layer into
    /// range, so with 4 layers 7 becomes 3 and -2 becomes 0. SetAsFirstSibling then puts it behind
    /// that canvas's other children in draw order.
    /// </summary>
    public void SetCurtain(bool _Active, int _Layer)
    {
        if (!_Active)
        {
            ClickBlock_Curtain.SetParent(Disable_PoolUI);
            return;
        }

        int id_Layer = _Layer;

        if (id_Layer >= Tr_Canvas.Length)
            id_Layer = Tr_Canvas.Length - 1;

        if (id_Layer < 0)
            id_Layer = 0;

        ClickBlock_Curtain.SetParent(Tr_Canvas[id_Layer]);
        ClickBlock_Curtain.SetAsFirstSibling();
        ClickBlock_Curtain.localScale = Unit.Vector3_One;
    }

    public static void SetBlockCurtain(bool _Active) // Ready를 제외한 모든 UI 입력 제거
    {
        instance.AllBlock_Curtain.SetActive(_Active);
    }
    /// <summary>
    /// When _AffectEventSystem is set, the EventSystem is also disabled for as long as the curtain
    /// is up.
    /// </summary>
    public static void SetWaitBlock(bool _Active, bool _AffectEventSystem = false) // 광고 등 처리 중 입력 제거
    {
        instance.Purchase_Curtain.SetActive(_Active);

        if (_AffectEventSystem)
            EventSystemEnable = !_Active;
    }

    /// <summary>
    /// The EventSystem is turned back on after _Sec seconds by invoking RestoreEventSystem by name.
    /// </summary>
    public static void DisableEventSystem(float _Sec)
    {
        instance.EventSystem.enabled = false;
        instance.Invoke(EVENTSYSTEM, _Sec);
    }

    private void RestoreEventSystem()
    {
        instance.EventSystem.enabled = true;
    }

    // FLASH

    public static void FlashOn(float _Time)
    {
        Timing.RunCoroutine(instance.FlashActive(_Time));
    }
    IEnumerator<float> FlashActive(float time)
    {
        Img_FlashPanel.gameObject.SetActive(true);

        elapcedTime_Flash = 0f;

        // Fade-in: each step adds deltaTime plus 0.015, and the lerp factor is elapsed * 4, so it
        // reaches full white at 0.25. The panel then holds white for 0.5 seconds and fades out
        // over time; a time of 0 or less skips the fade-out.
        while (elapcedTime_Flash < 0.25f)
        {
            Img_FlashPanel.color = Color.Lerp(ColorZero, Color.white, elapcedTime_Flash * 4);
            elapcedTime_Flash += Time.deltaTime + 0.015f;
            yield return Timing.WaitForSeconds(0.015f);
        }

        elapcedTime_Flash = 0f;

        Img_FlashPanel.color = Color.white;

        yield return Timing.WaitForSeconds(0.5f);

        while (elapcedTime_Flash < time)
        {
            Img_FlashPanel.color = Color.Lerp(Color.white, ColorZero, elapcedTime_Flash / time);
            elapcedTime_Flash += Time.deltaTime + 0.015f;
            yield return Timing.WaitForSeconds(0.015f);
        }

        Img_FlashPanel.color = ColorZero;

        Img_FlashPanel.gameObject.SetActive(false);
    }

    public static void GameReady()
    {
        Timing.RunCoroutine(instance.ReadyBoxOn(GameSetting.Play_ReadyTime));
    }
    /// <summary>
    /// Input stays off for the whole countdown. For example, with a ready time of 3 the Ready
    /// sprite shows until 2.1 seconds and Start until 3. The box can only be switched on during the
    /// first 70%, once the loading curtain is down, so it never appears if the curtain comes down
    /// later.
    /// </summary>
    IEnumerator<float> ReadyBoxOn(float time)
    {
        bool isOn = false;

        EventSystemEnable = false;

        readyStartTime = Time.time;
        instance.Img_ReadyMsg.sprite = SpriteManager.GetWindow_UI(IMG_Ready);

        elapcedTime_GameReady = 0f;
        float timeReady = time * 0.7f;

        while (elapcedTime_GameReady < timeReady)
        {
            if(isOn == false && UILoadingPanel.curtainIsDown == true)
            {
                instance.Obj_ReadyBox.SetActive(true);
                isOn = true;
            }

            elapcedTime_GameReady = Time.time - readyStartTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        instance.Img_ReadyMsg.sprite = SpriteManager.GetWindow_UI(IMG_Start);

        while (elapcedTime_GameReady < time)
        {
            elapcedTime_GameReady = Time.time - readyStartTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        instance.Obj_ReadyBox.SetActive(false);

        EventSystemEnable = true;

        // With auto fire on, the first throw waits for WAIT_PLAYING so that it happens only after
        // play begins.
        if (BMR_Ctrl.IsAutoFire)
        {
            yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PLAYING);
            BMR_Ctrl.Instance.ThrowToCenterPoint();
        }
    }

    public static void AutoEnter_NextStage()
    {
        Timing.RunCoroutine(instance.AutoEnter());
    }
    /// <summary>
    /// Waits maxTime_AutoEnter seconds (5, set in InitCoroutine) and stops early if autoEnterNext
    /// is cleared; it advances only if the flag is still set, and Btn_InGame_Next then clears the
    /// flag.
    /// </summary>
    IEnumerator<float> AutoEnter()
    {
        autoEnter_StartTime = Time.time;

        elapcedTime_AutoEnter = 0f;

        while(elapcedTime_AutoEnter < maxTime_AutoEnter)
        {
            if (Pnl_GameResult.autoEnterNext == false)
                break;

            elapcedTime_AutoEnter = Time.time - autoEnter_StartTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        if (Pnl_GameResult.autoEnterNext == true)
            Btn_InGame_Next();
    }

    public void StartMode()
    {
        UILoadingPanel.Instance.Show(true);
        MEC.Timing.Instance.RunCoroutineOnInstance(Change_UI_State(G_State.InGame));
        GameManager.Instance.Game_Start(false);
    }

    IEnumerator<float> Change_UI_State(G_State state)
    {
        // nowState changes right away, before the curtain wait, so it already shows the target
        // state while the old UI is still on screen.
        GameManager.Instance.nowState = state;

        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_CURTAIN);

        SetUI(state);
        InGame_Objects.SetActive(state == G_State.InGame);
        MainLobby_Object.SetActive(state == G_State.Lobby);

        // InGame → Lobby일 때 StageReward 체크
        if(state == G_State.Lobby)
            StatisticsManager.Instance.Pnl_Reward.CheckAnyGetAbleReward();
    }

    /// <summary>
    /// Needs at least four CanvasLayer entries: 0 and 1 belong to the lobby, 2 and 3 to in-game.
    /// Any other state only removes the curtain and moves the camera.
    /// </summary>
    private void SetUI(G_State _State)
    {
        SetCurtain(false, 0);
        MainCam.Instance.SetPosition(_State);

        switch (_State)
        {
            case G_State.Lobby:
                SoundManager.Play_BGM("bgm_lobby");
                CanvasLayer[0].SetActive(true);
                CanvasLayer[1].SetActive(true);
                CanvasLayer[2].SetActive(false);
                CanvasLayer[3].SetActive(false);
                break;
            case G_State.InGame:
                SoundManager.Play_BGM("bgm_standard");
                CanvasLayer[0].SetActive(false);
                CanvasLayer[1].SetActive(false);
                CanvasLayer[2].SetActive(true);
                CanvasLayer[3].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The auto-advance flag and potions are reset in every mode, but the stage only changes in
    /// STANDARD. The stage ID rises only while the next one is below MaxStandardStage; for example,
    /// with a maximum of 500, stage 499 is replayed.
    /// </summary>
    public void Btn_InGame_Next() // Standard only
    {
        Pnl_GameResult.autoEnterNext = false;

        BMR.Instance.BMR_EndResetPotion();

        if (GameManager.GameMode != G_GameMode.STANDARD)
            return;

        int nextStageID = GameManager.NowStageID + 1;
        if (nextStageID < GameSetting.MaxStandardStage)
            GameManager.NowStageID = nextStageID; // 최대 스테이지까지만 증가

        Pnl_InGameMenu.Hide();
        Pnl_GameResult.Hide();
        GameManager.Instance.Game_Retry();
        MapManager.Instance.ResetMap();
        MapManager.Instance.InitMapTiles();
    }

    public void Btn_InGame_Retry() // Exit Ready Completed Panel
    {
        Pnl_GameResult.autoEnterNext = false;

        BMR.Instance.BMR_EndResetPotion();
        
        Pnl_InGameMenu.Hide();
        Pnl_GameResult.Hide();
        GameManager.Instance.Game_Retry();
    }

    /// <summary>
    /// Coroutines for the game manager, the monster list and the spawner are killed before the
    /// exit, so no spawning or game logic runs during the transition.
    /// </summary>
    public void Btn_InGame_ExitToLobby(bool _ViewResult) // Exit Ready Completed Panel
    {
        Pnl_GameResult.autoEnterNext = false;
        Timing.KillCoroutines(CoroutineKeyward.TAG_GAME_MGR);
        Timing.KillCoroutines(CoroutineKeyward.TAG_MOB_LIST);
        GameManager.Instance.MonsterSpawner.TimingSpawner.KillCoroutinesOnInstance();
        BMR.Instance.BMR_EndResetPotion();
        
        Pnl_InGameMenu.Hide();
        Pnl_GameResult.Hide();

        // Clearing IsPlaying ends the polling loops in UI_InGameInfo and stops the infinite-mode
        // autosave chain at its next check.
        GameManager.IsPlaying = false;

        GameManager.Instance.Game_Exit();

        // Only INFINITY and MONSTERFEST with _ViewResult go to the result screen; every other path
        // shows the loading panel and returns to the lobby.
        if (GameManager.GameMode == G_GameMode.INFINITY || GameManager.GameMode == G_GameMode.MONSTERFEST)
        {
            if (_ViewResult)
                GameManager.Instance.Game_End_Result(G_ResultType.EndAndRewardGet);
            else
            {
                UILoadingPanel.Instance.Show(false);
                MEC.Timing.Instance.RunCoroutineOnInstance(Change_UI_State(G_State.Lobby));
            }
        }
        else
        {
            UILoadingPanel.Instance.Show(false);
            MEC.Timing.Instance.RunCoroutineOnInstance(Change_UI_State(G_State.Lobby));
        }
    }
}
