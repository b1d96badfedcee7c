/*
 * Click handlers for empty inventory slots. One shows a yes/no box whose text has "@" replaced by
 * the formatted slot upgrade cost and buys a slot only on yes. The other forwards the click to the
 * inventory panel's BmrInfosOff_ClickEmptySlot.
 */
using System;
using UnityEngine;

public class SCV_EmptySlot : MonoBehaviour
{
	const string msgKey = "#msg_extendslot";

	public void Click_AddInventorySlot()
	{
		string Msg = DB.DB_TextData[msgKey].Replace("@", DefString.ToMoneyString(GameSetting.Cost_InventoryUpgrade));

		SFX.Play_SFX_UI("click");
		UI_MsgWindow.Instance.ShowMsgBox_YesNo(Msg, () => ShopManager.Instance.Buy_InventorySlot(), null, 400f, 300f);
	}

	public void Click_EmptySlot()
	{
		UI_Manager.Instance.Pnl_Inventory.BmrInfosOff_ClickEmptySlot();
	}
}
