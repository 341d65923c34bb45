/*
 * Starts the game under each GameMode setting through Drive's Start and Do, then judges what the
 * printed screen text, the scene objects, the save folder and the logged service calls show. The
 * theory covers sky, light and grayscale per mode. Each of the other tests drives one mode's own
 * rule: the tutorial's steps and end, rain's images, city counts and brake, night's front lights,
 * arcade's fuel barrel, and the tank's shell and supply.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The seven game modes, each started as its GameMode setting starts it.</summary>
public class ModeTests : Drive {
	/// <summary>
	/// Mode 5 is left out of this table; its Desert sky and light are checked in the tank test,
	/// which also sets SelectedCarIndex=2.
	/// </summary>
	[Theory]
	[InlineData("GameMode=0", "sky Skyboxes/Day, light 1\n")]
	[InlineData("GameMode=1", "sky Skyboxes/Sunny, light 1.5\n")]
	[InlineData("GameMode=2", "sky Skyboxes/Rain, light 0.75\n")]
	[InlineData("GameMode=3", "sky Skyboxes/Night, light 0.35\n")]
	[InlineData("GameMode=4", "sky Skyboxes/Sunset, light 1.5\n")]
	[InlineData("GameMode=6", "grayscale Hidden/Grayscale; sky Skyboxes/Day, light 1.5\n")]
	public void EachModeSetsItsSkyLightAndCameraEffect (string mode, string sky) {
		Assert.Contains(sky, Start(mode));
	}

	[Fact]
	public void TutorialStepsFollowTheActionsOvertakesScoreNothingAndItEndsOnItsOwnPanel () {
		// With ControlType=1 the screen offers TiltControls, and the steps move on from steer to
		// gas to brake only as tilt, gas and brake are done in that order.
		string screen = Start("GameMode=0", "ControlType=1");
		Assert.Contains("TiltControls", screen);
		Assert.Contains("StepSteer", screen);
		Assert.Contains("StepGas", Do("tilt 0.25"));
		Assert.Contains("StepBrake", Do("tilt 0", "gas"));
		Assert.DoesNotContain("Step", Do("brake", "brake off", "gas off"));
		NoTraffic();
		Car.carSpeed = 30;
		// The first car is 2.1 off x 0 and passes without a floating message, so the tutorial
		// scores no overtake; the second, at x 0, ends the tutorial on TutorialFinished instead of
		// the loss GUI.
		Place(2.1f, 10);
		Assert.DoesNotContain("floating message", Do("run 2"));
		Place(0, 10);
		string end = Do("run 2");
		Assert.Contains("TutorialFinished: Tutorial complete!", end);
		Assert.DoesNotContain("PlayerLoseGUI", end);
		// Neither a scores.xml nor any PlayerMoney may be saved by a tutorial run.
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "scores.xml")));
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerMoney"));
	}

	[Fact]
	public void RainShowsOneImageAtATimeUsesItsCityOnLevel0AndHalvesTheBrake () {
		Assert.Contains("CityBlock3(Clone) x -12.0 +94", Start("GameMode=2"));
		Assert.Equal(new[] { 2, 2, 1, 2 }, GameObject.FindGameObjectWithTag("CityBuilder").GetComponent<CityBuilder>().cityBlock1Num);
		NoTraffic();
		Do("run 0.15");
		System.Func<string> rainShown = () => new[] { "Rain1", "Rain2", "Rain3" }.Single(image => GameObject.Find(image));
		string shownBefore = rainShown();
		int changes = 0;
		// Sixty frames with 8 to 10 image changes means one change about every 6 to 7.5 frames,
		// and exactly one of the three images is found each time, since Single throws otherwise.
		for (int frame = 0; frame < 60; frame++) {
			Engine.Frame();
			if (rainShown() != shownBefore) changes++;
			shownBefore = rainShown();
		}
		Assert.InRange(changes, 8, 10);
		Car.carSpeed = 30;
		Do("brake", "run 1");
		// From speed 30, one second of braking in rain must take off between 3.5 and 4.
		Assert.InRange(30 - Car.carSpeed, 3.5f, 4);
		// On level 1 each of the four block counts is one less than on level 0, e.g. 2 becomes 1
		// and 1 becomes 0.
		Start("GameMode=2", "GameLevel=1");
		Assert.Equal(new[] { 1, 1, 0, 1 }, GameObject.FindGameObjectWithTag("CityBuilder").GetComponent<CityBuilder>().cityBlock1Num);
	}

	[Fact]
	public void NightPutsTheFrontLightsOnTheChassisAtTheFrontLightPoint () {
		Start("GameMode=3");
		NoTraffic();
		Assert.Contains("FrontLights(Clone)", Do("run 0.2"));
		Transform lights = GameObject.Find("FrontLights(Clone)").transform;
		Assert.Same(Car.chassis, lights.parent);
		Do("gas", "run 2");
		// Matching z to 3 places after 2 seconds of gas shows the lights move with the chassis
		// instead of staying where they were made.
		Assert.Equal(Car.attachmentPointFrontLight.position.z, lights.position.z, 3);
	}

	/// <summary>
	/// Takes the last FuelBar percentage in the text, so a Do over many frames gives the value at
	/// its end; text without one makes Last throw.
	/// </summary>
	static float FuelBar (string screen) {
		return float.Parse(Regex.Matches(screen, @"FuelBar (\d+)%").Last().Groups[1].Value);
	}

	[Fact]
	public void ArcadeBarrelsRefillTheShrinkingFuelBarUntilTheTimeRunsOut () {
		Start("GameMode=4", "ControlType=1");
		NoTraffic();
		Transform barrel = GameObject.Find("Barrel(Clone)").transform;
		Assert.Equal(0f, barrel.position.x);
		Assert.InRange(barrel.position.z, 350, 450);
		Quaternion turned = barrel.rotation;
		Assert.Equal(90, FuelBar(Do("run 3")));
		Assert.NotEqual(turned, barrel.rotation);

		float before = barrel.position.z;
		Do("gas");
		// Runs half seconds, up to 20 seconds in all, until the barrel's z changes; the move must
		// be 400 to 500 ahead into x -1.8, 0 or 2.05, and the bar then reads 97 to 100.
		for (int i = 0; i < 40 && barrel.position.z == before; i++) Do("run 0.5");
		Assert.InRange(barrel.position.z - before, 400, 500);
		Assert.Contains(barrel.position.x, new[] { -1.8f, 0f, 2.05f });
		Assert.InRange(FuelBar(Do("run 0.1")), 97, 100);

		before = barrel.position.z;
		// After steering left the next move of the barrel is only 200 to 250 ahead, and 32 more
		// seconds end the run on the results panel.
		Do("left", "run 1");
		for (int i = 0; i < 40 && barrel.position.z == before; i++) Do("run 0.5");
		Assert.InRange(barrel.position.z - before, 200, 250);
		Assert.Contains("PlayerLoseGUI: RESULTS", Do("run 32"));
	}

	[Fact]
	public void TankFiresOneShellASupplyThatTakesTrafficOffTheRoadAndIsReused () {
		string screen = Start("GameMode=5", "SelectedCarIndex=2", "ControlType=1");
		NoTraffic();
		Assert.Contains("sky Skyboxes/Desert, light 1.5", screen);
		Assert.Contains("no fire button", Do("fire"));
		Transform supply = GameObject.Find("Supply(Clone)").transform;
		Assert.Equal(0f, supply.position.x);
		Assert.InRange(supply.position.z, 350, 450);
		Quaternion turned = supply.rotation;
		Car.carSpeed = 45;
		Do("gas");
		GameObject shell = null;
		for (int shot = 1; shot <= 5; shot++) {
			// Steering for dx / 5 seconds assumes a sideways pace of 5 units a second; e.g. dx
			// 2.05 steers for 0.41 seconds.
			float dx = supply.position.x - Car.GetPositionX();
			string side = dx < 0 ? "left" : "right";
			Do(side, "run " + Mathf.Abs(dx) / 5, side + " off");
			// Waits up to 20 seconds for BtnFire, then places the target 60 ahead in the car's own
			// x so the shell can reach it within 1.5 seconds.
			for (int i = 0; i < 40 && !screen.Contains("BtnFire"); i++) screen = Do("run 0.5");
			GameObject target = Place(Car.GetPositionX(), 60);
			screen = Do("fire");
			Assert.DoesNotContain("BtnFire", screen);
			// The shell is found once and kept, so each later shot checks the same object, and the
			// single Shell(Clone) root at the end shows no second shell was made.
			shell = shell ?? GameObject.Find("Shell(Clone)");
			Assert.True(shell.activeSelf);
			Do("run 1.5");
			Assert.False(target);
			Assert.False(shell.activeSelf);
			// Achievement 4 must be logged on the fifth shot and not before.
			Assert.Equal(shot == 5, log.ToString().Contains("progress of achievement 4"));
		}
		Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects(), go => go.name == "Shell(Clone)");
		Assert.NotEqual(turned, supply.rotation);
	}
}
