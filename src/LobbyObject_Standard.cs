/*
 * Moves tr_MoveObject between x = X_Max and x = -X_Max over crossTime seconds while tr_Bmr spins.
 * Each crossing uses new random y values, and the object is mirrored on x while it travels from
 * left to right.
 */
using UnityEngine;

public class LobbyObject_Standard : MonoBehaviour
{
	public Transform tr_MoveObject;

	public Transform tr_Bmr;

	public float X_Max = 80f;
	public float SpinSpd = 25f;
	public float crossTime = 3f;

	public TrailRenderer Trail;

	private Vector3 posR;
	private Vector3 posL;

	private float elapcedTime;
	private float startTime;

	public bool startRight = true;

	/// <summary>
	/// Each read returns a new value in [-10, 10], so posR and posL get independent heights.
	/// </summary>
	private float posY { get => UnityEngine.Random.Range(-10f, 10f); }

	private void OnEnable()
	{
		startRight = true;
		tr_MoveObject.localScale = Unit.Vector3_One;
		posR = new Vector3(X_Max, posY, 0f);
		posL = new Vector3(-X_Max, posY, 0f);

		tr_MoveObject.localPosition = posR;

		Trail.Clear();

		elapcedTime = 0;
		startTime = Time.time;
	}

	private void FixedUpdate()
	{
		elapcedTime = Time.time - startTime;

		tr_Bmr.Rotate(0, 0, SpinSpd);

		// For example, with crossTime 3 and 1.5 s elapsed, the lerp ratio is 0.5 and x is 0.
		if (elapcedTime < crossTime)
		{
			if (startRight)
				tr_MoveObject.localPosition = Vector3.Lerp(posR, posL, elapcedTime / crossTime);
			else
				tr_MoveObject.localPosition = Vector3.Lerp(posL, posR, elapcedTime / crossTime);
		}

		else
		{
			// The step that swaps direction moves nothing. Because posR and posL are picked again,
			// the next crossing can start at a different y from where the object stopped.
			startTime = Time.time;
			startRight = !startRight;

			posR = new Vector3(X_Max, posY, 0f);
			posL = new Vector3(-X_Max, posY, 0f);

			if (startRight)
				tr_MoveObject.localScale = Unit.Vector3_One;
			else
				tr_MoveObject.localScale = new Vector3(-1f, 1f, 1f);
		}
	}
}
