// The start: does the host's part that Unity's scene and prefabs did. It takes the menu's settings,
// builds the game scene in code, registers the prefabs, and plays from typed commands, printing the screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Game {
	public const string SceneName = "Game";
	const string Help = "commands: gas|brake|left|right [off], tilt X, escape, continue, restart, menu, camera, fire, run SECONDS, quit\n";
	/// <summary>
	/// Each verb names a button as "Btn" plus the verb with a capital first letter, so "gas"
	/// presses BtnGas and "fire" presses BtnFire.
	/// </summary>
	static readonly string[] Buttons = { "gas", "brake", "left", "right", "continue", "restart", "menu", "camera", "fire" };
	/// <summary>
	/// Floating messages already printed, kept by object, so each one appears on only one screen
	/// even if it stays up for several frames.
	/// </summary>
	static HashSet<GameObject> shown = new HashSet<GameObject>();

	public static void Main (string[] args) {
		Start(args);
		System.Console.Write(Help + Screen());
		string line;
		// The loop ends at the end of input or at a line that reads "quit" once trimmed.
		while ((line = System.Console.ReadLine()) != null && line.Trim() != "quit") {
			System.Console.Write(Do(line));
		}
	}

	/// <summary>KEY=VALUE settings go into PlayerPrefs as the menu saves them; then the game scene loads.</summary>
	public static void Start (params string[] settings) {
		foreach (string setting in settings) {
			// Each setting needs an '='. Only the first '=' splits it, so a later '=' stays in the
			// value.
			string[] pair = setting.Split('=', 2);
			int number;
			// Whole numbers are saved as ints and anything else as floats, in the invariant
			// culture. "Level=1" calls SetInt and "Volume=0.5" calls SetFloat. A value that is
			// neither makes float.Parse throw.
			if (int.TryParse(pair[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
				PlayerPrefs.SetInt(pair[0], number);
			} else {
				PlayerPrefs.SetFloat(pair[0], float.Parse(pair[1], CultureInfo.InvariantCulture));
			}
		}
		// This static state is reset before the scene loads, so a stopped clock or a tilt left
		// from earlier does not carry into the new game.
		Time.timeScale = 1;
		Input.acceleration = Vector3.zero;
		// Assets are registered before the scene is added and loaded, so a Resources.Load made
		// while the scene starts finds them.
		RegisterAssets();
		Engine.AddScene(SceneName, BuildScene);
		Engine.Load(SceneName);
		// One frame runs before Main prints the first screen.
		Engine.Frame();
	}

	/// <summary>Does what a player presses, lets one frame run (or the given seconds), and returns the screen.</summary>
	public static string Do (string command) {
		string[] words = command.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		// A blank command gives the empty verb, which ends in the help text.
		string verb = words.Length > 0 ? words[0] : "";
		if (verb == "run") {
			// "run" needs a number of seconds. It presses nothing and returns the screen without
			// the single frame below.
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			return Screen();
		}
		if (verb == "tilt") {
			// Only x is set. The tilt stays until the next "tilt" command.
			Input.acceleration = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, 0);
		} else if (verb == "escape") {
			Input.Press(KeyCode.Escape);
		} else if (Buttons.Contains(verb)) {
			// A button can be pressed only while it is shown and enabled.
			GameObject button = GameObject.Find("Btn" + char.ToUpper(verb[0]) + verb.Substring(1));
			// BtnFire is built with its Button disabled, so "fire" is refused until that component
			// is enabled.
			if (!button || !button.GetComponent<Button>().enabled) return "no " + verb + " button on the screen\n";
			GameObject main = GameObject.FindGameObjectWithTag("MAIN");
			InputController input = main.GetComponent<InputController>();
			GameController2 game = main.GetComponent<GameController2>();
			// Any second word other than "off" still holds. Only the four driving verbs use it.
			bool hold = words.Length < 2 || words[1] != "off";
			switch (verb) {
				case "gas": input.Accelerate = hold; break;
				case "brake": input.Brake = hold; break;
				case "left": input.LeftSteer = hold; break;
				case "right": input.RightSteer = hold; break;
				case "continue": game.OnBtnContinue(); break;
				case "restart": game.OnBtnRestart(); break;
				case "menu": game.OnBtnMenu(); break;
				case "camera": game.OnBtnCamera(); break;
				case "fire": game.OnBtnFire(); break;
			}
		} else {
			// An unknown verb runs no frame.
			return Help;
		}
		Engine.Frame();
		// A scene loaded at the end of that frame is first seen after its own first frame.
		if (verb == "restart" || verb == "menu") Engine.Frame();
		return Screen();
	}

	/// <summary>The visible GUI, each floating message once, then the car, what is ahead, the sky and the camera.</summary>
	public static string Screen () {
		StringBuilder s = new StringBuilder();
		// "time stopped" is shown only while timeScale is exactly 0.
		s.AppendFormat(CultureInfo.InvariantCulture, "--- scene {0}, {1:0.0} s{2}\n", SceneManager.GetActiveScene().name, Time.time, Time.timeScale == 0 ? ", time stopped" : "");
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas) s.Append(Show(canvas.transform, ""));
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player) {
			PlayerCar car = player.GetComponent<PlayerCar>();
			Vector3 pos = player.transform.position;
			// An x of exactly 0 counts as the right side. A car at x -1.04 prints "x -1.0 (left
			// side)".
			s.AppendFormat(CultureInfo.InvariantCulture, "car {0}: x {1:0.0} ({2} side), distance {3:0}, lives {4}, parts{5}\nahead:", player.name, pos.x, pos.x < 0 ? "left" : "right", car.GetTotalDistance(), car.lifeCount, Parts(player.transform));
			// Only active root objects strictly ahead of the car in z are listed, nearest first,
			// at most six. The camera and the car itself are left out.
			foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects().Where(go => go.activeSelf && go.tag != "MainCamera" && go.transform.position.z > pos.z).OrderBy(go => go.transform.position.z).Take(6)) {
				TrafficCar traffic = go.GetComponent<TrafficCar>();
				// Sample entry: "Sedan(Clone) x 1.0 +25 oncoming;". A disabled TrafficCar shows "
				// stopped", and an object without one gets no suffix.
				s.AppendFormat(CultureInfo.InvariantCulture, " {0} x {1:0.0} +{2:0}{3};", go.name, go.transform.position.x, go.transform.position.z - pos.z, !traffic ? "" : !traffic.enabled ? " stopped" : traffic.opposing ? " oncoming" : "");
			}
			s.Append("\n");
		}
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		if (camera) {
			Grayscale grayscale = camera.GetComponent<Grayscale>();
			// The grayscale part appears only when the camera has a Grayscale component.
			s.AppendFormat(CultureInfo.InvariantCulture, "camera view {0} at {1}{2}; sky {3}, light {4}\n", camera.GetComponent<CameraControl>().curCamNum, camera.transform.position, grayscale ? ", grayscale " + grayscale.shader.name : "", RenderSettings.skybox ? RenderSettings.skybox.name : "none", RenderSettings.ambientIntensity);
		}
		s.AppendFormat("saved money {0}\n", PlayerPrefs.GetInt("PlayerMoney"));
		return s.ToString();
	}

	/// <summary>Shown GUI objects, each with its text, sprite or bar length; an empty panel is left out.</summary>
	static string Show (Transform parent, string indent) {
		string shownText = "";
		foreach (Transform t in parent) {
			GameObject go = t.gameObject;
			Text text = go.GetComponent<Text>();
			Image image = go.GetComponent<Image>();
			// An inactive object, or one whose Image is disabled, is skipped with all its
			// children. A disabled Text alone does not hide an object.
			if (!go.activeSelf || (image && !image.enabled)) continue;
			// Instantiated copies carry the "(Clone)" suffix. Their text is read once, and their
			// children are never walked.
			if (go.name.EndsWith("(Clone)")) {
				if (shown.Add(go)) shownText += indent + "floating message " + text.text + "\n";
				continue;
			}
			string line = indent + go.name;
			// Only exactly green or exactly yellow is marked, because Color compares by value.
			if (text) line += ": " + text.text + (text.color == Color.green ? " (green)" : text.color == Color.yellow ? " (yellow)" : "");
			if (image && image.sprite) line += " [" + image.sprite.name + "]";
			// Scale is printed only when x differs from 1. For example, 0.75 prints "75%".
			if (t.localScale.x != 1) line += " " + (t.localScale.x * 100).ToString("0") + "%";
			string inner = Show(t, indent + "  ");
			// A bare container is printed only when something inside it is. This way ArcadeGui
			// disappears while its FuelBar is inactive.
			if (text || image || go.GetComponent<Button>() || inner != "") shownText += line + "\n" + inner;
		}
		return shownText;
	}

	static string Parts (Transform parent) {
		string parts = "";
		foreach (Transform t in parent) {
			// Sample output: " Chassis (FrontLightPoint DriverPos) CoM Wheels (Wheel1 Wheel2
			// Wheel3 Wheel4)". The inactive stop lights are left out.
			if (t.gameObject.activeSelf) parts += " " + t.gameObject.name + (t.Cast<Transform>().Any() ? " (" + Parts(t).Trim() + ")" : "");
		}
		return parts;
	}

	static void BuildScene () {
		GameObject main = Make("MAIN", null);
		main.tag = "MAIN";
		GameController2 game = main.AddComponent<GameController2>();
		GUIController gui = main.AddComponent<GUIController>();
		main.AddComponent<InputController>();
		main.AddComponent<PlayerMoney>();
		main.AddComponent<TuningController>();
		// These names match the assets that RegisterAssets puts under Modes/, Levels/ and Cars/.
		game.gameModeName = new[] { "TutorialMode", "FreeRideMode", "RainMode", "NightMode", "ArcadeMode", "TankMode", "RetroMode" };
		game.gameLevelName = new[] { "City", "Suburbs" };
		game.carPrefabName = new[] { "Hatchback", "Pickup", "Tank" };
		game.startPoint = Make("StartPoint", null).transform;

		GameObject scores = Make("Scores", null);
		scores.AddComponent<ScoresXml>();
		scores.AddComponent<Scores>();
		Make("SoundPlayer", null).AddComponent<AudioSource>();
		Make("MusicPlayer", null).AddComponent<AudioSource>();
		GameObject camera = Make("Main Camera", null);
		camera.tag = "MainCamera";
		camera.AddComponent<CameraControl>();
		game.trafficSpawner = Make("TrafficSpawner", null).AddComponent<TrafficSpawner2>();
		// These match the paths registered as "Traffic/Sedan" and "Traffic/Van".
		game.trafficSpawner.trafficPrefabName = new[] { "Traffic/Sedan", "Traffic/Van" };
		game.trafficSpawner.lanes = new[] { -3f, -1f, 1f, 3f };
		Make("Social2", null).AddComponent<Social2>();
		Make("AdsManager", null).AddComponent<AdsManager>();

		Transform canvas = Make("Canvas", null).transform;
		gui.canvas = canvas.gameObject;
		Transform play = gui.gameGUI = Make("GameGUI", canvas).transform;
		gui.scoreCounter = Label("Score", play, "0");
		gui.speedometr = Label("Speed", play, "0");
		gui.distancemetr = Label("Distance", play, "0");
		gui.highSpeedLabel = Label("HighSpeedLabel", play, "HIGH SPEED", false).transform;
		gui.highSpeed = Label("HighSpeed", play, "", false);
		gui.opposingLaneLabel = Label("OpposingLaneLabel", play, "OPPOSING LANE", false).transform;
		gui.opposingLane = Label("OpposingLane", play, "", false);
		Button("BtnCamera", play);
		Transform controls = gui.controlsGUI = Make("ControlsGUI", canvas).transform;
		Transform tilt = Make("TiltControls", controls).transform;
		Transform buttons = Make("ButtonControls", controls).transform;
		gui.controlsGuiType = new[] { tilt, buttons };
		Button("BtnLeft", buttons);
		Button("BtnRight", buttons);
		// Both panels get their own BtnBrake and BtnGas. Find returns the first active one by
		// name, so Do presses the one on whichever panel is shown.
		foreach (Transform panel in gui.controlsGuiType) {
			Button("BtnBrake", panel);
			Button("BtnGas", panel);
		}
		// The panel starts inactive, so its BtnContinue cannot be found until the panel is shown.
		Transform pause = gui.pauseGUI = Label("PauseGUI", canvas, "PAUSE", false).transform;
		Button("BtnContinue", pause);
		Transform lose = gui.playerLoseGUI = Label("PlayerLoseGUI", canvas, "RESULTS", false).transform;
		gui.yourScores = Label("YourScores", lose, "");
		gui.totalDistance = Label("TotalDistance", lose, "");
		gui.totalHighSpeed = Label("TotalHighSpeed", lose, "");
		gui.totalOpposingLane = Label("TotalOpposingLane", lose, "");
		gui.totalOvertakes = Label("TotalOvertakes", lose, "");
		gui.cashDistance = Label("CashDistance", lose, "");
		gui.cashHighSpeed = Label("CashHighSpeed", lose, "");
		gui.cashOpposingLane = Label("CashOpposingLane", lose, "");
		gui.cashOvertakes = Label("CashOvertakes", lose, "");
		gui.yourCash = Label("YourCash", lose, "");
		gui.highscoreLabel = Label("HighscoreLabel", lose, "NEW HIGHSCORE!", false).transform;
		gui.msg = Label("Msg", canvas, "", false).transform;
		gui.loading = Label("Loading", canvas, "LOADING", false).gameObject;
		gui.brokenGlass = Label("BrokenGlass", canvas, "*** BROKEN GLASS ***", false).gameObject;
		// Copies are named "FloatingMessage(Clone)", which Show prints once as a floating message.
		gui.floatingMessages = new Prefab("FloatingMessage", () => Label("FloatingMessage", null, "").gameObject);

		Arcade arcade = Make("ArcadeGui", canvas).AddComponent<Arcade>();
		arcade.enabled = false;
		arcade.indicator = Make("FuelBar", arcade.transform, false);
		arcade.indicator.AddComponent<Image>();
		Tutorial tutorial = Make("Tutorial", canvas).AddComponent<Tutorial>();
		tutorial.enabled = false;
		tutorial.steps = new[] {
			Label("StepSteer", tutorial.transform, "Tilt the phone to steer", false).gameObject,
			Label("StepGas", tutorial.transform, "Hold the gas to speed up", false).gameObject,
			Label("StepBrake", tutorial.transform, "Press the brake to slow down", false).gameObject
		};
		tutorial.finishedPanel = Label("TutorialFinished", tutorial.transform, "Tutorial complete!", false).gameObject;
		Rain rain = Make("Rain", canvas).AddComponent<Rain>();
		rain.enabled = false;
		rain.rain1 = Make("Rain1", rain.transform, false).AddComponent<Image>().transform;
		rain.rain2 = Make("Rain2", rain.transform, false).AddComponent<Image>().transform;
		rain.rain3 = Make("Rain3", rain.transform, false).AddComponent<Image>().transform;
		GameObject fire = Make("BtnFire", canvas);
		// Show skips BtnFire while its Image is disabled. Do checks only its Button.
		fire.AddComponent<Image>().enabled = false;
		fire.AddComponent<Button>().enabled = false;
		// The same names go into three panels, so a press reaches whichever of them is active and
		// found first.
		foreach (Transform panel in new[] { lose, tutorial.finishedPanel.transform, pause }) {
			Button("BtnRestart", panel);
			Button("BtnMenu", panel);
		}
	}

	static void RegisterAssets () {
		Mode<TutorialMode>("TutorialMode", m => m.skyBoxMaterialName = "Day");
		Mode<FreeRideMode>("FreeRideMode", m => m.skyBoxMaterialName = "Sunny");
		Mode<RainMode>("RainMode", m => {
			m.skyBoxMaterialName = "Rain";
			m.cityBlock1Num = new[] { 2, 2, 1, 2 };
			m.cityBlock2Num = new[] { 2, 1, 2, 2 };
		});
		Mode<NightMode>("NightMode", m => {
			m.skyBoxMaterialName = "Night";
			m.frontLightsPrefabName = "FrontLights";
		});
		Mode<ArcadeMode>("ArcadeMode", m => {
			m.skyBoxMaterialName = "Sunset";
			m.barrelPrefabName = "Barrel";
			m.time = 30;
		});
		Mode<TankMode>("TankMode", m => {
			m.skyBoxMaterialName = "Desert";
			m.ammoPrefab = new Prefab("Shell", () => {
				GameObject shell = new GameObject("Shell");
				shell.AddComponent<Ammo>();
				Box(shell, 0.4f, 0.4f, 3, true);
				return shell;
			});
			m.supplyPrefab = new Prefab("Supply", () => Pickup<Supply>("Supply"));
		});
		Mode<RetroMode>("RetroMode", m => {
			m.skyBoxMaterialName = "Day";
			// Screen prints this name after "grayscale".
			m.grayscaleShader = new Shader { name = "Hidden/Grayscale" };
		});
		// Each level's two arrays are cloned into every copy at 297, so a builder changing its
		// array leaves the registered one intact.
		Level("City", new[] { 0, 1, 2, 1 }, new[] { 1, 0, 0, 2 });
		Level("Suburbs", new[] { 1, 1, 0, 1 }, new[] { 0, 1, 1, 1 });
		Car("Hatchback", 1, 15000, false);
		Car("Pickup", 3, 30000, false);
		// Only the Tank gets a CannonHole.
		Car("Tank", 3, 300000, true);
		Asset("Barrel", () => Pickup<Fuel>("Barrel"));
		Asset("FrontLights", () => new GameObject("FrontLights"));
		Asset("Traffic/Sedan", () => Traffic("Sedan", 12, 4.2f));
		Asset("Traffic/Van", () => Traffic("Van", 10, 5));
	}

	static void Asset (string path, System.Func<GameObject> recipe) {
		// The prefab takes the last path segment as its name, so "Traffic/Sedan" builds copies
		// named "Sedan(Clone)". A path without '/' keeps the whole path, because LastIndexOf gives
		// -1.
		Resources.Register(path, new Prefab(path.Substring(path.LastIndexOf('/') + 1), recipe));
	}

	static void Mode<T> (string name, System.Action<T> set) where T : MonoBehaviour, new() {
		Asset("Modes/" + name, () => {
			GameObject mode = new GameObject(name);
			mode.tag = "Mode";
			set(mode.AddComponent<T>());
			return mode;
		});
	}

	static void Level (string name, int[] left, int[] right) {
		Asset("Levels/" + name, () => {
			GameObject level = new GameObject(name);
			level.tag = "CityBuilder";
			CityBuilder builder = level.AddComponent<CityBuilder>();
			// Each copy gets fresh CityBlock prefabs, which are cast to GameObject for the array.
			builder.cityBlocks = new[] { "CityBlock1", "CityBlock2", "CityBlock3" }.Select(block => (GameObject)new Prefab(block, () => new GameObject(block))).ToArray();
			builder.cityBlock1Num = (int[])left.Clone();
			builder.cityBlock2Num = (int[])right.Clone();
			return level;
		});
	}

	/// <summary>A car with its chassis, stop lights, front-light point, driver position, CoM and wheels.</summary>
	static void Car (string name, int lives, int price, bool cannon) {
		// The recipe runs once per Instantiate, so every copy has its own children.
		Asset("Cars/" + name, () => {
			GameObject car = new GameObject(name);
			car.tag = "Player";
			PlayerCar player = car.AddComponent<PlayerCar>();
			player.lifeCount = lives;
			player.carPrice = price;
			player.maxPos = 3.5f;
			player.cam2Distance = 8;
			player.cam2Height = 3;
			Upgrades upgrades = car.AddComponent<Upgrades>();
			upgrades.veryLowSpeed = 5;
			upgrades.curSpeed = 45;
			upgrades.curHandling = 50;
			upgrades.curBraking = 20;
			upgrades.speedUp = 6;
			car.AddComponent<AudioSource>();
			Box(car, 1.8f, 1.5f, 4.2f, false);
			Transform chassis = player.chassis = Make("Chassis", car.transform).transform;
			// The stop lights start inactive and so are missing from "parts" until they are
			// switched on.
			player.stopLightsL = Make("StopLightL", chassis, false);
			player.stopLightsR = Make("StopLightR", chassis, false);
			player.attachmentPointFrontLight = Place("FrontLightPoint", chassis, 0, 0.6f, 2.1f);
			Place("DriverPos", chassis, -0.4f, 1.1f, 0.2f).gameObject.tag = "DriverPos";
			Make("CoM", car.transform);
			player.wheelsTransform = Make("Wheels", car.transform).transform;
			player.wheels = new GameObject[4];
			for (int i = 0; i < 4; i++) {
				player.wheels[i] = Make("Wheel" + (i + 1), player.wheelsTransform);
				player.wheels[i].AddComponent<WheelAttachmentPoint>();
			}
			if (cannon) Place("CannonHole", chassis, 0, 1.2f, 2.5f);
			return car;
		});
	}

	static GameObject Traffic (string name, float speed, float length) {
		GameObject car = new GameObject(name);
		car.tag = "TrafficCar";
		car.AddComponent<TrafficCar>().speed = speed;
		Box(car, 1.8f, 1.5f, length, false);
		return car;
	}

	static GameObject Pickup<T> (string name) where T : MonoBehaviour, new() {
		GameObject pickup = new GameObject(name);
		pickup.AddComponent<T>();
		pickup.AddComponent<MeshRenderer>();
		pickup.AddComponent<Rotate>().speed = 90;
		Box(pickup, 1.2f, 1, 1.2f, true);
		return pickup;
	}

	static void Box (GameObject go, float x, float y, float z, bool trigger) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		// Centring at half the height puts the box's bottom at local y 0. A height of 1.5 spans 0
		// to 1.5.
		box.center = new Vector3(0, y / 2, 0);
		box.isTrigger = trigger;
	}

	static GameObject Make (string name, Transform parent, bool active = true) {
		GameObject go = new GameObject(name);
		// A null parent leaves a root object. Passing false keeps the local position at zero under
		// the parent.
		if (parent) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	static Transform Place (string name, Transform parent, float x, float y, float z) {
		Transform t = Make(name, parent).transform;
		t.localPosition = new Vector3(x, y, z);
		return t;
	}

	static Text Label (string name, Transform parent, string text, bool active = true) {
		Text label = Make(name, parent, active).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static void Button (string name, Transform parent) {
		Make(name, parent).AddComponent<Button>();
	}
}
