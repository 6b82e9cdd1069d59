using UnityEngine;

/// <summary>
/// Recording mode: GameplayManager calls SaveData for each point it spawns.
/// </summary>
public class SaveBeats : MonoBehaviour {
	public AudioSource audioMusic;
	public MusicData data;
	public void SaveData () {
		data.BeatTimes.Add (audioMusic.time);
	}
}
