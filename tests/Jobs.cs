/*
 * Plays the game through Host.Command as typed lines and asserts on the text printed, captured by
 * pointing Console at a StringWriter. Each instance redirects the output, seeds Random so dice
 * throws repeat, and starts level 0; some facts reseed and call Host.Begin again, which clears
 * every object. Play runs a batch of commands and returns only what that batch printed, and Last
 * cuts out its final screen. Faces rearranges face positions so a hand can be set without rolling,
 * and Manager finds the current GameMgr by its tag.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each job of the game, played through the example host as a player would.</summary>
public class Jobs {
	readonly StringWriter screen = new StringWriter();
	/// <summary>
	/// Five seconds let the intro fall and reach level 1; choosing 2 players leads to level 4, and
	/// finishing the tutorial to level 2.
	/// </summary>
	const string NewGame = "wait 5\nclick GameMgr.Players 2\nclick LevelMgr.FinishTutorial";

	public Jobs() {
		System.Console.SetOut(screen);
		Random.InitState(1);
		Host.Begin();
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	string Play(string commands) {
		// Emptying the buffer makes each Play return only its own output.
		screen.GetStringBuilder().Clear();
		// Each line runs at least one frame and prints a screen, apart from unknown commands.
		foreach (var line in commands.Split('\n')) Host.Command(line);
		return screen.ToString();
	}

	/// <summary>The last screen printed, from its level line on.</summary>
	string Last(string printed) { return printed.Substring(printed.LastIndexOf("level")); }

	/// <summary>Turns each die so that the given face is up.</summary>
	static void Faces(params int[] faces) {
		// Only the first faces.Length dice are changed.
		var dice = GameObject.FindGameObjectsWithTag("Dice");
		for (var i = 0; i < faces.Length; i++) {
			var sides = dice[i].transform.Cast<Transform>();
			var up = sides.OrderBy(f => f.position.y).Last();
			var wanted = sides.First(f => f.tag == "Face" + faces[i]);
			(up.localPosition, wanted.localPosition) = (wanted.localPosition, up.localPosition);
		}
	}

	/// <summary>
	/// Looked up again on each use, so after a new game it yields the new manager.
	/// </summary>
	static GameMgr Manager => GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>();

	[Fact]
	public void IntroFallsLandsAndGoesToTheMenuAndEscapeQuits() {
		// Escape at level 0 quits at once, and Begin starts the game again for the rest of the
		// fact.
		Assert.Equal("quit\n", Play("key escape"));
		Host.Begin();
		// The windows add up: silent through 0.9 seconds, landed by 1.5, and at level 1 by 5.0.
		var fall = Play("wait 0.9");
		Assert.DoesNotContain("sound", fall);
		var land = Play("wait 0.6");
		Assert.Contains("sound Intro volume", land);
		Assert.Contains("particles Intro", land);
		Assert.StartsWith("level 1", Last(Play("wait 3.5")));
	}

	[Fact]
	public void NewGameShowsTheFirstPlayerAndTheFirstRollButtonOnly() {
		Assert.Contains("level 4", Play("wait 5\nclick GameMgr.Players 2"));
		var game = Play("click LevelMgr.FinishTutorial");
		Assert.Contains("level 2\n  Player: 1\n  Total Score: 0\n", game);
		Assert.Contains("FirstRoll", game);
		Assert.DoesNotContain("Keep", game);
		Assert.DoesNotContain("Reroll", game);
		Assert.DoesNotContain("Current Hand", game);
		Assert.Contains("die 5", game);
	}

	[Fact]
	public void FirstRollButtonThrowsTheDiceAndShowsTheHandOnceTheyRest() {
		Play(NewGame);
		var rolling = Play("click LevelMgr.FirstRoll FirstRoll");
		// Split gives one more piece than there are matches, hence the - 1.
		Assert.Equal(5, rolling.Split("particles Dice").Length - 1);
		Assert.DoesNotContain("Player: 1", rolling);
		var rested = Last(Play("wait 4"));
		Assert.Contains("Current Hand: 20\n  Rerolls: 0\n  Keep\n  Reroll\n", rested);
		// With seed 1, this first throw always comes to rest on these faces.
		Assert.Contains("die 1: 6\n  die 2: 4\n  die 3: 6\n  die 4: 6\n  die 5: 5", rested);
		Assert.DoesNotContain("FirstRoll", rested);
	}

	[Fact]
	public void ShakeMakesTheFirstRoll() {
		Play(NewGame);
		Assert.DoesNotContain("Player: 1", Play("shake"));
		var rested = Last(Play("wait 4"));
		Assert.Contains("Rerolls: 0\n  Keep\n  Reroll", rested);
		Assert.DoesNotContain("FirstRoll", rested);
	}

	[Fact]
	public void TappedAndRedDiceStayLockedThroughARerollAndRedsCostAPointARoll() {
		// Seed 9 gives a first throw with a 6 on die 1 and a 1 on die 2, which the taps then lock.
		Random.InitState(9);
		Host.Begin();
		Play(NewGame + "\nclick LevelMgr.FirstRoll FirstRoll\nwait 4");
		var locked = Play("tap 1\ntap 2");
		Assert.Contains("die 1: 6 locked green\n  die 2: 1 locked red", Last(locked));
		var rerolled = Last(Play("click LevelMgr.RollAll\nwait 4"));
		Assert.Contains("Current Hand: 19\n  Rerolls: 1", rerolled);
		Assert.Contains("die 1: 6 locked green\n  die 2: 1 locked red\n  die 3: 5\n  die 4: 4\n  die 5: 6", rerolled);
		// A second tap on die 1 unlocks it.
		Assert.Contains("die 1: 6\n", Play("tap 1"));
	}

	[Fact]
	public void GetScoreScoresKindsFullHouseRunsAndRedPenalty() {
		Play(NewGame + "\nclick LevelMgr.FirstRoll FirstRoll\nwait 4");
		// Sets the faces, then asks the manager to score them and reads the result.
		int Score(params int[] faces) { Faces(faces); Manager.GetScore(); return Manager.score; }
		Assert.Equal(4, Score(2, 2, 5, 6, 1));
		Assert.Equal(18, Score(6, 6, 6, 2, 1));
		Assert.Equal(24, Score(3, 3, 3, 3, 6));
		Assert.Equal(75, Score(5, 5, 5, 5, 5));
		Assert.Equal(40, Score(2, 2, 2, 5, 5));
		Assert.Equal(20, Score(2, 3, 4, 6, 6));
		Assert.Equal(25, Score(2, 3, 4, 5, 1));
		Assert.Equal(30, Score(2, 3, 4, 5, 6));
		Assert.Equal(20, Score(3, 4, 5, 1, 1));
		Assert.Equal(25, Score(3, 4, 5, 6, 1));
		Assert.Equal(20, Score(4, 5, 6, 1, 1));
		// The last hand is scored after two rerolls.
		Play("click LevelMgr.RollAll\nwait 4\nclick LevelMgr.RollAll\nwait 4");
		Assert.Equal(8, Score(1, 1, 6, 6, 2));
	}

	[Fact]
	public void KeepShowsTotalsPassesTheTurnAndEndsTheGameAtAHundred() {
		// Three seconds are enough here for the dice to rest.
		const string Roll = "click LevelMgr.FirstRoll FirstRoll\nwait 3";
		Play(NewGame + "\n" + Roll);
		Faces(5, 5, 5, 5, 2);
		var kept = Play("click LevelMgr.KeepScore");
		Assert.Contains("level 3\n  Player: 1\n    Score: 40\n  Player: 2\n    Score: 0\n  + 40\n  Continue\n", kept);
		Assert.Contains("particles Effect\nsound Effect volume 0.20 pitch 1.80", kept);
		Assert.Contains("Player: 2", Play("click LevelMgr.Continue"));
		Assert.DoesNotContain("+ ", Play(Roll + "\nclick LevelMgr.KeepScore"));
		Assert.Contains("Player: 1\n  Total Score: 40", Play("click LevelMgr.Continue"));
		// Puts player 1 at 100, so player 1's next keep ends the game.
		Manager.totalScores[0] = 100;
		// Player 2 rolls and keeps, play continues, and player 1 rolls again.
		Assert.Contains("Continue", Play(Roll + "\nclick LevelMgr.KeepScore\nclick LevelMgr.Continue" + "\n" + Roll));
		var over = Last(Play("click LevelMgr.KeepScore"));
		Assert.Matches(@"Player: 1 Color \{ r = 0, g = 1.*\n    Score: 1\d\d Color \{ r = 0, g = 1", over);
		Assert.Contains("NewGame", over);
		Assert.DoesNotContain("Continue", over);
		var old = Manager;
		Assert.StartsWith("level 1", Last(Play("click LevelMgr.NewGame")));
		Assert.NotSame(old, Manager);
		// The new game's manager starts without totals.
		Assert.Null(Manager.totalScores);
	}

	[Fact]
	public void JustDiceThrowsTheChosenDiceAndRedNeitherLocksNorStaysLocked() {
		Random.InitState(2);
		Host.Begin();
		// Picking 3 dice leaves exactly three on the table, so the screen ends at die 3.
		Assert.StartsWith("level 5", Last(Play("wait 5\nclick GameMgr.JustDice")));
		var picked = Last(Play("click DiceManager.PickDice 3"));
		Assert.DoesNotContain("Player", picked);
		Assert.EndsWith("die 3: 6\n", picked);
		Assert.Equal(3, Play("click LevelMgr.RollAll").Split("particles Dice").Length - 1);
		// Space throws the chosen dice again once they have rested.
		Assert.Equal(3, Play("wait 3\nkey space").Split("particles Dice").Length - 1);
		Assert.EndsWith("die 2: 1\n  die 3: 5\n", Play("wait 3"));
		Assert.EndsWith("die 2: 1 locked red\n  die 3: 5\n", Play("tap 2"));
		Assert.EndsWith("die 2: 1\n  die 3: 5\n", Play("tap 2"));
	}

	[Fact]
	public void OptionsToggleTheirPanelsAndTheSoundAndGoBackToTheMenuOrQuit() {
		// Find sees only active objects, so non-null means the panel is shown, and the second pair
		// of clicks hides both panels again.
		Play("click optionsMenu.OpenMenu\nclick optionsMenu.OpenScoring");
		Assert.NotNull(GameObject.Find("OptionsBG"));
		Assert.NotNull(GameObject.Find("Scoring"));
		Play("click optionsMenu.OpenMenu\nclick optionsMenu.OpenScoring");
		Assert.Null(GameObject.Find("OptionsBG"));
		Assert.Null(GameObject.Find("Scoring"));
		Play(NewGame + "\nclick optionsMenu.TurnOffAudio");
		// While audio is off, sources print nothing when played.
		Assert.DoesNotContain("sound", Play("click LevelMgr.FirstRoll FirstRoll\nwait 3"));
		Assert.Contains("sound Table", Play("click optionsMenu.TurnOffAudio\nclick LevelMgr.RollAll\nwait 3"));
		var old = Manager;
		Assert.StartsWith("level 1", Last(Play("click optionsMenu.MainMenu")));
		Assert.NotSame(old, Manager);
		Assert.EndsWith("quit\n", Play("click optionsMenu.Exit"));
	}

	[Fact]
	public void ADieHittingTheTableSoundsByItsSpeedAndTurnsOtherSoundsDown() {
		Play(NewGame + "\nclick LevelMgr.FirstRoll FirstRoll\nwait 3");
		var radio = new GameObject("Radio").AddComponent<AudioSource>();
		var effect = new GameObject("Effect").AddComponent<AudioSource>();
		var die = GameObject.FindGameObjectWithTag("Dice");
		float Hit(float speed) {
			// Rest height is y 1, so the die drops 0.25 and reaches the table within the 0.2
			// seconds waited.
			die.transform.position = new Vector3(0, 1.25f, 0);
			die.GetComponent<Rigidbody>().velocity = new Vector3(0, -speed, 0);
			var sound = Play("wait 0.2").Split("sound Table volume ")[1];
			Play("wait 2");
			// The first four characters of the printed volume, as in "0.73".
			return float.Parse(sound.Substring(0, 4));
		}
		// The left call runs first, so the fast hit is measured before the slow one.
		Assert.True(Hit(10) > Hit(2));
		Assert.True(radio.volume < 0.02f);
		Assert.Equal(1, effect.volume);
		Assert.Equal(1, GameObject.Find("Main Camera").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void OptionsMenuShowsUnderEachLevelsCanvas() {
		Assert.Contains("level 1\n  Options\n", Play("wait 5"));
		// Reaching level 2 with one player, then opening the menu.
		Assert.Contains("Options\n    OptionsBG\n", Play("click GameMgr.Players 1\nclick LevelMgr.FinishTutorial\nclick optionsMenu.OpenMenu"));
		Assert.Contains("Options\n    OptionsBG\n", Last(Play("click LevelMgr.FirstRoll FirstRoll\nwait 3\nclick LevelMgr.KeepScore")));
		Play("click optionsMenu.MainMenu\nclick GameMgr.JustDice\nclick DiceManager.PickDice 3");
		Assert.Contains("level 7\n  Options\n    OptionsBG\n    Scoring\n", Play("click optionsMenu.OpenScoring"));
	}

	[Fact]
	public void JustDiceKeepsTheChosenCountWhenLevel7Reloads() {
		// Two dice are picked, thrown and left to rest before each reload.
		Play("wait 5\nclick GameMgr.JustDice\nclick DiceManager.PickDice 2\nclick LevelMgr.RollAll\nwait 3");
		foreach (var reload in new[] { "click LevelMgr.NextJustDice", "click LevelMgr.PickPlayers 3" }) {
			var shown = Play(reload);
			Assert.DoesNotContain("Player", shown);
			Assert.EndsWith("die 2: 6\n", shown);
			Play("click LevelMgr.RollAll");
			// After each reload, RollAll still sets every die moving.
			Assert.All(GameObject.FindGameObjectsWithTag("Dice"), die => Assert.NotEqual(0, die.GetComponent<Rigidbody>().velocity.magnitude));
			Play("wait 3");
		}
	}
}
