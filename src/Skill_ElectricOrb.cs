/*
 * Spawns an orb that grows in over half a second and then runs 16 quarter-second ticks. On each
 * tick it keeps up to three or four lightning links to nearby monsters and damages each linked
 * monster. Afterwards it shrinks out and is pooled. Each tick first drops targets that died or
 * moved beyond MaxDistance, then fills empty slots with monsters in range that no other slot
 * holds. Target and LR share indexes, and TargetSet sets both for a slot.
 */
using MEC;
using UnityEngine;
using System.Collections.Generic;

public class Skill_ElectricOrb : Skill
{
    const string _SFX = "s_eletric";
    static float MaxDistance = 30;

    public int ActiveLevel;
    public LightningRenderer[] LR;
    public MonsterCharacter[] Target = new MonsterCharacter[4];

    public override void Active()
    {
        // A skill level above 2 unlocks a fourth link; otherwise three slots are used.
        ActiveLevel = ((int)BMR.Instance.Status_Skill.Levels[SkillIdx] > 2) ? 4 : 3;
        // All four slots are cleared regardless of ActiveLevel, so a reused orb starts with no
        // links from its last cast.
        for (int a = 0; a < 4; a++)
        {
            LR[a].SetTarget(null);
            Target[a] = null;
        }
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        float sizeTime = 0;
        while (sizeTime < 0.5f)
        {
            // Scale grows in 0.02 s steps with t = sizeTime * 2, reaching 1 at 0.5 s after 25
            // steps.
            Tr.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, sizeTime * 2f);
            sizeTime += 0.02f;
            yield return Timing.WaitForSeconds(0.02f);
        }
        SFX.PlaySFX(_SFX);
        Tr.localScale = Unit.Vector3_One;
        for (int skillTime = 0; skillTime < 16; skillTime++)
        {
            if (!GameManager.IsPlaying)
                break;
            TargetStateCheck();
            for (int a = 0; a < ActiveLevel; a++)
                if (Target[a] == null)
                    TargetSet(a);
            for (int a = 0; a < ActiveLevel; a++)
            {
                if (Target[a] == null)
                    continue;
                Target[a].DamagedByBMRSkill(SkillIdx);
            }
            yield return Timing.WaitForSeconds(0.25f);
        }
        for (int a = 0; a < ActiveLevel; a++)
            Target[a] = null;
        sizeTime = 0f;
        while (sizeTime < 0.5f)
        {
            Tr.localScale = Vector3.Lerp(Unit.Vector3_One, Vector3.zero, sizeTime * 2f);
            // The shrink uses real frame time rather than fixed steps, so it lasts about half a
            // second at any frame rate.
            sizeTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }
        Tr.localScale = Vector2.zero;
        SkillManager.EndSkill_GotoPool(this);
    }

    void TargetSet(int idx)
    {
        // Searches a 26-unit radius with layer mask 4096; the MaxDistance of 30 lets an existing
        // link persist a little beyond the search range.
        Collider2D[] _targets = Physics2D.OverlapCircleAll(Tr.position, 26f, 4096);
        LR[idx].SetTarget(null);
        if (_targets.Length == 0)
        {
            Target[idx] = null;
            return;
        }
        else
        {
            // The first collider not held by another active slot is taken; if every hit is already
            // held, the slot stays empty, since TargetSet only runs on empty slots.
            for (int a = 0; a < _targets.Length; a++)
            {
                bool isSame = false;
                for (int b = 0; b < ActiveLevel; b++)
                {
                    if (b == idx)
                        continue;
                    if (Target[b] == null)
                        continue;
                    if (!Target[b].Equals(_targets[a].GetComponent<MonsterCharacter>()))
                        continue;
                    isSame = true;
                }
                if (isSame == false)
                {
                    Target[idx] = _targets[a].GetComponent<MonsterCharacter>();
                    // A collider without a MonsterCharacter leaves the slot null and still ends
                    // the search.
                    if (Target[idx] != null)
                        LR[idx].SetTarget(Target[idx].mob_BodyTransform);
                    break;
                }
            }
        }
    }

    void TargetStateCheck()
    {
        // A cleared slot is refilled on the same tick, because the caller runs TargetSet right
        // after this check.
        for (int a = 0; a < ActiveLevel; a++)
        {
            if (Target[a] == null)
                continue;
            if (Target[a].isDie)
            {
                Target[a] = null;
                continue;
            }
            else if (WBUtil.GetDistance(Tr, Target[a].mob_BodyTransform) > MaxDistance)
                Target[a] = null;
        }
    }
}
