using UnityEngine;

public class comboScript : MonoBehaviour
{
    float UpScale = 5f, UpAlpha = 1.0f, UpRot = 0, UpRotMult = 1;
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
        UpScale -= Time.deltaTime*5;
        if (UpScale < 1.15f)
        {
            UpRot += UpRotMult;
            UpRotMult ++;
            UpRotMult = Mathf.Clamp(UpRotMult, 1, 50);
        }
        if (UpRot > 180)
        {
            UpRot -= 360;
        }
        if (UpScale < 0.9f)
        {
            UpAlpha -= Time.deltaTime * 3;
            if (UpAlpha < 0f)
            {
                UpRot = 0;
                UpAlpha = 1f;
                UpScale = 5f;
                UpRotMult = 1;
                inUse = false;
                gameObject.SetActive(false);
            }
        }
        UpScale = Mathf.Clamp(UpScale, 0, 10);
        transform.localScale = new Vector3(UpScale, UpScale, UpScale);
        GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, UpAlpha);
    }
	public void Play()
    {
        inUse = true;
        gameObject.SetActive(true);
    }
}
