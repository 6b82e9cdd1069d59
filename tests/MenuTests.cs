/*
 * Drives the menu scene through Play's helpers. Each test seeds PlayerPrefs, opens the menu with
 * Menu(), and sends clicks and keys as text commands to Host.Run. Time moves on with Host.Wait or
 * Engine.Frame, and labels are read by object name with Text. Prefs are set before Menu() so that
 * the opened menu starts from them. Results are checked both in GameManager's statics and in the
 * saved prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Star0 at 2 fills two star labels and leaves the third null. LevelComplete at 1 opens rows 0
    /// and 1 and locks row 2. Link2 is clicked before Link0, so a row cannot pass by reusing the
    /// last URL set.
    /// </summary>
    [Fact]
    public void Level_list_shows_each_song_the_locks_the_stars_and_its_own_link()
    {
        PlayerPrefs.SetInt("Star0", 2);
        PlayerPrefs.SetInt("LevelComplete", 1);
        var rows = Menu().ListMap;
        Assert.Equal(("Pulse", "Ada Lane"), (Text("Level0 Name"), Text("Level0 Author")));
        Assert.Equal(("Rush", "Cy Moor"), (Text("Level2 Name"), Text("Level2 Author")));
        Assert.True(rows.GetChild(1).GetComponent<Button>().interactable);
        Assert.Null(Text("Level1 Lock"));
        Assert.False(rows.GetChild(2).GetComponent<Button>().interactable);
        Assert.Equal("locked", Text("Level2 Lock"));
        Assert.Equal((1, 1), (GameManager.LevelComplete, PlayerPrefs.GetInt("LevelComplete")));
        Assert.Equal(("*", "*", null), (Text("Level0 Star1"), Text("Level0 Star2"), Text("Level0 Star3")));
        Assert.Null(Text("Level1 Star1"));
        Host.Run("click Link2");
        Assert.Equal(Scenes.Songs[2].YoutubeURL, Application.openedURL);
        Host.Run("click Link0");
        Assert.Equal(Scenes.Songs[0].YoutubeURL, Application.openedURL);
    }

    /// <summary>
    /// Owned Comet is equipped on the first step right. The camera reaches z 50 within a second.
    /// Unowned Nova shows its price and leaves SkinUsing at 1.
    /// </summary>
    [Fact]
    public void Browsing_shows_each_skin_and_equips_an_owned_one()
    {
        PlayerPrefs.SetInt("Comet", 1);
        var menu = Menu();
        Host.Run("key d");
        Assert.Equal("Comet", Text("SkinName"));
        Assert.Equal((Color)menu.Skins[1].textColor, menu.SkinNameText.GetComponent<Outline>().effectColor);
        Assert.False(menu.ButtonUnlock.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("SkinUsing"));
        Host.Wait(1);
        Assert.Equal(50, menu.mainCamera.localPosition.z, 0.5);
        Host.Run("key d");
        Assert.Equal("Nova", Text("SkinName"));
        Assert.Equal("600", Text("Price"));
        Assert.Equal(1, PlayerPrefs.GetInt("SkinUsing"));
    }

    /// <summary>
    /// With three skins, key a at index 0 and key d at index 2 leave InSkin where it was. Reopening
    /// on skin 2 puts the camera at z 100 at once, with no wait.
    /// </summary>
    [Fact]
    public void Back_and_Next_hide_at_the_ends_and_the_keys_stop_there()
    {
        var menu = Menu();
        Assert.False(menu.ButtonBack.activeSelf);
        Assert.True(menu.ButtonNext.activeSelf);
        Host.Run("key a");
        Assert.Equal(0, menu.InSkin);
        Host.Run("click Next");
        Host.Run("click Next");
        Assert.True(menu.ButtonBack.activeSelf);
        Assert.False(menu.ButtonNext.activeSelf);
        Host.Run("key d");
        Assert.Equal(2, menu.InSkin);

        PlayerPrefs.SetInt("SkinUsing", 2);
        menu = Menu();
        Assert.Equal(("Nova", true, false), (Text("SkinName"), menu.ButtonBack.activeSelf, menu.ButtonNext.activeSelf));
        Assert.Equal(100, menu.mainCamera.localPosition.z);
    }

    /// <summary>
    /// 500 less Comet's price leaves 200, so Comet costs 300 here.
    /// </summary>
    [Fact]
    public void Unlocking_with_enough_crystals_takes_the_price_and_equips_the_skin()
    {
        PlayerPrefs.SetInt("Crystal", 500);
        var menu = Menu();
        Host.Run("key d");
        Host.Run("click Unlock");
        Assert.Equal("Unlock Comet", Text("PopupName"));
        Host.Run("click Confirm");
        Assert.Equal((200, 200), (GameManager.Crystal, PlayerPrefs.GetInt("Crystal")));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Comet"), PlayerPrefs.GetInt("SkinUsing")));
        Assert.False(menu.ButtonUnlock.activeSelf);
    }

    /// <summary>
    /// Confirm without the price leaves Comet unowned and hides the reward button. The next Unlock
    /// shows the plain shortage text and no Confirm button.
    /// </summary>
    [Fact]
    public void Without_enough_crystals_Confirm_shows_a_loaded_video_or_hides()
    {
        var menu = Menu();
        Host.Run("key d");
        Host.Run("click Unlock");
        Assert.Equal("Not enough crystals", Text("PopupName"));
        Assert.Equal("Get free CRYSTALS by watching a short video.", Text("PopupText"));
        Host.Run("click Confirm");
        Assert.Equal((10, 0), (GameManager.Crystal, PlayerPrefs.GetInt("Comet")));
        Assert.False(menu.ButtonReward.activeSelf);

        Host.Run("click Unlock");
        Assert.Equal("You don't have enough CRYSTALS.", Text("PopupText"));
        Assert.False(menu.Popup.ConfirmButton.gameObject.activeSelf);
    }

    /// <summary>
    /// The frame after the key lets the Crystals label update before it is read.
    /// </summary>
    [Fact]
    public void Key_W_adds_100_crystals_saves_and_shows_them()
    {
        Menu();
        Host.Run("key w");
        Engine.Frame();
        Assert.Equal(("100", 100), (Text("Crystals"), PlayerPrefs.GetInt("Crystal")));
    }

    /// <summary>
    /// Level(1) must play song 1's clip and carry that song's Bass and colorCombo into the gameplay
    /// manager.
    /// </summary>
    [Fact]
    public void A_level_row_loads_the_gameplay_with_its_song()
    {
        var gp = Level(1);
        Assert.Equal((1, 1), (GameManager.LoadSceneNumber, GameManager.MapLevel));
        Assert.Same(Scenes.Songs[1].MusicFile, gp.audioPlaying.clip);
        Assert.True(gp.audioPlaying.isPlaying);
        Assert.Equal(Scenes.Songs[1].Bass, gp.BigPointTime);
        Assert.Equal(Scenes.Songs[1].colorCombo, gp.ColorCombo);
        Assert.False(GameManager.isLoading);
    }

    /// <summary>
    /// The video is shown again after a level and Home bring the menu back. The total must go from
    /// 30 to 40 and no further.
    /// </summary>
    [Fact]
    public void Ads_are_requested_and_rewards_are_paid_once_even_after_a_return_to_the_menu()
    {
        Menu();
        Assert.True(AdsManager.bannerView.loaded && AdsManager.interstitialView.loaded && AdsManager.rewardVideo.IsLoaded());
        AdsManager.rewardVideo.Show();
        AdsManager.rewardVideo.LeaveApplication();
        Assert.Equal((30, 30), (GameManager.Crystal, PlayerPrefs.GetInt("Crystal")));

        Level(0);
        Host.Run("click Pause");
        Host.Run("click Home");
        AdsManager.rewardVideo.Show();
        Assert.Equal((40, 40), (GameManager.Crystal, PlayerPrefs.GetInt("Crystal")));
    }
}
