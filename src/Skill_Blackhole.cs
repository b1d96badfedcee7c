/*
 * Spawns one black hole at a random point within 7.5 units of the map centre and grows it over
 * about a second. It then pulls nearby monsters in a series of half-second pulses, shrinks, and
 * returns to the pool.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Blackhole : Skill
{
	const string _SFX = "s_blackhole";

	public Transform Hole, Hole_Child;
	public CircleCollider2D CC;

	/// <summary>
	/// Shared by every instance, so only one black hole runs at a time; an activation during a cast
	/// goes straight back to the pool.
	/// </summary>
	static bool isCasting;
	int maxTime;

	Collider2D[] mobs;

	float elapcedTime;
	float startTime;
	const string METHOD_GRAVITY = "AddGravity";

	public static float Power = 100f;

	public override void Active()
	{
		if (isCasting)
		{
			SkillManager.EndSkill_GotoPool(this);
			return;
		}

		isCasting = true;
		CC.enabled = false;
		Hole.localScale = Vector3.zero;
		Hole_Child.localScale = Vector3.zero;

		float x = Random.Range(-7.5f, 7.5f);
		float y = Random.Range(-7.5f, 7.5f);
		Vector3 center = new Vector2(x, y);

		Tr.position = ObjTr.MapCenterPoint + center;
		maxTime = (int)SkillManager.GetTime(SkillIdx);

		SFX.PlaySFX(_SFX);
		Timing.RunCoroutine(Cast());
	}

	private IEnumerator<float> Cast()
	{
		startTime = Time.time;
		elapcedTime = 0f;
		while (elapcedTime < 1f)
		{
			if (!GameManager.IsPlaying)
				break;
			Hole.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime);
			Hole_Child.localScale = Vector3.Lerp(Vector3.zero, Unit.Vector3_One, elapcedTime);
			elapcedTime = Time.time - startTime;
			yield return Timing.WaitForSeconds(0.015f);
		}

		Hole.localScale = Unit.Vector3_One;
		Hole_Child.localScale = Unit.Vector3_One;
		for (int i = 0; i < maxTime; i++)
		{
			// The collider is on for exactly one frame per pulse; then every collider within
			// radius 20 under layer mask 4096 gets AddGravity with the hole's centre. With maxTime
			// 6 that is six pulls about 0.5 s apart.
			CC.enabled = true;
			yield return Timing.WaitForOneFrame;
			CC.enabled = false;
			mobs = Physics2D.OverlapCircleAll(Tr.position, 20f, 4096);
			for (int j = 0; j < mobs.Length; j++)
			{
				mobs[j].SendMessage(METHOD_GRAVITY, (Vector2)Tr.position, SendMessageOptions.DontRequireReceiver);
			}
			yield return Timing.WaitForSeconds(0.5f);
		}

		elapcedTime = 0f;

		startTime = Time.time;
		while (elapcedTime < 1f)
		{
			if (!GameManager.IsPlaying)
				break;
			Hole.localScale = Vector3.Lerp(Unit.Vector3_One, Vector3.zero, elapcedTime);
			Hole_Child.localScale = Vector3.Lerp(Unit.Vector3_One, Vector3.zero, elapcedTime);
			elapcedTime = Time.time - startTime;
			yield return Timing.WaitForSeconds(0.015f);
		}

		Hole.localScale = Vector3.zero;
		Hole_Child.localScale = Vector3.zero;
		isCasting = false;
		SkillManager.EndSkill_GotoPool(this);
	}
}
