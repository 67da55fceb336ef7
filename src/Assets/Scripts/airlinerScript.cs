/*
 * Plays a scripted airliner crash. Play resets the plane at x -12 and starts its smoke. Update
 * then steps through a small sequence: the plane flies in, the explosion fires, and the boomDelay
 * coroutine takes over, fading the plane, revealing the jumpers and setting step to 3. The jumpers
 * then tween down, and after WaitForJumpers advances the step, PanCamReady turns true.
 * SmallPanReady is set as soon as the jumpers start their descent.
 */
using UnityEngine;
using System.Collections;

public class airlinerScript : MonoBehaviour
{
	bool play = false;
	public GameObject al_plane;
	public GameObject al_boom;
	public GameObject al_smoke1;
	public GameObject al_smoke2;
	public GameObject[] jumpers;
	public AudioSource planeAudio;
	/// <summary>
	/// Sequence position: 0 fly in, 1 explode, 2 drift until boomDelay sets 3, 3 send jumpers down,
	/// 4 start the wait, 5 idle while waiting, 6 raise panCam, 7 done.
	/// </summary>
	int step;
	bool panCam =false;
	bool smallPan = false;
    private gamePlayScript gpcScript;

	void Start ()
	{
        gpcScript = FindObjectOfType<gamePlayScript>();
        foreach (GameObject g in jumpers)
		{
			TweenAlpha.Begin(g,0,0);
			g.SetActive(false);
		}
		Vector3 planePos = new Vector3(-12f,4.17f,-2f);
		al_plane.transform.localPosition = planePos;
		TweenAlpha.Begin(al_plane,0,1);

		planeAudio.volume = 0f;
		planeAudio.Stop();
		}

	public void Play()
	{
		step = 0;
		panCam = false;
		play = true;
		smallPan = false;
		Vector3 planePos = new Vector3(-12f,4.17f,-2f);
		al_plane.transform.localPosition = planePos;
		TweenAlpha.Begin(al_plane,0,1);
		al_smoke1.GetComponent<ParticleSystem>().Play();
		al_smoke2.GetComponent<ParticleSystem>().Play();
		foreach (GameObject g in jumpers)
		{
			TweenAlpha.Begin(g,0,0);
			g.SetActive(false);
		}
		if (!gpcScript.IsMuted())
		{
		planeAudio.Play();
			TweenVolume.Begin(planeAudio.gameObject, 0.15f, 1f);
		}

	}
	void Update ()
	{
		if (play)
		{
			if (step == 0)
			{
				Vector3 planePos = al_plane.transform.localPosition;
				planePos.x += (Time.deltaTime*5);
				al_plane.transform.localPosition = planePos;
				// At 5 units per second from x -12, the plane reaches -0.75 after about 2.25
				// seconds.
				if (planePos.x >= -0.75f)
				{
					step++;
				}
			}
			if (step == 1)
			{
				step ++;
				al_smoke1.GetComponent<ParticleSystem>().Stop();
				al_smoke2.GetComponent<ParticleSystem>().Stop();
				al_boom.GetComponent<ParticleSystem>().Play();
				gpcScript.PlayAirPlaneBoom();
				planeAudio.Stop();
				StartCoroutine(boomDelay());
			}
			if (step == 2)
			{
				Vector3 planePos = al_plane.transform.localPosition;
				planePos.x += (Time.deltaTime*2);
				al_plane.transform.localPosition = planePos;

			}
			if (step == 3)
			{
				smallPan = true;
				foreach (GameObject j in jumpers)
	            {
	                Vector3 temp = j.transform.position;
	                temp.y += -3f;
	                TweenPosition.Begin(j, 10f, temp);
	            }
	            step++;
			}
			if (step == 4)
			{
				step ++;

				// Step is already 5 here, so Update does nothing until the coroutine adds one
				// after 2.75 seconds, reaching 6.
				StartCoroutine(WaitForJumpers());
			}
			if (step == 6)
			{
				panCam = true;
				step ++;
			}
		}
	}
	public bool PanCamReady()
	{
		return panCam;
	}
	public bool SmallPanReady()
	{
		return smallPan;
	}
	IEnumerator WaitForJumpers()
    {
        yield return new WaitForSeconds(2.75f);
		step ++;
    }
	IEnumerator boomDelay()
	{
		yield return new WaitForSeconds (0.35f);
		TweenAlpha.Begin(al_plane, 0.055f, 0f);
		yield return new WaitForSeconds (0.2f);
		gpcScript.PlayScreams();
        yield return new WaitForSeconds (0.15f);
		foreach (GameObject g in jumpers)
		{
			g.SetActive(true);
			TweenAlpha.Begin(g,1,1);
		}
		// This is set directly rather than incremented, which ends the step 2 drift about 0.7
		// seconds (0.35 + 0.2 + 0.15) after the explosion. The remaining sounds play while the
		// jumper steps continue.
		step = 3;
		yield return new WaitForSeconds (0.75f);
        gpcScript.PlayScreams2();
		yield return new WaitForSeconds (2.35f);
		gpcScript.PlaySting();
	}
}
