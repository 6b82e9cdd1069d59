/*
 * Drives the menu: a skin picker where the camera glides to z = InSkin*50, and a map list filled
 * from the music list and locked past the last completed level. PlayerPrefs holds the state: one
 * key per skin name as an owned flag, plus SkinUsing, Crystal, LevelComplete and Star plus level.
 * Awake loads the Unlock flags from those keys before PressNextButton or PressUnlock read them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

	//Chọn skin
	[HideInInspector]
	public int SkinUsing;
	[HideInInspector]
	public int InSkin;

	public Transform mainCamera;
	public Transform ListMap;
	public GameManager manager;
	public Transform PlayerInMenu;
	public SkinInfor[] Skins;

	[Header("UI")]
	public GameObject ButtonUnlock;
	public GameObject ButtonNext;
	public GameObject ButtonBack;
	public GameObject ButtonReward;
	public Text CrystalText;
	public Text PriceText;
	public Animation NotEnough;
	public PopupManager Popup;
	public Text SkinNameText;

	/// <summary>
	/// Skin 0 is saved as owned before the unlock loop reads the flags, so the first skin always
	/// comes out unlocked.
	/// </summary>
	void Awake () {
		//Mở khóa skin mặc định
		PlayerPrefs.SetInt(Skins[0].Name,1);
		//Lựa chọn skin
		SkinUsing = PlayerPrefs.GetInt ("SkinUsing",0);
		// InSkin is the skin on show and SkinUsing the one equipped. They start equal and differ
		// once the player browses to a locked skin.
		InSkin = SkinUsing;
		SkinNameText.text = Skins [InSkin].Name;
		ButtonUnlock.SetActive (false);
		//Lựa chọn hiển thị nút next hay previous
		if (InSkin == 0) {
			ButtonBack.SetActive (false);
		} else {
			ButtonBack.SetActive (true);
		}
		// With a single skin both arrows stay hidden, since InSkin is then both 0 and the last
		// index.
		if (InSkin == Skins.Length-1) {
			ButtonNext.SetActive (false);
		} else {
			ButtonNext.SetActive (true);
		}
		//Mở khóa những skin đã mua từ trước
		foreach (SkinInfor skin in Skins) {
			if (PlayerPrefs.GetInt (skin.Name, 0) == 0) {
				skin.Unlock = false;
			} else {
				skin.Unlock = true;
			}
		}
		//Cho camera di chuyển đến skin đã chọn ngay từ đầu
		mainCamera.localPosition = new Vector3(10,13,InSkin * 50);
		//Hiển thị map đã chơi, đã chơi đến đâu.
		GameManager.LevelComplete = PlayerPrefs.GetInt ("LevelComplete", 0);
		int ListMapChild = ListMap.childCount;
		int MusicCount = manager.MusicList.Length;
		// Child i of ListMap is the map for level i. Children 0 and 1 swap on lock, 2 holds the
		// star slots, 3 and 4 get the song name and author, and 5 is the link button.
		for (int i = 0; i < ListMapChild; i++) {
			for (int j = 0; j < MusicCount; j++) {
				if (manager.MusicList [j].Level == i) {
					ListMap.GetChild (i).GetChild (3).GetComponent<Text> ().text = manager.MusicList [j].Name;
					ListMap.GetChild (i).GetChild (4).GetComponent<Text> ().text = manager.MusicList [j].tacgia;
					// j is declared anew for each row, and break keeps it on this row's song.
					ListMap.GetChild (i).GetChild (5).GetComponent<Button> ().onClick.AddListener (delegate() {
						GotoURL (manager.MusicList [j].YoutubeURL);
					});
					break;
				}
			}
			// Levels up to LevelComplete are open. With LevelComplete 2, maps 0 to 2 are playable
			// and map 3 onward is locked.
			if (i > GameManager.LevelComplete) {
				ListMap.GetChild (i).GetComponent<Button> ().interactable = false;
				ListMap.GetChild (i).GetChild (0).gameObject.SetActive (false);
				ListMap.GetChild (i).GetChild (1).gameObject.SetActive (true);
			} else {
				int star = PlayerPrefs.GetInt ("Star" + i, 0);
				// n indexes the star slots under child 2, so each map needs at least as many slots
				// as the saved star count.
				for (int n = 0; n < star; n++) {
					ListMap.GetChild (i).GetChild (2).GetChild (n).GetChild (0).gameObject.SetActive (true);
				}
			}
		}
	}
	
	void Update () {
		PlayerInMenu.transform.position += Vector3.forward*Time.deltaTime*30f;
		CrystalText.text = GameManager.Crystal.ToString();
		//Cho camera di chuyển dựa vào skin đang chọn
		mainCamera.localPosition = Vector3.Slerp(mainCamera.localPosition,new Vector3(10,13,InSkin * 50),Time.deltaTime * 10);
		// These range checks keep InSkin inside Skins. PressNextButton does no bounds check of its
		// own.
		if (Input.GetKeyDown (KeyCode.A) && InSkin > 0) {
			PressNextButton (-1);
		}
		if (Input.GetKeyDown (KeyCode.D) && InSkin < Skins.Length - 1) {
			PressNextButton (1);
		}
		if (Input.GetKeyDown (KeyCode.W)) {
			GameManager.Crystal += 100;
			PlayerPrefs.SetInt ("Crystal", GameManager.Crystal);
		}
		//Hiển thị nút rewarded crirtal nếu có thể
		if (AdsManager.rewardVideo.IsLoaded ()) {
			ButtonReward.SetActive (true);
		} else {
			ButtonReward.SetActive (false);
		}
	}
	//Button
	public void GotoLevel(int Level){
		// Only sets GameManager fields: LoadNow, scene 1 and the chosen MapLevel.
		GameManager.LoadNow = true;
		GameManager.LoadSceneNumber = 1;
		GameManager.MapLevel = Level;
	}
	public void GotoURL (string URL){
		Application.OpenURL (URL);
	}
	/// <summary>
	/// Next is -1 or +1. Browsing to an owned skin equips and saves it at once, while a locked skin
	/// only shows its price.
	/// </summary>
	public void PressNextButton(int Next){
		InSkin += Next;
		SkinNameText.text = Skins [InSkin].Name;
		SkinNameText.GetComponent<Outline> ().effectColor = Skins [InSkin].textColor;
		//Cho Button Unlock xuất hiện hay không dựa vào skin nào  đang chọn
		if (Skins [InSkin].Unlock) {
			ButtonUnlock.SetActive (false);
			SkinUsing = InSkin;
			PlayerPrefs.SetInt ("SkinUsing", SkinUsing);
		} else {
			ButtonUnlock.SetActive (true);
			PriceText.text = Skins [InSkin].Price.ToString ();
		}
		//Lựa chọn hiển thị nút next hay previous
		if (InSkin == 0) {
			ButtonBack.SetActive (false);
		} else {
			ButtonBack.SetActive (true);
		}
		if (InSkin == Skins.Length-1) {
			ButtonNext.SetActive (false);
		} else {
			ButtonNext.SetActive (true);
		}
	}
	/// <summary>
	/// Old confirm listeners are cleared first, so repeated presses don't stack Unlock or
	/// ShowRewardVideo. With too few crystals and no loaded video, the confirm button is hidden.
	/// </summary>
	public void PressUnlock (){
		Popup.ConfirmButton.gameObject.SetActive (true);
		Popup.gameObject.SetActive (true);
		Popup.ConfirmButton.onClick.RemoveAllListeners ();
		// A price of 500 with exactly 500 crystals passes. With 499 crystals, the not-enough
		// branch runs.
		if (GameManager.Crystal >= Skins [InSkin].Price) {
			Popup.PopupName.text = "Unlock " + Skins [InSkin].Name;
			Popup.PopupParameter.text = "Are you sure you want to unlock this spaceship?";
			Popup.ConfirmButton.onClick.AddListener (Unlock);
		} else {
			Popup.PopupName.text = "Not enough crystals";
			if (AdsManager.rewardVideo.IsLoaded ()) {
				Popup.PopupParameter.text = "Get free CRYSTALS by watching a short video.";
				Popup.ConfirmButton.onClick.AddListener (ShowRewardVideo);
			} else {
				Popup.PopupParameter.text = "You don't have enough CRYSTALS.";
				Popup.ConfirmButton.gameObject.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Reads InSkin at click time, so it buys the skin on show when confirm is pressed, then saves
	/// the balance, the owned flag and the equipped index.
	/// </summary>
	public void Unlock (){
		GameManager.Crystal -= Skins [InSkin].Price;
		PlayerPrefs.SetInt ("Crystal", GameManager.Crystal);
		PlayerPrefs.SetInt (Skins [InSkin].Name, 1);
		Skins [InSkin].Unlock = true;
		SkinUsing = InSkin;
		PlayerPrefs.SetInt ("SkinUsing", SkinUsing);
		ButtonUnlock.SetActive (false);
	}
	public void ShowRewardVideo (){
		AdsManager.rewardVideo.Show();
	}
}
/// <summary>
/// Name doubles as the PlayerPrefs ownership key, so names must be unique. Awake overwrites Unlock
/// from the saved prefs.
/// </summary>
[Serializable]
public class SkinInfor{
	public string Name;
	public int Price;
	public bool Unlock;
	public Color32 textColor;
}
