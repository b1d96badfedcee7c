/*
 * Turns pointer input into boomerang actions. Awake stores the instance, and Start hands this
 * object's posChecker to BMR.Instance. Pointer_Down and Pointer_Up work as a pair, since
 * Pointer_Up acts only when the aim line that Pointer_Down switched on is showing. Every action
 * except the auto-fire toggle is refused while Lock_Ctrl is set or GameManager.IsPlaying is false.
 */
using UnityEngine;

/// <summary>
/// Scene singleton for the player's control of the boomerang: pressing on the field aims, releasing throws at the
/// aim point, and pressing while it flies calls it back.
/// </summary>
public class BMR_Ctrl : MonoBehaviour
{
    private static BMR_Ctrl instance;
    public static BMR_Ctrl Instance { get { return instance; } }

    /// <summary>
    /// This flag is static, so a toggle made through Button_AutoFire stays in effect when the
    /// controller object is destroyed and built again with its scene.
    /// </summary>
    private static bool isAutoFire = false;
    public static bool IsAutoFire { get { return isAutoFire; } }

    public UI_BMR_Direction aim_Direction;
    public UI_BMR_Checker posChecker;
    public bool Lock_Ctrl = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        BMR.Instance.posChecker = posChecker;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Pointer_Down()
    {
        if (Lock_Ctrl || GameManager.IsPlaying == false)
            return;

        // A press while the boomerang is thrown or circling calls it back, and the aim line does
        // not appear. The aim line appears only when the boomerang reports throw_Ready.
        if (BMR.Instance.moveThrow || BMR.Instance.moveCircle)
            BMR.Instance.ReturnBMR();
        else if (BMR.Instance.throw_Ready)
            aim_Direction.ThrowDirectionOnOff(true);
    }

    public void Pointer_Up()
    {
        // The aim line is hidden before the lock and playing checks. If the game stops during a
        // press, the line still goes away and nothing is thrown.
        if (aim_Direction.show == false)
            return;

        aim_Direction.ThrowDirectionOnOff(false);

        if (Lock_Ctrl || GameManager.IsPlaying == false)
            return;

        // ScreenToWorldPoint returns a point at the camera's depth. Zeroing z moves the aim point
        // onto the field's plane before it becomes the throw target and tr_AimPos.
        Vector3 aimPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        aimPoint.z = 0;
        ObjTr.Instance.tr_AimPos.position = aimPoint;
        BMR.Instance.ThrowBMR(aimPoint);
    }

    public void ThrowToCenterPoint()
    {
        if (Lock_Ctrl || GameManager.IsPlaying == false)
            return;

        BMR.Instance.ThrowBMR(ObjTr.MapCenterPoint);
    }

    public void Button_AutoFire()
    {
        isAutoFire = !isAutoFire;
    }
}
