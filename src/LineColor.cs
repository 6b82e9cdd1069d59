using UnityEngine;

public class LineColor : MonoBehaviour {
	private Material Mar;
	public LineController beat;
	public LineRenderer line => GetComponent<LineRenderer> ();
	public Material mar => line.material;
	// Use this for initialization
	void Start () {
		Mar = GetComponent<LineRenderer> ().material;
	}
	
	// Update is called once per frame
	void Update () {
		// The material colour is compared, but the colour is written to the property named by
		// colorname.
		if (Mar.color != beat.InputColor) {
			Mar.SetColor (beat.colorname.ToString(),beat.InputColor);
		}
	}
}
