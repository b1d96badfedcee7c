using UnityEngine;
using WB_Json;

public class DisassembleData
{
    public int ID;
    public float Rs1;
    public float Rs2;
    public float Rs3;
}

/// <summary>
/// 토템 데이터
/// </summary>
public class UserTotemData
{
    public int ID;
    public int EquipSlotNum;//지금 장착 중인 슬롯 번호
    /// <summary>
    /// Stored as ObscuredInt so the level is kept obscured in memory and counts toward cheat
    /// detection.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Lv;//현재 레벨
}
