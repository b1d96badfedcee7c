/*
 * Flat serializable copy of account data. SerializeData casts ids, currency counts, inventory size
 * and the attendance count from UserAccountData into plain fields. It splits the last attendance
 * date into separate year, month and day integers.
 */
using System;

[Serializable]
public class PrefData_Acc
{
    public string UserID;               //        아이디
    public string UserName;            //        이름
    public long Gold;                      //        골드 (재화)
    public long Parts;                     //        파츠 (재화)
    public long Diamond;                 //        다이아 (재화)
    public long RSoul1;                  //        정제의 결정 1 (재화)
    public long RSoul2;                  //        정제의 결정 2 (재화)
    public long RSoul3;                  //        정제의 결정 3 (재화)
    public int InvenSize;                      //        인벤 크기

    //=== 출석체크 ===
    public int LastDay_Year;
    public int LastDay_Month;
    public int LastDay_Day;
    public int AttendanceCount;

    //=== Constructor ===
    public PrefData_Acc()
    {

    }

    //=== Data Serialize ===
    public void SerializeData(UserAccountData _data)
    {
        this.UserID = _data.UserID;
        this.UserName = _data.UserName;
        // Each currency is cast to long and inventory size to int, so the stored fields are plain
        // numeric values.
        this.Gold = (long)_data.Gold;
        this.Parts = (long)_data.Parts;
        this.Diamond = (long)_data.Diamond;
        this.RSoul1 = (long)_data.RSoul1;
        this.RSoul2 = (long)_data.RSoul2;
        this.RSoul3 = (long)_data.RSoul3;
        this.InvenSize = (int)_data.InvenSize;
        // Only the calendar date is kept; any time of day on LastAttendanceDay is dropped.
        this.LastDay_Year = _data.LastAttendanceDay.Year;
        this.LastDay_Month = _data.LastAttendanceDay.Month;
        this.LastDay_Day = _data.LastAttendanceDay.Day;
        this.AttendanceCount = (int)_data.AttendanceCount;
    }
}
