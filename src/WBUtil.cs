/*
 * Extension helpers for presentation and 2D placement. Damage types and rarities map to colors,
 * icon names and sprites, and transforms are measured and rotated in the XY plane. GetAngle
 * supplies the degrees that LookAt2D puts straight into a z rotation. Unlisted enum values in the
 * switches get a fallback color, a null name or the "null" icon, while the array lookups throw
 * when out of range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public static class WBUtil
{
    #region Color    3/14
    /// <summary>
    /// Float forms of DefString's Tcolor hex tags; for Fire, 0xAB / 255 ≈ 0.67.
    /// </summary>
    private static Color Physic = new Color(0.8f, 0.8f, 0.8f);
    private static Color Fire = new Color(0.67f, 0, 0);
    private static Color Water = new Color(0, 0.71f, 0.85f);
    private static Color Lightning = new Color(.9f, 0.9f, 0.3f);
    private static Color Earth = new Color(0.25f, 0.5f, 0);

    /// <summary>
    /// NONE returns black; any unlisted value returns white.
    /// </summary>
    public static Color GetColor(this DMG_Type type)
    {
        switch (type)
        {
            case DMG_Type.PHYSIC: { return Physic; }
            case DMG_Type.FIRE: { return Fire; }
            case DMG_Type.WATER: { return Water; }
            case DMG_Type.LIGHTNING: { return Lightning; }
            case DMG_Type.EARTH: { return Earth; }
            case DMG_Type.NONE: { return Color.black; }
            default: { return Color.white; }
        }
    }
    /// <summary>
    /// The receiver is not read. Color is a value type, so the caller sees the new color only by
    /// assigning the result.
    /// </summary>
    public static Color ChangeColor(this Color thisColor, DMG_Type type)
    {
        return GetColor(type);
    }
    #endregion
    #region Icon
    private static string[] ico_rarity = new string[] { "slot_r0", "slot_r1", "slot_r2", "slot_r3", "slot_r4", "slot_r5" };
    private static string[] ico_grade = new string[] { "grade_1", "grade_2", "grade_3", "grade_4", "grade_5", "grade_6", "grade_7", "grade_8", "grade_9", "grade_10"};

    public static readonly string TYPE_ICO_PHYSICS = "ico_type_physics";
    public static readonly string TYPE_ICO_FIRE = "ico_type_fire";
    public static readonly string TYPE_ICO_WATER = "ico_type_water";
    public static readonly string TYPE_ICO_LIGHTNING = "ico_type_lightning";
    public static readonly string TYPE_ICO_EARTH = "ico_type_earth";

    public static Color ToBorderColor(this Rarity _rarity)
    {
        switch (_rarity)
        {
            case Rarity.Common:     { return new Color(0.66f, 0.66f, 0.66f); }
            case Rarity.Uncommon:   { return new Color(0f, 0.5f, 0f); }
            case Rarity.Rare:       { return new Color(0.73f, 0.73f, 0f); }
            case Rarity.Special:    { return new Color(0f, 0.73f, 0.73f); }
            case Rarity.Legendary:  { return new Color(0.73f, 0f, 0f, 1f); }
            case Rarity.Mythical:   { return new Color(0.5f, 0f, 0.5f, 1f); }
            default: return Color.black;
        }
    }
    /// <summary>
    /// Indexes ico_rarity by the enum's numeric value, so 0 to 5 map to slot_r0 to slot_r5 and
    /// anything higher throws IndexOutOfRangeException.
    /// </summary>
    public static string ToBorderIcon(this Rarity _rarity) { return ico_rarity[(byte)_rarity]; }
    /// <summary>
    /// Grades are 1-based: 1 gives "grade_1" and 10 gives "grade_10"; 0 or 11 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string ToGradeIcon(this int _grade) { return ico_grade[_grade - 1]; }
    #endregion
    #region String
    public static void ClearBuilder(this System.Text.StringBuilder sb) { sb.Remove(0, sb.Length); }
    /// <summary>
    /// Enum.Parse is case-sensitive here and throws ArgumentException if the name is undefined or T
    /// is not an enum type.
    /// </summary>
    public static T ToEnum<T>(this string target)
    {
        return (T)Enum.Parse(typeof(T), target);
    }
    public static string ToIconName(this DMG_Type type)
    {
        switch (type)
        {
            case DMG_Type.PHYSIC: { return TYPE_ICO_PHYSICS; }
            case DMG_Type.FIRE: { return TYPE_ICO_FIRE; }
            case DMG_Type.WATER: { return TYPE_ICO_WATER; }
            case DMG_Type.LIGHTNING: { return TYPE_ICO_LIGHTNING; }
            case DMG_Type.EARTH: { return TYPE_ICO_EARTH; }
            case DMG_Type.NONE: { return null; }
            default: { return null; }
        }
    }
    #endregion
    #region Unit
    #region Angle
    /// <summary>
    /// Returns degrees from -180 to 180, measured from +x toward +y with z ignored; a point
    /// straight above gives 90 and identical points give 0.
    /// </summary>
    public static float GetAngle(Vector3 vStart, Vector3 vEnd)
    {
        Vector3 v = vEnd - vStart;
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }
    public static float GetAngle(Transform tStart, Transform tEnd)
    {
        Vector3 v = tEnd.position - tStart.position;
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }
    #endregion
    #region LookAt
    /// <summary>
    /// Replaces the whole rotation with a z rotation that points the pivot's local +x axis at the
    /// target, so any x or y tilt is lost.
    /// </summary>
    public static void LookAt2D(this Transform _Pivot, Transform _Target)
    {
        float angle = WBUtil.GetAngle(_Pivot, _Target);
        _Pivot.rotation = Quaternion.Euler(0f, 0f, angle);
    }
    public static void LookAt2D(this Transform _Pivot, Vector3 _TargetPoint)
    {
        float angle = WBUtil.GetAngle(_Pivot.position, _TargetPoint);
        _Pivot.rotation = Quaternion.Euler(0f, 0f, angle);
    }
    #endregion
    #region GetDistance
    /// <summary>
    /// Full 3D distance, so a z difference counts here, unlike in GetAngle.
    /// </summary>
    public static float GetDistance(this Transform _Start, Transform _Target)
    {
        return Vector3.Distance(_Start.position, _Target.position);
    }
    #endregion

    /// <summary>
    /// Returns null rather than an empty array when nothing was hit. Each collider needs a
    /// MonsterCharacter, or reading mob_BodyTransform throws.
    /// </summary>
    public static Transform[] GetTransforms_ModelPivot(this Collider2D[] Tagets)
    {
        if (Tagets.Length == 0) return null;
        Transform[] result = new Transform[Tagets.Length];

        for (int r = 0; r < result.Length; r++)
        {
            result[r] = Tagets[r].GetComponent<MonsterCharacter>().mob_BodyTransform;
        }

        return result;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so indexes 0 to Count - 1 are equally
    /// likely; a null or empty list gives default(T).
    /// </summary>
    public static T GetRandomOne<T>(this List<T> _ListData)
    {
        if (_ListData == null) return default(T);
        if (_ListData.Count == 0) return default(T);
        return _ListData[UnityEngine.Random.Range(0, _ListData.Count)];
    }
    #endregion
    /// <summary>
    /// Icon names equal DefString's Ico_ constants but are written as literals; an unlisted reward
    /// asks SpriteManager for the name "null".
    /// </summary>
    public static Sprite GetSprite(this RewardType _T)
    {
        switch(_T)
        {
            case RewardType.Gold: { return SpriteManager.GetIcon_UI("ico_c_gold"); }
            case RewardType.Diamond: { return SpriteManager.GetIcon_UI("ico_c_diamond"); }
            case RewardType.Rs1: { return SpriteManager.GetIcon_UI("ico_c_soul1"); }
            case RewardType.Rs2: { return SpriteManager.GetIcon_UI("ico_c_soul2"); }
            case RewardType.Rs3: { return SpriteManager.GetIcon_UI("ico_c_soul3"); }
            case RewardType.BmrBox_Low: { return SpriteManager.GetIcon_UI("ico_bmrbox1"); }
            case RewardType.BmrBox_Mid: { return SpriteManager.GetIcon_UI("ico_bmrbox2"); }
            case RewardType.BmrBox_High: { return SpriteManager.GetIcon_UI("ico_bmrbox3"); }
            default: { return SpriteManager.GetIcon_UI("null"); }
        }
    }
}
