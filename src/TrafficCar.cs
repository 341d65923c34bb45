using UnityEngine;

/// <summary>
/// Drives along its lane, towards the player when opposing; stands still once disabled (a crash). When
/// the player passes close beside it, Scores gets CloseOvertake once; far behind, it leaves the road.
/// </summary>
public class TrafficCar : MonoBehaviour {

	public float speed = 12f;
	public float closeDistance = 2.5f;	// side gap that counts as a close overtake
	public float removeDistance = 20f;	// how far behind the player it leaves the road
	
	[HideInInspector]
	public bool opposing;
	
	private Transform player;
	private bool passed;
	
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void Update () {
		Vector3 pos = transform.position;
		pos.z += (opposing ? -speed : speed) * Time.deltaTime;
		transform.position = pos;
		
		float behind = player.position.z - pos.z;
		if (!passed && behind > 0) {
			passed = true;
			if (Mathf.Abs(player.position.x - pos.x) < closeDistance) {
				Scores.Instance.SendMessage("CloseOvertake");
			}
		}
		
		if (behind > removeDistance) {
			Destroy(gameObject);
		}
	}
}
