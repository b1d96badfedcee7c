/*
 * Erupts five times at randomly chosen monsters. Each eruption moves to a target, plays particles,
 * enables the box collider for the second half-second and waits for the particles to finish before
 * the next one. When no monster is found, that turn is spent waiting half a second, so it still
 * counts toward the five.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Geyser : Skill
{
    const string _SFX = "s_geyser";
    public ParticleSystem PS_Root;
    public BoxCollider2D Col;

    MonsterCharacter Target;
    int HitCount_Max;
    int HitCount_Now;

    public override void Active()
    {
        HitCount_Max = 5;
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        for (int i = 0; i < HitCount_Max; i++)
        {
            if (!GameManager.IsPlaying)
                break;
            Target = MonsterList.RandomOne();
            if (Target != null)
            {
                Tr.position = Target.mob_BodyTransform.position;
                PS_Root.Play();
                SFX.PlaySFX(_SFX);
                yield return Timing.WaitForSeconds(0.5f);
                Col.enabled = true;
                yield return Timing.WaitForSeconds(0.5f);
                Col.enabled = false;
                // IsAlive(true) includes child systems, so the next eruption waits for all of them
                // to end.
                while (PS_Root.IsAlive(true))
                    yield return Timing.WaitForSeconds(0.1f);
            }
            else
                yield return Timing.WaitForSeconds(0.5f);
        }
        SkillManager.EndSkill_GotoPool(this);
    }
}
