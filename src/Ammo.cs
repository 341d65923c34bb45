using UnityEngine;

/// <summary>
/// The tank's shell: leaves the cannon and flies on ahead; a traffic car it hits leaves the road. Once
/// spent, on a hit or far ahead, it goes inactive so TankMode's pool reuses it.
/// </summary>
public class Ammo : MonoBehaviour {

	public float speed = 80f;
	public float range = 150f;		// how far ahead of the player the shell is spent
	
	private Transform player;
	
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void Update () {
		if (transform.parent) {
			transform.SetParent(null);
		}
		
		Vector3 pos = transform.position;
		pos.z += speed * Time.deltaTime;
		transform.position = pos;
		
		if (pos.z > player.position.z + range) {
			gameObject.SetActive(false);
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.tag == "TrafficCar") {
			Destroy(other.gameObject);
			Scores.Instance.SendMessage("CalcDestroyedTraffic");
			gameObject.SetActive(false);
		}
	}
}
