/*
 * Sweeps an ice ray from a random starting angle. After a 0.5 s wind-up the collider turns on and
 * the ray rotates 3 degrees every 0.02 s for 121 steps, 363 degrees in all. The particles then
 * fade and the object is pooled.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_IceRay : Skill
{
    const string SFX = "s_iceray";

    public ParticleSystem PS;
    public BoxCollider2D Col;
    public Transform RayTr;
    
    public override void Active()
    {
        PS.Play();
        RayTr.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        Col.gameObject.layer = 9 + SkillIdx;
        Col.enabled = false;
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        yield return Timing.WaitForSeconds(0.5f);
        Col.enabled = true;
        // global:: is needed because the constant named SFX hides the SFX class.
        global::SFX.PlaySFX(SFX);

        for (int a = 0; a <= 120; a++)
        {
            RayTr.Rotate(0, 0, 3f);
            yield return Timing.WaitForSeconds(0.02f);
        }
        PS.Stop();
        Col.enabled = false;
        while (PS.IsAlive())
            yield return Timing.WaitForSeconds(0.1f);
        SkillManager.EndSkill_GotoPool(this);
    }

}
