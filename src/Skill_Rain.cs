/*
 * Full-map rain that damages every live monster seven times at 0.5 s intervals, while a tinted
 * SpriteRenderer fades in and out. A static isCasting flag lets only one cast run; extra
 * activations pool at once. Cast starts the fade-in, runs the hits and starts the fade-out. It
 * then waits for the particles to die before clearing the flag and pooling.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_Rain : Skill
{
    const string _SFX = "s_rain";
    const string _SFX_HIT = "s_rain_hit";
    static bool isCasting = false;
    //===========================================

    public ParticleSystem PS;
    public SpriteRenderer SR;
    //===========================================

    float colorTime;
    float color_startTime;

    /// <summary>
    /// Both colors share one tint and differ only in alpha (0 and 0.2), so the fades change only
    /// transparency.
    /// </summary>
    Color color_Off = new Color(1, 0.2f, 0, 0);
    Color color_On = new Color(1, 0.2f, 0, 0.2f);


    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        SR.color = color_Off;

        isCasting = true;
        // Centers the effect on the map.
        Tr.position = ObjTr.MapCenterPoint;
        Timing.RunCoroutine(Cast());
        PS.Play();
        SFX.PlaySFX(_SFX);
    }

    IEnumerator<float> Cast()
    {
        Timing.RunCoroutine(ColorBlindCtrl(true));
        for (int i = 0; i < 7; i++)
        {
            if (!GameManager.IsPlaying)
            {
                PS.Stop();
                break;
            }
            // Loops up to MonsterList.Count, indexes LiveMonsterList, and skips entries flagged
            // dead.
            for (int a = 0; a < MonsterList.Count; a++)
            {
                if (!MonsterList.LiveMonsterList[a].isDie)
                    MonsterList.LiveMonsterList[a].DamagedByBMRSkill(SkillIdx);
            }
            SFX.PlaySFX(_SFX_HIT);
            yield return Timing.WaitForSeconds(0.5f);
        }

        Timing.RunCoroutine(ColorBlindCtrl(false));
        
        // The seven hits take about 3.5 s; the flag clears only once the particles have finished.
        while (PS.IsAlive())
        {
            yield return Timing.WaitForOneFrame;
        }
        isCasting = false;

        SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> ColorBlindCtrl(bool _OnOff)
    {
        // The 0.5 s fade maps to the Lerp factor by doubling, so alpha is 0.1 at 0.25 s.
        color_startTime = Time.time;
        colorTime = 0;
        while (colorTime < 0.5f)
        {
            if (_OnOff)
                SR.color = Color.Lerp(color_Off, color_On, colorTime * 2f);
            else
                SR.color = Color.Lerp(color_On, color_Off, colorTime * 2f);

            colorTime = Time.time - color_startTime;
            yield return Timing.WaitForSeconds(0.05f);
        }
        // Snaps to the end color, since the last step can stop short of a factor of 1.
        SR.color = (_OnOff) ? color_On : color_Off;
    }
}
