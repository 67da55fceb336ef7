/*
 * Animates a combo popup each frame. It shrinks from scale 5, starts spinning at a growing rate
 * once below 1.15, and fades out below 0.9. When it is fully transparent, it restores its starting
 * values and deactivates itself. Play reactivates it, and IsInUse reports whether a cycle is
 * running.
 */
using UnityEngine;

public class comboScript : MonoBehaviour
{
    float comboScale = 5f, comboAlpha = 1.0f, comboRot = 0, comboRotMult = 1;
	private gamePlayScript gpcScript;
	bool inUse = false;
	// Use this for initialization
	void Start ()
	{
        gpcScript = FindObjectOfType<gamePlayScript>();
	}
	public bool IsInUse()
	{
		return inUse;
	}
	void Update ()
    {
        comboScale -= Time.deltaTime*5;
        // At 5 units per second, the shrink from 5 to 1.15 takes about 0.77 seconds.
        if (comboScale < 1.15f)
        {
            comboRot += comboRotMult;
            comboRotMult ++;
            comboRotMult = Mathf.Clamp(comboRotMult, 1, 50);
        }
        if (comboRot > 180)
        {
            comboRot -= 360;
        }
        if (comboScale < 0.9f)
        {
            comboAlpha -= Time.deltaTime * 3;
            if (comboAlpha < 0f)
            {
                comboRot = 0;
                comboAlpha = 1f;
                comboScale = 5f;
                comboRotMult = 1;
                inUse = false;
                gameObject.SetActive(false);
            }
        }
        comboScale = Mathf.Clamp(comboScale, 0, 10);
        transform.localScale = new Vector3(comboScale, comboScale, comboScale);
        GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, comboAlpha);
    }
	public void Play()
    {
        inUse = true;
        gameObject.SetActive(true);
    }
}
