/*
 * Runs an in-game developer panel: a text console that turns typed commands into calls of
 * same-named private methods, plus buttons for casting skills, setting time scale and switching
 * views. InputCode normalizes the text, splits a trailing number into inputValue and the rest into
 * inputCode, checks inputCode against CODE_LIST, then invokes the method of that name, which reads
 * inputValue. Most command methods change values on DataManager or BMR.Instance and then save the
 * matching data category.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Dev_Editor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and used by the static AddConsoleMsg, so console messages only work after a
    /// Dev_Editor has run Awake.
    /// </summary>
    private static Dev_Editor instance;
    /// <summary>
    /// Cycles 0, 1, 2 in BTN_ViewDevMenu: 0 hides both panels, 1 shows the console, 2 shows the
    /// function buttons.
    /// </summary>
    int viewIndex;

    public StartObject StartObject;
    public Text Txt_AppVersion;

    public Text Txt_Console;
    public GameObject Obj_Console;
    public InputField Input_Console_CodeField;
    public GameObject Obj_CodeViewer;
    public GameObject Obj_FuntionButtons;


    public string inputCode;
    /// <summary>
    /// Written by InputCode before the matched command is invoked and read by that command; 0 when
    /// no numeric suffix was typed.
    /// </summary>
    public long inputValue;
    public string inputValue_String;
    public string memo;

    public int MixDataID;
    public MythicalBMR TargetMixBMR;
    
    /// <summary>
    /// Prefix that AddConsoleMsg puts before each console line; InputCode strips it from typed
    /// text.
    /// </summary>
    private const string line = "\n> ";
    private const string CODE = "CODE_";
    private const string CHEAT = "Apply Cheat - ";
    private const string MSG_NORMAL_A = "<color=#888888>";
    private const string MSG_NORMAL_B = "</color>";
    private StringBuilder str = new StringBuilder();
    private char[] splitChar = new char[] { '_' };



    /// <summary>
    /// Each entry must equal a private method name exactly, because the matched string is invoked
    /// by name. Entries ending in an underscore expect a number, which the parser removes while
    /// keeping the underscore.
    /// </summary>
    private readonly string[] CODE_LIST = new string[]
        {
            "CODE_DELETE_USERDATA",
            "CODE_ADD_BMR_",
            "CODE_ADD_SOUL_", "CODE_SET_SOUL_",
            "CODE_ADD_MONEY_", "CODE_RESET_MONEY",
            "CODE_ADD_GOLD_", "CODE_ADD_DIAMOND_", "CODE_ADD_PARTS_", "CODE_ADD_RS1_", "CODE_ADD_RS2_", "CODE_ADD_RS3_",
            "CODE_SET_GOLD_", "CODE_SET_DIAMOND_", "CODE_SET_PARTS_", "CODE_SET_RS1_", "CODE_SET_RS2_", "CODE_SET_RS3_",
            "CODE_ADD_SKILL_", "CODE_RESET_SKILL",
            "CODE_SCORE_STANDARD_", "CODE_SCORE_TIMEATTACK_", "CODE_SCORE_MONSTERFEST_"
        };

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Txt_AppVersion.text = Application.version;
    }

    public static void AddConsoleMsg(string msg)
    {
        instance.Txt_Console.text += line + msg;
    }
    
    public void BTN_ViewDevMenu()
    {
        viewIndex++;
        if (viewIndex > 2)
        {
            viewIndex = 0;
        }
        Obj_Console.SetActive(viewIndex == 1);
        Obj_FuntionButtons.SetActive(viewIndex == 2);
    }

    public void BTN_CodeViewer()
    {
        Obj_CodeViewer.SetActive(!Obj_CodeViewer.activeInHierarchy);
    }
    
    public void BTN_Cast_BMR_Skill(int idx)
    {
        if (!GameManager.IsPlaying) return;
        if ((int)BMR.Instance.Status_Skill.IDs[idx] == 0) return;
        if (BMR.Instance.Status_Skill.Skills[idx].ActiveType != ActiveType.Hit) return;
        SkillManager.SkillCastOn(idx, BMR.Instance.Status_Skill.Skills[idx].Prefab);
    }
    
    public void BTN_ClearConsole()
    {
        Txt_Console.text = string.Empty;
    }

    public void BTN_SetGameSpeed(float _value)
    {
        Time.timeScale = _value;
    }

    #region ---> Console <---


    public void InputCode()
    {
        // Empty input returns at once and leaves the field unchanged.
        if (Input_Console_CodeField.text.Equals(string.Empty)) return;

        #region ---> split space or _ <---
        WBUtil.ClearBuilder(str);
        str.Append(CODE).Append(Input_Console_CodeField.text);
        // Spaces become underscores and the text is upper-cased, so typed commands match whatever
        // their case or separator.
        str.Replace(line, string.Empty);
        str.Replace(' ', '_');
        string temp = str.ToString().ToUpper();
        #endregion

        #region ---> Debug Code Input <---
        try
        {
            string[] code = temp.Split(splitChar);
            WBUtil.ClearBuilder(str);
            // Example: "add gold 500" becomes "CODE_ADD_GOLD_500" and splits into CODE, ADD, GOLD,
            // 500, so inputValue is 500 and the rebuilt code is "CODE_ADD_GOLD_", which matches
            // the list entry.
            if (long.TryParse(code[code.Length - 1], out inputValue))
            {
                for (int i = 0; i < code.Length - 1; i++) str.Append(code[i]).Append('_');
            }
            else
            {
                // With no numeric last token the tokens are rejoined unchanged; for example,
                // "reset money" gives "CODE_RESET_MONEY" with inputValue 0.
                inputValue = 0;
                for (int i = 0; i < code.Length; i++)
                {
                    if (i < code.Length - 1) str.Append(code[i]).Append('_');
                    else str.Append(code[i]);
                }
            }
            inputCode = str.ToString();
            if (Check_Code())
            {
                // Unity's Invoke calls the method named inputCode with zero delay, so inputValue
                // must already hold the parsed number.
                Invoke(inputCode, 0);
                AddConsoleMsg(CHEAT + inputCode);
            }
            else
            {
                AddConsoleMsg(MSG_NORMAL_A + Input_Console_CodeField.text + MSG_NORMAL_B);
            }
        }
        catch
        {
            // Any exception while parsing or matching is treated like an unknown command and
            // echoed in grey.
            AddConsoleMsg(MSG_NORMAL_A + Input_Console_CodeField.text + MSG_NORMAL_B);
        }
        #endregion

        Input_Console_CodeField.text = string.Empty;
    }

    #endregion

    #region ---> Developer tools<--- 

    public void GetMaterialBMRs()
    {
        // The enum value of TargetMixBMR serves as the MixData ID; an unknown ID does nothing.
        MixDataID = (int)TargetMixBMR;

        MixData MixBMR = DB.DB_MixData.Find(d => d.ID == MixDataID);
        if (MixBMR == null)
        {
            return;
        }

        for (int i = 0; i < MixBMR.Slot.Length; i++)
        {
            // Zero marks an empty slot. Each filled slot grants one BMR with grade 0 and a random
            // level from 500 to 3999, since integer Random.Range excludes its upper bound.
            if (MixBMR.Slot[i] == 0) continue;
            ItemCreator.GetBMR(MixBMR.Slot[i], 0, Random.Range(500, 4000));
        }
    }


    #endregion


    #region ---> Check & Input Code <--- 

    bool Check_Code()
    {
        bool value = false;

        for (int i = 0; i < CODE_LIST.Length; i++)
        {
            if (CODE_LIST[i].Equals(inputCode))
            {
                value = true;
                break;
            }
        }

        return value;
    }

    void CODE_DELETE_USERDATA()
    {
        PlayerPrefs.DeleteAll();
        DataManager.Instance.DontSaveAndQuit();
    }

    void CODE_ADD_BMR_()
    {
        // Pads the value to at least nine digits: four for the ID, one for the grade and four for
        // the level. Values of ten or more digits fail the length check, and so do negatives,
        // because the minus sign adds a character.
        inputValue_String = inputValue.ToString("000000000");
        if (inputValue_String.Length != 9)
        {
            AddConsoleMsg("error - input code (code4.grade1.level4 : ####$%%%%)");
            return;
        }

        // Example: 40010005 pads to "040010005", giving ID 400, grade 1+1 = 2 and level 5+1 = 6.
        int codeID = int.Parse(inputValue_String.Substring(0, 4));
        int grade = int.Parse(inputValue_String.Substring(4, 1)) + 1;
        int level = int.Parse(inputValue_String.Substring(5, 4)) + 1;
        BMR_mData Data = DB.GetBMRmData(codeID);
        if (Data == null)
        {
            AddConsoleMsg("error - input code : bmr code");
            return;
        }

        // An out-of-range grade is clamped into the BMR's MinGrade..MaxGrade range rather than
        // rejected.
        if (grade < Data.MinGrade) grade = Data.MinGrade;
        if (grade > Data.MaxGrade) grade = Data.MaxGrade;
        ItemCreator.GetBMR(Data.ID, grade, level);
    }

    void CODE_ADD_SOUL_()
    {
        BMR_RawData data = BMR.Instance.bmr_Data;
        // The long value is cast to int, so amounts outside the int range wrap around.
        data.GetSoul += (int)inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);
    }

    void CODE_SET_SOUL_()
    {
        BMR.Instance.bmr_Data.GetSoul = (int)inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);
    }

    void CODE_ADD_MONEY_()
    {
        // Adds the same amount to all six currencies, then saves account data once.
        DataManager.User_Gold += inputValue;
        DataManager.User_Diamond += inputValue;
        DataManager.User_Parts += inputValue;
        DataManager.User_RefinedSoul_3 += inputValue;
        DataManager.User_RefinedSoul_2 += inputValue;
        DataManager.User_RefinedSoul_1 += inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_RESET_MONEY()
    {
        DataManager.User_Gold = 0;
        DataManager.User_Diamond = 0;
        DataManager.User_Parts = 0;
        DataManager.User_RefinedSoul_3 = 0;
        DataManager.User_RefinedSoul_2 = 0;
        DataManager.User_RefinedSoul_1 = 0;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_ADD_GOLD_()
    {
        // Single-currency ADD commands add inputValue, which is 0 when no number was typed; the
        // SET commands overwrite the value instead.
        DataManager.User_Gold += inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_ADD_DIAMOND_()
    {
        DataManager.User_Diamond += inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_ADD_PARTS_()
    {
        DataManager.User_Parts += inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_ADD_RS1_()
    {
        DataManager.User_RefinedSoul_1 += inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_ADD_RS2_()
    {
        DataManager.User_RefinedSoul_2 += inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_ADD_RS3_()
    {
        DataManager.User_RefinedSoul_3 += inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_SET_GOLD_()
    {
        DataManager.User_Gold = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_SET_DIAMOND_()
    {
        DataManager.User_Diamond = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_SET_PARTS_()
    {
        DataManager.User_Parts = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_SET_RS1_()
    {
        DataManager.User_RefinedSoul_1 = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_SET_RS2_()
    {
        DataManager.User_RefinedSoul_2 = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_SET_RS3_()
    {
        DataManager.User_RefinedSoul_3 = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
    }

    void CODE_ADD_SKILL_()
    {
        SkillData skillData = DB.GetSkillData((int)inputValue);
        if (skillData == null)
        {
            AddConsoleMsg("Skill ID Error");
            return;
        }

        // A skill ID of 0 marks an empty slot. The first empty slot of the two is filled, and
        // status is refreshed before saving; if both slots are filled, nothing changes.
        if((int)BMR.Instance.bmr_Data.ID_Skill_1 == 0)
        {
            BMR.Instance.bmr_Data.ID_Skill_1 = skillData.ID;
            BMR.Instance.RefreshBMRStatus();
            DataManager.Instance.SaveUserData(SaveDataType.BMRData);
        }
        else if ((int)BMR.Instance.bmr_Data.ID_Skill_2 == 0)
        {
            BMR.Instance.bmr_Data.ID_Skill_2 = skillData.ID;
            BMR.Instance.RefreshBMRStatus();
            DataManager.Instance.SaveUserData(SaveDataType.BMRData);
        }
        else
        {
            AddConsoleMsg("Equiped BMR Already has 2 Skill");
        }
    }

    void CODE_RESET_SKILL()
    {
        BMR.Instance.bmr_Data.ID_Skill_1 = 0;
        BMR.Instance.bmr_Data.ID_Skill_2 = 0;
        BMR.Instance.RefreshBMRStatus();
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);
    }

    void CODE_SCORE_STANDARD_()
    {
        // Accepts only 0 through MaxStandardStage inclusive.
        if (inputValue > GameSetting.MaxStandardStage || inputValue < 0)
        {
            AddConsoleMsg("error - input value");
            return;
        }

        DataManager.User_ScoreInfo.Standard_MaxStage = (int)inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.ScoreData);
    }

    void CODE_SCORE_TIMEATTACK_()
    {
        if (inputValue < 0)
        {
            AddConsoleMsg("error - input value");
            return;
        }

        DataManager.User_ScoreInfo.TimeAttack_Score = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.ScoreData);
    }

    void CODE_SCORE_MONSTERFEST_()
    {
        if (inputValue < 0)
        {
            AddConsoleMsg("error - input value");
            return;
        }

        DataManager.User_ScoreInfo.MonsterFest_Score = inputValue;
        DataManager.Instance.SaveUserData(SaveDataType.ScoreData);
    }
    #endregion
}
