/*
 * Applies a rain skybox with ambient intensity 0.75 and enables the Rain component on the object
 * named Rain. On level 0 it also overwrites the city builder's block number arrays with this
 * component's own arrays.
 */
using UnityEngine;

public class RainMode : MonoBehaviour {

	public string skyBoxMaterialName;
	public int[] cityBlock1Num;
	public int[] cityBlock2Num;
	
	private Material skyBoxMaterial;
	
	void Awake () {
		skyBoxMaterial = Resources.Load("Skyboxes/" + skyBoxMaterialName, typeof(Material)) as Material;
	}
	
	void Start () {
		RenderSettings.skybox = skyBoxMaterial;
		RenderSettings.ambientIntensity = 0.75f;
		
		int level = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController2>().CurGameLevel;
		
		if (level == 0) {
			ChangeCityBlock();
		}
		
		GameObject rain = GameObject.Find("Rain");
		rain.GetComponent<Rain>().enabled = true;
	}
	
	void ChangeCityBlock () {
		CityBuilder cityBuilder = GameObject.FindGameObjectWithTag("CityBuilder").GetComponent<CityBuilder>();
		// The loop runs for the length of the builder's cityBlock1Num, so both local arrays and
		// the builder's cityBlock2Num need at least that many entries.
		for (int c = 0; c < cityBuilder.cityBlock1Num.Length; c++) 
		{
			cityBuilder.cityBlock1Num[c] = cityBlock1Num[c];
			cityBuilder.cityBlock2Num[c] = cityBlock2Num[c];
		}
	}
}
