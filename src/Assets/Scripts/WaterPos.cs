/*
 * Moves a point back and forth along x between -0.5 and 0.5. Each leg starts at speed 0.15 and
 * speeds up to the maximum, and the speed resets at every turn.
 */
using UnityEngine;

public class WaterPos
{
	public Vector2 pos;
	float speed;
	float maxSpeed;
	int dir;

	public WaterPos(Vector3 p, float s, int d)
	{
		pos = p; maxSpeed = s; dir = d;
		speed = 0.15f;
	}

	public void Update(float elapsed)
	{
		speed += elapsed;
		if (speed > maxSpeed)
			speed = maxSpeed;
		pos.x += speed * elapsed * dir;
		if (dir == 1 && pos.x > 0.5f)
		{
			pos.x = 0.5f;
			dir = -1;
			speed = 0.15f;
		}
		if (dir == -1 && pos.x < -0.5f)
		{
			pos.x = -0.5f;
			dir = 1;
			speed = 0.15f;
		}
	}
	
}
