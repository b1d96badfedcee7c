/*
 * Launches a set of rotating stones toward a random monster. The skill moves forward while
 * RotatePivot spins one way and each stone spins the opposite way. Cast grows the skill over 0.5
 * s, enables four colliders for 5 s, then shrinks it over 0.5 s, resets rotations and pools. isEnd
 * gates FixedUpdate so motion runs only during Cast, and each phase ends early if play stops.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_StoneOrb : Skill
{
    const string _SFX = "s_stoneorb";
    public Transform RotatePivot;
    public Transform[] Stones;
    public BoxCollider2D[] Col;

    public float MoveSpd = 0.1f;
    public float RotateSpd = 0.1f;

    float elapcedTime;
    float startTime;

    /// <summary>
    /// Starts true so a fresh instance stays still until Cast runs.
    /// </summary>
    bool isEnd = true;

    public override void Active()
    {
        if (MonsterList.Count == 0)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }

        MonsterCharacter target = MonsterList.RandomOne();
        WBUtil.LookAt2D(Tr, target.mob_BodyTransform);

        // Undoes the aim on the pivot, so the stone layout keeps its world orientation while the
        // skill heads at the target.
        RotatePivot.Rotate(-Tr.rotation.eulerAngles);

        for (int i = 0; i < 4; i++)
        {
            // The colliders take the skill's own layer and stay disabled until full size is
            // reached.
            Col[i].gameObject.layer = gameObject.layer;
            Col[i].enabled = false;
        }

        SFX.PlaySFX(_SFX);
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        isEnd = false;

        startTime = Time.time;
        elapcedTime = 0;
        while (elapcedTime < 0.5f & GameManager.IsPlaying)
        {
            Tr.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime * 2f);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        startTime = Time.time;
        elapcedTime = 0;
        Tr.localScale = Unit.Vector3_One;
        for (int i = 0; i < 4; i++)
        {
            Col[i].enabled = true;
        }
        // The damage window lasts 5 s at full size.
        while (elapcedTime < 5 && GameManager.IsPlaying)
        {
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        for (int i = 0; i < 4; i++)
        {
            Col[i].enabled = false;
        }
        startTime = Time.time;
        elapcedTime = 0;
        while (elapcedTime < 0.5f && GameManager.IsPlaying)
        {
            Tr.localScale = Vector3.Lerp(Unit.Vector3_One, Vector3.zero, elapcedTime * 2f);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        isEnd = true;
        // Clears the aim offset and the accumulated spin from the pivot and stones, so the next
        // cast starts from zero rotation.
        RotatePivot.localRotation = Quaternion.Euler(0, 0, 0);

        for (int i = 0; i < Stones.Length; i++)
        {
            Stones[i].localRotation = Quaternion.Euler(0, 0, 0);
        }
        for (int i = 0; i < 4; i++)
        {
            Col[i].enabled = false;
        }
        SkillManager.EndSkill_GotoPool(this);
    }

    private void FixedUpdate()
    {
        if (!isEnd)
        {
            Tr.Translate(Unit.Vector3_Right * MoveSpd);
            // The pivot and stones turn by opposite amounts each step, so each stone keeps its
            // facing while it circles.
            RotatePivot.Rotate(0, 0, RotateSpd);
            for (int i = 0; i < Stones.Length; i++)
            {
                Stones[i].Rotate(0, 0, -RotateSpd);
            }
        }
    }
}
