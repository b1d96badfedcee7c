/*
 * Applies a damage-over-time effect to one monster. ActiveAt attaches the effect to the target's
 * body, picks the damage and sound by element, and starts Cast. After a half-second delay, Cast
 * hits the target once per second until MaxTime has elapsed, play stops or the target dies. It
 * then detaches the effect, waits for the particles to fade and returns the object to the pool.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Dot2 : Skill
{
    public ParticleSystem PS;
    public ParticleSystemRenderer PSR;

    DamageData DmgData = new DamageData(true);
    DMG_Type Type;

    MonsterCharacter Target;
    float MaxTime;
    float startTime;
    float elacedTime;

    public override void ActiveAt(MonsterCharacter _Target, DMG_Type _Type, float _Time)
    {
        // The DamageData is reused across activations, so old entries are cleared before this
        // run's single entry is added.
        DmgData.DmgInfo.Clear();
        Target = _Target;
        Tr.SetParent(Target.mob_BodyTransform);
        Tr.localPosition = Vector3.zero;
        MaxTime = _Time;
        Type = _Type;
        float damage = 0f;
        switch (Type)
        {
            case DMG_Type.FIRE:
                // Fire deals 2% of the target's max HP per tick, e.g. 100 for a 5000-HP monster.
                damage = Target.MAX_HP * 0.02f;
                SFX.PlaySFX("s_dot_burn");
                break;
            case DMG_Type.EARTH:
                damage = BMR.Instance.Status_Equiped.GetAllTotalDamageValue() * BMR.Instance.Status_Skill.Skills[SkillIdx].Value;
                SFX.PlaySFX("s_dot_poison");
                break;
            default:
                return;
        }
        DmgData.DmgInfo.Add(Type, damage);
        // Materials are indexed by element value minus one.
        PSR.material = EffectManager.Instance.BasicMaterials[(byte)Type - 1];
        PS.Play();
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        yield return Timing.WaitForSeconds(0.5f);
        elacedTime = 0;
        startTime = Time.time;
        while (elacedTime < MaxTime)
        {
            if (!GameManager.IsPlaying)
                break;
            if (Target.isDie)
                break;
            // Elapsed time is measured before each tick, so the tick that first reaches MaxTime
            // still lands; a MaxTime of 3 gives about four ticks, near 0, 1, 2 and 3 seconds.
            elacedTime = Time.time - startTime;
            Target.DamagedByBMR(DmgData);
            yield return Timing.WaitForSeconds(1f);
        }
        Tr.SetParent(null);
        PS.Stop();
        // Once detached and stopped, the object waits for the remaining particles to die, so the
        // effect fades out before going back to the pool.
        while (PS.IsAlive())
            yield return Timing.WaitForSeconds(0.1f);
        SkillManager.EndSkill_GotoPool(this);
    }

}
