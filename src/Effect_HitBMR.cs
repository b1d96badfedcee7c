/*
 * Pooled hit particle effect whose color is set each time it is used. Init_HitEffect picks a base
 * start color from an EffectColor and turns on the color-over-lifetime gradient only for Rainbow.
 * PlayAction with a damage type plays a matching sound and overrides the start color for that hit
 * only. FixedUpdate restores the base color once the particles end, then hands the object back
 * through SaveBmrHitEffect.
 */
using UnityEngine;

public class Effect_HitBMR : PoolObject
{
    public ParticleSystem Ps;

    /// <summary>
    /// Cached module structs are views into Ps, so assigning their properties changes the particle
    /// system itself.
    /// </summary>
    private ParticleSystem.MainModule PsMm;
    private ParticleSystem.ColorOverLifetimeModule PsCoLt;

    /// <summary>
    /// Base color set by Init_HitEffect or ChangeColor and restored when the effect ends, so a
    /// per-hit color from PlayAction(DMG_Type) does not carry into the next use.
    /// </summary>
    private Color OriginColor;

    void Awake()
    {
        ComponentGet();
    }

    public override void Init_HitEffect(EffectColor _Color)
    {
        // Handles Init_HitEffect being called before Awake has cached the modules; isComponentGet
        // is inherited from PoolObject.
        if (!isComponentGet)
        {
            ComponentGet();
        }
        #region Color Init
        switch (_Color)
        {
            case EffectColor.White: OriginColor = Color.white; break;
            case EffectColor.Purple: OriginColor = EffectManager.Instance.BaseColor_Purple; break;
            case EffectColor.Physics: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.PHYSIC]; break;
            case EffectColor.Fire: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.FIRE]; break;
            case EffectColor.Water: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.WATER]; break;
            case EffectColor.Lightning: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.LIGHTNING]; break;
            case EffectColor.Earth: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.EARTH]; break;
            case EffectColor.Blood: OriginColor = Color.red; break;
            case EffectColor.Rainbow:
                OriginColor = Color.white;
                // Rainbow uses a white start color and lets the gradient supply the hues.
                PsCoLt.color = EffectManager.Instance.Color_Raibow;
                break;
        }
        PsMm.startColor = OriginColor;
        // The gradient stays on only for Rainbow, so a reused effect does not keep a previous
        // rainbow.
        PsCoLt.enabled = (_Color == EffectColor.Rainbow);
        #endregion
    }

    void ComponentGet()
    {
        PsMm = Ps.main;
        PsCoLt = Ps.colorOverLifetime;
        isComponentGet = true;
    }



    public override void PlayAction()
    {
        Ps.Play();
    }

    public override void PlayAction(DMG_Type _tempColor)
    {
        // Damage types without a case keep the current start color and still play.
        switch (_tempColor)
        {
            case DMG_Type.PHYSIC:
                SFX.PlaySFX("hit_physic");
                PsMm.startColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.PHYSIC];
                break;
            case DMG_Type.FIRE:
                SFX.PlaySFX("hit_fire");
                PsMm.startColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.FIRE];
                break;
            case DMG_Type.WATER:
                SFX.PlaySFX("hit_ice");
                PsMm.startColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.WATER];
                break;
            case DMG_Type.LIGHTNING:
                SFX.PlaySFX("hit_lightning");
                PsMm.startColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.LIGHTNING];
                break;
            case DMG_Type.EARTH:
                SFX.PlaySFX("hit_earth");
                PsMm.startColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.EARTH];
                break;
        }
        Ps.Play();
    }

    public void ChangeColor(EffectColor _NewColor)
    {
        // Unlike Init_HitEffect, Rainbow here only sets white and leaves the gradient in whatever
        // state it was.
        switch (_NewColor)
        {
            case EffectColor.White: OriginColor = Color.white; break;
            case EffectColor.Purple: OriginColor = EffectManager.Instance.BaseColor_Purple; break;
            case EffectColor.Physics: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.PHYSIC]; break;
            case EffectColor.Fire: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.FIRE]; break;
            case EffectColor.Water: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.WATER]; break;
            case EffectColor.Lightning: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.LIGHTNING]; break;
            case EffectColor.Earth: OriginColor = EffectManager.Instance.BaseColor_DMG[(int)DMG_Type.EARTH]; break;
            case EffectColor.Blood: OriginColor = Color.red; break;
            case EffectColor.Rainbow:
                OriginColor = Color.white;
                break;
        }
        PsMm.startColor = OriginColor;
    }

    #region ---> Particle End to Pooling <---
    void FixedUpdate()
    {
        if (!Ps.IsAlive())
        {
            PsMm.startColor = OriginColor;
            PoolManager.SaveBmrHitEffect(this);
        }
    }
    #endregion
}
