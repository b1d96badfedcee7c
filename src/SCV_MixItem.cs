/*
 * Shows one combine recipe in a list. Init loads the master data for the given item ID, takes the
 * first mix record with the same ID and copies its four slot values, then draws an icon whose
 * sprite name is the prefab name with "_u" appended. A click selects this entry and highlights it.
 * CheckSelect redraws the highlight against the current selection, which Equals matches by BMR_ID
 * alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class SCV_MixItem : MonoBehaviour
{
	const string UNKNOWN = "_u";

	public int BMR_ID;
	
	public MixData mixData;
	public BMR_mData mData;

	public Image BG;
	public Image Icon;
	public Image Grade_Min;
	public Image Grade_Max;

	public Text Name;

	public Text SelectedTxt;

	public int[] Slots = new int[4];

	public void Init(int _ID)
	{
		BG.color = Color.black;

		BMR_ID = _ID;
		mData = DB.DB_BMRmData[BMR_ID];

		for(int i = 0; i < DB.DB_MixData.Count; i++)
		{
			if(DB.DB_MixData[i].ID == BMR_ID)
			{
				mixData = DB.DB_MixData[i];

				break;
			}
		}

		Icon.sprite = SpriteManager.GetIcon_BMR(mData.Prefab + UNKNOWN);
		Grade_Min.sprite = SpriteManager.GetIcon_UI(mData.MinGrade.ToGradeIcon());
		Grade_Max.sprite = SpriteManager.GetIcon_UI(mData.MaxGrade.ToGradeIcon());

		Name.text = DB.DB_TextData[mData.Name];

		for (int i = 0; i < 4; i++)
			Slots[i] = mixData.Slot[i];
	}

	public void Click_ThisMixItem()
	{
		Selected.Select_MIX(true, this);

		SelectedTxt.enabled = true;
		BG.color = Color.gray;
	}

	/// <summary>
	/// Two entries count as equal when they share BMR_ID, even if they are different objects.
	/// </summary>
	public bool Equals(SCV_MixItem other)
	{
		if (other == null) return false;
		return this.BMR_ID == other.BMR_ID;
	}

	public void CheckSelect()
	{
		bool b = false;

		// With nothing selected, every entry draws unhighlighted with empty text.
		if (Selected.IsSelecting_MIX == true)
			b = Equals(Selected.SelectCombine);

		BG.color = b ? Color.gray : Color.black;
		SelectedTxt.text = b ? DB.DB_TextData["#selected"] : string.Empty;
	}
}
