/*
 * Drives the menu camera around the map center while the home screen is shown. deactivate hides
 * the parent object, restores the camera pose saved in Start and pauses the game; activate
 * reverses this and restarts the timer. Update picks an orbit by ANIMATION_NUMBER and turns the
 * camera toward a point circling the map center.
 */
using UnityEngine;

public class HomePlayer : MonoBehaviour {

    private static HomePlayer _instance = null;

	public GameObject cam;
	public GameObject parent;

	public Vector3 cameraPosStart;
	public Quaternion cameraRotStart;
	public bool moveCam = true;
	public float zCamera = -4f;

	private Vector3 circleCenter;
	private float timeStart;
	public int ANIMATION_NUMBER;
    public static bool once = false;

	public static HomePlayer instance {
		get {
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	void Start() {
		// The first instance to start becomes the shared one; later ones leave it unchanged.
		if (_instance == null) {
			_instance = this;
		}

		cameraPosStart = cam.transform.position;
		cameraRotStart = cam.transform.rotation;
		ANIMATION_NUMBER = 0;
	}

	public void deactivate() {
		parent.SetActiveRecursively(false);
		Camera.main.transform.position = cameraPosStart;
		Camera.main.transform.rotation = cameraRotStart;
		moveCam = false;
		GameManager.instance.paused = true;
	}

	public void activate() {
		if (moveCam) {
			// moveCam starts true, so activate has an effect only after deactivate has cleared it.
			return;
		}
		GameManager.instance.paused = false;
		parent.SetActiveRecursively(true);
		GameManager.instance.putCameraToStartNow();
		Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, zCamera);
		timeStart = Timer.getTime();
		moveCam = true;
		ANIMATION_NUMBER=1;
		// Places the camera in this same frame.
		Update();
	}

	float circleRadius = 3f;
	float DELAY = 180f;

	void Update() {

		if (!moveCam) {
			return;
		}




		if (ANIMATION_NUMBER % 3 == 1) {
			float R = 10f;
			float speed = 0.15f;
			// Radius 10 orbit at 0.15 rad/s, one lap about every 42 seconds.
			Camera.main.transform.position = GameManager.instance.getMapCenter() + new Vector3(0f, 0f, -10f) + R * new Vector3(Mathf.Cos(Timer.getTime()*speed), Mathf.Sin(Timer.getTime()*speed), 0f);
			circleRadius = 0;
		} else if (ANIMATION_NUMBER % 3 == 2) {
			float R = 5f;
			float speed = 0.1f;
			Camera.main.transform.position = GameManager.instance.getMapCenter() + new Vector3(0f, 0f, -10f) + R * new Vector3(Mathf.Cos(Timer.getTime()*speed), Mathf.Sin(Timer.getTime()*speed), 0f);
			circleRadius = 1.5f;
		} else {
			circleRadius = 3f;
		}
		
		// The angle is scaled by 2π twice. Example: 90 of 180 seconds gives angle π and lookAngle
		// 2π², so the look point circles faster than once per 180 seconds.
		float angle = (2 * Mathf.PI) * (Timer.getTime() - timeStart) / DELAY;
		float lookAngle = (2 * Mathf.PI) * (angle);
		Vector3 lookAt = new Vector3(circleRadius * Mathf.Cos(lookAngle), circleRadius * Mathf.Sin(lookAngle), 0f);
		lookAt += GameManager.instance.getMapCenter();
		Camera.main.transform.LookAt(lookAt, Vector3.back);
		
		// With once set, the camera is placed for a single frame and then stops moving.
		if (once) {
			moveCam = false;
		}
	}

	public void moveRight() {
		
	}
}
