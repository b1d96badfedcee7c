/*
 * Thor skill: centred on the map, it scatters thunder transforms within ±25 units and moves them,
 * bouncing, inside that square while a dark overlay fades in. It hits every live monster eight
 * times, alternating stun and unstun. Cast drives movement and teardown, BlindCtrl the overlay
 * fade, and Damage the hits. A static flag allows one cast across all instances, and the skill
 * goes back to the pool once its last particle system dies.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;

public class Skill_Thor : Skill
{
    private const string _SFX = "s_thor";

    public SpriteRenderer SR;
    public Transform[] Thunders;
    public ParticleSystem[] PSs;

    private Color C_ON = new Color(0, 0, 0, 0.2f), C_OFF = new Color(0, 0, 0, 0f);
    private Vector2[] moveDir = new Vector2[5];
    public float Spd = 10f;
    private float moveTime = 0, moveStart = 0, maxTime = 4f,
                elapcedTime = 0, startBlind = 0;

    private static  bool isCasting = false;

    public override void Active()
    {
        // isCasting is static and shared by every instance, so a second activation during a
        // running cast goes straight back to the pool.
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        SFX.PlaySFX("s_cloud");

        // The slot's time from SkillManager replaces the 4f default and bounds the movement loop.
        maxTime = SkillManager.GetTime(SkillIdx);
        isCasting = true;
        Tr.position = ObjTr.MapCenterPoint;
        for (int i = 0; i < Thunders.Length; i++)
        {
            var rndx = Random.Range(-25f, 25f);
            var rndy = Random.Range(-25f, 25f);
            Thunders[i].localPosition = new Vector3(rndx, rndy, 0);
            // moveDir has five slots and PSs is indexed alongside Thunders, so Thunders may hold
            // at most five entries and PSs at least as many as Thunders.
            moveDir[i] = Random.insideUnitCircle;
            PSs[i].Play();
        }

        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        moveStart = Time.time;
        moveTime = 0;

        Timing.RunCoroutine(BlindCtrl(true));
        // The overlay fades in over 0.5 s, and damage begins 0.9 s after the cast starts.
        yield return Timing.WaitForSeconds(0.9f);
        Timing.RunCoroutine(Damage());
        while (moveTime < maxTime)
        {
            if (GameManager.IsPlaying == false)
                break;

            for (int i = 0; i < Thunders.Length; i++)
            {
                Thunders[i].Translate(moveDir[i] * Spd * Time.deltaTime, Space.World);
                // Leaving ±25 on an axis flips that axis of the direction; for example, at x =
                // 25.3 moving (0.6, 0.8) it becomes (-0.6, 0.8). Position is not clamped, so a
                // thunder can sit slightly outside for a step.
                if (Thunders[i].localPosition.x < -25f || Thunders[i].localPosition.x > 25f)
                    moveDir[i] = new Vector2(-moveDir[i].x, moveDir[i].y);
                if (Thunders[i].localPosition.y < -25f || Thunders[i].localPosition.y > 25f)
                    moveDir[i] = new Vector2(moveDir[i].x, -moveDir[i].y);
            }
            // Elapsed time is measured from the start time rather than summed from waits, so the
            // 0.015 s steps don't drift.
            moveTime = Time.time - moveStart;
            yield return Timing.WaitForSeconds(0.015f);
        }
        

        for (int i = 0; i < Thunders.Length; i++)
            PSs[i].Stop();

        Timing.RunCoroutine(BlindCtrl(false));

        // Only the last particle system is waited on before the cast ends.
        while (PSs[PSs.Length - 1].IsAlive())
        {
            yield return Timing.WaitForSeconds(0.1f);
        }
        // The flag is cleared only here, after the particles die.
        isCasting = false;
        SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> BlindCtrl(bool _Active)
    {
        startBlind = Time.time;
        elapcedTime = 0;
        while (elapcedTime < 0.5f)
        {
            if (GameManager.IsPlaying == false)
                break;

            if (_Active)
                SR.color = Color.Lerp(C_OFF, C_ON, elapcedTime * 2f);
            else
                SR.color = Color.Lerp(C_ON, C_OFF, elapcedTime * 2f);

            elapcedTime = Time.time - startBlind;
            yield return Timing.WaitForSeconds(0.02f);
        }
        SR.color = _Active ? C_ON : C_OFF;
    }

    IEnumerator<float> Damage()
    {
        // Four rounds of two hits 0.5 s apart make eight hits over about 4 s; the first hit of
        // each pair stuns, the second lifts the stun.
        for (int i = 0; i < 4; i++)
        {
            if (GameManager.IsPlaying == false)
                break;

            for (int j = 0; j < MonsterList.Count; j++)
            {
                MonsterList.LiveMonsterList[j].isStun = true;
                MonsterList.LiveMonsterList[j].DamagedByBMRSkill(SkillIdx);
            }
            SFX.PlaySFX(_SFX);
            yield return Timing.WaitForSeconds(0.5f);

            if (GameManager.IsPlaying == false)
                break;
            
            for (int j = 0; j < MonsterList.Count; j++)
            {
                MonsterList.LiveMonsterList[j].isStun = false;
                MonsterList.LiveMonsterList[j].DamagedByBMRSkill(SkillIdx);
            }
            SFX.PlaySFX(_SFX);
            yield return Timing.WaitForSeconds(0.5f);
        }

        // The stun is cleared after the loop, including when it was left early because play
        // stopped.
        for (int j = 0; j < MonsterList.Count; j++)
        {
            MonsterList.LiveMonsterList[j].isStun = false;
        }
    }

}
