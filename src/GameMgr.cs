/*
 * Holds game state that outlives scene loads: player count, per-player totals, current player and
 * the active dice. In scene 2, RollAll (from a button or a shake) rolls every die. Update then
 * polls each Dice._rolled until all have stopped and shows the UI with the GetScore result.
 * KeepScore adds that result to the current player's total and loads scene 3, which lists totals
 * and ends the game once a round's last player has played and a total reaches maxScore. Continue
 * moves to the next player and returns to scene 2; scene 7 uses the same rolling loop with dice
 * picked by StartJustDice.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMgr : MonoBehaviour {
	
	public int score;
	private GameObject displayScore;
	private GameObject displayCurrent;
	private GameObject displayRerolls;
	private GameObject displayPlayer;
	private GameObject _keep;
	private GameObject _reroll;
	private GameObject[] displayPlayers;
	private int reds;
	private int twosCount;
	private int threesCount;
	private int foursCount;
	private int fivesCount;
	private int sixesCount;
	public GameObject[] dice;
	public GameObject[] dice2;
	public int[] totalScores;
	private int[] ups;
	private float _timer = 0.1f;
	public int _players;
	private int _currentPlayer;
	private GameObject _ui;
	private bool GAMEOVER;
	/// <summary>
	/// Win threshold; on game over it is raised to the winning total so the highlight pass marks
	/// only the highest score.
	/// </summary>
	private int maxScore = 100;
	private GameObject _newGame;
	private GameObject _continue;
	public bool _allStopped = true;
	private GameObject _camera;
	private int diceCount;
	private int rollCount;
	private bool shakable;
	private MeasureShaking measurer;
	private string hand;
	private GameObject _effect;
	private bool overTwentyFive;
	private Text goodScore;
	
	
	void Start (){
		
	DontDestroyOnLoad(gameObject);
	measurer = transform.GetComponent<MeasureShaking>();
		
	}
	
	
	void OnLevelWasLoaded(int level) {
	
	shakable = false;
		
	_camera = GameObject.FindGameObjectWithTag("MainCamera");
	
	// Clearing dice stops Update from polling objects of a scene that is gone; scene 2 refills it
	// below.
	if (level != 7) { dice = null; } // wala nigana na part ang dice kada level change, maulang or first change ra dapat ma na an niya.
	// DiceManager passes the count on the first load only; a reload of level 7 reuses it.
	if (level == 7 && diceCount > 0) { StartJustDice(diceCount); }
	
	
	//kung level  0 ang  asoy, press any key to start game... so Wala pay player sa tanang level. 
	if (level == 0) { GAMEOVER = false;_players = 0; _currentPlayer = 0; }
	
	
		//ang level 2, TUTORIAL adto hasta mga level 1 diceSelect. 
		if (level == 2) {
			
		// Each turn starts clean, and Keep and Reroll stay hidden until the first roll.
		shakable = true;
		score = 0;
		rollCount = 0;
		
		_keep = GameObject.FindGameObjectWithTag ("Keep");
		_keep.SetActive(false);
		_reroll = GameObject.FindGameObjectWithTag ("Reroll");
		_reroll.SetActive(false);
		_allStopped = true;
		
		_ui = GameObject.FindGameObjectWithTag("Canvas");
		
		dice = GameObject.FindGameObjectsWithTag("Dice");
		
					
			displayScore = GameObject.FindGameObjectWithTag("Score");
			displayPlayer = GameObject.FindGameObjectWithTag ("Player");
			displayCurrent = GameObject.FindGameObjectWithTag("Current");
			displayRerolls = GameObject.FindGameObjectWithTag ("Rerolls");
												
			
			if (displayScore != null) { displayScore.GetComponent<Text>().text = "Total Score: " + totalScores[_currentPlayer]; }
			if (displayPlayer != null) { displayPlayer.GetComponent<Text>().text = "Player: " + (_currentPlayer + 1); }
			if (displayCurrent != null) { displayCurrent.SetActive (false); }
			if (displayRerolls != null) { displayRerolls.SetActive(false); }
		
			
		}
		
		
		//kung level 3 ang adtu sa SCENE 2 diha IDISPLAY ang score.
		if (level == 3) {
			
			
			//sa 1 wagay kay kung ang score mu abot og 100 dirediretso na ka sa WIN matik.
			//dahil naka DontDestroyOnLoad ang GameMgr, ma gawas ugma lagi ang VFX kada 3rd LEVEL, kung sa wagay ang score kas-a sa 100, GAMEOVER na at mag VFX na siya taop. 		
			
			_effect = GameObject.FindGameObjectWithTag ("Effect");
			// A hand worth more than 25 plays the effect once and shows the gain.
			if (score > 25 && _effect != null) { overTwentyFive = true; _effect.GetComponent<ParticleSystem>().loop = false; _effect.GetComponent<ParticleSystem>().Play(); _effect.GetComponent<AudioSource>().pitch = 1.8f; _effect.GetComponent<AudioSource>().volume = 0.2f; _effect.GetComponent<AudioSource>().Play();
			goodScore = GameObject.FindGameObjectWithTag("goodScore").GetComponent<Text>(); goodScore.text = "+ " + score;			
			
			} else {
			
			goodScore = GameObject.FindGameObjectWithTag("goodScore").GetComponent<Text>(); goodScore.text = "";
			overTwentyFive = false;
			}


			_continue = GameObject.FindGameObjectWithTag("Continue");
			_newGame = GameObject.FindGameObjectWithTag("NewGame");
			if (_newGame != null) { _newGame.SetActive(false); }
			
			displayPlayers = GameObject.FindGameObjectsWithTag ("Player");
			
			int playerCount = 0;
			
			foreach (GameObject player in displayPlayers) {
			
				if (playerCount < _players) { 
					
					player.GetComponent<Text>().text =	"Player: " + (playerCount + 1);
					
				
					
				foreach (Transform field in player.transform) {
				
					field.GetComponent<Text>().text = "Score: " + totalScores[playerCount];
						
					// The game ends only once the round's last player has had a turn, so all
					// players get equal turns. Example: with maxScore 100, totals 110 then 120
					// raise it to 110, then 120.
					if (totalScores[playerCount] >= maxScore && _currentPlayer + 1 == _players) { 
					maxScore = totalScores[playerCount]; GAMEOVER = true;
					if (_effect != null) { _effect.GetComponent<ParticleSystem>().loop = true; _effect.GetComponent<ParticleSystem>().Play(); _effect.GetComponent<AudioSource>().pitch = 0.8f; _effect.GetComponent<AudioSource>().volume = 0.6f; _effect.GetComponent<AudioSource>().Play();}
					_continue.SetActive(false); _newGame.SetActive(true); }
					
						

				}	
				
				
				
				playerCount++;
				
				}
				
				
		
			}
			
			
			// A second pass is needed because maxScore is final only after the loop above; totals
			// equal to it turn green, ties included.
			if (GAMEOVER) {
			
			int playerDisplayCheck = 0;
				
				foreach (GameObject player in displayPlayers) {
			
					if (playerDisplayCheck < _players) {
					
					foreach (Transform field in player.transform) {
						
						if (totalScores[playerDisplayCheck] >= maxScore)
						{
							
							player.GetComponent<Text>().color = Color.green;
							field.GetComponent<Text>().color = Color.green;
						
						}
						
					}
							
						playerDisplayCheck++;
					}
		
			}
			
			}



		}
		
		
		
	
	}
	
	
	void Update () {
	
	
		if (Input.GetKey(KeyCode.Escape)) {
		
		Application.Quit();
		
		}
		
		
		if (shakable && _ui.activeSelf && measurer.ShakeDetector() && _reroll.activeSelf) {
			
			RollAll();
			
			
		} else if (shakable && _ui.activeSelf && measurer.ShakeDetector()) { GameObject.FindGameObjectWithTag("FirstRoll").SetActive(false); RollAll();}
	
	
		
	// Right after RollAll no die has set _rolled yet, so this turns _allStopped true; the 0.3 s
	// wait below outlasts each die's 0.2 s delay, so the recheck sees them rolling and returns
	// here.
	if (dice != null && !_allStopped) {
			
	_timer = 0.3f;
	_allStopped = true;
	
	foreach (GameObject die in dice) { _allStopped = !die.GetComponent<Dice>()._rolled && _allStopped; }	
		
		
		
		} else if (dice != null && _ui != null && _allStopped) {
			
				_timer -= Time.deltaTime;
				
				if (_timer <= 0) {
					
					foreach (GameObject die in dice) { _allStopped = !die.GetComponent<Dice>()._rolled && _allStopped; }	
					_timer = 0.3f;
					
					
					// The UI appears only when all dice have stopped, while the score text
					// refreshes every 0.3 s.
					if (_ui != null && displayCurrent != null) { _ui.SetActive(_allStopped); GetScore(); 
						displayCurrent.GetComponent<Text>().text = "Current Hand: " + score;
						// The first roll is not a reroll, so after it this shows 0.
						displayRerolls.GetComponent<Text>().text = "Rerolls: " + (rollCount - 1);
					}
				}
		
		}
	
	}
	
	
	/// <summary>
	/// rollCount counts every roll of the turn; GetScore uses it to scale the penalty for ones.
	/// </summary>
	public void RollAll() {
		
		rollCount ++;
		
		_allStopped = false;
		
		if (displayCurrent != null && _ui != null) { _keep.SetActive(true);
		_reroll.SetActive(true);
		displayCurrent.SetActive(true); displayRerolls.SetActive (true); _ui.SetActive(false); }
		
		foreach (GameObject die in dice) { die.GetComponent<Dice>().Roll(); }
		
		
	}
	
	/// <summary>
	/// For each value 2 to 6 showing at least twice, adds value times count; four of a kind doubles
	/// and five triples the running score. Example: 3,3,3,3,6 gives 12, doubled to 24; 4,4,5,5,2
	/// gives 8 + 10 = 18.
	/// </summary>
	public void GetScore() {
	
		
		
		hand = "";
		reds = 0;
		score = 0;
		twosCount = 0;
		threesCount = 0;
		foursCount = 0;
		fivesCount = 0;
		sixesCount = 0;
		
		
		
		foreach (GameObject die in dice) {
		
			int _upside = die.GetComponent<Dice>().GetUpSide();
			
			switch (_upside) {
			
			case 1:
			
				// Ones are only counted; they never add score.
				reds ++;
			
			break;
			
			case 2:
				
			twosCount ++;
			break;
				
			case 3:
				
			threesCount ++;
			break;
				
			case 4:
				
			foursCount ++;
			break;
				
			case 5:
				
			fivesCount ++;	
			break;
				
			case 6:
				
			sixesCount ++;
			
			break;
								
			
			}			
				
		}
		
		
		if (twosCount >= 2) { 
		
		score = 2 * twosCount; 			
			
			if (twosCount == 4) {
	
			score *= 2;
			
			} else if (twosCount == 5) {
			
			score *= 3;	
		
			} else if (twosCount >= 3) {
			
			// A triple plus a pair of another value is a full house, set to 40 below; e.g.
			// 5,5,2,2,2.
			if (threesCount == 2 || foursCount == 2 || fivesCount == 2 || sixesCount == 2) {
				
				hand = "fullhouse";
				
				}
				
			
			}
			
			
		}
		
		if (threesCount >= 2) { 
		
		score +=  3 * threesCount; 
				
			
			if (threesCount == 4) {
	
			score *= 2;
			
			} else if (threesCount == 5) {
			
			score *= 3;	
		
			} else if (threesCount >= 3) {
			
			if (twosCount == 2 || foursCount == 2 || fivesCount == 2 || sixesCount == 2) {
				
				hand = "fullhouse";
				
				}
				
			}
							
		}
		
		
		if (foursCount >= 2) { 
		
		score += 4 * foursCount; 
				
			
				if (foursCount == 4) {
	
			score *= 2;
			
			} else if (foursCount == 5) {
			
			score *= 3;	
		
			}  else if (foursCount >= 3) {
			
			if (threesCount == 2 || twosCount == 2 || fivesCount == 2 || sixesCount == 2) {
				
				hand = "fullhouse";
				
				}
				
			}		
		}
		
		if (fivesCount >= 2) { 
		
		score += 5 * fivesCount; 
				
			
				if (fivesCount == 4) {
	
			score *= 2;
			
			} else if (fivesCount == 5) {
			
			score *= 3;	
		
			} else if (fivesCount >= 3) {
			
			if (threesCount == 2 || foursCount == 2 || twosCount == 2 || sixesCount == 2) {
				
				hand = "fullhouse";
				
				}
				
			}
			
		}
		
		if (sixesCount >= 2) { 
		
		score += 6 * sixesCount; 
				
			if (sixesCount == 4) {
	
			score *= 2;
			
			} else if (sixesCount == 5) {
			
			score *= 3;	
		
			} else if (sixesCount >= 3) {
			
			if (threesCount == 2 || foursCount == 2 || fivesCount == 2 || twosCount == 2) {
				
				hand = "fullhouse";
				
				}
				
			}
		}
		
		
		
		//kung low card score, siguroha nga kadto ang counting sa low cards mga freeman.
		if (twosCount >= 1 && threesCount >= 1 && foursCount >= 1) {
			
		// A run replaces any pair score. 2-3-4 scores 20, adding 5 gives 25 and adding 6 gives 30,
		// and runs from 3 or 4 score the same way. Example: 1,2,3,4,4 gives 8 for the fours, then
		// 20.
		if (fivesCount >= 1) {
				
			if (sixesCount >= 1) {
					
			score = 30;
				
			} else { 
				
			score = 25;
					
				}
				
			} else { score = 20; }
		
			
		} else if (threesCount >= 1 && foursCount >= 1 && fivesCount >= 1) {
						
			if (sixesCount >= 1) {
					
			score = 25;
				
			} else { 
				
			score = 20;
					
				}
				
			
		} else if (foursCount >= 1 && fivesCount >= 1 && sixesCount >= 1) {
					
			score = 20;
					
				
			} 


		// A full house outranks runs. The next line subtracts ones times rerolls, so ones cost
		// nothing on the first roll. Example: 1,1,3,3,3 on the third roll scores 9 - 2*2 = 5, and
		// a hand can go negative.
		if (hand == "fullhouse") { score =  40; }
		//score minus red dice ang score kung sa unang roll naay red kay naay "Sayo" BUFF. 
		score -= reds * (rollCount - 1);


	}
	
	
	/// <summary>
	/// Rescores the resting dice instead of reusing the shown value before adding it to the total.
	/// </summary>
	public void KeepScore() {
	
		GetScore();
		totalScores[_currentPlayer] += score;
		
		if (displayScore != null) { displayScore.GetComponent<Text>().text = "Score: " + totalScores[_currentPlayer]; }
		
		Application.LoadLevel(3);
	}
	
	public void Continue() {
		
		Application.LoadLevel(2);
		// Wraps after the last player; with 3 players index 2 becomes 0.
		_currentPlayer ++;
		
		if (_currentPlayer >= _players) { _currentPlayer = 0; }
	}
	
	//pag click na sa new game button kadto,
	public void StartNew() {
		
		Application.LoadLevel(1);
		// Destroying the persistent instance discards totals, maxScore and the current player.
		Destroy(gameObject);
		
	}
	//kuan tag diceselect but dice lang gigamit na level ani.
	public void JustDice() {
	
		Application.LoadLevel(5);
		
		
	}
	
	//kuan mag pili mga player.
	public void Players (int players) {
	
		_players = players;
		// A new array zeroes every total.
		totalScores = new int[_players];
		Application.LoadLevel(4);
	
	}
	
	public void StartJustDice (int num) {
		
		
		
		// Kept so a reload of scene 7 can rebuild the dice without DiceManager.
		diceCount = num;
		displayPlayer = GameObject.FindGameObjectWithTag ("Player");
		displayPlayer.SetActive(false);
		
		dice2 = GameObject.FindGameObjectsWithTag("Dice");
		
		int i = 0;
		foreach (GameObject die in dice2) {
			
			// With five dice in the scene, deactivating the first 5 - num leaves num; e.g. num 3
			// hides two.
			if (i < 5 - num) { die.SetActive(false); }
		
			i++;
		
		}
	
		
		// FindGameObjectsWithTag returns only active objects, so this search holds just the dice
		// left in play.
		dice = GameObject.FindGameObjectsWithTag("Dice");
		
		Debug.Log ("dice = " + dice.Length);
		
		
		
		
		
	}
	
	
	public void NextJustDice () {
	
		Application.LoadLevel(7);
		_currentPlayer ++;
		
		Debug.Log ("players = " + _players);
		Debug.Log (_currentPlayer);
		
		if (_currentPlayer >= _players) {_currentPlayer = 0;}
		
	}
	

	
}
