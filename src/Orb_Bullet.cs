/*
 * Pooled projectile that turns to a random angle on enable, flies along its own right axis for 1.5
 * s, and stops its particles until 2.1 s. It then returns itself to the in-game pool, and it also
 * returns early when the game stops playing.
 */
using UnityEngine;

public class Orb_Bullet : PoolObject
{
	public ParticleSystem PS;
	const string _SFX = "s_bullet";

    float elapcedTime;
	float startTime;

	public float moveSpd = 1f;

	private void OnEnable()
	{
		// The first enable only sets the flag, so no sound plays then; each later enable plays the
		// bullet sound.
		if (!isComponentGet)
		{
			isComponentGet = true;
		}
		else
		{
			SFX.PlaySFX(_SFX);
		}

		m_Transform.Rotate(0f, 0f, Random.Range(0f, 360f));
		elapcedTime = 0f;

		startTime = Time.time;
		PS.Play();
	}

	private void FixedUpdate()
	{
		elapcedTime = Time.time - startTime;
		if (!GameManager.IsPlaying)
			PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, this);
		else if (elapcedTime < 1.5f)
			m_Transform.Translate(Unit.Vector3_Right * moveSpd, Space.Self);
		else if (elapcedTime >= 1.5f && elapcedTime < 2.1f)
		{
			if (!PS.isStopped)
				PS.Stop();
		}
		else if (elapcedTime >= 2.1f && elapcedTime < 100f)
		{
			PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, this);
			elapcedTime = 1000f;
		}
	}
}
