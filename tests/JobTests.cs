/*
 * Drives AlbumScene only through its text commands and then inspects the objects it exposes:
 * active flags of models, canvases and buttons, animator parameters and triggers, playing clips,
 * prefs and console output. xUnit makes a new JobTests instance per test, so the field initialiser
 * builds the scene, and its constructor resets the static engine before each test. run sends the
 * console to a StringWriter so logged can search the printed lines. Time passes only through wait,
 * in 20 ms frames, so the timing checks count frames from a clock that starts at zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one after another.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test builds a fresh scene with the example's code and drives it with its commands.</summary>
public class JobTests {
	/// <summary>
	/// Built per test instance; the scene's own Engine.Reset clears what the previous test left in
	/// the static world.
	/// </summary>
	private AlbumScene scene = new AlbumScene ();
	private StringWriter log = new StringWriter ();

	private void run (params string[] commands) {
		// Set on each run so all console output of this test, including script logs, lands in log.
		Console.SetOut (log);
		foreach (string command in commands) {
			scene.command (command);
		}
	}

	private string[] logged () {
		// Splitting into whole lines lets Contains match a line that is exactly "Zombie".
		return log.ToString ().Split (Environment.NewLine);
	}

	private Animator animator (int page) {
		return scene.characters [page].animator;
	}

	private AudioSource audio (int page) {
		return scene.characters [page].source;
	}

	[Fact]
	public void FoundPageShowsItsModelsAndTheInstructionReturnsWhenAllAreLost () {
		run ("show 13", "show 12");
		GameObject body = scene.characters [12].gameObject;
		Assert.True (body.GetComponent<Renderer> ().enabled && body.GetComponent<Collider> ().enabled);
		Assert.True (PlayerPrefs.HasKey ("12"));
		// Models are indexed from zero, so page 12's is model 11 and page 13's is model 12.
		Assert.True (scene.photoOp.models [11].activeSelf);
		Assert.False (scene.photoOp.models [12].activeSelf);
		Assert.True (scene.photo.gameObject.activeSelf);
		Assert.True (scene.characters [12].canvas.activeSelf);
		Assert.False (scene.instruction.activeSelf);

		// A change between found statuses is no new find, so the count still balances.
		scene.pages [12].SetStatus (Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED);
		run ("hide 12");
		Assert.False (body.GetComponent<Renderer> ().enabled || body.GetComponent<Collider> ().enabled);
		Assert.False (scene.characters [12].canvas.activeSelf);
		Assert.False (scene.photo.gameObject.activeSelf);
		Assert.False (scene.instruction.activeSelf);
		run ("hide 13");
		Assert.True (scene.instruction.activeSelf);
	}

	[Fact]
	public void PairedPagesPlayTheirSharedClipUntilOneIsLost () {
		run ("show 3", "show 4");
		Assert.Contains ("compartido", animator (3).triggers);
		Assert.Contains ("compartido", animator (4).triggers);
		Assert.Same (scene.twoTargets.clipsCompartidos [1], scene.twoTargets.audiosource.clip);
		Assert.True (scene.twoTargets.audiosource.isPlaying);
		Assert.False (audio (3).isPlaying);
		Assert.False (scene.photo.gameObject.activeSelf);

		// Another pair's page comes and goes on its own; the shared dialogue plays on.
		run ("show 1");
		Assert.True (audio (1).isPlaying && scene.photo.gameObject.activeSelf);
		run ("hide 1");
		Assert.True (scene.twoTargets.audiosource.isPlaying);

		run ("tap 3", "hide 4");
		Assert.False (scene.twoTargets.audiosource.isPlaying);
		Assert.False (audio (3).isPlaying);
	}

	[Fact]
	public void TapsPlayTheTurnsInOrderWrapAndResetTurnoAfterAFifthOfASecond () {
		List<string> played = new List<string> ();
		run ("show 12");
		played.Add (audio (12).clip.name);
		for (int i = 0; i < 3; i++) {
			run ("tap 12");
			played.Add (audio (12).clip.name);
		}
		Assert.Equal (new[] { "page 12 clip 0", "page 12 clip 1", "page 12 clip 2", "page 12 clip 0" }, played);
		Assert.True (audio (12).isPlaying);
		// The clock starts at 0 and taps do not advance it, so this ends at 180 ms and the next
		// wait reaches 200 ms.
		run ("wait 0.18");
		Assert.Equal (0, animator (12).integers ["turno"]);
		run ("wait 0.02");
		Assert.Equal (99, animator (12).integers ["turno"]);
	}

	[Fact]
	public void ShortFirstClipIsReplayedAndATapOutsideIdleSetsNext () {
		// A one-second clip replaces the first turn's clip.
		scene.characters [12].clip [0] = AudioClip.Create ("short", 44100, 1, 44100, false);
		run ("show 12", "tap 12");
		Assert.Equal ("short", audio (12).clip.name);
		Assert.DoesNotContain ("next", animator (12).triggers);

		// Puts the animator in a state other than Idle before the tap.
		animator (12).Play ("Talk");
		run ("tap 12");
		Assert.Equal ("page 12 clip 1", audio (12).clip.name);
		Assert.Contains ("next", animator (12).triggers);
	}

	[Fact]
	public void VoiceRecorderRecordsThenPlaysBackAndIgnoresPressesWhileBusy () {
		Animator zombie = scene.zombie.GetComponent<Animator> ();
		// The second press comes while recording, so only one "listen" trigger is expected.
		run ("click record", "click record");
		Assert.Equal (new[] { "listen" }, zombie.triggers);
		Assert.True (Microphone.IsRecording (Microphone.devices [0]));

		run ("wait 6");
		Assert.False (scene.record.gameObject.activeSelf);
		Assert.True (scene.play.gameObject.activeSelf);

		run ("click play", "click play");
		Assert.Equal (new[] { "listen", "endListen", "speak", "speak" }, zombie.triggers);
		Assert.True (scene.voice.GetComponent<AudioSource> ().isPlaying);

		run ("wait 6");
		Assert.Equal ("Idle", zombie.state);
		Assert.True (scene.record.gameObject.activeSelf);
		Assert.False (scene.play.gameObject.activeSelf);
	}

	[Fact]
	public void TouchOnTheZombieLogsItsName () {
		// With the camera's size 5 on 1920 pixels, one pixel is 10/1920 unit: (540, 384) maps to
		// (0, -3), the zombie box's centre.
		run ("touch 540 384");
		Assert.Contains ("Zombie", logged ());
	}

	[Fact]
	public void TwoFingersOrATouchBesideTheZombieDoNothingAndTheEditorMousePressCounts () {
		// (900, 1500) maps to (1.875, 2.8125), outside the box's x range of -1 to 1.
		run ("touch 540 384 600 400", "touch 900 1500");
		Assert.DoesNotContain ("Zombie", logged ());

		Application.platform = RuntimePlatform.WindowsEditor;
		run ("touch 540 384");
		Assert.Contains ("Zombie", logged ());
	}

	[Fact]
	public void OneSignalGetsTheAppIdTheHandlerAndTheInFocusOption () {
		Assert.Equal ("album-push-app", OneSignal.appId);
		Assert.NotNull (OneSignal.notificationOpened);
		Assert.Equal (OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
	}

	[Fact]
	public void OpenPhotoCanvasKeepsTheMainCanvasOff () {
		// The final wait runs one frame so the scripts' Update sees the open photo canvas.
		run ("show 12", "click photo", "wait 0.02");
		Assert.True (scene.photoCanvas.activeSelf);
		Assert.False (scene.mainCanvas.activeSelf);

		scene.mainCanvas.SetActive (true);
		run ("wait 0.02");
		Assert.False (scene.mainCanvas.activeSelf);
	}
}
