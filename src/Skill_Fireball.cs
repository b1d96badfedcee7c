/*
 * Homes a fireball on a random live monster in FixedUpdate, moving one unit per physics step along
 * its facing. Within 0.75 units it explodes, damaging every collider in a 6-unit circle, and once
 * the explosion particles have died it pools itself. isHit and isEnd order its states: flying,
 * exploding, finished.
 */
using MEC;
using UnityEngine;

public class Skill_Fireball : Skill
{
    const float spd = 1f;

    public MonsterCharacter Target;
    public ParticleSystem PS;

    bool isEnd = false;
    bool isHit = false;

    public override void Active()
    {
        if (MonsterList.Count != 0)
            Target = MonsterList.LiveMonsterList[Random.Range(0, MonsterList.Count)];
        else
        {
            isEnd = true;
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        SFX.PlaySFX("s_cast_fire");
        // Clearing isEnd here is what starts the flight in FixedUpdate.
        isEnd = false;
    }

    private void FixedUpdate()
    {
        if (!isHit && !isEnd)
        {
            WBUtil.LookAt2D(Tr, Target.mob_BodyTransform);
            Tr.Translate(Unit.Vector3_Right * spd, Space.Self);
            if (!isHit && Vector3.Distance(Tr.position, Target.mob_BodyTransform.position) < 0.75f)
            {
                isHit = true;
                PS.Play();
                SFX.PlaySFX("s_explosion_0");
                Collider2D[] _targets;
                _targets = Physics2D.OverlapCircleAll(Tr.position, 6f, 4096);
                // SendMessage with DontRequireReceiver skips colliders that lack the method
                // without raising an error.
                for (int a = 0; a < _targets.Length; a++)
                    _targets[a].SendMessage("DamagedByBMRSkill", SkillIdx, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (!isEnd && !PS.IsAlive())
        {
            isEnd = true;
            // isHit is reset here so the pooled object flies again on its next activation.
            isHit = false;
            SkillManager.EndSkill_GotoPool(this);
        }
    }
}
