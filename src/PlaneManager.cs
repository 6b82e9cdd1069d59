using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Holds the way and ground colours that every PlaneColor paints.
/// </summary>
public class PlaneManager : Singleton<PlaneManager> {
	[HideInInspector]
	public Color32 InputColorWay;
	[HideInInspector]
	public Color32 InputColorGround;
	public Color32[] LibraryColorWay;
	public Color32[] LibraryColorGround;
	public ShaderColor Name;
	protected override void Awake () {
		base.Awake ();
		ChangeColor (0);
	}

	/// <summary>
	/// combo must be a valid index into both libraries.
	/// </summary>
	public void ChangeColor(int combo){
		InputColorWay = LibraryColorWay [combo];
		InputColorGround = LibraryColorGround [combo];
	}
}
