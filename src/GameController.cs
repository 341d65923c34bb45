using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Scene-based controller: levels and modes already sit in the scene and are switched on here from
/// saved settings.
/// </summary>
public class GameController : MonoBehaviour 
{
	public bool test;					// test in the editor
	public Transform testCar;			// test car
	
	public GameModeEnum gameMode;		// current game mode

	public GameObject[] gameLevel;
	public GameObject tutorialMode;		// tutorial mode
	public GameObject freeRideMode;		// free ride mode
	public GameObject nightMode;		// night mode
	public GameObject rainMode;			// rain mode
	public GameObject arcadeMode;		// arcade mode
	public GameObject tankMode;			// tank mode
	public GameObject retroMode;		// retro mode

	public CameraControl cameraCtrl;	// camera controller
	public Transform startPoint;		// player start point
	public Transform[] cars;			// cars array
	public Scores scores;				// scores controller
	public TuningController tuningCtrl;	// tuning controller

	public AudioSource soundPlayer;		// sounds player
	
	private bool isPause;				// is game is pause
	private bool isGameOver;			// is game over
	private Transform curCar;			// current selected car
	private GUIController guiCtrl;		// GUI controller
	private InputController inputCtrl;	// input controller
	private int controlType;			// steer controller type

	private float timeInLevel;			// player time in level

	private int curGameMode;			// current game mode
	private int curGameLevel;			// current level
	private int curGameDirection;		// left or right driving game

	private string menuScene = "garage2";
	public string garageScene = "garage";
	/// <summary>
	/// Shrinks every spawned car along its length to 95 percent, e.g. a z scale of 1 becomes 0.95.
	/// </summary>
	private float scale = 0.95f;

	public int CurGameDirection
	{
		get
		{
			return curGameDirection;
		}
	}

	public int CurGameLevel
	{
		get
		{
			return curGameLevel;
		}
	}

	public int CurGameMode
	{
		get
		{
			return curGameMode;
		}
	}
	
	void Awake ()
	{
		#region Default setup for levels

		// Disable all levels
		for(int i = 0; i < gameLevel.Length; i++)
		{
			gameLevel[i].SetActive(false);
		}

		#endregion

		#region Default setup for modes

		// Disable all modes
		if(!test)
		{
			tutorialMode.SetActive(false);
			freeRideMode.SetActive(false);
			nightMode.SetActive(false);
			rainMode.SetActive(false);
			arcadeMode.SetActive(false);
			tankMode.SetActive(false);
			retroMode.SetActive(false);

			curGameMode = 0;
			
			// Initialize default game mode
			if(PlayerPrefs.HasKey("GameMode"))
			{
				curGameMode = PlayerPrefs.GetInt("GameMode");

			}

			// Saved values 2 and 3 map to Rain and Night respectively; any value outside 0 to 6
			// leaves gameMode as set in the inspector with no mode object active.
			switch(curGameMode)
			{
			// Tutorial mode
			case 0:
				gameMode = GameModeEnum.Tutorial;
				tutorialMode.SetActive(true);
				break;
				// Free Ride mode
			case 1:
				gameMode = GameModeEnum.FreeRide;
				freeRideMode.SetActive(true);
				break;
				// Night mode
			case 3:
				gameMode = GameModeEnum.Night;
				nightMode.SetActive(true);
				break;
				// Rain mode
			case 2:
				gameMode = GameModeEnum.Rain;
				rainMode.SetActive(true);
				break;
				// Arcade mode
			case 4:
				gameMode = GameModeEnum.Arcade;
				arcadeMode.SetActive(true);
				break;
				// Tank mode
			case 5:
				gameMode = GameModeEnum.Tank;
				tankMode.SetActive(true);
				break;
				// Retro mode
			case 6:
				gameMode = GameModeEnum.Retro;
				retroMode.SetActive(true);
				break;
			}
		}
		#endregion

		#region Default setup for levels

		curGameLevel = 0;

		// Get current level
		if(PlayerPrefs.HasKey("GameLevel"))
		{
			curGameLevel = PlayerPrefs.GetInt("GameLevel");

			// An out-of-range saved level falls back to the first level; a negative value is not
			// caught here.
			if(curGameLevel >= gameLevel.Length)
			{
				curGameLevel = 0;
			}
		}

		// Enable current level
		gameLevel[curGameLevel].SetActive(true);

		#endregion

		#region Default setup for direction

		// Left or right driving
		if(PlayerPrefs.HasKey("GameDirection"))
		{
			curGameDirection = PlayerPrefs.GetInt("GameDirection");
		}

		#endregion

		// Initialize selection player
		if (gameMode == GameModeEnum.Tank)
		{
			InitPlayer(33);
		}
		else
		{
			InitPlayer();
		}

		soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
	}

	void Start()
	{
		// Initialization
		Init();

		// Normal speed
		Time.timeScale = 1;

		// This calls the volume control
		AudioListener.pause = false;
		LoadVolumes();
	}

	// Initialization
	private void Init()
	{
		// Get main information
		GameObject main = GameObject.FindGameObjectWithTag("MAIN");
		guiCtrl = main.GetComponent<GUIController>();
		inputCtrl = main.GetComponent<InputController>();

		#region Cameras setup

		// Initialization camera
		cameraCtrl.InitCamera();

		// Select camera for current car
		curCar.GetComponent<PlayerCar>().usedCamera = cameraCtrl.curCamNum;

		// Attach cameras to car 
		AttachCameras();

		#endregion

		#region Tuning setup

		// Attach tuning controller
		AttachTuningCtrl();

		#endregion

		// Test mode
		if(test)
		{
			switch(gameMode)
			{
			case GameModeEnum.Tutorial:
				tutorialMode.SetActive(true);
				break;
			case GameModeEnum.FreeRide:
				freeRideMode.SetActive(true);
				break;
			case GameModeEnum.Rain:
				rainMode.SetActive(true);
				break;
			case GameModeEnum.Night:
				nightMode.SetActive(true);
				break;
			case GameModeEnum.Arcade:
				arcadeMode.SetActive(true);
				break;
			case GameModeEnum.Tank:
				tankMode.SetActive(true);
				break;
			case GameModeEnum.Retro:
				retroMode.SetActive(true);
				break;
			}
		}

		// Load control type
		LoadControlType();
	}

	private void LoadControlType()
	{
		// If we play tutorial - controls - accelerometer
		if(gameMode == GameModeEnum.Tutorial)
		{
			controlType = 0;
		}
		else
		{
			if(PlayerPrefs.HasKey("ControlType"))
			{
				controlType = PlayerPrefs.GetInt("ControlType");
			}
		}

		// Input and GUI must get the same value so the shown buttons match how steering is read.
		inputCtrl.InputType = controlType;
		guiCtrl.InputType = controlType;
	}

	void Update()
	{
		// If we press Esc - pause game
		// If game is over, we can't pause it!
		if(Input.GetKeyDown(KeyCode.Escape) && !isGameOver)
		{
			SetPause();
		}

		timeInLevel += Time.deltaTime;
	}
	
	private void InitPlayer()
	{
		if(test)
		{		
			curCar = Instantiate(testCar, startPoint.position, startPoint.rotation);
			curCar.localScale = new Vector3(curCar.localScale.x, curCar.localScale.y, curCar.localScale.z * scale);
		}
		else
		{
			int selCarIndex = 0;
			
			if(PlayerPrefs.HasKey("SelectedCarIndex"))
			{
				// Load index for the last selected car
				selCarIndex = PlayerPrefs.GetInt("SelectedCarIndex");
			}
			
			curCar = Instantiate (cars [selCarIndex], startPoint.position, startPoint.rotation);
			curCar.localScale = new Vector3(curCar.localScale.x, curCar.localScale.y, curCar.localScale.z * scale);
		}
	}

	private void InitPlayer(int selCarIndex)
	{		
		curCar = Instantiate (cars [selCarIndex], startPoint.position, startPoint.rotation);
		curCar.localScale = new Vector3(curCar.localScale.x, curCar.localScale.y, curCar.localScale.z * scale);
	}

	// Attach all cameras for the current car
	private void AttachCameras()
	{
		// Attach cameras
		cameraCtrl.SetTargetCam0(curCar.transform);
		
		// Try to find position for driver
		GameObject driverPos = GameObject.FindGameObjectWithTag("DriverPos");
		
		// If it is possible, then attach it
		if(driverPos)
		{
			cameraCtrl.SetTargetCam1(driverPos.transform);
		}
		
		cameraCtrl.SetTargetCam2(curCar.transform, 
		                         curCar.GetComponent<PlayerCar>().cam2Distance, 
		                         curCar.GetComponent<PlayerCar>().cam2Height);
	}

	// Let's tune the current car
	private void AttachTuningCtrl()
	{
		// Let's tune it for the current car
		tuningCtrl.SetCurrentCarGame(curCar.transform);

		// Connect to scores only in this race
		scores.SetPlayer(curCar.transform);
	}

	public void SetPause()
	{
		// Toggles, so the same call both pauses and resumes.
		isPause = !isPause;
		
		AudioListener.pause = isPause;
		guiCtrl.Pause(isPause);
		
		if(isPause)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}
	
	//Restart level
	public void OnBtnRestart()
	{
		soundPlayer.Play();

		// Time and audio are restored before loading, because timeScale and AudioListener.pause
		// persist across scene loads.
		Time.timeScale = 1;
		AudioListener.pause = false;

		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	//Menu
	public void OnBtnMenu()
	{
		soundPlayer.Play();

		Time.timeScale = 1;
		AudioListener.pause = false;

		SceneManager.LoadScene(menuScene);
	}

	//Garage
	public void OnBtnGarage()
	{
		soundPlayer.Play();

		Time.timeScale = 1;
		AudioListener.pause = false;

		SceneManager.LoadScene(garageScene);
	}

	public void OnBtnContinue()
	{
		soundPlayer.Play();

		SetPause();
	}

	// Control camera
	public void OnBtnCamera()
	{
		cameraCtrl.SetNextCamera();
		
		curCar.GetComponent<PlayerCar>().usedCamera = cameraCtrl.curCamNum;
		// The chosen camera is saved so the next run starts with it.
		PlayerPrefs.SetInt("CamIndex", cameraCtrl.curCamNum);
	}

	// Player is crash
	public void PlayerCrash()
	{
		// Started by name so the coroutine can also be stopped by name.
		StartCoroutine("PlayerLose");
	}

	/// <summary>
	/// Called by SendMessage from the arcade mode when its countdown runs out.
	/// </summary>
	private IEnumerator EndedFuel()
	{
		// Send message to scores to stop counter
		GameObject.Find("Scores").SendMessage("PlayerCrashed");
		
		yield return new WaitForSeconds(1f);
		
		isGameOver = true;
		
		// Stop game
		Time.timeScale = 0;
		
		// Stop any sounds
		AudioListener.pause = true;
		
		// Show losePanel with current score
		guiCtrl.Crashed();
	}

	// Player lose - completely lose all life
	public IEnumerator PlayerLose()
	{
		guiCtrl.brokenGlass.SetActive (true);

		// With lives left the crash is only a short break in scoring; game over happens only at
		// zero lives.
		if(curCar.GetComponent<PlayerCar>().lifeCount == 0)
		{
			// Send message to scores to stop counter
			if (gameMode != GameModeEnum.Tutorial)
			{
				GameObject.Find ("Scores").SendMessage ("PlayerCrashed");
			}

			// Waits in scaled time before the game is stopped, since timeScale 0 would halt these
			// waits.
			yield return new WaitForSeconds(0.5f);
			
			isGameOver = true;

			if (AdsManager.Instance) 
			{
				AdsManager.Instance.ShowAds(Location.MissionEnd);
			}

			yield return new WaitForSeconds(0.5f);

			// Stop game
			Time.timeScale = 0;
			
			// Stop any sounds
			AudioListener.pause = true;

			if (gameMode == GameModeEnum.Tutorial) 
			{
				// The tutorial shows its own end screen instead of the lose panel.
				guiCtrl.brokenGlass.SetActive (false);
				tutorialMode.GetComponent<TutorialMode> ().Finished ();

			} 
			else 
			{
				// Show losePanel with current score
				guiCtrl.Crashed ();
			}
		}
		else
		{
			// Scoring pauses for one second while the broken glass is shown.
			scores.stopScore = true;
			yield return new WaitForSeconds(1f);
			guiCtrl.brokenGlass.SetActive(false);
			scores.stopScore = false;
		}
	}

	// Apply volume from the last settings
	private void LoadVolumes()
	{
		// Default values
		float tempMusicVolume = 0.9f;
		float tempSoundVolume = 0.9f;

		// Get sound settings
		if(PlayerPrefs.HasKey("SoundVolume"))
		{
			tempSoundVolume = PlayerPrefs.GetFloat("SoundVolume");
		}
		if(PlayerPrefs.HasKey("MusicVolume"))
		{
			tempMusicVolume = PlayerPrefs.GetFloat("MusicVolume");
		}

		// Apply settings to volume
		GameObject.Find("MusicPlayer").GetComponent<AudioSource>().volume = tempMusicVolume;
		GameObject.Find("SoundPlayer").GetComponent<AudioSource>().volume = tempSoundVolume;
		
		// The car's engine sound follows the sound volume, not the music volume.
		GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().volume = tempSoundVolume;
	}
}
