/*
 * Keeps two 1000-unit lines centred on the player's x at height 2, mirrored across z, and holds
 * the colour other scripts read from a palette.
 */
using UnityEngine;

public class LineController : MonoBehaviour {
	public Transform player;
	[HideInInspector]
	public Animation BassAnim;
	public LineRenderer topLine;
	public LineRenderer downLine;
	[HideInInspector]
	public Color32 InputColor;
	public Color32[] LibraryColor;
	public ShaderColor colorname;
	public float zLine;
	void Awake () {
		ChangeColor (0);
		BassAnim = GetComponent<Animation> ();
	}

	void Update () {
		topLine.SetPosition(0,new Vector3(player.position.x-500,2,zLine));
		topLine.SetPosition(1,new Vector3(player.position.x+500,2,zLine));

		downLine.SetPosition(0,new Vector3(player.position.x-500,2,-zLine));
		downLine.SetPosition(1,new Vector3(player.position.x+500,2,-zLine));
	}

	/// <summary>
	/// combo must be a valid index into LibraryColor, and Awake uses index 0, so the palette needs
	/// at least one colour.
	/// </summary>
	public void ChangeColor(int combo){
		InputColor = LibraryColor [combo];
	}
}
