/*
 * Tests a driving game end to end through helpers inherited from Drive: Start opens a run with
 * key=value settings and returns the screen as text, Do feeds commands such as gas, escape or
 * "run" seconds and returns the text after them, and Shown reads a labelled number from that text.
 * Steps within a test build on state left by earlier commands, so their order matters.
 */
using UnityEngine;
using Xunit;

/// <summary>The start's jobs: a run from the saved settings, driving, steering, pause, cameras, restart and menu.</summary>
public class StartTests : Drive {
	[Fact]
	public void RunStartsFromTheSavedSettings () {
		string screen = Start("GameMode=1", "SelectedCarIndex=1", "ControlType=1", "SoundVolume=0.5", "MusicVolume=0.25");
		Assert.Contains("car Pickup(Clone)", screen);
		Assert.Contains("BtnLeft", screen);
		Assert.Contains("sky Skyboxes/Sunny, light 1.5", screen);
		Assert.Equal(45f, Car.maxSpeed);
		Assert.Equal(0.5f, Car.GetComponent<AudioSource>().volume);
		Assert.Equal(0.25f, GameObject.Find("MusicPlayer").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void GasSpeedsUpLetGoCoastsAndBrakeSlowsWithStopLights () {
		Start("GameMode=1");
		NoTraffic();
		string gas = Do("gas", "run 4");
		// Ranges are used rather than exact values; after four seconds of gas the speed should lie
		// between 84 and 88.
		Assert.InRange(Shown(gas, "Speed"), 84, 88);
		Assert.InRange(Shown(gas, "Distance"), 45, 50);
		string coast = Do("gas off", "run 2");
		// Coasting two seconds loses only 1 to 2 speed, while one second of braking loses 24 to
		// 27.
		Assert.InRange(Shown(gas, "Speed") - Shown(coast, "Speed"), 1, 2);
		Assert.DoesNotContain("StopLightL", coast);
		string brake = Do("brake", "run 1");
		Assert.InRange(Shown(coast, "Speed") - Shown(brake, "Speed"), 24, 27);
		Assert.Contains("StopLightL StopLightR", brake);
	}

	[Fact]
	public void ButtonsSteerUpToTheEdgeAndTiltHasADeadZone () {
		Start("GameMode=1", "ControlType=1");
		Do("right", "run 1");
		Assert.Equal(3.5f, Car.GetPositionX());
		// The message may come from either part of the joined text; ControlType=0 has no buttons.
		Assert.Contains("no right button", Start("GameMode=1", "ControlType=0") + Do("right"));
		// 0.03 falls inside the tilt dead zone and leaves x at 0.
		Do("tilt 0.03", "run 1");
		Assert.Equal(0f, Car.GetPositionX());
		Do("tilt -0.2", "run 0.5");
		Assert.Equal(-1f, Car.GetPositionX(), 1);
	}

	[Fact]
	public void EscapePausesAndContinueOrEscapeGoesOn () {
		Start("GameMode=1");
		string paused = Do("escape");
		Assert.Contains("PauseGUI: PAUSE", paused);
		Assert.Contains("time stopped", paused);
		// Captured to show that running while paused does not advance the clock.
		float time = Time.time;
		Do("run 1");
		Assert.Equal(time, Time.time);
		Assert.Contains("GameGUI", Do("continue"));
		Assert.Equal(1f, Time.timeScale);
		Do("escape");
		Assert.DoesNotContain("PauseGUI", Do("escape"));
	}

	[Fact]
	public void CameraCyclesFollowsTheCarKeepsTheWheelsTiltAndIsKeptForTheNextRun () {
		Start("GameMode=1");
		NoTraffic();
		Assert.Contains("camera view 1 at (-0.4, 1.1, 0.2)", Do("camera"));
		Assert.Contains("camera view 2", Do("camera"));
		Do("gas", "run 2");
		// The camera should trail the car by 8 along z.
		Assert.Equal(Car.transform.position.z - 8, GameObject.FindGameObjectWithTag("MainCamera").transform.position.z, 3);
		Car.wheelsTransform.localRotation = Quaternion.Euler(10, 0, 0);
		Do("run 0.5");
		Assert.Equal(10f, Car.wheelsTransform.localEulerAngles.x, 1);
		Assert.Contains("camera view 0", Do("camera"));
		Do("camera");
		// From view 0, one more press gives view 1, which a fresh Start keeps.
		Assert.Contains("camera view 1", Start("GameMode=1"));
	}

	[Fact]
	public void RestartBuildsTheSceneAgainAndMenuLeavesForTheMenuScene () {
		Start("GameMode=1");
		string again = Do("gas", "run 2", "escape", "restart");
		Assert.Contains("scene Game", again);
		// Only the text after the last "---" is checked, so the reset distance belongs to the
		// rebuilt scene.
		Assert.Contains("distance 0,", again.Substring(again.LastIndexOf("---")));
		Assert.Equal(1f, Time.timeScale);
		string menu = Do("escape", "menu");
		Assert.Contains("scene garage2", menu);
		Assert.DoesNotContain("car ", menu.Substring(menu.LastIndexOf("---")));
	}
}
