/*
 * Draws an aiming line from the BMR to the mouse while show is true. ThrowDirectionOnOff snaps
 * both line ends to the BMR, toggles this object and the aim pointer, and starts Show_ThrowDir.
 * Show_ThrowDir moves the line end and pointer and scrolls the texture every 0.015 s until show
 * turns false, then hides everything again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BMR 던질 방향 및 조정 관련 UI첵
/// </summary>
public class UI_BMR_Direction : MonoBehaviour {
    private LineRenderer lr;
    public bool show;
    private Vector3 pointerPos;
    private Material material;
    private Transform pointer_dir;
    private GameObject pointer_obj;

    private void Awake() {
        lr = GetComponent<LineRenderer>();
        // lr.material yields this renderer's own material instance, so the offset scroll affects
        // only this line.
        material = lr.material;
    }

    private void Start() {
        gameObject.SetActive(false);
        pointer_dir = ObjTr.Instance.tr_AimPos;
        pointer_obj = pointer_dir.gameObject;
    }

    IEnumerator<float> Show_ThrowDir() {
        float matX = 0;
        while (show) {
            material.mainTextureOffset = new Vector2(matX, 0);
            pointerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Zeroes z so the line end and pointer lie on the z = 0 plane.
            pointerPos.z *= 0;
            lr.SetPosition(1, pointerPos);
            pointer_dir.position = pointerPos;
            matX -= Time.deltaTime * 0.5f;
            
            if (matX < -1f) {
                matX = 0;
            }
            
            yield return MEC.Timing.WaitForSeconds(0.015f);
        }
        ThrowDirectionOnOff(false);
    }

    /// <summary> BMR 방향 보이기 OnOff </summary>
    public void ThrowDirectionOnOff(bool _OnOff) {
        lr.SetPosition(0, BMR.Instance.bmr_Tr.position);
        lr.SetPosition(1, BMR.Instance.bmr_Tr.position);

        show = _OnOff;
        gameObject.SetActive(_OnOff);
        pointer_obj.SetActive(_OnOff);

        if (_OnOff) { MEC.Timing.Instance.RunCoroutineOnInstance(Show_ThrowDir()); }
    }
};
