using UnityEngine;

/// <summary>
/// Eight targets form pairs 0–1, 2–3, 4–5 and 6–7. Each pair has a shared clip at index pair start
/// / 2.
/// </summary>
public class TwoTargetsManagement : MonoBehaviour {

	[SerializeField]
	private bool[] targetBools = new bool[8];
	public GameObject[] gameObjects = new GameObject[8];
	public AudioClip[] clipsCompartidos = new AudioClip[4];
	public AudioSource audiosource;
	private int active1, active2;
	// Use this for initialization
	void Start () {
		for (int i = 0; i < 8; i++) {
			targetBools [i] = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//Called by the target management class when a target has been activated
	public bool isPair(int idx)
	{
		// The flag is set before checking so this target can complete its own pair.
		targetBools [idx] = true;
		return CheckPairs (idx);
	}

	//called by the target management when a target is lost
	public void targetLost(int idx)
	{
		targetBools [idx] = false;
		// Only the loss of a page whose partner is in view ends a shared dialogue.
		if (targetBools [idx ^ 1])
			audiosource.Stop ();
		// The partner of idx is idx with its lowest bit flipped, e.g. 5 gives 4.
		switch (idx) {
		case 0:
			gameObjects [1].GetComponent<AudioTouch> ().goToIdle ();
			break;
		case 1:
			gameObjects [0].GetComponent<AudioTouch> ().goToIdle ();
			break;
		case 2:
			gameObjects [3].GetComponent<AudioTouch> ().goToIdle ();
			break;
		case 3:
			gameObjects [2].GetComponent<AudioTouch> ().goToIdle ();
			break;
		case 4:
			gameObjects [5].GetComponent<AudioTouch> ().goToIdle ();
			break;
		case 5:
			gameObjects [4].GetComponent<AudioTouch> ().goToIdle ();
			break;
		case 6:
			gameObjects [7].GetComponent<AudioTouch> ().goToIdle ();
			break;
		case 7:
			gameObjects [6].GetComponent<AudioTouch> ().goToIdle ();
			break;
		default:

			break;
		}

	}

	//Check if the pair of idx is complete
	public bool CheckPairs(int idx)
	{
		// Only the pair that holds idx is handled; another pair in view is left as it is.
		if (idx / 2 == 0 && targetBools [0] && targetBools [1]) {

			managePair (0);
			return true;

		} else if (idx / 2 == 1 && targetBools [2] && targetBools [3]) {

			managePair (2);
			return true;

		} else if (idx / 2 == 2 && targetBools [4] && targetBools [5]) {
			managePair (4);
			return true;

		} else if (idx / 2 == 3 && targetBools [6] && targetBools [7]) {

			managePair (6);
			return true;

		}
		return false;
	}

	public void managePair(int idx)
	{
		//trigger both pair animators
		gameObjects[idx].GetComponent<Animator>().SetTrigger("compartido");
		// goToIdle runs after the trigger is set and also stops each page's own audio and hides
		// its canvas.
		gameObjects [idx+1].GetComponent<Animator> ().SetTrigger ("compartido");

		gameObjects [idx].GetComponent<AudioTouch> ().goToIdle ();
		gameObjects [idx + 1].GetComponent<AudioTouch> ().goToIdle ();

		//stop both audio sources, then set the shared audio
		gameObjects [idx].GetComponent<AudioSource>().Stop ();
		gameObjects [idx + 1].GetComponent<AudioSource> ().Stop ();

		// Shared clip index is idx / 2, e.g. pair 4–5 plays clipsCompartidos[2]; any other idx
		// keeps the previous clip.
		switch (idx)
		{
		case 0:
			audiosource.clip = clipsCompartidos [0];

			break;
		case 2:
			audiosource.clip = clipsCompartidos [1];

			break;
		case 4:
			audiosource.clip = clipsCompartidos [2];

			break;
		case 6:
			audiosource.clip = clipsCompartidos [3];

			break;
		default:

			break;
		}
		audiosource.Play ();
	}
}
