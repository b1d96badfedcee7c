/*
 * Raises five pillars in a line aimed at a random monster, one every 0.2 s. Each pillar's Raise
 * coroutine scales it up over 0.3 s, holds for 0.3 s, scales it down over 0.3 s and hides it. Cast
 * only starts the pillars; pooling happens in Raise for the last pillar or in Cast when play
 * stops.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Eruption : Skill
{
    const string _SFX = "s_eruption";
    public Transform[] Objs;
    const float raiseTime = 0.3f;

    public override void Active()
    {
        if (MonsterList.Count == 0)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        // Only the root is turned toward the monster; below, each object's local angles are set to
        // the negation of the root's, offsetting this turn.
        WBUtil.LookAt2D(Tr, MonsterList.RandomOne().mob_BodyTransform.position);
        for (int a = 0; a < 5; a++)
        {
            Objs[a].gameObject.layer = base.gameObject.layer;
            Objs[a].localScale = Vector3.zero;
            Objs[a].localEulerAngles = Tr.localEulerAngles * -1f;
        }
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        for (int i = 0; i < 5; i++)
        {
            if (!GameManager.IsPlaying)
            {
                SkillManager.EndSkill_GotoPool(this);
                break;
            }
            Objs[i].gameObject.SetActive(true);
            Timing.RunCoroutine(Raise(i));
            yield return Timing.WaitForSeconds(0.2f);
        }
    }

    IEnumerator<float> Raise(int idx)
    {
        SFX.PlaySFX(_SFX);
        float startTime = Time.time;
        float elapcedTime = 0f;
        while (elapcedTime < raiseTime)
        {
            // When play stops, the rise jumps straight to full size, then the hold and shrink
            // still run, since they have no play check.
            if (!GameManager.IsPlaying)
                break;
            // Scale uses the elapsed time from the previous step, so the first step is zero scale;
            // the exact full size is set after the loop.
            Objs[idx].localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime / raiseTime);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        Objs[idx].localScale = Unit.Vector3_One;
        yield return Timing.WaitForSeconds(raiseTime);
        startTime = Time.time;
        elapcedTime = 0f;
        while (elapcedTime < raiseTime)
        {
            Objs[idx].localScale = Vector3.Lerp(Unit.Vector3_One, Vector3.zero, elapcedTime / raiseTime);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        Objs[idx].localScale = Vector3.zero;
        Objs[idx].gameObject.SetActive(false);
        // The last pillar returns the skill to the pool. If play stops before pillar 4 starts,
        // Cast returns it.
        if (idx == 4)
            SkillManager.EndSkill_GotoPool(this);
    }
}
