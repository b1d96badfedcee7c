/*
 * Jumps from monster to monster up to level × 2 + 6 times, easing toward each over 0.1 s, damaging
 * it, and picking the next from within radius 32 of where it landed. It stops early when no new
 * target is found or play ends.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_ChainLightning : Skill
{
	const string _SFX = "s_chain";

	MonsterCharacter target;
	public int MaxChain;
	const float Interval = 0.03f;

	public ParticleSystem PS;
	const float Raidus = 32f;

	public override void Active()
	{
		// Max = Lv * 2 + 6;
		MaxChain = (int)BMR.Instance.Status_Skill.Levels[SkillIdx] * 2 + 6;
		target = null;

		Timing.RunCoroutine(Cast());
		SFX.PlaySFX(_SFX);
	}

	IEnumerator<float> Cast()
	{
		for (int i = 0; i < MaxChain; i++)
		{
			if (!GameManager.IsPlaying)
				break;

			TargetSelect();

			if (target == null)
				break;
			else
			{
				float movetime = 0f;
				float starttime = Time.time;

				while (movetime < 0.1f)
				{
					// Lerping from the current position with t = movetime × 10 closes the gap
					// faster each step and reaches t = 1 at 0.1 s; the line after the loop snaps
					// it exactly onto the target.
					Tr.position = Vector3.Lerp(Tr.position, target.mob_BodyTransform.position, movetime * 10f);
					movetime = Time.time - starttime;
					yield return Timing.WaitForSeconds(0.02f);
				}
				Tr.position = target.mob_BodyTransform.position;
				target.DamagedByBMRSkill(SkillIdx);
				SFX.PlaySFX("s_cast_lightning");
				yield return Timing.WaitForSeconds(Interval);
			}
		}
		yield return Timing.WaitForSeconds(0.5f);

		SkillManager.EndSkill_GotoPool(this);
	}

	void TargetSelect()
	{
		Collider2D[] mobs = Physics2D.OverlapCircleAll(Tr.position, Raidus, 4096);
		if (mobs.Length == 0)
		{
			target = null;
		}
		else if (mobs.Length == 1)
		{
			MonsterCharacter monster = mobs[0].GetComponent<MonsterCharacter>();

			if (target == null)
			{
				target = monster;
			}
			else if (monster.Equals(target))
			{
				// A lone collider belonging to the monster just hit yields no target, which ends
				// the chain.
				target = null;
			}
			else
			{
				target = monster;
			}
		}
		else
		{ 
			MonsterCharacter mob = null;

			while (mob == null)
			{
				mob = mobs[Random.Range(0, mobs.Length)].
					GetComponent<MonsterCharacter>();
				if (mob.Equals(target))
				{
					mob = null;
				}
			}

			target = mob;
		}
	}
}
