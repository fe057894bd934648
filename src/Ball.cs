/*
 * Moves the player ball through a grid of tile objects. hit is called with each touched tile and
 * acts on its FlipObject type character: it can bounce the ball back, start a quarter-circle turn,
 * open doors, teleport, move the camera or end the level. update must be called every frame with
 * the frame time; it blends the speed toward its target, plays the bounce and half-turn robot
 * animations, advances a quarter-turn arc, or otherwise moves the ball straight along direction.
 * hit only changes per-instance state (direction, the hitWall group, the qw group, lastObject),
 * and update turns that state into motion. Static flags for the key, the three colored buttons and
 * the bridges are shared by every Ball.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
	
	/// <summary>
	/// Cruise speed. update multiplies speeds by dt, so at 3 the ball covers 3 units per unit of
	/// dt, and at SUPERSPEED 12.5.
	/// </summary>
	private static float baseSPEED = 3f;
	private static float baseSPEEDRotation = 3f;
	/// <summary>
	/// Rate at which percentRotationActual grows per unit of dt during a quarter turn. At 3 an arc
	/// lasts 1/3 of a dt unit; at 12.5 it lasts 0.08.
	/// </summary>
	private float SPEEDRotation = Ball.baseSPEEDRotation;
	private const float SUPERSPEED = 12.5f;
	private static float SUPERSPEEDRotation = 12.5f;
	/// <summary>
	/// Target of the end-of-level blend, reached over 0.25 of Timer time from whatever speed the
	/// ball had when the blend started.
	/// </summary>
	private const float SPEEDEndLevel = 6f;
	
	public Material trailMat;
	
	/// <summary>
	/// Speed used for straight movement; update copies ACTUALSPEED into it on every unpaused frame.
	/// </summary>
	private float SPEED = Ball.baseSPEED;
	public GameObject psSmoke;
	/// <summary>
	/// Never cleared in this class, so each straight-movement frame overwrites the rotation with
	/// the quaternion for the current direction.
	/// </summary>
	private bool rotateForCam = true;
	/// <summary>
	/// Angle step per unit of dt passed to RotateAround when rotate is set.
	/// </summary>
	private static float SPEED_ROTATE = 20f;
	
	public GameObject robotUp;
	public GameObject robotDown;
	/// <summary>
	/// When set, update ends a bounce at once and snaps the rotation instead of animating the turn.
	/// </summary>
	private bool superSpeed;
	/// <summary>
	/// Bounce state, written by hit and switchDirection and read by update. The ball's rotation
	/// lerps from hitWallTurnFrom to hitWallTurnTo over hitWallDelay of Timer time, starting at
	/// hitWallTime. Meanwhile robotDown spins a half turn whose sign follows hitWallFrontClockWise,
	/// and only when hitWallFront is set.
	/// </summary>
	public bool hitWall;
	public bool hitWallFront;
	public bool hitWallFrontClockWise;
	public Quaternion hitWallTurnTo;
	public Quaternion hitWallTurnFrom;
	public float hitWallTime;
	public float hitWallSpeed;
	/// <summary>
	/// Public, so the value set on the component can replace this default.
	/// </summary>
	public float hitWallDelay = 20.5f;
	private bool rotate;
	/// <summary>
	/// Length in Timer time of the running speed blend, computed by accelerateToSuperSpeed.
	/// </summary>
	private float DELAYACCELERATE;
	private float timeStartAccelerate;
	private bool changeSpeed;
	/// <summary>
	/// Time a full change between baseSPEED and SUPERSPEED takes; partial changes get a
	/// proportional share of it.
	/// </summary>
	private float DELAYACCELERATEBASE = 0.25f;
	private float ACTUALSPEED = Ball.baseSPEED; //12.5 max
	//use this variable for smooth change speed
	
	private bool changeSpeedToSuper;
	/// <summary>
	/// update checks this before changeSpeedToSuper, so an end-level blend wins over the boost
	/// flag.
	/// </summary>
	private bool changeSpeedToEndLevel;
	private float speedBeforeChangeToSpeedEndLevel;
	
	/// <summary>
	/// Progress through the current quarter-turn arc, from 0 at entry to above 1 at completion.
	/// switchDirectionBackFromInTurn mirrors it when the arc is reversed.
	/// </summary>
	private float percentRotationActual;
	
	/// <summary>
	/// Half turn of robotUp, played when the user reverses inside an arc. It lasts do180Delay from
	/// do180Time, and all other motion is frozen meanwhile.
	/// </summary>
	private bool do180;
	private float do180Time;
	private float do180Delay;
	
	
	/// <summary>
	/// Orientation for each heading: QR for '&gt;', QL for '&lt;', QU for '^' and QD for 'v'.
	/// getDirection, launch and the arc code all rely on this mapping.
	/// </summary>
	public Quaternion QR = Quaternion.Euler(new Vector3(0, 90, 270));
	public Quaternion QL = Quaternion.Euler(new Vector3(0, 270, 90));
	public Quaternion QU = Quaternion.Euler(new Vector3(270, 0, 0));
	public Quaternion QD = Quaternion.Euler(new Vector3(90, 180, 0));
	
	/// <summary>
	/// Current heading, one of 'v', '^', '&lt;' or '&gt;'. Any other character makes update move
	/// nothing in the straight-movement step.
	/// </summary>
	public char direction;
	/// <summary>
	/// Auto-flip tile the ball is still crossing. Its state is switched by the next hit on a
	/// different tile.
	/// </summary>
	public GameObject autoFlipObject;
	public bool autoFlipWaitForLeave = false;
	
	/// <summary>
	/// These statics are shared by every Ball, and this class only ever sets them to true.
	/// </summary>
	public static bool levelKeyFound = false;
	/// <summary>
	/// Most recent tile handled by hit. A repeated hit on the same tile is ignored, which stops a
	/// tile that stays in contact from firing every frame.
	/// </summary>
	public GameObject lastObject;
	//cause it becomes last, the current of last is lastLast
	public GameObject lastLastObject;
	public static bool buttonRedActivated = false;
	public static bool buttonBlueActivated = false;
	public static bool buttonYellowActivated = false;
	public static bool bridgesAdded = false;
	
	/// <summary>
	/// Heading the ball had when it passed an open colored door, stored together with
	/// Mapp.instance.lastSpawn.
	/// </summary>
	public static char savedDirection;
	/// <summary>
	/// Set while a user-requested reversal is playing, so further user requests are ignored until
	/// the bounce or the half turn ends.
	/// </summary>
	public bool switchDirectionFromUser=false;
	/// <summary>
	/// Quarter-turn arc state. While qwIn is set, update moves the ball along a quarter circle
	/// around qwObj from the qwFrom side to the qwTo side and skips straight movement, and hit
	/// ignores collisions.
	/// </summary>
	public bool qwIn = false;
	GameObject qwObj;
	float qwDelay;
	char qwFrom;
	char qwTo;
	/// <summary>
	/// Marks an arc started by a mirror tile rather than a quarter wall; it is cleared when the arc
	/// ends.
	/// </summary>
	public bool qwInIsFromFlip=false;
	
	// Use this for initialization
	void Start () {
    }
	
	/// <summary>
	/// Drops any arc, bounce, speed blend or half turn in progress. Position, direction and
	/// rotation are left unchanged, so the ball continues in plain straight movement.
	/// </summary>
	public void resetActualMove(){
		qwIn=false;
		qwInIsFromFlip=false;
		hitWall = false;
		changeSpeed = false;
		switchDirectionFromUser = false;
		do180 = false;
		percentRotationActual = 0;
	}
	
	/// <summary>
	/// Stores the flag that makes update skip the bounce animation, then starts the matching speed
	/// change, immediately when now is set.
	/// </summary>
	public void activateSuperSpeed(bool superSpeed, bool now=false) {
		this.superSpeed = superSpeed;
		if (this.superSpeed) {
			accelerateToSuperSpeed(true, now);
		}
		else {
			accelerateToSuperSpeed(false, now);
		}
	}
	
	/// <summary>
	/// With now, speed and arc rate jump straight to their targets. Otherwise a timed blend is
	/// armed for update, aimed at SPEEDEndLevel when toSpeedEndLevel is set, else at SUPERSPEED or
	/// baseSPEED.
	/// </summary>
	public void accelerateToSuperSpeed(bool superSpeed, bool now=false,bool toSpeedEndLevel=false) {
		if (now) {
			// Clearing changeSpeed keeps a blend that is still running from overwriting the values
			// set here.
			changeSpeed = false;
			if (superSpeed) {
				ACTUALSPEED = SUPERSPEED;
				SPEEDRotation = SUPERSPEEDRotation;
			}
			else {
				ACTUALSPEED = baseSPEED;
				SPEEDRotation = baseSPEEDRotation;
			}
		}
		else {
			
			// Reset on every timed request, so an older end-level blend cannot override a newer
			// boost or slowdown.
			changeSpeedToEndLevel = false;
			if(toSpeedEndLevel){
				changeSpeedToEndLevel=true;
				DELAYACCELERATE = 0.25f;
				// Unlike the other two, the end-level blend starts from the speed at this moment,
				// and it leaves SPEEDRotation alone until it finishes.
				speedBeforeChangeToSpeedEndLevel = ACTUALSPEED;
			}
			else if(superSpeed){
				changeSpeedToSuper = true;
				// Duration scales with the distance still to go. From 3 it is 0.25 * 9.5 / 9.5 =
				// 0.25; from 7.75 it is 0.25 * 4.75 / 9.5 = 0.125; at 12.5 it is 0.
				DELAYACCELERATE = DELAYACCELERATEBASE * (SUPERSPEED-ACTUALSPEED) / (SUPERSPEED - baseSPEED);
			}
			else{
				changeSpeedToSuper = false;
				DELAYACCELERATE = DELAYACCELERATEBASE * (ACTUALSPEED-baseSPEED) / (SUPERSPEED - baseSPEED);
			}
			// Blend start time; update measures progress against the same Timer.
			timeStartAccelerate = Timer.getTime();
			changeSpeed = true;
		}
	}
	
	/// <summary>
	/// Runs once per frame in this order: speed blend, pause check, end of bounce, half turn,
	/// bounce animation or snap, quarter-turn arc, then straight movement. The half turn and the
	/// arc each return early, so at most one of them moves the ball in a frame.
	/// </summary>
	public void update (float dt)
	{
		// Smoke scales with speed: 1.8 * 3 = 5.4 at cruise and 1.8 * 12.5 = 22.5 at full boost.
		psSmoke.GetComponent<ParticleSystem>().emissionRate = 1.8f * ACTUALSPEED;
		
		if(changeSpeed){
			float percent;
			// A zero duration is not divided by; percent is held at 1 instead. The blend then
			// gives the target value, but because 1 is not above 1, changeSpeed stays set.
			if(DELAYACCELERATE == 0){
				percent = 1;
			}
			else {
				percent = (Timer.getTime() - timeStartAccelerate) / DELAYACCELERATE;
			}
			// Once past the end, the exact targets are written.
			if (percent > 1) {
				changeSpeed = false;
				if(changeSpeedToEndLevel){
					ACTUALSPEED = SPEEDEndLevel;
					SPEEDRotation = SUPERSPEEDRotation;
				}
				else if(changeSpeedToSuper){
					ACTUALSPEED = SUPERSPEED;
					SPEEDRotation = SUPERSPEEDRotation;
				}
				else{
					ACTUALSPEED = baseSPEED;
					SPEEDRotation = baseSPEEDRotation; 
				}
			}
			else {
				// During the blend, boost and cruise run over the whole base-to-super range with
				// percent. The end-level blend runs from the speed recorded at its start to 6.
				if(changeSpeedToEndLevel){
					ACTUALSPEED = Mathf.Lerp(speedBeforeChangeToSpeedEndLevel,SPEEDEndLevel,percent);
				}
				else if(changeSpeedToSuper){
					ACTUALSPEED = Mathf.Lerp(baseSPEED,SUPERSPEED,percent);
					SPEEDRotation = Mathf.Lerp(baseSPEEDRotation,SUPERSPEEDRotation,percent);
				}
				else{
					ACTUALSPEED = Mathf.Lerp(SUPERSPEED,baseSPEED,percent);
					SPEEDRotation = Mathf.Lerp(SUPERSPEEDRotation,baseSPEEDRotation,percent);
				}
			}
		}
		
		// The speed blend above runs before this check, so it keeps advancing while paused;
		// everything below is frozen.
		if (GameManager.instance.paused) {
			return;
		}
		
		// A bounce ends after hitWallDelay, or at once in super speed. robotDown is then snapped
		// to its final angle and any user reversal flag is released.
		if (hitWall) {
			if (Timer.getTime() - hitWallTime > hitWallDelay || superSpeed) {
				if (hitWallFront) {
					if (hitWallFrontClockWise) {
						robotDown.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
					}
					else {
						robotDown.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
					}
				}
				hitWall = false;
				if (switchDirectionFromUser) {
					switchDirectionFromUser = false;
				}
				hitWallFront = false;
			}
		}
		SPEED = ACTUALSPEED;
		
		// Half turn started by switchDirectionBackFromInTurn: robotUp turns from 0 to 180 degrees
		// around Y over do180Delay. At the end robotUp is reset to 0 and user input is accepted
		// again.
		if (do180) {
			float percentTime= (Timer.getTime() - do180Time) / do180Delay;
			if (percentTime > 1) {
				robotUp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				do180 = false;
				switchDirectionFromUser = false;
			}
			else {		
				robotUp.transform.localRotation = 
					Quaternion.Slerp(Quaternion.Euler(new Vector3(0, 0, 0)),
					                 Quaternion.Euler(new Vector3(0, 180, 0)),
					                 percentTime>1 ? 1 : percentTime);
			}
			// Returning here keeps the reversed arc on hold until the half turn finishes.
			return;
		}
		
		// During a bounce the straight movement below is skipped, because it checks hitWall. The
		// ball turns from hitWallTurnFrom to hitWallTurnTo, and both branches of the clockwise
		// test apply the same lerp.
		if (hitWall && !superSpeed) { // next to the wall T.T
			
			// Quaternion.Lerp clamps t to 0..1, so a percent above 1 just holds the end rotation
			// until the bounce is cleared.
			float percent=(Timer.getTime() - hitWallTime) / hitWallDelay;
			
			if (hitWallFrontClockWise) {
				this.transform.localRotation = Quaternion.Lerp(hitWallTurnFrom, hitWallTurnTo,percent);
			}
			else {
				this.transform.localRotation = Quaternion.Lerp(hitWallTurnFrom, hitWallTurnTo,percent);
			}
			
			if (hitWallFront) {
				if (hitWallFrontClockWise) {
					robotDown.transform.localRotation = 
						Quaternion.Slerp(Quaternion.Euler(new Vector3(0, 0, 0)),
						                 Quaternion.Euler(new Vector3(0, 180, 0)),
						                 percent>1 ? 1 : percent);
				}
				else {
					robotDown.transform.localRotation = 
						Quaternion.Slerp(Quaternion.Euler(new Vector3(0, 0, 0)),
						                 Quaternion.Euler(new Vector3(0, -180, 0)),
						                 percent>1 ? 1 : percent);
				}
			}
			
			SPEED = hitWallSpeed; // slowdown
		}
		else {
			// Outside a bounce the rotation is set to the last turn target every frame. The arc or
			// the straight movement below then overwrites it.
			this.transform.localRotation = hitWallTurnTo;
			
			if (hitWallFront) {
				if (hitWallFrontClockWise) {
					robotDown.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
				}
				else {
					robotDown.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				}
			}
		}
		if (qwIn) {
			// Progress is frame-rate independent: at SPEEDRotation 3 and dt 0.02, each frame adds
			// 0.06.
			percentRotationActual+=SPEEDRotation*dt;
			// On completion the ball snaps to the qwTo edge of qwObj, half a unit from its center,
			// and takes that side's orientation, so errors from the arc do not build up.
			if (percentRotationActual > 1) {
				qwIn = false;
				qwInIsFromFlip=false;
				switch (qwTo) {
				case '<':
					transform.position = qwObj.transform.position + new Vector3(-.5f, 0, 0);
					transform.localRotation = QL;
					break;
				case '>':
					transform.position = qwObj.transform.position + new Vector3(.5f, 0, 0);
					transform.localRotation = QR;
					break;
				case '^':
					transform.position = qwObj.transform.position + new Vector3(0, .5f, 0);
					transform.localRotation = QU;
					break;
				case 'v':
					transform.position = qwObj.transform.position + new Vector3(0, -.5f, 0);
					transform.localRotation = QD;
					break;
				}
				percentRotationActual=0;				
			}
			else {
				// Each of the eight from/to pairs traces a quarter circle of radius 0.5 about a
				// corner of qwObj, with angles in radians (1.5708 is pi/2, 3.1416 is pi, 4.7124 is
				// 3pi/2). For '^' to '<' the center is qwObj + (-0.5, -0.5). At percent 0 the
				// point is center + (0.5, 0) = qwObj + (0, -0.5), the bottom edge the ball entered
				// by; at 1 it is qwObj + (-0.5, 0), the left edge it leaves by. Pairs not listed,
				// such as qwFrom equal to qwTo, leave the ball still until the snap.
				if (qwFrom == '^' && qwTo=='<') {
					transform.localPosition = qwObj.transform.localPosition + new Vector3(-.5f, -.5f, 0) + .5f * new Vector3(Mathf.Cos(percentRotationActual*1.57079632679f),Mathf.Sin(percentRotationActual*1.57079632679f),0);
					transform.localRotation = Quaternion.Slerp(QU, QL,percentRotationActual);
				}
				if (qwFrom == '>' && qwTo=='v') {
					// Using 1 - percent sweeps the angle the other way. For '>' to 'v' the point
					// goes from qwObj + (-0.5, 0), the left edge, at 0 to qwObj + (0, -0.5), the
					// bottom edge, at 1.
					transform.localPosition = qwObj.transform.localPosition + new Vector3(-.5f, -.5f, 0) + .5f * new Vector3(Mathf.Cos( (1-percentRotationActual) *1.57079632679f),Mathf.Sin( (1-percentRotationActual) *1.57079632679f),0);
					transform.localRotation = Quaternion.Slerp(QR, QD,percentRotationActual);
				}
				if (qwFrom == 'v' && qwTo=='<') {
					transform.localPosition = qwObj.transform.localPosition + new Vector3(-.5f, .5f, 0) + .5f * new Vector3(Mathf.Cos(4.71238898038f +  (1-percentRotationActual)*1.57079632679f ),Mathf.Sin(4.71238898038f +  (1-percentRotationActual)*1.57079632679f ),0);
					transform.localRotation = Quaternion.Slerp(QD, QL,percentRotationActual);
				}
				if (qwFrom == '>' && qwTo=='^') {
					transform.localPosition = qwObj.transform.localPosition + new Vector3(-.5f, .5f, 0) + .5f * new Vector3(Mathf.Cos(4.71238898038f +  percentRotationActual*1.57079632679f ),Mathf.Sin(4.71238898038f +  percentRotationActual*1.57079632679f ),0);
					transform.localRotation = Quaternion.Slerp(QR, QU, percentRotationActual);
				}
				if (qwFrom == '^' && qwTo=='>') {
					transform.localPosition = qwObj.transform.localPosition + new Vector3(.5f, -.5f, 0) + .5f * new Vector3(Mathf.Cos(1.57079632679f + (1-percentRotationActual)*1.57079632679f ),Mathf.Sin(1.57079632679f + (1-percentRotationActual)*1.57079632679f ),0);
					transform.localRotation = Quaternion.Slerp(QU, QR, percentRotationActual);
				}
				if (qwFrom == '<' && qwTo=='v') {
					transform.localPosition = qwObj.transform.localPosition + new Vector3(.5f, -.5f, 0) + .5f * new Vector3(Mathf.Cos(1.57079632679f + (percentRotationActual)*1.57079632679f ),Mathf.Sin(1.57079632679f + (percentRotationActual)*1.57079632679f ),0);
					transform.localRotation = Quaternion.Slerp(QL, QD, percentRotationActual);
				}
				if (qwFrom == 'v' && qwTo=='>') {
					transform.localPosition = qwObj.transform.localPosition + new Vector3(.5f, .5f, 0) + .5f * new Vector3(Mathf.Cos(3.14159265359f + (percentRotationActual)*1.57079632679f ),Mathf.Sin(3.14159265359f + (percentRotationActual)*1.57079632679f ),0);
					transform.localRotation = Quaternion.Slerp(QD, QR, percentRotationActual);
				}
				if (qwFrom == '<' && qwTo=='^') {
					transform.localPosition = qwObj.transform.localPosition + new Vector3(.5f, .5f, 0) + .5f * new Vector3(Mathf.Cos(3.14159265359f+ (
						1-percentRotationActual
						)*1.57079632679f ),Mathf.Sin(3.14159265359f+ (
						1-percentRotationActual
						)*1.57079632679f),0);
					transform.localRotation = Quaternion.Slerp(QL, QU, percentRotationActual);
				}
			}
			// The arc replaces straight movement for this frame.
			return;
		}
		
		// Straight movement along direction. There is no translation while a bounce is playing.
		switch (direction) {
		case 'v':

			if (rotate) {
				transform.RotateAround(Vector2.right, -SPEED_ROTATE * dt);							
			}
			if (!hitWall) {
				transform.localPosition += new Vector3(0, -SPEED * dt, 0);
			}
			if (!hitWall && rotateForCam) {
				transform.localRotation = QD;
			}
			break;
		case '^':
			if (!hitWall) {
				transform.localPosition += new Vector3(0, SPEED * dt, 0);
			}
			if (!hitWall && rotateForCam) {
				transform.localRotation = QU;
			}
			if (!hitWall && rotate) {
				transform.RotateAround(Vector2.right, SPEED_ROTATE * dt);
			}
			break;
		case '<':
			if (!hitWall) {
				transform.localPosition += new Vector3(-SPEED * dt, 0, 0);
			}
			if (!hitWall && rotate) {
				transform.RotateAround(Vector2.up, SPEED_ROTATE * dt);
			}
			if (!hitWall && rotateForCam) {
				transform.localRotation = QL;
			}
			break;
		case '>':
			if (!hitWall) {
				transform.localPosition += new Vector3(SPEED * dt, 0, 0);
			}
			if (!hitWall && rotate) {
				transform.RotateAround(Vector2.up, -SPEED_ROTATE * dt);
			}
			if (!hitWall && rotateForCam) {
				transform.localRotation = QR;
			}
			break;
		}
	}
	
	/// <summary>
	/// Places the ball at pos facing direction and spawns the start particle under the map parent.
	/// Speed, bounce and arc state are not cleared here; resetActualMove does that.
	/// </summary>
	public void launch(char direction, Vector3 pos) {
		transform.position = pos;
        this.direction = direction;
		switch (direction) {
		case 'v':
			transform.localRotation = QD;
			break;
		case '^':
			transform.localRotation = QU;
			break;
		case '>':
			transform.localRotation = QR;
			break;
		case '<':
			transform.localRotation = QL;
			break;
		}

        //Spawn Cartoon
        GameObject obj = Spawner.Instantiate(GameManager.instance.instanceSpawnParticle);
        obj.transform.parent=Mapp.instance.parent;
		obj.transform.position = pos;
	}
	
	/// <summary>
	/// Shifts the history by one, so lastLastObject keeps the tile seen before the newest.
	/// </summary>
	public void setLastObject(GameObject obj){
		lastLastObject = lastObject;
		lastObject = obj;
		
	}
	
	/// <summary>
	/// Reacts to contact with a tile carrying a FlipObject. The special flags are tested first and
	/// each returns. Then the type character selects a branch; every branch compares the same
	/// single character, so at most one of them runs. Returns true only for the first spawn hit or
	/// an open colored door. magn is passed on to switchDirection.
	/// </summary>
	public bool hit(GameObject obj, float magn, bool fromWallSmallTurn = false) {
		// Contact with the same tile as last time is ignored, before even the auto-flip release
		// below.
		if (lastObject == obj) {
			return false;
		}
		// The first contact with another tile after an auto-flip switches that tile's state, only
		// now that the ball has left it.
		if (autoFlipWaitForLeave) {
			autoFlipWaitForLeave = false;
			autoFlipObject.GetComponent<FlipObject>().switchState();
		}
		// Collisions during an arc are dropped, after the auto-flip release above.
		if (qwIn) {
			return false;
		}		
		// Set before any type check, so every contact that passes the two guards is reported,
		// including types no branch handles.
		Mapp.instance.collisionFound = true;
        
        char flip = obj.GetComponent<FlipObject>().type;
        // 'M' only re-centers the camera on the start area named by startColor ('1' yellow, '2'
        // blue, '3' red), with camera following turned off. It records the tile directly, leaving
        // lastLastObject unchanged.
        if (flip == 'M')
        {
            GameManager.instance.cameraFollow = false;
            switch (Mapp.instance.startColor)
            {
                case '1':
                    GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerYellowColumn, Mapp.instance.centerYellowLine, 0),true,false);
                    break;
                case '2':
                    GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerBlueColumn, Mapp.instance.centerBlueLine, 0),true,false);
                    break;
                case '3':
                    GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerRedColumn, Mapp.instance.centerRedLine, 0),true,false);
                    break;
            }
            lastObject = obj;
            return false;
        }
		
        // Level goal: if the end-level tile's type is not '-', a mirror turn of that type starts
        // around this tile. Then the tile is recorded and win is called.
        if (obj.GetComponent<FlipObject>().changeLevel) { // gem
            SoundManager.instance.playSound(SoundType.SFX_Key,false);
            GameObject particle = Spawner.Instantiate(GameManager.instance.instanceSpawnParticle);
            particle.transform.parent = Mapp.instance.parent;
            particle.transform.position = obj.transform.position;
			if(Mapp.instance.flipEndLevel.GetComponent<FlipObject>().type!='-'){
				switchDirectionFromFlip(Mapp.instance.flipEndLevel.GetComponent<FlipObject>().type, obj);
			}
			setLastObject(obj);
            GameManager.instance.win();
            return false;
           
        }
        if (obj.GetComponent<FlipObject>().changePack) // end pack
        {
            GameObject particle = Spawner.Instantiate(GameManager.instance.instanceSpawnParticle);
            particle.transform.parent = Mapp.instance.parent;
            particle.transform.position = obj.transform.position;

			setLastObject(obj);
            GameManager.instance.atPackEnd();
            return false;

        }
		// Returns without recording the tile, so lastObject keeps its previous value.
		if (obj.GetComponent<FlipObject>().teleportEndPack) {
			GameManager.instance.atTeleportEndPack();
			return false;
		}
		// Plain walls reverse the ball with a bounce animation. The sound is suppressed while
		// withinHomePlayer is set.
		if (flip == '$' || flip == '-' || flip == '|' || flip == '1' || flip == '3' || flip == '2' || flip == '4') {
			if (!GameManager.instance.withinHomePlayer) {
                // '$' plays its own sound when the caller reports a small wall turn.
                if (flip == '$' && fromWallSmallTurn)
                {
                    SoundManager.instance.playSound(SoundType.SFX_WALLSMALLTURN, false);
                }
                else
                {
                    SoundManager.instance.playSound(SoundType.SFX_ROTATE90, false);
                }
			}
			// Heading left or down counts as clockwise; this picks the sign of robotDown's half
			// turn.
			if (direction == '<' || direction == 'v') {
				hitWallFrontClockWise = true;
			}
			else {
				hitWallFrontClockWise = false;
			}
		
			switchDirection(obj, magn);
			setLastObject(obj);
			hitWall = true;
			// Stamped after the turn is set, so the bounce animation in update starts from this
			// moment.
			hitWallTime = Timer.getTime();
			hitWallFront = true;
		}
		// Because && binds tighter than ||, 'A' reverses only vertical movers and 'a' only
		// horizontal ones; other headings pass through.
		if (flip == 'A' && (
			
				direction == '^' || direction == 'v'
				
				) || flip == 'a' && (
				
				direction == '<' || direction == '>'
				
				)) {
			if (!GameManager.instance.withinHomePlayer) {
				SoundManager.instance.playSound(SoundType.SFX_ROTATE90, false);
			}
			if (direction == '<' || direction == 'v') {
				hitWallFrontClockWise = true;
			}
			else {
				hitWallFrontClockWise = false;
			}
			switchDirection(obj, magn);
			setLastObject(obj);
			hitWall = true;
			hitWallTime = Timer.getTime();
			hitWallFront = true;

			setLastObject(obj);	
		}
		
		// Quarter walls start an arc instead of a bounce. A heading not in the wall's table keeps
		// its direction and only waits through the arc until the snap.
		if (flip == 'o' || flip == 'p' || flip == 'i' || flip == 'u') {

			switchDirectionFromQuarterWall(flip, obj);
			setLastObject(obj);
		}
		
		// Colored doors: with the matching button pressed, the ball passes, the camera moves to
		// the next area and true is returned. Otherwise the ball reverses like a wall, but without
		// hitWallFront, so robotDown does not spin, and the clockwise flag keeps its old value.
		if (flip == 'W') {
			if (buttonYellowActivated) {
				savedDirection = direction;
				Mapp.instance.lastSpawn = obj;
				centerCameraToNextSceneByDoor(obj, direction);
				setLastObject(obj);
				return true;
			}
            else
            {
                switchDirection(obj, magn);
                setLastObject(obj);
                hitWall = true;
                hitWallTime = Timer.getTime();
            }
		}
		if (flip == 'X') {
			if (buttonRedActivated) {
				setLastObject(obj);
				savedDirection = direction;
				Mapp.instance.lastSpawn = obj;
				centerCameraToNextSceneByDoor(obj, direction);
				
				return true;
			}
            else
            {
                switchDirection(obj, magn);
                setLastObject(obj);
                hitWall = true;
                hitWallTime = Timer.getTime();
            }
		}
		if (flip == 'Y') {

			if (buttonBlueActivated) {	
				setLastObject(obj);
				
				savedDirection = direction;
				Mapp.instance.lastSpawn = obj;
				centerCameraToNextSceneByDoor(obj, direction);
				return true;
			}
            else
            {
                switchDirection(obj, magn);
                setLastObject(obj);
                hitWall = true;
                hitWallTime = Timer.getTime();
            }
		}
		// The static bridgesAdded flag makes addBridgesToHoles run only once.
		if (flip == 'z') {
            if (!bridgesAdded)
            {
                addBridgesToHoles();
            }
			setLastObject(obj);
			
		}
		// The first press of a button reports to GameManager, marks the button used and opens its
		// door (blue 0, red 1, yellow 2). Later presses only keep the static flag set; the door
		// branches read that flag on later hits.
		if (flip == 'y') {
			if (!buttonBlueActivated) {
                GameManager.instance.activatedBlueButton();
                obj.GetComponent<FlipObject>().buttonUse();
				Mapp.instance.openDoor(0);
			}
			buttonBlueActivated = true;

			setLastObject(obj);
		}
		if (flip == 'x') {
			if (!buttonRedActivated) {
                GameManager.instance.activatedRedButton();
                obj.GetComponent<FlipObject>().buttonUse();
				Mapp.instance.openDoor(1);
			}
			buttonRedActivated = true;

			setLastObject(obj);
		}
		if (flip == 'w') {
			if (!buttonYellowActivated) {
                GameManager.instance.activatedYellowButton();
                obj.GetComponent<FlipObject>().buttonUse();
				Mapp.instance.openDoor(2);
			}
			buttonYellowActivated = true;
			setLastObject(obj);
		}
		
		if (flip == 'H') {
			setLastObject(obj);
		}
		if (flip == 'K') {
			
			// The key is taken once: it clears tutorial 1's key lock, opens door 3 through
			// foundKey, and sets levelKeyFound, which the exit door 'F'/'f' checks.
			if (!levelKeyFound) {
				if(!GameManager.instance.withinHomePlayer){
					if(Tuto.instance.ISATUTO==1 && Tuto.instance.lock_foundKey){
						Tuto.instance.lock_foundKey=false;
					}
				}
				foundKey(obj);
				levelKeyFound = true;
				obj.GetComponent<FlipObject>().caughtKey();
				if (!GameManager.instance.withinHomePlayer) {
				SoundManager.instance.playSound(SoundType.SFX_Key,false);
				}
			}

			setLastObject(obj);
			
			
		}
		if (flip == 'T') {
			if(!GameManager.instance.withinHomePlayer){
				if(Tuto.instance.ISATUTO==4 && Tuto.instance.lock_useTeleport){
					Tuto.instance.lock_useTeleport=false;
				}
			}
			teleport(obj, magn);
			// Recording the partner teleporter as lastObject keeps the arrival from sending the
			// ball straight back.
			setLastObject(obj.GetComponent<FlipObject>().otherTeleport);
			// Rebuilding the trail stops it from drawing a streak across the jump.
			resetTrailRenderer();

		}
		// 'E' only spawns a collision effect at the tile; no state changes and the tile is not
		// recorded.
		if (flip == 'E') {
			//play effect
			GameObject particle = Spawner.Instantiate(GameManager.instance.instanceWallCollideParticle);
			particle.transform.parent = Mapp.instance.parent;
			particle.transform.position = obj.transform.position;
			particle.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		
		if (flip == 'G') {
			if(!GameManager.instance.withinHomePlayer){
				if(Tuto.instance.ISATUTO==1 && Tuto.instance.lock_foundGem){
					Tuto.instance.lock_foundGem=false;
				}
			}
            obj.GetComponent<FlipObject>().caugthGoal(false,GameManager.instance.goalsCaugth);
		}
		
		if (flip == '^' || flip == '>' || flip == 'v' || flip == '<') {
			// The first spawn hit of a level enables input, centers the camera on the start area
			// and starts the tutorial unless the map came straight from the menu. It returns true
			// without turning the ball or recording the tile. Later spawn hits bounce like walls.
			if (GameManager.instance.firstTimeHitSpawn) {
				GameManager.instance.NoInputTillSpawn = false;
				GameManager.instance.cameraFollow = false;
				switch (Mapp.instance.startColor) {
				case '1':
                    GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerYellowColumn, Mapp.instance.centerYellowLine, 0),true);
					break;
				case '2':
                    GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerBlueColumn, Mapp.instance.centerBlueLine, 0),true);
					break;
				case '3':
                    GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerRedColumn, Mapp.instance.centerRedLine, 0),true);
					break;
				}

				if(!MapsParser.firstMapFromMenu){
					Tuto.instance.init();
				}
				GameManager.instance.firstTimeHitSpawn = false;
				
				return true;
			}
			if (direction == '<' || direction == 'v') {
				hitWallFrontClockWise = true;
			}
			else {
				hitWallFrontClockWise = false;
			}
			switchDirection(obj, magn);
			hitWall = true;
			hitWallTime = Timer.getTime();
			hitWallFront = true;
            
			setLastObject(obj);
		}
		// Each of 'L', 'R', 'U' and 'D' sends the ball out on one fixed heading: '<', '>', '^' and
		// 'v' respectively. A ball moving the opposite way bounces, one already on that heading
		// passes, and one arriving from the side takes a mirror turn; for 'L', '^' meets '\\' and
		// becomes '<'.
		if (flip == 'L') {
			if(direction=='>'){
				if (!GameManager.instance.withinHomePlayer) {
					SoundManager.instance.playSound(SoundType.SFX_ROTATE90, false);
				}
				if (direction == '<' || direction == 'v') {
					hitWallFrontClockWise = true;
				}
				else {
					hitWallFrontClockWise = false;
				}
				switchDirection(obj, magn);

				setLastObject(obj);
				hitWall = true;
				hitWallTime = Timer.getTime();
				hitWallFront = true;
			}
			else if(direction=='<'){
				//do nothing
			}
			else if(direction=='^'){
				switchDirectionFromFlip('\\',obj);
			}
			else if(direction=='v'){
				switchDirectionFromFlip('/',obj);
			}
			setLastObject(obj);
		}
		if (flip == 'R') {
			if(direction=='<'){
				if (!GameManager.instance.withinHomePlayer) {
					SoundManager.instance.playSound(SoundType.SFX_ROTATE90, false);
				}
				if (direction == '<' || direction == 'v') {
					hitWallFrontClockWise = true;
				}
				else {
					hitWallFrontClockWise = false;
				}
				switchDirection(obj, magn);
				setLastObject(obj);
				hitWall = true;
				hitWallTime = Timer.getTime();
				hitWallFront = true;
			}
			else if(direction=='>'){
				//do nothing
			}
			else if(direction=='^'){
				switchDirectionFromFlip('/',obj);
			}
			else if(direction=='v'){
				switchDirectionFromFlip('\\',obj);
			}
			setLastObject(obj);
		}
		if (flip == 'U') {
			if(direction=='v'){
				if (!GameManager.instance.withinHomePlayer) {
					SoundManager.instance.playSound(SoundType.SFX_ROTATE90, false);
				}
				if (direction == '<' || direction == 'v') {
					hitWallFrontClockWise = true;
				}
				else {
					hitWallFrontClockWise = false;
				}
				switchDirection(obj, magn);
				setLastObject(obj);
				hitWall = true;
				hitWallTime = Timer.getTime();
				hitWallFront = true;
			}
			else if(direction=='^'){
				//do nothing
			}
			else if(direction=='>'){
				switchDirectionFromFlip('/',obj);
			}
			else if(direction=='<'){
				switchDirectionFromFlip('\\',obj);
			}
			setLastObject(obj);
		}
		
		if (flip == 'D') {
			if(direction=='^'){
				if (!GameManager.instance.withinHomePlayer) {
					SoundManager.instance.playSound(SoundType.SFX_ROTATE90, false);
				}
				if (direction == '<' || direction == 'v') {
					hitWallFrontClockWise = true;
				}
				else {
					hitWallFrontClockWise = false;
				}
				switchDirection(obj, magn);
				setLastObject(obj);
				hitWall = true;
				hitWallTime = Timer.getTime();
				hitWallFront = true;
			}
			else if(direction=='v'){
				//do nothing
			}
			else if(direction=='>'){
				switchDirectionFromFlip('\\',obj);
			}
			else if(direction=='<'){
				switchDirectionFromFlip('/',obj);
			}
			setLastObject(obj);
		}
		if (flip == '\\' || flip == '/'|| flip == 'b'|| flip == 'e') {

			switchDirectionFromFlip(flip, obj);
			
			setLastObject(obj);
			// Auto-flip mirrors are remembered so that the next hit on another tile switches them,
			// through the guard at the top.
			if(obj.GetComponent<FlipObject>().autoFlip){
				autoFlipObject = obj;
				autoFlipWaitForLeave = true;
			}
		}
		
		// Exit door with the key: clears the leave-level lock of the listed tutorials and calls
		// passedWinDoor, except in tutorials 1 and 2 before noMoreTuto is set, where nothing more
		// happens. Without the key, or while withinHomePlayer is set, the ball reverses with no
		// bounce animation, since hitWall is not set.
		if (flip == 'F' || flip == 'f') {
			bool doorOpen = levelKeyFound;
			if(doorOpen && !GameManager.instance.withinHomePlayer){
				if(Tuto.instance.ISATUTO==1 || Tuto.instance.ISATUTO==2|| Tuto.instance.ISATUTO==3 || Tuto.instance.ISATUTO==7|| Tuto.instance.ISATUTO==8 || Tuto.instance.ISATUTO==4 || Tuto.instance.ISATUTO==6){
					if(Tuto.instance.lock_leaveLevel){
						Tuto.instance.lock_leaveLevel=false;
					}
				}
				if((Tuto.instance.ISATUTO==1 && !Tuto.instance.noMoreTuto) || (Tuto.instance.ISATUTO==2 && !Tuto.instance.noMoreTuto)){
					
				}
				else{
					GameManager.instance.passedWinDoor();
				}
			}
			else {
				switchDirection(obj, magn);
			}
			setLastObject(obj);
		}
		return false;
	}
	
	/// <summary>
	/// Replaces the TrailRenderer with a fresh one using trailMat, width 0.5 to 0.01 and time 1.5,
	/// which erases the trail drawn so far.
	/// </summary>
	public void resetTrailRenderer(){
		// Destroy would wait until the end of the frame, so the immediate form is used; the
		// GetComponent calls below must find the new component, not the old one.
		DestroyImmediate(GetComponent<TrailRenderer>());
		this.gameObject.AddComponent<TrailRenderer>();
		GetComponent<TrailRenderer>().material = trailMat;
		GetComponent<TrailRenderer>().startWidth = 0.5f;
		GetComponent<TrailRenderer>().endWidth = 0.01f;
		GetComponent<TrailRenderer>().time = 1.5f;
	}
	
	/// <summary>
	/// Reads the area character of the cell one step past the door in heading dir (line grows
	/// upward, column grows rightward). It then centers the camera on that area: '1' yellow, '2'
	/// blue, '3' red. Any other character leaves the camera where it is.
	/// </summary>
	public void centerCameraToNextSceneByDoor(GameObject obj, char dir) {
		char nextArea=' ';
		switch(dir){
		case '^':
			nextArea=Mapp.instance.mapType3[obj.GetComponent<FlipObject>().line+1,obj.GetComponent<FlipObject>().column];
			break;
		case 'v':
			nextArea=Mapp.instance.mapType3[obj.GetComponent<FlipObject>().line-1,obj.GetComponent<FlipObject>().column];
			break;
		case '>':
			nextArea=Mapp.instance.mapType3[obj.GetComponent<FlipObject>().line,obj.GetComponent<FlipObject>().column+1];
			break;
		case '<':
			nextArea=Mapp.instance.mapType3[obj.GetComponent<FlipObject>().line,obj.GetComponent<FlipObject>().column-1];
			break;
		}
		switch (nextArea) {
		case '1':
            GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerYellowColumn, Mapp.instance.centerYellowLine, 0),true,false,true);
			break;
		case '2':
            GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerBlueColumn, Mapp.instance.centerBlueLine, 0),true,false,true);
			break;
		case '3':
            GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerRedColumn, Mapp.instance.centerRedLine, 0),true,false,true);
			break;
		}
	}
	
	/// <summary>
	/// Opens Mapp door index 3; the colored buttons use indexes 0 to 2.
	/// </summary>
	void foundKey(GameObject obj) {
		Mapp.instance.openDoor(3);
	}

    /// <summary>
    /// Shifts every hole tile 'H' by -3 along local z and sets the static flag first; empty cells
    /// are skipped.
    /// </summary>
    void addBridgesToHoles()
    {
        bridgesAdded = true;
        
        for (int y = 0; y < Mapp.instance.height; y++)
        {
            for (int x = 0; x < Mapp.instance.width; x++)
            {
                GameObject piece = Mapp.instance.map[y, x];

                if (piece == null) continue;
                char flip = Mapp.instance.mapType[y, x];
                if (flip == 'H')
                {
					piece.transform.localPosition=piece.transform.localPosition+new Vector3(0,0,-3);
                }
            }
        }
    }

	/// <summary>
	/// Maps a heading to its orientation; any other character gives the identity rotation.
	/// </summary>
	public Quaternion getDirection(char direction) {
		switch (direction) {
		case 'v':
			return QD;
		case '^':
			return QU;
		case '>':
			return QR;
		case '<':
			return QL;
		}
        return Quaternion.identity;
	}
	
	public Quaternion getActualDirectionQuaternion() {
		return getDirection(direction);
	}
	
	/// <summary>
	/// Returns the opposite heading, or 'X' for any other character.
	/// </summary>
	char inverseDirection(char oldDir) {
		if (oldDir == '^') {
			return  'v';
		}
		if (oldDir == 'v') {
			return '^';
		}
		if (oldDir == '<') {
			return '>';
		}
		if (oldDir == '>') {
			return '<';
		}
		return 'X';
	}
	
	/// <summary>
	/// Reverses direction. hit calls it for bounces. With fromUser it also starts the bounce
	/// animation itself, or, inside an arc, hands over to switchDirectionBackFromInTurn.
	/// </summary>
	public void switchDirection(GameObject obj, float magn, bool fromUser=false) {
		// A second user request is ignored while the first reversal is still playing.
		if (fromUser && switchDirectionFromUser) {
			return;
		}
			// The turn start is taken from the current rotation unless an arc is running. A call
			// with no tile and no user keeps the old start.
			if(!qwIn){
				if(obj!=null || fromUser){
					hitWallTurnFrom=this.gameObject.transform.localRotation;
				}
			}
				
		// Inside an arc, a user reversal runs the arc backwards. The debounce flag is set only if
		// that actually started a half turn.
		if (qwIn && fromUser) {
			switchDirectionBackFromInTurn();
			switchDirectionFromUser = do180;
			return;
		}
		// A user reversal sets up the same bounce animation that hit uses for walls.
		if (fromUser) {
			switchDirectionFromUser = true;
			if (direction == '<' || direction == 'v') {
				hitWallFrontClockWise = true;
			}
			else {
				hitWallFrontClockWise = false;
			}
			
			hitWall = true;
			hitWallTime = Timer.getTime();
			hitWallFront = true;
		}
		// The turn target is updated only with a tile or a user request, so a bare call flips
		// direction without changing the animation target.
		switch (direction) {
		case 'v':
			direction = '^';
			if(obj!=null || fromUser){
                hitWallTurnTo = QU;
			}
			break;
		case '^':
			direction = 'v';
			if(obj!=null || fromUser){
                hitWallTurnTo = QD;
			}
			break;
		case '<':
			direction = '>';
			if(obj!=null || fromUser){
                hitWallTurnTo = QR;
			}
			break;
		case '>':
			direction = '<';
			if(obj!=null || fromUser){
                hitWallTurnTo = QL;
			}
			break;
		}
		// Forgetting the last tile lets the ball trigger it again after turning back toward it.
		if (fromUser) {
			lastObject = null;
		}
	}

	/// <summary>
	/// Starts a quarter-turn arc around quarter wall obj. The turn table is: 'i' v to &lt;, &gt; to
	/// ^; 'u' &lt; to ^, v to &gt;; 'p' ^ to &lt;, &gt; to v; 'o' ^ to &gt;, &lt; to v. Any other
	/// heading keeps its direction, so qwFrom equals qwTo and update only waits and snaps.
	/// </summary>
	public void switchDirectionFromQuarterWall(char flip, GameObject obj) {
			if(obj!=null){
				hitWallTurnFrom=this.gameObject.transform.localRotation;
			}
		qwIn = true;
		qwObj = obj;
		qwFrom = direction;
		switch (flip) {
		case 'i':
			switch (direction) {
			case 'v':
				direction = '<';
				if(obj!=null){
					hitWallTurnTo = QL;
				}
				break;
			case '>':
				direction = '^';
				if(obj!=null){
					hitWallTurnTo = QU;
				}
				break;
			}
			break;
		case 'u':
			switch (direction) {
			case '<':
				direction = '^';
				if(obj!=null){
					hitWallTurnTo = QU;
				}
				break;
			case 'v':
				direction = '>';
				if(obj!=null){
					hitWallTurnTo = QR;
				}
				break;
			}
			break;
		case 'p':
			switch (direction) {
			case '^':
				direction = '<';
				if(obj!=null){
					hitWallTurnTo = QL;
				}
				break;
			case '>':
				if(obj!=null){
					hitWallTurnTo = QD;
				}
				direction = 'v';
				break;
			}
			break;
		case 'o':
			
			switch (direction) {
			case '^':
				direction = '>';
				if(obj!=null){
					hitWallTurnTo = QR;
				}
				break;
			case '<':
				if(obj!=null){
					hitWallTurnTo = QD;
				}
				direction = 'v';
				break;
			
			}
			break;
		}
		// Read after the switch, because update uses qwTo both to choose the arc and for the final
		// snap.
		qwTo = direction;
	}
	
	/// <summary>
	/// Reverses an arc in progress. It does nothing unless lastObject exists and is a quarter tile.
	/// </summary>
	public void switchDirectionBackFromInTurn() {
		GameObject obj = lastObject;
		if (lastObject == null) {
			return;
		}
		if (!lastObject.GetComponent<FlipObject>().isQuarter()) {
			return;
		}
		// Starts the 0.3 robotUp half turn, during which update holds the arc.
		do180 = true;
		do180Time = Timer.getTime();
		do180Delay = 0.3f;
		
		qwIn = true;
		qwObj = obj;
		// The arc is replayed from the other side: the reversed heading becomes qwFrom, and the
		// wall's table gives the new qwTo.
		direction = inverseDirection(direction);
		qwFrom = direction;
		// Mirroring keeps the ball at the same point. On wall 'i', going 'v' to '<' at 0.3 becomes
		// '>' to '^' at 0.7, and both arcs use center qwObj + (-0.5, 0.5) with angle 3pi/2 +
		// 0.35pi.
		percentRotationActual = 1f-percentRotationActual;
		
		
		// Same turn table as switchDirectionFromQuarterWall.
		char flip = lastObject.GetComponent<FlipObject>().type;
		switch (flip) {
		case 'i':
			switch (direction) {
			case 'v':
				direction = '<';
				if(obj!=null){
					hitWallTurnTo = QL;
				}
				break;
			case '>':
				direction = '^';
				if(obj!=null){
					hitWallTurnTo = QU;
				}
				break;
			}
			break;
		case 'u':
			switch (direction) {
			case '<':
				direction = '^';
				if(obj!=null){
					hitWallTurnTo = QU;
				}
				break;
			case 'v':
				direction = '>';
				if(obj!=null){
					hitWallTurnTo = QR;
				}
				break;
			}
			break;
		case 'p':
			switch (direction) {
			case '^':
				direction = '<';
				if(obj!=null){
					hitWallTurnTo = QL;
				}
				break;
			case '>':
				if(obj!=null){
					hitWallTurnTo = QD;
				}
				direction = 'v';
				break;
			}
			break;
		case 'o':
			
			switch (direction) {
			case '^':
				direction = '>';
				if(obj!=null){
					hitWallTurnTo = QR;
				}
				break;
			case '<':
				if(obj!=null){
					hitWallTurnTo = QD;
				}
				direction = 'v';
				break;
			
			}
			break;
		}
		qwTo = direction;
		Debug.Log("direction out ="+direction);
	}
	
	/// <summary>
	/// Starts an arc for a mirror: '\\' and 'b' turn &lt; to ^, v to &gt;, ^ to &lt; and &gt; to v;
	/// '/' and 'e' turn &gt; to ^, v to &lt;, ^ to &gt; and &lt; to v. Every heading turns, so all
	/// eight arc pairs in update can be reached from here. obj is the arc center; for the goal it
	/// is the goal tile.
	/// </summary>
	public void switchDirectionFromFlip(char flip, GameObject obj) {
			if(obj!=null){
				hitWallTurnFrom=this.gameObject.transform.localRotation;
			}
		qwInIsFromFlip=true;
		qwIn = true;
		qwObj = obj;
		qwFrom = direction;
		switch (flip) {
		case 'b':
		case '\\':
			switch (direction) {
			case '<':
				if(obj!=null){
					hitWallTurnTo = QU;
				}
				direction = '^';
				break;
			case 'v':
				if(obj!=null){
					hitWallTurnTo = QR;
				}
				direction = '>';
				break;
			case '^':
				direction = '<';
				if(obj!=null){
					hitWallTurnTo = QL;
				}
				break;
			case '>':
				direction = 'v';
				if(obj!=null){
					hitWallTurnTo = QD;
				}
				break;
			}
			break;
		case 'e':
		case '/':
			switch (direction) {
			case '>':
				direction = '^';
				if(obj!=null){
					hitWallTurnTo = QU;
				}
				break;
			case 'v':
				direction = '<';
				if(obj!=null){
					hitWallTurnTo = QL;
				}
				break;
			case '^':
				direction = '>';
				if(obj!=null){
					hitWallTurnTo = QR;
				}
				break;
			case '<':
				direction = 'v';
				if(obj!=null){
					hitWallTurnTo = QD;
				}
				break;
			}
			break;
		}
		qwTo = direction;
	}
	
	/// <summary>
	/// Counts the achievement, then moves the ball to the partner teleporter. When the two sit in
	/// different areas of mapType3, the camera first moves to the destination area.
	/// </summary>
	public void teleport(GameObject obj, float magn) {
        ManagerAchievments.addAEnterATeleport();
		// Converting a char to Int32 gives its character code, which the switch below compares with
		// the area characters.
		int from=System.Convert.ToInt32(Mapp.instance.mapType3[obj.GetComponent<FlipObject>().line,obj.GetComponent<FlipObject>().column]);
		int to=System.Convert.ToInt32(Mapp.instance.mapType3[obj.GetComponent<FlipObject>().otherTeleport.GetComponent<FlipObject>().line,obj.GetComponent<FlipObject>().otherTeleport.GetComponent<FlipObject>().column]);
		// A jump within one area keeps the camera in place, and an area code outside the three
		// constants moves nothing.
		if(from!=to){
			switch(to){
			case Mapp.CY:
                GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerYellowColumn, Mapp.instance.centerYellowLine, 0),true,false,true);
				break;
			case Mapp.CB:
                GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerBlueColumn, Mapp.instance.centerBlueLine, 0),true,false,true);
				break;
			case Mapp.CR:
                GameManager.instance.putCameraTo(new Vector3(Mapp.instance.centerRedColumn, Mapp.instance.centerRedLine, 0),true,false,true);
				break;
			}
		}
		// Only position changes; direction and any arc or bounce state carry through the jump.
		transform.position = obj.GetComponent<FlipObject>().otherTeleport.transform.position;
	}
}
