using UnityEngine;

/// <summary>
/// The ammo supply: the player's car driving into it gives the tank a shot.
/// </summary>
public class Supply : MonoBehaviour {

	[HideInInspector]
	public TankMode tankMode;
	
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			tankMode.GetSupply();
		}
	}
}
