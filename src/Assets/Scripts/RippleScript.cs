/*
 * Pooled water ripple: Enable claims it at a random spot and lifetime, Update grows and fades it,
 * and inUse goes false when done so the caller can reuse it.
 */
using UnityEngine;

public class RippleScript : MonoBehaviour
{
	public bool inUse = false;
	float timer = 0f;
	float lifeTime = 1f;
	SpriteRenderer sr;

	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		sr.color = new Color(1f, 1f, 1f, 0f);
	}

	public void Enable()
	{
		inUse = true;
		timer = 0f;
		lifeTime = helpers.RandomBetween(0.6f, 1.2f);
		transform.position = new Vector3(helpers.RandomBetween(-6.7f, 6.7f), helpers.RandomBetween(-1f, -3.5f), 4.4f);
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
	}

	void Update()
	{
		if (!inUse)
		{
			return;
		}
		//grow and fade, then free it
		timer += Time.deltaTime;
		// For example, with a lifetime of 1 and a timer of 0.5, f is 0.5, the scale is 0.35
		// (0.1225 high) and alpha is 0.5.
		float f = Mathf.Clamp01(timer / lifeTime);
		float scale = 0.1f + f * 0.5f;
		transform.localScale = new Vector3(scale, scale * 0.35f, scale);
		sr.color = new Color(1f, 1f, 1f, 1f - f);
		if (f >= 1f)
		{
			inUse = false;
		}
	}
}
