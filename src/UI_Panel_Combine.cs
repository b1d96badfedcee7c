/*
 * Drives the lobby combine panel. Init spawns one pooled mix-item entry per recipe, and the
 * MythicalBMR tab lets the player fill up to four material slots with owned, unequipped items
 * before trying a combine. The chosen recipe comes from the shared Selected state, and
 * SelectMaterialsINum holds the chosen item number per slot, with 0 meaning empty.
 * Refresh_TotalCombineInfo turns both into icons, cost, success percentage and the path view.
 * Tapping a slot opens a pooled list of matching items, and Insert_Material writes the picked item
 * back into that slot. A combine checks the selection, materials, gold and diamonds, asks
 * CombineCreator for a result, then plays a MEC coroutine animation that blocks input until it
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using MEC;

public class UI_Panel_Combine : LobbyMenuPanel{

    /// <summary>
    /// Suffix appended to the result's prefab name to load the icon shown before combining.
    /// </summary>
    static readonly string UNKNOWN = "_u";
    /// <summary>
    /// Opening rich-text color tag wrapped around the result name; PlayCombineAnim closes it with
    /// &lt;/color&gt;.
    /// </summary>
    static readonly string PRECOLOR = "<color=#800080>";
    /// <summary>
    /// Sprite names for the active and inactive tab buttons.
    /// </summary>
    static readonly string BTN_ON = "uibox_black_0";
    static readonly string BTN_OFF = "uibox_black_1";
    string MsgMaterialFalse;
    string MsgMixItemNull;

    // Field

    public CombineTap nowOnTap;
    public CombineCreator iCreator;
    List<SCV_MixItem> MixList;
    List<SCV_InvenSlot> MaterialBMRSlots;

    public Transform grid_mixitem;
    public Transform grid_material;

    /// <summary>
    /// Item number chosen for each of the four material slots, with 0 meaning empty. The indices
    /// line up with _MixData.Slot.
    /// </summary>
    public int[] SelectMaterialsINum;
    /// <summary>
    /// Recipe of the current selection, copied from Selected on each refresh. Check_AllMarterialOn
    /// and the cost checks read it.
    /// </summary>
    MixData _MixData;

    // UI - comp
    
    // # Materials
    public Image[] Ico_MaterialBMR;
    public GameObject Obj_MaterialInven;

    public Text Txt_Cost;
    public Text Txt_Perc;

    public Image Ico_ResultBMR;
    
    // # Method

    public Transform Tr_InvenPointer;
    public OnMaterialsView Way_MaterialsView;

    /// <summary>
    /// True while a material list is open for one slot.
    /// </summary>
    bool slotListOn;
    /// <summary>
    /// Slot whose material list is open; it is -1 whenever the list is closed.
    /// </summary>
    int openSlotIdx;
    /// <summary>
    /// Required material ID that the open list filters owned items by.
    /// </summary>
    int targetMatID;

    [Header("Combine Result")]
    public GameObject Obj_CombineResultPnl;
    public static int tutorialProgress;
    public GameObject Obj_ResultInfo;
    public Image Img_Bmr;
    public Image Img_Slot;
    public Image Img_Button;
    public Text Txt_ResultBMR_Info;
    public Transform Tr_Flare;
    /// <summary>
    /// Set when a combine animation starts and cleared only by Btn_CloseResultCombine, so it stays
    /// true while the result panel is open.
    /// </summary>
    static public bool isPlayingCombine = false;

    // # Tabs
    public GameObject[] Obj_Taps;
    public Image[] Img_TapBtns;
    public Text[] Txt_TapBtns;

    // # Animation
    float animStartTime;
    float animElapcedTime;
    /// <summary>
    /// Half-transparent white used to tint the material icons of slots that are still empty.
    /// </summary>
    Color HARF = new Color(1, 1, 1, 0.5f);
    
    // # Initialize

    public override void Init()
    {
        thisPanelType = LobbyPanel.CombinePanel;

        iCreator = new CombineCreator();
        MixList = new List<SCV_MixItem>();
        MaterialBMRSlots = new List<SCV_InvenSlot>();

        string prefab = "CombineMixItem";
        // One pooled entry per recipe, in DB order. MixList keeps them so each refresh can call
        // CheckSelect on all of them.
        for (int i = 0; i < DB.DB_MixData.Count; i++)
        {
            int ID = DB.DB_MixData[i].ID;
            var spawn = PoolManager.LoadPoolObject("UI/",prefab, grid_mixitem);
            var spawnItem = spawn.GetComponent<SCV_MixItem>();
            spawnItem.Init(ID);            
            MixList.Add(spawnItem);           
        }
        // Four entries, to match the fixed four-step loops used throughout. Setting openSlotIdx to
        // -1 marks that no material list is open.
        SelectMaterialsINum = new int[4];
        openSlotIdx = -1;

        // Cached messages for the failed-check labels in Btn_CreateCombineItem.
        MsgMaterialFalse = DB.DB_TextData["#material_false"];
        MsgMixItemNull     = DB.DB_TextData["#require_mixitem"];
    }

    // # Show, Hide

    public override void Show() {

        var uiManager = UI_Manager.Instance;
        // Hides the first canvas layer while the panel is open; Hide turns it back on.
        uiManager.CanvasLayer[0].SetActive(false);

        // Tap On Off
        for (int i = 0; i < 4; i++) {
            // Casting the tab enum to byte compares it with the loop index. Tab values must
            // therefore run from 0 to 3 in the order of Obj_Taps.
            Obj_Taps[i].SetActive((byte)nowOnTap == i);
            Img_TapBtns[i].sprite = (byte)nowOnTap == i ? SpriteManager.GetWindow_UI(BTN_ON) : SpriteManager.GetWindow_UI(BTN_OFF);
            Txt_TapBtns[i].color = (byte)nowOnTap == i ? Color.white : Color.gray;
        }
        Refresh();
        base.Show();
    }

    public override void Hide() {

        nowOnPanel = null;
        var uiManager = UI_Manager.Instance;
        uiManager.NowOn_LobbyPanel = LobbyPanel.NONE;
        uiManager.Btn_Close.SetActive(false);

        uiManager.CanvasLayer[0].SetActive(true);
        // Clears the recipe selection so the panel starts with nothing chosen the next time.
        Selected.Select_MIX(false,null);
        base.Hide();
    }

    public void Btn_SelectTap(int TapIdx)
    {
        // Uses the same tab toggling as Show, then refreshes. For the mythical tab, that refresh
        // also clears every chosen material.
        nowOnTap = (CombineTap)TapIdx;
        for (int i = 0; i < 4; i++)
        {
            Obj_Taps[i].SetActive(TapIdx == i);
            Img_TapBtns[i].sprite = TapIdx == i ? SpriteManager.GetWindow_UI(BTN_ON) : SpriteManager.GetWindow_UI(BTN_OFF);
            Txt_TapBtns[i].color = TapIdx == i ? Color.white : Color.gray;
        }
        Refresh();
    }
    
    public void Insert_Material(int _Inum)
    {
        // null : 타입 아닌걸 조작했을때
        switch (nowOnTap)
        {
            default:          break;
            case CombineTap.MythicalBMR :
                // Writes into the slot remembered by Btn_SelectMaterialSlot. This must happen
                // before Close_MaterialInventory, which resets openSlotIdx to -1.
                SelectMaterialsINum[openSlotIdx] = _Inum;
                Close_MaterialInventory();
                Refresh_TotalCombineInfo();
                break;
        }
    }
    
    // # Refresh Ui Objects
     
    public override void Refresh()
    {
        // Only the MythicalBMR tab has refresh work; the other cases leave their content as it is.
        switch (nowOnTap)
        {
            default: break;
            case CombineTap.MythicalBMR:
                SetDefaultAndRefresh_MythicalCombine();
                break;
            case CombineTap.Totem:
                break;
            case CombineTap.RuneCombine:
                break;
        }
    }

    void SetDefaultAndRefresh_MythicalCombine()
    {
        // Every refresh of this tab drops the chosen materials and closes the list, so switching
        // tabs or reopening the panel starts over.
        for (int i = 0; i < 4; i++) SelectMaterialsINum[i] = 0;
        Close_MaterialInventory();
        if (!Selected.IsSelecting_MIX)
        {
            Way_MaterialsView.SetActive(false);
        }
        else
        {
            _MixData = Selected.SelectCombine.mixData;
            Way_MaterialsView.SetActive(true);

            // Loads the unknown variant of the result icon; a prefab named "A" loads icon "A_u".
            Ico_ResultBMR.sprite = SpriteManager.GetIcon_BMR(DB.GetBMRmData(_MixData.ID).Prefab + UNKNOWN);
        }
        Refresh_TotalCombineInfo();
    }

    void Refresh_TotalCombineInfo()
    {
        // Each recipe entry updates its own selected look from Selected.
        for (int i = 0; i < MixList.Count; i++) MixList[i].CheckSelect();

        bool onSelected = Selected.IsSelecting_MIX;

        Ico_ResultBMR.enabled = onSelected;
        Txt_Cost.enabled = onSelected;
        Txt_Perc.enabled = onSelected;

        if (onSelected)
        {
            _MixData = Selected.SelectCombine.mixData;

            for (int i = 0; i < 4; i++)
            {
                // A 0 in the recipe means the slot takes no material, so its icon is hidden.
                if (_MixData.Slot[i] == 0)
                {
                    Ico_MaterialBMR[i].enabled = false;
                }
                else
                {
                    BMR_mData _bmrData = DB.GetBMRmData(_MixData.Slot[i]);
                    Ico_MaterialBMR[i].enabled = true;
                    Ico_MaterialBMR[i].sprite = SpriteManager.GetIcon_BMR(_bmrData.Prefab);
                    // Filled slots show in full color and empty ones at half alpha.
                    Ico_MaterialBMR[i].color = SelectMaterialsINum[i] != 0 ? Color.white : HARF;
                }
            }
            // cost
            WBUtil.ClearBuilder(DefString.str);
            // Puts gold on the first line and diamonds on the second, built in the shared builder.
            DefString.str.AppendLine(DefString.ToMoneyString(_MixData.Gold)).Append(DefString.ToMoneyString(_MixData.Diamond));
            Txt_Cost.text = DefString.str.ToString();

            // percent
            float value = iCreator.GetSuccessProbablyPercent(SelectMaterialsINum);
            // CombineCreator computes the percentage from the chosen item numbers, and it is
            // rebuilt on every slot change.
            Txt_Perc.text = DefString.ToDamageString(value) + "%";

            Way_MaterialsView.Refresh_WayView(SelectMaterialsINum);
        }
        else
        {
            for (int i = 0; i < 4; i++) Ico_MaterialBMR[i].enabled = false;
            Way_MaterialsView.SetActive(false);
        }
    }

    // # Invoke_BTN

    public void Btn_SelectMaterialSlot(int _Idx)
    {
        // Ignores the tap when no recipe is selected or when the recipe leaves this slot at 0.
        if (!Selected.IsSelecting_MIX) return;
        if (_MixData.Slot[_Idx] == 0) return;
        // on -> false

        if (SelectMaterialsINum[_Idx] != 0)
        {
            // Tapping a filled slot empties it instead of opening the list.
            SelectMaterialsINum[_Idx] = 0;
            Refresh_TotalCombineInfo();
            return;
        }
        // on_Inven
        if (slotListOn && openSlotIdx == _Idx)
        {
            // Tapping the slot whose list is already open closes that list.
            Close_MaterialInventory();
            return;
        }

        // off, open target inven
        openSlotIdx = _Idx;
        targetMatID = _MixData.Slot[_Idx];
        Open_MaterialInventory();
        // The pointer x comes from the slot index: positions are 150 apart starting at -225, so
        // slots 0 to 3 give -225, -75, 75 and 225.
        Tr_InvenPointer.localPosition = new Vector3((openSlotIdx * 150) - 225, 0f);
        slotListOn = true;
    }
     
    public void Btn_CreateCombineItem()
    {
        // 아이템 제조 시도
        if (slotListOn)
        {
            // While a material list is open, the button only closes it and tries nothing.
            Close_MaterialInventory();
            return;
        }

        //Require
        if (!Selected.IsSelecting_MIX)
        {
            // Checks run in the order recipe, materials, gold, diamonds and stop at the first
            // failure. Each failure shows a label that also turns input off for its duration, and
            // plays a fail sound.
            UI_MsgWindow.Instance.ShowMsgLabel(MsgMixItemNull,1,true);
            SFX.Play_SFX_UI("ui_fail");
            return;
        }
        if (!Check_AllMarterialOn())
        {
            UI_MsgWindow.Instance.ShowMsgLabel(MsgMaterialFalse,1,true);
            SFX.Play_SFX_UI("ui_fail");
            return;
        }
        if (_MixData.Gold > DataManager.User_Gold)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(ShopManager.Msg_FailGold, 0.5f, true);
            SFX.Play_SFX_UI("ui_fail");
            return;
        }
        if (_MixData.Diamond > DataManager.User_Diamond)
        {
            UI_MsgWindow.Instance.ShowMsgLabel(ShopManager.Msg_FailDiamond, 0.5f, true);
            SFX.Play_SFX_UI("ui_fail");
            return;
        }
        BMR_RawData _result = iCreator.TryCombine(SelectMaterialsINum);
        // A null result from TryCombine counts as a failed combine.
        bool success = _result != null;  

        // play result
        Timing.RunCoroutine(PlayCombineAnim(_result, success));
    }

    /// <summary>
    /// Turns off input and the close button, waits one frame, then fills in the result text. Over 3
    /// seconds the flare grows and spins while the slot fades in. It then shows the result, clears
    /// the selection and shrinks the flare over half a second before turning input back on. Both
    /// loops step on Time.time deltas with 0.015-second waits, so they end on elapsed time, not
    /// frame count.
    /// </summary>
    IEnumerator<float> PlayCombineAnim(BMR_RawData newBMR,bool success)
    {
        var uiManager = UI_Manager.Instance;
        uiManager.Btn_Close.SetActive(false);

        SFX.Play_SFX_UI("ui_mix_start");

        isPlayingCombine = true;

        UI_Manager.EventSystemEnable = false;
        Color startColor = new Color(1, 1, 1, 0);
        Img_Bmr.enabled = false;
        Img_Slot.color = startColor;
        Tr_Flare.localScale = Unit.Vector3_Zero;
        Obj_CombineResultPnl.gameObject.SetActive(true);
        Obj_ResultInfo.SetActive(false);

        animStartTime = Time.time;
        animElapcedTime = 0;
        
        yield return Timing.WaitForOneFrame;
        
        // set Info
        if (success)
        {
            BMR_mData bmrData = DB.GetBMRmData(newBMR);
            Img_Bmr.sprite = SpriteManager.GetIcon_BMR(bmrData.Prefab);
            WBUtil.ClearBuilder(DefString.str);
            DefString.str.Append(DB.DB_TextData["#get_v"]);
            // Replaces the "@" in the template with the item name wrapped in the purple color tag.
            DefString.str.Replace("@", PRECOLOR + DB.DB_TextData[bmrData.Name] + "</color>");
            Txt_ResultBMR_Info.text = DefString.str.ToString();
            Img_Button.sprite = SpriteManager.GetWindow_UI("uibox_blue");
        }
        else
        {
            Txt_ResultBMR_Info.text = DB.DB_TextData["#fail_combine"];
            Img_Button.sprite = SpriteManager.GetWindow_UI("uibox_red");
        }
        
        // play flare
        while (animElapcedTime < 3f)
        {
            // alpha runs from 0 to 1 over 3 seconds; at 1.5 seconds the flare is at scale 5 and
            // the slot is half visible.
            float alpha = animElapcedTime / 3f;
            Tr_Flare.localScale = Vector3.Lerp(Unit.Vector3_Zero, Unit.Vector3_One * 10, alpha);
            Tr_Flare.Rotate(0f, 0f, 3f);

            Img_Slot.color = Color.Lerp(startColor, Color.white, alpha);

            animElapcedTime = Time.time - animStartTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        // slot info
        Img_Slot.color = startColor;
        Img_Bmr.enabled = success;
        Obj_ResultInfo.SetActive(true);
        if (success) SFX.Play_SFX_UI("ui_mix_success");
        else        SFX.Play_SFX_UI("ui_mix_failed");

        // Clearing the selection and resetting the tab here, while the result panel is still up,
        // leaves the panel empty once the player closes it.
        Selected.Select_MIX(false, null);
        SetDefaultAndRefresh_MythicalCombine();

        animStartTime = Time.time;
        animElapcedTime = 0;
        // dissolve flare
        while (animElapcedTime < 0.5f)
        {
            float alpha = animElapcedTime / 0.5f;
            Tr_Flare.localScale = Vector3.Lerp(Unit.Vector3_One * 10, Unit.Vector3_Zero, alpha);
            Tr_Flare.Rotate(0f, 0f, 3f);

            animElapcedTime = Time.time - animStartTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        // Input comes back only after the flare is gone; the close button stays hidden until
        // Btn_CloseResultCombine.
        UI_Manager.EventSystemEnable = true;
    }

    public void Btn_CloseResultCombine() {
        isPlayingCombine = false;
        Obj_CombineResultPnl.gameObject.SetActive(false);
        var uiManager = UI_Manager.Instance;
        uiManager.Btn_Close.SetActive(true);
    }

    // = = = = inventory

    void Open_MaterialInventory()
    {
        // Returns the previous slots to the pool before rebuilding, so opening the list for
        // another slot never stacks entries.
        for (int i = 0; i < MaterialBMRSlots.Count;i++)
        {
            PoolManager.SaveInvenSlot(MaterialBMRSlots[i]);
        }
        MaterialBMRSlots.Clear();

        for (int i = 0; i < DataManager.User_BMRList.Count; i++)
        {
            // Equipped items are never offered as materials.
            if (DataManager.User_BMRList[i].isEquip == 1)
            {
                continue;
            }
            // Items already put in another slot are not offered again.
            if (System.Array.IndexOf(SelectMaterialsINum, (int)DataManager.User_BMRList[i].INumber) >= 0)
            {
                continue;
            }
            // Lists only items whose data ID matches the slot's required ID.
            if (targetMatID == DB.GetBMRmData(DataManager.User_BMRList[i]).ID )
            {
                // active 표시 x
                var spawn = PoolManager.LoadInvenSlot(grid_material);
                spawn.InitSlot(DataManager.User_BMRList[i]);
                MaterialBMRSlots.Add(spawn);
            }
        }

        Obj_MaterialInven.SetActive(true);
    }

    void Close_MaterialInventory()
    {
        for (int i = 0; i < MaterialBMRSlots.Count; i++)
        {
            PoolManager.SaveInvenSlot(MaterialBMRSlots[i]);
        }
        MaterialBMRSlots.Clear();

        // Also resets the open-slot state, so Insert_Material must read openSlotIdx before calling
        // this.
        openSlotIdx = -1;
        slotListOn = false;

        Obj_MaterialInven.SetActive(false);
    }

    bool Check_AllMarterialOn()
    {
        // Passes when every slot the recipe uses (non-zero) has an item chosen; unused slots are
        // ignored.
        for (int i = 0; i < _MixData.Slot.Length; i++)
        {
            if (_MixData.Slot[i] == 0) continue;

            if (SelectMaterialsINum[i] == 0) return false;
        }
        return true;
    }
}
