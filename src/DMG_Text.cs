/*
 * Shows a floating damage number on a pooled UI Text. DMG_Show resets the scale and timer, sets
 * the text and tint, then starts ShowAnimation on MEC Timing. ShowAnimation raises the label,
 * holds it, fades it, and hands the pool object back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DMG_Text : Text
{
    private Transform tr;

    /// <summary>
    /// The pool handle found in a parent; it is returned to PoolManager when the animation ends.
    /// </summary>
    private PoolObject obj;

    private static readonly Vector3 start_Y = new Vector3(0, 50, 0);
    private static readonly Vector3 end_Y = new Vector3(0, 150, 0);
    private static readonly Vector3 criScale = Unit.Vector3_One * 1.5f;

    private const string MISS = "MISS";
    private const float anim_EndTime = 0.5f;
    private const float anim_StopTime = 0.5f;
    /// <summary>
    /// Advances by a fixed 0.02 per wait rather than by measured time. It is reset to 0 between the
    /// rise phase and the fade phase.
    /// </summary>
    private float anim_ElapcedTime = 0;

    private bool isCri = false;

    private Color Color_Origin;
    private Color Color_End;

    protected override void Awake() {
        tr = GetComponent<Transform>();
        obj = GetComponentInParent<PoolObject>();
    }

    public void DMG_Show(bool isMiss, DMG_Type _type, float _value, bool isCritical = false) {
        tr.localScale = Unit.Vector3_One;
        anim_ElapcedTime = 0;
        isCri = isCritical;

        if(!isMiss) {
            text = DefString.ToDamageString(_value);
        } else {
            text = MISS;
        }

        // Color_Origin is captured after the type tint, so the fade starts from the tinted color
        // and only alpha drops to 0.
        color = WBUtil.ChangeColor(color, _type);
        Color_Origin = color;
        Color_End = new Color(color.r, color.g, color.b, 0);

        MEC.Timing.Instance.RunCoroutineOnInstance(ShowAnimation());
    }

    IEnumerator<float> ShowAnimation() {
        while(anim_ElapcedTime < anim_EndTime) {
            // Interpolation follows the counter, so the last step lands just short of end_Y and
            // criScale.
            tr.localPosition = Vector3.Lerp(start_Y, end_Y, anim_ElapcedTime / anim_EndTime);

            if(isCri) {
                tr.localScale = Vector3.Lerp(Unit.Vector3_One, criScale, anim_ElapcedTime / anim_EndTime);
            }
            yield return MEC.Timing.WaitForSeconds(0.02f);
            anim_ElapcedTime += 0.02f;
        }

        // Resetting lets the fade reuse the counter; the extra 0.5 s wait holds the number at its
        // top before fading.
        anim_ElapcedTime = 0;
        yield return MEC.Timing.WaitForSeconds(anim_StopTime);

        while(anim_ElapcedTime < anim_StopTime) {
            color = Color.Lerp(Color_Origin, Color_End, anim_ElapcedTime / anim_StopTime);

            yield return MEC.Timing.WaitForSeconds(0.02f);
            anim_ElapcedTime += 0.02f;
        }

        tr.localPosition = start_Y;
        PoolManager.SavePoolingObject(RootType.ROOT_UI, obj);
    }
}
