/*
 * Launches a spear at a random live monster. After a half-second delay its collider turns on and
 * it moves one unit every 0.015 s along its facing until three seconds from activation. The
 * collider then turns off and the spear is pooled; with no monsters it is pooled at once.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_MagicSpear : Skill
{
    const string _SFX = "s_magicspear";
    static float totalTime = 3f;
    static float moveSpd = 1f;

    public BoxCollider2D BC;
    float elapcedTime;
    float startTime;

    public override void Active()
    {
        if (MonsterList.Count != 0)
        {
            BC.enabled = false;
            WBUtil.LookAt2D(Tr, MonsterList.LiveMonsterList[Random.Range(0, MonsterList.Count)].mob_BodyTransform);
            Timing.RunCoroutine(Cast());
        }
        else
            SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> Cast()
    {
        elapcedTime = 0f;
        // The clock starts before the delay, so the spear flies for only about 2.5 of the 3
        // seconds.
        startTime = Time.time;
        yield return Timing.WaitForSeconds(0.5f);
        SFX.PlaySFX(_SFX);
        BC.enabled = true;
        while (elapcedTime < totalTime)
        {
            Tr.Translate(Unit.Vector3_Right * moveSpd, Space.Self);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        BC.enabled = false;
        SkillManager.EndSkill_GotoPool(this);
    }
}
