/*
 * Shows one island figure with the head sprite at headColor, which must be a valid index, fading
 * it in from transparent over 0.25 s.
 */
using UnityEngine;

public class IslandGuyScript : MonoBehaviour
{
	public int headColor;
	public Sprite[] swimmerHeads;
	public SpriteRenderer headSR;

	public void Init()
	{
		headSR.sprite = swimmerHeads[headColor];
		gameObject.SetActive(true);
		TweenAlpha.Begin(gameObject, 0f, 0f);
		TweenAlpha.Begin(gameObject, 0.25f, 1f);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
