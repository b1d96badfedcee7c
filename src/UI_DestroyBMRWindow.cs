/*
 * A confirmation window for selling or disassembling the currently selected item. On first enable
 * it loads four localized strings, then each enable fills two labels by replacing "@" with the
 * sell price and soul yield. Each button opens a yes/no box, and only the yes callback acts: it
 * performs the sale or disassembly, clears the slot marker, refreshes the inventory panel and
 * hides the window.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_DestroyBMRWindow : MonoBehaviour
{
	public UI_Panel_Inventory InvenPnl;

	private DisassembleResultData result;

	public Text[] txt_VriableValue;

	private string VariableTxt_Sell;

	private string VariableTxt_Disassemble;

	private string Msg_Sell;

	private string Msg_Disassemble;

	/// <summary>
	/// Set once by SetString, so the text lookups run only on the first enable.
	/// </summary>
	private bool stringReady;

	private void SetString()
	{
		Msg_Sell = DB.DB_TextData["#msg_sell"];
		Msg_Disassemble = DB.DB_TextData["#msg_disassemble"];
		VariableTxt_Sell = DB.DB_TextData["#sell_variable"];
		VariableTxt_Disassemble = DB.DB_TextData["#disassemble_variable"];
		stringReady = true;
	}

	private void OnEnable()
	{
		if (!stringReady)
		{
			SetString();
		}
		long sellMoney = ItemCreator.GetSellMoney(Selected.Bmr_rawData, Selected.Bmr_mData.Rarity);
		// The soul amount is truncated to int before formatting.
		int getSoul = (int)Selected.Bmr_rawData.GetSoul;
		txt_VriableValue[0].text = VariableTxt_Sell.Replace("@", DefString.ToMoneyString(sellMoney));
		txt_VriableValue[1].text = VariableTxt_Disassemble.Replace("@", DefString.ToMoneyString(getSoul));
	}

	private void OnDisable()
	{
		base.gameObject.SetActive(false);
	}

	public void Btn_Sell()
	{
		// Recomputed with the same call as OnEnable, so the label and confirmation show one price.
		long getMoney = ItemCreator.GetSellMoney(Selected.Bmr_rawData, Selected.Bmr_mData.Rarity);
		UI_MsgWindow.Instance.ShowMsgBox_YesNo(Msg_Sell.Replace("@", DefString.ToMoneyString(getMoney)), delegate
		{
			SFX.Play_SFX_UI("ui_sell");
			ItemCreator.SellBMR(Selected.Bmr_rawData);
			UI_Manager.Instance.Set_SelectSlotMarker(false, null);
			UI_MsgWindow.Instance.ShowMsgLabel(DB.DB_TextData["#sell_ok"], 1f, _EventSystemCtrl: true);
			InvenPnl.Refresh_AfterSell();
			base.gameObject.SetActive(false);
		}, null, 400f, 300f);
	}

	public void Btn_Disassemble()
	{
		UI_MsgWindow.Instance.ShowMsgBox_YesNo(Msg_Disassemble, delegate
		{
			SFX.Play_SFX_UI("ui_disassemble");
			// The disassembly result feeds the get-item panel below.
			result = InvenPnl.iUpgrader.Disassemble(Selected.Bmr_rawData, Selected.Bmr_mData);
			UI_Manager.Instance.Set_SelectSlotMarker(false, null);
			UI_Manager.Instance.Pnl_GetItem.ShowGetItem_Soul(result, GetPath.Disassemble);
			InvenPnl.Refresh_AfterSell();
			base.gameObject.SetActive(false);
		}, null, 400f, 300f);
	}
}
