using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// The spaceship: flies along +x, swipes between the lanes -zWidth, 0 and +zWidth, catches energy
/// points and loses Health to enemies.
/// </summary>
public class PlayerController : Singleton<PlayerController> {
	public float MoveSpeed;             // units per second along x
	public float zWidth;                // distance between lanes
	public int Health;
	[HideInInspector]
	public int getPoint;                // energy points caught
	public bool SpeedUp;                // passed big points are pulled to the ship
	public Transform Skins;             // one model per skin, in the menu's order
	public GameObject EnergyEffect;     // EnergyDestroy, flies to the bar
	public LineController Lines;
	private Vector3 swipeStart;
	void Start () {
		int skin = PlayerPrefs.GetInt ("SkinUsing", 0);
		for (int i = 0; i < Skins.childCount; i++) {
			Skins.GetChild (i).gameObject.SetActive (i == skin);
		}
	}

	void Update () {
		transform.position += Vector3.right * MoveSpeed * Time.deltaTime;
		if (Input.GetMouseButtonDown (0)) {
			swipeStart = Input.mousePosition;
		}
		float swipe = Input.mousePosition.x - swipeStart.x;
		if (Input.GetMouseButtonUp (0) && Mathf.Abs (swipe) > 50f) {
			// Seen flying along +x, a swipe right goes towards -z.
			float zLane = Mathf.Clamp (transform.position.z - zWidth * (swipe / Mathf.Abs (swipe)), -zWidth, zWidth);
			transform.position = new Vector3 (transform.position.x, transform.position.y, zLane);
			// The first two swipes lead the tutorial on to "Catch the energy".
			if (GameplayManager.hadTutorial == 0 && GameplayManager.stepTutorial < 2) {
				GameplayManager.stepTutorial++;
			}
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Point") {
			other.gameObject.SetActive (false);
			GameplayManager.Score++;
			getPoint++;
			EnergyEffect.SetActive (true);
		} else if (other.gameObject.tag == "Enemy") {
			Health--;
		}
	}

	public void Bass () {
		Lines.BassAnim.Play ();
	}
}
