/*
 * Keeps the run score for the car set through SetPlayer: high-speed and opposing-lane driving add
 * points each frame, and close overtakes add fixed or combo amounts. Start loads the stored
 * highscore for the current level, mode and lane direction. PlayerCrashed sets stopScore, fills
 * the result labels, turns totals into cash for PlayerMoney and saves a new highscore. Social2
 * progress reports fire for long stretches at 150 km/h, scores of 15000 or more and destroyed
 * traffic.
 */
using UnityEngine;
using System.Collections;

public class Scores : MonoBehaviour {

	/// <summary>
	/// Awake sets this to the most recently woken instance.
	/// </summary>
	public static Scores Instance;
	
	private ScoresXml scoresXml;
	
	private float score;
	private PlayerCar playerCar;
	
	private float curOpposingLane = 0;
	private float curHighSpeed = 0;
	
	private float sumOpposingLane = 0;
	private float sumHighSpeed = 0;
	
	private int totalOvertakes;
	
	/// <summary>
	/// Overtakes are worth 100 points. The cash rates below are per second for opposing lane and
	/// high speed, per overtake, and per unit of distance.
	/// </summary>
	private int overtakeScore = 100;
	private int opposingLanePrice = 25;
	private int highSpeedPrice = 12;
	private int overtakesPrice = 25;
	private float distancePrice = 0.25f;
	
	private int opposingLaneCash;
	private int highSpeedCash;
	private int overtakesCash;
	private int distanceCash;
	
	private int totalCash;
	
	private GUIController guiCtrl;
	private GameController2 gameCtrl;
	
	private Color textColor;
	
	public bool stopScore = false;
	
	private int gameLane;
	private int gameMode;
	private int gameLevel;
	private float highscore;
	
	private bool isComboOvertake = false;
	private int bonusOvertakeScore = 0;
	private float bonusOvertakeCountdown = 0;
	private bool tutorialMode = false;
	
	private bool sendHighSpeed;
	private bool sendOpposingLane;
	private bool sendScore;
	
	private float tierRate;
	
	void Awake () {
		Instance = this;
		scoresXml = GetComponent<ScoresXml>();
	}
	
	void Start () {
		GameObject main = GameObject.FindGameObjectWithTag("MAIN");
		gameCtrl = main.GetComponent<GameController2>();
		guiCtrl = main.GetComponent<GUIController>();
		
		gameLane = gameCtrl.CurGameDirection;
		gameMode = gameCtrl.CurGameMode;
		gameLevel = gameCtrl.CurGameLevel;
		
		highscore = scoresXml.LoadScore(gameLevel, gameMode, gameLane);
		
		if (gameCtrl.CurGameMode == 0) {
			tutorialMode = true;
		}	
	}
	
	public void SetPlayer (Transform playerCar) {
		this.playerCar = playerCar.GetComponent<PlayerCar>();
		
		// Score multiplier from car price: 300000 gives 1.5, 600000 gives 2, and a price of 0
		// gives 1.
		tierRate = 0.5f * (this.playerCar.carPrice / 300000f) + 1f;
	}
	
	void Update () {
		if (!stopScore)  {
			if(playerCar){
				// The score text turns green in any frame where either scorer awards points.
				carSpeed = playerCar.GetCurrentSpeed();
				textColor = Color.yellow;
				
				CalcHighSpeedScores();
				CalcOpposingLaneScores();
				
				sendScore = !sendScore;
				if(sendScore){
					guiCtrl.ShowScore(score.ToString("0."), textColor);
				}
				
				// A combo lapses 3 seconds after the last counted overtake, or at once below 60
				// km/h.
				bonusOvertakeCountdown -= Time.deltaTime;
				if (bonusOvertakeCountdown < 0) {
					isComboOvertake = false;
				}
			}
		}
		
		// Twenty seconds at 150 km/h or more reports progress 5 and restarts the count. Dropping
		// below 150 resets the timer.
		if (isSpeedOver150 && !stopScore) {
			speedOver150time += Time.deltaTime;
			if (speedOver150time >= 20) {
				if (Social2.Instance) {
					Social2.Instance.ReportProgress(5);
				}
				speedOver150time = 0;
				isSpeedOver150 = false;
			}
		}
	}
	
	void CalcHighSpeedScores () {
		
		sendHighSpeed = !sendHighSpeed;
		if(sendHighSpeed){
			guiCtrl.ShowHighSpeed(false, null);
		}
		
		// Above 85 km/h, points accrue at 0.12 times speed times tierRate per second, so 100 km/h
		// with tierRate 1.5 gives 18 per second. Between 60 and 85 the rate is halved and the
		// streak timer resets.
		if (carSpeed > 85) {
			score += Time.deltaTime * carSpeed * 0.12f * tierRate;
			
			textColor = Color.green;
			
			curHighSpeed += Time.deltaTime;
			sumHighSpeed += Time.deltaTime;

			if(sendHighSpeed){
				guiCtrl.ShowHighSpeed(true, curHighSpeed.ToString("0.0"));
			}

			
		} else if (carSpeed > 60) {
			curHighSpeed = 0;
			score += Time.deltaTime * carSpeed * 0.06f * tierRate;
		} else {
			curHighSpeed = 0;
			isComboOvertake = false;
		}
	}

	void CalcOpposingLaneScores () {
		
		if (carSpeed > 60) {
			// Lane direction 1 scores only left of centre (x below 0), 3 only right of centre, and
			// 2 anywhere. Other values score nothing.
			if (gameLane == 1) {
				
				float pos = playerCar.GetPositionX();
				
				if (pos < 0) {
					CalcScores();
				} else {
					curOpposingLane = 0;
					guiCtrl.ShowOpposingLane(false, null);
				}
				
			} else if (gameLane == 2) {
				
				CalcScores();
				
			} else if (gameLane == 3) {
				
				float pos = playerCar.GetPositionX();
				
				if (pos > 0) {
					CalcScores();
				} else {
					curOpposingLane = 0;
					guiCtrl.ShowOpposingLane(false, null);
				}
				
			}
		} else {
			curOpposingLane = 0;
			guiCtrl.ShowOpposingLane(false, null);
		}
		
		if(carSpeed >= 150){
			isSpeedOver150 = true;
		} else {
			isSpeedOver150 = false;
			speedOver150time = 0;
		}
	}
	
	void CalcScores() {
		// The opposing lane earns 10 times tierRate points per second.
		score += Time.deltaTime * 10 * tierRate;
		textColor = Color.green;
		
		curOpposingLane += Time.deltaTime;
		sumOpposingLane += Time.deltaTime;
		
		guiCtrl.ShowOpposingLane(true, curOpposingLane.ToString("0.0"));
	}
	
	void SaveScore () {
		// A new highscore is saved and reported to the leaderboard numbered by gameMode, and the
		// highscore label shows only in that case.
		if (highscore < score) {
			scoresXml.SaveScore (gameLevel, gameMode, gameLane, score);
			ReportScore(gameMode);
			guiCtrl.highscoreLabel.gameObject.SetActive(true);
		} else {
			guiCtrl.highscoreLabel.gameObject.SetActive(false);
		}
		
		if(score >= 15000){
			if (Social2.Instance) {
				Social2.Instance.ReportProgress(2);
			}
		}
	}
	
	void PlayerCrashed () {
		// stopScore makes later calls do nothing, so cash is added once per run.
		if (!stopScore) {
			stopScore = true;
			
			guiCtrl.yourScores.text = score.ToString("0.");
			
			guiCtrl.totalDistance.text = playerCar.GetTotalDistance().ToString("0.");
			guiCtrl.totalHighSpeed.text = sumHighSpeed.ToString("0.0");
			guiCtrl.totalOpposingLane.text = sumOpposingLane.ToString("0.0");
			guiCtrl.totalOvertakes.text = totalOvertakes.ToString();
			
			guiCtrl.cashDistance.text = (playerCar.GetTotalDistance() * distancePrice).ToString("0.");
			guiCtrl.cashHighSpeed.text = (sumHighSpeed * highSpeedPrice).ToString("0.");
			guiCtrl.cashOpposingLane.text = (sumOpposingLane * opposingLanePrice).ToString("0.");
			guiCtrl.cashOvertakes.text = (totalOvertakes * overtakesPrice).ToString("0.");
			
			// Cash is floored from the unrounded sum. Distance 2000 gives 500, 30 s at high speed
			// gives 360, 10 s in the opposing lane gives 250 and 4 overtakes give 100, for a total
			// of 1210.
			totalCash = Mathf.FloorToInt(playerCar.GetTotalDistance() * distancePrice + sumHighSpeed * highSpeedPrice + sumOpposingLane * opposingLanePrice + totalOvertakes * overtakesPrice);
			guiCtrl.yourCash.text = totalCash.ToString("0.");
			
			GameObject main = GameObject.FindGameObjectWithTag("MAIN");
			main.GetComponent<PlayerMoney>().AddPlayerMoney(totalCash);

			SaveScore();
		}
	}

	IEnumerator CloseOvertake () {
		
		if (!tutorialMode) {
			// The overtake counts only if, 0.1 s later, speed is still above 60 km/h and the car
			// has not crashed. A combo pays 100, then 200, 300 and so on up to a cap of 1000 each.
			yield return new WaitForSeconds(0.1f);
			
			if (carSpeed > 60 && !playerCar.crashed) {
				
				if (!isComboOvertake) {
					bonusOvertakeScore = overtakeScore;
					score += overtakeScore;
					isComboOvertake = true;
					
					guiCtrl.ShowFloatingMessage("+" + overtakeScore);
				} else {
					if (bonusOvertakeScore < 1000) {
						bonusOvertakeScore += 100;
					}
					score += bonusOvertakeScore;
					guiCtrl.ShowFloatingMessage("+" + bonusOvertakeScore);
				}
				
				bonusOvertakeCountdown = 3f;
				totalOvertakes++;
			}
		} else {
			yield return null;
		}
	}
	
	void ReportScore (int leaderboard) {
		if (Social2.Instance) {
			Social2.Instance.ReportScore(leaderboard, score);
		}
	}
	
	void CalcDestroyedTraffic () {
		// Progress 4 is reported on the fifth destroyed traffic car and on every one after it.
		destroyedTraffic++;
		if(destroyedTraffic >= 5){
			if (Social2.Instance) {
				Social2.Instance.ReportProgress(4);
			}
		}
	}
	
	int destroyedTraffic = 0;
	bool isSpeedOver150 = false;
	float speedOver150time = 0;
	
	float carSpeed = 0;
}
