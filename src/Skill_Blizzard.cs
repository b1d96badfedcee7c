/*
 * Only one blizzard runs at a time through the static flag. After a half-second delay it damages
 * every live monster once a second for five ticks, waits for its particles to die out, then clears
 * the flag and returns to the pool.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Blizzard : Skill
{
	const string _SFX = "s_blizzard";

	static bool isCasting;
	public ParticleSystem PS;
	ParticleSystem.ForceOverLifetimeModule PSFM;

	private void Awake()
	{
		PSFM = PS.forceOverLifetime;
	}

	public override void Active()
	{
		if (isCasting)
		{
			SkillManager.EndSkill_GotoPool(this);
			return;
		}
		SFX.PlaySFX(_SFX);
		Tr.position = ObjTr.MapCenterPoint;
		isCasting = true;
		// The module is a handle into PS, so setting x here gives each cast a random sideways
		// drift between -20 and 20.
		PSFM.x = Random.Range(-20f, 20f);
		PS.Play();
		Timing.RunCoroutine(Cast());
	}

	IEnumerator<float> Cast()
	{
		yield return Timing.WaitForSeconds(0.5f);

		for (int i = 1; i <= 5; i++)
		{
			if (!GameManager.IsPlaying)
			{
				PS.Stop();
				break;
			}

			for (int j = 0; j < MonsterList.Count; j++)
			{
				MonsterList.LiveMonsterList[j].DamagedByBMRSkill(SkillIdx);
			}
			SFX.PlaySFX("hit_ice");
			yield return Timing.WaitForSeconds(1f);
		}

		while (PS.particleCount != 0)
		{
			yield return Timing.WaitForSeconds(0.1f);
		}
		isCasting = false;

		SkillManager.EndSkill_GotoPool(this);
	}
}
