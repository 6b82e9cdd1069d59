/*
 * Serializable per-song record whose public fields Unity saves and edits in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class MusicInfo
{
	public int Level;
	public AudioClip MusicFile;
	public string Name;
	public string tacgia;
	public float[] Bass;
	public string YoutubeURL;
	public int[] colorCombo;
	public MusicData NameOfData;
	/// <summary>
	/// Hidden from the Inspector, but Unity still serializes it.
	/// </summary>
	[HideInInspector]
	public string BeatData;
}
