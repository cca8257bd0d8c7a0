/*
 * Plays this object's SoundEnvironment on collisions and triggers. In rigidMode, being hit by the
 * target object switches the body to a dynamic one with gravity.
 */
using UnityEngine;

public class CollisionController : MonoBehaviour {
	
	public GameObject target;
	public int demage;
	public bool rigidMode = false;	
	public float volume;
	public bool showDebug = false;
	
	// Use this for initialization
	void Start () {
		if(audio)
		{
			volume = audio.volume;
		}	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnCollisionEnter(Collision coll)
    {
		DebugPrint("OnCollisionEnter : " + coll.gameObject.name);
		
		SoundEnvironment sv = GetComponent<SoundEnvironment>();
		if(sv != null)
		{
			float velocity = rigidbody.velocity.sqrMagnitude;
			// Volume grows with squared speed. For example, a velocity of 5 gives 25 / 10 = 2.5.
			float vol = velocity / 10f;
			
			
			sv.Play(true, vol);
		}
		
		if(rigidMode && target == coll.gameObject)
		{
			// Turning off isKinematic hands the object to the physics engine from this point on.
			gameObject.rigidbody.useGravity = true;
			gameObject.rigidbody.isKinematic = false;
		}
    }
	
	void OnTriggerEnter(Collider collider)
	{
		SoundEnvironment sv = GetComponent<SoundEnvironment>();
		if(sv != null)
			sv.Play(true, 1.0f);
	}
	
	void OnTriggerExit(Collider collider)
	{
	}	
	
	void DebugPrint(string text)
	{				
		if(showDebug)
		{
			Debug.Log(text);			
		}
	}
		
}
