/*
 * Drives the player car along the z axis each frame from the InputController steer, accelerate and
 * brake values, and reports speed and distance to the GUI and game controllers. Init caches the
 * controllers found on the MAIN-tagged object, and Update runs Controls, Chassis and Wheels in
 * that order only when MAIN was found. Controls sets lean targets that Chassis smooths into
 * chassis, shadow and wheel-group rotations, and Wheels spins the wheels by speed. A hit on a
 * TrafficCar starts Crash, which takes one life and then either scatters the car or makes it blink
 * and recover.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCar : MonoBehaviour {
	
	public int lifeCount = 1;
	public int carPrice;
	
	public float carSpeed;
	public float carSpeedHor;
	public float maxPos;
	public float carBraking;
	public float speedUp;

	public GameObject[] wheels;
	
	public Transform wheelsTransform;
	public Vector3 wheelDirection;
	public Transform attachmentPointFrontLight;
	
	public Transform chassis;
	public Transform shadow;
	public float chassisVerticalLean = 3;
	public float chassisHorizontalLean = 3;
	public float chassisTurnLean = 3;
	
	private float horizontalLean;
	private float verticalLean;
	private float turnLean;
	
	private float verticalLeanRate;
	private float horizontalLeanRate;
	private float turnLeanRate;

	public GameObject stopLightsL;
	public GameObject stopLightsR;

	[HideInInspector]
	public bool crashed;
	private float distance;
	private Vector3 position;
	private float startZPosition;
	
	private InputController inputCtrl;
	private GameController2 gameCtrl;
	private GUIController guiCtrl;
	
	public float veryLowSpeed;
	public float maxSpeed;
	public float curHandling;
	public float curBraking;
	
	public AudioClip brakeClip;
	public AudioClip accelClip;
	private AudioSource brakeFX;
	public AudioSource overtakeFX;
	
	public  bool decreaseBrake;
	private Transform[] wheelsTrans;
	private Vector3[] wheelAttachmentPoints;
	
	[HideInInspector]
	public int usedCamera;
	public float cam2Distance;
	public float cam2Height;
	
	private bool sendSpeed;
	private bool sendDistance;
	private GameObject main;
	
	void Start () {
		Init();
		
		position = transform.position;
		startZPosition = position.z;
		
		// Derived once here: curHandling 40 gives a lateral speed of 4 units per second, and
		// curBraking 20 gives braking 7. Values set by SetUpgrades after Start do not reach these
		// two fields.
		carSpeedHor = curHandling * 0.1f;
		carBraking = curBraking * 0.35f;
	}
	
	void Init () {
		
		// FindGameObjectWithTag throws when the tag is not defined. The catch leaves main null,
		// and the car then stays idle in Update.
		try {
			main = GameObject.FindGameObjectWithTag("MAIN");
		} catch {}
		
		if (main) {
			inputCtrl = main.GetComponent<InputController>();
			gameCtrl = main.GetComponent<GameController2>();
			guiCtrl = main.GetComponent<GUIController>();
			
			brakeFX = GetComponent<AudioSource>();
			
			// In game mode 2, Controls applies half the braking rate.
			if (gameCtrl.CurGameMode == 2) {
				decreaseBrake = true;

			} 
			
			// Wheel transforms and their rotation axes are cached by index so that Wheels can spin
			// each wheel about its own axis. Every wheel needs a WheelAttachmentPoint component.
			wheelsTrans = new Transform[wheels.Length];
			wheelAttachmentPoints = new Vector3[wheels.Length];

			for(int i=0; i<wheels.Length; i++){
				wheelsTrans[i] = wheels[i].transform;
				wheelAttachmentPoints[i] = (wheels[i]).GetComponent<WheelAttachmentPoint>().rotation;
			}
		}
	}
	
	void Update () {
		if (main) {
			Controls();
			Chassis();
			Wheels();
		}
	}
	
	void Controls () {
		float steer = inputCtrl.SteerValue;
		float accel = inputCtrl.AccelValue;
		float brake = inputCtrl.BrakeValue;
		
		// Full steer moves x at carSpeedHor units per second, and x is then held within plus or
		// minus maxPos.
		position.x += steer * carSpeedHor * Time.deltaTime;
		position.x = Mathf.Clamp(position.x, -maxPos, maxPos);
		
		// Lean toward the turn builds at 3.5 per second up to plus or minus 2. It drops to 0 once
		// the car is pinned at the edge, because x then equals the limit.
		if (steer > 0.1f && position.x != maxPos) {
			
			horizontalLeanRate += Time.deltaTime * 3.5f;
			if (horizontalLeanRate > 2) {
				horizontalLeanRate = 2;
			}
			
			turnLeanRate = 1;
			
		} else if (steer < -0.1f && position.x != -maxPos) {
			horizontalLeanRate -= Time.deltaTime * 3.5f;
			if (horizontalLeanRate < -2) {
				horizontalLeanRate = -2;
			}
			
			turnLeanRate = -1;
			
		} else {
			horizontalLeanRate = 0;
			turnLeanRate = 0;
		}
		
		// Above 60, forward travel is scaled down: at carSpeed 110 the rate is 1 - 50*0.0016 =
		// 0.92, so z advances 101.2 units per second.
		float speedRate = 1;
		if (carSpeed > 60) {
			speedRate = 1 - (carSpeed - 60) * 0.0016f;
		} 
		
		position.z += carSpeed * speedRate * Time.deltaTime;
		
		// Accelerating adds speedUp per second while below maxSpeed. Without accelerator input the
		// car coasts down 0.2 per second while above veryLowSpeed. The accelerate clip starts only
		// when the shared audio source is silent.
		if (accel > 0.1f) {
			
			if (carSpeed < maxSpeed) {
				carSpeed += Time.deltaTime * speedUp;
				if(!brakeFX.isPlaying){
					brakeFX.PlayOneShot(accelClip);
				}
			}
		} else {
			
			if (carSpeed > veryLowSpeed) {
				carSpeed -= Time.deltaTime * 0.2f;
			}
		}
		
		// Braking acts only above veryLowSpeed, and the stop lights follow the same condition
		// every frame.
		if (brake < -0.1f && carSpeed > veryLowSpeed) {
			if (decreaseBrake) {
				carSpeed -= Time.deltaTime * carBraking * 0.5f;
			} else {
				carSpeed -= Time.deltaTime * carBraking;
			}
			
			stopLightsL.SetActive(true);
			stopLightsR.SetActive(true);
			
			/*sounds*/
			if(!brakeFX.isPlaying){
				brakeFX.PlayOneShot(brakeClip);
			}
			
		} else {
			stopLightsL.SetActive(false);
			stopLightsR.SetActive(false);
		}
		
		// Speed is shown in km/h (carSpeed 30 shows 108). Speed and distance are each sent only
		// every other frame by toggling a flag, and neither is sent while crashed.
		if(!crashed){
			sendSpeed = !sendSpeed;
			if(sendSpeed){
				guiCtrl.ShowSpeed((carSpeed * 3.6f).ToString("0."));
			}
			
			distance = position.z - startZPosition;
			sendDistance = !sendDistance;
			
			if (sendDistance){
				gameCtrl.ShowDistance(distance);
			}
		}
		
		// The pitch target rises 5 per second to 2 while accelerating and falls to -2 while
		// braking; otherwise it snaps to 0. When both inputs are held, accelerating wins.
		if (accel > 0.1f) {
			verticalLeanRate += Time.deltaTime * 5;
			if (verticalLeanRate > 2) {
				verticalLeanRate = 2;
			}
		} else if (brake < -0.1f && carSpeed > veryLowSpeed) {
			verticalLeanRate -= Time.deltaTime * 5;
			if (verticalLeanRate < -2) {
				verticalLeanRate = -2;
			}
		} else {
			verticalLeanRate = 0;
		}
		
		// The transform is written from the stored position, so other changes to the car's
		// position are overwritten each frame.
		transform.position = position;
	}
	
	void Chassis () {
		// Each lean eases 5 times deltaTime of the way toward rate times lean scale, then is
		// clamped: pitch to plus or minus 3 degrees, roll and yaw to plus or minus 5.
		verticalLean = Mathf.Clamp(Mathf.Lerp(verticalLean, verticalLeanRate * chassisVerticalLean, Time.deltaTime * 5), -3, 3);
		horizontalLean = Mathf.Clamp(Mathf.Lerp(horizontalLean, horizontalLeanRate * chassisHorizontalLean, Time.deltaTime * 5), -5, 5);
			
		// Only camera modes 0 and 2 apply the turn lean to the chassis, shadow and wheel group.
		// Other modes set only pitch and roll from the lean values.
		if (usedCamera == 0 || usedCamera == 2) {
			
			turnLean = Mathf.Clamp(Mathf.Lerp(turnLean, turnLeanRate * chassisTurnLean, Time.deltaTime * 5), -5, 5);
			
			Quaternion quat = Quaternion.Euler(verticalLean, turnLean, horizontalLean);
			chassis.localRotation = quat;
			
			if (shadow) {
				quat = Quaternion.Euler(0, turnLean, 0);
				shadow.localRotation = quat;
			}
				
			quat = Quaternion.Euler(wheelsTransform.localEulerAngles.x, turnLean, wheelsTransform.localEulerAngles.z);
			wheelsTransform.localRotation = quat;
			
		} else {
			
			Quaternion quat = Quaternion.Euler(verticalLean, chassis.localRotation.y, horizontalLean);
			chassis.localRotation = quat;
			
			if (shadow) {
				quat = Quaternion.Euler(0, chassis.localRotation.y, 0);
				shadow.localRotation = quat;
			}
			
		}
	}

	void Wheels () {
		// Wheels turn 36 degrees per unit of speed each second, so carSpeed 20 gives 720 degrees
		// per second.
		float deltaRot = Time.deltaTime * carSpeed * 36f;
		
		for (int i = 0; i < wheels.Length; i++){
				wheelsTrans[i].Rotate(wheelAttachmentPoints[i], deltaRot);
		}
	}
	
	void OnCollisionEnter (Collision other) {
		// Only a hit while not already crashed counts. The traffic car's script is disabled before
		// the crash sequence starts.
		if (other.gameObject.tag == "TrafficCar" && !crashed) {
			other.gameObject.GetComponent<TrafficCar>().enabled = false;
			StartCoroutine("Crash");
		}
	}

	public void SetUpgrades (Upgrades upgrades) {

		veryLowSpeed = upgrades.veryLowSpeed;
		// maxSpeed is taken from upgrades.curSpeed.
		maxSpeed = upgrades.curSpeed;
		curHandling = upgrades.curHandling;
		curBraking = upgrades.curBraking;
		speedUp = upgrades.speedUp;
	}
	
	/// <summary>
	/// Returns km/h, the unit that Scores compares against.
	/// </summary>
	public float GetCurrentSpeed () {
		return carSpeed * 3.6f;
	}

	public float GetPositionX () {
		return position.x;
	}

	public float GetTotalDistance () {
		return distance;
	}
	
	IEnumerator Crash () {
		
		// crashed stops GUI updates in Controls and stops further collisions from restarting this
		// coroutine.
		crashed = true;
		
		// Children are listed first because the last-life branch detaches them, and the blink loop
		// later toggles this same list.
		List<Transform> carPart = new List<Transform>();
		foreach (Transform child in transform) {
			carPart.Add(child);
		}
		
		BoxCollider myBoxCollider = GetComponent<BoxCollider>();
		Vector3 center = myBoxCollider.center;
		// The box collider is raised 3 units during the crash, and the recovery branch lowers it
		// back by the same amount.
		center.y += 3;
		myBoxCollider.center = center;
		
		GetComponent<AudioSource>().Play();
		
		lifeCount--;
		gameCtrl.PlayerCrash();
			
		// On the last life every part is detached and left in place, the camera follows DriverPos,
		// which is parented to the car, and crashed stays true.
		if (lifeCount == 0) {
			
			foreach (Transform child in carPart) {
				child.parent = null;
			}
			
			GameObject driverPos = GameObject.FindGameObjectWithTag("DriverPos");
			driverPos.transform.parent = transform;
			
			gameCtrl.cameraCtrl.SetTargetCam2(driverPos.transform);

			yield return null;
			
		} else if (lifeCount > 0) {
			
			// With lives left, the camera targets CoM if it is found. The children are hidden for
			// a second, then toggled ten times at 0.2 second steps, ending visible. After that the
			// camera, collider and crashed flag are restored.
			GameObject CoM = null;
			try {
				CoM = GameObject.Find("CoM");
			} catch {}
			
			if (CoM) {
				gameCtrl.cameraCtrl.SetTargetCam2(CoM.transform);
			}
			
			foreach (Transform child in transform) {
				child.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(1);
			
			bool blink = true;
			for (int i = 0; i < 10; i++) {
				yield return new WaitForSeconds(0.2f);
				blink = !blink;
				foreach (Transform child in carPart) {
					child.gameObject.SetActive(blink);
				}
			}
			
			gameCtrl.cameraCtrl.SetTargetCam2(transform);
			
			center = myBoxCollider.center;
			center.y -= 3;
			myBoxCollider.center = center;
			
			crashed = false;
		}
		
	}

}
