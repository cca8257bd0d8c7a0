/*
 * Plays the intro camera animation. Update then polls it each frame and, once it stops, disables
 * the camera and calls GameController.FinishedIntroCamera.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	
	public bool isPlaying = false;
	
	public void Play()
	{
		animation.Play();
		isPlaying = true;
	}
	
	public void Disable()
	{
		camera.enabled = false;
		isPlaying = false;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!isPlaying) return;
		
		if(!animation.isPlaying)
		{
			camera.enabled = false;
			// Clearing the flag makes sure FinishedIntroCamera is called only once per Play.
			isPlaying = false;

			GameController gc = (GameController)GameObject.Find("GameController").GetComponent(typeof(GameController));
			gc.FinishedIntroCamera();
		}
	}
}
