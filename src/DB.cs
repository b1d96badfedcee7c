/*
 * Loads the game's tables from JSON text assets under Resources into static lists and
 * dictionaries, then answers lookups by ID against them. LoadDatabase registers each table name
 * with the loading screen and starts one coroutine per table. The coroutines run interleaved: each
 * parses its asset, fills its collection, reports percent progress under its table name and yields
 * a frame between batches. Lookups read the same static collections, so until the matching
 * coroutine finishes they return null or results from only the rows read so far. Callers must
 * therefore wait for loading to complete. KillStaticField nulls every collection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using WB_Json;
using MEC;

public class DB
{
    /// <summary>
    /// The folder prefix is joined with each table name to form the Resources path, and most table
    /// names double as keys for loading-progress reports.
    /// </summary>
    const string DB_dir = "DB/";
    const string DB_SPAWN = "DB_SpawnList";
    const string DB_MOB = "DB_MonsterList";
    const string DB_BMR = "DB_BMR";
    const string DB_TEXT = "DB_TransText";
    const string DB_SHOP = "DB_ShopItem";
    const string DB_SKILL = "DB_Skill";
    const string DB_MIX = "DB_Mix";
    /// <summary>
    /// The disassemble table is loaded inside the mix coroutine and reports progress under the mix
    /// name, so it never gets its own LoadStart.
    /// </summary>
    const string DB_DASB = "DB_Disassemble";
    const string DB_ACHIEVE = "DB_Achievement";

    /// <summary>
    /// ID and Slot are column names for rows read by key. NONE is the cell value that marks an
    /// unused damage slot in the BMR table.
    /// </summary>
    const string ID = "ID";
    const string NONE = "NONE";
    const string WAV = "Wave";
    const string M_ID = "MobID";
    const string M_CNT = "Count";
    const string Slot = "Slot";

    /// <summary>
    /// These collections are filled by the load coroutines and only appended to, so list order
    /// follows row order in the assets. List lookups below return the first match.
    /// </summary>
    public static List<MonsterData> DB_MonsterData = new List<MonsterData>();
    public static Dictionary<int, BMR_mData> DB_BMRmData = new Dictionary<int, BMR_mData>();
    public static TranslateText DB_TextData = new TranslateText();
    public static List<MonsterSpawnData> DB_MonsterSpawn = new List<MonsterSpawnData>();
    public static List<ShopData> DB_ShopData = new List<ShopData>();
    public static List<SkillData> DB_SkillData = new List<SkillData>();
    public static List<MixData> DB_MixData = new List<MixData>();
    public static Dictionary<int, DisassembleData> DB_DisassembleData = new Dictionary<int, DisassembleData>();
    public static List<MissionData> DB_MissionData = new List<MissionData>();

    /// <summary> BOSS 중에서 하나를 랜덤으로 리턴 </summary>
    public static MonsterData RandomBossOne
    {
        get
        {
            // Each read filters the whole monster list again and picks anew, so two reads can
            // return different bosses.
            return WBUtil.GetRandomOne<MonsterData>(DB.DB_MonsterData.FindAll(d => { return d.MobType == MonsterType.BOSS; }));
        }
    }



    /// <summary>
    /// DB에 저장되어 있는 몬스터에 대한 정보를 리턴한다.
    /// </summary>
    /// <param name="_ID">몬스터 ID</param>
    public static MonsterData GetMonsterData(int _ID)
    {
        // This is a linear scan in row order that returns the first row with this ID, or null if
        // none matches.
        for (int i = 0; i < DB_MonsterData.Count; i++)
        {
            if (_ID == DB_MonsterData[i].ID)
            {
                return DB_MonsterData[i];
            }
        }

        return null;
    }

    public static ShopData GetShopData(int _ID)
    {
        for (int i = 0; i < DB_ShopData.Count; i++)
        {
            if (DB_ShopData[i].ID == _ID)
            {
                return DB_ShopData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 미션 _ID, 보상레벨에 해당하는 데이터를 반환
    /// </summary>
    public static MissionData GetMissionData(int _ID, int _nowRewardLv)
    {
        for (int i = 0; i < DB_MissionData.Count; i++)
        {
            // This matches the row for the next reward level, not the current one. For example,
            // with _nowRewardLv 2 it returns the Lv 3 row of that mission, and once no higher row
            // exists it returns null.
            if (DB_MissionData[i].ID == _ID && DB_MissionData[i].Lv == _nowRewardLv + 1)
            {
                return DB_MissionData[i];
            }
        }
        return null;
    }

    public static MissionData GetMissionData(int _ID)
    {
        // This ignores level and returns the first row with this ID in file order.
        for (int i = 0; i < DB_MissionData.Count; i++)
        {
            if (DB_MissionData[i].ID == _ID)
            {
                return DB_MissionData[i];
            }
        }
        return null;
    }

    public static bool HasGetRewardMaxLv(int _ID, int _nowRewardLv)
    {
        // The number of rows sharing the ID is taken as the top reward level. For a mission with
        // rows for levels 1 to 3, MaxLv is 3, so a current level of 3 or more returns true. An
        // unknown ID counts 0, so any non-negative level returns true.
        int MaxLv = 0;

        for (int i = 0; i < DB_MissionData.Count; i++)
        {
            if (DB_MissionData[i].ID == _ID)
            {
                MaxLv++;
            }
        }

        return MaxLv <= _nowRewardLv;
    }

    private static WB_Json.JSONNode GetJSON(string _Dir)
    {
        // The path is relative to a Resources folder and has no file extension.
        TextAsset textAsset = Resources.Load(_Dir) as TextAsset;

        // Throws if the resource is missing, because textAsset is then null.
        WB_Json.JSONNode json = WB_Json.JSON.Parse(textAsset.text);

        // The text has already been parsed into a node tree, so the asset itself can be released
        // here.
        Resources.UnloadAsset(textAsset);

        return json;
    }

    public static BMR_mData GetBMRmData(BMR_RawData data)
    {
        // This indexes directly, so an ID missing from the table throws KeyNotFoundException. The
        // int overload returns null instead.
        return DB_BMRmData[(int)data.ID];
    }

    public static BMR_mData GetBMRmData(int _ID)
    {
        if(DB_BMRmData.ContainsKey(_ID))
            return DB_BMRmData[_ID];
        
        return null;
    }

    public static SkillData GetSkillData(int _ID)
    {
        // IDs of zero or below mean "no skill" and return null without scanning.
        if (_ID <= 0)
        {
            return null;
        }
        SkillData reValue = null;

        for (int i = 0; i < DB_SkillData.Count; i++)
        {
            if (DB_SkillData[i].ID == _ID)
            {
                reValue = DB_SkillData[i];
                break;
            }
        }

        return reValue;
    }

    static IEnumerator<float> LoadLocalDB_SpawnList()
    {
        //해당 레벨에 몬스터를 소환할 지 해당 레벨의 몬스터가 몇체 등장해야하는 지의 정보가 담겨있다.
        JSONNode json = GetJSON(DB_dir + DB_SPAWN);
        yield return Timing.WaitForOneFrame;

        // A new MonsterSpawnData starts whenever the ID differs from the previous row's. Grouping
        // therefore relies on each stage's rows being consecutive; an ID that reappears after
        // another ID creates a second entry.
        int idCheck = 0; //ID가 넘어갈 때만 처리해야하므로.
        MonsterSpawnData SpawnData = new MonsterSpawnData();

        int jsonCnt = json.Count;

        int loadCnt = 0;
        for (int i = 0; i < jsonCnt; i++)
        {
            int nowID = json[i][ID].AsInt;

            if (idCheck != nowID) //스테이지가 바뀌었으면 새로 생성해서 새 데이터를 받는다.
            {
                SpawnData = new MonsterSpawnData();
                DB_MonsterSpawn.Add(SpawnData);

                idCheck = nowID;
            }

            // Each row appends its level/count pairs under its wave. Several rows with the same ID
            // and wave therefore accumulate into one list.
            SpawnData.InsertSpawnData(json[i]);

            loadCnt++;
            // loadCnt counts rows since the last yield. On the tenth it resets, reports progress
            // and yields. With 25 rows, it reports 40% after row 10 and 80% after row 20.
            if (loadCnt > 9)
            {
                loadCnt = 0;
                AppLoading.Instance.UpdateLoadProgress(DB_SPAWN, (((float)i + 1) / (float)jsonCnt) * 100);
                yield return Timing.WaitForOneFrame;
            }
        }

        // The in-loop report fires only every tenth row, so 100% is sent explicitly at the end.
        AppLoading.Instance.UpdateLoadProgress(DB_SPAWN, 100);
    }

    static IEnumerator<float> LoadLocalDB_MonsterList()
    {
        JSONNode json = GetJSON(DB_dir + DB_MOB);
        yield return Timing.WaitForOneFrame;

        int loadCnt = 0;
        for (int i = 0; i < json.Count; i++)
        {
            MonsterData mob = new MonsterData();

            // Columns are read by position 0 to 16, so the asset's column order must match.
            // Enum.Parse throws on text that names no member of the target enum.
            mob.ID = json[i][0].AsInt;
            mob.Name = json[i][1].Value;
            mob.Prefab = json[i][2].Value;
            mob.Lv = json[i][3].AsInt;
            mob.Hp = json[i][4].AsFloat;
            mob.Hp_Per = json[i][5].AsFloat;
            mob.Def = json[i][6].AsFloat;
            mob.Def_Per = json[i][7].AsFloat;
            mob.RegT = (DMG_Type)(Enum.Parse(typeof(DMG_Type), json[i][8].Value));
            mob.RegV = json[i][9].AsFloat;
            mob.RegV_Per = json[i][10].AsFloat;
            mob.MobType = (MonsterType)(Enum.Parse(typeof(MonsterType), json[i][11].Value));
            mob.Skill1 = (MonsterSkill)(Enum.Parse(typeof(MonsterSkill), json[i][12].Value));
            mob.Skill2 = (MonsterSkill)(Enum.Parse(typeof(MonsterSkill), json[i][13].Value));
            mob.AddGold = json[i][14].AsFloat;
            mob.MoveSpd = json[i][15].AsFloat;
            mob.Score = json[i][16].AsInt;

            DB_MonsterData.Add(mob);

            loadCnt++;
            if (loadCnt > 9)
            {
                loadCnt = 0;
                AppLoading.Instance.UpdateLoadProgress(DB_MOB, (((float)i + 1) / (float)json.Count) * 100);
                yield return Timing.WaitForOneFrame;
            }
        }

        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(DB_MOB, 100);
    }

    static IEnumerator<float> LoadLocalDB_BMRmDataList()
    {

        JSONNode json = GetJSON(DB_dir + DB_BMR);
        yield return Timing.WaitForOneFrame;

        int loadCnt = 0;
        for (int i = 0; i < json.Count; i++)
        {
            BMR_mData bmrData = new BMR_mData();
            bmrData.ID = json[i][0].AsInt;
            bmrData.Name = json[i][1].Value;
            bmrData.Prefab = json[i][2].Value;
            bmrData.Effect_Bmr = json[i][3].Value;
            bmrData.Effect_Hit = (EffectColor)Enum.Parse(typeof(EffectColor), json[i][4].Value);
            bmrData.Rarity = (Rarity)Enum.Parse(typeof(Rarity), json[i][5].Value);
            // Columns 6 to 13 hold up to four damage type/amount pairs. The scan checks the type
            // columns 6, 8, 10 and 12 and counts pairs until one reads NONE. For example, types in
            // 6 and 8 with NONE in 10 give checkCnt 2. With all four filled, j reaches 14 and the
            // count is 4.
            int checkCnt = 0;
            for (int j = 6; j <= 12;)
            {
                try
                {
                    if (false == json[i][j].Value.Equals(NONE))
                    {
                        j += 2;
                        checkCnt++;
                    }
                    else
                    {
                        break;
                    }
                }
                catch { }
            }
            // Both arrays are sized to the same pair count, so DmgTypes[k] and BaseDmg[k] stay
            // parallel.
            Array.Resize(ref bmrData.DmgTypes, checkCnt);
            Array.Resize(ref bmrData.BaseDmg, checkCnt);

            for (int j = 0; j < 4; j++)
            {
                if (j >= checkCnt)
                    break;
                // Pair j comes from column 6 + 2j for the type and 7 + 2j for the amount. For
                // example, the third pair is read from columns 10 and 11.
                bmrData.DmgTypes[j] = (DMG_Type)Enum.Parse(typeof(DMG_Type), json[i][j * 2 + 6].Value);
                bmrData.BaseDmg[j] = json[i][j * 2 + 7].AsFloat;
            }
            // These fixed positions follow all four pair slots, whether or not the slots are used.
            bmrData.BaseDuration = json[i][14].AsFloat;
            bmrData.MinGrade = json[i][15].AsInt;
            bmrData.MaxGrade = json[i][16].AsInt;
            bmrData.Skill = json[i][17].AsInt;


            // Dictionary.Add throws if the asset repeats an ID.
            DB_BMRmData.Add(bmrData.ID, bmrData);

            loadCnt++;
            if (loadCnt > 9)
            {
                loadCnt = 0;
                AppLoading.Instance.UpdateLoadProgress(DB_BMR, (((float)i + 1) / (float)json.Count) * 100);
                yield return Timing.WaitForOneFrame;
            }
        }

        AppLoading.Instance.UpdateLoadProgress(DB_BMR, 100);
    }

    static IEnumerator<float> LoadLocalDB_TranslateText()
    {
        JSONNode json = GetJSON(DB_dir + DB_TEXT);
        yield return Timing.WaitForOneFrame;
        // The system language sets the default. A saved Option JSON with LANGUAGE 0 or 1 overrides
        // it, and any other value keeps the default. The result is also the column name read from
        // each text row.
        string lang = Application.systemLanguage == SystemLanguage.Korean ? "KOR" : "ENG";
        if (PlayerPrefs.HasKey("Option"))
        {
            string savedString = PlayerPrefs.GetString("Option");
            JSONNode savedJson = JSON.Parse(savedString);
            switch (savedJson["LANGUAGE"].AsInt)
            {
                case 0: lang = "KOR"; break;
                case 1: lang = "ENG"; break;
            }
        }

        yield return Timing.WaitForOneFrame;

        int jsonCnt = json.Count;
        int loadCnt = 0;
        for (int i = 0; i < jsonCnt; i++)
        {
            DB_TextData.AddText(json[i][ID].Value, json[i][lang].Value);
            loadCnt++;
            if (loadCnt > 9)
            {
                loadCnt = 0;
                AppLoading.Instance.UpdateLoadProgress(DB_TEXT, (((float)i + 1) / (float)jsonCnt) * 100);
                yield return Timing.WaitForOneFrame;
            }
        }

        yield return Timing.WaitForOneFrame;

        AppLoading.Instance.UpdateLoadProgress(DB_TEXT, 100);
    }

    static IEnumerator<float> LoadLocalDB_ShopDataList()
    {
        JSONNode json = GetJSON(DB_dir + DB_SHOP);
        yield return Timing.WaitForOneFrame;

        int jsonCnt = json.Count;

        // Unlike the other tables, this one reports and yields after every row, so loading 30 shop
        // rows spans at least 30 frames.
        for (int i = 0; i < jsonCnt; i++)
        {
            ShopData insertData = new ShopData();
            insertData.ID = json[i][0].AsInt;
            insertData.Tap = WBUtil.ToEnum<ShopItemTap>(json[i][1].Value);
            insertData.Info = json[i][2].Value;
            insertData.Item = WBUtil.ToEnum<ShopItemType>(json[i][3].Value);
            insertData.ItemValue = json[i][4].AsInt;
            insertData.CostType = WBUtil.ToEnum<CostType>(json[i][5].Value);
            insertData.Cost = json[i][6].AsInt;
            insertData.Icon = json[i][7].Value;
            insertData.Description = json[i][8].Value;

            DB_ShopData.Add(insertData);

            AppLoading.Instance.UpdateLoadProgress(DB_SHOP, (((float)i + 1) / (float)jsonCnt) * 100);
            yield return Timing.WaitForOneFrame;
        }

        AppLoading.Instance.UpdateLoadProgress(DB_SHOP, 100);
    }

    static IEnumerator<float> LoadLocalDB_SkillDataList()
    {
        yield return Timing.WaitForOneFrame;
        JSONNode json = GetJSON(DB_dir + DB_SKILL);
        yield return Timing.WaitForOneFrame;

        int jsonCnt = json.Count;

        int loadCnt = 0;
        for (int i = 0; i < jsonCnt; i++)
        {
            SkillData insertData = new SkillData();
            insertData.ID = json[i][0].AsInt;
            insertData.CID = json[i][1].AsInt;
            insertData.Lv = json[i][2].AsInt;
            insertData.Name = json[i][3].Value;
            insertData.SkillType = WBUtil.ToEnum<SkillType>(json[i][4].Value);
            insertData.ActiveType = WBUtil.ToEnum<ActiveType>(json[i][5].Value);
            insertData.Prefab = json[i][6].Value;
            insertData.Proc = json[i][7].AsFloat;
            insertData.Time = json[i][8].AsFloat;
            insertData.Value = json[i][9].AsFloat;
            insertData.DmgType = WBUtil.ToEnum<DMG_Type>(json[i][10].Value);
            insertData.Condition = WBUtil.ToEnum<SkillCondition>(json[i][11].Value);
            insertData.Rarity = json[i][12].AsInt;
            insertData.Unique = json[i][13].AsBool;
            insertData.UseAble = json[i][14].AsBool;
            insertData.CreateCount = json[i][15].AsInt;

            DB_SkillData.Add(insertData);
            loadCnt++;
            if (loadCnt > 9)
            {
                loadCnt = 0;
                AppLoading.Instance.UpdateLoadProgress(DB_SKILL, (((float)i + 1) / (float)jsonCnt) * 100);
                yield return Timing.WaitForOneFrame;
            }
        }

        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(DB_SKILL, 100);
    }

    static IEnumerator<float> LoadLocalDB_MixDataList()
    {
        JSONNode json = GetJSON(DB_dir + DB_MIX);
        yield return Timing.WaitForOneFrame;

        int jsonCnt = json.Count;

        // Rows are read by column name, and there is no yield inside this loop, so the whole mix
        // table is parsed within one frame.
        for (int i = 0; i < jsonCnt; i++)
        {
            MixData insertData = new MixData();
            insertData.ID = json[i][ID].AsInt;
            insertData.Gold = json[i]["Gold"].AsInt;
            insertData.Diamond = json[i]["Diamond"].AsInt;

            // There are always four slots, filled from columns Slot0 to Slot3.
            insertData.Slot = new int[4];
            string slotStr = string.Empty;
            for (int j = 0; j < insertData.Slot.Length; j++)
            {
                slotStr = Slot + j.ToString();
                insertData.Slot[j] = json[i][slotStr].AsInt;
            }

            DB_MixData.Add(insertData);
        }
        yield return Timing.WaitForOneFrame;
        // The mix and disassemble tables share one progress entry: finishing the first table
        // counts as 50%, and finishing the second as 100%.
        AppLoading.Instance.UpdateLoadProgress(DB_MIX, 50);

        json = GetJSON(DB_dir + DB_DASB);
        jsonCnt = json.Count;
        yield return Timing.WaitForOneFrame;

        for (int i = 0; i < jsonCnt; i++)
        {
            DisassembleData data = new DisassembleData();
            data.ID = json[i][ID].AsInt;
            data.Rs1 = json[i]["Rs1"].AsFloat;
            data.Rs2 = json[i]["Rs2"].AsFloat;
            data.Rs3 = json[i]["Rs3"].AsFloat;
            // Rows are keyed by ID, and Dictionary.Add throws on a repeated ID.
            DB_DisassembleData.Add(data.ID, data);

        }

        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(DB_MIX, 100);
    }

    static IEnumerator<float> LoadLocalDB_MissionList()
    {
        JSONNode json = GetJSON(DB_dir + DB_ACHIEVE);
        yield return Timing.WaitForOneFrame;

        int loadCnt = 0;
        int jsonCnt = json.Count;
        for (int i = 0; i < jsonCnt; i++)
        {
            MissionData _data = new MissionData();
            // Columns are read by position 0 to 6, and several rows can share an ID with different
            // Lv values. The mission lookups above depend on that layout.
            _data.ID = json[i][0].AsInt;
            _data.InfoTxt = json[i][1].Value;
            _data.Lv = json[i][2].AsInt;
            _data.ReqValue = json[i][3].AsInt;
            _data.PreValue = json[i][4].AsInt;
            _data.RewardT = WBUtil.ToEnum<RewardType>(json[i][5].Value);
            _data.RewardV = json[i][6].AsInt;


            DB_MissionData.Add(_data);
            loadCnt++;
            if (loadCnt > 9)
            {
                loadCnt = 0;
                AppLoading.Instance.UpdateLoadProgress(DB_ACHIEVE, (((float)i + 1) / (float)jsonCnt) * 100);
                yield return Timing.WaitForOneFrame;
            }
        }

        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(DB_ACHIEVE, 100);
    }

    public static void LoadDatabase()
    {
        // Every name is registered before any coroutine starts, so no coroutine can report
        // progress under a name the loading screen has not seen.
        AppLoading.Instance.LoadStart(DB_SPAWN);
        AppLoading.Instance.LoadStart(DB_MOB);
        AppLoading.Instance.LoadStart(DB_BMR);
        AppLoading.Instance.LoadStart(DB_TEXT);
        AppLoading.Instance.LoadStart(DB_SHOP);
        AppLoading.Instance.LoadStart(DB_SKILL);
        AppLoading.Instance.LoadStart(DB_MIX);
        AppLoading.Instance.LoadStart(DB_ACHIEVE);

        // The coroutines have no ordering between them. For example, data built from the monster
        // list must wait until that table finishes, not merely until this method returns.
        Timing.RunCoroutine(LoadLocalDB_SpawnList());
        Timing.RunCoroutine(LoadLocalDB_MonsterList());
        Timing.RunCoroutine(LoadLocalDB_BMRmDataList());
        Timing.RunCoroutine(LoadLocalDB_TranslateText());
        Timing.RunCoroutine(LoadLocalDB_ShopDataList());
        Timing.RunCoroutine(LoadLocalDB_SkillDataList());
        Timing.RunCoroutine(LoadLocalDB_MixDataList());
        Timing.RunCoroutine(LoadLocalDB_MissionList());
    }

    public static void KillStaticField()
    {
        // After this, LoadDatabase and any lookup that reaches a collection throw
        // NullReferenceException.
        DB_MonsterData = null;
        DB_TextData = null;
        DB_MonsterSpawn = null;
        DB_ShopData = null;
        DB_MixData = null;
        DB_BMRmData = null;
        DB_DisassembleData = null;
        DB_SkillData = null;
        DB_MissionData = null;
    }
}
