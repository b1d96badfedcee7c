/*
 * Spawns at BMR.Instance.bmr_Tr's position and plays a sound. A coroutine then scales both its own
 * transform and Tr_Nova from minScale up to Unit.Vector2_One over totalTime seconds, waits 0.1 s,
 * and returns the skill to the pool.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_Nova : Skill
{
    const string _SFX = "s_nova";

    static readonly Vector3 minScale = new Vector3(0.05f, 0.05f, 0.05f);
    static float totalTime = 0.25f;
    //=============================================

    public CircleCollider2D Cd;
    public Transform Tr_Nova;
    //=============================================
    float elapcedTime;
    float startTime;

    public override void Active()
    {
        Tr.localScale = minScale;
        Tr.position = BMR.Instance.bmr_Tr.position;

        SFX.PlaySFX(_SFX);
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        startTime = Time.time;
        elapcedTime = 0;

        // Growing
        while (elapcedTime <= totalTime)
        {
            // The Lerp factor runs from 0 toward 1. With totalTime 0.25, the scale at 0.125 s is
            // halfway between minScale and Unit.Vector2_One.
            Tr.localScale = Vector3.Lerp(minScale, Unit.Vector2_One, elapcedTime / totalTime);
            Tr_Nova.localScale = Vector3.Lerp(minScale, Unit.Vector2_One, elapcedTime / totalTime);
            // Each pass scales using the time measured on the previous pass, which already met the
            // loop test, so the factor never exceeds 1.
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        yield return Timing.WaitForSeconds(0.1f);
        
        // Reset
        SkillManager.EndSkill_GotoPool(this);
    }
}
