/*
 * Loads the named skybox material in Awake, then applies it with ambient intensity 1.5 in Start.
 */
using UnityEngine;

public class FreeRideMode : MonoBehaviour 
{
	public string skyBoxMaterialName;
	private Material skyBoxMaterial;

	private void Awake()
	{
		skyBoxMaterial = Resources.Load ("Skyboxes/" + skyBoxMaterialName, typeof(Material)) as Material;
	}
	
	void Start()
	{
		// Set skybox
		RenderSettings.skybox = skyBoxMaterial;
		RenderSettings.ambientIntensity = 1.5f;
	}
	
	void Update()
	{
		
	}
}
