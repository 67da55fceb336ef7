/*
 * A tooth launched from a random x between -0.5 and 0.5 rises 1.5 and fades over 1 s; then Update
 * parks it at x = -15 and marks it ready.
 */
using UnityEngine;

public class toothAwardScript : MonoBehaviour
{
	bool ready = true;
	float timer = 0f;
	Vector3 idlePos = new Vector3(-15f, 0f, 0f);

	public bool IsReady()
	{
		return ready;
	}

	public void Launch()
	{
		ready = false;
		timer = 0f;
		transform.position = new Vector3(helpers.RandomBetween(-0.5f, 0.5f), -1.5f, -2f);
		TweenAlpha.Begin(gameObject, 0f, 1f);
		// The target is read after the position is set, so it is 1.5 above the new start.
		TweenPosition.Begin(gameObject, 1f, transform.localPosition + new Vector3(0f, 1.5f, 0f));
		TweenAlpha.Begin(gameObject, 1f, 0f);
	}

	void Update()
	{
		if (!ready)
		{
			timer += Time.deltaTime;
			if (timer > 1f)
			{
				transform.position = idlePos;
				ready = true;
			}
		}
	}
}
