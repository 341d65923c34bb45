/*
 * Drives GameMode 1 runs and checks, through screen text, scene objects, PlayerPrefs, scores.xml
 * and the logged service calls, each of the run's jobs. These cover how city rows and traffic fill
 * the road, how GameDirection picks the opposing lane, how points and close overtakes add up, what
 * a crash with lives left does, and what game over pays, keeps and reports. Traffic lists the live
 * root traffic cars, and GameOverAfter sets a crash a chosen number of seconds in.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A run's jobs: city and traffic, scoring, close overtakes, crashes, game over and progress.</summary>
public class RunTests : Drive {
	/// <summary>
	/// Where(t =&gt; t) uses Object's bool conversion, so roots without a TrafficCar and destroyed
	/// cars drop out.
	/// </summary>
	static TrafficCar[] Traffic () {
		return SceneManager.GetActiveScene().GetRootGameObjects().Select(go => go.GetComponent<TrafficCar>()).Where(t => t).ToArray();
	}

	[Fact]
	public void CityRowsAreLaidAheadAndTrafficComesOnBothSidesAndLeavesFarBehind () {
		Start("GameMode=1", "GameDirection=0");
		Car.maxSpeed = 11;
		GameObject oncoming = Place(3, 30, true);
		Do("gas", "run 60");
		float z = Car.transform.position.z;
		float[] rows = SceneManager.GetActiveScene().GetRootGameObjects().Where(go => go.name.StartsWith("CityBlock")).Select(go => go.transform.position.z).Distinct().OrderBy(r => r).ToArray();
		// Rows sit at multiples of 94 with no gaps, e.g. rows 188, 282 and 376 span 2·94; the last
		// is one to three rows ahead of the car and the first is past 94 yet at least a row behind
		// it.
		Assert.All(rows, r => Assert.Equal(0, r % 94));
		Assert.Equal(rows.Length - 1, (rows.Last() - rows.First()) / 94);
		Assert.InRange(rows.Last() - z, 94, 3 * 94);
		Assert.InRange(rows.First(), 94, z - 94);
		TrafficCar[] traffic = Traffic();
		Assert.All(traffic, t => Assert.False(t.opposing));
		// The bounds allow one left-side car every 11 to 21 units of z past 33, e.g. at z 693
		// between 31 and 61 cars, and one right-side car every 21 to 40 past 21.
		Assert.InRange(traffic.Count(t => t.transform.position.x < 0), (z - 33) / 21, (z - 33) / 11 + 1);
		Assert.InRange(traffic.Count(t => t.transform.position.x > 0), (z - 21) / 40, (z - 21) / 21 + 1);
		// With GameDirection=0 no car is opposing, and the oncoming car placed at the start must
		// be gone by now.
		Assert.False(oncoming);
	}

	[Theory]
	[InlineData(0, false, false)]
	[InlineData(1, true, false)]
	[InlineData(2, true, true)]
	[InlineData(3, false, true)]
	public void GameDirectionMakesTheOpposingLane (int direction, bool left, bool right) {
		Start("GameMode=1", "ControlType=1", "GameDirection=" + direction);
		// After ShowDistance(40) there must be exactly one traffic car on each side of x 0, as
		// Single throws otherwise.
		GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController2>().ShowDistance(40);
		Assert.Equal(left, Traffic().Single(t => t.transform.position.x < 0).opposing);
		Assert.Equal(right, Traffic().Single(t => t.transform.position.x > 0).opposing);
		Car.carSpeed = 20;
		Do("left");
		// The right side is given 0.8 seconds, twice the left, as the car starts that move from
		// the left.
		Assert.Equal(left, Do("run 0.4").Contains("OpposingLane:"));
		Do("left off", "right");
		Assert.Equal(right, Do("run 0.8").Contains("OpposingLane:"));
	}

	[Fact]
	public void PointsFlowAbove85AtHalfRateAbove60AndTheOpposingLaneAdds10 () {
		Start("GameMode=1");
		NoTraffic();
		Car.carSpeed = 30;
		string high = Do("run 1");
		Assert.Contains("(green)", high);
		Assert.Contains("HighSpeedLabel", high);
		// Speeds 30, 20 and 16 test the three bands: 12 to 14.5 a second in green with
		// HighSpeedLabel, then 3.5 to 5.5 more in yellow without it, then at most 1 more.
		Assert.InRange(Shown(high, "Score"), 12, 14.5);
		Car.carSpeed = 20;
		string half = Do("run 1");
		Assert.Contains("(yellow)", half);
		Assert.DoesNotContain("HighSpeedLabel", half);
		Assert.InRange(Shown(half, "Score") - Shown(high, "Score"), 3.5, 5.5);
		Car.carSpeed = 16;
		Assert.InRange(Shown(Do("run 1"), "Score") - Shown(half, "Score"), 0, 1);

		Start("GameMode=1", "GameDirection=2");
		NoTraffic();
		Car.carSpeed = 20;
		string opposing = Do("run 1");
		Assert.Contains("(green)", opposing);
		Assert.Contains("OpposingLane: 1.0", opposing);
		// At 20 on the opposing lane the score turns green and reaches 13.5 to 16 in a second,
		// against 3.5 to 5.5 on the own lane, which is about 10 more.
		Assert.InRange(Shown(opposing, "Score"), 13.5, 16);
	}

	[Fact]
	public void CloseOvertakesScoreEachFurtherOneMoreAndShowOnce () {
		Start("GameMode=1", "ControlType=1");
		NoTraffic();
		Do("right", "run 0.18", "right off");
		Car.carSpeed = 30;
		Place(3, 10);
		Place(3, 20);
		Place(-1, 30);
		string screen = Do("run 3");
		// Three passes in one combo show +100, +200 and +300 in that order, and the following
		// second shows none, so each pass shows once.
		Assert.Equal(new[] { "+100", "+200", "+300" }, Regex.Matches(screen, "floating message (.*)").Select(m => m.Groups[1].Value));
		Assert.DoesNotContain("floating message", Do("run 1"));
	}

	[Fact]
	public void OvertakeComboStopsAt1000AndEnds3SecondsAfterTheLast () {
		Start("GameMode=1", "ControlType=1");
		NoTraffic();
		Do("right", "run 0.18", "right off");
		Car.carSpeed = 30;
		// Eleven cars 10 apart give two +1000 messages: the tenth pass reaches 1000 and the
		// eleventh is held there instead of +1100.
		for (int i = 1; i <= 11; i++) Place(3, 10 * i);
		string combo = Do("run 7");
		Assert.Equal(2, Regex.Matches(combo, @"\+1000\n").Count);
		Assert.DoesNotContain("+1100", combo);
		// Three quiet seconds end the combo, so the next pass starts over at +100.
		Do("run 3");
		Place(3, 10);
		Assert.Contains("floating message +100\n", Do("run 2"));
	}

	[Fact]
	public void CrashWithALifeLeftStopsTheTrafficCarPausesScoringAndTheCarBlinksOn () {
		Start("GameMode=1", "SelectedCarIndex=1");
		NoTraffic();
		Car.carSpeed = 30;
		GameObject traffic = Place(0, 12);
		// A car 12 ahead at speed 30 is hit within the second; lives show 2 with no parts, the
		// traffic car is disabled and the score stays the same through the next 0.3 seconds.
		string crash = Do("run 1");
		Assert.Contains("lives 2, parts\n", crash);
		Assert.Contains("BrokenGlass", crash);
		Assert.False(traffic.GetComponent<TrafficCar>().enabled);
		Assert.Equal(Shown(crash, "Score"), Shown(Do("run 0.3"), "Score"));
		// Three seconds later the glass is gone, Chassis is listed again, scoring has resumed and
		// crashed is false.
		string after = Do("run 3");
		Assert.DoesNotContain("BrokenGlass", after);
		Assert.Contains("lives 2, parts Chassis", after);
		Assert.True(Shown(after, "Score") > Shown(crash, "Score"));
		Assert.False(Car.crashed);
	}

	/// <summary>
	/// At speed 30 the car covers about 18 units a second, so a car 4.3 + 18·seconds ahead is hit
	/// after about that long; e.g. seconds 2 places it 40.3 ahead and runs 3.5 seconds, leaving 1.5
	/// after the hit for the results panel.
	/// </summary>
	static string GameOverAfter (float seconds, params string[] settings) {
		Start(settings);
		NoTraffic();
		Car.carSpeed = 30;
		Place(0, 4.3f + 18 * seconds);
		return Do("run " + (seconds + 1.5f));
	}

	[Fact]
	public void GameOverShowsTheResultsPaysTheCashAndReportsTheScore () {
		string over = GameOverAfter(2, "GameMode=1");
		Assert.Contains("PlayerLoseGUI: RESULTS", over);
		Assert.Contains("time stopped", over);
		Assert.Contains("TotalHighSpeed: 2.", over);
		int cash = (int)Shown(over, "YourCash");
		// YourCash is matched against the sum of the four shown cash parts, to within 2.
		Assert.InRange(cash, new[] { "CashDistance", "CashHighSpeed", "CashOpposingLane", "CashOvertakes" }.Sum(c => Shown(over, c)) - 2, cash + 2);
		Assert.Equal(cash, PlayerPrefs.GetInt("PlayerMoney"));
		Assert.Contains("HighscoreLabel", over);
		Assert.Contains("Social2: score " + Shown(over, "YourScores") + " to leaderboard 1", log.ToString());
		Assert.Contains("AdsManager: ads asked at MissionEnd", log.ToString());
	}

	[Fact]
	public void OnlyAScoreAboveTheBestForThatLevelModeAndDirectionIsKept () {
		string best = GameOverAfter(2, "GameMode=1");
		string lower = GameOverAfter(1, "GameMode=1");
		Assert.DoesNotContain("HighscoreLabel", lower);
		Assert.Equal(Shown(best, "YourCash") + Shown(lower, "YourCash"), PlayerPrefs.GetInt("PlayerMoney"));
		// Two score entries, not three, mean GameDirection=0 shares its key with the default
		// direction, so its 3-second run replaces the first best while direction 1 keeps its own;
		// the lower run's cash is still paid.
		Assert.Contains("HighscoreLabel", GameOverAfter(1, "GameMode=1", "GameDirection=1"));
		Assert.Contains("HighscoreLabel", GameOverAfter(3, "GameMode=1", "GameDirection=0"));
		Assert.Equal(2, Regex.Matches(File.ReadAllText(Path.Combine(Application.persistentDataPath, "scores.xml")), "<score ").Count);
	}

	[Fact]
	public void TwentySecondsAt150BeforeACrashReportsProgress5AndAFinalScoreOf15000Reports2 () {
		Start("GameMode=1", "SelectedCarIndex=0");
		NoTraffic();
		Car.carSpeed = 42;
		// The 19.5 seconds plus a crash within 2 fall short of the mark, so achievement 5 must not
		// be logged; on car 2 with GameDirection=2 it is logged between 19 and 21 seconds.
		Do("gas", "run 19.5");
		Place(0, 10);
		Assert.Contains("RESULTS", Do("run 2"));
		Assert.DoesNotContain("achievement 5", log.ToString());
		Start("GameMode=1", "SelectedCarIndex=2", "GameDirection=2");
		NoTraffic();
		Car.carSpeed = 42;
		Do("gas", "run 19");
		Assert.DoesNotContain("achievement 5", log.ToString());
		Do("run 2");
		Assert.Contains("progress of achievement 5", log.ToString());
		// Another 330 seconds push the score past 15000, and lifeCount 1 makes the next hit end
		// the run, so achievement 2 is reported with that final score.
		Do("run 330");
		Car.lifeCount = 1;
		Place(0, 10);
		string over = Do("run 2");
		Assert.True(Shown(over, "YourScores") >= 15000);
		Assert.Contains("progress of achievement 2", log.ToString());
	}
}
