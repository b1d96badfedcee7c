/*
 * A map-wide rainbow that hits every monster ten times, cycling damage types, and on the last wave
 * puts a fire effect on each. InitSkill builds five single-type DamageData entries from total
 * equipped damage times the skill's Value. Active scatters ten rainbow transforms and starts Cast,
 * which plays one particle system per wave while BlindCtrl fades a tint. A static isCasting flag
 * lets only one cast run at a time.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_Rainbow : Skill
{
    const string _SFX = "s_rainbow";
    const string _SFX_HIT = "s_rainbow_hit";
    const string PREFAB_DOT = "skill_dot2";
    static bool isCasting = false;
    //======================================

    public SpriteRenderer SR;

    public Transform[] TR_Rainbows;
    public ParticleSystem[] PS_Rainbows;
    //======================================
    bool readyDMG;

    float elapcedTime;
    float startCTime;

    Color C_ON = new Color(1, 0.2f, 0, 0.2f);
    Color C_OFF = new Color(1, 0.2f, 0, 0f);

    /// <summary>
    /// One entry per damage type; monsters take entries by their index modulo 5.
    /// </summary>
    DamageData[] DMGs = new DamageData[5]
    {
        new DamageData(true),
        new DamageData(true),
        new DamageData(true),
        new DamageData(true),
        new DamageData(true)
    };

    public override void InitSkill(int _SkillIdx)
    {
        // Every entry gets the same amount: a total damage of 200 with Value 1.5 gives 300 per
        // type.
        float damage = BMR.Instance.Status_Equiped.GetAllTotalDamageValue() * BMR.Instance.Status_Skill.Skills[_SkillIdx].Value;

        for (int i = 0; i < 5; i++)
        {
            DMGs[i].ResetData();
            // Casts i + 1 to DMG_Type through byte, so the entries cover enum values 1 to 5.
            DMGs[i].AddDamageData((DMG_Type)(byte)(i + 1), damage);
        }
    }

    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }

        isCasting = true;
        Tr.position = ObjTr.MapCenterPoint;
        // Each cast re-randomizes all ten transforms: size 0.75 to 1.25, and position within ±25
        // units of the map center.
        for (int i = 0; i < 10; i++)
        {
            TR_Rainbows[i].localScale = RandSize();
            TR_Rainbows[i].localPosition = RandLocalPos();
        }

        SFX.PlaySFX(_SFX);
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        Timing.RunCoroutine(BlindCtrl(true));
        // Each wave spends 0.25 s before and after its hits, plus a frame per monster, so ten
        // waves last at least 5 s.
        for (int i = 0; i < 10; i++)
        {
            yield return Timing.WaitForSeconds(0.25f);
            if (!GameManager.IsPlaying) break;

            PS_Rainbows[i].Play();
            SFX.PlaySFX(_SFX_HIT);
            for (int j = 0; j < MonsterList.Count; j++)
            {
                // Monster j gets DMGs[j % 5], so the sixth monster takes the same type as the
                // first.
                MonsterList.LiveMonsterList[j].DamagedByBMR(DMGs[j % 5]);
                if (i == 9)
                {
                    // On the tenth wave a skill_dot2 skill is cast for each monster and started on
                    // it with DMG_Type.FIRE and 3f.
                    Skill dot = SkillManager.Instance.SkillCastOn(PREFAB_DOT, SkillIdx, false);
                    dot.ActiveAt(MonsterList.LiveMonsterList[j], DMG_Type.FIRE, 3f);
                }

                yield return Timing.WaitForOneFrame;
            }

            yield return Timing.WaitForSeconds(0.25f);
            if (!GameManager.IsPlaying) break;
        }

        Timing.RunCoroutine(BlindCtrl(false));
        yield return Timing.WaitForOneFrame;
        // Waits an extra 0.1 s only if the last rainbow's particles are still alive; it does not
        // wait for them to end.
        if (PS_Rainbows[9].IsAlive())
            yield return Timing.WaitForSeconds(0.1f);

        isCasting = false;
        SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> BlindCtrl(bool _Active)
    {
        startCTime = Time.time;
        elapcedTime = 0;
        while (elapcedTime < 0.5f)
        {
            // Stops early when play ends, but the color still snaps to its end state below.
            if (!GameManager.IsPlaying) break;

            if (_Active)
                SR.color = Color.Lerp(C_OFF, C_ON, elapcedTime * 2f);
            else
                SR.color = Color.Lerp(C_ON, C_OFF, elapcedTime * 2f);
            elapcedTime = Time.time - startCTime;
            yield return Timing.WaitForSeconds(0.02f);
        }
        SR.color = (_Active) ? C_ON : C_OFF;
    }

    Vector3 RandSize()
    {
        float _size = UnityEngine.Random.Range(0.75f, 1.25f);
        return Unit.Vector3_One * _size;
    }

    Vector3 RandLocalPos()
    {
        // Passing the float 25f selects the float overload, so -25 is converted and fractional
        // positions result.
        float x = UnityEngine.Random.Range(-25, 25f);
        float y = UnityEngine.Random.Range(-25, 25f);
        return new Vector3(x, y, 0f);
    }
}
