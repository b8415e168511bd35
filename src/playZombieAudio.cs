/*
 * Detects a press on this object's 2D collider and logs the name of the object hit. On Android and
 * iOS only one touch in its Began phase counts, and in the Windows and macOS editors a primary
 * mouse press counts. The screen point is converted through the main camera and tested with
 * Physics2D.OverlapPoint.
 */
using UnityEngine;

public class playZombieAudio : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{

		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			if(Input.touchCount>0 && Input.touchCount<2)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					checkTouch(Input.GetTouch(0).position);
				}
			}
		}
		else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			if(Input.GetMouseButtonDown(0))
			{
				checkTouch(Input.mousePosition);
			}
		}
	}



	private void checkTouch(Vector3 pos)
	{
		Vector3 wp = Camera.main.ScreenToWorldPoint(pos);
		Vector2 touchPos = new Vector2(wp.x, wp.y);
		Collider2D hit = Physics2D.OverlapPoint(touchPos);

		if(hit && hit == gameObject.GetComponent<Collider2D>())
		{
			Debug.Log (hit.name);

		}
	}
}
