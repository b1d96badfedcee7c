/*
 * Upgrade panel for the item in Selected, covering level up, grade up, evolution, skill enhance
 * and skill reroll. Show picks the title, icon, description and tip for the UpgradeType, then
 * fills the item info and the cost and chance info. Upgrading is press and hold: FixedUpdate fills
 * a progress bar while the button is down and calls TryUpgrade when it passes upgradeProgress_Max.
 * A success or paid failure refreshes the item, the costs and, for an equipped item, the top bar
 * and live status. Hide returns to the inventory and refreshes it if any attempt was made.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Upgrade : LobbyMenuPanel
{
	private const string SIZE_PRE
	    = "<size=38>";

    private const string SIZE_SUR
        = "%</size>";

	public UpgradeType nowUpgradeType;

	#region UI Objects
	// BMR
	[Header("BMR Info")]
	public Text Txt_BMR_Level;
	public Image Img_BMR_Ico;
	public Image Img_BMR_Rarity;
	public Image Img_BMR_Grade;
	public Image[] Img_BMR_DmgType;

	public Text Txt_Bmr_Damage;

	// Upgrade
	[Header("Upgrade Info")]
	public Image Img_UpgradeTitleIcon;
	public Text Txt_UpgradeTitle;
    public Text Txt_UpgradeInfo;
	
	public Text Txt_MyMoney;
	public Text Txt_Cost;
	public Text Txt_Chance;

	// Button
	public Image Img_UpgradeProgress;
	public GameObject[] Obj_UpgradeAble;
	public Transform Tr_UpgradeButton;
	
	// etc
	public UI_Panel_Inventory Pnl_Inventory;

	public Text Txt_Msg;
	public Text Txt_Tip;
#endregion

#region Private Objects

	private StringBuilder str = new StringBuilder(128);
	private Upgrader iUpgrader = new Upgrader();

	private const string DISABLE = "#disable_upgrade";
	private string[] str_Info;

	/// <summary>
	/// Indexed by (byte)UpgradeType, so type values must stay within 0 to 7.
	/// </summary>
	private readonly string[] ICON = {
		"upg_00", "upg_01", "upg_02", "upg_03", "upg_04", "upg_05", "upg_06", "upg_07"
	};

	private const float maxTime_anim = 0.5f;

	private float elapcedTime_anim;
	private float startTime_anim;

	private bool isTryUpgrade = false;

	private string[] tips;
	#endregion

	public bool buttonUseAble = true;
	public bool isDownUpgradeBtn = false;

	public AudioSource SFX_Anvil;
	public float upgradeProgress = 0f;
	public float upgradeProgress_Max = 2f;

#region Properties
	private SCV_InvenSlot BMR_Slot { get { return Selected.SelectSlot; } }
    private BMR_RawData BMR_RawData { get { return Selected.Bmr_rawData; } }
    private BMR_mData BMR_mData { get { return Selected.Bmr_mData; } }
#endregion

	public override void Init ()
	{
		thisPanelType = LobbyPanel.UpgradePanel;

		str_Info = new string[5];
		str_Info[0] = DB.DB_TextData["#b_lvup_i"];
		str_Info[1] = DB.DB_TextData["#b_gradeup_i"];
		str_Info[2] = DB.DB_TextData["#b_evolution_i"];
		str_Info[3] = DB.DB_TextData["#b_addskill_i"];
		str_Info[4] = DB.DB_TextData["#b_rerollskill_i"];

		tips = new string[7];
		string k = "tip_";
		// Loads the seven localized tips under keys "tip_" plus the index.
		for (int i = 0; i < tips.Length; i++)
		{
			tips[i] = DB.DB_TextData[k + DefString.Get1StringFrom1Int(i)];
		}
	}

    public void Show(UpgradeType _Type)
	{
        UI_Manager.Instance.CanvasLayer[1].SetActive(false);
        SFX_Anvil.volume = SoundManager.Volume_SFX;
        isTryUpgrade = false;

		nowUpgradeType = _Type;
		Txt_UpgradeTitle.text = DefString.ToTypeString(_Type);
		Img_UpgradeTitleIcon.sprite = SpriteManager.GetIcon_UI(ICON[(byte)_Type]);

        string str;

        switch (_Type)
        {
		    case UpgradeType.LevelUp:
			    str = str_Info[0];
				// Random.Range with ints excludes the upper bound, so level up shows tip 0 or 1
				// and skill enhance shows tip 4 or 5.
				this.Txt_Tip.text = tips[UnityEngine.Random.Range(0, 2)];
			    break;
		    case UpgradeType.GradeUp:
			    str = str_Info[1];
			    this.Txt_Tip.text = tips[2];
                break;
		    case UpgradeType.Evolution:
			    str = str_Info[2];
			    this.Txt_Tip.text = tips[3];
                break;
		    case UpgradeType.SkillEnchance:
			    str = str_Info[3];
			    this.Txt_Tip.text = tips[UnityEngine.Random.Range(4, 6)];
                break;
		    case UpgradeType.SkillReroll:
			    str = str_Info[4];
			    this.Txt_Tip.text = tips[6];
                break;
			default:
				str = string.Empty;
				this.Txt_Tip.text = string.Empty;
				break;
		}

	    Txt_UpgradeInfo.text = str;
	    Img_BMR_Ico.sprite = SpriteManager.GetIcon_BMR(BMR_mData.Prefab);
		Img_UpgradeProgress.fillAmount = 0.0f;

		RefreshInfoBMR();
		RefreshInfoUpgrade();

		base.Show();
    }

    public override void Hide()
    {
        UI_Manager.Instance.NowOn_LobbyPanel = LobbyPanel.InventoryPanel;
        nowOnPanel = UI_Manager.Instance.Pnl_Inventory;
        UI_Manager.Instance.CanvasLayer[1].SetActive(true);

        if (isTryUpgrade)
        {
			Pnl_Inventory.InfoRefresh(true, true, true);
			Selected.SelectSlot.RefreshSlot();
		}

		base.Hide();
	}

	private void RefreshInfoBMR()
	{
        Txt_BMR_Level.text = DefString.ToLevelText((int)BMR_RawData.Lv_Base - 1);
		Img_BMR_Rarity.sprite = SpriteManager.GetIcon_UI(WBUtil.ToBorderIcon(BMR_mData.Rarity));
		Img_BMR_Grade.sprite = SpriteManager.GetIcon_UI(WBUtil.ToGradeIcon((int)BMR_RawData.Grade));

		// The panel has four damage type slots; types past the fourth are not shown and unused
		// slots are hidden.
		for (int i = 0; i < 4; i ++)
        {
			if (i < BMR_RawData.DmgTypes.Length)
			{
				Img_BMR_DmgType[i].enabled = true;
				Img_BMR_DmgType[i].sprite = SpriteManager.GetIcon_UI(WBUtil.ToIconName(BMR_RawData.DmgTypes[i]));
            }
            else
            {
				Img_BMR_DmgType[i].enabled = false;
			}
        }

		Txt_Bmr_Damage.text = Selected.BmrStatus.Get_DamageValueText_SingleAll();
	}

	private void RefreshInfoUpgrade()
	{
		WBUtil.ClearBuilder(str);
        long gold = (long)DataManager.User_Gold;
        long dia = (long)DataManager.User_Diamond;
		int soul = (int)BMR_RawData.GetSoul;

		// Three lines: the player's gold, diamond and this item's soul.
		str.AppendLine(DefString.ToMoneyString(gold)).AppendLine(DefString.ToMoneyString(dia)).Append(DefString.ToMoneyString(soul));
		Txt_MyMoney.text = str.ToString();


		// The cost is written into iUpgrader.nowTotalCost by reference and read below for the cost
		// lines.
		iUpgrader.GetCost(nowUpgradeType, BMR_RawData, BMR_mData, ref iUpgrader.nowTotalCost);
		bool check = iUpgrader.GetCheckUpgradeAble(nowUpgradeType, BMR_RawData, BMR_mData);
		Obj_UpgradeAble[0].SetActive(check);
		Obj_UpgradeAble[1].SetActive(!check);

		if (check)
		{
			WBUtil.ClearBuilder(str);

			// A zero cost still emits an empty line, so the gold, diamond and soul rows keep their
			// positions.
			if (iUpgrader.nowTotalCost.Gold > 0)
				str.Append('-').AppendLine(DefString.ToMoneyString(iUpgrader.nowTotalCost.Gold));
			else
				str.AppendLine();

			if (iUpgrader.nowTotalCost.Diamond > 0)
				str.Append('-').AppendLine(DefString.ToMoneyString(iUpgrader.nowTotalCost.Diamond));
			else
				str.AppendLine();

			if (iUpgrader.nowTotalCost.Soul > 0)
				str.Append('-').AppendLine(DefString.ToMoneyString(iUpgrader.nowTotalCost.Soul));
			else
				str.AppendLine();

			Txt_Cost.text = str.ToString();


			float perc = iUpgrader.GetPercentToSuccess(nowUpgradeType, BMR_RawData, BMR_mData);

			WBUtil.ClearBuilder(str);
			// For example a chance of 35 shows as "<size=38>35%</size>".
			str.Append(SIZE_PRE).Append(perc).Append(SIZE_SUR);

			Txt_Chance.text = str.ToString();
		}
		else
		{
			Txt_Cost.text = string.Empty;
			Txt_Chance.text = DB.DB_TextData[DISABLE];
		}
	}

	private void FixedUpdate()
	{
		// Progress grows by 0.04 per fixed step while held and falls by 0.16 after release; while
		// buttonUseAble is false it does not move.
		if (buttonUseAble && isDownUpgradeBtn)
		{
			upgradeProgress += 0.04f;
		}
		else if (buttonUseAble && !isDownUpgradeBtn)
		{
			upgradeProgress -= 0.16f;
		}

		if (upgradeProgress < 0f)
		{
			upgradeProgress = 0f;
		}
		else if (upgradeProgress > upgradeProgress_Max)
		{
			TryUpgrade();
			// Other upgrade types release the button after one attempt, and that release resets
			// the max to 2, so only level ups repeat while held.
			if (nowUpgradeType != UpgradeType.LevelUp)
				Btn_PointerUp();
			upgradeProgress = 0f;
			upgradeProgress_Max -= 0.10f;
 			if (upgradeProgress_Max < 0.20f)
            {
				upgradeProgress_Max = 0.20f;
			}
		}

		Img_UpgradeProgress.fillAmount = upgradeProgress / (upgradeProgress_Max);
	}
	
	public void Btn_PointerDown()
    {
		Tr_UpgradeButton.localScale = Unit.Vector3_One * 0.85f;
		// Each new press restarts at the slowest speed.
		upgradeProgress_Max = 2f;
		isDownUpgradeBtn = true;
		buttonUseAble = true;

		SFX_Anvil.Play();
	}

	public void Btn_PointerUp()
    {
		Tr_UpgradeButton.localScale = Unit.Vector3_One;
		upgradeProgress_Max = 2f;
		SFX_Anvil.Stop();

		isDownUpgradeBtn = false;
		// The result message is hidden one second after release.
		Invoke(RESTOREMSG, 1f);
	}

	private void TryUpgrade()
	{
		// Blocks the progress bar until RestoreButtonUseAble runs or the button is pressed again.
		buttonUseAble = false;

		UpgradeResultCode code = iUpgrader.Upgrade(nowUpgradeType, BMR_RawData, BMR_mData);
		Txt_Msg.enabled = true;
		Txt_Msg.text = DefString.ToMsgKey(code, true);

		// Both of these codes mean the cost was spent, so the item and all shown totals are
		// refreshed; any other code only releases the button.
		if (code == UpgradeResultCode.Success || code == UpgradeResultCode.Fail_Paid)
        {
			if(code == UpgradeResultCode.Success)
            {
				SFX.Play_SFX_UI("up_success");
			}
            else
            {
				SFX.Play_SFX_UI("up_fail");
			}
			// Update BMR
			Selected.Refresh_BMR();

            RefreshInfoBMR();
            RefreshInfoUpgrade();
            if (BMR_RawData.isEquip == 1)
            {
                UI_Manager.Instance.Pnl_TopInfo.RefreshInfo_BMR();
                BMR.Instance.RefreshBMRStatus();
            }

            isTryUpgrade = true;
			// Re-enables the button after 0.25 seconds if another upgrade is possible.
			Invoke(RESTOREBTN, 0.25f);
        }
        else
        {
			SFX.Play_SFX_UI("ui_fail");
			Btn_PointerUp();
        }
	}

	private void RestoreButtonUseAble()
    {
		// If the item can no longer be upgraded, for example the player cannot pay, the held
		// button stays blocked.
		buttonUseAble = iUpgrader.GetCheckUpgradeAble(nowUpgradeType, BMR_RawData, BMR_mData);
	}

	private void RestoreMessage()
    {
		Txt_Msg.enabled = false;
	}

	/// <summary>
	/// Invoke looks methods up by these names, so they must match the method names exactly.
	/// </summary>
	const string RESTOREBTN = "RestoreButtonUseAble";
	const string RESTOREMSG = "RestoreMessage";
}
