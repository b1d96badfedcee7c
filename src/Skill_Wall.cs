/*
 * Wall skill: placed at a random rotation within ±90°, its wall grows from zero to full scale over
 * 0.5 s, pulses its box collider 0.2 s on and 0.2 s off until TotalCastingTime has passed, shrinks
 * back over 0.25 s, and returns itself to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;

public class Skill_Wall : Skill
{
    private const string _SFX = "s_wall";

    public BoxCollider2D Col;
    public Transform WallTr;
    private float elapcedTime, startTime;

    public override void Active()
    {
        Tr.rotation = Quaternion.Euler(0, 0, Random.Range(-90f, 90f));
        // The collider takes the skill object's layer.
        Col.gameObject.layer = gameObject.layer;
        // The collider stays off while the wall grows.
        Col.enabled = false;
        WallTr.localScale = Vector3.zero;

        SFX.PlaySFX(_SFX);
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        elapcedTime = 0;
        startTime = Time.time;
        while (elapcedTime < 0.5f)
        {
            WallTr.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime * 2f);
            yield return Timing.WaitForSeconds(0.015f);
            elapcedTime = Time.time - startTime;
        }
        WallTr.localScale = Unit.Vector3_One;
        
        elapcedTime = 0;
        startTime = Time.time;
        // Elapsed time is checked only after each full 0.4 s on/off pair, so a TotalCastingTime of
        // 1.0 gives three pairs lasting 1.2 s.
        while (elapcedTime < TotalCastingTime)
        {
            // Stopping early here still runs the shrink and the pool return; the grow and shrink
            // loops don't check IsPlaying.
            if (GameManager.IsPlaying == false)
                break;
            
            Col.enabled = true;
            yield return Timing.WaitForSeconds(0.2f);
            Col.enabled = false;
            yield return Timing.WaitForSeconds(0.2f);
            elapcedTime = Time.time - startTime;
        }
        
        elapcedTime = 0;
        startTime = Time.time;
        while (elapcedTime < 0.25f)
        {
            // elapcedTime * 4 maps 0.25 s onto 0 to 1; no snap to zero follows the loop.
            WallTr.localScale = Vector3.Lerp(Unit.Vector3_One, Vector3.zero, elapcedTime * 4f);
            yield return Timing.WaitForSeconds(0.015f);
            elapcedTime = Time.time - startTime;
        }
        SkillManager.EndSkill_GotoPool(this);
    }
}
