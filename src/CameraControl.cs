using UnityEngine;

/// <summary>
/// On the main camera: three views, 0 behind the car, 1 at the driver position and 2 further behind;
/// the camera follows the current view's target.
/// </summary>
public class CameraControl : MonoBehaviour {

	public int curCamNum;
	public float cam0Distance = 5f;
	public float cam0Height = 2f;
	
	private Transform[] targets = new Transform[3];
	private float cam2Distance;
	private float cam2Height;
	
	// Starts from the view OnBtnCamera saved last
	public void InitCamera () {
		if (PlayerPrefs.HasKey("CamIndex")) {
			curCamNum = PlayerPrefs.GetInt("CamIndex");
		}
	}
	
	public void SetNextCamera () {
		curCamNum = (curCamNum + 1) % targets.Length;
	}
	
	public void SetTargetCam0 (Transform target) {
		targets[0] = target;
	}
	
	public void SetTargetCam1 (Transform target) {
		targets[1] = target;
	}
	
	public void SetTargetCam2 (Transform target, float distance, float height) {
		cam2Distance = distance;
		cam2Height = height;
		SetTargetCam2(target);
	}
	
	public void SetTargetCam2 (Transform target) {
		targets[2] = target;
	}
	
	void LateUpdate () {
		Transform target = targets[curCamNum];
		if (target) {
			Vector3 pos = target.position;
			if (curCamNum == 0) {
				pos.y += cam0Height;
				pos.z -= cam0Distance;
			} else if (curCamNum == 2) {
				pos.y += cam2Height;
				pos.z -= cam2Distance;
			}
			transform.position = pos;
		}
	}
}
