// The host's scenes: what Unity's scene 0 and scene 1 held, built from the game's own classes. Fields the code reads
// but never sets get their values here; the engine stand-in fills the other inspector fields.
using System;
using MEC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The boomerang object is put on layer 8. SetLayers treats layers 8 through 11 as the hit
    /// layers that may touch layer 12.
    /// </summary>
    public const int LayerBMR = 8, LayerMonster = 12;
    /// <summary>
    /// This is the distance between neighbouring cell centres. With the centre at x 0, cell column
    /// 0 sits at 0 + (0 − 4) × 7 = −28 and column 8 at +28.
    /// </summary>
    public const float CellSize = 7f;
    /// <summary>A scene load takes this long, as on a device; scene 0's notice shows meanwhile.</summary>
    public const float LoadSeconds = 2f;
    /// <summary>
    /// The grid's middle cell and CenterPoint sit here. With y at 5, the cell rows run from 5 − 28
    /// = −23 up to 33.
    /// </summary>
    public static readonly Vector3 FieldCenter = new Vector3(0, 5f, 0);

    /// <summary>
    /// Index 0 builds the first scene, and any other index builds the main scene. The building
    /// always sits between Engine.BeginBuild and Engine.EndBuild, in that order.
    /// </summary>
    public static void Build(int index)
    {
        Engine.BeginBuild();
        if (index == 0) BuildFirstScene(); else BuildMainScene();
        Engine.EndBuild();
    }

    /// <summary>Only the boomerang (8) and the skill hit boxes (9-11) meet the monsters (12).</summary>
    public static void SetLayers()
    {
        // The loop visits every ordered pair, both (a, b) and (b, a), and also a equal to b. A
        // pair keeps colliding only when one side is 12 and the other is 8 to 11. So (8, 12) and
        // (12, 9) collide, while (12, 12), (8, 8) and (0, 0) are ignored.
        for (int a = 0; a < 32; a++)
            for (int b = 0; b < 32; b++)
                Physics2D.IgnoreLayerCollision(a, b, !(b == LayerMonster && a >= LayerBMR && a <= 11 || a == LayerMonster && b >= LayerBMR && b <= 11));
    }

    /// <summary>
    /// SetParent with false keeps the new object's local values, so it starts at the parent's
    /// origin. The active flag is applied after parenting.
    /// </summary>
    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Returns the added component, not the object. Callers that need the object use the
    /// component's gameObject or transform.
    /// </summary>
    private static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// The position is set in world space after parenting, so the given x and y hold whatever the
    /// parent's own position. z is always 0.
    /// </summary>
    private static Transform At(string name, Transform parent, float x, float y)
    {
        var t = Obj(name, parent).transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>
    /// Each object is named with its index appended; for example, a count of 5 gives CanvasLayer0
    /// through CanvasLayer4.
    /// </summary>
    private static GameObject[] Objs(Transform parent, string name, int count)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++) list[i] = Obj(name + i, parent);
        return list;
    }

    /// <summary>
    /// Scene 0 holds just these two objects, each carrying its one component.
    /// </summary>
    private static void BuildFirstScene()
    {
        Add<AppFirstScene>("AppFirstScene");
        Add<Detector>("Detector");
    }

    private static void BuildMainScene()
    {
        // ObjTr wakes first: MonsterSpawner and UI_BMR_Direction read it.
        var objTr = Add<ObjTr>("ObjTr");
        // This root holds the field, the click zone and the boomerang. BuildUI later finds it by
        // this exact name with GameObject.Find, so renaming it breaks ui.InGame_Objects.
        var inGame = Obj("InGame_Objects");
        var field = At("FieldCells", inGame.transform, FieldCenter.x, FieldCenter.y);
        // This makes 81 cells, named by column then row, "00" to "88". Cell 44 lands on
        // FieldCenter, and cell 00 at (−28, −23).
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                At(x.ToString() + y, field, FieldCenter.x + (x - 4) * CellSize, FieldCenter.y + (y - 4) * CellSize).gameObject.AddComponent<Cell>();
        objTr.tr_FieldCells = field;
        objTr.tr_CenterPoint = At("CenterPoint", objTr.transform, FieldCenter.x, FieldCenter.y);
        objTr.tr_StartZone = At("StartZone", objTr.transform, 0, -45f);
        // The UI pool root starts inactive under ObjTr.
        objTr.root_Pool_UI = Obj("root_Pool_UI", objTr.transform, false).transform;
        // A trigger box 72 wide and 100 tall, centred on the origin. Its z of −1 puts it between
        // the field at z 0 and the camera at z −10.
        var zone = Add<BoxCollider2D>("CtrlClickZone", inGame.transform);
        zone.size = new Vector2(72f, 100f);
        zone.isTrigger = true;
        zone.transform.position = new Vector3(0, 0, -1);
        zone.gameObject.AddComponent<CtrlClickZone>();

        // The MainCamera tag is what Camera.main finds. BMR_Ctrl.Pointer_Up and the position
        // checker's CamMain both rely on it. An orthographic size of 64 shows 128 world units of
        // height.
        var cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.orthographicSize = 64;
        cam.transform.position = new Vector3(0, 0, -10);
        var mainCam = cam.gameObject.AddComponent<MainCam>();
        // Index 0 is the in-game view at x 0, and index 1 is the lobby view at x 100. At places
        // both at z 0, so the next two lines move them to z −10 to match the camera.
        mainCam.Position = new[] { At("CamPos_InGame", null, 0, 0), At("CamPos_Lobby", null, 100, 0) };
        mainCam.Position[0].position = new Vector3(0, 0, -10);
        mainCam.Position[1].position = new Vector3(100, 0, -10);

        Add<AppStart>("AppStart");
        Add<DataManager>("DataManager");
        Add<OptionManager>("OptionManager");
        Add<CloudManager>("CloudManager");
        Add<InAppPurchaseManager>("InAppPurchaseManager");
        Add<UnityAdsHelper>("UnityAdsHelper");
        // Timing, MonsterList, MonsterSpawner and GameManager share one object and are added in
        // this order.
        var gm = Obj("GameManager");
        gm.AddComponent<Timing>();
        gm.AddComponent<MonsterList>();
        gm.AddComponent<MonsterSpawner>();
        gm.AddComponent<GameManager>();

        // The three audio sources are child objects of the manager, assigned straight to its
        // fields.
        var sound = Add<SoundManager>("SoundManager");
        sound.BgmPlayer = Add<AudioSource>("BgmPlayer", sound.transform);
        sound.SfxPlayer = Add<AudioSource>("SfxPlayer", sound.transform);
        sound.SfxPlayer_UI = Add<AudioSource>("SfxPlayer_UI", sound.transform);

        Add<MapManager>("MapManager");
        Add<PoolManager>("PoolManager");
        Add<SkillManager>("SkillManager");
        var effects = Add<EffectManager>("EffectManager");
        // Six fixed colours. The three material arrays are only sized, so every slot in them is
        // null.
        effects.BaseColor_DMG = new[] { Color.white, Color.gray, Color.red, new Color(0, 0.4f, 1), new Color(1, 1, 0), new Color(0.6f, 0.4f, 0.2f) };
        effects.BasicMaterials = new Material[5];
        effects.BasicMaterials_Square = new Material[5];
        effects.Mat_Lightning = new Material[2];
        Add<SpriteManager>("SpriteManager");
        Add<ShopManager>("ShopManager");
        Add<StatisticsManager>("StatisticsManager");

        // Layer 8 lets the boomerang meet monsters under SetLayers. It starts at the start zone,
        // (0, −45). Its collider radius of 3.5 gives a diameter of 7, one cell width.
        var bmr = Obj("BMR", inGame.transform);
        bmr.layer = LayerBMR;
        bmr.transform.position = objTr.tr_StartZone.position;
        bmr.AddComponent<BMR>().isRest = true;
        bmr.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        bmr.GetComponent<CircleCollider2D>().radius = 3.5f;
        Add<SpriteRenderer>("Sprite", bmr.transform);
        var effector = Add<BMR_Effector>("Effector", bmr.transform);
        Engine.LeaveEmpty(effector, "nowEffectObj");
        Engine.LeaveEmpty(effector, "nowEffectBmr");
        var ctrl = Add<BMR_Ctrl>("BMR_Ctrl");
        // The aim line has two points, and its UI_BMR_Direction is what BMR_Ctrl switches on and
        // off.
        var aim = Add<LineRenderer>("AimDirection", ctrl.transform);
        aim.positionCount = 2;
        ctrl.aim_Direction = aim.gameObject.AddComponent<UI_BMR_Direction>();

        // BuildUI must run before the Dev_Editor line below. GameObject.Find("Canvas") returns
        // null until the canvas exists, and reading its transform would then throw.
        BuildUI();

        var dev = Add<Dev_Editor>("Dev_Editor", GameObject.Find("Canvas").transform);
        dev.Obj_Console = Obj("Obj_Console", dev.transform, false);
        dev.Obj_FuntionButtons = Obj("Obj_FuntionButtons", dev.transform, false);
        dev.Input_Console_CodeField = Add<InputField>("Input_Console_CodeField", dev.Obj_Console.transform);
        // The listener drops the edited text and calls InputCode with no arguments. GameHost's set
        // command on this field writes the text and then fires onEndEdit, which lands here.
        dev.Input_Console_CodeField.onEndEdit.AddListener(code => dev.InputCode());
        dev.Txt_Console = Add<Text>("Txt_Console", dev.Obj_Console.transform);
        Add<TEST>("TEST");
        Add<TestStack>("TestStack");
        Engine.LeaveEmpty(Add<AppLoading>("AppLoading"), "Tutorial");
    }

    private static void BuildUI()
    {
        // The canvas carries UI_Manager, and its name is what the Dev_Editor lookup in
        // BuildMainScene searches for.
        var canvas = Add<Canvas>("Canvas").transform;
        var ui = canvas.gameObject.AddComponent<UI_Manager>();
        ui.EventSystem = Add<EventSystem>("EventSystem", canvas);
        ui.Disable_PoolUI = Obj("Disable_PoolUI", canvas, false).transform;
        // The five layers are used by index in the next line: 0 for menu buttons, 1 for lobby
        // panels, 2 for the HUD, 3 for in-game menus and 4 for top-most windows.
        ui.CanvasLayer = Objs(canvas, "CanvasLayer", 5);
        Transform menu = ui.CanvasLayer[0].transform, lobby = ui.CanvasLayer[1].transform, hud = ui.CanvasLayer[2].transform,
            inGameMenu = ui.CanvasLayer[3].transform, top = ui.CanvasLayer[4].transform;

        // The lobby model root sits at the scene root, not under the canvas. It holds three mode
        // objects in Standard, ReturnShot, Infinite order.
        var lobbyWorld = Obj("MainLobby_Object");
        ui.MainLobby_Object = lobbyWorld.AddComponent<UI_MainLobbyObject>();
        ui.MainLobby_Object.ModeObject = new[]
        {
            Add<LobbyObject_Standard>("LobbyObject_Standard", lobbyWorld.transform).gameObject,
            Add<LobbyObject_ReturnShot>("LobbyObject_ReturnShot", lobbyWorld.transform).gameObject,
            Add<LobbyObject_Infinite>("LobbyObject_Infinite", lobbyWorld.transform).gameObject
        };
        // InGame_Objects was created in BuildMainScene before BuildUI is called, and it is active,
        // so Find returns it.
        ui.InGame_Objects = GameObject.Find("InGame_Objects");

        // The labels hold text keys and set translate to true. Button i calls Btn_Show_LobbyMenu
        // with i, from 0 for inventory to 4 for mission.
        string[] menuKeys = { "#menu_inventory", "#menu_combine", "#menu_shop", "#menu_option", "#menu_mission" };
        for (int i = 0; i < menuKeys.Length; i++)
        {
            // Each pass takes its own copy of the index for the lambda to capture. The loop
            // variable itself is shared, and after the loop it holds 5, so every listener would
            // pass 5.
            int index = i;
            var button = Add<Button>("Btn_Menu" + i, menu);
            button.onClick.AddListener(() => ui.Btn_Show_LobbyMenu(index));
            var label = Add<UIText>("Label", button.transform);
            label.text = menuKeys[i];
            label.translate = true;
        }
        var start = Add<UI_GameStartMenu>("GameStartMenu", menu);
        start.Tr_ModeSelectButtons = new Transform[2];
        ui.Pnl_TopInfo = Add<UI_TopLobbyInfo>("TopInfo", lobby);
        ui.Pnl_TopInfo.img_SkillIcons = new Image[3];
        ui.Pnl_TopInfo.MoneyInfo = new Text[3];
        ui.Pnl_TopInfo.txt_Skill = Add<UIText>("txt_Skill", ui.Pnl_TopInfo.transform);
        // The label holds a template with a {lv} placeholder, not a finished string.
        ui.Pnl_TopInfo.txt_Skill.text = "Lv {lv}";

        // All lobby panels start inactive. The ones listed in Pnl_LobbyMenu below must be added
        // there in LobbyPanel order.
        var inventory = Add<UI_Panel_Inventory>("Pnl_Inventory", lobby, false);
        inventory.obj_TapChangeButton = new GameObject[2];
        inventory.InfoTaps = new GameObject[3];
        inventory.BtnTaps = new GameObject[3];
        inventory.BmrDmgTypes = new Image[4];
        inventory.BmrDmgTypesIcon = new Image[4];
        inventory.SkillMenuCost = new Text[3];
        inventory.SkillMenuButtons = new Button[3];
        inventory.Skills_InfoObject = new GameObject[3];
        inventory.Skills_InfoIco = new Image[3];
        inventory.Skills_InfoTxt = new Text[3];
        inventory.Skills_InfoPerc = new Text[3];
        // An array of length zero, unlike the other arrays here, whose slots are null.
        inventory.NullSlot = new Transform[0];
        inventory.BmrBasicInfo_L = Add<UIText>("BmrBasicInfo_L", inventory.transform);
        inventory.BmrBasicInfo_L.text = "{lv} | {grade} | {rarity}";
        var destroyWindow = Add<UI_DestroyBMRWindow>("DestroyBMRWindow", inventory.transform, false);
        destroyWindow.txt_VriableValue = new Text[2];
        inventory.Btn_Equip = Add<Button>("Btn_Equip", inventory.transform);
        inventory.Btn_Equip.onClick.AddListener(inventory.Btn_EquipBMR);
        inventory.Btn_Destroy = Obj("Btn_Destroy", inventory.transform);
        // The destroy button only activates the destroy window, which was created inactive under
        // the inventory.
        inventory.Btn_Destroy.AddComponent<Button>().onClick.AddListener(() => destroyWindow.gameObject.SetActive(true));

        var combine = Add<UI_Panel_Combine>("Pnl_Combine", lobby, false);
        combine.Ico_MaterialBMR = new Image[4];
        combine.Obj_Taps = new GameObject[4];
        combine.Img_TapBtns = new Image[4];
        combine.Txt_TapBtns = new Text[4];
        Add<OnMaterialsView>("Way_MaterialsView", combine.transform).Way_On_Slot = new Image[4];

        var shop = Add<UI_Panel_Shop>("Pnl_Shop", lobby, false);
        shop.Txt_TopMoneyInfo = new Text[6];
        shop.TapButtonSprite = new Image[3];

        var option = Add<UI_Panel_Option>("Pnl_Option", lobby, false);
        option.LangImg = new Sprite[2];
        option.dropdown_Language = Add<Dropdown>("dropdown_Language", option.transform);
        // Two empty options give the dropdown the indexes 0 and 1, the same count as G_Language's
        // values. GameHost's set command writes that index.
        option.dropdown_Language.options.Add(new Dropdown.OptionData());
        option.dropdown_Language.options.Add(new Dropdown.OptionData());
        option.dropdown_Language.captionText = Add<Text>("captionText", option.dropdown_Language.transform);
        // Each listener ignores the new value and passes a fixed option number: 2 for language, 0
        // for music volume and 1 for effect volume.
        option.dropdown_Language.onValueChanged.AddListener(v => option.OnValueChangeOption(2));
        option.slider_BGM = Add<Slider>("slider_BGM", option.transform);
        option.slider_BGM.onValueChanged.AddListener(v => option.OnValueChangeOption(0));
        option.slider_SFX = Add<Slider>("slider_SFX", option.transform);
        option.slider_SFX.onValueChanged.AddListener(v => option.OnValueChangeOption(1));

        var reward = Add<UI_Panel_Reward>("Pnl_Reward", lobby, false);
        // The panel type set here, RewardPanel, is 4, which is this panel's position in
        // Pnl_LobbyMenu.
        reward.thisPanelType = LobbyPanel.RewardPanel;
        reward.Taps = new GameObject[2];
        reward.Img_TapButtons = new Image[2];

        // Parented to the canvas rather than the lobby layer, yet it still takes index 5 in
        // Pnl_LobbyMenu.
        var upgrade = Add<UI_Panel_Upgrade>("Pnl_Upgrade", canvas, false);
        upgrade.Img_BMR_DmgType = new Image[4];
        upgrade.Obj_UpgradeAble = new GameObject[2];

        var mode = Add<ModePanel>("ModePanel", lobby, false);
        mode.Contents = new GameObject[3];
        mode.StageNumbers = new Text[4];
        mode.btn_TimeAttack = new Button[8];
        mode.ico_Locked = new Image[8];
        start.MainModePanel = mode;

        // The order here must match the LobbyPanel values, with inventory at 0 through the mode
        // panel at 6.
        ui.Pnl_LobbyMenu = new LobbyMenuPanel[] { inventory, combine, shop, option, reward, upgrade, mode };

        var info = Add<UI_InGameInfo>("Pnl_InGameInfo", hud, false);
        info.txt_InfoRight = new Text[2];
        info.txt_EarnItems = new Text[3];
        info.BuffList = new GameObject[5];
        // The pause sliders pass true for music and false for effects. The pause button sits on
        // the HUD, while resume and exit sit inside the inactive pause panel.
        var pause = Add<UI_InGameMenu>("Pnl_InGameMenu", inGameMenu, false);
        pause.Sli_BGM = Add<Slider>("Sli_BGM", pause.transform);
        pause.Sli_BGM.onValueChanged.AddListener(v => pause.OnValueChanged_Sound(true));
        pause.Sli_SFX = Add<Slider>("Sli_SFX", pause.transform);
        pause.Sli_SFX.onValueChanged.AddListener(v => pause.OnValueChanged_Sound(false));
        Add<Button>("Btn_Pause", hud).onClick.AddListener(pause.Show);
        Add<Button>("Btn_Resume", pause.transform).onClick.AddListener(pause.Hide);
        Add<Button>("Btn_Exit", pause.transform).onClick.AddListener(pause.Btn_ExitToLobby);
        var result = Add<UI_ResultPanel>("Pnl_GameResult", inGameMenu, false);
        result.resultPlayTime = Add<UIText>("resultPlayTime", result.transform);
        // The result time is a template with {H}, {M} and {S} placeholders.
        result.resultPlayTime.text = "{H}:{M}:{S}";

        var getItem = Add<GetItemPanel>("Pnl_GetItem", canvas, false);
        getItem.Sprite_BoxAnim = new Sprite[5];
        getItem.SCV_SOUL = new Transform[4];
        getItem.Txt_SoulAmount = new Text[4];

        var msg = Add<UI_MsgWindow>("MsgWindow", top);
        // The message boxes start inactive. Yes on the quit box goes through
        // DataManager.Instance.SaveAndQuit, and No closes the box through the window.
        msg.Box00 = Obj("Box00", msg.transform, false);
        msg.MsgBoxText = Add<UIText>("MsgBoxText", msg.Box00.transform);
        msg.Ok = Add<Button>("Ok", msg.Box00.transform);
        msg.Accpet = Add<Button>("Accpet", msg.Box00.transform);
        msg.Cancel = Add<Button>("Cancel", msg.Box00.transform);
        msg.Label = Obj("Label", msg.transform, false);
        msg.LabelText = Add<Text>("LabelText", msg.Label.transform);
        msg.MsgBox_AppQuit = Obj("MsgBox_AppQuit", msg.transform, false);
        Add<Button>("Yes", msg.MsgBox_AppQuit.transform).onClick.AddListener(() => DataManager.Instance.SaveAndQuit());
        Add<Button>("No", msg.MsgBox_AppQuit.transform).onClick.AddListener(() => msg.BTN_CloseQuitMsgBox());

        var loading = Add<UILoadingPanel>("UILoadingPanel", top);
        loading.Curtain = Obj("Curtain", loading.transform, false);
        var smile = Obj("LoadingSmile", loading.Curtain.transform, false);
        smile.AddComponent<Image>();
        // The smile's body starts unsimulated, with a gravity scale of 100 set in advance.
        var body = smile.AddComponent<Rigidbody2D>();
        body.simulated = false;
        body.gravityScale = 100;
        loading.Smile = smile.AddComponent<LoadingSmile>();
        loading.Smile.sprite = new Sprite[2];

        var checker = Add<UI_BMR_Checker>("PosChecker", hud);
        checker.Ico_Arrows = new Sprite[8];
        // The camera was made earlier in BuildMainScene, before BuildUI, so Camera.main is already
        // set when the checker receives it.
        checker.CamMain = Camera.main;

        var dmgRoot = Obj("DMGTexts", canvas).transform;
        // The lookup by type finds the ObjTr created first in BuildMainScene. The damage text root
        // goes under the canvas.
        GameObject.FindObjectOfType<ObjTr>().root_DMGTexts = dmgRoot;
    }
}
