/*
 * Shows or hides the photo button on request and hides the main canvas on every frame the photo
 * canvas is active. Counts found targets minus lost ones, hiding the tag-found scanning
 * instruction on each find and showing it again only at one set count.
 */
using UnityEngine;

public class UIcontroller : MonoBehaviour {

	public GameObject photoButton;
	private GameObject uiInstruccion;
	public GameObject mainCanvas;
	public GameObject photoCanvas;

	[SerializeField]
	private int count;

	// Use this for initialization
	void Start () {
		uiInstruccion = GameObject.FindGameObjectWithTag ("scanning");
	}


	public void activateButton()
	{
		photoButton.SetActive (true);
	}

	public void deactivateButton()
	{
		photoButton.SetActive (false);
	}

	void Update()
	{
		if(photoCanvas.activeSelf)
		{
				mainCanvas.SetActive(false);
		}
	}


	public void targetFound()
	{
		count++;
		uiInstruccion.SetActive (false);

	}

	public void targetLost()
	{
		count--;
		if (count == -56)
		{
				uiInstruccion.SetActive (true);		
		}

	}


}
