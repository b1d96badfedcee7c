/*
 * Fills one shop row's UI from either an in-game ShopData entry or a store BillingProduct, and
 * handles its buy click. The ShopData path runs InitShopItem then SetCostInfo, which picks the
 * currency icon and price text and then applies the max-level lock for the four upgrade items.
 * Ad-priced items still cooling down start TxtCostInfoForTimer, which rewrites the price every
 * second from ShopManager's adFlowTime and calls SetCostInfo again when the wait is over.
 * isTimerOn is the coroutine's stop signal, cleared by the countdown itself and by OnDisable.
 * variableValue, set while binding, is reused for the purchase confirmation message.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class SCV_ShopItem : MonoBehaviour
{
	public GameObject _gameObject;

    /// <summary>
    /// Text-table key for the price label shown on ad-priced items that can be watched now.
    /// </summary>
    private const string txtKey_AD = "#ad";
    /// <summary>
    /// Icon name put in the currency slot while a free buff's cooldown is still running.
    /// </summary>
    private const string ICO_APPLIED = "ico_purchaced";

    public GameObject ico_Purchased;
	public Button btn_Purchase;

	public Image ico_ItemGoods;
	public Image ico_TypeCurrency;

	public UIText txt_ItemName;
	public UIText txt_Price;

	/// <summary>
	/// Shop table ID; for store products it is set from the product identifier, from 11 to 17.
	/// </summary>
	public int ID;
	public ShopData shopData;

	/// <summary>
	/// Keeps TxtCostInfoForTimer looping; clearing it stops the loop after its current one-second
	/// wait.
	/// </summary>
	public bool isTimerOn;

    /// <summary>
    /// True when the row's upgrade stat equals its configured maximum; computed at the end of
    /// SetCostInfo.
    /// </summary>
    public bool maxLv;
    /// <summary>
    /// Value put into the item name's "@" placeholder, kept so Click_BuyThisShopItem can pass it to
    /// the confirmation message.
    /// </summary>
    private string variableValue;
	private TimeSpan restTime;

	/// <summary>
	/// Binds an in-game shop entry. variableValue depends on the item type: diamond rows use the
	/// entry's own ItemValue, gold uses a configured amount formatted as money, the four upgrade
	/// rows use the player's current bonus level, and any other type leaves it empty.
	/// </summary>
	public void InitShopItem(ShopData _Data)
	{
        isTimerOn = false;
        shopData = _Data;
        ID = _Data.ID;

        // 보상 타입에 따른 변수치 표시
        if (_Data.Item == ShopItemType.Diamond)     //다이아
        {
            variableValue = _Data.ItemValue.ToString();
        }
        else if (_Data.Item == ShopItemType.Gold)        //골드
        {
            variableValue = DefString.ToMoneyString(GameSetting.VariableValue_ShopGold);
        }
        else if (_Data.Item == ShopItemType.BMR_SpdUp)   //매너 공속 보강
        {
            variableValue = DataManager.User_ShopData.BonusWeaponSpd.ToString();
        }
        else if (_Data.Item == ShopItemType.BMR_SizeUp)   //매너 크기 보강
        {
            variableValue = DataManager.User_ShopData.BonusWeaponSize.ToString();
        }
        else if (_Data.Item == ShopItemType.BMR_CriPer)   //매너 치명타 보강
        {
            variableValue = DataManager.User_ShopData.BonusCriticalChance.ToString();
        }
        else if (_Data.Item == ShopItemType.BMR_CriDmg)  //매너 치명타데미지 보강
        {
            variableValue = DataManager.User_ShopData.BonusCriticalDamage.ToString();
        }
        else
        {
            variableValue = string.Empty;
        }

        // Example: an upgrade row whose text reads "Lv @" with BonusWeaponSpd 3 shows "Lv 3"; with
        // an empty value the "@" is simply removed.
        txt_ItemName.text = DB.DB_TextData[this.shopData.Info].Replace("@", variableValue);
        ico_ItemGoods.sprite = SpriteManager.GetIcon_UI(this.shopData.Icon);

        // Runs last so price, button and max-level state use the shopData just assigned.
        SetCostInfo(_Data);

    }

	/// <summary>
	/// Binds a store product. The product identifier picks a fixed shop entry; the four pass items
	/// show the purchased icon and hide the buy button when the player's matching flag is already
	/// set, while diamond packs always show the button. An identifier not listed leaves ID,
	/// shopData and variableValue from the previous bind.
	/// </summary>
	public void InitShopItem(BillingProduct _Data)
	{
        isTimerOn = false;
        // 보상 타입에 따른 변수치 표시

        switch (_Data.ProductIdentifier)
        {
            case "bmr.diamond_1k":
                ID = 11;
                shopData = DB.GetShopData(ID);
                variableValue = shopData.ItemValue.ToString();
                btn_Purchase.gameObject.SetActive(true);    break;
            case "bmr.diamond_4k":
                ID = 12;
                shopData = DB.GetShopData(ID);
                variableValue = shopData.ItemValue.ToString();
                btn_Purchase.gameObject.SetActive(true);    break;
            case "bmr.diamond_15k":
                ID = 13;
                shopData = DB.GetShopData(ID);
                variableValue = shopData.ItemValue.ToString(); 
                btn_Purchase.gameObject.SetActive(true);    break;
            case "bmr.gold_2x":
                ID = 14;
                shopData = DB.GetShopData(ID);
                variableValue = string.Empty;
                ico_Purchased.SetActive(DataManager.User_ShopData.on_GetGold_2X);
                btn_Purchase.gameObject.SetActive(!DataManager.User_ShopData.on_GetGold_2X);    break;
            case "bmr.soul_2x":
                ID = 15;
                shopData = DB.GetShopData(ID);
                variableValue = string.Empty;
                ico_Purchased.SetActive(DataManager.User_ShopData.on_GetSoul_2X);
                btn_Purchase.gameObject.SetActive(!DataManager.User_ShopData.on_GetSoul_2X);    break;
            case "bmr.refine_2x":
                ID = 16;
                shopData = DB.GetShopData(ID);
                variableValue = string.Empty;
                ico_Purchased.SetActive(DataManager.User_ShopData.on_Refined_2X);
                btn_Purchase.gameObject.SetActive(!DataManager.User_ShopData.on_Refined_2X);    break;
            case "bmr.diamond_2x":  //다이아 2배 패스
                ID = 17;
                shopData = DB.GetShopData(ID);
                variableValue = string.Empty;
                ico_Purchased.SetActive(DataManager.User_ShopData.on_Diamond_2X);
                btn_Purchase.gameObject.SetActive(!DataManager.User_ShopData.on_Diamond_2X);    break;

            default: break;
        }
        // Store products get no cooldown or max-level lock here: the button is enabled whatever
        // the switch chose for its visibility.
        btn_Purchase.enabled = true;

        txt_ItemName.text = DB.DB_TextData[this.shopData.Info].Replace("@", variableValue);
        ico_ItemGoods.sprite = SpriteManager.GetIcon_UI(this.shopData.Icon);

        ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_cash");

        // Price text comes from the store's localized string, not from the shop table's Cost.
        txt_Price.text = _Data.LocalizedPrice;

	}

	/// <summary>
	/// Sets currency icon, price text and button state for a ShopData entry, then applies the
	/// max-level lock. Both switches write the button and the currency icon, so for the four
	/// upgrade items the second switch decides.
	/// </summary>
	void SetCostInfo(ShopData _Data)
	{
        // Reset first: ShopData rows never show the purchased icon, unlike pass products.
        ico_Purchased.SetActive(false);
        btn_Purchase.gameObject.SetActive(true);


        switch (_Data.CostType)
        {
            case CostType.Diamond:
                ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_diamond");
                // A Cost of -1 means the price is read from GameSetting for the matching upgrade
                // type.
                if (_Data.Cost == -1)
                {
                    switch (_Data.Item)
                    {
                        case ShopItemType.BMR_SpdUp:
                            txt_Price.text = GameSetting.Cost_ShopUpgrade_Spd.ToString(); break;
                        case ShopItemType.BMR_SizeUp:
                            txt_Price.text = GameSetting.Cost_ShopUpgrade_Size.ToString(); break;
                        case ShopItemType.BMR_CriPer:
                            txt_Price.text = GameSetting.Cost_ShopUpgrade_CriChance.ToString(); break;
                        case ShopItemType.BMR_CriDmg:
                            txt_Price.text = GameSetting.Cost_ShopUpgrade_CriDamage.ToString(); break;
                    }
                }
                else
                {
                    txt_Price.text = _Data.Cost.ToString();
                }
                break;
            // adFlowTime slot 0 belongs to the diamond item, 1 to FreeBuff_Duration_5X and 2 to
            // FreeBuff_Gold. Once the slot's elapsed value has passed FreeBuffTime the ad label is
            // shown and the button enabled; before that the button is disabled and a countdown
            // coroutine takes over the price text.
            case CostType.Ad:
                if (_Data.Item == ShopItemType.Diamond)
                {
                    if (ShopManager.Instance.adFlowTime[0] > GameSetting.FreeBuffTime)
                    {
                        btn_Purchase.enabled = true;
                        txt_Price.text = DB.DB_TextData[txtKey_AD];

                        ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_ad");
                    }
                    else
                    {
                        Timing.Instance.RunCoroutineOnInstance(TxtCostInfoForTimer());
                        btn_Purchase.enabled = false;

                        ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_freetimer");
                    }
                }
                else if (_Data.Item == ShopItemType.FreeBuff_Duration_5X)
                {
                    if (ShopManager.Instance.adFlowTime[1] < GameSetting.FreeBuffTime)
                    {
                        Timing.RunCoroutine(TxtCostInfoForTimer());
                        btn_Purchase.enabled = false;

                        ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI(ICO_APPLIED);
                    }
                    else
                    {
                        btn_Purchase.enabled = true;
                        txt_Price.text = DB.DB_TextData[txtKey_AD];

                        ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_ad");
                    }
                }
                else if (_Data.Item == ShopItemType.FreeBuff_Gold)
                {
                    if (ShopManager.Instance.adFlowTime[2] < GameSetting.FreeBuffTime)
                    {
                        Timing.RunCoroutine(TxtCostInfoForTimer());
                        btn_Purchase.enabled = false;

                        ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI(ICO_APPLIED);
                    }
                    else
                    {
                        btn_Purchase.enabled = true;
                        txt_Price.text = DB.DB_TextData[txtKey_AD];

                        ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_ad");
                    }
                }
                break;
            case CostType.Gold:
                ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_gold");
                txt_Price.text = _Data.Cost.ToString();
                break;
            case CostType.Parts:
                ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_parts");
                txt_Price.text = _Data.Cost.ToString();
                break;
            case CostType.Soul1:
                ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_soul1");
                txt_Price.text = _Data.Cost.ToString();
                break;
            case CostType.Soul2:
                ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_soul2");
                txt_Price.text = _Data.Cost.ToString();
                break;
            case CostType.Soul3:
                ico_TypeCurrency.sprite = SpriteManager.GetIcon_UI("ico_c_soul3");
                txt_Price.text = _Data.Cost.ToString();
                break;
            // Unlisted cost types keep whatever currency icon was set before and only show the
            // number.
            default:
                txt_Price.text = _Data.Cost.ToString();
                break;
        }



        // The four upgrade items compare the player's bonus level with the GameSetting maximum by
        // exact equality. Example: BonusWeaponSize 10 with a maximum of 10 gives a gray, disabled
        // button, a hidden currency icon and "Lv. MAX" as the price.
        switch(_Data.Item)
        {
            case ShopItemType.BMR_SpdUp:
                maxLv = DataManager.User_ShopData.BonusWeaponSpd == GameSetting.MaxLevel_ShopUpgrade_Spd;
                btn_Purchase.enabled = !maxLv;
                btn_Purchase.image.sprite = maxLv ? SpriteManager.GetWindow_UI("uibox_gray") : SpriteManager.GetWindow_UI("uibox_blue");
                ico_TypeCurrency.enabled = !maxLv;
                break;
            case ShopItemType.BMR_SizeUp:
                maxLv = DataManager.User_ShopData.BonusWeaponSize == GameSetting.MaxLevel_ShopUpgrade_Size;
                btn_Purchase.enabled = !maxLv;
                btn_Purchase.image.sprite = maxLv ? SpriteManager.GetWindow_UI("uibox_gray") : SpriteManager.GetWindow_UI("uibox_blue");
                ico_TypeCurrency.enabled = !maxLv;
                break;
            case ShopItemType.BMR_CriPer:
                maxLv = DataManager.User_ShopData.BonusCriticalChance == GameSetting.MaxLevel_ShopUpgrade_CriChance;
                btn_Purchase.enabled = !maxLv;
                btn_Purchase.image.sprite = maxLv ? SpriteManager.GetWindow_UI("uibox_gray") : SpriteManager.GetWindow_UI("uibox_blue");
                ico_TypeCurrency.enabled = !maxLv;
                break;
            case ShopItemType.BMR_CriDmg:
                maxLv = DataManager.User_ShopData.BonusCriticalDamage == GameSetting.MaxLevel_ShopUpgrade_CriDamage;
                btn_Purchase.enabled = !maxLv;
                btn_Purchase.image.sprite = maxLv ? SpriteManager.GetWindow_UI("uibox_gray") : SpriteManager.GetWindow_UI("uibox_blue");
                ico_TypeCurrency.enabled = !maxLv;
                break;
            default:
                maxLv = false;
                ico_TypeCurrency.enabled = true;

                btn_Purchase.image.sprite = SpriteManager.GetWindow_UI("uibox_blue");
                // Ad rows keep the enabled state chosen by the ad branch above, so a running
                // cooldown stays disabled.
                if(_Data.CostType != CostType.Ad)
                btn_Purchase.enabled = true;
                break;
        }

        // Placed after both switches so it overrides any price written above.
        if (maxLv)
        {
            txt_Price.text = "Lv. MAX";
        }
    }

    /// <summary>
    /// Asks for confirmation first; the purchase runs only from the Yes callback, with the shopData
    /// of the last bind.
    /// </summary>
    public void Click_BuyThisShopItem()
    {
        SFX.Play_SFX_UI("click");
        UI_Manager.Instance.SetCurtain(true, 4);

        UI_MsgWindow.Instance.ShowMsgBox_YesNo(
        ShopManager.Instance.GetMessage(shopData, variableValue),
        () =>
        {
            ShopManager.Instance.Buy_ShopItem(shopData);
        },null, 500, 400
        );
    }
		
    /// <summary>
    /// Countdown for ad cooldowns, one tick per second. Each tick reads the row's adFlowTime slot,
    /// shows FreeBuffTime minus it as hours, minutes and seconds (3725 seconds left gives
    /// "1h2m5s"), and once the slot reaches FreeBuffTime calls SetCostInfo to restore the ad price
    /// and stops. Each slot writes through its own StringBuilder on ShopManager, cleared before
    /// use. Items with no ad slot stop on the first pass.
    /// </summary>
    IEnumerator<float> TxtCostInfoForTimer()
	{
        isTimerOn = true;
		while (isTimerOn)
		{
			if (shopData.Item == ShopItemType.Diamond)
			{
                if (ShopManager.Instance.adFlowTime[0] < GameSetting.FreeBuffTime)
				{
					restTime = TimeSpan.FromSeconds(GameSetting.FreeBuffTime - ShopManager.Instance.adFlowTime[0]);
                    WBUtil.ClearBuilder(ShopManager.Instance.SB_Timer_0);
					txt_Price.text = ShopManager.Instance.SB_Timer_0.Append(restTime.Hours).Append('h').Append(restTime.Minutes).Append('m').Append(restTime.Seconds).Append('s').ToString();
				}
				else
				{
					SetCostInfo(shopData);
					isTimerOn = false;
				}
			}
            else if (shopData.Item == ShopItemType.FreeBuff_Duration_5X)
            {
                if (ShopManager.Instance.adFlowTime[1] < GameSetting.FreeBuffTime)
                {
                    restTime = TimeSpan.FromSeconds(GameSetting.FreeBuffTime - ShopManager.Instance.adFlowTime[1]);
                    WBUtil.ClearBuilder(ShopManager.Instance.SB_Timer_1);
                    txt_Price.text = ShopManager.Instance.SB_Timer_1.Append(restTime.Hours).Append('h').Append(restTime.Minutes).Append('m').Append(restTime.Seconds).Append('s').ToString();
                }
                else
                {
                    SetCostInfo(shopData);
                    isTimerOn = false;
                }
            }
            else if (shopData.Item == ShopItemType.FreeBuff_Gold)
            {
                if (ShopManager.Instance.adFlowTime[2] < GameSetting.FreeBuffTime)
                {
                    restTime = TimeSpan.FromSeconds(GameSetting.FreeBuffTime - ShopManager.Instance.adFlowTime[2]);
                    WBUtil.ClearBuilder(ShopManager.Instance.SB_Timer_2);
                    txt_Price.text = ShopManager.Instance.SB_Timer_2.Append(restTime.Hours).Append('h').Append(restTime.Minutes).Append('m').Append(restTime.Seconds).Append('s').ToString();
                }
                else
                {
                    SetCostInfo(shopData);
                    isTimerOn = false;
                }
            }
            else
            {
                isTimerOn = false;
            }
            // The wait comes after the body, so a loop stopped by isTimerOn still ends only after
            // this one-second wait.
            yield return Timing.WaitForSeconds(1);
		}
	}

    /// <summary>
    /// Stops the countdown when the row is hidden; binding the row again starts a new one if the
    /// cooldown is still running.
    /// </summary>
    private void OnDisable()
    {
        isTimerOn = false;
    }
}
