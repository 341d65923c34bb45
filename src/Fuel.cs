using UnityEngine;

/// <summary>
/// The fuel barrel: the player's car driving into it refills the arcade time.
/// </summary>
public class Fuel : MonoBehaviour {

	[HideInInspector]
	public ArcadeMode arcadeMode;
	
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			arcadeMode.GetFuel();
		}
	}
}
