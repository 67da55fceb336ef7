/*
 * Orients a spear by direction. The first time it falls below y = -1.85, it disables its collider
 * and asks the gameplay script found in Awake to play a splash. KillSpear disables the collider
 * before destroying the spear.
 */
using UnityEngine;

public class spearScript : MonoBehaviour
{
	private gamePlayScript gpcScript;
	bool splashed = false;

	void Awake()
	{
		gpcScript = FindObjectOfType<gamePlayScript>();
	}

	public void SetDirection(int dir)
	{
		if (dir == 1)
		{
			transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		else
		{
			transform.eulerAngles = new Vector3(0f, 180f, 0f);
		}
	}

	public void KillSpear()
	{
		GetComponent<Collider2D>().enabled = false;
		Destroy(gameObject);
	}

	void Update()
	{
		//fell into the water
		if (!splashed && transform.position.y < -1.85f)
		{
			splashed = true;
			GetComponent<Collider2D>().enabled = false;
			gpcScript.PlaySpearSplash();
		}
	}
}
