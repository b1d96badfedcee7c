/*
 * Handles shop purchases: it spends in-game currencies, expands the inventory, starts ad and
 * in-app purchase requests, and tracks timers for ad-granted items. The single live instance is
 * reached through the static Instance, which Awake sets. InitShopManager must run after
 * DB.DB_TextData is filled, because it builds the message strings from that table and starts the
 * once-per-second ad timer loop. Buy_ShopItem drives a purchase in this order: InventoryCheck,
 * then ShopItemCostCheck, then GetShopItem and a full save. The runAble flag is shared by
 * ShopItemCostCheck and BuyRequestCoroutine, so only one ad or cash request runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;

/// <summary>
/// Holds shop message texts; SetString assigns only v_PurchasedDone from the text table.
/// </summary>
public class MessageStrings {

    public string NotEnough_Gold;
    public string NotEnough_Diamond;
    public string NotEnough_Soul;
    public string NotEnough_Rs1;
    public string NotEnough_Rs2;
    public string NotEnough_Rs3;
    public string NotEnogh_Inventory;
    public string Fail_MaxInven;
    public string Buy_Fail;
    public string Buy_Succecss;
    public string v_PurchasedDone;

    public void SetString()
    {
        v_PurchasedDone = DB.DB_TextData["#msg_success_buy"];
    }
}

public class ShopManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so the static accessors below return or dereference
    /// null outside that span.
    /// </summary>
    private static ShopManager instance;
    public UI_Panel_Shop Pnl_Shop;

    int[] CheckIDs;

    DateTime[] BuyAtTime;
    double[] BuyElapcedTime;

    /// <summary>
    /// Shared buffer that the check methods fill by ref with a failure message, which Buy_ShopItem
    /// then shows.
    /// </summary>
    string shopMsg;
    /// <summary>
    /// False while BuyRequestCoroutine is running; ShopItemCostCheck refuses Ad and Cash purchases
    /// until the coroutine sets it back to true.
    /// </summary>
    bool runAble;

    /// <summary>
    /// Diamond-shortage text built in InitShopManager and shown by Buy_InventorySlot.
    /// </summary>
    string Fail_Cost_Diamond;
    public MessageStrings Msg = new MessageStrings();
    /// <summary>
    /// Seconds elapsed since each ad item was granted: 0 is free diamonds, 1 is the duration buff,
    /// 2 is the gold buff. CheckAdItemTimer recomputes these every second and GetFreeAdItem zeroes
    /// them.
    /// </summary>
    public float[] adFlowTime = new float[3];
    public static ShopManager Instance {
        get {
            return instance;
        }
    }

    #region 메세지 내용

    public static string Buy_OK;
    public static string Buy_FAIL;
    /// <summary>
    /// These read instance fields, so they need a live instance on which InitShopManager has
    /// already run.
    /// </summary>
    public static string Msg_FailGold {
        get {
            return instance.msgFgold; 
        }
    }
    public static string Msg_FailDiamond {
        get {
            return instance.msgFdia;
        }
    }
    public static string Msg_FailSoul {
        get {
            return instance.msgFsoul;
        }
    }

    #endregion

    void Awake() {
        instance = this;
        runAble = true;
    }

    public void InitShopManager()
    {
        // Puts the localized diamond name in place of the "@" placeholder in the generic
        // cost-failure text.
        Fail_Cost_Diamond = DB.DB_TextData["#msg_fail_buy_cost"].Replace(VariableX, DB.DB_TextData[C_dia]);

        Buy_OK = DB.DB_TextData["#buy_success"];
        Buy_FAIL = DB.DB_TextData["#buy_fail"];

        // 재화부족 메세지
        msgFgold = DB.DB_TextData["#fail_gold"];
        msgFdia = DB.DB_TextData["#fail_diamond"];
        msgFsoul = DB.DB_TextData["#fail_soul"];

        Msg.SetString();
        // Starts the endless loop that refreshes the ad-item timers once per second.
        Timing.RunCoroutine(CheckAdItemTimer());
    }

    #region SHOP - 인벤토리 확장 구매

    /// <summary>
    /// Placeholder token in text-table strings; Replace swaps it for a currency name or a value.
    /// </summary>
    private const string VariableX = "@";

    private const string C_gold = "#c_gold";
    private const string C_dia = "#c_diamond";
    private const string C_parts = "#c_parts";
    private const string C_s1 = "#c_soul1";
    private const string C_s2 = "#c_soul2";
    private const string C_s3 = "#c_soul3";

    /// <summary>
    /// Combined with the FAILCODE_ suffixes to form keys; for example FAIL + FAILCODE_COST gives
    /// "#msg_fail_buy_cost", the key InitShopManager also reads.
    /// </summary>
    private const string FAIL = "#msg_fail_buy";
    private const string FAILCODE_COST = "_cost";
    private const string FAILCODE_INVEN = "_inven";

    private const string keyMaxInven = "#msg_fail_maxinven";
    private const string keyBuyInven = "#msg_buy_slot";

    /// <summary>
    /// Filled by InitShopManager and exposed through the static Msg_Fail properties.
    /// </summary>
    string msgFgold;
    string msgFdia;
    string msgFsoul;

    // SHOP 인벤토리 확장 구매 
    public void Buy_InventorySlot() {

        // 재화 확인
        if (DataManager.User_Diamond < GameSetting.Cost_InventoryUpgrade) {
            // Currency is checked before capacity, so a player short of diamonds gets the cost
            // message even when the inventory is already at maximum size.
            UI_MsgWindow.Instance.ShowMsgBox_OK(Fail_Cost_Diamond);
            return;
        }

        // 인벤토리 용량 한계 확인
        if (DataManager.User_InventorySize >= GameSetting.Inventory_MaxSize) {
            UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData[keyMaxInven]);
            return;
        }

        // 인벤토리 용량 증가
        DataManager.User_Diamond -= GameSetting.Cost_InventoryUpgrade;
        DataManager.User_InventorySize++;
        UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData[keyBuyInven]);
        // The save runs after both the diamond deduction and the size increase, so the two changes
        // are stored together.
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);

        // 인벤토리 패널이 켜져있을 경우
        if(UI_Manager.Instance.NowOn_LobbyPanel == LobbyPanel.InventoryPanel) {
            // Only when the inventory panel is the open lobby panel is the new empty slot added to
            // it here.
            UI_Manager.Instance.Pnl_Inventory.Add_OneEmptySlot();
        }
    }
    
    #endregion
    

    #region SHOP 아이템 구매
    /// <summary>
    /// The inventory check runs before the cost check because the cost check deducts currency as
    /// soon as it passes; this order means a box that would not fit never charges the player.
    /// </summary>
    public void Buy_ShopItem(ShopData _Data) {
        // Cleared so that no text from an earlier purchase is shown.
        shopMsg = string.Empty;

        // 인벤토리 용량이 가능한 경우, 획득 아이템이 인벤토리가 필요없는 아이템일 경우
        if(!InventoryCheck(ref _Data,ref shopMsg)) {
            UI_MsgWindow.Instance.ShowMsgBox_OK(shopMsg);
            return;
        }
       
        // 재화 확인
        if (!ShopItemCostCheck(ref _Data, ref shopMsg)) {
            UI_MsgWindow.Instance.ShowMsgBox_OK(shopMsg);
            return;
        }
        
        // Cash 는 재화부족 확인 후 InitPurchasing으로 넘기기 때문에 pass
        if (_Data.CostType == CostType.Cash || _Data.CostType == CostType.Ad) {
            // For Ad and Cash, the cost check has already started BuyRequestCoroutine, so nothing
            // is granted or saved here.
            return;
        }

        // Grants the item and refreshes the shop panel; the save afterwards stores both the
        // deduction and the new item.
        GetShopItem(ref _Data);

        DataManager.Instance.SaveUserDataAll();
    }

    /// <summary>
    /// Returns true when the purchase may proceed. For currency costs it deducts the price at once
    /// on success, or on failure writes a message naming that currency into _msg. For Ad and Cash
    /// it starts BuyRequestCoroutine unless one is already running. Unknown cost types return false
    /// and leave _msg empty.
    /// </summary>
    bool ShopItemCostCheck(ref ShopData _data,ref string _msg) {

        bool msgshow;
        switch (_data.CostType) {

            // Example: with 500 gold and a cost of 300, the check passes and gold becomes 200;
            // with 200 gold it fails, nothing is deducted and the gold message is set.
            case CostType.Gold:
                msgshow = DataManager.User_Gold >= _data.Cost;
                if (!msgshow) {
                    _msg = DB.DB_TextData[FAIL + FAILCODE_COST].Replace(VariableX, DB.DB_TextData[C_gold]);
                }
                else {
                    DataManager.User_Gold -= _data.Cost;
                }
                break;
            case CostType.Diamond:

                // 강화(가변코스트)
                if (_data.Cost == -1) {
                    // A cost of -1 marks an upgrade item whose diamond price comes from
                    // GameSetting according to the item type.
                    int cost = 0;
                    switch (_data.Item) {
                        case ShopItemType.BMR_SpdUp:
                            cost = GameSetting.Cost_ShopUpgrade_Spd;
                            msgshow = DataManager.User_Diamond >= cost;
                            break;
                        case ShopItemType.BMR_SizeUp:
                            cost = GameSetting.Cost_ShopUpgrade_Size;
                            msgshow = DataManager.User_Diamond >= cost;
                            break;
                        case ShopItemType.BMR_CriPer:
                            cost = GameSetting.Cost_ShopUpgrade_CriChance;
                            msgshow = DataManager.User_Diamond >= cost;
                            break;
                        case ShopItemType.BMR_CriDmg:
                            cost = GameSetting.Cost_ShopUpgrade_CriDamage;
                            msgshow = DataManager.User_Diamond >= cost;
                            break;

                        // An item with cost -1 and no listed upgrade type fails, and the player
                        // sees the diamond-shortage message.
                        default:
                            msgshow = false;
                            break;
                    }

                    if (!msgshow) {
                        _msg = DB.DB_TextData[FAIL + FAILCODE_COST].Replace(VariableX, DB.DB_TextData[C_dia]);
                    }
                    else {
                        // cost was set by the matching case, so this deducts that upgrade's price.
                        DataManager.User_Diamond -= cost;
                    }
                }
                // 일반 Shop 구매
                else {
                    // Ordinary diamond items compare against their fixed _data.Cost.
                    msgshow = DataManager.User_Diamond >= _data.Cost;
                    if (!msgshow) {
                        _msg = DB.DB_TextData[FAIL + FAILCODE_COST].Replace(VariableX, DB.DB_TextData[C_dia]);
                    }
                    else {
                        DataManager.User_Diamond -= _data.Cost;
                    }
                }
                
                break;

            case CostType.Soul1:
                msgshow = DataManager.User_RefinedSoul_1 >= _data.Cost;
                if (!msgshow) {
                    _msg = DB.DB_TextData[FAIL + FAILCODE_COST].Replace(VariableX, DB.DB_TextData[C_s1]);
                }
                else {
                    DataManager.User_RefinedSoul_1 -= _data.Cost;
                }
                break;
            case CostType.Soul2:
                msgshow = DataManager.User_RefinedSoul_2 >= _data.Cost;
                if (!msgshow) {
                    _msg = DB.DB_TextData[FAIL + FAILCODE_COST].Replace(VariableX, DB.DB_TextData[C_s2]);
                }
                else {
                    DataManager.User_RefinedSoul_2 -= _data.Cost;
                }
                break;
            case CostType.Soul3:
                msgshow = DataManager.User_RefinedSoul_3 >= _data.Cost;
                if (!msgshow) {
                    _msg = DB.DB_TextData[FAIL + FAILCODE_COST].Replace(VariableX, DB.DB_TextData[C_s3]);
                }
                else {
                    DataManager.User_RefinedSoul_3 -= _data.Cost;
                }
                break;

            case CostType.Parts:
                msgshow = DataManager.User_Parts >= _data.Cost;
                if (!msgshow) {
                    _msg = DB.DB_TextData[FAIL + FAILCODE_COST].Replace(VariableX, DB.DB_TextData[C_parts]);
                }
                else {
                    DataManager.User_Parts -= _data.Cost;
                }
                break;

            case CostType.Ad:

                // While a request is running the check fails without setting a message, so
                // Buy_ShopItem shows an empty message box.
                if (!runAble) {
                    msgshow = false;
                    break;
                }

                msgshow = true;
                // Returning true here sends Buy_ShopItem into its early return for Ad and Cash.
                Timing.Instance.RunCoroutineOnInstance(BuyRequestCoroutine(_data));
                break;

            case CostType.Cash:

                if (!runAble) {
                    msgshow = false;
                    break;
                }

                msgshow = true;
                Timing.Instance.RunCoroutineOnInstance(BuyRequestCoroutine(_data));
                break;

            // Cost types with no case return false with _msg still empty.
            default:
                return false;
        }

        return msgshow;
    }

    /// <summary>
    /// Only the three box item types need free inventory room; every other item passes.
    /// </summary>
    bool InventoryCheck(ref ShopData _data,ref string _msg) {
        _msg = string.Empty;

        if (_data.Item != ShopItemType.Box_Low && 
            _data.Item != ShopItemType.Box_Mid && 
            _data.Item != ShopItemType.Box_High)
            return true;

        // ItemValue is the number of items the box grants; for example, 27 items plus 3 fits an
        // inventory of size 30, while 28 plus 3 does not.
        if (DataManager.User_BMRList.Count + _data.ItemValue <= DataManager.User_InventorySize) {
            return true;
        }

        _msg = DB.DB_TextData[FAIL + FAILCODE_INVEN];
        return false;
    }

    /// <summary>
    /// Grants the item through ItemCreator, then updates the shop panel's display of the purchased
    /// item.
    /// </summary>
    public void GetShopItem(ref ShopData _data) {

        ItemCreator.GetShopItem(_data);
        Pnl_Shop.Refresh_PurchasedShopItem(_data);
    }

    /// <summary>
    /// Clears runAble for the whole request, so repeated taps are refused by ShopItemCostCheck. It
    /// then shows a rewarded ad or requests a store product, and waits for the coroutines under the
    /// matching tag to finish before setting runAble back to true.
    /// </summary>
    IEnumerator<float> BuyRequestCoroutine(ShopData _data) {
        runAble = false;

        bool requestType;
        switch (_data.CostType) {
            case CostType.Ad:
                requestType = true;
                break;
            case CostType.Cash:
                requestType = false;
                break;
            default:
                yield break;
        }

        if (requestType) {
            UnityAdsHelper.Instance.ShowRewardedAd(_data);

            yield return Timing.WaitForOneFrame;
            // After the one-frame wait, the loop waits for the coroutines tagged WAIT_ADS_DONE,
            // then lifts the UI wait block.
            yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_ADS_DONE);
            UI_Manager.SetWaitBlock(false, false);
        }
        else {
            // Maps each item type to a store product ID. A Diamond item picks its product by
            // ItemValue; any other amount, or an unlisted item, requests nothing but still waits
            // on WAIT_PURCHASE below.
            switch (_data.Item) {
                case ShopItemType.GetGold_2X:
                    InAppPurchaseManager.Instance.BuyProductID("bmr.gold_2x", _data);
                    break;
                case ShopItemType.GetSoul_2X:
                    InAppPurchaseManager.Instance.BuyProductID("bmr.soul_2x", _data);
                    break;
                case ShopItemType.Refined_2X:
                    InAppPurchaseManager.Instance.BuyProductID("bmr.refine_2x", _data);
                    break;
                case ShopItemType.Diamond_2X:
                    InAppPurchaseManager.Instance.BuyProductID("bmr.diamond_2x", _data);
                    break;
                case ShopItemType.Diamond:

                    // 다이아 상품별
                    if (_data.ItemValue == 1000) {
                        InAppPurchaseManager.Instance.BuyProductID("bmr.diamond_1k", _data);
                    }
                    else if (_data.ItemValue == 4000) {
                        InAppPurchaseManager.Instance.BuyProductID("bmr.diamond_4k", _data);
                    }
                    else if (_data.ItemValue == 15000) {
                        InAppPurchaseManager.Instance.BuyProductID("bmr.diamond_15k", _data);
                    }
                    break;
            }

            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_PURCHASE);
        }
        runAble = true;
    }

    /// <summary>
    /// Builds the text in the shared DefString.str builder: it clears the builder, appends the
    /// item's description text and replaces every "@" with _value. For example, "Get @ gold" with
    /// "500" becomes "Get 500 gold".
    /// </summary>
    public string GetMessage(ShopData _data, string _value) {
        WBUtil.ClearBuilder(DefString.str);
        DefString.str.Append(DB.DB_TextData[_data.Description]);
        DefString.str.Replace(VariableX, _value);
        return DefString.str.ToString();
    }
    #endregion

    #region 광고아이템 타이머

    // [광고] 상점 아이템 구매
    // 구매에 성공했을 경우에 처리
    public void GetFreeAdItem(ShopData _data) {

        // 무료다이아
        if(_data.Item == ShopItemType.Diamond) {
            // Stamping the current time restarts this timer; CheckAdItemTimer recomputes the
            // elapsed time from the stored stamp on its next tick.
            adFlowTime[0] = 0f;
            DataManager.User_ShopData.Timer0_FreeDia = DateTime.Now;
        }
        // 버프 - 지속시간 5배
        else if(_data.Item == ShopItemType.FreeBuff_Duration_5X) {
            adFlowTime[1] = 0f;
            DataManager.User_ShopData.Timer1_Duration = DateTime.Now;
        }
        // 버프 - 골드 획득량
        else if (_data.Item == ShopItemType.FreeBuff_Gold) {
            adFlowTime[2] = 0f;
            DataManager.User_ShopData.Timer2_Gold = DateTime.Now;
        }
    }

    /// <summary>
    /// 광고흐름 30분 타이머
    /// </summary>

    public bool isOn_GetDiamondAble;
    /// <summary>
    /// The free-diamond flag turns true once more than FreeBuffTime has passed, while the two buff
    /// flags are true only within FreeBuffTime of being granted.
    /// </summary>
    public bool isOn_BuffDuration;
    public bool isOn_BuffGold;

    const string Tag_CheckTimer = "ShopTimer";
    /// <summary>
    /// Last buff state passed to UpdateBuff, so the panel is updated only when the state changes,
    /// not on every tick.
    /// </summary>
    bool check_Buff_Duration;
    bool check_Buff_Gold;
    /// <summary>
    /// Recomputes elapsed seconds from the saved timestamps with DateTime.Now once per second.
    /// Example with a FreeBuffTime of 1800: a gold buff granted 1799 s ago keeps isOn_BuffGold
    /// true; at 1801 s the flag flips and UpdateBuff(1) runs once. Because the check flags start
    /// false, the first tick with an active buff also triggers an update.
    /// </summary>
    IEnumerator<float> CheckAdItemTimer() {

        while (true) {
            
            adFlowTime[0] = (float)(DateTime.Now - DataManager.User_ShopData.Timer0_FreeDia).TotalSeconds;
            isOn_GetDiamondAble = adFlowTime[0] > GameSetting.FreeBuffTime;

            adFlowTime[1] = (float)(DateTime.Now - DataManager.User_ShopData.Timer1_Duration).TotalSeconds;
            isOn_BuffDuration = adFlowTime[1] < GameSetting.FreeBuffTime;
            if(check_Buff_Duration != isOn_BuffDuration) {
                check_Buff_Duration = isOn_BuffDuration;
                UI_Manager.Instance.Pnl_InGameInfo.UpdateBuff(0);
            }

            adFlowTime[2] = (float)(DateTime.Now - DataManager.User_ShopData.Timer2_Gold).TotalSeconds;
            isOn_BuffGold = adFlowTime[2] < GameSetting.FreeBuffTime;
            if (check_Buff_Gold != isOn_BuffGold) {
                check_Buff_Gold = isOn_BuffGold;
                UI_Manager.Instance.Pnl_InGameInfo.UpdateBuff(1);
            }
            yield return Timing.WaitForSeconds(1f);
        }
    }

    public StringBuilder SB_Timer_0 = new StringBuilder(128);
    public StringBuilder SB_Timer_1 = new StringBuilder(128);
    public StringBuilder SB_Timer_2 = new StringBuilder(128);
    #endregion


    /// <summary>
    /// Clears the static reference so Instance returns null once this object is destroyed.
    /// </summary>
    void OnDestroy() {
        instance = null;
    }
}
