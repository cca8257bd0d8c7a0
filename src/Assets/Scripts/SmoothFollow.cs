using UnityEngine;

// Keeps the camera behind and above the target, looking at it; a drag turns the view around the target.
public class SmoothFollow : MonoBehaviour {

	public Transform target;
	public float distance = 20f;
	public float height = 8f;
	public float dragSpeed = 0.5f;	// degrees per pixel

	float dragAngle = 0;
	float dragStartAngle;
	Vector2 dragStart;
	bool forward = true;

	public void ChangeDistance(float distance)
	{
		this.distance = distance;
	}

	public void DragStart(Vector2 position)
	{
		dragStart = position;
		dragStartAngle = dragAngle;
	}

	public void Drag(Vector2 position)
	{
		dragAngle = dragStartAngle + (position.x - dragStart.x) * dragSpeed;
	}

	public void DragEnd()
	{
		dragStartAngle = dragAngle;
	}

	public void ChangeDirection(bool forward)
	{
		this.forward = forward;
	}

	void LateUpdate()
	{
		if(target == null) return;

		float angle = target.rotation.eulerAngles.y + dragAngle + (forward ? 0 : 180);
		Quaternion rot = Quaternion.Euler(0, angle, 0);
		transform.position = target.position - rot * Vector3.forward * distance + Vector3.up * height;
		transform.rotation = Quaternion.Euler(Mathf.Atan2(height, distance) * Mathf.Rad2Deg, angle, 0);
	}
}
