/*
 * An expanding ring, with a second ring facing the opposite way once SkillLv exceeds 2. Active
 * resets the scale, rotation and layer of each ring in use and plays its particles. Cast enables
 * the colliders, then grows the rings from 1 to Size over MaxTime while spinning them. It then
 * disables the colliders, stops the particles, waits 0.5 s and pools. Ring[1], Col[1] and PS[1]
 * are used only when isSecondActive is set.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_Ring : Skill
{
    const string _SFX = "s_vortex";
    const float MaxTime = 2;
    const float Size = 20;

    //==============================
    public ParticleSystem[] PS;

    public PolygonCollider2D[] Col;
    public Transform[] Ring;
    //==============================

    float elapcedTime;
    float startTime;

    bool isSecondActive;

    public override void Active()
    {
        SFX.PlaySFX(_SFX);

        // Both colliders start off; Cast turns on only the ones in use.
        Col[0].enabled = false;
        Col[1].enabled = false;

        Ring[0].localScale = Unit.Vector3_One;
        Ring[0].gameObject.layer = 9 + SkillIdx;
        Ring[0].gameObject.layer = 9 + SkillIdx;
        Ring[0].rotation = Quaternion.Euler(0, 0, 0);
        PS[0].Play();

        // SkillLv 3 and higher adds the second ring; at 2 or below Ring[1] is hidden.
        isSecondActive = SkillLv > 2;
        Ring[1].gameObject.SetActive(isSecondActive);
        if (isSecondActive)
        {
            Ring[1].localScale = Unit.Vector3_One;
            Ring[1].gameObject.layer = 9 + SkillIdx;
            Ring[1].gameObject.layer = 9 + SkillIdx;
            // Set to 180 degrees so the second ring faces opposite the first.
            Ring[1].rotation = Quaternion.Euler(0, 0, 180);
            PS[1].Play();
        }

        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        elapcedTime = 0;
        startTime = Time.time;
        Col[0].enabled = true;
        if (isSecondActive)
        {
            Col[1].enabled = true;
        }

        while (elapcedTime < MaxTime)
        {
            // Grows from scale 1 to 20; at 1 s into the 2 s run the scale is 10.5.
            Ring[0].localScale = Vector3.Lerp(Unit.Vector3_One, Unit.Vector3_One * Size, (elapcedTime / MaxTime));
            // The spin is 4 degrees per step, not scaled by time.
            Ring[0].Rotate(0f, 0f, 4);
            if (isSecondActive)
            {
                Ring[1].localScale = Vector3.Lerp(Unit.Vector3_One, Unit.Vector3_One * Size, (elapcedTime / MaxTime));
                Ring[1].Rotate(0f, 0f, 4);
            }

            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        Col[0].enabled = false;
        PS[0].Stop();
        if (isSecondActive)
        {
            Col[1].enabled = false;
            PS[1].Stop();
        }

        yield return Timing.WaitForSeconds(0.5f);


        SkillManager.EndSkill_GotoPool(this);
    }
}
