using System;

/// <summary>
/// The day of the last attendance.
/// </summary>
[Serializable]
public class AttendanceTime
{
    public int Year;
    public int Month;
    public int Day;

    public AttendanceTime(DateTime _time) : this(_time.Year, _time.Month, _time.Day) { }

    public AttendanceTime(int _year, int _month, int _day)
    {
        Year = _year;
        Month = _month;
        Day = _day;
    }
}
