using UnityEngine;

// A stage object: Go starts it; Restart puts it back where it stood, stopped; ClearStage stops it.
public class ObjectBase : MonoBehaviour {

	Vector3 startPosition;
	Quaternion startRotation;

	void Awake()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	public void Go()
	{
		if(animation) animation.Play();
	}

	public void Restart()
	{
		ClearStage();
		transform.position = startPosition;
		transform.rotation = startRotation;
	}

	public void ClearStage()
	{
		if(animation) animation.Stop();
		if(rigidbody) rigidbody.velocity = Vector3.zero;
	}
}
