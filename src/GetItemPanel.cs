/*
 * Shows a popup with the result of receiving an item. Each entry point fills the icon or amount
 * slots, moves the slots it uses from Grid_Off into Grid_On, and sets the message texts. Show
 * resets the panel. For paths other than disassemble, the result panel starts at zero scale with
 * input off, and PlayResultPanel then steps through the box sprites, plays a sound, scales the
 * panel up and finally turns input and the OK button back on. Btn_OkAndClose moves any slot still
 * under Grid_On back to Grid_Off and hides the panel. The static BlockEscapeKey is raised while
 * the panel is open.
 */
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB;

public class GetItemPanel : MonoBehaviour
{
	#region enum...

	public enum GetItemType : byte
	{
		BMR,
		SOUL,
		PARTS
	}

	#endregion

	private GetPath itemGetPath;

	#region public...

	[Header("Base Transform")]
	public Transform Pnl_ResultItem;
	public Transform Grid_On;
	public Transform Grid_Off;
	public Image Curtain;

	public GameObject Button_Ok;

	public Text Txt_MsgTop;

	public Text Txt_MsgBottom;

	public Sprite[] Sprite_BoxAnim;

	public Image Img_Box;

	[Header("Get Item - BMR")]
	public Transform SCV_BMR;
	public Image BMR_icon;
	public Image BMR_rarity;
	public Image BMR_grade;

	[Header("Get Item - Soul")]
	public Transform[] SCV_SOUL;
	public Text[] Txt_SoulAmount;

	#endregion

	/// <summary>
	/// Static, so every instance and any other code reading it share one value; it is set on show
	/// and cleared only in Btn_OkAndClose.
	/// </summary>
	public static bool BlockEscapeKey = false;

	#region private...

	/// <summary>
	/// time_box is the delay before each box frame; time_window is how long the scale-up of the
	/// result panel lasts.
	/// </summary>
	private float time_box = 0.1f;
	private float time_window = 0.3f;

	private const string MsgTopOk = "#success_combine";
	private const string GetV = "#get_v";

	private float elapcedTime;
	private float startTime;

	/// <summary>
	/// With _isDisassemble true the panel appears at once: full scale, OK button shown, input
	/// enabled and a clear curtain. Otherwise all of these stay hidden or blocked until
	/// PlayResultPanel finishes.
	/// </summary>
	private void Show(bool _isDisassemble = false)
	{
		BlockEscapeKey = true;

		UI_Manager.EventSystemEnable = _isDisassemble;

		elapcedTime = 0f;

		if (!_isDisassemble)
		{
			Pnl_ResultItem.localScale = Vector3.zero;
		}
		else
		{
			Pnl_ResultItem.localScale = Unit.Vector3_One;
		}
		// Resets to the first frame because PlayResultPanel continues from index 1.
		Img_Box.sprite = Sprite_BoxAnim[0];
		Button_Ok.SetActive(_isDisassemble);

		Curtain.color = _isDisassemble ? Color.clear : Color.white;

		gameObject.SetActive(true);
	}

	#endregion

	#region UI CallBack

	public void ShowGetItem_BMR(BMR_RawData data, GetPath path)
	{
		BlockEscapeKey = true;
		Show();
		itemGetPath = path;

		BMR_mData md = DB.GetBMRmData(data);
		BMR_icon.sprite = SpriteManager.GetIcon_BMR(md.Prefab);
		BMR_rarity.color = WBUtil.ToBorderColor(md.Rarity);
		BMR_grade.sprite = SpriteManager.GetIcon_UI(WBUtil.ToGradeIcon((int)data.Grade));

		// Paths other than these two leave the top text as it was.
		switch (itemGetPath)
		{
			case GetPath.ShopBox:
				Txt_MsgTop.text = string.Empty;
				break;
			case GetPath.Combine:
				Txt_MsgTop.text = DB.DB_TextData[MsgTopOk];
				break;
		}
		// The "#get_v" text has each "@" replaced by the localized item name.
		Txt_MsgBottom.text = DB.DB_TextData[GetV].Replace("@", DB.DB_TextData[md.Name]);

		SCV_BMR.SetParent(Grid_On);
		SCV_BMR.localScale = Unit.Vector3_One;

		Timing.Instance.RunCoroutineOnInstance(PlayResultPanel());
	}
	/// <summary>
	/// Slots 0 to 3 of SCV_SOUL and Txt_SoulAmount stand for rs1, rs2, rs3 and parts, so both
	/// arrays need at least four entries. A slot is shown only when its amount is above zero. Only
	/// the ShopBox and Disassemble paths call Show.
	/// </summary>
	public void ShowGetItem_Soul(int rs1, int rs2, int rs3, int parts, GetPath path)
	{
		BlockEscapeKey = true;

		itemGetPath = path;
		switch (itemGetPath)
		{
			case GetPath.ShopBox:
				Show();
				break;

			case GetPath.Disassemble:
				Show(true);
				break;
		}

		if (rs1 > 0)
		{
			Txt_SoulAmount[0].text = DefString.ToMoneyString(rs1);
			SCV_SOUL[0].SetParent(Grid_On);
			SCV_SOUL[0].localScale = Unit.Vector3_One;
		}
		if (rs2 > 0)
		{
			Txt_SoulAmount[1].text = DefString.ToMoneyString(rs2);
			SCV_SOUL[1].SetParent(Grid_On);
			SCV_SOUL[1].localScale = Unit.Vector3_One;
		}
		if (rs3 > 0)
		{
			Txt_SoulAmount[2].text = DefString.ToMoneyString(rs3);
			SCV_SOUL[2].SetParent(Grid_On);
			SCV_SOUL[2].localScale = Unit.Vector3_One;
		}
		if (parts > 0)
		{
			Txt_SoulAmount[3].text = DefString.ToMoneyString(parts);
			SCV_SOUL[3].SetParent(Grid_On);
			SCV_SOUL[3].localScale = Unit.Vector3_One;
		}

		switch (itemGetPath)
		{
			case GetPath.ShopBox:
				Txt_MsgTop.text = DB.DB_TextData["#get_result_soul"];
				Txt_MsgBottom.text = string.Empty;
				break;

			case GetPath.Disassemble:
				Txt_MsgTop.text = DB.DB_TextData["#get_result_disassemble"];
				// When every amount is zero, no slot was moved into Grid_On, so the bottom text
				// says nothing was received.
				if (rs1 == 0 && rs2 == 0 && rs3 == 0 && parts == 0)
				{
					Txt_MsgBottom.text = DB.DB_TextData["#get_nothing"];
				}
				else
					Txt_MsgBottom.text = string.Empty;
				break;
		}

		// The disassemble path was already shown at full scale with OK active, so it skips the
		// animation.
		if (itemGetPath != GetPath.Disassemble)
		{
			Timing.Instance.RunCoroutineOnInstance(PlayResultPanel());
		}
	}
	public void ShowGetItem_Soul(DisassembleResultData _data, GetPath _path)
	{
		ShowGetItem_Soul(_data.Rs1, _data.Rs2, _data.Rs3, _data.Parts, _path);
	}

	/// <summary>
	/// With n box sprites, the frames take (n-1) × time_box; for example, 4 sprites take 0.3 s. The
	/// scale-up then runs over time_window in steps of about 15 ms. Scale is finally set to exactly
	/// one, because the last lerp step uses a ratio below 1.
	/// </summary>
	private IEnumerator<float> PlayResultPanel()
	{
		for (int i = 1; i < Sprite_BoxAnim.Length; i++)
		{
			yield return Timing.WaitForSeconds(time_box);
			Img_Box.sprite = Sprite_BoxAnim[i];
		}

		elapcedTime = 0f;
		startTime = Time.time;

		SFX.Play_SFX_UI("ui_getitem");

		while (elapcedTime < time_window)
		{
			Pnl_ResultItem.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime / time_window);
			elapcedTime = Time.time - startTime;
			yield return Timing.WaitForSeconds(0.015f);
		}

		Pnl_ResultItem.localScale = Unit.Vector3_One;
		UI_Manager.EventSystemEnable = true;
		Button_Ok.SetActive(true);
	}

	/// <summary>
	/// Only slots under Grid_On are moved back, so the next show starts with every slot hidden.
	/// </summary>
	public void Btn_OkAndClose()
	{
		if (SCV_BMR.parent.Equals(Grid_On))
		{
			SCV_BMR.SetParent(Grid_Off);
		}

		for (int i = 0; i < SCV_SOUL.Length; i++)
		{
			if (SCV_SOUL[i].parent.Equals(Grid_On))
			{
				SCV_SOUL[i].SetParent(Grid_Off);
			}
		}

		UI_Manager.Instance.SetCurtain(true, _Layer: 1);

		gameObject.SetActive(false);

		BlockEscapeKey = false;
	}

	#endregion
}
