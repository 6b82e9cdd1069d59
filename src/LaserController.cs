/*
 * Hides this laser once the player is over 100 units past it on x.
 */
using UnityEngine;

public class LaserController : MonoBehaviour {
	public Transform player;
	void Update () {
		if (player.position.x - transform.position.x > 100) {
			gameObject.SetActive (false);
		}
	}
}
