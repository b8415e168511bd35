/*
 * Plays a character's voice clips in turn and keeps its Animator's integer parameter "turno" in
 * step with them. A click or startAnimations sets the parameter to the current turn, and setIdle
 * puts it back to 99 after 0.2 seconds, so the value acts as a brief pulse. goToIdle, goToListen,
 * endListen and goToSpeakAnimation fire states or triggers and also reset it to 99.
 */
using UnityEngine;
using System.Collections;

public class AudioTouch : MonoBehaviour {
	public AudioSource source;
	public AudioClip [] clip;
	public Animator animator;
	public GameObject canvas;
	/// <summary>
	/// Index of the clip to play next. Start sets it to 99, the same value the animator parameter
	/// is reset to.
	/// </summary>
	private int turno;
	public bool isenabled = true;

	// Use this for initialization
	void Start () {
		turno = 99;
		animator = gameObject.GetComponent<Animator> ();
	}

	public void startAnimations(){
		
		if(canvas!=null){
			canvas.SetActive (true);
		}
		turno = 0;
		animator.SetInteger ("turno", turno);
		source.clip = clip [turno];
		source.Play ();
		if(source.clip.length>1.0f){
			turno++;
		}
		StartCoroutine (setIdle ());

	}

	public void startAnimations2()
	{

		source.clip = clip [0];
		source.Play ();
	}


	public void goToIdle()
	{
		animator.Play ("Idle");
		animator.SetInteger ("turno", 99);
		GetComponent<AudioSource> ().Stop ();

		if(canvas!=null){
			canvas.SetActive (false);
		}
	}

	public void goToListen()
	{
		animator.SetTrigger ("listen");
		animator.SetInteger ("turno", 99);
	}

	public void endListen()
	{
		animator.SetTrigger ("endListen");
		animator.SetInteger ("turno", 99);
	}

	public void goToSpeakAnimation(){
		animator.SetTrigger ("speak");
		animator.SetInteger ("turno", 99);
	}

	void OnMouseDown()
	{
		print ("turno");
		if (isenabled) {
			source.Stop ();
			source.clip = clip [turno];
			source.Play ();

			// From Idle only the integer is set; from any other state the "next" trigger also
			// fires.
			if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) {

				animator.SetInteger ("turno", turno);
				refreshTurno ();
				Debug.Log ("PROXIMO TURNO: " + (turno + 1));
				StartCoroutine (setIdle ());
			} else {

				animator.SetTrigger ("next");
				animator.SetInteger ("turno", turno);

				refreshTurno ();
				Debug.Log ("PROXIMO TURNO: " + (turno + 1));
				StartCoroutine (setIdle ());
			}
		}
	}

	/// <summary>
	/// Advances the turn and wraps to 0 after the last clip, so with 3 clips turn 2 becomes 0.
	/// </summary>
	private void refreshTurno(){
		if (turno + 1 < clip.Length) {
			turno++;

		} else {
			turno = 0;

		}
	}

	IEnumerator setIdle(){
		yield return new WaitForSeconds (.2f);
		animator.SetInteger ("turno", 99);
	}
		
}
