/*
 * Spins the object about direction at speed degrees per second, but only while its MeshRenderer is
 * enabled and a camera sees it.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	
	public Vector3 direction = Vector3.right; 
	public float speed;
	
	private Transform myTrans;
	private MeshRenderer mr;
	
	void Start () {
		myTrans = transform;
		mr = myTrans.GetComponent<MeshRenderer>();
	}
	
	void Update () {
		if (mr.enabled) {
			myTrans.Rotate(direction, Time.deltaTime * speed);
		} 
	}
	
	void OnBecameVisible () {
		enabled = true;
	}
	
	void OnBecameInvisible () {
		enabled = false;
	}
}
