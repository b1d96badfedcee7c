/*
 * Centres a holy cross on the map and pulses its box collider on for 0.1 s four times. It then
 * waits for the particles and child systems to finish before pooling. The static isCasting flag
 * pools any overlapping cast at once and is cleared only after the particles end.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Holycross : Skill
{
    const string _SFX = "s_holycross";
    static bool isCasting = false;
    public BoxCollider2D Col;
    public ParticleSystem PS;
    
    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        isCasting = true;
        Tr.position = ObjTr.MapCenterPoint;
        Col.enabled = false;
        SFX.PlaySFX(_SFX);
        PS.Play();
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        // Together with the first 0.65 s wait, the first pulse comes 0.75 s after activation, and
        // each later pulse comes 0.75 s after the previous one.
        yield return Timing.WaitForSeconds(0.1f);
        for (int i = 0; i < 4; i++)
        {
            yield return Timing.WaitForSeconds(0.65f);
            Col.enabled = true;
            yield return Timing.WaitForSeconds(0.1f);
            Col.enabled = false;
        }
        while (PS.IsAlive(true))
            yield return Timing.WaitForSeconds(0.1f);
        isCasting = false;
        SkillManager.EndSkill_GotoPool(this);

    }
}
