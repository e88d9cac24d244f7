// The example host: it plays the engine player's part on the UnityEngine stand-in. It makes each
// level's objects, reads the player's typed commands, runs frames and prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	/// <summary>
	/// Seconds of game time per frame, so "wait 4" runs about 200 frames and "wait 0.2" about 10.
	/// </summary>
	const float Step = 0.02f;
	/// <summary>
	/// Paired by index with colours: face n gets colourNames[n - 1] as its material name and
	/// colours[n - 1] as its colour.
	/// </summary>
	static readonly string[] colourNames = { "red", "blue", "yellow", "cyan", "magenta", "green" };
	static readonly Color[] colours = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1), Color.green };
	// Face n sits at sides[n - 1]; opposite faces add up to 7.
	static readonly Vector3[] sides = { new Vector3(0, -0.5f, 0), new Vector3(0.5f, 0, 0), new Vector3(0, 0, 0.5f), new Vector3(0, 0, -0.5f), new Vector3(-0.5f, 0, 0), new Vector3(0, 0.5f, 0) };
	/// <summary>
	/// One material shared by every die; Show compares by reference, so a die whose material is any
	/// other instance is printed as locked with that material's name.
	/// </summary>
	static readonly Material plain = new Material { name = "white", color = new Color(1, 1, 1) };

	/// <summary>
	/// Reads commands until input ends or a script asks to quit.
	/// </summary>
	public static void Main() {
		Begin();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) Command(line);
	}

	public static void Begin() {
		// Engine.Start forgets all objects and resets time, level, quit and audio pause before
		// making level 0, so calling Begin again restarts the game from scratch.
		Engine.Start(MakeLevel);
		Show();
	}

	/// <summary>Runs one command, at least one frame, and prints the screen.</summary>
	public static void Command(string line) {
		// Empty words are dropped, so a blank line gives a null first word and falls to the help
		// text, which returns without running a frame or printing the screen.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
		case "click":
			Click(words[1], words.ElementAtOrDefault(2));
			Frame();
			break;
		case "tap":
			// N counts from 1 over the live dice in creation order; OnMouseDown goes to every
			// script on that die.
			Engine.Send(GameObject.FindGameObjectsWithTag("Dice")[int.Parse(words[1]) - 1], "OnMouseDown");
			Frame();
			break;
		case "shake":
			// Lasts one frame only: Input.Clear after the frame puts acceleration back to (0, -1,
			// 0).
			Input.acceleration = new Vector3(0, 4, 0);
			Frame();
			break;
		case "key":
			// Any word other than "space" becomes Escape.
			var key = words[1] == "space" ? KeyCode.Space : KeyCode.Escape;
			// Held in the first frame and released in the second, so GetKey and GetKeyUp each see
			// the key in exactly one frame, since the sets are emptied after each frame.
			Input.held.Add(key);
			Frame();
			Input.released.Add(key);
			Frame();
			break;
		case "wait":
			for (var left = float.Parse(words[1]); left > 0 && !Application.quitRequested; left -= Step) Frame();
			break;
		default:
			Console.WriteLine("commands: click Type.Method [arg], tap N, shake, key space|escape, wait S");
			return;
		}
		Show();
	}

	/// <summary>A frame; after a level loads, one more, so that its objects have started before the player acts.</summary>
	static void Frame() {
		// A level loaded at the end of the frame has not had Start called yet; the extra frame
		// runs its Start and first Update.
		if (Engine.Frame(Step)) Engine.Frame(Step);
	}

	/// <summary>A button: calls Type.Method on the live script of that type, with a number or an object's name.</summary>
	static void Click(string target, string arg) {
		var names = target.Split('.');
		// Only scripts on objects active in the hierarchy are found, so a script under a hidden
		// panel answers nothing.
		var script = UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).FirstOrDefault(s => s.GetType().Name == names[0]);
		var method = script?.GetType().GetMethod(names[1]);
		if (method == null) { Console.WriteLine("nothing answers " + target); return; }
		// An int parameter gets arg parsed as a number; any other parameter gets the live object
		// named arg, or null. "click LevelMgr.FirstRoll FirstRoll" passes the FirstRoll button
		// object.
		method.Invoke(script, method.GetParameters().Select(p => p.ParameterType == typeof(int) ? int.Parse(arg) : (object)GameObject.Find(arg)).ToArray());
	}

	static void Show() {
		// After a quit only "quit" is printed, so a quitting command prints exactly "quit\n".
		if (Application.quitRequested) { Console.WriteLine("quit"); return; }
		Console.WriteLine("level " + Application.loadedLevel);
		var canvas = GameObject.Find("Canvas");
		if (canvas != null) foreach (Transform child in canvas.transform) Show(child);
		var dice = GameObject.FindGameObjectsWithTag("Dice");
		for (var i = 0; i < dice.Length; i++) {
			// The face with the greatest world y is the one up; its tag is "Face" plus a digit, so
			// tag[4] is that digit, as in "Face6"[4] = '6'.
			var up = dice[i].transform.Cast<Transform>().OrderBy(face => face.position.y).Last();
			var material = dice[i].GetComponent<MeshRenderer>().material;
			Console.WriteLine($"  die {i + 1}: {up.tag[4]}" + (material == plain ? "" : " locked " + material.name));
		}
	}

	/// <summary>UI shows what is active under the canvas: texts by their text, buttons and panels by name.</summary>
	static void Show(Transform shown, string indent = "  ") {
		// A hidden object hides its whole subtree.
		if (!shown.gameObject.activeSelf) return;
		var label = shown.GetComponent<Text>();
		if (label == null) Console.WriteLine(indent + shown.gameObject.name);
		else if (label.text != "") Console.WriteLine(indent + label.text + (label.color == default ? "" : " " + label.color));
		foreach (Transform child in shown) Show(child, indent + "  ");
	}

	/// <summary>
	/// The parent is set before localPosition, so at is taken relative to the parent.
	/// </summary>
	static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, Vector3 at = default) {
		var made = new GameObject(name) { tag = tag };
		made.transform.parent = parent?.transform;
		made.transform.localPosition = at;
		return made;
	}

	/// <summary>
	/// The label's name and tag are the same word.
	/// </summary>
	static Text Label(GameObject parent, string tag) { return Make(tag, tag, parent).AddComponent<Text>(); }

	/// <summary>
	/// Inactive objects are skipped by Find and FindObjectsOfType until a script activates them.
	/// </summary>
	static GameObject Hidden(string name, GameObject parent) {
		var panel = Make(name, parent: parent);
		panel.SetActive(false);
		return panel;
	}

	/// <summary>Five dice with their faces, the table they rest on and the camera.</summary>
	static void Table() {
		for (var i = 0; i < 5; i++) {
			// Dice stand 2 apart along x, at y 1.
			var die = Make("Dice", "Dice", null, new Vector3(i * 2, 1, 0));
			die.AddComponent<Dice>();
			die.AddComponent<Rigidbody>().mass = 5;
			die.AddComponent<MeshRenderer>().material = plain;
			die.AddComponent<ParticleSystem>();
			for (var f = 0; f < 6; f++)
				Make("Face" + (f + 1), "Face" + (f + 1), die, sides[f]).AddComponent<MeshRenderer>().material = new Material { name = colourNames[f], color = colours[f] };
		}
		// With the body radius of 0.5, dice come to rest on this collider at y 1, where they were
		// made.
		var table = Make("Table", at: new Vector3(0, 0.5f, 0));
		table.AddComponent<Collider>();
		table.AddComponent<AudioSource>();
		Make("Main Camera", "MainCamera").AddComponent<AudioSource>();
	}

	static void MakeLevel(int level) {
		// Levels 0 and 6 get no canvas, and only level 2's canvas carries the "Canvas" tag. A
		// level manager is made for levels 2, 3, 4 and 7.
		var canvas = level == 0 || level == 6 ? null : Make("Canvas", level == 2 ? "Canvas" : "Untagged");
		if (level > 1 && level != 5 && level != 6) Make("LevelMgr").AddComponent<LevelMgr>();
		switch (level) {
		case 0:
			var intro = Make("Intro", at: new Vector3(0, 3, 0));
			// The intro starts at y 3 without gravity and with a downward force of 50.
			intro.AddComponent<startAnim>()._fallForce = new Vector3(0, -50, 0);
			intro.AddComponent<Rigidbody>().useGravity = false;
			intro.AddComponent<AudioSource>();
			intro.AddComponent<ParticleSystem>();
			// The floor is at the origin, so the intro comes to rest at y 0.5.
			Make("Floor").AddComponent<Collider>();
			var options = Make("Options");
			var menu = options.AddComponent<optionsMenu>();
			menu.optionsBG = Hidden("OptionsBG", options);
			menu.scoring = Hidden("Scoring", options);
			break;
		case 1:
			var manager = Make("GameManager", "GameManager");
			manager.AddComponent<GameMgr>();
			manager.AddComponent<MeasureShaking>();
			break;
		case 2:
			// Labels start with empty text, so Show prints nothing for them until a script fills
			// them.
			foreach (var tag in new[] { "Player", "Score", "Current", "Rerolls" }) Label(canvas, tag);
			// Buttons have no Text, so Show prints them by name.
			foreach (var button in new[] { "FirstRoll", "Keep", "Reroll" }) Make(button, button, canvas);
			Table();
			break;
		case 3:
			// Four Player labels, each with a Score label as a child, so Show prints each Score
			// indented under its Player.
			for (var p = 0; p < 4; p++) Label(Label(canvas, "Player").gameObject, "Score");
			Label(canvas, "goodScore");
			Make("Continue", "Continue", canvas);
			Make("NewGame", "NewGame", canvas);
			var effect = Make("Effect", "Effect");
			effect.AddComponent<ParticleSystem>();
			effect.AddComponent<AudioSource>();
			break;
		case 5:
			Make("DiceManager").AddComponent<DiceManager>();
			break;
		case 7:
			Label(canvas, "Player");
			Table();
			break;
		}
	}
}
