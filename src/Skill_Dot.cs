/*
 * Attaches a damage-over-time effect to a random monster within radius 10. After half a second it
 * damages the monster every 0.5 s for TotalCastingTime truncated to whole ticks, so 4.8 gives four
 * ticks. It stops early if the monster dies or play ends, then detaches, lets its particles fade
 * and returns to the pool.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Dot : Skill
{
	public ParticleSystem PS;
	ParticleSystem.MainModule PSMM;

	DMG_Type Type;
	static readonly Color C_Ignite = new Color(0.4f, 0.2f, 0f, 1f);
	public const string _SFX_IGNITE = "s_dot_burn";

	static readonly Color C_Poison = new Color(0.1f, 0.4f, 0f, 1f);
	public const string _SFX_POISON = "s_dot_poison";

	MonsterCharacter Target;
	DamageData DmgData = new DamageData(true);

	int maxTime;

	private void Awake()
	{
		PSMM = PS.main;
	}

	public override void Active()
	{
		Collider2D[] mobs = Physics2D.OverlapCircleAll(Tr.position, 10f, 4096);
		if (mobs.Length == 0)
		{
			SkillManager.EndSkill_GotoPool(this);
			return;
		}
		// DmgData is reused across casts, so the previous cast's entry is cleared before adding
		// one.
		DmgData.DmgInfo.Clear();
		Target = mobs[Random.Range(0, mobs.Length)].GetComponent<MonsterCharacter>();

		Tr.SetParent(Target.mob_BodyTransform);
		Type = BMR.Instance.Status_Skill.Skills[SkillIdx].DmgType;
		maxTime = (int)TotalCastingTime;

		Tr.localPosition = Vector3.zero;
		switch (Type)
		{
			case DMG_Type.FIRE:
				// Fire scales with the target's max HP: 1000 HP and Value 0.02 give 20 per tick;
				// earth below scales with the equipped earth stat instead.
				DmgData.DmgInfo.Add(DMG_Type.FIRE,
					Target.MAX_HP * BMR.Instance.Status_Skill.Skills[SkillIdx].Value);
				PSMM.startColor = C_Ignite;
				SFX.PlaySFX(_SFX_IGNITE);
				break;
			case DMG_Type.EARTH:
				DmgData.DmgInfo.Add(DMG_Type.EARTH,
					BMR.Instance.Status_Equiped[DMG_Type.EARTH] * BMR.Instance.Status_Skill.Skills[SkillIdx].Value);
				PSMM.startColor = C_Poison;
				SFX.PlaySFX(_SFX_POISON);
				break;
		}
		PS.Play();
		Timing.RunCoroutine(Cast());
	}

	IEnumerator<float> Cast()
	{
		yield return Timing.WaitForSeconds(0.5f);
		for (int i = 0; i < maxTime; i++)
		{
			if (!GameManager.IsPlaying)
				break;
			if(Target.isDie)
				break;
			Target.DamagedByBMR(DmgData);
			yield return Timing.WaitForSeconds(0.5f);
		}

		Tr.SetParent(null);
		PS.Stop();
		while (PS.IsAlive())
		{
			yield return Timing.WaitForSeconds(0.1f);
		}
		SkillManager.EndSkill_GotoPool(this);
	}
}
