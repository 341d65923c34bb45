using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's game scene as a player does, each test with a save folder of its own; what the
/// service stand-ins log is kept in log.
/// </summary>
public abstract class Drive {
	protected StringWriter log = new StringWriter();

	protected Drive () {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "drive-tests", Guid.NewGuid().ToString());
		Console.SetOut(log);
	}

	protected static string Start (params string[] settings) {
		Game.Start(settings);
		return Game.Screen();
	}

	protected static string Do (params string[] commands) {
		string screen = "";
		foreach (string command in commands) screen += Game.Do(command);
		return screen;
	}

	protected static PlayerCar Car {
		get { return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCar>(); }
	}

	/// <summary>The number a GUI text shows, the last time it was printed.</summary>
	protected static float Shown (string screen, string name) {
		MatchCollection shown = Regex.Matches(screen, "\n *" + name + ": (-?[0-9.]+)");
		return float.Parse(shown[shown.Count - 1].Groups[1].Value, CultureInfo.InvariantCulture);
	}

	protected static void NoTraffic () {
		GameObject.Find("TrafficSpawner").SetActive(false);
	}

	/// <summary>A traffic car from the start's prefabs, placed as the spawner places them.</summary>
	protected static GameObject Place (float x, float ahead, bool opposing = false) {
		Vector3 at = new Vector3(x, 0, Car.transform.position.z + ahead);
		GameObject traffic = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Traffic/Sedan"), at, Quaternion.identity);
		traffic.GetComponent<TrafficCar>().opposing = opposing;
		return traffic;
	}
}
