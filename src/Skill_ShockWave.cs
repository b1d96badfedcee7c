/*
 * A camera-shaking shockwave that grows from zero to full scale over sizeTime with its collider
 * on. It then turns the collider off and flattens ShockWaveTr toward WaveZero over another
 * sizeTime before pooling.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_ShockWave : Skill
{
    const string _SFX = "s_shockwave";
    public CircleCollider2D Col;
    public Transform ShockWaveTr;

    /// <summary>
    /// Scale target with y at 0, so the second phase squashes the wave vertically while x and z
    /// stay 1.
    /// </summary>
    static Vector3 WaveZero = new Vector3(1, 0, 1f);

    float elapcedTime;
    float startTime;
    const float sizeTime = 0.3f;

    public override void Active()
    {
        ShockWaveTr.localScale = Unit.Vector3_One;
        Tr.localScale = Vector3.zero;

        SFX.PlaySFX(_SFX);
        MainCam.Instance.Shake();

        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        Col.enabled = true;
        elapcedTime = 0;
        startTime = Time.time;
        while (elapcedTime < sizeTime)
        {
            Tr.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime / sizeTime);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        Tr.localScale = Unit.Vector3_One;
        startTime = Time.time;
        elapcedTime = 0;
        // The collider is off for the whole flatten phase.
        Col.enabled = false;
        while (elapcedTime < sizeTime)
        {
            ShockWaveTr.localScale = Vector3.Lerp(Unit.Vector3_One, WaveZero, elapcedTime / sizeTime);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        SkillManager.EndSkill_GotoPool(this);
    }
}
