/*
 * Runs the tank mode. A supply pickup is placed 350 to 450 units ahead of the player and is moved
 * further ahead when collected or when it falls behind. GetSupply, which the Supply component can
 * reach through its tankMode reference, grants one shot and shows the fire button. OnBtnFire
 * launches a round from a pool of reused projectiles, hides the button and starts a 2 second
 * cooldown that Update counts down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TankMode : MonoBehaviour {

	public string skyBoxMaterialName;
	private GameObject btnFire;
	
	public GameObject ammoPrefab;
	public GameObject supplyPrefab;
	public GameObject selfDestructedAmmo;
	
	private List<GameObject> ammoPool = new List<GameObject>();
	
	private bool mayShoot;
	private float shootDelay;
	
	private Transform cannonHole;
	private int availableAmmoCount;
	
	private GameObject supply;
	private GameObject player;
	
	private Material skyBoxMaterial;
	
	void Awake () {
		skyBoxMaterial = Resources.Load("Skyboxes/" + skyBoxMaterialName, typeof(Material)) as Material;
		
		if (selfDestructedAmmo) {
			// The self-destructing ammo object is created once, at z -100.
			Instantiate(selfDestructedAmmo, new Vector3(0, 0, -100), Quaternion.identity);
		}
	}
	
	void Start () {
		RenderSettings.skybox = skyBoxMaterial;
		RenderSettings.ambientIntensity = 1.5f;
		
		btnFire = GameObject.Find("BtnFire");
		cannonHole = GameObject.Find("CannonHole").transform;
		
		availableAmmoCount = 0;
		
		// The fire button starts hidden and non-interactive until a supply is collected.
		btnFire.GetComponent<Image>().enabled = false;
		btnFire.GetComponent<Button>().enabled = false;
		
		InstantiateSupply();
	}
	
	void InstantiateSupply () {
		player = GameObject.FindGameObjectWithTag("Player");
		Vector3 supplyPosition = player.transform.position;
		supplyPosition.z += Random.Range(350f, 450f);
		
		supplyPosition.x = 0;
		supplyPosition.y += 0.5f;
		supply = Instantiate(supplyPrefab, supplyPosition, Quaternion.identity);
		supply.transform.Rotate(308, 270, 0);
		supply.GetComponent<Supply>().tankMode = this;
		
		StartCoroutine("CheckSupplyAtBack");
	}
	
	IEnumerator CheckSupplyAtBack () {
		while(true) {
			yield return new WaitForSeconds(1);
			
			// Checked once a second for the life of the component: a supply more than 5 units
			// behind the player is moved ahead.
			if ((supply.transform.position.z + 5) < player.transform.position.z) {
				TranslateSupplyForward();
			}
		}
	}
	
	void TranslateSupplyForward () {
		Vector3 supplyPosition = supply.transform.position;
		// The supply moves 200 to 250 units further on and takes one of three x positions with
		// equal chance, since the integer Random.Range excludes 3.
		supplyPosition.z += Random.Range(200f, 250f);
		
		int rnd = Random.Range(0, 3);
		
		switch (rnd) {
			case 0:
				supplyPosition.x = -1.8f; 
				break;
			case 1:
				supplyPosition.x = 0; 
				break;
			case 2:
				supplyPosition.x = 2.05f; 
				break;
		}
		
		supply.transform.position = supplyPosition;
	}
	
	public void GetSupply () {
		// Ammo is set to 1, not added to, so collecting twice before firing still gives one shot.
		availableAmmoCount = 1;
		
		TranslateSupplyForward();
		
		btnFire.GetComponent<Image>().enabled = true;
		btnFire.GetComponent<Button>().enabled = true;
	}
	
	void Update () {
		// mayShoot starts false with shootDelay 0, so shooting is first allowed once shootDelay
		// drops below 0, which takes one frame.
		if (!mayShoot) {
			shootDelay -= Time.deltaTime;
			
			if (shootDelay < 0) {
				mayShoot = true;
			}
		}
	}
	
	void OnBtnFire () {
		if (mayShoot && availableAmmoCount > 0) {
			bool isAmmoOutOfPool = false;
			Vector3 rot = new Vector3(90.75f, 0, 0);
			
			// Reuses the first inactive pooled round at the cannon hole and creates a new one only
			// when all are active. New rounds are parented to the cannon hole, while reused ones
			// keep their current parent.
			foreach (GameObject ammo in ammoPool) {
				if (!ammo.gameObject.activeSelf) {
					ammo.transform.position = cannonHole.position;
					ammo.transform.rotation = Quaternion.Euler(rot);
					ammo.gameObject.SetActive(true);
					isAmmoOutOfPool = true;
					break;
				}
			}
			
			if (!isAmmoOutOfPool) {
				GameObject ammoGO = Instantiate(ammoPrefab, Vector3.zero, Quaternion.identity);
				ammoGO.transform.SetParent(cannonHole, true);
				ammoGO.transform.localPosition = Vector3.zero;
				ammoGO.transform.rotation = Quaternion.Euler(rot);
				
				ammoPool.Add(ammoGO);
			}
			
			availableAmmoCount--;
			mayShoot = false;
			shootDelay = 2;
			
			btnFire.GetComponent<Image>().enabled = false;
			btnFire.GetComponent<Button>().enabled = false;
		}
	}
	
}
