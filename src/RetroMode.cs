/*
 * Applies a retro skybox with ambient intensity 1.5 and, in Start, adds a Grayscale image effect
 * using the assigned shader to the MainCamera-tagged camera.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class RetroMode : MonoBehaviour {

	public string skyBoxMaterialName;
	public Shader grayscaleShader;
	
	private Material skyBoxMaterial;
	
	void Awake () {
		skyBoxMaterial = Resources.Load("Skyboxes/" + skyBoxMaterialName, typeof(Material)) as Material;
	}
	
	void Start () {
		RenderSettings.skybox = skyBoxMaterial;
		RenderSettings.ambientIntensity = 1.5f;
		
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		
		Grayscale grayscaleEffect = camera.AddComponent<Grayscale>();
		grayscaleEffect.shader = grayscaleShader;
		grayscaleEffect.enabled = true;
	}
}
