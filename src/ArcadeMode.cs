/*
 * Runs a fuel countdown around one barrel kept ahead of the player. Awake loads the skybox and
 * spawns the barrel, and Start places it and starts a coroutine that checks once a second whether
 * the player has passed it. While time remains, Update drains curTime and shrinks the indicator
 * bar. At zero it sends "EndedFuel" to GameController2 on the MAIN object. GetFuel refills the
 * timer and moves the barrel further along the road.
 */
using UnityEngine;
using System.Collections;

public class ArcadeMode : MonoBehaviour 
{
	public string skyBoxMaterialName;
	public string barrelPrefabName;
	public float time;				// full time
	private GameObject arcadeGui;
	private Arcade arcade;
	private GameObject indicator;
	private float curTime;			// current time
	private Transform indicatorTransform;
	private GameObject barrel;
	private GameObject player;
	private Material skyBoxMaterial;
	
	private void Awake()
	{
		skyBoxMaterial = Resources.Load ("Skyboxes/" + skyBoxMaterialName, typeof(Material)) as Material;
		
		// Spawn barrel
		barrel = Instantiate (Resources.Load (barrelPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
	}
	
	void Start()
	{
		// Set skybox
		RenderSettings.skybox = skyBoxMaterial;
		RenderSettings.ambientIntensity = 1.5f;
		
		arcadeGui = GameObject.Find ("ArcadeGui");
		arcade = arcadeGui.GetComponent<Arcade> ();
		arcade.enabled = true;
		
		indicatorTransform = arcade.indicator.transform;
		
		curTime = time;
		
		// Find player
		player = GameObject.FindGameObjectWithTag ("Player");
		
		// Set barrel position
		Vector3 barrelV = player.transform.position;
		// The barrel starts 350–450 units ahead of the player, in the centre lane at x = 0 and
		// raised by 0.5.
		barrelV.z += Random.Range(350f, 450f);
		barrelV.x = 0;
		barrelV.y += 0.5f;
		barrel.transform.position = barrelV;
		
		barrel.transform.Rotate (new Vector3 (290, 270, 90));
		barrel.GetComponent<Fuel> ().arcadeMode = this;
		
		StartCoroutine ("CheckBarrelAtBack");
	}
	
	void Update()
	{
		if(curTime > 0)
		{
			curTime -= Time.deltaTime;
			
			Vector3 v = indicatorTransform.localScale;
			// The bar width is the remaining fraction of time: with time 20 and curTime 5, the x
			// scale becomes 0.25.
			v.x = curTime / time;
			indicatorTransform.localScale = v;
		}
		else
		{
			GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController2>().SendMessage("EndedFuel");
		}
	}	
	
	public void GetFuel()
	{
		curTime = time;

		TranslateBarrelForward (false);
	}
	
	private IEnumerator CheckBarrelAtBack()	
	{
		while (true) 
		{
			yield return new WaitForSeconds (1f);
			
			// Only z is compared, with a 5-unit margin, so the barrel counts as missed once the
			// player is more than 5 units past it.
			if (barrel.transform.position.z + 5f < player.transform.position.z)
			{
				TranslateBarrelForward (true);
			}
		}
	}
	
	private void TranslateBarrelForward(bool faster) 
	{
		Vector3 barrelV = barrel.transform.position;
		
		// Both jumps add to the barrel's own z, not the player's. A missed barrel moves 200–250
		// units, while a collected one moves 400–500.
		if (faster) 
		{
			barrelV.z += Random.Range(200f, 250f);
		} 
		else 
		{
			barrelV.z += Random.Range(400f, 500f);
		}
		
		// Set random positions
		int posNum = Random.Range (0, 3);
		switch (posNum) 
		{
		case 0:
			barrelV.x = -1.8f;
			break;
			
		case 1:
			barrelV.x = 0f;
			break;
			
		case 2:
			barrelV.x = 2.05f;
			break;
		}
		
		barrel.transform.position = barrelV;
	}
}
