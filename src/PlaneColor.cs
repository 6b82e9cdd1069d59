using UnityEngine;

public class PlaneColor : MonoBehaviour {
	public PlaneManager beat;
	private Material Mar;
	public bool isGround;
	// Use this for initialization
	void Start () {
		Mar = GetComponent<MeshRenderer> ().material;
	}
	
	// Update is called once per frame
	void Update () {
		if (!isGround) {
			// The colour is written to the shader property named by beat.Name; isGround picks
			// between the way colour and the ground colour.
			if (Mar.color != beat.InputColorWay) {
				Mar.SetColor (beat.Name.ToString(),beat.InputColorWay);
			}
		} else {
			if (Mar.color != beat.InputColorGround) {
				Mar.SetColor (beat.Name.ToString(),beat.InputColorGround);
			}
		}
	}
}
