/*
 * Base behaviour for pooled objects, holding cached transform and object references and a flag,
 * with empty virtual hooks for enabling, actions, hit effects and damage display for subclasses to
 * override.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PoolObject : MonoBehaviour {

    public Transform m_Transform;
    public GameObject m_Object;

    public bool isComponentGet;
   
    public virtual void ObjectOnEnable()
    {
    }

    public virtual void PlayAction()
    {
    }

    public virtual void PlayAction(DMG_Type _TempColor)
    {

    }
    public virtual void Init_HitEffect(EffectColor _Color)
    {

    }
    public virtual void DMG_Show(bool isMiss, DMG_Type _type, float _value ,bool isCritical = false)
    {

    }
}
