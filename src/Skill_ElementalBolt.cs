/*
 * Fires a bolt of the skill's element at a random live monster. The bolt is held on the player for
 * 0.2 s, then released, aimed and moved straight ahead until any trigger contact or four seconds
 * pass, and is then pooled. The collider stays off until launch. OnTriggerEnter2D only sets isEnd,
 * which the move loop checks after each step.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_ElementalBolt : Skill
{
    public DMG_Type DmgType;
    public CircleCollider2D CC;
    public ParticleSystemRenderer PSR;
    public ParticleSystemRenderer PSR_BALL;

    Transform Target;
    float Spd = 25f;
    readonly string _SFX = "s_bolt";
    bool isEnd = true;
    float elapced;
    float start;
    static float total = 4f;

    int typeNum = -1;

    public override void Active()
    {
        // Set-up
        isEnd = false;
        CC.enabled = false;

        // With no monsters, nothing is aimed and the bolt is pooled at once.
        if (MonsterList.Count != 0)
        {
            Tr.SetParent(BMR.Instance.bmr_Tr, true);
            DmgType = BMR.Instance.Status_Skill.Skills[SkillIdx].DmgType;
            typeNum = (byte)DmgType - 1;
            PSR.material = EffectManager.Instance.BasicMaterials[typeNum];
            PSR_BALL.material = EffectManager.Instance.BasicMaterials[typeNum];
            Target = MonsterList.LiveMonsterList[Random.Range(0, MonsterList.Count)].mob_BodyTransform;
            Timing.RunCoroutine(Cast());
        }
        else
            SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> Cast()
    {
        SFX.PlaySFX(_SFX);
        yield return Timing.WaitForSeconds(0.2f);
        CC.enabled = true;
        // Unparenting keeps the world position, so the bolt starts from where the player was and
        // no longer follows the player.
        Tr.SetParent(null, true);
        WBUtil.LookAt2D(Tr, Target);
        elapced = 0f;
        start = Time.time;
        while (elapced < total)
        {
            // 25 units/s times 0.015 s moves 0.375 units per step, roughly 100 units over the
            // 4-second limit.
            Tr.Translate(Unit.Vector3_Right * Spd * 0.015f, Space.Self);
            elapced = Time.time - start;
            yield return Timing.WaitForSeconds(0.015f);
            if (isEnd)
                break;
        }
        SkillManager.EndSkill_GotoPool(this);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        isEnd = true;
    }
}
