/*
 * Shows one inventory item. InitSlot keeps the raw item, looks up its master data and draws level,
 * rarity border, grade and icon, then marks the slot and equips the weapon if the item is flagged
 * as equipped. RefreshSlot redraws everything but the icon from the same raw item. A click adds
 * the item as a combine material while the combine panel is open, and otherwise selects it and
 * refreshes the item info panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SCV_InvenSlot : MonoBehaviour
{
	public const string PrefabName = "InvenSlot";
	public const string PrefabPath = "UI/InvenSlot";

	public Transform Tr;

	public BMR_RawData data;
	public BMR_mData mData;

	public Image Slot_Rarity;
	public Text LV;
	public Image Icon;
	public Image Grade;

	public void InitSlot(BMR_RawData _InitData)
	{
		data = _InitData;
		mData = DB.GetBMRmData(_InitData);

		// The value passed is one below Lv_Base, so a base of 1 passes 0.
		LV.text = DefString.ToLevelText((int)_InitData.Lv_Base - 1);
		Slot_Rarity.sprite = SpriteManager.GetIcon_UI(mData.Rarity.ToBorderIcon());
		Grade.sprite = SpriteManager.GetIcon_UI(WBUtil.ToGradeIcon((int)data.Grade));
		Icon.sprite = SpriteManager.GetIcon_BMR(mData.Prefab);

		CheckEquip();
	}

	public void RefreshSlot()
	{
		mData = DB.GetBMRmData(data);

		LV.text = DefString.ToLevelText((int)data.Lv_Base - 1);
		Slot_Rarity.sprite = SpriteManager.GetIcon_UI(mData.Rarity.ToBorderIcon());
		Grade.sprite = SpriteManager.GetIcon_UI(WBUtil.ToGradeIcon((int)data.Grade));
	}

	public void ClickThisItem()
	{		
		if (UI_Manager.Instance.NowOn_LobbyPanel == LobbyPanel.CombinePanel)
			UI_Manager.Instance.Pnl_Combine.Insert_Material(data.INumber);
		else
		{
			Selected.Select_BMR(true, this);
			UI_Manager.Instance.Set_SelectSlotMarker(true, Tr);
			UI_Manager.Instance.Pnl_LobbyMenu[(int)LobbyMenu.BmrInfos].Refresh();
		}
	}

	public void CheckEquip()
	{
		// Only an isEquip of 1 counts as equipped; any other value leaves the slot unmarked and
		// equips nothing.
		bool isEquip = data.isEquip == 1;

		if (isEquip)
		{
			UI_Manager.Instance.Set_EquipedBMRMarker(true, Tr);

			BMR.Instance.EquipInit_Weapon(data);
		}
	}
}
