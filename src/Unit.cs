/// <summary>
/// 
/// Vector3 Const Extention.
/// 
/// </summary>
using UnityEngine;

public static class Unit
{
    public static readonly Vector3 Vector3_Zero = new Vector3(0, 0, 0);
    public static readonly Vector3 Vector3_One = new Vector3(1, 1, 1);
    public static readonly Vector3 Vector3_Right = new Vector3(1, 0, 0);
    /// <summary>
    /// Despite their names these are Vector3 values, and Vector2_One has z = 1, the same as
    /// Vector3_One.
    /// </summary>
    public static readonly Vector3 Vector2_Zero = new Vector3(0, 0, 0);
    public static readonly Vector3 Vector2_One = new Vector3(1, 1, 1);
}
