using UnityEngine;

/// <summary>
/// The tutorial panel, off until tutorial mode enables it: its steps (steer, gas, brake) show one at a
/// time, and each is completed by the action it asks for.
/// </summary>
public class Tutorial : MonoBehaviour {

	public GameObject[] steps;
	public GameObject finishedPanel;
	
	private int curStep;
	
	void OnEnable () {
		steps[curStep].SetActive(true);
	}
	
	public void SteerRotate () {
		CompleteStep(0);
	}
	
	public void AccelPressed () {
		CompleteStep(1);
	}
	
	public void BrakePressed () {
		CompleteStep(2);
	}
	
	public void ShowFinished () {
		if (curStep < steps.Length) {
			steps[curStep].SetActive(false);
		}
		finishedPanel.SetActive(true);
	}
	
	void CompleteStep (int step) {
		if (curStep == step) {
			steps[curStep].SetActive(false);
			curStep++;
			if (curStep < steps.Length) {
				steps[curStep].SetActive(true);
			}
		}
	}
}
