// Small working replacement of the Tweener asset the scripts use (Play(name)). Not the asset: the scene gives
// it named tweens (what each one does to its object), and Play runs the one named.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tweener : MonoBehaviour
{
	public Dictionary<string, Action<GameObject>> tweens = new Dictionary<string, Action<GameObject>>();

	public void Play(string name)
	{
		if (tweens.TryGetValue(name, out var tween)) tween(gameObject);
		else Debug.LogWarning("Tweener on " + gameObject.name + " has no tween named " + name);
	}
}
