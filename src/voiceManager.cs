/*
 * Records a fixed-length microphone clip into this object's AudioSource and plays it back, driving
 * the avatar's AudioTouch animations. A record press starts capture and a coroutine that, after
 * secondsToRecord, hides the record button and shows play. A play press reverses that swap the
 * same way; both coroutines time by the timer, not the clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class voiceManager : MonoBehaviour {
	[Header ("Should redirect output of audiosource to master(audiopitch) mixer\n")]
	public Button record;
	public Button play;
	[Header ("Record button sprites change while recording\n")]
	public Sprite normalSprite;
	public Sprite recordingSprite;
	[Header ("Zombie avatar reference to control animation\n")]
	public GameObject zombieAvatar;
	public int secondsToRecord = 6;
	AudioSource aud;

	void Start () {
		record.image.sprite = normalSprite;
		play.gameObject.SetActive (false);
		// Every call here uses the first device; with none, only the record press fails.
		if (Microphone.devices.Length > 0)
			print (Microphone.devices [0]);
		record.onClick.AddListener (() => {recordSound (); });
		play.onClick.AddListener(()=>{ playRecording();});
		aud = GetComponent<AudioSource> ();
	}	

	public void recordSound(){
		// Guards against restarting capture, which would also launch a second timing coroutine.
		if (!Microphone.IsRecording (Microphone.devices [0])) {
			record.image.sprite = recordingSprite;
			play.gameObject.SetActive (false);
			zombieAvatar.GetComponent<AudioTouch> ().goToListen ();
			zombieAvatar.GetComponent<AudioSource> ().Stop ();
			// With loop false the clip holds exactly secondsToRecord at 44100 Hz, e.g. 6 s gives
			// 264600 samples per channel, and capture halts when it fills.
			aud.clip = Microphone.Start (Microphone.devices [0], false, secondsToRecord , 44100);
			StartCoroutine (waitWhileRecording ());
		}
	}

	public void playRecording(){
		// Same guard for playback, so presses during playback start no extra coroutine.
		if (!aud.isPlaying) {
			zombieAvatar.GetComponent<AudioSource> ().Stop ();
			zombieAvatar.GetComponent<AudioTouch> ().goToSpeakAnimation ();
			aud.Play ();
			StartCoroutine (waitWhilePlaying ());
		}
	}

	public void stopRecording(){
		// Ending early does not shorten waitWhileRecording; the play button still appears only
		// after the full delay.
		if (Microphone.IsRecording (Microphone.devices [0])) {
			Microphone.End (Microphone.devices [0]);
		}
	}

	IEnumerator waitWhileRecording(){
		print ("started recording");
		yield return new WaitForSeconds (secondsToRecord);
		zombieAvatar.GetComponent<AudioTouch> ().endListen ();
		record.image.sprite = normalSprite;
		record.gameObject.SetActive (false);
		play.gameObject.SetActive (true);
		print ("finished reocording invoked");
	}

	IEnumerator waitWhilePlaying(){
		print ("started playing");
		zombieAvatar.GetComponent<AudioTouch> ().goToSpeakAnimation ();
		yield return new WaitForSeconds (secondsToRecord);
		zombieAvatar.GetComponent<AudioTouch> ().goToIdle();
		play.gameObject.SetActive (false);
		record.gameObject.SetActive (true);
		print ("finished playing invoked");
	}
}
