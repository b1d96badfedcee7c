/*
 * Forwards press and release on this object's collider to the BMR_Ctrl singleton's pointer
 * handlers.
 */
using UnityEngine;

public class CtrlClickZone : MonoBehaviour
{
    void Start()
    {
    }

    void OnMouseDown()
    {
        BMR_Ctrl.Instance.Pointer_Down();
    }

    void OnMouseUp()
    {
        BMR_Ctrl.Instance.Pointer_Up();
    }
}
