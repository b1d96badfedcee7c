/*
 * Shakes the camera and damages the live monsters six times, half a second apart, over about three
 * seconds. The static isCasting flag turns away overlapping casts by pooling them immediately.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_EarthQuake : Skill
{
    const string _SFX = "s_earthquake";
    static bool isCasting = false;

    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        isCasting = true;
        SFX.PlaySFX(_SFX);
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        MainCam.Instance.Shake(1f, 3f);
        for (int i = 0; i < 6; i++)
        {
            if (!GameManager.IsPlaying)
                break;
            for (int a = 0; a < MonsterList.Count; a++)
                MonsterList.LiveMonsterList[a].DamagedByBMRSkill(SkillIdx);
            yield return Timing.WaitForSeconds(0.5f);
        }
        // The flag is cleared even when play stops early, so the next cast is not blocked.
        isCasting = false;
        SkillManager.EndSkill_GotoPool(this);
    }

}
