/*
 * Holds the whole list of per-item records and fills it from one of two sources. AddUserData
 * builds one PrefData_BMR per BMR_RawData through its own SerializeData. InitData reads a JSON
 * node whose List array holds one object per item, keyed by the field names below. Both replace
 * List entirely, so earlier contents are discarded.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class PrefData_AllBMR
{
    /// <summary>
    /// Each key string equals the matching PrefData_BMR field name. DATA names the JSON array that
    /// holds the records.
    /// </summary>
    const string DATA = "List";
    const string INumber = "INumber";
    const string isEquip = "isEquip";
    const string ID = "ID";
    const string Grade = "Grade";
    const string Lv_Base = "Lv_Base";
    const string Socket = "Socket";
    const string Lv_Speed = "Lv_Speed";
    const string Lv_Dur = "Lv_Dur";
    const string GetSoul = "GetSoul";
    const string ID_Skill_1 = "ID_Skill_1";
    const string ID_Skill_2 = "ID_Skill_2";
    const string DmgTypes = "DmgTypes";

    public PrefData_BMR[] List;

    //=== Constructor ===
    public PrefData_AllBMR()
    {
    }

    //=== Data Serialize ===
    public void AddUserData(BMR_RawData[] _allBMR)
    {
        List = new PrefData_BMR[_allBMR.Length];
        for (int i = 0; i < _allBMR.Length; i++)
        {
            List[i] = new PrefData_BMR();
            List[i].SerializeData(_allBMR[i]);
        }
    }

    //=== Data InitData ===
    public void InitData(WB_Json.JSONNode json)
    {
        // The array length is taken from the JSON list's count, and each field is read as an int
        // under its key.
        List = new PrefData_BMR[json[DATA].Count];
        for (int i = 0; i < List.Length; i++)
        {
            List[i] = new PrefData_BMR();
            List[i].INumber = json[DATA][i][INumber].AsInt;
            List[i].isEquip = json[DATA][i][isEquip].AsInt;
            List[i].ID = json[DATA][i][ID].AsInt;
            List[i].Grade = json[DATA][i][Grade].AsInt;
            List[i].Lv_Base = json[DATA][i][Lv_Base].AsInt;
            List[i].Socket = json[DATA][i][Socket].AsInt;
            List[i].Lv_Speed = json[DATA][i][Lv_Speed].AsInt;
            List[i].Lv_Dur = json[DATA][i][Lv_Dur].AsInt;
            List[i].GetSoul = json[DATA][i][GetSoul].AsInt;
            List[i].ID_Skill_1 = json[DATA][i][ID_Skill_1].AsInt;
            List[i].ID_Skill_2 = json[DATA][i][ID_Skill_2].AsInt;

            // The damage type array is sized from each record's own DmgTypes list, so records can
            // carry different counts.
            List[i].DmgTypes = new DMG_Type[json[DATA][i][DmgTypes].Count];
            for (int n = 0; n < List[i].DmgTypes.Length; n++)
            {
                // Enum.Parse accepts a DMG_Type name or numeric text and throws when the text
                // matches neither.
                List[i].DmgTypes[n] = (DMG_Type)Enum.Parse(typeof(DMG_Type), json[DATA][i][DmgTypes][n].ToString());
            }
        }
    }//=== End of InitData() ===
} //=== End of Class : PrefData_AllBMR ===
