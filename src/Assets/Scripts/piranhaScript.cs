/*
 * Piranha that starts invisible at a random small scale and, on Jump, plays a timed leap between
 * two splashes, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class piranhaScript : MonoBehaviour {

	public GameObject splash;
	
	void Start () {
		TweenAlpha.Begin(gameObject,0f,0f);
		
		float scale = helpers.RandomBetween(0.075f,0.115f);
		transform.localScale = new Vector3(scale,scale,scale);
	
	}
	
	void Update () {
	
	}
	
	public void Jump()
	{
		StartCoroutine(InitiateJump());
		// The 3 s destroy delay outlasts the coroutine, which runs about 0.75 s.
		Destroy(gameObject,3f);
	}
	
	/// <summary>
	/// Both position tweens take their target from the current position. The rise ends before the
	/// fall begins, so the fall of 1.25 returns the fish to origPos, where the second splash is
	/// placed.
	/// </summary>
	private IEnumerator InitiateJump()
	{
		
		Vector3 origPos = transform.position;
		
		GameObject tmp = Instantiate(splash);
		tmp.transform.position = transform.position;		
	
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(gameObject,0.1f,1f);
		TweenPosition.Begin(gameObject,0.25f,new Vector3(transform.position.x,(transform.position.y+1.25f),transform.position.z));
	
		
		yield return new WaitForSeconds(0.2f);
		TweenRotation.Begin(gameObject,0.15f,Quaternion.Euler(new Vector3(0f,0f,90f)));
		
		
		yield return new WaitForSeconds(0.125f);
		TweenPosition.Begin(gameObject,0.2f,new Vector3(transform.position.x,(transform.position.y-1.25f),transform.position.z));
		
		
			
		yield return new WaitForSeconds(0.125f);
		GameObject tmp2 = Instantiate(splash);
		tmp2.transform.position = origPos;	
		
		
		TweenAlpha.Begin(gameObject,0.15f,0f);
		yield return new WaitForSeconds(0.2f);
	}
}
