/*
 * Draws one achievement row and pays out its reward. InitSCV picks the mission record for the
 * player's current reward progress, or the record for a finished mission, and must run first
 * because it sets the ID the other methods read. RefreshSCV either shows the finished state or
 * calls SetValue to measure progress for the current level and redraws the bar, level and reward
 * button. BTN_GetReward stores the claimed level, saves, grants the reward and redraws, and
 * IsGetRewardAble repeats the measurement without drawing.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SCV_MissionItem : MonoBehaviour
{
	public MissionData data;

	public int ID;

	public Transform Tr;

	public bool isMaxGet;
	public bool isRewardGetAble;

	public int ReqValue;
	public int PreValue;
	public int NowValue;

	#region [Mission Info]

	[Header("Mission Info")]
	public Image ico_Mission;
	public Text txt_MissionInfo;
	public Text txt_Progress;
	public Text txt_Lv;

	#endregion

	#region [Reward Button]

	[Header("Reward Button")]
	public Button btn_RewardGet;
	public Image ico_RewardType;
	public Text txt_RewardValue;

	#endregion

	#region [ProgressBar]

	[Header("ProgressBar")]
	public Image img_Progress;

	#endregion

	const string NOTHING = "- / -";
	const string KEY_GET = "#get";
	const string KEY_BMR = "#bmr";

	const string BAR_BLUE = "bar_gauge_00";
	const string BAR_GRAY = "bar_gauge_01";

	public void InitSCV(int _ID)
	{
		isMaxGet = DB.HasGetRewardMaxLv(_ID, DataManager.User_Achievement.RewardProgress[_ID]);
		if (!isMaxGet)
			data = DB.GetMissionData(_ID, DataManager.User_Achievement.RewardProgress[_ID]);
		else
			data = DB.GetMissionData(_ID);

		ID = data.ID;

		txt_MissionInfo.text = DB.DB_TextData[data.InfoTxt];
		ico_Mission.sprite = SpriteManager.GetIcon_UI(data.InfoTxt);
	}

	public void RefreshSCV()
	{
		isMaxGet = DB.HasGetRewardMaxLv(ID, DataManager.User_Achievement.RewardProgress[ID]);
		if (!isMaxGet)
			data = DB.GetMissionData(ID, DataManager.User_Achievement.RewardProgress[ID]);
		else
			data = DB.GetMissionData(ID, DataManager.User_Achievement.RewardProgress[ID]);


		if (isMaxGet)
		{
			txt_Lv.text = "Lv. MAX";
			txt_Progress.text = NOTHING;
			txt_RewardValue.text = string.Empty;
			ico_RewardType.enabled = false;
			btn_RewardGet.gameObject.SetActive(false);
			img_Progress.fillAmount = 1;
			img_Progress.sprite = SpriteManager.GetWindow_UI(BAR_GRAY);

			// Moves a finished mission to the end of its parent, so finished rows sit below open
			// ones.
			Tr.SetAsLastSibling();
		}
		else
		{
			SetValue();

			txt_Lv.text = "Lv." + data.Lv.ToString();
			txt_Progress.text = NowValue.ToString() + "/" + ReqValue.ToString();

			// The button stays visible but responds only once the goal is met, and both the button
			// and the bar swap sprites to show the claimable state.
			btn_RewardGet.enabled = isRewardGetAble;
			
			btn_RewardGet.image.sprite = isRewardGetAble
				? SpriteManager.GetWindow_UI("uibox_green")
				: SpriteManager.GetWindow_UI("uibox_gray");
			

			ico_RewardType.enabled = true;
			ico_RewardType.sprite = data.RewardT.GetSprite();

			// Progress is measured from this level's PreValue, so the bar starts empty at each new
			// level: 30 of 50 fills 0.6.
			img_Progress.fillAmount = (float)NowValue / ReqValue;
			img_Progress.sprite = isRewardGetAble
				? SpriteManager.GetWindow_UI(BAR_BLUE)
				: SpriteManager.GetWindow_UI(BAR_GRAY);
			
			if(ID != 4)
			{
				txt_RewardValue.text = isRewardGetAble
					? DB.DB_TextData[KEY_GET] + "\n" + DefString.ToMoneyString(data.RewardV)
					: DefString.ToMoneyString(data.RewardV);
			}
			else
			{
				txt_RewardValue.text = isRewardGetAble
					? DB.DB_TextData[KEY_GET] + "\n" + DB.DB_TextData[KEY_BMR]
					: DB.DB_TextData[KEY_BMR];
			}
		}
	}

	/// <summary>
	/// Progress counts from the level's starting point. With PreValue 100 and ReqValue 50, a stat
	/// of 130 gives 30 and no reward, while 150 gives 50 and makes the reward claimable.
	/// </summary>
	void SetValue()
	{
		PreValue = data.PreValue;
		ReqValue = data.ReqValue;

		switch (data.ID)
		{
			case 1: NowValue = (int)DataManager.User_Achievement.TotalPlayTime; break;
			case 2: NowValue = (int)DataManager.User_Achievement.MaxKill_Normal; break;
			case 3: NowValue = (int)DataManager.User_Achievement.MaxKill_Boss; break;
			case 4: NowValue = (int)DataManager.User_Achievement.BuyCount; break;
			case 5: NowValue = (int)DataManager.User_Achievement.UpgradeCount; break;
			// Mission 6 counts one less than the stored upgrade level.
			case 6: NowValue = (int)DataManager.User_Achievement.MaxUpgradeLv - 1; break;
			case 7: NowValue = (int)DataManager.User_Achievement.RefinedCount; break;
			case 8: NowValue = (int)DataManager.User_Achievement.StageClearCount; break;
			case 9: NowValue = (int)DataManager.User_Achievement.ReturnShotScore; break;
			case 10: NowValue = (int)DataManager.User_Achievement.BmrVairableCnt_Common; break;
			case 11: NowValue = (int)DataManager.User_Achievement.BmrVairableCnt_Uncommon; break;
			case 12: NowValue = (int)DataManager.User_Achievement.BmrVairableCnt_Rare; break;
			case 13: NowValue = (int)DataManager.User_Achievement.BmrVairableCnt_Special; break;
			case 14: NowValue = (int)DataManager.User_Achievement.BmrVairableCnt_Legendary; break;
			case 15: NowValue = (int)DataManager.User_Achievement.BmrVairableCnt_Mythical; break;
		}
		NowValue -= PreValue;

		isRewardGetAble = (NowValue >= ReqValue);
	}

	public void BTN_GetReward()
	{
		// The claimed level is stored and the achievement data saved before the reward is granted.
		DataManager.User_Achievement.RewardProgress[ID] = (ObscuredInt)data.Lv;

		DataManager.Instance.SaveUserData(SaveDataType.ArchivementData);

		switch (data.RewardT)
		{
			case RewardType.Gold: DataManager.User_Gold += data.RewardV;
				break;
			case RewardType.Diamond: DataManager.User_Diamond += data.RewardV;
				break;
			case RewardType.Rs1: DataManager.User_RefinedSoul_1 += data.RewardV;
				break;
			case RewardType.Rs2: DataManager.User_RefinedSoul_2 += data.RewardV;
				break;
			case RewardType.Rs3: DataManager.User_RefinedSoul_3 += data.RewardV;
				break;

			case RewardType.BmrBox_Low: ItemCreator.OpenRandomBox_Weapon(BoxGrade.Low); break;
			case RewardType.BmrBox_Mid: ItemCreator.OpenRandomBox_Weapon(BoxGrade.Mid); break;
			case RewardType.BmrBox_High: ItemCreator.OpenRandomBox_Weapon(BoxGrade.High); break;
		}

		// Relies on the three box types lying next to each other in RewardType order. Rewards
		// outside that range play the success sound, save the account data and redraw only this
		// row, while boxes refresh the whole achievement panel instead.
		if (data.RewardT < RewardType.BmrBox_Low || data.RewardT > RewardType.BmrBox_High)
		{
			SFX.Play_SFX_UI("up_success");

			DataManager.Instance.SaveUserData(SaveDataType.AccountData);
			RefreshSCV();
		}
		else
			UI_Manager.Instance.Pnl_LobbyMenu[(int)LobbyMenu.Achievement].Refresh();
	}

	/// <summary>
	/// Also leaves isMaxGet, the progress values and isRewardGetAble updated for the current level.
	/// </summary>
	public bool IsGetRewardAble()
	{
		isMaxGet = DB.HasGetRewardMaxLv(ID, DataManager.User_Achievement.RewardProgress[ID]);
		if (isMaxGet) return false;

		SetValue();
		return isRewardGetAble;
	}
}
