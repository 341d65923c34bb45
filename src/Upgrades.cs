using UnityEngine;

/// <summary>
/// The tuned values of a car; TuningController hands them to PlayerCar.SetUpgrades.
/// </summary>
public class Upgrades : MonoBehaviour {

	public float veryLowSpeed;	// coasting never drops below this speed
	public float curSpeed;		// top speed
	public float curHandling;	// sideways steering
	public float curBraking;	// brake power
	public float speedUp;		// acceleration
}
