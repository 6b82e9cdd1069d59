using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The beat times recorded for one song (see SaveBeats).
/// </summary>
public class MusicData : ScriptableObject {
	public List<float> BeatTimes = new List<float> ();
}
