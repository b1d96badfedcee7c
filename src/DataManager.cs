/*
 * Holds the player's five save sections (account, BMR, shop, score, achievement) in one scene-wide
 * instance and moves them between memory, ObscuredPrefs and a single '&'-joined cloud string. Init
 * starts DataLoad, which takes one of three startup paths: a pending combined string kept under
 * "TEMP", the five per-section prefs entries, or a fresh profile that is saved at once. Each
 * section is written by SaveUserData through its own coroutine, guarded by the isIngSaving
 * dictionary. Cloud save, cloud load and the TEMP restore run as coroutines that share the static
 * isProcessing flag. Static properties reach the sections through the instance set in Awake, so
 * they need Awake to have run and fail after OnDestroy.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using System;
using WB_Json;
using MEC;

public class DataManager : MonoBehaviour
{
    private string userRawData;
    private static DataManager instance;
    private const string THIS = "DataManager";
    /// <summary>
    /// PlayerPrefs key under which the login type is kept as its enum name, in plain PlayerPrefs
    /// rather than ObscuredPrefs; DataLoad parses it back with Enum.Parse.
    /// </summary>
    private const string PrefKey_Type = "SaveType";
    [SerializeField]
    private G_LoginType loginType;

    /// <summary>
    /// When true, OnApplicationQuit skips its save; DontSaveAndQuit sets it just before quitting.
    /// </summary>
    public bool DontSave = false;

    [SerializeField]
    private bool[] ld = new bool[5];

    /// <summary>
    /// The setter prefixes the login type's enum name, so with loginType GooglePlay and value "abc"
    /// the stored ID is "GooglePlayabc". The getter returns that prefixed string, so reading the ID
    /// and assigning it back adds a second prefix.
    /// </summary>
    public static string User_ID { get { return instance.userData_Acc.UserID; } set { DefString.ClearBuilder(); instance.userData_Acc.UserID = instance.loginType.ToString() + value; } }
    public static string User_Name { get { return instance.userData_Acc.UserName; } set { instance.userData_Acc.UserName = value; } }
    /// <summary>
    /// The Gold, Parts and Diamond setters clamp only from above to GameSetting.MaxMoney and then
    /// refresh the top money panel; with MaxMoney 1000, setting 1200 stores 1000. Negative values
    /// pass unchanged, and each set needs UI_Manager.Instance to exist.
    /// </summary>
    public static ObscuredLong User_Gold { get { return instance.userData_Acc.Gold; } set { instance.userData_Acc.Gold = value; if (instance.userData_Acc.Gold > GameSetting.MaxMoney) { instance.userData_Acc.Gold = (ObscuredLong)GameSetting.MaxMoney; } UI_Manager.Instance.Pnl_TopInfo.RefreshInfo_Money(); } }
    public static ObscuredLong User_Parts { get { return instance.userData_Acc.Parts; } set { instance.userData_Acc.Parts = value; if (instance.userData_Acc.Parts > GameSetting.MaxMoney) { instance.userData_Acc.Parts = (ObscuredLong)GameSetting.MaxMoney; } UI_Manager.Instance.Pnl_TopInfo.RefreshInfo_Money(); } }
    public static ObscuredLong User_Diamond { get { return instance.userData_Acc.Diamond; } set { instance.userData_Acc.Diamond = value; if (instance.userData_Acc.Diamond > GameSetting.MaxMoney) { instance.userData_Acc.Diamond = (ObscuredLong)GameSetting.MaxMoney; } UI_Manager.Instance.Pnl_TopInfo.RefreshInfo_Money(); } }
    /// <summary>
    /// The three RefinedSoul setters clamp to GameSetting.MaxMoney the same way but refresh no UI.
    /// </summary>
    public static ObscuredLong User_RefinedSoul_1 { get { return instance.userData_Acc.RSoul1; } set { instance.userData_Acc.RSoul1 = value; if (instance.userData_Acc.RSoul1 > GameSetting.MaxMoney) { instance.userData_Acc.RSoul1 = (ObscuredLong)GameSetting.MaxMoney; } } }
    public static ObscuredLong User_RefinedSoul_2 { get { return instance.userData_Acc.RSoul2; } set { instance.userData_Acc.RSoul2 = value; if (instance.userData_Acc.RSoul2 > GameSetting.MaxMoney) { instance.userData_Acc.RSoul2 = (ObscuredLong)GameSetting.MaxMoney; } } }
    public static ObscuredLong User_RefinedSoul_3 { get { return instance.userData_Acc.RSoul3; } set { instance.userData_Acc.RSoul3 = value; if (instance.userData_Acc.RSoul3 > GameSetting.MaxMoney) { instance.userData_Acc.RSoul3 = (ObscuredLong)GameSetting.MaxMoney; } } }
    public static int User_InventorySize { get { return instance.userData_Acc.InvenSize; } set { instance.userData_Acc.InvenSize = value; } }
    public static AttendanceTime User_AttendanceLast { get { return instance.userData_Acc.LastAttendanceDay; } set { instance.userData_Acc.LastAttendanceDay = value; } }
    public static int User_AttendanceCount { get { return instance.userData_Acc.AttendanceCount; } set { instance.userData_Acc.AttendanceCount = value; } }
    public static UserBMRData User_BMRList { get { return instance.userData_BMR; } }
    public static UserShopData User_ShopData { get { return instance.userData_Shop; } }
    public static ScoreData User_ScoreInfo { get { return instance.userData_Score; } }
    public static AchievementData User_Achievement { get { return instance.userData_Archivement; } }
    /// <summary>
    /// The five live sections; each starts as a new empty object and is then filled by a load path
    /// or reset by NewPlayerData.
    /// </summary>
    [SerializeField]
    private UserAccountData userData_Acc = new UserAccountData();
    [SerializeField]
    private UserBMRData userData_BMR = new UserBMRData();
    [SerializeField]
    private UserShopData userData_Shop = new UserShopData();
    [SerializeField]
    private ScoreData userData_Score = new ScoreData();
    [SerializeField]
    private AchievementData userData_Archivement = new AchievementData();

    /// <summary>
    /// Next free INumber for a new BMR: the highest INumber in bmrs plus one. The running maximum
    /// starts at -1, so an empty array gives 0, and INumbers {3, 7, 5} give 8. It reads the static
    /// instance, not this object.
    /// </summary>
    public int LastINumber_BMR
    {
        get
        {
            int temp = -1, value;

            for (int i = 0; i < instance.userData_BMR.bmrs.Length; i++)
            {
                value = instance.userData_BMR.bmrs[i].INumber;

                if (temp < value)
                {
                    temp = value;
                }
            }

            return temp+1;
        }
    }

    /// <summary>
    /// Returns the static instance, which is null before any Awake and after OnDestroy; both
    /// branches yield the same value.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                return null;
            }
            return instance;
        }
    }

    /// <summary>
    /// True only after LoadPlayerData has run for all five sections. The TEMP and new-player
    /// startup paths in DataLoad do not set these flags.
    /// </summary>
    public bool DataLoadDone
    {
        get
        {
            return ld[0] && ld[1] && ld[2] && ld[3] && ld[4];
        }
    }

    public G_LoginType LoginType
    {
        get
        {
            return loginType;
        }

        // Accepts only Local, GooglePlay and iCloud. Any other value returns early, leaving the
        // current login type unchanged and raising no error.
        set
        {
            switch (value)
            {
                case G_LoginType.Local:
                    break;
                case G_LoginType.GooglePlay:
                    break;
                case G_LoginType.iCloud:
                    break;
                default:
                    return;
            }

            loginType = value;
        }
    }

    /// <summary>
    /// Per-section flag that is true while a SaveData coroutine for that section is in flight. Init
    /// fills it, so lookups before Init throw KeyNotFoundException.
    /// </summary>
    private Dictionary<SaveDataType, bool> isIngSaving = new Dictionary<SaveDataType, bool>();

    /// <summary>
    /// True when no section is being saved. It indexes all five keys directly, so it needs Init to
    /// have run.
    /// </summary>
    public static bool IsSaveDone
    {
        get
        {
            return (!instance.isIngSaving[SaveDataType.AccountData] && !instance.isIngSaving[SaveDataType.BMRData] && !instance.isIngSaving[SaveDataType.ShopData] && !instance.isIngSaving[SaveDataType.ScoreData] && !instance.isIngSaving[SaveDataType.ArchivementData]);
        }
    }

    /// <summary>
    /// Sets the static reference used by every static accessor; a DataManager that wakes later
    /// replaces it.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Starts the startup load coroutine and the cloud login, then fills the per-section save
    /// flags.
    /// </summary>
    public void Init()
    {
        AppLoading.Instance.LoadStart(THIS);
        Timing.Instance.RunCoroutineOnInstance(DataLoad());

        CloudManager.Instance.Login();

        // Casts the values 0 to 4 to SaveDataType, so the five section members must have those
        // values for IsSaveDone and SaveUserData to find their keys. Calling Init a second time
        // throws on the duplicate keys.
        for (int i = 0; i < 5; i++)
        {
            isIngSaving.Add((SaveDataType)(byte)i, false);
        }
    }

    /// <summary>
    /// Startup load. It chooses a path, reports progress under THIS, and ends by reporting 100
    /// after one more frame.
    /// </summary>
    private IEnumerator<float> DataLoad()
    {
        yield return Timing.WaitForOneFrame;

        if (ObscuredPrefs.HasKey("TEMP"))   //Data protects when game restarted
        {
            if (ObscuredPrefs.HasKey(DefString.ToKeyString(SaveDataType.AccountData)))  //If it's a case which had been logined
            {
                // The stored name must match a G_LoginType member; otherwise Enum.Parse throws and
                // this coroutine stops.
                LoginType = (G_LoginType)Enum.Parse(typeof(G_LoginType), PlayerPrefs.GetString(PrefKey_Type));
            }
            AppLoading.Instance.UpdateLoadProgress(THIS, 10);

            // The combined '&' string kept by PreserveNewDataLoad; it is parsed into all five
            // sections in place of the per-section entries.
            string data = ObscuredPrefs.GetString("TEMP");

            isProcessing = true;
            Timing.RunCoroutine(DataLoad_TEMP(data));
            // Polls every 0.2 seconds while isProcessing is true; DataLoad_TEMP clears it as its
            // last step.
            while (isProcessing)
            {
                yield return Timing.WaitForSeconds(0.2f);
            }

            // The key is removed only after the parse finishes, so a quit during the restore
            // leaves it to be tried again at the next start.
            ObscuredPrefs.DeleteKey("TEMP");

        }
        else if (ObscuredPrefs.HasKey(DefString.ToKeyString(SaveDataType.AccountData)))
        {
            // Normal start with saved data: the login type is restored, then each section loads
            // from its own entry, one per frame, with progress 20 to 70.
            LoginType = (G_LoginType)Enum.Parse(typeof(G_LoginType), PlayerPrefs.GetString(PrefKey_Type));
            AppLoading.Instance.UpdateLoadProgress(THIS, 10);

            // Each load runs synchronously; the frame yields between them only spread the work and
            // the progress updates.
            LoadPlayerData(SaveDataType.AccountData);
            yield return Timing.WaitForOneFrame;
            AppLoading.Instance.UpdateLoadProgress(THIS, 20);

            LoadPlayerData(SaveDataType.BMRData);
            yield return Timing.WaitForOneFrame;
            AppLoading.Instance.UpdateLoadProgress(THIS, 40);

            LoadPlayerData(SaveDataType.ShopData);
            yield return Timing.WaitForOneFrame;
            AppLoading.Instance.UpdateLoadProgress(THIS, 50);

            LoadPlayerData(SaveDataType.ScoreData);
            yield return Timing.WaitForOneFrame;
            AppLoading.Instance.UpdateLoadProgress(THIS, 60);

            LoadPlayerData(SaveDataType.ArchivementData);
            yield return Timing.WaitForOneFrame;
            AppLoading.Instance.UpdateLoadProgress(THIS, 70);
        }
        else
        {
            yield return Timing.WaitForOneFrame;
            // With no saved account, every PlayerPrefs key is wiped, the stored login type
            // included, before Local is set.
            PlayerPrefs.DeleteAll();
            AppLoading.Instance.UpdateLoadProgress(THIS, 20);
            LoginType = G_LoginType.Local;

            yield return Timing.WaitForOneFrame;
            // NewPlayerData without isQuit also starts all five saves, so a fresh profile is
            // written to prefs during the first start.
            NewPlayerData();
            AppLoading.Instance.UpdateLoadProgress(THIS, 70);
        }

        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(THIS, 100);
    }

    public static bool isProcessing = false;

    /// <summary>
    /// Restores all five sections from a combined string in the SaveCloud layout, one section per
    /// frame, reporting progress 20 to 60.
    /// </summary>
    private IEnumerator<float> DataLoad_TEMP(string _data)
    {
        if (_data == null)
        {
            yield break;
        }

        char[] delChar = { '&' };
        // The split must yield at least five parts in the order account, BMR, shop, score,
        // achievement; with fewer parts the first missing index throws IndexOutOfRangeException.
        string[] LOADRAWDATA = _data.Split(delChar);
        yield return Timing.WaitForOneFrame;

        //Acc data
        JSONNode json = JSON.Parse(LOADRAWDATA[0]);

        PrefData_Acc loadData0 = new PrefData_Acc();

        // Walks every key, so unknown keys are ignored and absent ones keep PrefData_Acc's
        // defaults.
        foreach (KeyValuePair<string, JSONNode> item in json)
        {
            switch (item.Key)
            {
                case "UserID":
                    // ToString returns the node as JSON text with its quotes, and the two
                    // replacements strip them: a value "Hero" becomes Hero. Any backslash or quote
                    // inside the name is removed as well.
                    loadData0.UserID = item.Value.ToString().Replace("\\", string.Empty).Replace("\"", string.Empty);
                    break;
                case "UserName":
                    loadData0.UserName = item.Value.ToString().Replace("\\", string.Empty).Replace("\"", string.Empty);
                    break;
                case "Gold":
                    loadData0.Gold = item.Value.AsLong;
                    break;
                case "Parts":
                    loadData0.Parts = item.Value.AsLong;
                    break;
                case "Diamond":
                    loadData0.Diamond = item.Value.AsLong;
                    break;
                case "RSoul1":
                    loadData0.RSoul1 = item.Value.AsLong;
                    break;
                case "RSoul2":
                    loadData0.RSoul2 = item.Value.AsLong;
                    break;
                case "RSoul3":
                    loadData0.RSoul3 = item.Value.AsLong;
                    break;
                case "InvenSize":
                    loadData0.InvenSize = item.Value.AsInt;
                    break;
                case "LastDay_Year":
                    loadData0.LastDay_Year = item.Value.AsInt;
                    break;
                case "LastDay_Month":
                    loadData0.LastDay_Month = item.Value.AsInt;
                    break;
                case "LastDay_Day":
                    loadData0.LastDay_Day = item.Value.AsInt;
                    break;
                case "AttendanceCount":
                    loadData0.AttendanceCount = item.Value.AsInt;
                    break;
            }
        }

        userData_Acc.ParsePrefData(loadData0);
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(THIS, 20);

        //BMR data
        json = JSON.Parse(LOADRAWDATA[1]);

        PrefData_AllBMR loadData1 = new PrefData_AllBMR();
        loadData1.InitData(json);

        // Rebuilds bmrs from scratch at the parsed list length, dropping earlier entries; an empty
        // list leaves an empty array.
        userData_BMR.bmrs = new BMR_RawData[loadData1.List.Length];
        for (int i = 0; i < userData_BMR.bmrs.Length; i++)
        {
            userData_BMR.bmrs[i] = new BMR_RawData();
            userData_BMR.bmrs[i].ParsePrefData(loadData1.List[i]);
        }

        userData_BMR.ParsePrefData(loadData1);
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(THIS, 30);

        //shop data
        json = JSON.Parse(LOADRAWDATA[2]);

        PrefData_Shop loadData2 = new PrefData_Shop();
        // Shop fields are read by key, and t0, t1 and t2 each carry year, month, day, h, m and s
        // parts.
        loadData2.BonusWeaponSpd = json["BonusWeaponSpd"].AsInt;
        loadData2.BonusWeaponSize = json["BonusWeaponSize"].AsInt;
        loadData2.BonusCriticalChance = json["BonusCriticalChance"].AsInt;
        loadData2.BonusCriticalDamage = json["BonusCriticalDamage"].AsInt;
        loadData2.BonusDurationRegen = json["BonusDurationRegen"].AsInt;
        loadData2.on_GetGold_2X = json["on_GetGold_2X"].AsBool;
        loadData2.on_GetSoul_2X = json["on_GetSoul_2X"].AsBool;
        loadData2.on_Refined_2X = json["on_Refined_2X"].AsBool;
        loadData2.on_Diamond_2X = json["on_Diamond_2X"].AsBool;
        loadData2.t0_year = json["t0_year"].AsInt;
        loadData2.t0_month = json["t0_month"].AsInt;
        loadData2.t0_day = json["t0_day"].AsInt;
        loadData2.t0_h = json["t0_h"].AsInt;
        loadData2.t0_m = json["t0_m"].AsInt;
        loadData2.t0_s = json["t0_s"].AsInt;
        loadData2.t1_year = json["t1_year"].AsInt;
        loadData2.t1_month = json["t1_month"].AsInt;
        loadData2.t1_day = json["t1_day"].AsInt;
        loadData2.t1_h = json["t1_h"].AsInt;
        loadData2.t1_m = json["t1_m"].AsInt;
        loadData2.t1_s = json["t1_s"].AsInt;
        loadData2.t2_year = json["t2_year"].AsInt;
        loadData2.t2_month = json["t2_month"].AsInt;
        loadData2.t2_day = json["t2_day"].AsInt;
        loadData2.t2_h = json["t2_h"].AsInt;
        loadData2.t2_m = json["t2_m"].AsInt;
        loadData2.t2_s = json["t2_s"].AsInt;

        userData_Shop.ParsePrefData(loadData2);
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(THIS, 40);

        //Score data
        json = JSON.Parse(LOADRAWDATA[3]);

        PrefData_Score loadData3 = new PrefData_Score();
        // Score fields are read by position 0 to 5, so the result depends on the serialized field
        // order matching this order. Positions 3 and 5 are read with AsInt here, while
        // LoadPlayerData reads them with AsLong.
        loadData3.Standard_MaxStage = json[0].AsInt;
        loadData3.ReturnShot_Score = json[1].AsInt;
        loadData3.OneShot_Score = json[2].AsInt;
        loadData3.TimeAttack_Score = json[3].AsInt;
        loadData3.BossArena_MaxStage = json[4].AsInt;
        loadData3.MonsterFest_Score = json[5].AsInt;

        userData_Score.ParsePrefData(loadData3);
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(THIS, 50);

        //Achive data
        json = JSON.Parse(LOADRAWDATA[4]);

        PrefData_Achiv loadData4 = new PrefData_Achiv();

        // Only an object with exactly 17 entries is read, by position. Any other count falls back
        // to SetNewData, so the stored achievement values are not used.
        if (json.Count == 17)
        {
            loadData4.MaxKill_Normal = json[0].AsInt;
            loadData4.MaxKill_Boss = json[1].AsInt;
            loadData4.ReturnShotScore = json[2].AsInt;
            loadData4.StageClearCount = json[3].AsInt;
            loadData4.BuyCount = json[4].AsInt;
            loadData4.RefinedCount = json[5].AsInt;
            loadData4.UpgradeCount = json[6].AsInt;
            loadData4.MaxUpgradeLv = json[7].AsInt;

            loadData4.BmrVairableCnt_Common = json[8].AsInt;
            loadData4.BmrVairableCnt_Uncommon = json[9].AsInt;
            loadData4.BmrVairableCnt_Rare = json[10].AsInt;
            loadData4.BmrVairableCnt_Special = json[11].AsInt;
            loadData4.BmrVairableCnt_Legendary = json[12].AsInt;
            loadData4.BmrVairableCnt_Mythical = json[13].AsInt;

            loadData4.TotalPlayTime = json[14].AsInt;

            // The two arrays are sized from the nested arrays at positions 15 and 16; an empty
            // nested array gives a zero-length array.
            loadData4.GetBmrIDs = new int[json[15].Count];

            for (int i = 0; i < loadData4.GetBmrIDs.Length; i++)
            {
                loadData4.GetBmrIDs[i] = json[15][i].AsInt;
            }

            loadData4.RewardProgress = new int[json[16].Count];

            for (int i = 0; i < loadData4.RewardProgress.Length; i++)
            {
                loadData4.RewardProgress[i] = json[16][i].AsInt;
            }
        }
        else
        {
            loadData4.SetNewData();
        }

        userData_Archivement.ParsePrefData(loadData4);
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(THIS, 60);

        isProcessing = false;
    }

    /// <summary>
    /// Resets every section and records the login type. It then either saves each section through
    /// SaveUserData or, with isQuit, saves everything and quits through SaveAndQuit.
    /// </summary>
    public void NewPlayerData(bool isQuit = false)
    {
        userData_Acc.ResetUserData();
        userData_BMR.ResetBMRData();
        userData_Shop.ResetShopData();
        userData_Score.ResetScoreData();
        userData_Archivement.ResetArchivementData();
        
        PlayerPrefs.SetString(PrefKey_Type, loginType.ToString());
        // Writes the login type to disk at once, apart from the section saves, which go through
        // their own coroutines.
        PlayerPrefs.Save();

        if (!isQuit)
        {
            SaveUserData(SaveDataType.AccountData);
            SaveUserData(SaveDataType.BMRData);
            SaveUserData(SaveDataType.ShopData);
            SaveUserData(SaveDataType.ScoreData);
            SaveUserData(SaveDataType.ArchivementData);
        }
        else
        {
            SaveAndQuit();
        }
    }

    /// <summary>
    /// Starts a save for one section unless one for that section is already running; such a second
    /// call is dropped, not queued.
    /// </summary>
    public void SaveUserData(SaveDataType _Type)
    {
        if(isIngSaving[_Type])
        {
            return;
        }

        isIngSaving[_Type] = true;
        Timing.Instance.RunCoroutineOnInstance(SaveData(_Type));
    }

    /// <summary>
    /// Serializes one section through its PrefData wrapper with JsonUtility, stores it under the
    /// section's key and saves prefs. The busy flag is cleared one frame after the write.
    /// </summary>
    private IEnumerator<float> SaveData(SaveDataType _Type)
    {
        string rawData = string.Empty;

        switch (_Type)
        {
            case SaveDataType.AccountData:
                PrefData_Acc prefAcc = new PrefData_Acc();
                prefAcc.SerializeData(userData_Acc);
                rawData = JsonUtility.ToJson(prefAcc);
                break;
            case SaveDataType.BMRData:
                PrefData_AllBMR prefBMR = new PrefData_AllBMR();
                prefBMR.AddUserData(userData_BMR.bmrs);
                rawData = JsonUtility.ToJson(prefBMR);
                break;
            case SaveDataType.ShopData:
                PrefData_Shop prefShop = new PrefData_Shop();
                prefShop.SerializeData(userData_Shop);
                rawData = JsonUtility.ToJson(prefShop);
                break;
            case SaveDataType.ScoreData:
                PrefData_Score prefScore = new PrefData_Score();
                prefScore.SerializeData(userData_Score);
                rawData = JsonUtility.ToJson(prefScore);
                break;
            case SaveDataType.ArchivementData:
                PrefData_Achiv prefAchive = new PrefData_Achiv();
                prefAchive.SerializeData(userData_Archivement);
                rawData = JsonUtility.ToJson(prefAchive);
                break;
        }

        // DefString.ToKeyString gives the same key that LoadPlayerData and DataLoad read, so save
        // and load stay paired per section.
        ObscuredPrefs.SetString(DefString.ToKeyString(_Type), rawData);

        ObscuredPrefs.Save();
        yield return Timing.WaitForOneFrame;
        isIngSaving[_Type] = false;
        yield return Timing.WaitForOneFrame;
    }

    /// <summary>
    /// Public entry for reloading one section from its prefs entry.
    /// </summary>
    public void LoadUserData(SaveDataType _Type)
    {
        LoadPlayerData(_Type);
    }

    /// <summary>
    /// Reads one section from its own ObscuredPrefs entry. A missing entry returns early and leaves
    /// that section and its ld flag untouched.
    /// </summary>
    private void LoadPlayerData(SaveDataType _Type)
    {
        string rawData = ObscuredPrefs.GetString(DefString.ToKeyString(_Type), null);

        if(rawData == null)
        {
            return;
        }

        JSONNode json = JSON.Parse(rawData);

        switch (_Type)
        {
            case SaveDataType.AccountData:

                PrefData_Acc savedDataAcc = new PrefData_Acc();

                // Same key walk and quote stripping as the account part of DataLoad_TEMP.
                foreach (KeyValuePair<string, JSONNode> item in json)
                {
                    switch (item.Key)
                    {
                        case "UserID":
                            savedDataAcc.UserID = item.Value.ToString().Replace("\\", string.Empty).Replace("\"", string.Empty);
                            break;
                        case "UserName":
                            savedDataAcc.UserName = item.Value.ToString().Replace("\\", string.Empty).Replace("\"", string.Empty);
                            break;
                        case "Gold":
                            savedDataAcc.Gold = item.Value.AsLong;
                            break;
                        case "Parts":
                            savedDataAcc.Parts = item.Value.AsLong;
                            break;
                        case "Diamond":
                            savedDataAcc.Diamond = item.Value.AsLong;
                            break;
                        case "RSoul1":
                            savedDataAcc.RSoul1 = item.Value.AsLong;
                            break;
                        case "RSoul2":
                            savedDataAcc.RSoul2 = item.Value.AsLong;
                            break;
                        case "RSoul3":
                            savedDataAcc.RSoul3 = item.Value.AsLong;
                            break;
                        case "InvenSize":
                            savedDataAcc.InvenSize = item.Value.AsInt;
                            break;
                        case "LastDay_Year":
                            savedDataAcc.LastDay_Year = item.Value.AsInt;
                            break;
                        case "LastDay_Month":
                            savedDataAcc.LastDay_Month = item.Value.AsInt;
                            break;
                        case "LastDay_Day":
                            savedDataAcc.LastDay_Day = item.Value.AsInt;
                            break;
                        case "AttendanceCount":
                            savedDataAcc.AttendanceCount = item.Value.AsInt;
                            break;
                    }
                }

                userData_Acc.ParsePrefData(savedDataAcc);
                // Marks the account section loaded; DataLoadDone needs this together with the
                // other four flags.
                ld[0] = true;
                break;
            case SaveDataType.BMRData:
                PrefData_AllBMR savedDataBMR = new PrefData_AllBMR();

                savedDataBMR.InitData(json);

                // As in the restore paths, bmrs is replaced by a new array sized from the saved
                // list.
                userData_BMR.bmrs = new BMR_RawData[savedDataBMR.List.Length];
                for (int i = 0; i < userData_BMR.bmrs.Length; i++)
                {
                    userData_BMR.bmrs[i] = new BMR_RawData();
                    userData_BMR.bmrs[i].ParsePrefData(savedDataBMR.List[i]);
                }

                userData_BMR.ParsePrefData(savedDataBMR);
                ld[1] = true;
                break;
            case SaveDataType.ShopData:
                PrefData_Shop savedDataShop = new PrefData_Shop();
                savedDataShop.BonusWeaponSpd = json["BonusWeaponSpd"].AsInt;
                savedDataShop.BonusWeaponSize = json["BonusWeaponSize"].AsInt;
                savedDataShop.BonusCriticalChance = json["BonusCriticalChance"].AsInt;
                savedDataShop.BonusCriticalDamage = json["BonusCriticalDamage"].AsInt;
                savedDataShop.BonusDurationRegen = json["BonusDurationRegen"].AsInt;
                savedDataShop.on_GetGold_2X = json["on_GetGold_2X"].AsBool;
                savedDataShop.on_GetSoul_2X = json["on_GetSoul_2X"].AsBool;
                savedDataShop.on_Refined_2X = json["on_Refined_2X"].AsBool;
                savedDataShop.on_Diamond_2X = json["on_Diamond_2X"].AsBool;
                savedDataShop.t0_year = json["t0_year"].AsInt;
                savedDataShop.t0_month = json["t0_month"].AsInt;
                savedDataShop.t0_day = json["t0_day"].AsInt;
                savedDataShop.t0_h = json["t0_h"].AsInt;
                savedDataShop.t0_m = json["t0_m"].AsInt;
                savedDataShop.t0_s = json["t0_s"].AsInt;
                savedDataShop.t1_year = json["t1_year"].AsInt;
                savedDataShop.t1_month = json["t1_month"].AsInt;
                savedDataShop.t1_day = json["t1_day"].AsInt;
                savedDataShop.t1_h = json["t1_h"].AsInt;
                savedDataShop.t1_m = json["t1_m"].AsInt;
                savedDataShop.t1_s = json["t1_s"].AsInt;
                savedDataShop.t2_year = json["t2_year"].AsInt;
                savedDataShop.t2_month = json["t2_month"].AsInt;
                savedDataShop.t2_day = json["t2_day"].AsInt;
                savedDataShop.t2_h = json["t2_h"].AsInt;
                savedDataShop.t2_m = json["t2_m"].AsInt;
                savedDataShop.t2_s = json["t2_s"].AsInt;

                userData_Shop.ParsePrefData(savedDataShop);
                ld[2] = true;
                break;
            case SaveDataType.ScoreData:
                PrefData_Score savedDataScore = new PrefData_Score();
                savedDataScore.Standard_MaxStage = json[0].AsInt;
                savedDataScore.ReturnShot_Score = json[1].AsInt;
                savedDataScore.OneShot_Score = json[2].AsInt;
                // Positions 3 and 5 are read with AsLong here; the other score fields use AsInt.
                savedDataScore.TimeAttack_Score = json[3].AsLong;
                savedDataScore.BossArena_MaxStage = json[4].AsInt;
                savedDataScore.MonsterFest_Score = json[5].AsLong;

                userData_Score.ParsePrefData(savedDataScore);
                ld[3] = true;
                break;
            case SaveDataType.ArchivementData:
                PrefData_Achiv savedDataArchive = new PrefData_Achiv();

                // Same 17-entry check as the restore paths, but here the fields are read by name
                // rather than by position.
                if (json.Count == 17)
                {
                    savedDataArchive.BuyCount = json["BuyCount"].AsInt;
                    savedDataArchive.MaxKill_Normal = json["MaxKill_Normal"].AsInt;
                    savedDataArchive.MaxKill_Boss = json["MaxKill_Boss"].AsInt;
                    savedDataArchive.ReturnShotScore = json["ReturnShotScore"].AsInt;
                    savedDataArchive.StageClearCount = json["StageClearCount"].AsInt;
                    savedDataArchive.RefinedCount = json["RefinedCount"].AsInt;
                    savedDataArchive.UpgradeCount = json["UpgradeCount"].AsInt;
                    savedDataArchive.MaxUpgradeLv = json["MaxUpgradeLv"].AsInt;

                    savedDataArchive.BmrVairableCnt_Common = json["BmrVairableCnt_Common"].AsInt;
                    savedDataArchive.BmrVairableCnt_Uncommon = json["BmrVairableCnt_Uncommon"].AsInt;
                    savedDataArchive.BmrVairableCnt_Rare = json["BmrVairableCnt_Rare"].AsInt;
                    savedDataArchive.BmrVairableCnt_Special = json["BmrVairableCnt_Special"].AsInt;
                    savedDataArchive.BmrVairableCnt_Legendary = json["BmrVairableCnt_Legendary"].AsInt;
                    savedDataArchive.BmrVairableCnt_Mythical = json["BmrVairableCnt_Mythical"].AsInt;

                    savedDataArchive.TotalPlayTime = json["TotalPlayTime"].AsInt;

                    savedDataArchive.GetBmrIDs = new int[json["GetBmrIDs"].Count];

                    for (int i = 0; i < savedDataArchive.GetBmrIDs.Length; i++)
                    {
                        savedDataArchive.GetBmrIDs[i] = json["GetBmrIDs"][i].AsInt;
                    }

                    savedDataArchive.RewardProgress = new int[json["RewardProgress"].Count];

                    for (int i = 0; i < savedDataArchive.RewardProgress.Length; i++)
                    {
                        savedDataArchive.RewardProgress[i] = json["RewardProgress"][i].AsInt;
                    }
                }
                else
                {
                    savedDataArchive.SetNewData();
                }

                userData_Archivement.ParsePrefData(savedDataArchive);
                ld[4] = true;
                break;
        }
    }

    /// <summary>
    /// Starts all five section saves; each passes the per-section guard, so a section already
    /// saving is skipped for this call.
    /// </summary>
    public void SaveUserDataAll()
    {
        SaveUserData(SaveDataType.AccountData);
        SaveUserData(SaveDataType.BMRData);
        SaveUserData(SaveDataType.ShopData);
        SaveUserData(SaveDataType.ScoreData);
        SaveUserData(SaveDataType.ArchivementData);
    }

    /// <summary>
    /// Keeps a combined string under "TEMP" and saves prefs, so the next DataLoad restores from it
    /// in place of the per-section entries.
    /// </summary>
    public void PreserveNewDataLoad(string reservedData)
    {
        ObscuredPrefs.SetString("TEMP", reservedData);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Clears the shared busy flag and lifts the wait block from outside the running coroutine.
    /// </summary>
    public void SetStopProcessing()
    {
        isProcessing = false;
        UI_Manager.SetWaitBlock(false);
    }

    /// <summary>
    /// Blocks input with the wait block, marks the shared flag busy and starts building the cloud
    /// payload.
    /// </summary>
    public void SaveData_Cloud_Start()
    {
        UI_Manager.SetWaitBlock(true);
        isProcessing = true;
        Timing.RunCoroutine(SaveCloud());
    }

    /// <summary>
    /// Joins the five sections as JSON in the fixed order account, BMR, shop, score, achievement,
    /// with '&amp;' between them and none at the end, e.g. A&amp;B&amp;S&amp;C&amp;H. This is the
    /// layout that LoadProcessing and DataLoad_TEMP split.
    /// </summary>
    private IEnumerator<float> SaveCloud()
    {
        string TotalData = string.Empty;

        //account data
        PrefData_Acc acc = new PrefData_Acc();
        acc.SerializeData(userData_Acc);
        TotalData += JsonUtility.ToJson(acc);
        TotalData += "&";
        yield return Timing.WaitForOneFrame;

        //BMR data
        PrefData_AllBMR bmr = new PrefData_AllBMR();
        bmr.AddUserData(userData_BMR.bmrs);
        TotalData += JsonUtility.ToJson(bmr);
        TotalData += "&";
        yield return Timing.WaitForOneFrame;

        //Shop data
        PrefData_Shop shop = new PrefData_Shop();
        shop.SerializeData(userData_Shop);
        TotalData += JsonUtility.ToJson(shop);
        TotalData += "&";
        yield return Timing.WaitForOneFrame;

        //Score data
        PrefData_Score score = new PrefData_Score();
        score.SerializeData(userData_Score);
        TotalData += JsonUtility.ToJson(score);
        TotalData += "&";
        yield return Timing.WaitForOneFrame;

        //Archv data
        PrefData_Achiv archv = new PrefData_Achiv();
        archv.SerializeData(userData_Archivement);
        TotalData += JsonUtility.ToJson(archv);
        yield return Timing.WaitForOneFrame;

        //Save data process
        CloudManager.Instance.SaveToCloud(TotalData);
        yield return Timing.WaitForOneFrame;

        // Waits for coroutines tagged WAIT_CLOUD before releasing the wait block and the busy
        // flag.
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_CLOUD);

        UI_Manager.SetWaitBlock(false);
        isProcessing = false;
    }

    /// <summary>
    /// Starts a cloud load with input blocked and the flag busy; LoadProcessing releases both at
    /// its end.
    /// </summary>
    public void LoadData_Cloud_Start()
    {
        UI_Manager.SetWaitBlock(true);
        isProcessing = true;
        CloudManager.Instance.LoadFromCloud();
    }

    /// <summary>
    /// Runs LoadProcessing on a combined string in the SaveCloud layout.
    /// </summary>
    public void LoadData_Processing(string _data)
    {
        Timing.RunCoroutine(LoadProcessing(_data));
    }

    /// <summary>
    /// Same section-by-section restore as DataLoad_TEMP, with no progress reports. Afterwards it
    /// writes every section to local prefs, records the cloud load time and shows a confirmation.
    /// </summary>
    private IEnumerator<float> LoadProcessing(string _data)
    {
        if(_data == null)
        {
            yield break;
        }

        char[] delChar = { '&' };
        string[] LOADRAWDATA = _data.Split(delChar);
        yield return Timing.WaitForOneFrame;

        //Acc data
        JSONNode json = JSON.Parse(LOADRAWDATA[0]);

        PrefData_Acc loadData0 = new PrefData_Acc();

        foreach (KeyValuePair<string, JSONNode> item in json)
        {
            switch (item.Key)
            {
                case "UserID":
                    loadData0.UserID = item.Value.ToString().Replace("\\", string.Empty).Replace("\"", string.Empty);
                    break;
                case "UserName":
                    loadData0.UserName = item.Value.ToString().Replace("\\", string.Empty).Replace("\"", string.Empty);
                    break;
                case "Gold":
                    loadData0.Gold = item.Value.AsLong;
                    break;
                case "Parts":
                    loadData0.Parts = item.Value.AsLong;
                    break;
                case "Diamond":
                    loadData0.Diamond = item.Value.AsLong;
                    break;
                case "RSoul1":
                    loadData0.RSoul1 = item.Value.AsLong;
                    break;
                case "RSoul2":
                    loadData0.RSoul2 = item.Value.AsLong;
                    break;
                case "RSoul3":
                    loadData0.RSoul3 = item.Value.AsLong;
                    break;
                case "InvenSize":
                    loadData0.InvenSize = item.Value.AsInt;
                    break;
                case "LastDay_Year":
                    loadData0.LastDay_Year = item.Value.AsInt;
                    break;
                case "LastDay_Month":
                    loadData0.LastDay_Month = item.Value.AsInt;
                    break;
                case "LastDay_Day":
                    loadData0.LastDay_Day = item.Value.AsInt;
                    break;
                case "AttendanceCount":
                    loadData0.AttendanceCount = item.Value.AsInt;
                    break;
            }
        }

        userData_Acc.ParsePrefData(loadData0);
        yield return Timing.WaitForOneFrame;

        //BMR data
        json = JSON.Parse(LOADRAWDATA[1]);

        PrefData_AllBMR loadData1 = new PrefData_AllBMR();
        loadData1.InitData(json);

        userData_BMR.bmrs = new BMR_RawData[loadData1.List.Length];
        for (int i = 0; i < userData_BMR.bmrs.Length; i++)
        {
            userData_BMR.bmrs[i] = new BMR_RawData();
            userData_BMR.bmrs[i].ParsePrefData(loadData1.List[i]);
        }

        userData_BMR.ParsePrefData(loadData1);
        yield return Timing.WaitForOneFrame;

        //shop data
        json = JSON.Parse(LOADRAWDATA[2]);

        PrefData_Shop loadData2 = new PrefData_Shop();
        loadData2.BonusWeaponSpd = json["BonusWeaponSpd"].AsInt;
        loadData2.BonusWeaponSize = json["BonusWeaponSize"].AsInt;
        loadData2.BonusCriticalChance = json["BonusCriticalChance"].AsInt;
        loadData2.BonusCriticalDamage = json["BonusCriticalDamage"].AsInt;
        loadData2.BonusDurationRegen = json["BonusDurationRegen"].AsInt;
        loadData2.on_GetGold_2X = json["on_GetGold_2X"].AsBool;
        loadData2.on_GetSoul_2X = json["on_GetSoul_2X"].AsBool;
        loadData2.on_Refined_2X = json["on_Refined_2X"].AsBool;
        loadData2.on_Diamond_2X = json["on_Diamond_2X"].AsBool;
        loadData2.t0_year = json["t0_year"].AsInt;
        loadData2.t0_month = json["t0_month"].AsInt;
        loadData2.t0_day = json["t0_day"].AsInt;
        loadData2.t0_h = json["t0_h"].AsInt;
        loadData2.t0_m = json["t0_m"].AsInt;
        loadData2.t0_s = json["t0_s"].AsInt;
        loadData2.t1_year = json["t1_year"].AsInt;
        loadData2.t1_month = json["t1_month"].AsInt;
        loadData2.t1_day = json["t1_day"].AsInt;
        loadData2.t1_h = json["t1_h"].AsInt;
        loadData2.t1_m = json["t1_m"].AsInt;
        loadData2.t1_s = json["t1_s"].AsInt;
        loadData2.t2_year = json["t2_year"].AsInt;
        loadData2.t2_month = json["t2_month"].AsInt;
        loadData2.t2_day = json["t2_day"].AsInt;
        loadData2.t2_h = json["t2_h"].AsInt;
        loadData2.t2_m = json["t2_m"].AsInt;
        loadData2.t2_s = json["t2_s"].AsInt;

        userData_Shop.ParsePrefData(loadData2);
        yield return Timing.WaitForOneFrame;

        //Score data
        json = JSON.Parse(LOADRAWDATA[3]);

        PrefData_Score loadData3 = new PrefData_Score();
        loadData3.Standard_MaxStage = json[0].AsInt;
        loadData3.ReturnShot_Score = json[1].AsInt;
        loadData3.OneShot_Score = json[2].AsInt;
        loadData3.TimeAttack_Score = json[3].AsInt;
        loadData3.BossArena_MaxStage = json[4].AsInt;
        loadData3.MonsterFest_Score = json[5].AsInt;

        userData_Score.ParsePrefData(loadData3);
        yield return Timing.WaitForOneFrame;

        //Achive data
        json = JSON.Parse(LOADRAWDATA[4]);

        PrefData_Achiv loadData4 = new PrefData_Achiv();

        if (json.Count == 17)
        {
            loadData4.MaxKill_Normal = json[0].AsInt;
            loadData4.MaxKill_Boss = json[1].AsInt;
            loadData4.ReturnShotScore = json[2].AsInt;
            loadData4.StageClearCount = json[3].AsInt;
            loadData4.BuyCount = json[4].AsInt;
            loadData4.RefinedCount = json[5].AsInt;
            loadData4.UpgradeCount = json[6].AsInt;
            loadData4.MaxUpgradeLv = json[7].AsInt;

            loadData4.BmrVairableCnt_Common = json[8].AsInt;
            loadData4.BmrVairableCnt_Uncommon = json[9].AsInt;
            loadData4.BmrVairableCnt_Rare = json[10].AsInt;
            loadData4.BmrVairableCnt_Special = json[11].AsInt;
            loadData4.BmrVairableCnt_Legendary = json[12].AsInt;
            loadData4.BmrVairableCnt_Mythical = json[13].AsInt;

            loadData4.TotalPlayTime = json[14].AsInt;

            loadData4.GetBmrIDs = new int[json[15].Count];

            for (int i = 0; i < loadData4.GetBmrIDs.Length; i++)
            {
                loadData4.GetBmrIDs[i] = json[15][i].AsInt;
            }

            loadData4.RewardProgress = new int[json[16].Count];

            for (int i = 0; i < loadData4.RewardProgress.Length; i++)
            {
                loadData4.RewardProgress[i] = json[16][i].AsInt;
            }
        }
        else
        {
            loadData4.SetNewData();
        }

        userData_Archivement.ParsePrefData(loadData4);
        yield return Timing.WaitForOneFrame;

        // Writes the restored sections to local prefs, so the next start loads them through the
        // per-section path.
        SaveUserDataAll();
        yield return Timing.WaitForOneFrame;

        yield return Timing.WaitForSeconds(0.5f);
        OptionManager.Instance.CloudLoadTimeSet();
        // The OK callback is DontSaveAndQuit, so the app quits with DontSave set and
        // OnApplicationQuit skips its save.
        UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#load_success"], DontSaveAndQuit, 500, 400);
        UI_Manager.SetWaitBlock(false);
        isProcessing = false;
    }

    /// <summary>
    /// Saves on quit only when all five sections were loaded through LoadPlayerData and DontSave is
    /// false; the saves are started as coroutines.
    /// </summary>
    private void OnApplicationQuit()
    {
        if(DataLoadDone)
        {
            if(!DontSave)
            {
                SaveUserDataAll();
            }
        }
    }

    /// <summary>
    /// Sets DontSave before quitting so OnApplicationQuit skips the save.
    /// </summary>
    public void DontSaveAndQuit()
    {
        DontSave = true;
        Application.Quit();
    }

    public void SaveAndQuit()
    {
        Timing.RunCoroutine(SaveAndQuitCoroutine());
    }

    /// <summary>
    /// Starts all saves, waits one frame, then waits for coroutines tagged WAIT_SAVEDONE before
    /// quitting.
    /// </summary>
    private IEnumerator<float> SaveAndQuitCoroutine()
    {
        SaveUserDataAll();
        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_SAVEDONE);
        yield return Timing.WaitForOneFrame;
        Application.Quit();
    }

    /// <summary>
    /// Clears the static reference, after which Instance returns null and the static data
    /// properties throw NullReferenceException.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
    }
}
