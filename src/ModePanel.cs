/*
 * Drives the lobby panel where the player picks a stage or a difficulty for the current
 * GameManager.GameMode and then starts it. Init_First must run once before Show, because Show's
 * BaseInit reads the mode texts it loads. Show hides every Contents group and turns on the one for
 * the mode. It then resets the stage or difficulty held in GameManager, fills the title and info
 * text, and lets Refresh draw the group. The button handlers change GameManager.NowStageID or the
 * difficulty and call Refresh again, and Button_GameStart hides the panel and hands over to
 * UI_Manager.StartMode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModePanel : LobbyMenuPanel
{
	#region [Components]

	[Header("Component - Base")]

	public Image	img_Title;
	public Text		txt_Title;
	public Text		txt_ModeInfo;
	public GameObject[] Contents;

	public GameObject btn_Start;

	[Header("Component - Standard & ReturnShot")]

	public Text[] StageNumbers;

	[Header("Component - TimeAttack")]

	public Button[] btn_TimeAttack;
	public Image[] ico_Locked;
	int selectDifficult_TimeAttack = 0;

	[Header("Component - MonsterFest")]

	public Text txt_MonsterFest;
	public Text txt_MonsterFest_Score;
	int selectDifficult_MonsterFest = 0;

	#endregion

	#region [Constants]

	const string BTN_ON = "base_window_8";
	const string BTN_OFF = "base_window_7";
	const string ICO_LOCKED = "ico_locked";

	const string MODEINFO = "#modeinfo_";
	const string MODETITLE = "ico_modetitle_";

	#endregion

	#region [Variables]

	public int selectModeNum = 0;

	string[] ModeInfos;

	string[] DKEY_MonsterFest = { "#d_normal", "#d_hard", "#d_extreme" };

	Color[] DCOLORS =
	{
		new Color(0, 0.8f, 0),
		new Color(0.8f, .5f, 0),
		new Color(0.8f, 0, 0)
	};

	#endregion

	/// <summary>
	/// Highest stage the player may pick. In standard mode it is one past the best cleared stage,
	/// capped at GameSetting.MaxStandardStage, so a best of 7 gives 8. Other modes stop at the best
	/// cleared stage itself.
	/// </summary>
	private int EnterAbleStage
	{
		get
		{
			if (GameManager.GameMode == G_GameMode.STANDARD)
				return Mathf.Min(GameSetting.MaxStandardStage,
					(int)DataManager.User_ScoreInfo.Standard_MaxStage + 1);
			else
				return (int)DataManager.User_ScoreInfo.Standard_MaxStage;
		}
	}

	#region [Base Methods]
	public void Init_First()
	{
		thisPanelType = LobbyPanel.GameModePanel;

		// Loads the texts "#modeinfo_0" to "#modeinfo_4". BaseInit indexes them by selectModeNum,
		// the integer value of the game mode, so only mode values 0 to 4 find an entry.
		ModeInfos = new string[5];
		for (int i = 0; i < 5; i++)
			ModeInfos[i] = DB.DB_TextData[MODEINFO + i.ToString()];
	}

	void BaseInit()
	{
		// Contents[0] holds the stage picker shared by standard, return shot and infinity,
		// Contents[1] the time attack buttons and Contents[2] the monster fest selector. All are
		// hidden first so only the current mode's group shows.
		foreach (GameObject go in Contents)
		{
			go.SetActive(false);
		}

		switch (GameManager.GameMode)
		{
			case G_GameMode.STANDARD:
				GameManager.NowStageID = EnterAbleStage;
				Contents[0].SetActive(true);
				break;
			case G_GameMode.TIMEATTACK:
				
				// Time attack opens with no difficulty chosen, so RefreshUI_TimeAttackButtons
				// hides the start button and highlights no button until one is picked.
				GameManager.D_TimeAttack = Info_TimeAttack.NONE;
				selectDifficult_TimeAttack = 0;
				Contents[1].SetActive(true);
				break;
			case G_GameMode.RETURNSHOT:
				GameManager.NowStageID = EnterAbleStage;
				Contents[0].SetActive(true);
				break;
			case G_GameMode.MONSTERFEST:
				GameManager.D_MonsterFest = Info_MonsterFest.Normal;
				// The monster fest counter stays in the range 1 to 3 that Button_DifficultySelect
				// keeps, and RefreshUI_MonsterFest subtracts 1 from it to index its text keys and
				// colors.
				selectDifficult_MonsterFest = 1;
				Contents[2].SetActive(true);
				break;
			case G_GameMode.INFINITY:
				GameManager.NowStageID = EnterAbleStage;
				Contents[0].SetActive(true);
				break;
		}

		txt_Title.text = GameManager.GameMode.ToString(true);

		// DefString.str is a shared builder, so earlier contents must go before the mode text is
		// written into it.
		WBUtil.ClearBuilder(DefString.str);
		DefString.str.Append(ModeInfos[selectModeNum]);

		// Fills the placeholder with the player's record: standard uses the best stage, return
		// shot the best stage minus one, and time attack the best score. Other modes show the text
		// unchanged.
		if (GameManager.GameMode == G_GameMode.STANDARD)
			DefString.str.Replace("{STAGE}", DataManager.User_ScoreInfo.Standard_MaxStage.ToString());
		else if (GameManager.GameMode == G_GameMode.RETURNSHOT)
			DefString.str.Replace("{STAGE}", ((int)DataManager.User_ScoreInfo.Standard_MaxStage - 1).ToString());
		else if (GameManager.GameMode == G_GameMode.TIMEATTACK)
			DefString.str.Replace("{SCORE}", DataManager.User_ScoreInfo.TimeAttack_Score.ToString());

		txt_ModeInfo.text = DefString.str.ToString();
	}

	public override void Show()
	{
		UI_Manager.Instance.SetCurtain(true, 1);

		// Must be set before BaseInit, which picks the info text by this index. BaseInit in turn
		// must run before Refresh, which draws the stage and difficulty values that BaseInit
		// resets.
		selectModeNum = (int)GameManager.GameMode;
		
		BaseInit();
		
		Refresh();

		base.Show();
	}

	public override void Hide()
	{
		// Clears both the static current-panel reference and the UI_Manager panel marker so no
		// lobby panel counts as open, and turns off the curtain that Show turned on.
		LobbyMenuPanel.nowOnPanel = null;

		UI_Manager.Instance.SetCurtain(false, 0);

		UI_Manager.Instance.NowOn_LobbyPanel = LobbyPanel.NONE;

		base.Hide();
	}

	public override void Refresh()
	{
		// The start button is turned on for every mode here, and only the time attack refresh may
		// hide it again.
		btn_Start.SetActive(true);

		switch (GameManager.GameMode)
		{
			case G_GameMode.STANDARD:
			case G_GameMode.RETURNSHOT:
			case G_GameMode.INFINITY:
				RefreshUI_StageNumber();
				break;
			case G_GameMode.TIMEATTACK:
				RefreshUI_TimeAttackButtons();
				break;
			case G_GameMode.MONSTERFEST:
				RefreshUI_MonsterFest();
				break;
		}
	}
	#endregion

	#region [Button Methods]

	public void Button_GameStart()
	{
		// Hides first so the lobby panel state is cleared before the mode starts.
		Hide();

		UI_Manager.Instance.StartMode();
	}

	public void Button_StageSelect(int _AddStageNum)
	{
		// Clamps the stepped stage into 1..EnterAbleStage, checking the upper bound first. From 5
		// with EnterAbleStage 8, +10 gives 8 and -10 gives 1. The last check also caps at
		// MaxStandardStage, which EnterAbleStage does not do outside standard mode.
		if(GameManager.NowStageID + _AddStageNum > EnterAbleStage)
			GameManager.NowStageID = EnterAbleStage;
		else if (GameManager.NowStageID + _AddStageNum < 1)
			GameManager.NowStageID = 1;
		else if (GameManager.NowStageID + _AddStageNum > GameSetting.MaxStandardStage)
			GameManager.NowStageID = GameSetting.MaxStandardStage;
		else
			GameManager.NowStageID += _AddStageNum;

		if (GameManager.NowStageID > GameSetting.MaxStandardStage)
			GameManager.NowStageID = GameSetting.MaxStandardStage;

		Refresh();
	}

	public void Button_DifficultySelect(int _D)
	{
		// Time attack takes _D as the chosen difficulty itself, while monster fest takes it as a
		// step: at 3, +1 gives 4, which is clamped back to 3. Other modes return without a
		// refresh.
		switch (GameManager.GameMode)
		{
			case G_GameMode.TIMEATTACK :
				selectDifficult_TimeAttack = _D;
				GameManager.D_TimeAttack = (Info_TimeAttack)_D;
				break;
			case G_GameMode.MONSTERFEST :
				selectDifficult_MonsterFest += _D;

				if (selectDifficult_MonsterFest < 1)
					selectDifficult_MonsterFest = 1;
				else if (selectDifficult_MonsterFest > 3)
					selectDifficult_MonsterFest = 3;

				GameManager.D_MonsterFest = (Info_MonsterFest)selectDifficult_MonsterFest;
				break;
			default :
				return;
		}

		Refresh();
	}

	#endregion

	#region [RefreshUI Methods]

	void RefreshUI_StageNumber()
	{
		// StageNumbers runs from the thousands digit down to the units, so stage 127 shows 0, 1,
		// 2, 7.
		StageNumbers[0].text = GetStageNumString(4);
		StageNumbers[1].text = GetStageNumString(3);
		StageNumbers[2].text = GetStageNumString(2);
		StageNumbers[3].text = GetStageNumString(1);
	}

	void RefreshUI_TimeAttackButtons()
	{
		btn_Start.SetActive(GameManager.D_TimeAttack != Info_TimeAttack.NONE);

		// Buttons are counted from 1, so button i uses array slot i - 1 and is highlighted when i
		// equals the selected difficulty. ico_Locked needs at least as many entries as
		// btn_TimeAttack.
		for (int i = 1; i <= btn_TimeAttack.Length; i++)
		{
			if (i == selectDifficult_TimeAttack)
				btn_TimeAttack[i - 1].image.sprite = SpriteManager.GetWindow_UI(BTN_ON);
			else
				btn_TimeAttack[i - 1].image.sprite = SpriteManager.GetWindow_UI(BTN_OFF);

			bool Unlocked = false;

			// Button i, up to 4, unlocks at a best stage of 10 * i, so button 3 needs 30. Any
			// later button needs 40.
			if (i <= 4)
				Unlocked = DataManager.User_ScoreInfo.Standard_MaxStage >= (i*10);
			else
				Unlocked = DataManager.User_ScoreInfo.Standard_MaxStage >= 40;


			// Icon numbers wrap after 4, so button 5 shows icon 1 and button 6 shows icon 2.
			int idx = i;
			if (idx > 4)
				idx -= 4;

			ico_Locked[i - 1].sprite = Unlocked
				? SpriteManager.GetIcon_UI(DefString.Get1StringFrom1Int(idx))
				: SpriteManager.GetIcon_UI(ICO_LOCKED);
				
			// Only the Button component is turned off, so a locked button stays visible with its
			// lock icon but ignores clicks.
			btn_TimeAttack[i-1].enabled = Unlocked;
		}
	}

	void RefreshUI_MonsterFest()
	{
		// Difficulty 1 to 3 selects the text key and color at index 0 to 2, going from green
		// through orange to red.
		txt_MonsterFest.text = DB.DB_TextData[DKEY_MonsterFest[selectDifficult_MonsterFest - 1]];
		txt_MonsterFest.color = DCOLORS[selectDifficult_MonsterFest - 1];

		// The high score is appended directly after the localized label text.
		string key = DB.DB_TextData["#high_score"] + DataManager.User_ScoreInfo.MonsterFest_Score.ToString();
		txt_MonsterFest_Score.text = key;
	}

	#endregion

	string GetStageNumString(int _n)
	{
		int StageValue = GameManager.NowStageID;

		// Position 1 is the units digit, 2 the tens, 3 the hundreds and 4 the thousands. Any other
		// position gives null, and digits above the thousands are never shown.
		if (_n > 4 || _n < 1)
			return null;

		if (_n == 1)
			return DefString.Get1StringFrom1Int(StageValue % 10);
		else if (_n == 2)
			return DefString.Get1StringFrom1Int(StageValue / 10 % 10);
		else if (_n == 3)
			return DefString.Get1StringFrom1Int(StageValue / 100 % 10);
		else if (_n == 4)
			return DefString.Get1StringFrom1Int(StageValue / 1000 % 10);

		return null;
	}
}
