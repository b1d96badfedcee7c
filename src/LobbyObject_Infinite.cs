/*
 * Moves Bmr around one of two pivots that rotate in opposite directions, and reparents it to the
 * other pivot every two seconds. OnEnable restores the left pivot, the start position, zero pivot
 * rotations and an empty trail.
 */
using UnityEngine;

public class LobbyObject_Infinite : MonoBehaviour
{
	public Transform Pivot_L;
	public Transform Start_L;
	public Transform Pivot_R;
	public Transform Start_R;
	public Transform Bmr;
	public TrailRenderer Tr;
	public float bmrSpinSpd = 5f;
	public float bmrSpinAmfli = 1.2f;

	public float circleSpd = 3.6f;

	private float elapcedTime;
	private float startTime;

	private void OnEnable()
	{
		left = true;
		Bmr.SetParent(Pivot_L);
		Bmr.position = Start_L.position;
		startTime = Time.time;

		Pivot_L.rotation = Quaternion.Euler(0, 0, 0);
		Pivot_R.rotation = Quaternion.Euler(0, 0, 0);

		Tr.Clear();
	}

	public bool left = true;

	private void FixedUpdate()
	{
		// Rotation is applied once per physics step, so the speeds are degrees per fixed step, not
		// per second.
		Pivot_L.Rotate(0, 0, circleSpd);
		Pivot_R.Rotate(0, 0, -circleSpd);

		// On the right pivot Bmr spins bmrSpinAmfli times faster, for example 5 × 1.2 = 6 degrees
		// per step.
		if (left)
			Bmr.Rotate(0, 0, bmrSpinSpd);

		else
			Bmr.Rotate(0, 0, bmrSpinSpd * bmrSpinAmfli);


		elapcedTime = Time.time - startTime;

		// On the switch, Bmr jumps to the other start point and the two-second timer restarts.
		if (elapcedTime >= 2)
		{
			if (left)
			{
				Bmr.SetParent(Pivot_R);
				Bmr.position = Start_R.position;
			}

			else
			{
				Bmr.SetParent(Pivot_L);
				Bmr.position = Start_L.position;
			}

			left = !left;
			startTime = Time.time;
			elapcedTime = 0f;
		}
	}
}
