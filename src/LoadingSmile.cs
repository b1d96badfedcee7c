/*
 * Plays a one-shot bounce. After half a second it launches the Rigidbody2D upward and randomly
 * left or right, then swaps between two sprites every 0.25 s until local y drops below -1000, and
 * finally resets physics, position and visibility.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingSmile : MonoBehaviour
{
	private Image smileImage;
	private Rigidbody2D rigid;
	private Transform tr;

	public Sprite[] sprite;

	private void Awake()
	{
		smileImage = GetComponent<Image>();
		tr = GetComponent<Transform>();
		rigid = GetComponent<Rigidbody2D>();
	}

	public void _Play()
	{
		gameObject.SetActive(true);
		// Runs in the LateUpdate segment.
		Timing.RunCoroutine(PosCheck(), Segment.LateUpdate);
	}

	private IEnumerator<float> PosCheck()
	{
		int spriteNum = 0;
		// The integer Random.Range excludes its upper bound, so dir is 0 or 1.
		int dir = Random.Range(0, 2);
		float xPower = Random.Range(1000f, 3000f);
		float yPower = Random.Range(20000f, 21000f);

		yield return Timing.WaitForSeconds(0.5f);

		rigid.simulated = true;

		if (dir == 0)
			rigid.AddForce(new Vector2(xPower, yPower));

		else
			rigid.AddForce(new Vector2(-xPower, yPower));

		while (tr.localPosition.y > -1000f)
		{
			if (spriteNum == 0)
				spriteNum = 1;
			else
				spriteNum = 0;

			// Needs at least two sprites.
			smileImage.sprite = sprite[spriteNum];

			yield return Timing.WaitForSeconds(0.25f);
		}

		rigid.simulated = false;
		rigid.velocity = Vector2.zero;
		tr.localPosition = Vector3.zero;

		gameObject.SetActive(false);
	}

}
