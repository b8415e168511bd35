// The start: builds the album scene that Unity's editor would hold, then plays the host (camera, touch screen,
// buttons, clock), one command a line from standard input, printing what a player would see or hear change.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vuforia;

// Top-level statements: the scene is built once, then each line of standard input is one command
// until input ends, when ReadLine gives null.
AlbumScene scene = new AlbumScene ();
Console.WriteLine ("Album ready. " + AlbumScene.help);
for (string line; (line = Console.ReadLine ()) != null;) {
	scene.command (line);
}

/// <summary>
/// Wires the stub engine's objects into the scene the scripts expect, and keeps references that
/// command and the tests reach into directly.
/// </summary>
public class AlbumScene {
	public const int pageCount = 56;
	public const string help = "Pages 1-56; commands: show N, hide N, tap N, touch X Y [X Y], click record|play|photo, wait S";
	/// <summary>
	/// Indexed by page number 1-56, so slot 0 of pages and characters is never filled.
	/// </summary>
	public TrackableBehaviour[] pages = new TrackableBehaviour[pageCount + 1];
	public AudioTouch[] characters = new AudioTouch[pageCount + 1];
	public GameObject mainCanvas, photoCanvas, instruction, zombie;
	public Button record, play, photo;
	public TwoTargetsManagement twoTargets;
	public photoShotWitZombie photoOp;
	public voiceManager voice;
	/// <summary>
	/// Last reported value per object name and aspect; report compares against it to print only
	/// changes.
	/// </summary>
	private Dictionary<string, string> seen = new Dictionary<string, string> ();

	public AlbumScene () {
		// The engine world is static, so a second scene, as in each test, would otherwise see the
		// previous scene's objects, prefs and clock.
		Engine.Reset ();
		// Overrides the stub's default of WindowsEditor; JobTests shows a mouse press on the
		// zombie counting only after switching back to the editor.
		Application.platform = RuntimePlatform.Android;
		new GameObject ("Main camera") { tag = "MainCamera" }.AddComponent<Camera> ();
		UIcontroller ui = new GameObject ("Controller") { tag = "controller" }.AddComponent<UIcontroller> ();
		mainCanvas = ui.mainCanvas = new GameObject ("Main canvas");
		photoCanvas = ui.photoCanvas = new GameObject ("Photo canvas");
		// Starts hidden, and the photo button's click is what activates it.
		photoCanvas.SetActive (false);
		instruction = new GameObject ("Scanning instruction", mainCanvas) { tag = "scanning" };
		photo = button ("Photo button");
		ui.photoButton = photo.gameObject;
		photo.onClick.AddListener (() => photoCanvas.SetActive (true));

		GameObject two = new GameObject ("Two targets") { tag = "twoTargets" };
		twoTargets = two.AddComponent<TwoTargetsManagement> ();
		twoTargets.audiosource = two.AddComponent<AudioSource> ();
		// Four shared clips; in the tests, pages 3 and 4 found together play shared clip 1.
		for (int i = 0; i < 4; i++) {
			twoTargets.clipsCompartidos [i] = clip ("shared dialogue " + i, 8);
		}
		GameObject op = new GameObject ("Photo op") { tag = "photoOp" };
		photoOp = op.AddComponent<photoShotWitZombie> ();
		// Model n-1 belongs to page n; all start inactive.
		photoOp.models = new GameObject[pageCount];
		for (int n = 1; n <= pageCount; n++) {
			photoOp.models [n - 1] = new GameObject ("Photo model " + n, op);
			photoOp.models [n - 1].SetActive (false);
			GameObject page = new GameObject ("Page " + n);
			pages [n] = page.AddComponent<TrackableBehaviour> ();
			pages [n].TrackableName = "page" + n;
			customTrackableHandler handler = page.AddComponent<customTrackableHandler> ();
			handler.albumId = n;
			// Pages 1-8 get indices 0-7 and every later page gets 99.
			handler.pairIndex = n <= 8 ? n - 1 : 99;
			GameObject body = new GameObject ("Character " + n, page);
			body.AddComponent<Renderer> ();
			body.AddComponent<Collider> ();
			string line = "page " + n + " clip ";
			// Three clips of 2, 3 and 2.5 seconds; the speech canvas is a child of the body and
			// starts hidden.
			characters [n] = character (body, new GameObject ("Speech canvas " + n, body), clip (line + 0, 2), clip (line + 1, 3), clip (line + 2, 2.5f));
			handler.TargetFoundAlone = new UnityEvent ();
			handler.TargetFoundAlone.AddListener (characters [n].startAnimations);
			handler.TargetLost = new UnityEvent ();
			handler.TargetLost.AddListener (characters [n].goToIdle);
			// Only the bodies of pages 1-8 are handed to the pair manager.
			if (n <= 8) {
				twoTargets.gameObjects [n - 1] = body;
			}
		}

		GameObject recorder = new GameObject ("Voice recorder");
		recorder.AddComponent<AudioSource> ();
		voice = recorder.AddComponent<voiceManager> ();
		voice.record = record = button ("Record button");
		voice.play = play = button ("Play button");
		voice.normalSprite = new Sprite { name = "microphone" };
		voice.recordingSprite = new Sprite { name = "recording" };
		// The zombie stands at world (0, -3), 2 by 3 units: screen pixels x 348-732, y 96-672.
		voice.zombieAvatar = zombie = new GameObject ("Zombie");
		// Passes no canvas, so character skips SetActive through the null-conditional call.
		character (zombie, null, clip ("zombie groan", 2));
		Collider2D box = zombie.AddComponent<Collider2D> ();
		box.offset = new Vector2 (0, -3);
		box.size = new Vector2 (2, 3);
		zombie.AddComponent<playZombieAudio> ();
		new GameObject ("OneSignal").AddComponent<OneSignal_Initialization> ().appId = "album-push-app";

		// Runs Start on every enabled behaviour of an active object once, before any status is
		// sent.
		Engine.Frame ();
		// The camera starts: every page reports not found.
		for (int n = 1; n <= pageCount; n++) {
			// Statuses start as UNKNOWN and SetStatus notifies only on a change, so each page's
			// handlers hear this once.
			pages [n].SetStatus (TrackableBehaviour.Status.NOT_FOUND);
		}
		// Records the starting state without printing, so the first command prints only what it
		// changed.
		report (false);
	}

	/// <summary>
	/// Buttons are children of the main canvas, so hiding that canvas hides them through
	/// activeInHierarchy.
	/// </summary>
	private Button button (string name) {
		GameObject o = new GameObject (name, mainCanvas);
		o.AddComponent<Image> ();
		return o.AddComponent<Button> ();
	}

	/// <summary>
	/// At 44100 samples a second the stub's length comes back as the seconds given: 2.5 s gives
	/// 110250 samples and length 2.5.
	/// </summary>
	private static AudioClip clip (string name, float seconds) {
		return AudioClip.Create (name, (int) (seconds * 44100), 1, 44100, false);
	}

	private static AudioTouch character (GameObject body, GameObject canvas, params AudioClip[] clips) {
		body.AddComponent<Animator> ();
		AudioTouch touch = body.AddComponent<AudioTouch> ();
		touch.source = body.AddComponent<AudioSource> ();
		touch.clip = clips;
		touch.canvas = canvas;
		canvas?.SetActive (false);
		return touch;
	}

	public void command (string line) {
		string[] word = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Any word that is not a non-negative number becomes NaN: "show 12" gives NaN, 12.
		float[] number = Array.ConvertAll (word, w => float.TryParse (w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) && f >= 0 ? f : float.NaN);
		string verb = word.Length > 0 ? word [0] : "";
		// A page only for exactly two words and a whole number 1-56; "show 0", "show 2.5" or "show
		// x" give 0 and end in the not-understood message.
		int n = word.Length == 2 && number [1] % 1 == 0 && number [1] >= 1 && number [1] <= pageCount ? (int) number [1] : 0;
		// Null unless the command is exactly "click" plus one of the three button names.
		Button b = verb != "click" || word.Length != 2 ? null : word [1] == "record" ? record : word [1] == "play" ? play : word [1] == "photo" ? photo : null;
		if ((verb == "show" || verb == "hide") && n > 0) {
			pages [n].SetStatus (verb == "show" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
		} else if (verb == "tap" && n > 0) {
			Engine.Tap (characters [n].gameObject);
		} else if (verb == "touch" && (word.Length == 3 || word.Length == 5) && !Array.Exists (number [1..], float.IsNaN)) {
			// Unity also turns the first finger into a mouse press.
			for (int i = 1; i < word.Length; i += 2) {
				Input.touches.Add (new Touch { phase = TouchPhase.Began, position = new Vector2 (number [i], number [i + 1]) });
			}
			Input.mousePosition = Input.touches [0].position;
			Input.mouseButtonDown = true;
			// Touches and the press last exactly one frame and are cleared so the next frame sees
			// no finger.
			Engine.Frame ();
			Input.touches.Clear ();
			Input.mouseButtonDown = false;
		} else if (b) {
			// A button counts as hidden when it or the main canvas is inactive.
			if (b.gameObject.activeInHierarchy) {
				// Guard logs an exception from a listener instead of ending the program.
				Engine.Guard (b.onClick.Invoke);
			} else {
				Console.WriteLine ("The " + word [1] + " button is not shown");
			}
		} else if (verb == "wait" && word.Length == 2 && number [1] >= 0) {
			// Advances in 20 ms frames while the clock is short of the target: "wait 0.18" is 180
			// ms, nine frames; "wait 0.01" still runs one.
			for (long end = Engine.ms + Engine.toMs (number [1]); Engine.ms < end;) {
				Engine.NextFrame ();
				// Reporting after each frame stamps every change with the time it happened.
				report (true);
			}
		} else if (verb != "") {
			Console.WriteLine ("Not understood: " + line.Trim () + ". " + help);
		}
		report (true);
	}

	// Prints, with the clock, what a player sees or hears that changed since the last report.
	private void report (bool print) {
		foreach (GameObject o in Engine.objects) {
			Renderer r = o.GetComponent<Renderer> ();
			note (o, "", o.activeInHierarchy && (!r || r.enabled) ? "shown" : "hidden", print);
			AudioSource a = o.GetComponent<AudioSource> ();
			if (a) {
				// The start is the clock minus the time played: at 1.20 s with 0.40 s played it
				// prints 0.80 s.
				note (o, "audio", a.isPlaying ? "audio '" + a.clip.name + "' plays, started at " + seconds (Engine.ms / 1000f - a.time) : "audio stopped", print);
			}
			Image image = o.GetComponent<Image> ();
			if (image && image.sprite) {
				note (o, "sprite", "sprite " + image.sprite.name, print);
			}
			Animator animator = o.GetComponent<Animator> ();
			if (animator) {
				note (o, "state", "animator state " + animator.state, print);
				foreach (KeyValuePair<string, int> p in animator.integers) {
					note (o, p.Key, "animator " + p.Key + " = " + p.Value, print);
				}
				// Triggers are keyed by position, so each newly appended trigger prints once.
				for (int i = 0; i < animator.triggers.Count; i++) {
					note (o, "trigger " + i, "animator trigger " + animator.triggers [i], print);
				}
			}
		}
	}

	private void note (GameObject o, string aspect, string value, bool print) {
		string key = o.name + "/" + aspect;
		// With print false the value is still stored, which is how the constructor takes its
		// silent baseline.
		if (print && (!seen.TryGetValue (key, out string old) || old != value)) {
			Console.WriteLine (seconds (Engine.ms / 1000f).PadLeft (8) + "  " + o.name + ": " + value);
		}
		seen [key] = value;
	}

	/// <summary>
	/// Invariant culture keeps the dot: 1.5 prints "1.50 s".
	/// </summary>
	private static string seconds (float s) {
		return s.ToString ("0.00", CultureInfo.InvariantCulture) + " s";
	}
}
