/*
 * Each physics step, unless the GameController is missing or stopped, takes the speed along the
 * car's facing, applies throttle (signed by gear), reverse and a brake that stops at zero, clamps
 * it, turns the car by handle angle times speed, and writes the velocity back keeping its vertical
 * part. Booster pushes once and lifts the cap until boosting, counting down from boostTime, runs
 * out; Restart restores the pose Awake saved. Hitting an object with a CollisionController passes
 * its damage to Crash.
 */
using UnityEngine;

public class Car : MonoBehaviour {

	public int addLife = 0;

	public float accel = 8f;		// m/s per second
	public float brake = 20f;
	public float maxSpeed = 15f;
	public float boostSpeed = 10f;
	public float boostTime = 1f;
	public float turnRate = 0.03f;	// degrees per metre for each degree of the handle

	Vector3 startPosition;
	Quaternion startRotation;
	float boosting = 0;

	void Awake()
	{
		// GameController 가 stage 를 로드하는 동안 static 으로 가지고 있음
		DontDestroyOnLoad(gameObject);
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	public void Restart()
	{
		transform.position = startPosition;
		transform.rotation = startRotation;
		rigidbody.velocity = Vector3.zero;
		boosting = 0;
	}

	public bool Booster()
	{
		if(0 < boosting) return false;

		boosting = boostTime;
		rigidbody.velocity = rigidbody.velocity + transform.forward * boostSpeed;
		return true;
	}

	void FixedUpdate()
	{
		GameController gc = Game.GameController;
		if(gc == null || gc.IsGameStop()) return;

		float dt = Time.fixedDeltaTime;
		float speed = Vector3.Dot(rigidbody.velocity, transform.forward);

		if(gc.IsDownAcc()) speed += (gc.GetGearD() ? accel : -accel) * dt;
		if(gc.IsDownBack()) speed -= accel * dt;
		if(gc.IsDownBreak()) speed = (0 < speed) ? Mathf.Max(0, speed - brake * dt) : Mathf.Min(0, speed + brake * dt);

		float max = (0 < boosting) ? maxSpeed + boostSpeed : maxSpeed;
		// Reverse is capped at half of maxSpeed: with the defaults speed stays within -7.5..15, or
		// -7.5..25 while boosting.
		speed = Mathf.Clamp(speed, -maxSpeed / 2, max);
		boosting -= dt;

		transform.rotation = transform.rotation * Quaternion.AngleAxis(gc.GetAngleHandler() * turnRate * speed * dt, Vector3.up);
		rigidbody.velocity = transform.forward * speed + new Vector3(0, rigidbody.velocity.y, 0);
	}

	void OnCollisionEnter(Collision coll)
	{
		CollisionController cc = coll.gameObject.GetComponent<CollisionController>();
		if(cc != null) {
			Game.GameController.Crash(cc.demage);
		}
	}
}
