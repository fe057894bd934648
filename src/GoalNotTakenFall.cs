/*
 * Throws an object along a random, accelerating path once init is called; until then Update does
 * nothing. init draws a speed and an acceleration for each axis from fixed ranges, and Update
 * integrates them each frame with Time.deltaTime.
 */
using UnityEngine;

public class GoalNotTakenFall : MonoBehaviour {
	float speedFallZ;
	float speedFallY;
	float speedFallX;
	float accFallZ;
	float accFallY;
	float accFallX;
	bool started;
	// Use this for initialization
	void Start () {
	
	}
	
	float speedFallXMin = -5f;
	float speedFallXMax = -2f;
	float speedFallYMin = -9f;
	float speedFallYMax = 9f;
	float speedFallZMin = 10f;
	float speedFallZMax = 15f;

	float accFallXMin = -3f;
	float accFallXMax = -1.5f;
	float accFallYMin = 12f;
	float accFallYMax = -12f;
	float accFallZMin = -10f;
	float accFallZMax = -7f;

	public void init() {
		// A second call keeps the first path.
		if (started) {
			return;
		}
		speedFallZ = (speedFallZMin + Random.value * (speedFallZMax-speedFallZMin));
		// The Z speed is scaled to 17 to 25.5 and made negative; Update negates it again, so the
		// object moves toward +Z.
		speedFallZ = -Mathf.Abs(speedFallZ)*1.7f;
		speedFallY = speedFallYMin + Random.value * (speedFallYMax-speedFallYMin);
		speedFallX = speedFallXMin + Random.value * (speedFallXMax-speedFallXMin);

		accFallX = accFallXMin + Random.value * (accFallXMax-accFallXMin);
		accFallY = accFallYMin + Random.value * (accFallYMax-accFallYMin);
		accFallZ = accFallZMin + Random.value * (accFallZMax-accFallZMin);
		// Each acceleration takes the sign of its speed, so every axis speeds up instead of
		// slowing and turning back.
		if (speedFallX>0) {
			accFallX = Mathf.Abs(accFallX);
		} else {
			accFallX = -Mathf.Abs(accFallX);
		}
		if (speedFallY>0) {
			accFallY = Mathf.Abs(accFallY);
		} else {
			accFallY = -Mathf.Abs(accFallY);
		}
		if (speedFallZ>0) {
			accFallZ = Mathf.Abs(accFallZ);
		} else {
			accFallZ = -Mathf.Abs(accFallZ);
		}
		started = true;
	}

	// Update is called once per frame
	void Update () {
		if (!started) {
			return;
		}
		float dt = Time.deltaTime;
		speedFallX += accFallX * dt;
		speedFallY += accFallY * dt;
		speedFallZ += accFallZ * dt;
		transform.position += new Vector3(0f, 0f, -speedFallZ * dt);
		transform.position += new Vector3(0f, speedFallY * dt, 0f);
		transform.position += new Vector3(speedFallX * dt, 0f, 0f);
	}
}
