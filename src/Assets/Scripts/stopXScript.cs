/*
 * Shows an X at a position fading out over 0.75 s; after that Update parks it at x = -15 and
 * IsInUse reports it free again.
 */
using UnityEngine;

public class stopXScript : MonoBehaviour
{
	bool inUse = false;
	float timer = 0f;
	Vector3 idlePos = new Vector3(-15f, 0f, 0f);

	public bool IsInUse()
	{
		return inUse;
	}

	public void Display(Vector3 pos)
	{
		inUse = true;
		timer = 0f;
		transform.position = pos;
		TweenAlpha.Begin(gameObject, 0f, 1f);
		TweenAlpha.Begin(gameObject, 0.75f, 0f);
	}

	void Update()
	{
		if (inUse)
		{
			timer += Time.deltaTime;
			if (timer > 0.75f)
			{
				transform.position = idlePos;
				inUse = false;
			}
		}
	}
}
