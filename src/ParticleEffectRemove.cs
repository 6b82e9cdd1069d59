/*
 * Plays its particle system on the first active frame, then hides the object after one system
 * duration, ready to play again when re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffectRemove : MonoBehaviour {
	ParticleSystem par;
	bool destroy;
	void Awake () {
		par = GetComponent<ParticleSystem> ();
	}
	void Update () {
		if (!destroy) {
			par.Play ();
			destroy = true;
			StartCoroutine (Destroy ());
		}
	}
	IEnumerator Destroy(){
		yield return new WaitForSeconds (par.main.duration);
		gameObject.SetActive (false);
		destroy = false;
	}
}
