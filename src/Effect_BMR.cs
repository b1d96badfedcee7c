/*
 * Centers a BMR effect on its parent, copies the BMR's scale, and for Dash or Both types sets the
 * trail width to six times the BMR's x scale.
 */
using UnityEngine;

public class Effect_BMR : MonoBehaviour
{
    public Transform Tr;
    public BMR_ActiveEffectType Type;

    public TrailRenderer TrailRenderer;
    public ParticleSystem ParticleSystem;

    public void InitEffect()
    {
        Tr.localPosition = Vector3.zero;
        Tr.localScale = BMR.Instance.bmr_Tr.localScale;
        
        if(Type == BMR_ActiveEffectType.Both || Type == BMR_ActiveEffectType.Dash)
        {
            TrailRenderer.widthMultiplier = 6 * BMR.Instance.bmr_Tr.localScale.x;
        }
    }
}
