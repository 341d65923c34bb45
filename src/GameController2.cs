using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Resource-based controller: mode, level and car prefabs are loaded by name from Resources instead
/// of living in the scene.
/// </summary>
public class GameController2 : MonoBehaviour 
{
	public string[] gameModeName;		// current game mode
	public string[] gameLevelName;
	public Transform startPoint;		// player start point
	public string[] carPrefabName;		// cars array

	[HideInInspector]
	public CameraControl cameraCtrl;	// camera controller
	public TrafficSpawner2 trafficSpawner;
	
	private bool isPause;				// is game is pause
	private bool isGameOver;			// is game over
	private GameObject curCar;			// current selected car
	private float timeInLevel;			// player time in level
	private AudioSource soundPlayer;
	private int controlType;			// steer controller type
	private GUIController guiCtrl;		// GUI controller
	private InputController inputCtrl;	// input controller
	private CityBuilder cityBuilder;		// city builder
	
	private int curGameMode;			// current game mode
	private int curGameLevel;			// current level
	private int curGameDirection;		// left or right driving game

	private float nextBuildDistance;	// distance when need to build city
	private float nextSpawnDistanceLeft;	// distance for the next spawn on the left
	private float nextSpawnDistanceRight;	// distance for the next spawn on the right
	public string menuScene = "garage2";

	private bool isLeftLaneForSpawn;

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
		soundPlayer = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();


		// Initialization mode
		InitMode();

		// Initialization level
		InitLevel();

		// Initialization direction
		InitDirection();

		// Initialization player
		InitPlayer();

		// First thresholds for city building and traffic on each lane; ShowDistance moves them
		// forward as distance grows.
		nextBuildDistance = 70.5f;
		nextSpawnDistanceLeft = 33f;
		nextSpawnDistanceRight = 21f;
	}
	
	void Start()
	{
		GameObject main = GameObject.FindGameObjectWithTag("MAIN");
		guiCtrl = main.GetComponent<GUIController>();
		inputCtrl = main.GetComponent<InputController>();

		// Initialize camera
		InitCamera();

		// This calls the volume control
		LoadVolumes();

		// Load control type
		LoadControlType();

		// Initialize tuning
		// Let's tune it for the current car
		TuningController.Instance.SetCurrentCarGame(curCar.transform);
		
		// Connect to scores only in this race
		Scores.Instance.SetPlayer(curCar.transform);
	}
	
	// Initialize Player
	private void InitPlayer()
	{
		int selCarIndex = 0;
		
		if(PlayerPrefs.HasKey("SelectedCarIndex"))
		{
			// Load index for the last selected car
			selCarIndex = PlayerPrefs.GetInt("SelectedCarIndex");
		}

		// The prefab name is picked by the saved car index, which is not range-checked.
		curCar = Instantiate (Resources.Load("Cars/" + carPrefabName[selCarIndex]), startPoint.position, startPoint.rotation) as GameObject;
	}
	
	//Init camera
	private void InitCamera()
	{
		cameraCtrl = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraControl>();
		
		// Initialization camera
		cameraCtrl.InitCamera();
		
		// Select camera for current car
		PlayerCar playerCar = curCar.GetComponent<PlayerCar>();
		
		playerCar.usedCamera = cameraCtrl.curCamNum;
		
		// Attach cameras to car
		cameraCtrl.SetTargetCam0(curCar.transform);
		
		// Try to find position for driver
		GameObject driverPos = GameObject.FindGameObjectWithTag("DriverPos");
		
		// If it is possible, then attach it
		if(driverPos)
		{
			cameraCtrl.SetTargetCam1(driverPos.transform);
		}
		
		cameraCtrl.SetTargetCam2(curCar.transform, 
		                         playerCar.cam2Distance, 
		                         playerCar.cam2Height);
	}
	
	private void LoadControlType()
	{
		// If we play tutorial - controls - accelerometer
		if(curGameMode == 0)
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
		
		inputCtrl.InputType = controlType;
		guiCtrl.InputType = controlType;
	}
	
	// Initialization mode
	private void InitMode()
	{
		curGameMode = 0;

		// Initialize default game mode
		if(PlayerPrefs.HasKey("GameMode"))
		{
			curGameMode = PlayerPrefs.GetInt("GameMode");
			// Saved modes above 6 fall back to mode 1; negative values are not caught.
			if(curGameMode > 6)
			{
				curGameMode = 1;
			}
		}
		
		Instantiate (Resources.Load("Modes/" + gameModeName[curGameMode]), Vector3.zero, Quaternion.identity);
	}
	
	// Initialization level
	private void InitLevel()
	{
		// Start level
		curGameLevel = 0;
		
		// Get current level
		if(PlayerPrefs.HasKey("GameLevel"))
		{
			curGameLevel = PlayerPrefs.GetInt("GameLevel");
			
			if(curGameLevel >= gameLevelName.Length)
			{
				curGameLevel = 0;
			}
		}
		
		// Enable current level
		GameObject level = Instantiate (Resources.Load("Levels/" + gameLevelName[curGameLevel]), Vector3.zero, Quaternion.identity) as GameObject;
		cityBuilder = level.GetComponent<CityBuilder>();
	}
	
	// Initialization direction
	private void InitDirection()
	{
		if(PlayerPrefs.HasKey("GameDirection"))
		{
			curGameDirection = PlayerPrefs.GetInt("GameDirection");
			
			// Directions above 3 fall back to 0.
			if(curGameDirection > 3)
			{
				curGameDirection = 0;
			}
		}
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

	public void SetPause()
	{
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
		PlayerPrefs.SetInt("CamIndex", cameraCtrl.curCamNum);
	}
	
	// Player is crash
	public void PlayerCrash()
	{
		StartCoroutine("PlayerLose");
	}
	
	public IEnumerator PlayerLose()
	{
		// Show brokenGlass
		guiCtrl.brokenGlass.SetActive (true);

		if(curCar.GetComponent<PlayerCar>().lifeCount == 0)
		{
			// The tutorial keeps no score, so scores are not stopped there.
			if(curGameMode != 0)
			{
				Scores.Instance.SendMessage ("PlayerCrashed");
			}
			
			yield return new WaitForSeconds(0.5f);
			
			// Game is over
			isGameOver = true;
			
			if (AdsManager.Instance) 
			{
				AdsManager.Instance.ShowAds(Location.MissionEnd);
			}
			
			yield return new WaitForSeconds(0.5f);
			
			// Stop game
			Time.timeScale = 0;
			
			// Stop all sounds
			AudioListener.pause = true;
			
			if (curGameMode == 0) 
			{
				guiCtrl.brokenGlass.SetActive (false);
				FindObjectOfType<TutorialMode>().Finished();
			} 
			else 
			{
				// Show messageBox with results of game
				guiCtrl.Crashed ();
			}
		}
		else
		{
			Scores.Instance.stopScore = true;
			
			yield return new WaitForSeconds(1f);
			
			guiCtrl.brokenGlass.SetActive(false);
			
			Scores.Instance.stopScore = false;
		}
	}
	
	/// <summary>
	/// Reached only through SendMessage by name from the arcade mode.
	/// </summary>
	private IEnumerator EndedFuel()
	{
		Scores.Instance.SendMessage ("PlayerCrashed");
		
		yield return new WaitForSeconds(1f);
		
		isGameOver = true;
		
		// Stop game
		Time.timeScale = 0;
		
		// Stop any sounds
		AudioListener.pause = true;
		
		// Show losePanel with current score
		guiCtrl.Crashed();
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
		
		GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().volume = tempSoundVolume;
	}
	
	public void ShowDistance(float distance)
	{
		// Need to build city
		if (distance > nextBuildDistance)
		{
			cityBuilder.Build ();
			nextBuildDistance += 94f;
		}
		
		// Need to spawn traffic on the left
		if (distance > nextSpawnDistanceLeft)
		{
			// The spawn point still moves forward while the spawner is inactive, so traffic does
			// not burst out when it is switched back on.
			if (trafficSpawner.gameObject.activeSelf) 
			{
				trafficSpawner.Spawn (RoadLine.Left);
			}
			
			// The left lane spawns more often (every 11 to 21 units) than the right (every 21 to
			// 40).
			nextSpawnDistanceLeft += Random.Range (11f, 21f);
		}
		
		// Need to spawn traffic on the right
		if (distance > nextSpawnDistanceRight) 
		{
			if (trafficSpawner.gameObject.activeSelf) 
			{
				trafficSpawner.Spawn (RoadLine.Right);
			}
			
			nextSpawnDistanceRight += Random.Range (21f, 40f);
		}

		// Shown with no decimals, e.g. 123.6 becomes "124".
		guiCtrl.ShowDistance (distance.ToString ("0."));
	}

	public void OnBtnFire()
	{
		// The active mode object must carry the Mode tag and handle OnBtnFire.
		GameObject mode = GameObject.FindGameObjectWithTag ("Mode");
		mode.SendMessage ("OnBtnFire");
	}
}
