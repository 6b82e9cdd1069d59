using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each scene holds one; the statics carry the level, its music, the progress and the crystals from
/// scene to scene. Setting LoadNow loads scene LoadSceneNumber with level MapLevel's music.
/// </summary>
public class GameManager : MonoBehaviour {
	public MusicInfo[] MusicList;
	public static AudioClip MusicNow;
	public static float[] BassNow;
	public static int[] ColorComboNow;
	public static bool LoadNow;
	public static int LoadSceneNumber;
	public static int MapLevel;
	public static int LevelComplete;
	public static int Crystal;          // saved under "Crystal" at every change
	public static bool isLoading;
	void Awake () {
		isLoading = false;
		Crystal = PlayerPrefs.GetInt ("Crystal", 0);
	}

	void Update () {
		if (LoadNow) {
			LoadNow = false;
			foreach (MusicInfo music in MusicList) {
				if (music.Level == MapLevel) {
					MusicNow = music.MusicFile;
					BassNow = music.Bass;
					ColorComboNow = music.colorCombo;
				}
			}
			isLoading = true;
			SceneManager.LoadScene (LoadSceneNumber);
		}
	}
}
