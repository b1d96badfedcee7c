/*
 * Fires one head-and-tail streak at each of up to level + 4 monsters found within radius 50. Heads
 * fly toward their targets for 0.4 s, then tails follow until 1.5 s from the start, and the skill
 * returns to the pool. With no targets it returns at once.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Cascade : Skill
{
	const string _SFX = "s_cascade";

	int MaxCount;
	int ActiveCount;
	Transform[] Targets = new Transform[8];
	const float headTime = 0.4f;
    const float totalTime = 1.5f;
    float Spd = 160f;

    float elapcedTime;
    float startTime;

    public Transform[] Heads;
	public Transform[] Tails;
	bool isEnd;

	public override void Active()
	{
		// Example: level 2 gives MaxCount 6; with four colliders in range GetTargets stops at
		// four, so ActiveCount is 4.
		MaxCount = (int)BMR.Instance.Status_Skill.Levels[SkillIdx] + 4;
        GetTargets();
        if (ActiveCount == 0)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
		SFX.PlaySFX(_SFX);

		for (int i = 0; i < Tails.Length; i++)
		{
			if (i >= ActiveCount)
			{
				Tails[i].gameObject.SetActive(false);
			}
			else
			{
				Tails[i].gameObject.SetActive(true);
				// Heads take this skill's layer, which InitBase set to SkillIdx + 9.
				Heads[i].gameObject.layer = gameObject.layer;
				Tails[i].localPosition = Vector3.zero;
				Heads[i].localPosition = Vector3.zero;
			}
		}

		Timing.RunCoroutine(Cast());
	}

	IEnumerator<float> Cast()
	{
		elapcedTime = 0f;

		startTime = Time.time;
		for (int i = 0; i < ActiveCount; i++)
		{
			WBUtil.LookAt2D(Tails[i], Targets[i]);
			WBUtil.LookAt2D(Heads[i], Targets[i]);
		}
		while (elapcedTime < headTime)
		{
			for (int i = 0; i < ActiveCount; i++)
			{
				// Each step moves 0.015 × 160 = 2.4 units along the streak's own right axis, which
				// LookAt2D has turned toward its target.
				Heads[i].Translate(Unit.Vector3_Right * 0.015f * Spd, Space.Self);
			}
			elapcedTime = Time.time - startTime;
			yield return Timing.WaitForSeconds(0.015f);
		}

		while (elapcedTime < totalTime)
		{
			for (int i = 0; i < ActiveCount; i++)
			{
				Tails[i].Translate(Unit.Vector3_Right * 0.015f * Spd, Space.Self);
			}
			elapcedTime = Time.time - startTime;
			yield return Timing.WaitForSeconds(0.015f);
		}
		SkillManager.EndSkill_GotoPool(this);
	}

	void GetTargets()
	{
		ActiveCount = 0;
		Collider2D[] mobs = Physics2D.OverlapCircleAll(Tr.position, 50f, 4096);
		for (int i = 0; i < MaxCount; i++)
		{
			if (i >= mobs.Length)
				break;
			Targets[i] = mobs[i].GetComponent<MonsterCharacter>().mob_BodyTransform;
			ActiveCount++;
		}
	}
}
