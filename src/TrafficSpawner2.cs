using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puts traffic ahead of the player on either side of the road; a side that the game direction makes
/// the opposing lane gets traffic coming towards the player.
/// </summary>
public class TrafficSpawner2 : MonoBehaviour {

	public string[] trafficPrefabName;	// traffic cars in Resources
	public float[] lanes;				// lane positions across the road
	public float spawnDistance = 150f;	// how far ahead of the player traffic appears
	
	private Transform player;
	private int gameDirection;
	
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
		gameDirection = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController2>().CurGameDirection;
	}
	
	public void Spawn (RoadLine line) {
		List<float> sideLanes = new List<float>();
		foreach (float lane in lanes) {
			if ((line == RoadLine.Left) == (lane < 0)) {
				sideLanes.Add(lane);
			}
		}
		
		// Direction 0 has no opposing lane, 1 the left side, 3 the right side and 2 the whole road.
		bool opposing = gameDirection == 2 || (gameDirection == 1 && line == RoadLine.Left) || (gameDirection == 3 && line == RoadLine.Right);
		
		Vector3 pos = new Vector3(sideLanes[Random.Range(0, sideLanes.Count)], 0, player.position.z + spawnDistance);
		Quaternion rot = opposing ? Quaternion.Euler(0, 180, 0) : Quaternion.identity;
		GameObject car = Instantiate(Resources.Load(trafficPrefabName[Random.Range(0, trafficPrefabName.Length)]), pos, rot) as GameObject;
		car.GetComponent<TrafficCar>().opposing = opposing;
	}
}
