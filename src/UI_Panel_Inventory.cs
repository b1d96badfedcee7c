/*
 * Runs the lobby inventory panel. Show fills a grid with pooled slots: one per owned item, up to
 * the inventory size, and empty placeholders for the rest. Hide returns every slot to the pool.
 * The chosen item lives in the shared Selected state, which the private shortcut properties read.
 * InfoRefresh redraws the detail area from that item, with three flags deciding whether tab
 * visibility, the header block and the content of the current tab (basic, damage or skill, picked
 * by ViewInfoIdx) are rebuilt. Button handlers change the item or open other panels, then call
 * InfoRefresh. Init must run before Show, since it loads the localized texts and help sprites that
 * Show reads.
 */
using System.Text;
using UnityEngine;
using MEC;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Panel_Inventory : LobbyMenuPanel
{
    #region Private string PublicConst
    /// <summary>
    /// Text-table keys for the equip button label, looked up in DB.DB_TextData by InfoRefresh.
    /// </summary>
    private const string TXT_EQUIP_FALSE = "#equip";
    private const string TXT_EQUIP_TRUE = "#equiped";
    /// <summary>
    /// Sprite names passed to SpriteManager.GetWindow_UI for the equip button background.
    /// </summary>
    private const string BTN_EQUIP_FALSE = "uibox_gray";
    private const string BTN_EQUIP_TRUE = "uibox_green";

    private const string NOSKILL = "#noskill";
    private const string DIASBLE = "-";

    private const string UNIQUE = "#uniqueskill";
    private const string PROC = "#proc";
    private const string PASSIVE = "#passive";

    private const string tutorialKEY = "Tutorial_Inven";

    /// <summary>
    /// Strings for the add-skill cost label, shown two at a time: indices 0 and 2 when the item has
    /// no first skill, 1 and 3 when it has the first skill but not the second.
    /// </summary>
    readonly string[] CostSkillAdd = { "10K", "10M", "100", "1.0K" };
    /// <summary>
    /// Filled in Init from GameSetting.Cost_DeleteSkill and shown as the delete cost only while the
    /// item has a first skill.
    /// </summary>
    private string str_CostDeleteSkill = null;

    private string MSG_MAXSKILL;
    private string MSG_NOTSKILL;
    #endregion

    /// <summary>
    /// Localized titles of the three info tabs, indexed by ViewInfoIdx.
    /// </summary>
    private string[] MENUTXT = new string[3];
    /// <summary>
    /// Shared by every text build in this class and cleared before each use; its maximum capacity
    /// is 256 characters, so Append throws if any built text grows past that.
    /// </summary>
    private StringBuilder str = new StringBuilder(256, 256);

    /// <summary>
    /// Tab index: 0 basic, 1 damage, 2 skill. Btn_ViewInfoChange keeps it inside the range of
    /// InfoTaps, and a sale resets it to 0. Show does not reset it.
    /// </summary>
    public int ViewInfoIdx = 0;
    public Text txt_ViewInfo;
    public GameObject[] obj_TapChangeButton;

    public GameObject BmrBasicInfo;
    public GameObject[] InfoTaps;
    public GameObject[] BtnTaps;

    [Header("Inventory Root")]
    public Transform grid;
    /// <summary>
    /// Slots for owned items, in the same order as DataManager.User_BMRList; filled by
    /// Create_InvenSlot and emptied into the pool by Clear_InvenSlot.
    /// </summary>
    private List<SCV_InvenSlot> invenSlotList = null;
    public Transform root_NullSlotDisable;
    /// <summary>
    /// Placeholder slots for unused inventory space, pooled the same way.
    /// </summary>
    private List<Transform> emptySlotList = null;
    public Transform[] NullSlot;

    [Header("Off Inventory Info")]
    public GameObject BmrNotSelectInfos;
    public Image Img_Help;
    public Text Txt_Help;

    /// <summary>
    /// Four help sprites and texts loaded in Init; one step is advanced each time the
    /// nothing-selected view is shown.
    /// </summary>
    Sprite[] SpritesHelps;
    string[] StringsHelps;

    #region Show info - Basic
    [Header("Show info - Basic")]
    public Text BmrName;
    public Image BmrIcon;
    public Image BmrRarity;
    public Image[] BmrDmgTypes;
    public Text BmrSoul;
    public Button Btn_Equip;
    public Text Txt_Equip;
    public GameObject Btn_Destroy;
    #endregion

    [Header("Show Info - Tap 0 Basic")]
    public Image BmrGrade;
    public UIText BmrBasicInfo_L;
    public Text BmrBasicInfo_R;

    [Header("Show Info - Tap 1 Damage")]
    public Image[] BmrDmgTypesIcon;
    public Text BmrDmgValueText;
    public Text BmrTotalDmgText;

    [Header("Show Info - Tap 2 Skill")]
    public Text BmrSkillsInfo;
    public GameObject SkillInfoPanel;
    public GameObject SkillMenuObject;
    public Text[] SkillMenuCost;
    public Button[] SkillMenuButtons;

    public GameObject[] Skills_InfoObject;
    public Image[] Skills_InfoIco;
    public Text[] Skills_InfoTxt;
    public Text[] Skills_InfoPerc;


    /// <summary>
    /// True while the selected-item view is active; BmrInfosOff_ClickEmptySlot does nothing unless
    /// it is set.
    /// </summary>
    bool isShowBMRInfo = false;

    /// <summary>
    /// Prices skill rerolls and deletes skills; nowTotalCost holds the last cost computed by
    /// GetCost.
    /// </summary>
    public Upgrader iUpgrader = new Upgrader();


    /// <summary>
    /// These shortcuts read Selected on every access, so after Select_BMR changes the selection
    /// they already return the new item.
    /// </summary>
    SCV_InvenSlot _slot
    {
        get { return Selected.SelectSlot; }
    }
    BMR_RawData _rawData
    {
        get { return Selected.Bmr_rawData; }
    }
    BMR_mData _mData
    {
        get { return Selected.Bmr_mData; }
    }
    Status_Skill _skill
    {
        get { return Selected.BmrSkill; }
    }

    public override void Init()
    {
        this.thisPanelType = LobbyPanel.InventoryPanel;

        // Keeps the template text so the placeholders below can be replaced from it.
        BmrBasicInfo_L.SetOriginText();

        invenSlotList = new List<SCV_InvenSlot>();
        emptySlotList = new List<Transform>();

        WBUtil.ClearBuilder(str);
        // Replaces the {lv}, {grade} and {rarity} placeholders in the left-hand labels with
        // localized words, once per Init.
        str.Append(BmrBasicInfo_L.originText)
            .Replace("{lv}", DB.DB_TextData["#level"])
            .Replace("{grade}", DB.DB_TextData["#grade"])
            .Replace("{rarity}", DB.DB_TextData["#rarity"]);
        BmrBasicInfo_L.text = str.ToString();

        // Preset here; InfoRefresh overwrites it with "-" whenever the item has no first skill.
        SkillMenuCost[2].text = GameSetting.Cost_DeleteSkill.ToString();

        MENUTXT[0] = DB.DB_TextData["#basicinfo"];
        MENUTXT[1] = DB.DB_TextData["#damageinfo"];
        MENUTXT[2] = DB.DB_TextData["#skillinfo"];

        MSG_MAXSKILL = DB.DB_TextData["#fail_skill_max"];
        MSG_NOTSKILL = DB.DB_TextData["#fail_skill_not"];
        str_CostDeleteSkill = GameSetting.Cost_DeleteSkill.ToString();

        // Language value 0 picks the "_kor" image suffix; any other value picks "_eng".
        string sLang = (byte)OptionManager.GameLanguage == 0 ? "_kor" : "_eng";
        string spr = "i_";
        string imgPath = "Img/";
        SpritesHelps = new Sprite[4];
        StringsHelps = new string[4];
        for (int i = 0; i < 4; i++)
        {
            // The sprite path is "Img/" + "i_" + the string for i + the language suffix; the text
            // key is "i_" plus the same string, without the suffix.
            SpritesHelps[i] = Resources.Load<Sprite>(imgPath + spr + DefString.Get1StringFrom1Int(i) + sLang);
            StringsHelps[i] = DB.DB_TextData[spr + DefString.Get1StringFrom1Int(i)];
        }
    }

    public override void Show()
    {
        // The inventory tutorial opens only while its progress is still 0.
        if (TutorialCtrl.Progress_Inven == 0)
            AppLoading.Instance.Tutorial.ShowTutorial(TutorialTap.T_INVEN, 0);


        // Hides the first canvas layer while the panel is open; Hide turns it back on.
        UI_Manager.Instance.CanvasLayer[0].SetActive(false);

        // Updates tab visibility and the header but not the tab content. With nothing selected it
        // only hides the tabs and returns.
        InfoRefresh(true, true, false);

        SkillMenuObject.SetActive(false);
        SkillInfoPanel.SetActive(false);

        BmrBasicInfo.SetActive(false);
        BmrNotSelectInfos.SetActive(true);

        isShowBMRInfo = false;

        Create_InvenSlot();

        // HelpViewIndex starts at 4, equal to the array length, so the first Show wraps it to 0;
        // later calls show 1, 2, 3, then 0 again.
        HelpViewIndex++;
        if (HelpViewIndex >= SpritesHelps.Length)
            HelpViewIndex = 0;
        Img_Help.sprite = SpritesHelps[HelpViewIndex];
        Txt_Help.text = StringsHelps[HelpViewIndex];


        base.Show();
    }

    public override void Hide()
    {
        // Clears the panel registration and the selection so the next Show starts with nothing
        // chosen.
        nowOnPanel = null;
        UI_Manager.Instance.NowOn_LobbyPanel = LobbyPanel.NONE;
        UI_Manager.Instance.Btn_Close.SetActive(false);

        UI_Manager.Instance.CanvasLayer[0].SetActive(true);

        // Slots go back to the pool before the selection is cleared below.
        Clear_InvenSlot();

        Selected.Select_BMR(false);

        UI_Manager.Instance.Set_SelectSlotMarker(false);
        UI_Manager.Instance.Set_EquipedBMRMarker(false);

        base.Hide();
    }

    /// <summary>
    /// Starts at the help array length so the first increment wraps to 0.
    /// </summary>
    int HelpViewIndex = 4;

    public override void Refresh()
    {
        // Rebuilds tabs, header and tab content together.
        InfoRefresh(true, true, true);
        if (ViewInfoIdx == 2)
        {
            // On the skill tab this forces the skill buttons back on and closes the detail panel,
            // because Btn_ShowSkillInfoPnl hides those buttons while the panel is open.
            InfoTaps[2].SetActive(true);
            BtnTaps[2].SetActive(true);
            SkillInfoPanel.SetActive(false);
        }
    }

    #region Slots Functions
    void Create_InvenSlot()
    {
        // Index i below the inventory size gets an item slot if an item exists at i, otherwise an
        // empty slot. With a size of 20 and 12 items, that makes 12 item slots and 8 empty ones.
        // Items past the size get no slot.
        for (int i = 0; i < DataManager.User_InventorySize; i++)
        {
            if (i < DataManager.User_BMRList.Count)
            {
                SCV_InvenSlot newScv = PoolManager.LoadInvenSlot(grid);
                newScv.InitSlot(DataManager.User_BMRList[i]);
                invenSlotList.Add(newScv);
            }
            else
            {
                emptySlotList.Add(PoolManager.LoadInvenSlot_Empty(grid));
            }
        }

        // Parented after all slots so the extend slot sits last in the grid. SetParent keeps the
        // world transform by default, so the local scale is reset to one.
        PoolManager.Instance.ExtendSlot.SetParent(grid);
        PoolManager.Instance.ExtendSlot.localScale = Unit.Vector3_One;
    }
    void Clear_InvenSlot()
    {
        for (int i = 0; i < invenSlotList.Count; i++)
            PoolManager.SaveInvenSlot(invenSlotList[i]);

        for (int i = 0; i < emptySlotList.Count; i++)
            PoolManager.SaveInvenSlot(emptySlotList[i]);

        // Moves the extend slot back under the pool root so it leaves the grid together with the
        // slots.
        PoolManager.Instance.ExtendSlot.SetParent(ObjTr.Instance.root_Pool_UI);
        PoolManager.Instance.ExtendSlot.localPosition = Vector3.zero;

        // Lists are cleared after returning their contents so the next Create_InvenSlot starts
        // from empty.
        invenSlotList.Clear();
        emptySlotList.Clear();
    }
    public void BmrInfosOff_ClickEmptySlot()
    {
        // Only acts while an item is shown. It advances the help tip the same way Show does, then
        // switches back to the nothing-selected view.
        if (isShowBMRInfo == true)
        {
            HelpViewIndex++;
            if (HelpViewIndex >= SpritesHelps.Length)
                HelpViewIndex = 0;
            Img_Help.sprite = SpritesHelps[HelpViewIndex];
            Txt_Help.text = StringsHelps[HelpViewIndex];


            Selected.Select_BMR(false);

            UI_Manager.Instance.Set_SelectSlotMarker(false);

            BmrBasicInfo.SetActive(false);
            BmrNotSelectInfos.SetActive(true);

            isShowBMRInfo = false;
        }
    }
    public void Add_OneEmptySlot()
    {
        Transform newSlotEmpty = PoolManager.LoadInvenSlot_Empty(grid);
        emptySlotList.Add(newSlotEmpty);
        // The new empty slot is appended at the end, so the extend slot is moved back to last
        // place.
        PoolManager.Instance.ExtendSlot.SetAsLastSibling();
    }
    public void Refresh_AfterSell()
    {
        // Runs the refresh as an MEC coroutine so its steps are spread over frames.
        Timing.RunCoroutine(DataRefresh());
    }
    IEnumerator<float> DataRefresh()
    {
        yield return Timing.WaitForOneFrame;

        // The slot is taken from _slot, which reads Selected, so it must be pooled and removed
        // before Select_BMR(false) clears the selection.
        PoolManager.SaveInvenSlot(_slot);
        invenSlotList.Remove(_slot);
        Selected.Select_BMR(false);

        yield return Timing.WaitForOneFrame;

        // Rebinds each remaining slot i to User_BMRList[i].
        for (int i = 0; i < invenSlotList.Count; i++)
        {
            invenSlotList[i].InitSlot(DataManager.User_BMRList[i]);
        }

        ViewInfoIdx = 0;

        // Adds one empty slot to replace the removed item slot, keeping the grid at the inventory
        // size.
        Add_OneEmptySlot();

        InfoRefresh(true, true, true);
    }
    #endregion

    #region Button Click CallBack
    /// <summary>
    /// The three flags rebuild, in order: tab and arrow visibility, the header block, and the
    /// content of the current tab.
    /// </summary>
    public void InfoRefresh(bool _TapObjChange, bool _ChangeBasicInfo, bool _TapInfoChange)
    {
        bool isSlotSelect = Selected.IsSelecting_BMR;
        BmrBasicInfo.SetActive(isSlotSelect);
        BmrNotSelectInfos.SetActive(!isSlotSelect);
        isShowBMRInfo = isSlotSelect;


        if (_TapObjChange)
        {
            txt_ViewInfo.text = MENUTXT[ViewInfoIdx];

            // The left arrow is hidden on tab 0 and the right arrow on tab 2.
            obj_TapChangeButton[0].SetActive(ViewInfoIdx != 0);
            obj_TapChangeButton[1].SetActive(ViewInfoIdx != 2);

            for (int i = 0; i < 3; i++)
            {
                if (isSlotSelect)
                {
                    InfoTaps[i].SetActive(i == ViewInfoIdx);
                    BtnTaps[i].SetActive(i == ViewInfoIdx);
                }
                else
                {
                    InfoTaps[i].SetActive(false);
                    BtnTaps[i].SetActive(false);
                }
            }
        }

        // Everything below reads the selected item's data, so it stops when nothing is selected.
        if (isSlotSelect == false) return;

        if (_ChangeBasicInfo)
        {
            //Basic Part
            BmrName.text = DB.DB_TextData[_mData.Name];
            BmrIcon.sprite = SpriteManager.GetIcon_BMR(_mData.Prefab);
            BmrSoul.text = DefString.ToMoneyString(_rawData.GetSoul);
            BmrRarity.sprite = SpriteManager.GetIcon_UI(WBUtil.ToBorderIcon(_mData.Rarity));
            // Shows up to four damage-type icons: with 2 types, icons 0 and 1 are set and icons 2
            // and 3 are disabled.
            for (int i = 0; i < 4; i++)
            {
                if (_rawData.DmgTypes.Length <= i)
                {
                    BmrDmgTypes[i].enabled = false;
                    continue;
                }
                BmrDmgTypes[i].enabled = true;
                BmrDmgTypes[i].sprite = SpriteManager.GetIcon_UI(WBUtil.ToIconName(_rawData.DmgTypes[i]));
            }

            // An isEquip value of 1 means equipped; the equip button is then disabled and the
            // destroy button hidden.
            bool isEquip = _rawData.isEquip == 1;

            Btn_Equip.enabled = !isEquip;
            Txt_Equip.text = isEquip ?
            DB.DB_TextData[TXT_EQUIP_TRUE] : DB.DB_TextData[TXT_EQUIP_FALSE];
            Btn_Equip.image.sprite = isEquip ?
            SpriteManager.GetWindow_UI(BTN_EQUIP_TRUE) : SpriteManager.GetWindow_UI(BTN_EQUIP_FALSE);

            Btn_Destroy.SetActive(isEquip == false);
        }


        switch (ViewInfoIdx)
        {
            #region Tap Basic
            case 0:
                if (_TapInfoChange == false) break;
                WBUtil.ClearBuilder(str);
                // Shows level Lv_Base - 1, two line breaks, then the rarity text.
                BmrBasicInfo_R.text = str.Append(DefString.ToLevelText(_rawData.Lv_Base - 1)).AppendLine().AppendLine().Append(DefString.ToRarityString(_mData.Rarity)).ToString();

                BmrGrade.sprite = SpriteManager.GetIcon_UI(WBUtil.ToGradeIcon(_rawData.Grade));
                break;
            #endregion
            #region Tap Damage
            case 1:
                if (_TapInfoChange == false) break;
                BmrDmgValueText.text = Selected.BmrStatus.Get_DamageValueText_SingleAll();
                for (int i = 0; i < 4; i++)
                {
                    if (i >= Selected.Bmr_rawData.DmgTypes.Length)
                    {
                        BmrDmgTypesIcon[i].enabled = false;
                        continue;
                    }
                    BmrDmgTypesIcon[i].enabled = true;
                    BmrDmgTypesIcon[i].sprite = SpriteManager.GetIcon_UI(WBUtil.ToIconName(Selected.Bmr_rawData.DmgTypes[i]));
                }
                BmrTotalDmgText.text = Selected.BmrStatus.Get_DamageValueText_TotalOne();
                break;
            #endregion
            #region Tap skill
            case 2:
                if (_TapInfoChange == false) break;

                // A zero ID means that skill slot is empty; the unique skill comes from the item's
                // master data.
                bool hasSkill1 = Selected.Bmr_rawData.ID_Skill_1 != 0;
                bool hasSkill2 = Selected.Bmr_rawData.ID_Skill_2 != 0;
                bool hasUnique = Selected.Bmr_mData.Skill != 0;

                if (hasSkill1 == false && hasSkill2 == false && hasUnique == false)
                {
                    BmrSkillsInfo.text = DB.DB_TextData[NOSKILL];
                }
                else
                {
                    WBUtil.ClearBuilder(str);

                    // A missing first or second skill still writes a blank line so the lines below
                    // keep their places; the unique line is only added when present.
                    if (hasSkill1)
                        str.Append("Lv.").Append(DefString.Get1StringFrom1Int(_skill.Levels[0])).Append(' ').AppendLine(DB.DB_TextData[_skill.Names[0]]);
                    else
                        str.AppendLine();

                    if (hasSkill2)
                        str.Append("Lv.").Append(DefString.Get1StringFrom1Int(_skill.Levels[1])).Append(' ').AppendLine(DB.DB_TextData[_skill.Names[1]]);
                    else
                        str.AppendLine();

                    if (hasUnique)
                        str.Append("Lv.").Append(DefString.Get1StringFrom1Int(_skill.Levels[2])).Append(' ').AppendLine(DB.DB_TextData[_skill.Names[2]]);

                    BmrSkillsInfo.text = str.ToString();
                }

                // The add-skill cost shows "-" once the second skill is filled; otherwise it picks
                // its two strings from CostSkillAdd depending on the first skill.
                if (hasSkill2 == false)
                {
                    WBUtil.ClearBuilder(str);
                    if (hasSkill1 == false)
                        str.AppendLine(CostSkillAdd[0]).Append(CostSkillAdd[2]);
                    else
                        str.AppendLine(CostSkillAdd[1]).Append(CostSkillAdd[3]);

                    SkillMenuCost[0].text = str.ToString();
                }
                else SkillMenuCost[0].text = "-";

                if (hasSkill1)
                {
                    // GetCost writes into iUpgrader.nowTotalCost by ref, and its Diamond part is
                    // shown as the reroll cost.
                    iUpgrader.GetCost(UpgradeType.SkillReroll, _rawData, _mData, ref iUpgrader.nowTotalCost);
                    SkillMenuCost[1].text = iUpgrader.nowTotalCost.Diamond.ToString();
                    SkillMenuCost[2].text = str_CostDeleteSkill;
                }
                else
                {
                    SkillMenuCost[1].text = "-";
                    SkillMenuCost[2].text = "-";
                }

                break;
                #endregion
        }
    }

    public void Btn_ViewInfoChange(bool _Next)
    {
        // Steps the tab index and clamps it to the tab range. Pressing next on tab 2 gives 3,
        // which is clamped back to 2; that matches the current tab, so nothing is redrawn.
        int newValue = _Next == true ? ViewInfoIdx + 1 : ViewInfoIdx - 1;

        if (newValue > InfoTaps.Length - 1)
            newValue = InfoTaps.Length - 1;
        else if (newValue < 0)
            newValue = 0;

        if (newValue == ViewInfoIdx)
            return;

        ViewInfoIdx = newValue;
        // The header is left alone since only the tab changed.
        InfoRefresh(true, false, true);
    }
    public void Btn_EquipBMR()
    {
        // Clears the flag only on the first item found equipped, then marks the selected item.
        for (int i = 0; i < DataManager.User_BMRList.Count; i++)
        {
            if (DataManager.User_BMRList[i].isEquip == 1)
            {
                DataManager.User_BMRList[i].isEquip = 0;
                break;
            }
        }

        _rawData.isEquip = 1;

        BMR.Instance.EquipInit_Weapon(_rawData);

        // Each slot rechecks its equip marker, because the previously equipped item may be in any
        // slot.
        for (int i = 0; i < invenSlotList.Count; i++)
            invenSlotList[i].CheckEquip();

        InfoRefresh(false, true, true);

        // The change is written to saved user data right after the display updates.
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);
    }

    public void Btn_ShowUpgradePnl(int _type)
    {
        // The button's int argument is cast through byte to UpgradeType.
        UpgradeType t = (UpgradeType)(byte)_type;
        // A reroll is refused when the item has no first skill, and an enchant is refused once the
        // second skill is set.
        if (t == UpgradeType.SkillReroll && Selected.Bmr_rawData.ID_Skill_1 == 0)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(MSG_NOTSKILL, 1, true);
            return;
        }
        if (t == UpgradeType.SkillEnchance && Selected.Bmr_rawData.ID_Skill_2 != 0)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(MSG_MAXSKILL, 1, true);
            return;
        }
        UI_Manager.Instance.Btn_Show_UpgradePanel(t);
    }
    public void Btn_ShowSkillInfoPnl(bool _Active)
    {
        // Opening is refused when the item has neither a first skill nor a unique skill; closing
        // is always allowed.
        if (_Active == true && _rawData.ID_Skill_1 == 0 && _mData.Skill == 0)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(DB.DB_TextData[NOSKILL], 0.5f, true);
            return;
        }

        // Swaps the skill buttons for the detail panel, and back when closing.
        BtnTaps[2].SetActive(!_Active);
        SkillInfoPanel.SetActive(_Active);

        // Runs on close too, so the hidden panel is still rebuilt. Each of the three skill slots
        // with a non-zero ID gets an icon and text, and the others are hidden.
        for (int i = 0; i < 3; i++)
        {
            bool hasSkill = _skill.IDs[i] != 0;
            Skills_InfoObject[i].SetActive(hasSkill);
            if (hasSkill)
            {
                Skills_InfoIco[i].sprite = SpriteManager.GetIcon_UI(_skill.Names[i]);
                WBUtil.ClearBuilder(str);
                DMG_Type e = _skill.Skills[i].DmgType;
                ActiveType a = _skill.ActiveTypes[i];
                // Text is a damage-type prefix, the level and name, a closing color tag, then the
                // description looked up from the name key plus "_i".
                str.Append(DefString.GetPrefixLichText(e))
                    .Append("Lv.").Append(DefString.Get1StringFrom1Int(_skill.Levels[i])).Append(' ').Append(DB.DB_TextData[_skill.Names[i]]).AppendLine("</color>")
                    .Append(DB.DB_TextData[_skill.Names[i] + "_i"]);

                // For CID 25 the value is inserted as is; otherwise it is multiplied by 100, so a
                // value of 0.5 shows as 50.
                if (_skill.Skills[i].CID == 25)
                    str.Replace("{v}", _skill.Skills[i].Value.ToString());
                else
                    str.Replace("{v}", (_skill.Skills[i].Value * 100).ToString());

                Skills_InfoTxt[i].text = str.ToString();


                WBUtil.ClearBuilder(str);
                // Hit skills show their proc value followed by the proc label; passive skills show
                // the passive label; any other type leaves the line empty.
                if (a == ActiveType.Hit)
                    str.Append(_skill.Skills[i].Proc).Append(DB.DB_TextData[PROC]);
                else if (a == ActiveType.Passive)
                    str.Append(DB.DB_TextData[PASSIVE]);

                Skills_InfoPerc[i].text = str.ToString();
            }
        }
    }

    public void Btn_SkillDeleteAll()
    {
        if (Selected.Bmr_rawData.ID_Skill_1 == 0)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(DB.DB_TextData[NOSKILL], 0.5f, true);
            return;
        }
        // The first-skill check and the soul check both run before the confirm box appears, so an
        // unaffordable delete never asks.
        if (_rawData.GetSoul < GameSetting.Cost_DeleteSkill)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(DB.DB_TextData["#fail_soul"], 0.5f, true);
            return;
        }

        UI_MsgWindow.Instance.ShowMsgBox_YesNo(
        DB.DB_TextData["#msg_del_skill"],
        delegate
        {
            // Soul is only spent and skills removed when the player confirms; the callback reads
            // _rawData at that moment.
            _rawData.GetSoul -= GameSetting.Cost_DeleteSkill;
            iUpgrader.DeleteAllSkill_BMR(_rawData);
            InfoRefresh(true, true, true);
            SkillMenuObject.SetActive(false);
        }, null, 400, 300);
    }

    #endregion

    public void Tutorial_SelectFirstItem()
    {
        // Clicks the first item slot, so at least one owned item must have a slot or the index
        // throws.
        invenSlotList[0].ClickThisItem();
    }

    void ShowTutorial_InventoryMain()
    {

    }

}
