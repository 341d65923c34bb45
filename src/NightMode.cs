/*
 * Sets up a night scene: Awake loads a skybox material and creates the front-lights prefab, and
 * Start applies the skybox with ambient intensity 0.35. After a 0.1 second wait, Start moves the
 * lights onto the Player-tagged car's light attachment point.
 */
using UnityEngine;
using System.Collections;

public class NightMode : MonoBehaviour {

	public string skyBoxMaterialName;
	public string frontLightsPrefabName;
	
	private Material skyBoxMaterial;
	private GameObject frontLights;
	
	void Awake () {
		skyBoxMaterial = Resources.Load("Skyboxes/" + skyBoxMaterialName, typeof(Material)) as Material;
		frontLights = (GameObject)Instantiate(Resources.Load(frontLightsPrefabName), Vector3.zero, Quaternion.identity);
	}
	
	IEnumerator Start () {
		RenderSettings.skybox = skyBoxMaterial;
		RenderSettings.ambientIntensity = 0.35f;
		
		yield return new WaitForSeconds(0.1f);
		
		Transform curCar = GameObject.FindGameObjectWithTag("Player").transform;
		Transform attachmentPointFrontLight = curCar.GetComponent<PlayerCar>().attachmentPointFrontLight;
		
		frontLights.transform.position = attachmentPointFrontLight.position;
		frontLights.transform.rotation = attachmentPointFrontLight.rotation;
		
		// Copying the pose before parenting keeps the lights at the attachment point while
		// PlayerCar.Chassis leans the chassis.
		frontLights.transform.SetParent(curCar.GetComponent<PlayerCar>().chassis);
	}
	
	void Update () {
	}


}
