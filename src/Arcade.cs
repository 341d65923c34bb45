using UnityEngine;

/// <summary>
/// The arcade GUI, off until arcade mode enables it; the indicator is the fuel bar.
/// </summary>
public class Arcade : MonoBehaviour {

	public GameObject indicator;
	
	void OnEnable () {
		indicator.SetActive(true);
	}
}
