/*
 * Launches the bomb with a random upward force, and FixedUpdate detonates it once it falls back
 * below its starting height. The blast shakes the camera, damages colliders within radius 10,
 * plays the hit effect and returns the bomb to the pool.
 */
using UnityEngine;

public class Skill_Bomb : Skill
{
	const string _SFX = "s_bomb";
	const string _EFF = "eff_hit_fireball";
	public Rigidbody2D Rigid;

	float OriginY;

	bool isEnd;

	public override void Active()
	{
		isEnd = false;
		OriginY = Tr.position.y - 0.1f;
		Rigid.simulated = true;
		Rigid.AddForce(new Vector2(Random.Range(-500f, 500f), Random.Range(900f, 1200f)));
		SFX.PlaySFX(_SFX);
	}

	private void FixedUpdate()
	{
		if (Tr.position.y < OriginY && !isEnd)
		{
			MainCam.Instance.Shake();
			Collider2D[] mobs = Physics2D.OverlapCircleAll(Tr.position, 10f, 4096);
			for (int i = 0; i < mobs.Length; i++)
			{
				mobs[i].SendMessage("DamagedByBMRSkill", SkillIdx, SendMessageOptions.DontRequireReceiver);
			}

			SFX.PlaySFX("s_explosion_1");
			EffectManager.PlayEffect(_EFF, Tr.position);
			// isEnd blocks a second detonation on later fixed steps; Active clears it for the next
			// throw.
			isEnd = true;
			Rigid.simulated = false;
			Rigid.velocity = Vector2.zero;
			SkillManager.EndSkill_GotoPool(this);
		}
	}
}
