using UnityEngine;

/// <summary>
/// Holds one photo model per album page and shows the one of the page last found.
/// </summary>
public class photoShotWitZombie : MonoBehaviour {
	public GameObject[] models;

	public void showModel(int idx){
		for (int i = 0; i < models.Length; i++) {
			models [i].SetActive (i == idx);
		}
	}
}
