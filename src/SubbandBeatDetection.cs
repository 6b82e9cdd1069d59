using UnityEngine;

/// <summary>
/// Hears beats in audioSource. The spectrum is split into sub-bands, and a band whose instant
/// energy rises clearly above its average over about the last second is a beat, which asks
/// GameplayManager for a point.
/// </summary>
public class SubbandBeatDetection : MonoBehaviour {
	public bool SaveBeatData;                   // recording mode: spawned points' times are saved
	public AudioSource audioSource;             // the source listened to
	private const int bandCount = 32;
	private const int historyLength = 60;       // frames, about one second
	private const float sensitivity = 1.5f;     // how far above its average a band must rise
	private const float minimumEnergy = 0.001f; // quieter bands are never beats
	private float[] spectrum = new float[512];
	private float[,] history = new float[bandCount, historyLength];
	private int historyIndex;
	private GameplayManager manager;
	void Awake () {
		manager = GetComponent<GameplayManager> ();
	}

	void Update () {
		if (!audioSource.isPlaying) {
			return;
		}
		audioSource.GetSpectrumData (spectrum, 0, FFTWindow.BlackmanHarris);
		bool beat = false;
		int bandWidth = spectrum.Length / bandCount;
		for (int band = 0; band < bandCount; band++) {
			float energy = 0f;
			for (int i = band * bandWidth; i < (band + 1) * bandWidth; i++) {
				energy += spectrum [i] * spectrum [i];
			}
			float average = 0f;
			for (int n = 0; n < historyLength; n++) {
				average += history [band, n] / historyLength;
			}
			if (energy > sensitivity * average && energy > minimumEnergy) {
				beat = true;
			}
			history [band, historyIndex] = energy;
		}
		historyIndex = (historyIndex + 1) % historyLength;
		if (beat) {
			manager.SpawnPoint ();
		}
	}
}
