using System;

/// <summary>
/// Flat serializable copy of one boomerang; PrefData_AllBMR.InitData reads the same fields back by
/// name.
/// </summary>
[Serializable]
public class PrefData_BMR
{
    public int INumber;             //        고유 번호 (개별 구분)
    public int isEquip;             //        착용 여부

    public int ID;                  //        BMR(_Basic) ID 
    public int Grade;               //        등급
    public int Lv_Base;             //        강화 레벨
    public int Socket;              //        정제 레벨

    public int Lv_Speed;            //        변경 스피드 레벨
    public int Lv_Dur;              //        지속 시간 레벨
    public int GetSoul;             //        획득한 정제의 자원

    public int ID_Skill_1;          //        스킬 ID 1
    public int ID_Skill_2;          //        스킬 ID 2

    public DMG_Type[] DmgTypes;        //        데미지 타입

    //=== Constructor ===
    public PrefData_BMR()
    {
    }

    //=== Data Serialize ===
    public void SerializeData(BMR_RawData _data)
    {
        INumber = (int)_data.INumber;
        isEquip = _data.isEquip;

        ID = (int)_data.ID;
        Grade = (int)_data.Grade;
        Lv_Base = (int)_data.Lv_Base;
        Socket = (int)_data.Socket;
        Lv_Speed= (int)_data.Lv_Speed;
        Lv_Dur = (int)_data.Lv_Dur;
        GetSoul = (int)_data.GetSoul;
        ID_Skill_1 = (int)_data.ID_Skill_1;
        ID_Skill_2 = (int)_data.ID_Skill_2;
        // A fresh array is built here so the saved copy does not share the source array; a null
        // source array throws.
        DmgTypes = new DMG_Type[_data.DmgTypes.Length];
        for (int i = 0; i < DmgTypes.Length; i++)
        {
            DmgTypes[i] = _data.DmgTypes[i];
        }
    }
} //=== End of Class : PrefData_BMR ===
