/*
 * Emits a stream of pooled orb bullets from its own position over three seconds. Active uses the
 * skill's CID to choose the bullet count and whether the emitter drifts; for CID 2025 it also aims
 * at a random monster, or at a random angle when none exist. Cast spawns one bullet per interval
 * and pools the skill when done. FixedUpdate moves the emitter forward while Move is set and
 * bullets remain to be made.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_Orb : Skill
{
    /// <summary>
    /// Target bullet count and the number spawned so far; CreateCnt_Now &lt; CreateCnt_Max is the
    /// movement condition in FixedUpdate.
    /// </summary>
    int CreateCnt_Max;
    int CreateCnt_Now;
    bool Move;

    float interval;

    const float moveSpd = 0.3f;
    const string bulletName = "bullet_orb";


    public override void Active()
    {
        CreateCnt_Now = 0;

        switch (BMR.Instance.Status_Skill.Skills[SkillIdx].CID)
        {
            // Orb
            case 2009:
                // The count grows with level: level 2 gives 16 + 8 = 24 bullets.
                CreateCnt_Max = 16 + ((int)BMR.Instance.Status_Skill.Levels[SkillIdx] * 4);
                Move = false;
                break;
            // spell orb
            case 2025:
                // Level 2 gives 20 + 10 = 30 bullets.
                CreateCnt_Max = 20 + ((int)BMR.Instance.Status_Skill.Levels[SkillIdx] * 5);
                Move = true;
                if (MonsterList.Count != 0)
                    WBUtil.LookAt2D(Tr, MonsterList.RandomOne().mob_BodyTransform);
                else
                    Tr.Rotate(0, 0, UnityEngine.Random.Range(0f, 360f));
                break;
            default:
                // Any other CID ends the skill at once, without starting Cast.
                SkillManager.EndSkill_GotoPool(this);
                return;
        }


        // Spreads the bullets across 3 seconds: 24 bullets give one every 0.125 s. Both handled
        // CIDs give at least 16 at non-negative levels, so this divisor is never zero.
        interval = 3f / CreateCnt_Max;
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        for (int i = 0; i < CreateCnt_Max; i++)
        {
            // Stopping play cuts the loop short, but the skill is still pooled below.
            if (!GameManager.IsPlaying) break;
            
            PoolObject _bullet = PoolManager.LoadPoolingObject("Skill/", bulletName, Tr.position);
            // The bullet layer is SkillIdx + 9, the same offset other skills use for their
            // colliders.
            _bullet.m_Object.layer = SkillIdx + 9;

            CreateCnt_Now++;

            yield return Timing.WaitForSeconds(interval);
        }
        SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> MoveOrb()
    {
        while (CreateCnt_Now < CreateCnt_Max)
        {
            if (!GameManager.IsPlaying) break;
            Tr.Translate(Unit.Vector3_Right * 0.015f * moveSpd);
            yield return Timing.WaitForSeconds(0.015f);
        }
    }

    private void FixedUpdate()
    {
        if (Move)
        {
            if (GameManager.IsPlaying)
            {
                if (CreateCnt_Now < CreateCnt_Max)
                {
                    // Moves moveSpd per physics step, not scaled by frame time.
                    Tr.Translate(Unit.Vector3_Right * moveSpd);
                }
            }
        }
    }
}
