/*
 * Sends three wave bullets forward for six seconds while a parallel SizeUp coroutine grows them,
 * then pools the skill. Both coroutines share elapcedTime, which only Cast advances, so SizeUp's
 * timing follows Cast.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_FireWave : Skill
{
    public Transform[] WaveBullet;
    float elapcedTime;
    float startTime;
    static Vector3[] OriginLocalPositions = new Vector3[]
    {
        new Vector3(0.5f,0,0),
        new Vector3(0.25f,0.25f,0),
        new Vector3(0.25f,-0.25f,0)
    };
    static float MaxTime = 6f;

    public override void Active()
    {
        Tr.rotation = BMR.Instance.bmr_Tr.rotation;
        for (int a = 0; a < 3; a++)
        {
            WaveBullet[a].localPosition = OriginLocalPositions[a];
            WaveBullet[a].gameObject.layer = SkillIdx + 9;
            WaveBullet[a].localScale = Unit.Vector3_One * 0.1f;
        }
        SFX.PlaySFX("s_cast_fire");
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        startTime = Time.time;
        elapcedTime = 0f;
        Timing.RunCoroutine(SizeUp());

        while (elapcedTime < MaxTime)
        {
            if (!GameManager.IsPlaying)
                break;
            for (int a = 0; a < 3; a++)
                WaveBullet[a].Translate(Unit.Vector3_Right * 0.015f * 22f, Space.Self);
            elapcedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> SizeUp()
    {
        while (elapcedTime < 2f)
        {
            if (!GameManager.IsPlaying)
                break;
            for (int a = 0; a < 3; a++)
                WaveBullet[a].localScale = Vector3.Lerp(Unit.Vector3_One * 0.1f, Unit.Vector3_One * 5f, elapcedTime);
            yield return Timing.WaitForSeconds(0.015f);
        }
    }
}
