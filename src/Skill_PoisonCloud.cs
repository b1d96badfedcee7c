/*
 * A drifting cloud that grows, pulses its collider once per second for TotalCastingTime, then
 * shrinks and returns to the pool. A static TotalCount shared by all instances caps how many run
 * at once: Active increments it and Cast decrements it at the end. isEnd gates the drift in
 * FixedUpdate, so the cloud moves only while at full size.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_PoisonCloud : Skill
{
    const string _SFX = "s_poisoncloud";

    static int TotalCount = 0;

    public CapsuleCollider2D Col;

    float elapcedTime;
    float startTime;

    Vector2 moveDir;

    bool isEnd;

    public override void Active()
    {
        // Refuses to start when more than five are live. Counts 0 to 5 pass, so up to six can run
        // together.
        if (TotalCount > 5)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }

        SFX.PlaySFX(_SFX);

        isEnd = true;
        TotalCount++;
        // A point inside the unit circle, so both heading and drift speed vary; a zero vector
        // gives no drift.
        moveDir = UnityEngine.Random.insideUnitCircle;
        Col.enabled = false;
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        startTime = Time.time;
        elapcedTime = 0f;
        while (elapcedTime < 0.5f)
        {
            // The factor of 2 maps the 0.5 s window onto 0 to 1.
            Tr.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime * 2f);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        Tr.localScale = Unit.Vector3_One;
        isEnd = false;

        startTime = Time.time;
        elapcedTime = 0f;
        while (elapcedTime < TotalCastingTime)
        {
            if (!GameManager.IsPlaying) break;

            // The collider is on for 0.1 s of every second, so overlaps register in short pulses.
            Col.enabled = true;
            yield return Timing.WaitForSeconds(0.1f);
            Col.enabled = false;

            elapcedTime = Time.time - startTime;
            if (elapcedTime > TotalCastingTime)
                break;

            yield return Timing.WaitForSeconds(0.9f);
        }

        startTime = Time.time;
        elapcedTime = 0f;
        isEnd = true;
        while (elapcedTime < 0.5f)
        {
            Tr.localScale = Vector3.Lerp(Unit.Vector3_One, Vector3.zero, elapcedTime * 2f);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        Tr.localScale = Vector3.zero;

        // Frees a slot under the cap before pooling.
        TotalCount--;

        SkillManager.EndSkill_GotoPool(this);
    }

    private void FixedUpdate()
    {
        // Moves moveDir * 0.045 per physics step.
        if (!isEnd)
            Tr.Translate(moveDir * 0.015f * 3f);
    }
}
