/*
 * Sends a sprite that chases a monster and hits it about once a second, for the skill's Times
 * value in seconds. Chasing and SearchTargetAndAttack run as parallel coroutines that share
 * target, elapcedTime and maxTime. Chasing steers the sprite and advances time; the other
 * coroutine picks targets and deals damage. Only Chasing pools the skill, when time runs out or
 * play stops.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_Pixie : Skill
{
    const string _SFX = "s_pixie";
    const float Spd = 0.4f;
    public ParticleSystem PS_Attack;

    float maxTime;
    float elapcedTime;

    MonsterCharacter target;

    public override void Active()
    {
        // Lifetime comes from the skill status. It is counted by adding 0.015 per step rather than
        // by reading the clock.
        maxTime = (float)BMR.Instance.Status_Skill.Times[SkillIdx];
        Timing.RunCoroutine(Chasing());
    }

    IEnumerator<float> Chasing()
    {
        elapcedTime = 0;

        Timing.RunCoroutine(SearchTargetAndAttack());
        while (elapcedTime < maxTime)
        {
            if (!GameManager.IsPlaying) break;

            if (target != null && !target.isDie)
            {
                WBUtil.LookAt2D(Tr, target.mob_BodyTransform);
                Tr.Translate(Unit.Vector3_Right * Spd);
            }

            // Time advances by the wait length, so a maxTime of 3 takes 200 steps.
            elapcedTime += 0.015f;
            yield return Timing.WaitForSeconds(0.015f);
        }
        // Clears the target so the next activation of this pooled object begins with none.
        target = null;

        SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> SearchTargetAndAttack()
    {
        while (elapcedTime < maxTime)
        {
            if (!GameManager.IsPlaying) break;

            if (target != null && !target.isDie)
            {
                PS_Attack.Play();
                SFX.PlaySFX(_SFX);
                // Damage is followed by a 1 s wait, so a live target is struck about once per
                // second.
                target.DamagedByBMRSkill(SkillIdx);
            }
            else
            {
                target = null;

                // Polls every 0.1s until a monster on layer 12 lies within radius 25 or the time
                // runs out.
                while (target == null && elapcedTime < maxTime)
                {
                    if (!GameManager.IsPlaying) break;

                    Collider2D[] targets;
                    // Takes the first collider within 25 units on layer 12; the array's order
                    // decides which monster is chased.
                    targets = Physics2D.OverlapCircleAll(Tr.position, 25, 1 << 12);
                    if (targets.Length == 0)
                        targets = null;
                    else
                        target = targets[0].GetComponent<MonsterCharacter>();

                    yield return Timing.WaitForSeconds(0.1f);
                }
            }

            // After a search ends with a target, this 1 s wait also runs before the first strike.
            // When play has stopped, the loop skips the wait.
            if (GameManager.IsPlaying)
                yield return Timing.WaitForSeconds(1);
        }
    }
}
