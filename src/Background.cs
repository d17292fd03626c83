/*
 * A MonoBehaviour whose Start, Update and UpdateBgMaterial have empty bodies.
 */
using UnityEngine;

public class Background : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}

	public void UpdateBgMaterial(){
		
	}
}
