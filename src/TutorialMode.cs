/*
 * Applies the tutorial skybox, enables the Tutorial component on the object named Tutorial and
 * hands it to the InputController on the MAIN object. Finished forwards to the tutorial's finish
 * display.
 */
using UnityEngine;

public class TutorialMode : MonoBehaviour {

	public string skyBoxMaterialName;
	
	private Tutorial tutorial;
	private GameObject tutorialGui;
	
	private Material skyBoxMaterial;
	
	void Awake () {
		skyBoxMaterial = Resources.Load("Skyboxes/" + skyBoxMaterialName, typeof(Material)) as Material;
	}
	
	void Start () {
		RenderSettings.skybox = skyBoxMaterial;
		
		tutorialGui = GameObject.Find("Tutorial");
		tutorial = tutorialGui.GetComponent<Tutorial>();
		tutorial.enabled = true;
		
		GameObject main = GameObject.FindGameObjectWithTag("MAIN");
		main.GetComponent<InputController>().SetTutorialLvl(tutorial);
	}
	
	public void Finished () {
		tutorial.ShowFinished();
	}
	
}
