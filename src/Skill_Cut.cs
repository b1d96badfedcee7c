/*
 * Picks a slash style from the skill's CID and sweeps a cutter across a random monster: one
 * horizontal, one vertical, or a horizontal followed by a vertical on a second randomly picked
 * monster. Each sweep lerps a cutter between two anchor transforms over 0.75 s, with the sound
 * invoked 0.5 s in. The skill returns to the pool half a second after the last sweep.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Cut : Skill
{
	const string _SFX = "s_cut";

	public Transform[] Cutters;
	public Transform[] P_Horizon;
	public Transform[] P_Vertical;

	DirCut Dir;
	MoveDir MoveDir;

	float elapcedTime;
	float startTime;
	const float maxTime = 0.75f;

	const string PLAY = "PlaySound";

	public override void Active()
	{
		// Both cutters start hidden so only those chosen below appear, and both take the layer
		// SkillIdx + 9 used by InitBase.
		Cutters[0].gameObject.SetActive(false);
		Cutters[1].gameObject.SetActive(false);
		Cutters[0].gameObject.layer = SkillIdx + 9;
		Cutters[1].gameObject.layer = SkillIdx + 9;
		switch (BMR.Instance.Status_Skill.Skills[SkillIdx].CID)
		{
			case 13: // 가로 수평 참격
				Dir = DirCut.Horizon;
				// Random.Range with ints excludes its upper bound, so this yields 0 or 1, and the
				// vertical case below yields 2 or 3; Cast only sweeps when the result equals the
				// matching MoveDir member.
				MoveDir = (MoveDir)((byte)Random.Range(0, 2));
				break;
			case 17: // 세로 수직 참격
				Dir = DirCut.Vertical;
				MoveDir = (MoveDir)((byte)Random.Range(2, 4));
				break;
			case 21: // 가로세로 참격
				// No MoveDir is set here; Cast rolls one for each of its two sweeps.
				Dir = DirCut.Both;
				break;
			default:
				// Any other CID ends the skill without a sweep.
				SkillManager.EndSkill_GotoPool(this);
				return;
		}
		Timing.RunCoroutine(Cast());
	}

	IEnumerator<float> Cast()
	{
		startTime = Time.time;
		elapcedTime = 0f;
		// With no monsters listed, the skill keeps its previous position.
		if (MonsterList.Count != 0)
		{
			Tr.position = MonsterList.RandomOne().mob_BodyTransform.position;
		}

		switch (Dir)
		{
			case DirCut.Horizon:
				Invoke(PLAY, 0.5f);
				// A direction matching neither branch leaves the cutter hidden and skips straight
				// to the final wait.
				if (MoveDir == global::MoveDir.L_To_R)
				{
					Cutters[0].position = P_Horizon[0].position;
					Cutters[0].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						// t = elapsed / 0.75, so at 0.375 s the cutter is halfway between the
						// anchors.
						Cutters[0].position = Vector3.Lerp(P_Horizon[0].position, P_Horizon[1].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}
				else if (MoveDir == global::MoveDir.R_To_L)
				{
					Cutters[0].position = P_Horizon[1].position;
					Cutters[0].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						Cutters[0].position = Vector3.Lerp(P_Horizon[1].position, P_Horizon[0].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}
				break;
			case DirCut.Vertical:
				Invoke(PLAY, 0.5f);
				if (MoveDir == global::MoveDir.U_to_D)
				{
					Cutters[1].position = P_Vertical[0].position;
					Cutters[1].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						Cutters[1].position = Vector3.Lerp(P_Vertical[0].position, P_Vertical[1].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}
				else if (MoveDir == global::MoveDir.D_to_U)
				{
					Cutters[1].position = P_Vertical[1].position;
					Cutters[1].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						Cutters[1].position = Vector3.Lerp(P_Vertical[1].position, P_Vertical[0].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}
				break;
			case DirCut.Both:
				Invoke(PLAY, 0.5f);
				MoveDir = (MoveDir)((byte)Random.Range(0, 2));
				if (MoveDir == global::MoveDir.L_To_R)
				{
					Cutters[0].position = P_Horizon[0].position;
					Cutters[0].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						Cutters[0].position = Vector3.Lerp(P_Horizon[0].position, P_Horizon[1].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}
				else if (MoveDir == global::MoveDir.R_To_L)
				{
					Cutters[0].position = P_Horizon[1].position;
					Cutters[0].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						Cutters[0].position = Vector3.Lerp(P_Horizon[1].position, P_Horizon[0].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}

				// The vertical sweep aims at a newly picked monster.
				if (MonsterList.Count != 0)
				{
					Tr.position = MonsterList.RandomOne().mob_BodyTransform.position;
				}

				// A second sound is scheduled and the timer restarts, so the vertical sweep gets
				// its own full 0.75 s.
				Invoke(PLAY, 0.5f);
				elapcedTime = 0f;

				startTime = Time.time;
				MoveDir = (MoveDir)((byte)Random.Range(2, 4));
				if (MoveDir == global::MoveDir.U_to_D)
				{
					Cutters[1].position = P_Vertical[0].position;
					Cutters[1].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						Cutters[1].position = Vector3.Lerp(P_Vertical[0].position, P_Vertical[1].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}
				else if (MoveDir == global::MoveDir.D_to_U)
				{
					Cutters[1].position = P_Vertical[1].position;
					Cutters[1].gameObject.SetActive(true);
					while (elapcedTime < maxTime)
					{
						Cutters[1].position = Vector3.Lerp(P_Vertical[1].position, P_Vertical[0].position, elapcedTime / maxTime);
						elapcedTime = Time.time - startTime;
						yield return Timing.WaitForSeconds(0.015f);
					}
				}
				break;
		}

		// Half-second pause after the sweeps before returning to the pool; the cutters are not
		// hidden here, only at the next Active.
		yield return Timing.WaitForSeconds(0.5f);

		SkillManager.EndSkill_GotoPool(this);
	}

	void PlaySound()
	{
		SFX.PlaySFX(_SFX);
	}
}
