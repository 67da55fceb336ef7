/*
 * Reloads the gamePlay_Scene scene as soon as this object starts.
 */
using UnityEngine;

public class restartScript : MonoBehaviour {


	void Start () {
		Application.LoadLevel("gamePlay_Scene");
	}
	
	
	void Update () {
	
	}
}
