/*
 * Acts as a passive view layer: other components call these methods to write text into UI Text
 * fields and to show or hide panels, and it keeps no game state of its own. The InputType setter
 * leaves exactly one controls layout visible. Pause swaps the pause panel with the game HUD and
 * controls. Each ShowFloatingMessage call clones the floating-message prefab under the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIController : MonoBehaviour 
{
	
	public Transform[] controlsGuiType;
	public GameObject canvas;

	public Transform msg;
	public Transform pauseGUI;
	public Transform gameGUI;
	public Transform controlsGUI;
	public Transform playerLoseGUI;

	public Transform highscoreLabel;
	public Transform highSpeedLabel;
	public Transform opposingLaneLabel;
	
	public Text scoreCounter;
	public Text speedometr;
	public Text distancemetr;
	public Text highSpeed;
	public Text opposingLane;
	public Text yourScores;
	public Text totalDistance;
	public Text totalHighSpeed;
	public Text totalOpposingLane;
	public Text totalOvertakes;
	public Text yourCash;
	public Text cashDistance;
	public Text cashHighSpeed;
	public Text cashOpposingLane;
	public Text cashOvertakes;

	public GameObject loading;
	public GameObject brokenGlass;
	public GameObject floatingMessages;

	public int InputType
	{
		set
		{
			foreach(Transform ctrl in controlsGuiType)
			{
				ctrl.gameObject.SetActive(false);
			}
			// Every layout is hidden first, so only controlsGuiType[value] stays active, and value
			// must be a valid index into that array.
			controlsGuiType [value].gameObject.SetActive(true);
		}
	}

	public void ShowSpeed(string speed)
	{
		speedometr.text = speed;
	}

	public void ShowDistance(string distance)
	{
		distancemetr.text = distance;
	}

	public void ShowHighSpeed(bool show, string _highSpeed)
	{
		// The label and its value appear and disappear together. The text is only written when
		// shown, so hiding keeps the last value.
		highSpeedLabel.gameObject.SetActive (show);
		highSpeed.gameObject.SetActive (show);
		
		if (show) {
			highSpeed.text = _highSpeed;
		}
	}

	public void ShowOpposingLane(bool show, string _opposingLane)
	{
		opposingLaneLabel.gameObject.SetActive (show);
		opposingLane.gameObject.SetActive (show);
		
		if (show) {
			opposingLane.text = _opposingLane;
		}
	}

	public void Crashed()
	{
		playerLoseGUI.gameObject.SetActive(true);
	}
	
	public void ShowMessage(string message)
	{
		msg.GetComponent<Text>().text = message;
		msg.gameObject.SetActive(true);
	}

	public void Pause(bool pause)
	{
		// The pause panel is always in the opposite state to the game HUD and controls.
		pauseGUI.gameObject.SetActive(pause);
		gameGUI.gameObject.SetActive(!pause);
		controlsGUI.gameObject.SetActive(!pause);
	}

	public void ShowScore(string score, Color color)
	{
		scoreCounter.text = score;
		scoreCounter.color = color;
	}

	public void ShowFloatingMessage(string msg)
	{
		GameObject floatMessage = GameObject.Instantiate(floatingMessages, Vector3.zero, Quaternion.identity);
		// Passing false keeps the prefab's local layout relative to the canvas instead of keeping
		// its world position.
		floatMessage.transform.SetParent(canvas.transform, false);
		floatMessage.GetComponent<Text>().text = msg;
	}

	public void ShowLoading()
	{
		loading.SetActive(true);	
	}

}
