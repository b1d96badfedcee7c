/*
 * Shows Target's HP bar until one second after the last call to Show. Show scales the bar by HP
 * over MAX_HP and restarts the timer. While the bar is already up, the running coroutine reads the
 * new startTime, so repeated hits keep the bar visible instead of starting a second coroutine.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class MonsterHUD : MonoBehaviour
{
	#region [Components]

	public Transform Tr_Hud;

	public Transform Tr_Progress;

	#endregion

	public MonsterCharacter Target;

	public float minX_HP_0;
	public float xPivot;

	float nowRatio = 0;
	bool isShowing = false;
	static readonly float OffTime = 1f;

	float elapcedTime;
	float startTime;

	public void Show()
	{
		if (Target.HP <= 0)
			nowRatio = 0;
		else
			nowRatio = Target.HP / Target.MAX_HP;
		Tr_Progress.localScale = new Vector3(nowRatio, 1, 1);
		startTime = Time.time;

		if (isShowing) return;
		Timing.RunCoroutine(this.Active());
	}

	void FixedUpdate()
	{
	}

	private IEnumerator<float> Active()
	{
		gameObject.SetActive(true);
		isShowing = true;

		elapcedTime = 0;
		while (OffTime > elapcedTime)
		{
			// Checks only every 0.2 s, so the bar can hide up to 0.2 s after the second has
			// passed.
			yield return Timing.WaitForSeconds(0.2f);
			elapcedTime = Time.time - startTime;
		}

		gameObject.SetActive(false);
		isShowing = false;
		yield break;
	}
}
