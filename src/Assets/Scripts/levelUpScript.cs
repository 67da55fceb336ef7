/*
 * Plays a one-shot level-up animation: each frame the object shrinks from scale 5, starts spinning
 * faster once small, then fades out. When fully transparent it tells gamePlayScript via
 * LevelUpPlayed, restores its start values and deactivates itself until Play turns it back on.
 */
using UnityEngine;

public class levelUpScript : MonoBehaviour 
{

#region private_vars
	gamePlayScript gpcScript = null;
	float levelUpScale = 5f;
	float levelUpRot = 0f;
	float levelUpAlpha = 1f;
	float levelUpRotMult = 1f;
	
	bool inUse = false;
#endregion
	
#region start_loop
	void Start()
	{
		gpcScript = FindObjectOfType<gamePlayScript>();
	}
#endregion
	
#region accessors
	public bool IsInUse()
	{
		return inUse;
	}
#endregion
	
#region update_loop
	void Update()
	{
		// Shrinks 2.5 units per second, so scale 5 reaches 1.15 after about 1.54 s and 0.9 after
		// about 1.64 s.
		levelUpScale -= (Time.deltaTime*1.25f*2);
		if(levelUpScale<1.15f)
		{
			levelUpRot += levelUpRotMult;
			// Spin speed grows by one degree per frame, capped at 50 degrees per frame.
			levelUpRotMult += 1f;
			levelUpRotMult = Mathf.Clamp(levelUpRotMult,1f,50f);
		}
		if(levelUpRot>180)
		{
			levelUpRot -= 360f;
		}
		if(levelUpScale<0.9f)
		{
			levelUpAlpha -= Time.deltaTime;
			if(levelUpAlpha < 0)
			{
				gpcScript.LevelUpPlayed();

				// Restoring the start values lets the next Play run the same animation.
				levelUpRot = 0f;
				levelUpAlpha = 1f;
				levelUpScale = 5f;
				levelUpRotMult = 1f;
				
				gameObject.SetActive(false);
			}
		}
		
		levelUpScale = Mathf.Clamp(levelUpScale,0f,10f);
		transform.localScale = new Vector3(levelUpScale,levelUpScale,levelUpScale);
		
		GetComponent<Renderer>().material.color = new Color(1f,1f,1f,levelUpAlpha);
		
		transform.eulerAngles = new Vector3(0f,0f,levelUpRot);
	}
#endregion
	
#region event_handlers
	public void Play()
	{
		gameObject.SetActive(true);
	}
#endregion
}
