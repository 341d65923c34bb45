using UnityEngine;

/// <summary>
/// Gives the current car its upgrades before the car's Start uses them.
/// </summary>
public class TuningController : MonoBehaviour {

	public static TuningController Instance;
	
	void Awake () {
		Instance = this;
	}
	
	public void SetCurrentCarGame (Transform car) {
		car.GetComponent<PlayerCar>().SetUpgrades(car.GetComponent<Upgrades>());
	}
}
