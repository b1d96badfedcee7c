/*
 * Drifts a thunder cloud in a random direction, re-rolling the direction at 1, 2, 3 and 4 seconds,
 * while ColCtrl flashes its collider for one frame every 0.25 s. Once TotalCastingTime has passed
 * since activation, it stops, waits for its particles, and returns to the pool.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Cloud : Skill
{
	public const string _SFX = "s_cloud";
	public const string _SFX2 = "s_ing_thunder";

	const string MOVE = "MoveCtrl";

	public CircleCollider2D Col;
	public ParticleSystem PS;

	static int CloudCount;
	static float MoveSpd = 0.3f;

	public Vector2 MoveDir;

	public bool isEnd;

	float elapcedTime;
	float startTime;

	public override void Active()
	{
		// CloudCount is shared, so with counts 0 to 3 a new cloud starts, and at most four run at
		// once.
		if (CloudCount > 3)
		{
			SkillManager.EndSkill_GotoPool(this);
			return;
		}
		isEnd = false;
		CloudCount++;
		Col.enabled = false;
		PS.Play();
		MoveDir = Random.insideUnitCircle;
		Timing.RunCoroutine(Cast());
		SFX.PlaySFX(_SFX);
	}

	IEnumerator<float> Cast()
	{
		elapcedTime = 0f;

		startTime = Time.time;

		yield return Timing.WaitForSeconds(0.5f);

		Timing.RunCoroutine(ColCtrl());

		for (int i = 1; i <= 4; i++)
		{
			Invoke(MOVE, i);
		}

		while (elapcedTime < TotalCastingTime)
		{
			if (!GameManager.IsPlaying)
			{
				break;
			}
			Tr.Translate(MoveDir * MoveSpd, Space.Self);
			elapcedTime = Time.time - startTime;
			yield return Timing.WaitForSeconds(0.015f);
		}

		PS.Stop();
		// isEnd ends the ColCtrl loop and makes any pending MoveCtrl call do nothing.
		isEnd = true;
		while (PS.IsAlive(true))
		{
			yield return Timing.WaitForSeconds(0.1f);
		}
		CloudCount--;

		yield return Timing.WaitForSeconds(1f);

		SkillManager.EndSkill_GotoPool(this);
	}

	void MoveCtrl()
	{
		if (isEnd) return;

		MoveDir = Random.insideUnitCircle;
	}

	IEnumerator<float> ColCtrl()
	{
		while (!isEnd)
		{
			SFX.PlaySFX(_SFX2);
			Col.enabled = true;
			yield return Timing.WaitForOneFrame;
			Col.enabled = false;
			yield return Timing.WaitForSeconds(0.25f);
		}
		Col.enabled = false;
	}
}
