/*
 * Raises a wall and pulses a circular collider on for 0.1 s every 0.75 s, once per whole second of
 * TotalCastingTime. It then shuts off the wall and particles and pools the object. The static
 * isCasting flag lets only one instance run at a time; a second activation is pooled at once.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_EarthPrison : Skill
{
    const string _SFX = "s_prison";
    static bool isCasting = false;
    public CircleCollider2D Col;
    public GameObject Wall;
    public ParticleSystem PS;
    int atkcnt;
    float elapcedTime;
    float startTime;

    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        SFX.PlaySFX(_SFX);
        isCasting = true;
        Col.enabled = false;
        PS.Play();
        // Truncation sets the pulse count: a TotalCastingTime of 4.8 gives 4 pulses.
        atkcnt = (int)TotalCastingTime;
        Timing.RunCoroutine(Cast());
    }
    
    IEnumerator<float> Cast()
    {
        yield return Timing.WaitForSeconds(0.4f);
        Wall.SetActive(true);
        for (int i = 0; i < atkcnt; i++)
        {
            if (!GameManager.IsPlaying)
                break;
            Col.enabled = true;
            yield return Timing.WaitForSeconds(0.1f);
            Col.enabled = false;
            yield return Timing.WaitForSeconds(0.65f);
        }
        Col.enabled = false;
        Wall.SetActive(false);
        PS.Stop();
        // The flag is cleared before the final delay, so a new cast can start while this one
        // finishes.
        isCasting = false;
        yield return Timing.WaitForSeconds(0.4f);
        SkillManager.EndSkill_GotoPool(this);
    }
}
