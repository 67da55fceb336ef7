/*
 * Animates one backdrop star. Each life lasts a random 4–12 s, with alpha fading in over the first
 * second and out over the last, scaled by a twinkle between 0.65 and 1. When the life ends, the
 * star marks itself dead and calls RemoveAStar once, on TitleScript or gamePlayScript depending on
 * isTitle.
 */
using UnityEngine;

public class StarScript : MonoBehaviour
{
	public bool isTitle = false;
	bool alive = true;
	float lifeTimer = 0f;
	float lifeTime;
	float twinkleSpeed;
	SpriteRenderer sr;

	void Start()
	{
		sr = GetComponent<SpriteRenderer>();
		ResetStar();
	}

	public bool IsAlive()
	{
		return alive;
	}

	public void ResetStar()
	{
		lifeTimer = 0f;
		lifeTime = helpers.RandomBetween(4f, 12f);
		twinkleSpeed = helpers.RandomBetween(1f, 4f);
		alive = true;
	}

	void Update()
	{
		if (!alive)
		{
			return;
		}
		lifeTimer += Time.deltaTime;
		//fade in, twinkle, fade out
		float fade = Mathf.Min(Mathf.Min(lifeTimer, lifeTime - lifeTimer), 1f);
		float twinkle = 0.65f + 0.35f * Mathf.Abs(Mathf.Sin(lifeTimer * twinkleSpeed));
		sr.color = new Color(1f, 1f, 1f, Mathf.Clamp01(fade * twinkle));
		if (lifeTimer > lifeTime)
		{
			alive = false;
			if (isTitle)
			{
				FindObjectOfType<TitleScript>().RemoveAStar();
			}
			else
			{
				FindObjectOfType<gamePlayScript>().RemoveAStar();
			}
		}
	}
}
