/*
 * Storm skill: on activation it scales itself by the slot's skill level, tints its particles by
 * damage type, then pulses its collider for single frames while the particles play, and returns
 * itself to the pool once the particles die out.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;

public class Skill_Storm : Skill
{
    private const string _SFX = "s_storm";

    public PolygonCollider2D Col;
    public ParticleSystem PS;
    ParticleSystem.MainModule PSMM;

    private static readonly Color C_Fire = new Color(1f, 0.2f, 0f, 0.75f);
    private static readonly Color C_Earth = new Color(0.5f, 0.4f, 0.2f, 0.75f);

    void Awake()
    {
        // The main module is cached once; setting startColor on it later changes PS itself.
        PSMM = PS.main;
    }

    public override void Active()
    {
        // Scale grows by 25% per level; for example, level 2 gives 1 + 0.25 * 2 = 1.5 times
        // Unit.Vector3_One.
        Tr.localScale = Unit.Vector3_One * (1 + (0.25f * BMR.Instance.Status_Skill.Levels[SkillIdx]));

        switch (BMR.Instance.Status_Skill.Skills[SkillIdx].DmgType)
        {
            // Damage types other than FIRE and EARTH keep whatever start colour was last set.
            case DMG_Type.FIRE:
                PSMM.startColor = C_Fire;
                break;
            case DMG_Type.EARTH:
                PSMM.startColor = C_Earth;
                break;
        }

        Col.enabled = true;
        SFX.PlaySFX(_SFX);
        PS.Play();
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        // Six hits, each one frame of collider followed by a 0.5 s gap, so about 3 s in all;
        // leaving early when play stops still reaches the stop and the pool return below.
        for (int i = 0; i < 6; i++)
        {
            if (GameManager.IsPlaying == false)
            {
                PS.Stop();
                break;
            }

            Col.enabled = true;
            yield return Timing.WaitForOneFrame;
            Col.enabled = false;
            yield return Timing.WaitForSeconds(0.5f);
        }

        PS.Stop();

        while (PS.IsAlive())
        {
            yield return Timing.WaitForSeconds(0.1f);
        }

        SkillManager.EndSkill_GotoPool(this);
    }
}
