/*
 * Creates the user's BMR items and hands out shop rewards. Each BMR creator builds a fresh
 * BMR_RawData from a master record in DB.DB_BMRmData and numbers it from
 * DataManager.Instance.LastINumber_BMR. It copies the master damage types into a new array, adds
 * the item to the user's list and saves item data. The box openers grant an item, refined souls or
 * parts and show the result in the get-item panel. GetShopItem dispatches a purchase by item type
 * and records it, and selling prices an item from rarity, level, grade and soul count before
 * removing it.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemCreator
{
    #region BMR
    // 단순하게 최소~최대구간 사이의 랜덤 뽑기
    public static BMR_RawData GetRandomBMR(int minGrade, int maxGrade)
    {
        // Integer Random.Range excludes its upper bound, so the +1 makes maxGrade reachable.
        int grade = Random.Range(minGrade, maxGrade + 1);
        BMR_mData mData;

        // Keeps every master record whose grade range contains the drawn grade; if none does,
        // nothing is created and null is returned.
        List<BMR_mData> filter = new List<BMR_mData>();
        foreach (var data in DB.DB_BMRmData)
        {
            if (data.Value.MinGrade <= grade
            && data.Value.MaxGrade >= grade)
                filter.Add(data.Value);
        }

        if (filter.Count == 0)
            return null;
        mData = filter[Random.Range(0, filter.Count)];
        BMR_RawData rawData = new BMR_RawData();
        rawData.INumber = DataManager.Instance.LastINumber_BMR;
        rawData.ID = mData.ID;
        rawData.Grade = grade;
        rawData.isEquip = 0;
        rawData.ID_Skill_1 = 0;
        rawData.ID_Skill_2 = 0;
        rawData.Lv_Base = 1;
        rawData.Lv_Dur = 1;
        rawData.Socket = 0;
        rawData.Lv_Speed = 0;

        // A new array is allocated so later element changes on this item do not write into the
        // master record's array.
        rawData.DmgTypes = new DMG_Type[mData.DmgTypes.Length];
        for (int i = 0; i < rawData.DmgTypes.Length; i++)
        {
            rawData.DmgTypes[i] = mData.DmgTypes[i];
        }

        DataManager.User_BMRList.Add(rawData);
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);
        return rawData;
    }
    
    /// <summary>
    /// Position, in DB_BMRmData enumeration order, of the next record GetAllBMR_TEST hands out; it
    /// persists across calls and wraps to 0 once it reaches the record count.
    /// </summary>
    static int GetCnt = 0;
    /// <summary>
    /// Adds one item per master record, walking the records in enumeration order from GetCnt, and
    /// saves item data once after the loop rather than per item.
    /// </summary>
    public static void GetAllBMR_TEST()
    {
        int db_cnt = DB.DB_BMRmData.Count;
        for (int i = 0; i < db_cnt; i++)
        {
            // Starting value only; the loop below replaces it, and it always reaches position
            // GetCnt because GetCnt was wrapped below the record count.
            BMR_mData mData = DB.DB_BMRmData[1];
            int cnt = 0;

            if (GetCnt >= DB.DB_BMRmData.Count)
                GetCnt = 0;

            foreach (var data in DB.DB_BMRmData)
            {
                if (cnt == GetCnt)
                {
                    mData = data.Value;
                    ++GetCnt;
                    break;
                }
                cnt++;
            }

            BMR_RawData rawData = new BMR_RawData();
            rawData.INumber = DataManager.Instance.LastINumber_BMR;
            rawData.ID = mData.ID;
            rawData.Grade = Random.Range(mData.MinGrade, mData.MaxGrade + 1);
            rawData.isEquip = 0;
            rawData.ID_Skill_1 = 3;
            rawData.ID_Skill_2 = 5;
            rawData.Lv_Base = 1;
            rawData.Lv_Dur = 1;
            rawData.Socket = 0;
            rawData.Lv_Speed = 0;

            rawData.DmgTypes = new DMG_Type[mData.DmgTypes.Length];
            for (int j = 0; j < rawData.DmgTypes.Length; j++)
            {
                rawData.DmgTypes[j] = mData.DmgTypes[j];
            }
            DataManager.User_BMRList.Add(rawData);
        }
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);
    }

    // 확률 구간 등급에서 다음 등급 포함하여 확률 증가
    public static BMR_RawData GetRandomBMR(BoxGrade boxGrade)
    {
        BMR_mData mData;
        // Below 0.1 (10%) the rarity rises two steps, from 0.1 up to 0.3 (20%) one step, otherwise
        // (70%) it stays at the box's base.
        float prob = Random.Range(0f, 1f);

        int prob_up = 0;
        int _rarity = 0;

        if (prob < 0.1f)
            prob_up = 2;
        else if (prob < 0.3f)
            prob_up = 1;
        else
            prob_up = 0;

        // Any unlisted box grade falls through to the Low base of 0.
        switch (boxGrade)
        {
            default:
            case BoxGrade.Low: _rarity = 0; break;
            case BoxGrade.Mid: _rarity = 1; break;
            case BoxGrade.High: _rarity = 2; break;
        }

        // Example: a Mid box (base 1) with a roll of 0.05 gives rarity 3; only records of exactly
        // that rarity are eligible, and null is returned if there are none.
        Rarity rarity = (Rarity)(byte)(_rarity + prob_up);

        List<BMR_mData> filter = new List<BMR_mData>();
        foreach (var data in DB.DB_BMRmData)
        {
            if (data.Value.Rarity == rarity)
                filter.Add(data.Value);
        }

        if (filter.Count == 0)
            return null;
        mData = filter[Random.Range(0, filter.Count)];

        BMR_RawData rawData = new BMR_RawData();
        rawData.INumber = DataManager.Instance.LastINumber_BMR;
        rawData.ID = mData.ID;
        rawData.Grade = Random.Range(mData.MinGrade, mData.MaxGrade + 1);
        rawData.isEquip = 0;
        rawData.ID_Skill_1 = 0;
        rawData.ID_Skill_2 = 0;
        rawData.Lv_Base = 1;
        rawData.Lv_Dur = 1;
        rawData.Socket = 0;
        rawData.Lv_Speed = 0;

        rawData.DmgTypes = new DMG_Type[mData.DmgTypes.Length];
        for (int i = 0; i < rawData.DmgTypes.Length; i++)
        {
            rawData.DmgTypes[i] = mData.DmgTypes[i];
        }

        DataManager.User_BMRList.Add(rawData);
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);

        // Statistics are told about the item only when the achievement data reports its ID as
        // newly obtained.
        if (DataManager.User_Achievement.IsGetNewBMR(rawData.ID))
        {
            StatisticsManager.Instance.GetNewBMR((int)rawData.ID);
        }

        return rawData;
    }

    public static BMR_RawData GetBMR(int _ID, int _Grade = 0, int _Lv = 1)
    {
        // The ID must exist in DB_BMRmData; a grade of 0 means a random grade in the record's
        // range, and _Lv becomes the base level.
        BMR_mData mData = DB.DB_BMRmData[_ID];

        int grade = _Grade;
        if (grade == 0)
        {
            grade = Random.Range(mData.MinGrade, mData.MaxGrade + 1);
        }

        BMR_RawData rawData = new BMR_RawData();
        rawData.INumber = DataManager.Instance.LastINumber_BMR;
        rawData.ID = mData.ID;
        rawData.Grade = grade;
        rawData.isEquip = 0;
        rawData.ID_Skill_1 = 0;
        rawData.ID_Skill_2 = 0;
        rawData.Lv_Base = _Lv;
        rawData.Lv_Dur = 1;
        rawData.Socket = 0;
        rawData.Lv_Speed = 0;

        rawData.DmgTypes = new DMG_Type[mData.DmgTypes.Length];
        for (int i = 0; i < rawData.DmgTypes.Length; i++)
        {
            rawData.DmgTypes[i] = mData.DmgTypes[i];
        }

        DataManager.User_BMRList.Add(rawData);
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);

        if (DataManager.User_Achievement.IsGetNewBMR(rawData.ID))
        {
            StatisticsManager.Instance.GetNewBMR((int)rawData.ID);
        }

        return rawData;
    }
    #endregion

    public static void GetRandomRefinedSoul(BoxGrade boxGrade, ref DisassembleResultData data)
    {
        // Parts is zeroed because this result carries only refined souls. Integer ranges exclude
        // their maximum, so a Low box gives 1–10 tier-1 and 0–5 tier-2, Mid gives 0–2, 1–10 and
        // 0–2, and High gives 0, 0–3 and 1–10.
        data.Parts = 0;
        switch (boxGrade)
        {
            case BoxGrade.Low:
                data.Rs1 = Random.Range(1, 11);
                data.Rs2 = Random.Range(0, 6);
                data.Rs3 = 0;
                break;
            case BoxGrade.Mid:
                data.Rs1 = Random.Range(0, 3);
                data.Rs2 = Random.Range(1, 11);
                data.Rs3 = Random.Range(0, 3);
                break;
            case BoxGrade.High:
                data.Rs1 = 0;
                data.Rs2 = Random.Range(0, 4);
                data.Rs3 = Random.Range(1, 11);
                break;
        }
        // The amounts are added to the user's totals and stay in data for the caller to display; a
        // grade outside the three cases adds whatever soul values data was passed in with.
        DataManager.User_RefinedSoul_1 += data.Rs1;
        DataManager.User_RefinedSoul_2 += data.Rs2;
        DataManager.User_RefinedSoul_3 += data.Rs3;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }
    public static void GetShopItem(ShopData data)
    {
        // Decides whether the generic purchase message is shown; box cases show their own get-item
        // panel instead, and the free ad buffs show nothing here.
        bool isShowMsg = false;
        switch (data.Item)
        {
            case ShopItemType.GetGold_2X:
                DataManager.User_ShopData.on_GetGold_2X = true;
                isShowMsg = true;
                break;
            case ShopItemType.GetSoul_2X:
                DataManager.User_ShopData.on_GetSoul_2X = true;
                isShowMsg = true;
                break;
            case ShopItemType.Refined_2X:
                DataManager.User_ShopData.on_Refined_2X = true;
                isShowMsg = true;
                break;
            case ShopItemType.Diamond_2X:
                DataManager.User_ShopData.on_Diamond_2X = true;
                isShowMsg = true;
                break;

            case ShopItemType.BMR_SpdUp:
                // Each purchase raises a permanent bonus by one, and the BMR status is recomputed
                // so the bonus applies at once.
                DataManager.User_ShopData.BonusWeaponSpd++;
                BMR.Instance.RefreshBMRStatus();
                isShowMsg = true;
                break;
            case ShopItemType.BMR_SizeUp:
                DataManager.User_ShopData.BonusWeaponSize++;
                BMR.Instance.RefreshBMRStatus();
                isShowMsg = true;
                break;
            case ShopItemType.BMR_CriPer:
                DataManager.User_ShopData.BonusCriticalChance++;
                BMR.Instance.RefreshBMRStatus();
                isShowMsg = true;
                break;
            case ShopItemType.BMR_CriDmg:
                DataManager.User_ShopData.BonusCriticalDamage++;
                BMR.Instance.RefreshBMRStatus();
                isShowMsg = true;
                break;
            case ShopItemType.BMR_Regen:
                DataManager.User_ShopData.BonusDurationRegen++;
                BMR.Instance.RefreshBMRStatus();
                isShowMsg = true;
                break;

            case ShopItemType.Gold:
                // An ItemValue of -1 means the configured shop gold amount is granted instead of
                // the item's own value.
                if (data.ItemValue == -1)
                    DataManager.User_Gold += GameSetting.VariableValue_ShopGold;
                else
                    DataManager.User_Gold += data.ItemValue;
                isShowMsg = true;
                break;
            case ShopItemType.Diamond:
                // Cash purchases never get doubling; other diamond purchases are doubled only
                // while the Diamond_2X boost is on.
                if (data.ItemValue == -1)
                    DataManager.User_Diamond += data.ItemValue;
                else if (data.CostType == CostType.Cash)
                    DataManager.User_Diamond += data.ItemValue;
                else if (DataManager.User_ShopData.on_Diamond_2X == true)
                    DataManager.User_Diamond += data.ItemValue * 2;
                else
                    DataManager.User_Diamond += data.ItemValue;

                // Ad-priced diamond items are also passed to the shop manager's free ad item
                // handling.
                if (data.CostType == CostType.Ad)
                    ShopManager.Instance.GetFreeAdItem(data);

                isShowMsg = true;
                break;

            #region Box
            case ShopItemType.Box_Low:
                OpenRandomBox_Weapon(BoxGrade.Low);
                isShowMsg = false;
                break;
            case ShopItemType.Box_Mid:
                OpenRandomBox_Weapon(BoxGrade.Mid);
                isShowMsg = false;
                break;
            case ShopItemType.Box_High:
                OpenRandomBox_Weapon(BoxGrade.High);
                isShowMsg = false;
                break;
            case ShopItemType.Soul_Low:
                OpenRandomBox_RefinedSoul(data);
                isShowMsg = false;
                break;
            case ShopItemType.Soul_Mid:
                OpenRandomBox_RefinedSoul(data);
                isShowMsg = false;
                break;
            case ShopItemType.Soul_High:
                OpenRandomBox_RefinedSoul(data);
                isShowMsg = false;
                break;
            case ShopItemType.Box_Parts:
                OpenRandomBox_Parts(data);
                isShowMsg = false;
                break;
            #endregion

            #region AD_FREE
            case ShopItemType.FreeBuff_Duration_5X:
                ShopManager.Instance.GetFreeAdItem(data);
                break;
            case ShopItemType.FreeBuff_Gold:
                ShopManager.Instance.GetFreeAdItem(data);
                break;
                #endregion
        }

        if (isShowMsg)
        {
            UI_MsgWindow.Instance.ShowMsgBox_OK(ShopManager.Buy_OK,null,500f,400f);
        }
        // Every purchase, whatever its type, is counted, and account and shop data are saved.
        StatisticsManager.Instance.AddCount_BuyShopItem();
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
        DataManager.Instance.SaveUserData(SaveDataType.ShopData);
    }

    #region 랜덤박스=================================================
    public static void OpenRandomBox_Weapon(BoxGrade box)
    {
        // Creation, saving and the achievement check all happen inside GetRandomBMR; this only
        // adds the panel display.
        BMR_RawData getData = ItemCreator.GetRandomBMR(box);
        UI_Manager.Instance.Pnl_GetItem.ShowGetItem_BMR(getData, GetPath.ShopBox);
    }

    public static void OpenRandomBox_RefinedSoul(ShopData data)
    {
        BoxGrade grade;

        switch (data.Item)
        {
            // Unlisted item types are treated as a Low soul box.
            default:
            case ShopItemType.Soul_Low: grade = BoxGrade.Low; break;
            case ShopItemType.Soul_Mid: grade = BoxGrade.Mid; break;
            case ShopItemType.Soul_High: grade = BoxGrade.High; break;
        }

        DisassembleResultData result = new DisassembleResultData();
        GetRandomRefinedSoul(grade, ref result);

        UI_Manager.Instance.Pnl_GetItem.ShowGetItem_Soul(result, GetPath.ShopBox);
    }
    public static void OpenRandomBox_Parts(ShopData data)
    {
        // The +1 makes Max_BoxParts reachable; the first three zeros passed to the panel are the
        // soul amounts.
        int value = Random.Range(GameSetting.Min_BoxParts, GameSetting.Max_BoxParts + 1);
        DataManager.User_Parts += value;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
        UI_Manager.Instance.Pnl_GetItem.ShowGetItem_Soul(0, 0, 0, value, GetPath.ShopBox);
    }
    #endregion
    public static void SellBMR(BMR_RawData _data)
    {
        // The price is computed before removal, from the item's level, grade, soul count and
        // master rarity.
        BMR_mData bmrData = DB.GetBMRmData(_data);
        long money = GetSellMoney(_data, bmrData.Rarity);

        DataManager.User_BMRList.Remove(_data);
        DataManager.User_Gold += money;

        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);
    }

    public static long GetSellMoney(BMR_RawData _data, Rarity _rarity)
    {
        long result = 0;
        // Price = truncated Lv_Base² × 40 × (rarity+1)^1.2, plus 1000, plus 200 × Grade², plus
        // GetSoul × 10. Example: rarity 1, Lv_Base 10, Grade 2, GetSoul 0 gives 2^1.2 ≈ 2.297, ×
        // 40 ≈ 91.9, × 100 → 9189, then +1000 +800 = 10989.
        float power_Factor = Mathf.Pow(1 + (byte)_rarity,1.2f);

        float rarity_Factor = power_Factor * 40;
        float lv_Factor = (int)_data.Lv_Base;

        result = (long)(lv_Factor * lv_Factor * rarity_Factor);
        result += 1000;
        result += 200 * (int)_data.Grade * (int)_data.Grade;
        result += (int)_data.GetSoul * 10;

        return result;
    }
}
