/*
 * Pooled damage-text object that passes DMG_Show straight to its child DMG_Text.
 */
using UnityEngine;

public class DmgTxt : PoolObject
{
    public DMG_Text m_DmgTxt;

    public override void DMG_Show(bool _isMiss, DMG_Type _type, float _value, bool _isCritical = false)
    {
        m_DmgTxt.DMG_Show(_isMiss, _type, _value, _isCritical);
    }
}
