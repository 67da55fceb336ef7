/*
 * UFO laser that falls at a slant until it leaves the play area, then resets. Initialize parks it
 * hidden and ready for the next Fire.
 */
using UnityEngine;

public class ufoLaserScript : MonoBehaviour
{
	bool ready = true;
	int dir = 1;
	float speed = 6f;
	Vector3 idlePos = new Vector3(-15f, 12f, 0f);

	public void Initialize()
	{
		ready = true;
		transform.position = idlePos;
		gameObject.SetActive(false);
	}

	public bool IsReady()
	{
		return ready;
	}

	public void Fire(Vector3 pos, int direction)
	{
		ready = false;
		dir = direction;
		pos.z = 0f;
		transform.position = pos;
		// The 20-degree tilt matches the slant direction.
		transform.eulerAngles = new Vector3(0f, 0f, 20f * dir);
		gameObject.SetActive(true);
		GetComponent<Collider2D>().enabled = true;
	}

	public void HitPlayer(Vector3 pos)
	{
		Initialize();
	}

	void Update()
	{
		if (ready)
		{
			return;
		}
		//down from the ufo, slanted by its direction
		Vector3 p = transform.position;
		// With a speed of 6, the laser moves 2.1 sideways and 6 down per second, to the right when
		// dir is 1.
		p.x += dir * speed * 0.35f * Time.deltaTime;
		p.y -= speed * Time.deltaTime;
		transform.position = p;
		// It resets below y = -3.75 or beyond x = ±7.
		if (p.y < -3.75f || p.x > 7f || p.x < -7f)
		{
			Initialize();
		}
	}
}
