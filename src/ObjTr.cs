/*
 * Holds the scene's shared transforms behind a single instance that Awake registers and OnDestroy
 * clears. Other code reads pool roots and field points through Instance, which is null before
 * Awake or after destruction.
 */
using UnityEngine;

public class ObjTr : MonoBehaviour
{
    #region Instance

    private static ObjTr instance;

    public static ObjTr Instance
    {
        get
        {
            if (instance == null) return null;
            return instance;
        }
    }

    /// <summary>
    /// 필드중심 좌표를 반환합니다.
    /// </summary>
    public static Vector3 MapCenterPoint { get { return instance.tr_FieldCells.position; } }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    #endregion Instance

    #region ObjectPool_Root

    [Header("ObjectPool Root")]
    public Transform root_Pool_InGame;
    public Transform root_Pool_UI;
    public Transform root_DMGTexts;

    #endregion ObjectPool_Root

    #region GameObjects

    [Header("InGameObjects")]
    public Transform tr_StartZone;

    public Transform tr_AimDir;
    public Transform tr_AimPos;
    public Transform tr_PosChecker;
    /// <summary>
    /// MapCenterPoint reads this transform's world position through the static instance, so it
    /// needs a live ObjTr.
    /// </summary>
    public Transform tr_FieldCells;
    public Transform tr_CenterPoint;

    #endregion GameObjects
}
