/*
 * Tints the map green and plays five branch animations at random spots, 1.5 s apart, damaging
 * every live monster on each one. It then fades the tint out and casts a poison damage-over-time
 * skill on each live monster. BlindCtrl fades the overlay in or out over half a second. The
 * fade-out run also plays the closing animation, clears the static isCasting flag and pools the
 * skill. The two BlindCtrl runs share the startTime and elapcedTime fields.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_NatureForce : Skill
{
    const string _SFX = "s_nature";
    static bool isCasting = false;
    const string PREFAB_POISON = "skill_dot2";

    const string ANIM_ON = "on";
    const string ANIM_OFF = "off";
    const int animRepeatCnt = 5;

    public SpriteRenderer SR;
    public Transform Branches_Tr;
    public Animator Branches_Anim;
    float elapcedTime;
    float startTime;

    Color C_ON = new Color(0, 1, 0, 0.2f);
    Color C_OFF = new Color(0, 1, 0, 0f);

    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        Tr.position = ObjTr.MapCenterPoint;
        isCasting = true;
        SR.color = C_OFF;
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        SFX.PlaySFX(_SFX);
        Timing.RunCoroutine(BlindCtrl(true));
        for (int i = 0; i < animRepeatCnt; i++)
        {
            if (!GameManager.IsPlaying)
                break;
            // Each burst picks a scale from 0.5 to 1.5 and a spot up to 25 units from the centre
            // on each axis.
            float size = Random.Range(0.5f, 1.5f);
            float x = Random.Range(-25f, 25f);
            float y = Random.Range(-25f, 25f);
            Branches_Tr.localPosition = new Vector3(x, y, 0);
            Branches_Tr.localScale = Unit.Vector3_One * size;
            // Resetting first clears any trigger still pending, so only one is queued.
            Branches_Anim.ResetTrigger(ANIM_ON);
            Branches_Anim.SetTrigger(ANIM_ON);
            for (int a = 0; a < MonsterList.Count; a++)
                MonsterList.LiveMonsterList[a].DamagedByBMRSkill(SkillIdx);
            yield return Timing.WaitForSeconds(1.5f);
        }
        Timing.RunCoroutine(BlindCtrl(false));
        for (int a = 0; a < MonsterList.Count; a++)
        {
            // Each dot is taken by prefab name with this skill's index, given an extra hit, and
            // started as earth damage for the skill's duration. Skill_Dot2 sizes earth ticks from
            // the player's total damage times this skill's value.
            Skill dot = SkillManager.Instance.SkillCastOn(PREFAB_POISON, SkillIdx, false);
            MonsterCharacter target = MonsterList.LiveMonsterList[a];
            target.DamagedByBMRSkill(SkillIdx);
            dot.ActiveAt(target, DMG_Type.EARTH, SkillManager.GetTime(SkillIdx));
        }
    }
    IEnumerator<float> BlindCtrl(bool _Active)
    {
        startTime = Time.time;
        elapcedTime = 0;
        while (elapcedTime < 0.5f)
        {
            if (!GameManager.IsPlaying)
                break;
            if (_Active)
                SR.color = Color.Lerp(C_OFF, C_ON, elapcedTime * 2);
            else
                SR.color = Color.Lerp(C_ON, C_OFF, elapcedTime * 2);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.01f);
        }
        // The final colour is set exactly, because the loop stops on the last step's time; at t
        // 0.98, for example, the tint is not quite full.
        SR.color = _Active ? C_ON : C_OFF;
        if (_Active == false)
        {
            Branches_Anim.ResetTrigger(ANIM_OFF);
            Branches_Anim.SetTrigger(ANIM_OFF);
            yield return Timing.WaitForOneFrame;
            isCasting = false;
            SkillManager.EndSkill_GotoPool(this);
        }
    }

}
