/*
 * A map-wide star shower. After a 0.4 s delay it moves each damage area to a random spot, plays
 * its hit effect, and damages monsters within a 5-unit circle, repeating for maxTime seconds.
 * InitSkill prepares physical, fire and lightning DamageData with equal amounts, and each monster
 * hit gets one at random. A static isCasting flag lets one cast run at a time and clears 0.6 s
 * before pooling.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_StarFall : Skill
{
    const string SFX_FIRE = "s_starfall_fire";
    const string SFX_HIT = "s_starfall_hit";
    static bool isCasting = false;

    public ParticleSystem PS;

    public Transform[] DmgAreaTr;
    public ParticleSystem[] PS_Hits;

    DamageData[] DMGs = new DamageData[3] { new DamageData(true), new DamageData(true), new DamageData(true) };

    float maxTime = 4;

    float elapcedTime;
    float startTime;

    public override void InitSkill(int _SkillIdx)
    {
        for (int i = 0; i < 3; i++)
        {
            DMGs[i].ResetData();
        }

        // All three types get the same amount: total equipped damage times the skill's Value.
        float damage = BMR.Instance.Status_Equiped.GetAllTotalDamageValue() * BMR.Instance.Status_Skill.Skills[_SkillIdx].Value;
        DMGs[0].AddDamageData(DMG_Type.PHYSIC, damage);
        DMGs[1].AddDamageData(DMG_Type.FIRE, damage);
        DMGs[2].AddDamageData(DMG_Type.LIGHTNING, damage);
    }

    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }

        Tr.position = ObjTr.MapCenterPoint;
        isCasting = true;
        SFX.PlaySFX(SFX_FIRE);
        PS.Play();
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        yield return Timing.WaitForSeconds(0.4f);
        startTime = Time.time;
        elapcedTime = 0;

        while (elapcedTime < maxTime)
        {
            // Each area costs one frame, so with N areas a round takes N frames plus 0.2 s.
            for (int i = 0; i < DmgAreaTr.Length; i++)
            {
                float rand_X = UnityEngine.Random.Range(-25f, 25f);
                float rand_Y = UnityEngine.Random.Range(-25f, 25f);

                // A local offset within ±25 units of the map center, where Active placed the
                // skill.
                DmgAreaTr[i].localPosition = new Vector3(rand_X, rand_Y, 0);
                PS_Hits[i].Play();
                Collider2D[] mobs;
                mobs = Physics2D.OverlapCircleAll(DmgAreaTr[i].position, 5f, 1 << 12);

                if (mobs.Length > 0)
                {
                    for (int a = 0; a < mobs.Length; a++)
                    {
                        // The int Range excludes 3, so it picks index 0, 1 or 2.
                        int rand = UnityEngine.Random.Range(0, 3);
                        // SendMessage calls DamagedByBMR on any component of the hit object that
                        // has it. With DontRequireReceiver, nothing happens if none has it.
                        mobs[a].SendMessage("DamagedByBMR", DMGs[rand], SendMessageOptions.DontRequireReceiver);
                    }
                }
                yield return Timing.WaitForOneFrame;
            }

            elapcedTime = Time.time - startTime;
            // No hit sound after 3.8 s, close to the 4 s end.
            if (elapcedTime < 3.8f)
                SFX.PlaySFX(SFX_HIT);

            yield return Timing.WaitForSeconds(0.2f);
        }

        // The flag clears before the 0.6 s tail, so a new cast may start while this one still
        // waits to pool.
        isCasting = false;

        yield return Timing.WaitForSeconds(0.6f);

        SkillManager.EndSkill_GotoPool(this);
    }
}
