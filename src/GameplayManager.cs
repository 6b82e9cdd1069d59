using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// Owns one run: spawns pooled track objects ahead of the player, scores the run, drives the
/// tutorial, and settles win or lose.
/// </summary>
public class GameplayManager : MonoBehaviour {
	//Free elements
	[Header("Free")]
	public Transform freePoints;        // số điểm miễn phí
	/// <summary>
	/// Each free* transform is a pool; a child counts as free while it is inactive.
	/// </summary>
	public Transform freeBigPoints;     // số điểm bank miễn phí
	public Transform freeEnemy;         // số quái vật miễn phí
	public Transform freeLaser;         // số laser miễn phí
	public Transform freeBoss;          // số trùm miễn phí
	public Transform freeCrystal;       // số vũ khí tàng hình miễn phí
	[HideInInspector]
	public int freePointCount;          // số lượng điểm miễn phí
	[HideInInspector]
	public int freeBigPointCount;       // số lượng điểm bank miễn phí
	[HideInInspector]
	public int freeEnemyCount;          // số lượng quái vật miễn phí
	[HideInInspector]
	public int freeLaserCount;          // số lượng laser miễn phí
	[HideInInspector]
	public int freeCystalCount;         // số lượng tàng hình miễn phí
	[HideInInspector]
	public float SpawnCooldown;         //độ trễ giữa 2 điểm
	[HideInInspector]
	public float crystalCooldown;       //độ trễ giữa 2 vũ khí tàng hình
	public float musicPlayTime;         // thời gian nhac dang phat
	public float[] BigPointTime;        // thời gian điểm bank
	[HideInInspector]
	public float laserCooldown;         //độ trễ giữa 2 laser
	public int[] ColorCombo;            // màu combo theo thời gian
	public PlayerController player;     //player
	public PlayerController playercontrol;
	public Transform endPoint;
	//Point Number
	private int countCombo; //đếm màu combo đang spawn
	[HideInInspector]
	public float musicLength;           // thời gian dài bài nhạc
	public static int MaxScore;         //điểm tối đa có thể đạt
	public static int Score;            //điểm hiện tại
	private int scorePlus;              //tăng điểm từng frame
	private int scoreShow;              //điểm Show ra màn hình
	private string praise;              //câu nhận xét
	private int pointOfEnemy;           //đếm số điểm spawn từ lúc rơi vào điểm quái vật trước đó là 0
	public float zWidth;                //Chiều rộng tối đa của đường đua
	private Vector3 pointBefore;        //điểm trước đó appear
	public float delayTime;             //thời gian delay delay
	private float deltaTime;            //tính fps
	//Enemy
	private bool hadEnemy;              //có quái vật chạy theo đường thẳng nằm trên cùng hàng
	private int classEnemy;             //lớp quái vật 0 đứng im, 1 chạy theo zigzag
	private float enemyCooldown;        // hạn chế spawn quái vật để tạo freepoint
	//beat
	private SaveBeats beatData;                    // script save
	private SubbandBeatDetection subband;          // file config
	public AudioSource audioPlaying;            // audio source
	private AudioSource Checkbeat;
	[Header("UI")]
	public Image RunningBarLoading;     // hiển thị nhac dang phat
	public Text percentText;            // hiển thị %nhac dang phat
	public Text ScoreText;              // hiển thị điểm số hiện tại
	public Text fpsText;                // hiển thị FPS
	public GameObject LoseMenu;         // giao diện thua
	public GameObject WinMenu;          // giao diện thắng
	public GameObject InGameMenu;       // giao diện in game
	public Animator Tutorial;
	public Text tutorialText;
	public static int hadTutorial;
	public static int stepTutorial;
	public AudioMixerGroup mixer;
	public Text wintext;
	public Text rewardText;
	public Animation starGroup;
	[Header("WinMenu")]
	public GameObject[] starImage = new GameObject[3];
	/// <summary>
	/// Pool counts are read once here, so children added to a pool later are never used.
	/// </summary>
	void Awake () {
		subband =  GetComponent<SubbandBeatDetection>();
		beatData = GetComponent<SaveBeats> ();
		hadTutorial = PlayerPrefs.GetInt("Tutorial",0);
		startValue ();
		freePointCount = freePoints.childCount;
		freeBigPointCount = freeBigPoints.childCount;
		freeEnemyCount = freeEnemy.childCount;
		freeLaserCount = freeLaser.childCount;
		freeCystalCount = freeCrystal.childCount;
	}
	/// <summary>
	/// With the tutorial still pending, this returns before any music starts and musicLength stays
	/// 0, so the win check and the audio bar stay idle.
	/// </summary>
	void startValue(){
		MaxScore = 0;
		Score = 0;
		if (hadTutorial == 0) {
			stepTutorial = 0;
			Tutorial.gameObject.SetActive (true);
			return;
		}
		if (GameManager.MusicNow != null) {
			audioPlaying.clip = GameManager.MusicNow;
			// Cloned because Update overwrites spent entries with -1, which must not reach the
			// shared GameManager arrays.
			BigPointTime = (float[])GameManager.BassNow.Clone ();
			ColorCombo = (int[])GameManager.ColorComboNow.Clone ();
		}else if (subband.SaveBeatData) {
			Checkbeat = gameObject.AddComponent<AudioSource> ();
			Checkbeat.outputAudioMixerGroup = mixer;
			Checkbeat.clip = audioPlaying.clip;
			Checkbeat.Play ();
			Checkbeat.time = delayTime;
			subband.audioSource = Checkbeat;
			beatData.audioMusic = Checkbeat;
		}
		audioPlaying.Play ();
		// The extra second lets the player reach the end before the win check, which compares
		// level time against this value.
		musicLength = audioPlaying.clip.length + 1f;  
		// The end marker sits where the player will be when the music ends, e.g. 121 s at speed 20
		// gives x = 2420.
		endPoint.position = new Vector3( musicLength * playercontrol.MoveSpeed, endPoint.position.y , endPoint.position.z);
	}
	IEnumerator tutorialComplete (){
		yield return new WaitForSeconds (3);
		GameManager.LoadNow = true;

	}
	void Update () {
		//Tutorial
		if (hadTutorial == 0) {
			Tutorial.SetInteger ("Step", stepTutorial);
			switch (stepTutorial) {
			case 0:
				tutorialText.text = "Swipe to move";
				break;
			case 1:
				break;
			case 2:
				// The tutorial spawns points itself until the player has caught 30, then moves to
				// the last step.
				if (player.getPoint < 30) {
					SpawnPoint ();
				} else {
					stepTutorial++;
				}
				tutorialText.text = "Catch the energy";
				break;
			case 3:
				// Saved before the reload so the next load skips the tutorial.
				hadTutorial = 1;
				PlayerPrefs.SetInt ("Tutorial", hadTutorial);
				stepTutorial++;
				tutorialText.text = "Very well!";
				StartCoroutine (tutorialComplete ());
				break;
			}
		}
		if (Input.GetKeyDown (KeyCode.B)) {
			Debug.Log (audioPlaying.time);
		}
		//Enemy alert
		if (!hadEnemy && classEnemy == 0) {
			// Raising delayTime*MoveSpeed predicts where the player will be when the beat lands; a
			// gap over 15 units with no point spawns an enemy in that lane. Not before 20 s of
			// music.
			if (player.transform.position.x + delayTime * playercontrol.MoveSpeed - pointBefore.x > 15f && pointBefore.x != 0 && audioPlaying.time > 20f) {
				SpawnEnemy (pointBefore.z);
			}
		}
		//Lose
		if (playercontrol.Health <= 0 && audioPlaying.pitch > 0.05f) {
			if (audioPlaying.pitch == 1f) {
				StartCoroutine (interstitialShow());

			}
			if (Checkbeat != null) {
				Checkbeat.Stop ();
			}
			endPoint.gameObject.SetActive (false);
			InGameMenu.SetActive (false);
			audioPlaying.pitch -= Time.deltaTime;	
			if (audioPlaying.pitch < 0.06) {
				audioPlaying.Stop ();
				if (Checkbeat != null) {
					Checkbeat.Stop ();
				}
			}
			//UI and Data
		} else if (Time.timeSinceLevelLoad >= musicLength && playercontrol.Health > 0 && musicLength != 0) {
			int star = 0;
			// The reward and stars are applied once, on the frame WinMenu opens; later frames only
			// animate the score.
			if (!WinMenu.activeSelf) {
				WinMenu.SetActive (true);
				InGameMenu.SetActive (false);
				// Only beating the newest open level gives 100 and unlocks the next one; a replay
				// gives 10.
				if (GameManager.MapLevel == GameManager.LevelComplete) {
					GameManager.Crystal += 100;
					GameManager.LevelComplete++;
					PlayerPrefs.SetInt ("LevelComplete", GameManager.LevelComplete);
					rewardText.text = "100";
				} else {
					rewardText.text = "10";
					GameManager.Crystal += 10;
				}
				// MaxScore is 0 when nothing spawned, and the float divide gives NaN or infinity
				// rather than throwing.
				float percentWin = ((float)Score / MaxScore)*100f;
				if (percentWin < 20) { 
					star = 0;
					praise = "Bad!";
					starImage [0].SetActive (false);
					starImage [1].SetActive (false);
					starImage [2].SetActive (false);
				} else if (percentWin >= 20 && percentWin < 50) { 
					star = 1;
					praise = "Good!";
					starImage [1].SetActive (false);
					starImage [2].SetActive (false);
					GameManager.Crystal += 10;
					rewardText.text += "+10 Bonus";
				} else if (percentWin >= 50 && percentWin < 80) { 
					praise = "Very Good!";
					star = 2;
					starImage [2].SetActive (false);
					GameManager.Crystal += 20;
					rewardText.text += "+20 Bonus";
				} else {
					praise = "Excellent!";
					star = 3;
					GameManager.Crystal += 30;
					rewardText.text += "+30 Bonus";
				}
				// Only a better star result overwrites the stored one.
				if (star > PlayerPrefs.GetInt ("Star" + GameManager.MapLevel, 0)) {
					PlayerPrefs.SetInt ("Star" + GameManager.MapLevel, star);
				}

				//UI Show
				scorePlus = (int)(Score*0.02f);
				PlayerPrefs.SetInt ("Crystal", GameManager.Crystal);
				if (scorePlus == 0) {
					scorePlus = 1;
				}
			}
			if (scoreShow < Score) {
				scoreShow += scorePlus;
			}else{
				scoreShow = Score;
				if(starGroup.playAutomatically == false){
					starGroup.playAutomatically = true;
					starGroup.Play ();
				}
			}
			wintext.text = praise+ "\nScore: " + scoreShow +"\nReward";
		 }
		musicPlayTime = audioPlaying.time;
		//Audio Bar UI
		if (musicLength != 0) {
			// Once the clip stops, time drops back to 0, so the bar is shown as full.
			if (audioPlaying.time != 0f) {
				if (RunningBarLoading.fillAmount != audioPlaying.time / musicLength) {
					RunningBarLoading.fillAmount = audioPlaying.time / musicLength;
				}
				percentText.text = (int)(audioPlaying.time / musicLength * 100) + "%";
			} else {
				RunningBarLoading.fillAmount = 1;
				percentText.text = "100%";
			}
		} else {
			percentText.text = "0%";
			RunningBarLoading.fillAmount = 0f;
		}
		//Score UI
		ScoreText.text = Score.ToString ();
		//Fps
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		float fps = 1.0f / deltaTime;
		fpsText.text = Mathf.Ceil (fps).ToString();
		//Spawn BigPoint
		for (int n = 0; n < BigPointTime.Length; n++) {
			if (BigPointTime [n] < 0f) {
				continue;
			}
			// Adding delayTime spawns the point early enough to sit in front of the player when
			// the beat plays.
			if (audioPlaying.time+delayTime >= BigPointTime [n]) {
				SpawnBigPoint ();
				BigPointTime [n] = -1f;
				break;
			}
		}
		//Auto reduce value
		laserCooldown -= Time.deltaTime;
		SpawnCooldown -= Time.deltaTime;
		enemyCooldown -= Time.deltaTime;
		crystalCooldown -= Time.deltaTime;
	}
	/// <summary>
	/// The lose menu shows after 1 s; the interstitial ad shows 2 s later unless a scene is
	/// loading.
	/// </summary>
	IEnumerator interstitialShow(){
		yield return new WaitForSeconds (1);
		LoseMenu.SetActive (true);
		yield return new WaitForSeconds(2);
		if(!GameManager.isLoading)
		{
			AdsManager.interstitialView.Show();
		}
	}
	//Hàm gọi vị trí điểm còn trống và kích hoạt nó
	public void SpawnPoint(){
		// The 0.1 s cooldown stops a burst of beats from stacking points. Outside the tutorial,
		// nothing spawns before delayTime into the music.
		if (SpawnCooldown > 0 || (audioPlaying.time < delayTime && hadTutorial != 0)) {
			return;
		}
		for (int i = 0; i < freePointCount; i++) {
			if (!freePoints.GetChild (i).gameObject.activeSelf) {
				float zSpawn = pointBefore.z;
				// Lane choice by gap since the last point: over 98 units picks a random lane of
				// -1, 0 or +1 times zWidth; over 15 moves one lane toward the other side, e.g.
				// +zWidth goes to 0, and 0 goes randomly to ±zWidth. A shorter gap keeps the same
				// lane.
				if (player.transform.position.x + delayTime * playercontrol.MoveSpeed - pointBefore.x > 98f) {
					zSpawn = zWidth * Random.Range (-1, 2);
				} else if (player.transform.position.x + delayTime * playercontrol.MoveSpeed - pointBefore.x > 15f) {
					if (zSpawn != 0) {
						zSpawn += zWidth * -(zSpawn / Mathf.Abs (zSpawn));
					} else if(Random.Range(0,2) == 0) {
						zSpawn += zWidth;
					}else {
						zSpawn -= zWidth;
					}
					zSpawn = Mathf.Clamp(zSpawn,-zWidth,zWidth);
				}
				freePoints.GetChild (i).position = new Vector3 (player.transform.position.x + delayTime*playercontrol.MoveSpeed, 5f, zSpawn);
				pointBefore = freePoints.GetChild (i).position;
				hadEnemy = false;
				// Outside the tutorial and after 10 s of music, a laser or its fallbacks come with
				// each point.
				if (hadTutorial == 1 && audioPlaying.time > 10) {
					SpawnLaser (zSpawn);
				}
				freePoints.GetChild (i).gameObject.SetActive (true);
				SpawnCooldown = 0.1f;
				MaxScore++;
				// pointOfEnemy is only counted up; nothing reads it.
				pointOfEnemy++;
				if (subband.SaveBeatData) {
					beatData.SaveData ();
				}
				break;
			}
		}
	}
	//Hàm gọi vị trí điểm còn trống và kích hoạt nó điểm bank
	public void SpawnBigPoint(){
		for (int i = 0; i < freeBigPointCount; i++) {
			if (!freeBigPoints.GetChild (i).gameObject.activeSelf) {
				BigPointController BPC = freeBigPoints.GetChild (i).GetComponent<BigPointController> ();
				// One combo colour is used per big point, so ColorCombo needs at least as many
				// entries as BigPointTime.
				BPC.ColorCombo = ColorCombo [countCombo];
				countCombo++;
				float zSpawn = pointBefore.z;
				if (player.transform.position.x + delayTime * playercontrol.MoveSpeed - pointBefore.x > 98f) {
					zSpawn = zWidth * Random.Range (-1, 2);
				} else if (player.transform.position.x + delayTime * playercontrol.MoveSpeed - pointBefore.x > 15f) {
					if (zSpawn != 0) {
						zSpawn += zWidth * -(zSpawn / Mathf.Abs (zSpawn));
					} else if(Random.Range(0,2) == 0) {
						zSpawn += zWidth;
					}else {
						zSpawn -= zWidth;
					}
					zSpawn = Mathf.Clamp(zSpawn,-zWidth,zWidth);
				}
				freeBigPoints.GetChild (i).position = new Vector3 (player.transform.position.x + delayTime * playercontrol.MoveSpeed, 5f, zSpawn);
				pointBefore = freeBigPoints.GetChild (i).position;
				freeBigPoints.GetChild (i).gameObject.SetActive (true);
				hadEnemy = false;
				SpawnCooldown = 0.1f;
				SpawnBoss ();
				// A big point is worth 5 toward MaxScore and a normal point 1.
				MaxScore+=5;
				break;
			}
		}
	}
	public void SpawnBoss(){
		if (!freeBoss.gameObject.activeSelf) {
			freeBoss.gameObject.SetActive (true);
			// The boss appears one second's run behind the player on the centre line, facing the
			// player.
			freeBoss.position = new Vector3 (player.transform.position.x - playercontrol.MoveSpeed , player.transform.position.y,0);
			freeBoss.LookAt(new Vector3 (player.transform.position.x, freeBoss.position.y, freeBoss.position.z));
		}
	}
	//Hàm gọi 1 quái vật rảnh vào kích  hoạt với loại zSpawm
	public void SpawnEnemy(float zSpawn){
		if (enemyCooldown > 0) {
			return;
		}
		for (int i = 0; i < freeEnemyCount; i++) {
			if (!freeEnemy.GetChild (i).gameObject.activeSelf) {
				// Class 1 enemies go to the other outer lane, or a random outer lane from centre.
				// Class 0 stays in the given lane and sets hadEnemy, so no alert enemy spawns
				// again until the next point.
				if (classEnemy == 1) {
					if (zSpawn == 0) {
						if (Random.Range (0, 2) == 0) {
							zSpawn += playercontrol.zWidth;
						} else {
							zSpawn -= playercontrol.zWidth;
						}
					} else {
						zSpawn = -(zSpawn / Mathf.Abs (zSpawn)) * playercontrol.zWidth;
					}
				}else {
					hadEnemy = true;
				}
				freeEnemy.GetChild (i).gameObject.SetActive (true);
				freeEnemy.GetChild (i).position = new Vector3 (player.transform.position.x +delayTime*playercontrol.MoveSpeed + 20f*delayTime, 6f, zSpawn);
				freeEnemy.GetChild (i).LookAt(new Vector3 (player.transform.position.x, freeEnemy.GetChild (i).position.y, freeEnemy.GetChild (i).position.z));
				// The cooldown shrinks by 0.1 s per map level and by up to 1 s as the song goes
				// on, e.g. level 10 at half the song gives 6 - 1 + 0.5 = 5.5 s. The next class is
				// picked here.
				enemyCooldown = 6f - GameManager.MapLevel*0.1f +(1f- audioPlaying.time/musicLength);
				classEnemy = Random.Range (0, 2);
				break;
			}
		}
	}
	//hàm gọi laser
	public void SpawnLaser(float zSpawn){
		// The laser needs a side lane, since its sign sets the placement; from centre or on
		// cooldown a crystal is tried instead.
		if (zSpawn == 0 || laserCooldown > 0) {
			SpawnCrystal (zSpawn);
			return;
		}
		for (int i = 0; i < freeLaserCount; i++) {
			if (!freeLaser.GetChild (i).gameObject.activeSelf) {
				freeLaser.GetChild (i).gameObject.SetActive (true);
				// Placed at half the track width on the side opposite the point.
				zSpawn = -(zSpawn / Mathf.Abs (zSpawn)) * (playercontrol.zWidth/2);
				freeLaser.GetChild (i).position = new Vector3 (player.transform.position.x +delayTime*playercontrol.MoveSpeed, 0, zSpawn);
				laserCooldown = 4f - GameManager.MapLevel*0.1f +(1f- audioPlaying.time/musicLength);
				break;
			}
		}
	}
	//hàm gọi tàng hình
	public void SpawnCrystal(float zSpawn){
		// While crystals cool down, a class 1 enemy is tried instead.
		if (crystalCooldown > 0) {
				if(classEnemy == 1){
					SpawnEnemy (zSpawn);
				}
				return;
			}
		for (int i = 0; i < freeCystalCount; i++) {
			if (!freeCrystal.GetChild (i).gameObject.activeSelf) {
				freeCrystal.GetChild (i).gameObject.SetActive (true);
				if (zSpawn == 0) {
					if (Random.Range (0, 2) == 0) {
						zSpawn += playercontrol.zWidth;
					} else {
						zSpawn -= playercontrol.zWidth;
					}
				} else {
					zSpawn = -(zSpawn / Mathf.Abs (zSpawn)) * playercontrol.zWidth;
				}
				freeCrystal.GetChild (i).position = new Vector3 (player.transform.position.x +delayTime*playercontrol.MoveSpeed, freeCrystal.GetChild (i).position.y, zSpawn);
				// The base is 2 s, reduced the same way as the enemy and laser cooldowns.
				crystalCooldown = 2f - GameManager.MapLevel*0.1f+(1f- audioPlaying.time/musicLength);
				break;
			}
		}
	}
	//Button Event
	public void Restart(){
		GameManager.LoadNow = true;
	}
	public void GoHome(){
		GameManager.LoadNow = true;
		GameManager.LoadSceneNumber = 0;
	}
	/// <summary>
	/// Does not pause the audio; PauseMusic handles that.
	/// </summary>
	public void timeScale(float scaleTime){
		Time.timeScale = scaleTime;
	}
	public void PauseMusic(bool Paused ){
		if (Paused) {
			audioPlaying.Pause ();
			if (Checkbeat != null) {
				Checkbeat.Pause ();
			}
		} else {
			audioPlaying.UnPause ();
			if (Checkbeat != null) {
				Checkbeat.UnPause ();
			}
		}
	}
}
