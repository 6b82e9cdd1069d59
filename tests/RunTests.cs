/*
 * Plays levels through Play's helpers and checks the run: spawns on the music, the ship's lanes
 * and hits, big points and the boss, winning, losing, the tutorial, pausing, beat recording and
 * spawn fallbacks. Each test loads a level with Level(n) and advances with Host.Wait or
 * Engine.Frame. Swipes and clicks go through Host.Run. Pooled objects are placed after taking them
 * with Spare, or read with Active. Health is set to 100 where a test must outlast stray hits.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    /// <summary>
    /// Every point sits on a lane (z -4, 0 or 4), and some are still ahead of the ship. The bar's
    /// fill is play time over musicLength, shown truncated as a percent, so 0.437 reads "43%". No
    /// enemy shows at 12 s, but one does 10 s later.
    /// </summary>
    [Fact]
    public void A_run_spawns_points_on_the_beats_then_lasers_or_crystals_then_enemies()
    {
        var gp = Level(0);
        gp.playercontrol.Health = 100;
        Host.Wait(12);
        float x = gp.player.transform.position.x;
        Assert.InRange(GameplayManager.MaxScore, 22, 30);
        Assert.All(Active(gp.freePoints), p => Assert.Contains(p.position.z, new[] { -4f, 0f, 4f }));
        Assert.Contains(Active(gp.freePoints), p => p.position.x > x);
        Assert.NotEmpty(Active(gp.freeLaser).Concat(Active(gp.freeCrystal)));
        Assert.Equal(gp.audioPlaying.time / gp.musicLength, gp.RunningBarLoading.fillAmount, 0.001);
        Assert.Equal((int)(gp.RunningBarLoading.fillAmount * 100) + "%", Text("Percent"));
        Assert.Equal(GameplayManager.Score.ToString(), Text("Score"));
        Assert.Equal("61", Text("FPS"));
        Assert.Empty(Active(gp.freeEnemy));
        Host.Wait(10);
        Assert.NotEmpty(Active(gp.freeEnemy));
    }

    /// <summary>
    /// SkinUsing 2 leaves only the third skin child active. The ship gains 10 in x in half a
    /// second.
    /// </summary>
    [Fact]
    public void The_ship_flies_swipes_between_three_lanes_catches_energy_and_takes_hits()
    {
        PlayerPrefs.SetInt("SkinUsing", 2);
        var gp = Level(0);
        var ship = gp.playercontrol;
        Assert.Equal(new[] { false, false, true }, ship.Skins.Cast<Transform>().Select(s => s.gameObject.activeSelf));
        float x = ship.transform.position.x;
        Host.Wait(0.5f);
        Assert.Equal(x + 10, ship.transform.position.x, 0.01);
        // Select is lazy, so the swipes run when ToArray enumerates, each reading z right after
        // its swipe. Right takes 4 off z and left adds 4, clamped to ±4, giving -4, -4, 0, 4, 4.
        var lanes = new[] { "right", "right", "left", "left", "left" }.Select(side =>
        {
            Host.Run("swipe " + side);
            return ship.transform.position.z;
        });
        Assert.Equal(new[] { -4f, -4f, 0f, 4f, 4f }, lanes.ToArray());

        // A point placed on the ship is caught on the next frame: score 1, point inactive, energy
        // effect on.
        var point = Spare(gp.freePoints);
        point.transform.position = ship.transform.position;
        point.SetActive(true);
        Engine.Frame();
        Assert.Equal((1, 1), (GameplayManager.Score, ship.getPoint));
        Assert.False(point.activeSelf);
        Assert.True(ship.EnergyEffect.activeSelf);

        // One enemy on the ship, with Health left at its start value, brings it to 0.
        var enemy = Spare(gp.freeEnemy);
        enemy.transform.position = ship.transform.position;
        enemy.SetActive(true);
        Engine.Frame();
        Assert.Equal(0, ship.Health);
    }

    /// <summary>
    /// At 4.6 s exactly one big point, with ColorCombo 1, is out, and the boss is behind the ship.
    /// Catching it adds 5 and sets colour 1 on the plane, beat cube and lines. Boss and enemy are
    /// gone a frame later.
    /// </summary>
    [Fact]
    public void A_big_point_on_the_bass_brings_the_boss_and_when_caught_recolours_and_kills()
    {
        var gp = Level(0);
        gp.playercontrol.Health = 100;
        Host.Wait(4.6f);
        var big = Active(gp.freeBigPoints).Single().GetComponent<BigPointController>();
        Assert.Equal(1, big.ColorCombo);
        Assert.True(gp.freeBoss.gameObject.activeSelf);
        Assert.True(gp.freeBoss.position.x < gp.player.transform.position.x);
        var enemy = Spare(gp.freeEnemy);
        enemy.SetActive(true);
        int score = GameplayManager.Score;
        big.transform.position = gp.player.transform.position;
        Engine.Frame();
        Assert.Equal(score + 5, GameplayManager.Score);
        Assert.Equal(big.PlaneColor.LibraryColorWay[1], big.PlaneColor.InputColorWay);
        Assert.Equal((Color)big.beatCube.colorLibrary[1], big.beatCube.transform.GetChild(0).GetComponent<BeatScale>().ChildMar.GetColor("_Color"));
        Assert.Equal(big.LineColor.LibraryColor[1], big.LineColor.InputColor);
        Assert.True(big.LineColor.BassAnim.isPlaying);
        Assert.Single(Active(big.FreeWallBreak));
        Engine.Frame();
        Assert.False(gp.freeBoss.gameObject.activeSelf);
        Assert.False(enemy.activeSelf);
        Assert.Equal((Color)big.LineColor.LibraryColor[1], big.LineColor.topLine.material.color);
    }

    /// <summary>
    /// A big point 20 behind keeps that gap for a frame (within 0.5), and with SpeedUp it is caught
    /// within 0.1 s.
    /// </summary>
    [Fact]
    public void With_SpeedUp_a_passed_big_point_is_pulled_to_the_ship()
    {
        var gp = Level(0);
        var big = Spare(gp.freeBigPoints);
        big.transform.position = gp.player.transform.position + new Vector3(-20, 0, 4);
        big.SetActive(true);
        Engine.Frame();
        Assert.Equal(-20, big.transform.position.x - gp.player.transform.position.x, 0.5);
        gp.playercontrol.SpeedUp = true;
        Host.Wait(0.1f);
        Assert.False(big.activeSelf);
    }

    /// <summary>
    /// LevelComplete becomes 3, the level index plus one. Crystals are 100 plus 10 per saved star,
    /// so 2 stars give 120. The star animation and the score line come a second after the win menu.
    /// </summary>
    [Fact]
    public void Winning_the_newest_level_pays_100_unlocks_the_next_and_saves_the_stars()
    {
        var gp = Level(2);
        gp.playercontrol.Health = 100;
        Host.Wait(27.1f);
        Assert.True(gp.WinMenu.activeSelf);
        Assert.False(gp.InGameMenu.activeSelf);
        Assert.StartsWith("100", Text("RewardText"));
        Assert.Equal((3, 3), (GameManager.LevelComplete, PlayerPrefs.GetInt("LevelComplete")));
        int stars = PlayerPrefs.GetInt("Star2");
        Assert.Equal(new[] { 100, 110, 120, 130 }[stars], GameManager.Crystal);
        Assert.Equal(GameManager.Crystal, PlayerPrefs.GetInt("Crystal"));
        Assert.False(gp.starGroup.isPlaying);
        Host.Wait(1);
        Assert.EndsWith("Score: " + GameplayManager.Score + "\nReward", gp.wintext.text);
        Assert.True(gp.starGroup.isPlaying);
    }

    [Fact]
    public void Stars_praise_and_bonus_follow_the_share_caught_and_only_a_better_result_is_kept()
    {
        // Each band is (caught of 10, praise, stars, reward): 1 gives Bad and 0 stars, 2 Good and
        // 1, 5 Very Good and 2, 8 Excellent and 3. The last run, 4 caught, earns 1 star after a 3,
        // so Star0 must keep 3.
        var bands = new[] { (1, "Bad!", 0, "10"), (2, "Good!", 1, "10+10 Bonus"), (5, "Very Good!", 2, "10+20 Bonus"), (8, "Excellent!", 3, "10+30 Bonus"), (4, "Good!", 1, "10+10 Bonus") };
        foreach (var (caught, praise, stars, reward) in bands)
        {
            var gp = Level(0);
            int crystals = GameManager.Crystal;
            (GameplayManager.Score, GameplayManager.MaxScore, gp.musicLength) = (caught, 10, 0.01f);
            Engine.Frame();
            Assert.StartsWith(praise + "\n", gp.wintext.text);
            Assert.Equal(reward, gp.rewardText.text);
            Assert.Equal(stars, gp.starImage.Count(s => s.activeSelf));
            Assert.Equal(crystals + 10 + 10 * stars, GameManager.Crystal);
        }
        Assert.Equal(3, PlayerPrefs.GetInt("Star0"));
    }

    /// <summary>
    /// Health 0 drops the pitch at once. The lose menu appears between 0.9 and 1.1 s with the music
    /// stopped, and the interstitial comes between 1.1 and 3.1 s.
    /// </summary>
    [Fact]
    public void Losing_slows_the_music_hides_the_track_shows_the_lose_menu_then_the_ad()
    {
        var gp = Level(0);
        gp.playercontrol.Health = 0;
        Engine.Frame();
        Assert.True(gp.audioPlaying.pitch < 1);
        Assert.False(gp.endPoint.gameObject.activeSelf || gp.InGameMenu.activeSelf);
        Host.Wait(0.9f);
        Assert.False(gp.LoseMenu.activeSelf);
        Host.Wait(0.2f);
        Assert.True(gp.LoseMenu.activeSelf);
        Assert.False(gp.audioPlaying.isPlaying);
        Assert.False(AdsManager.interstitialView.shown);
        Host.Wait(2);
        Assert.True(AdsManager.interstitialView.shown);
    }

    /// <summary>
    /// isLoading is raised at 2 s, before the ad time seen above, and stays up past 3.1 s.
    /// </summary>
    [Fact]
    public void No_interstitial_while_a_scene_is_loading()
    {
        var gp = Level(0);
        gp.playercontrol.Health = 0;
        Host.Wait(2);
        GameManager.isLoading = true;
        Host.Wait(1.1f);
        Assert.False(AdsManager.interstitialView.shown);
    }

    /// <summary>
    /// With the Tutorial pref unset, the first run opens the tutorial. Swipe left alone does not
    /// advance it; right then does, to Step 2. One swipe toward the point's lane, left for a
    /// positive z, catches it.
    /// </summary>
    [Fact]
    public void The_first_run_teaches_swiping_and_catching_then_saves_and_plays_the_song()
    {
        Menu();
        Host.Run("click Level0");
        var gp = Find<GameplayManager>();
        Assert.Equal("Swipe to move", Text("TutorialText"));
        Host.Run("swipe left");
        Assert.Equal("Swipe to move", Text("TutorialText"));
        Host.Run("swipe right");
        Engine.Frame();
        Assert.Equal("Catch the energy", Text("TutorialText"));
        Assert.Equal(2, gp.Tutorial.GetInteger("Step"));
        Host.Wait(0.2f);
        float lane = Active(gp.freePoints)[0].position.z;
        Host.Run(lane > 0 ? "swipe left" : "swipe right");
        // 5 s later the tutorial praises and saves Tutorial 1, and 3 s more loads a fresh manager
        // playing song 0.
        Host.Wait(5);
        Assert.Equal("Very well!", Text("TutorialText"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Host.Wait(3);
        Assert.NotSame(gp, Find<GameplayManager>());
        Assert.Same(Scenes.Songs[0].MusicFile, Find<GameplayManager>().audioPlaying.clip);
        Assert.True(Find<GameplayManager>().audioPlaying.isPlaying);
    }

    /// <summary>
    /// While paused, timeScale 0 freezes play time and the level clock for the waited second.
    /// Resume plays one second, within 0.05 s. Restart gives a new manager with timeScale 1 and
    /// music near its start.
    /// </summary>
    [Fact]
    public void Pause_stops_time_and_music_Resume_goes_on_Restart_reloads_and_Home_returns()
    {
        var gp = Level(0);
        Host.Wait(2);
        Host.Run("click Pause");
        float played = gp.audioPlaying.time, level = Time.timeSinceLevelLoad;
        Host.Wait(1);
        Assert.Equal((0f, played, level), (Time.timeScale, gp.audioPlaying.time, Time.timeSinceLevelLoad));
        Host.Run("click Resume");
        Host.Wait(1);
        Assert.Equal(played + 1, gp.audioPlaying.time, 0.05);
        Host.Run("click Pause");
        Host.Run("click Restart");
        Assert.NotSame(gp, Find<GameplayManager>());
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find<GameplayManager>().audioPlaying.time < 0.1f);
        Host.Run("click Pause");
        Host.Run("click Home");
        Assert.NotNull(Find<MenuManager>());
    }

    /// <summary>
    /// Tutorial 1 skips the tutorial for scene 1. The detection source plays delayTime ahead
    /// through the mixer group. In 6 s, 6 to 8 beats are saved, each within 0.06 s below a multiple
    /// of 0.5 s.
    /// </summary>
    [Fact]
    public void Recording_listens_to_a_source_ahead_of_the_music_and_saves_each_point_time()
    {
        Scenes.Recording = true;
        PlayerPrefs.SetInt("Tutorial", 1);
        Engine.Load(1);
        Host.Wait(6);
        var gp = Find<GameplayManager>();
        var ahead = gp.GetComponent<SubbandBeatDetection>().audioSource;
        Assert.NotSame(gp.audioPlaying, ahead);
        Assert.Same(gp.mixer, ahead.outputAudioMixerGroup);
        Assert.Equal(gp.delayTime, ahead.time - gp.audioPlaying.time, 0.01);
        Assert.Equal(GameplayManager.MaxScore, Scenes.RecordedBeats.BeatTimes.Count);
        Assert.InRange(Scenes.RecordedBeats.BeatTimes.Count, 6, 8);
        Assert.All(Scenes.RecordedBeats.BeatTimes, t => Assert.InRange(t % 0.5f, 0.44f, 0.5f));
    }

    /// <summary>
    /// Spawn moves the ship ahead, clears the cooldown, spawns, and returns the lane of the
    /// furthest point. From a side lane, 10 keeps it, 20 goes to lane 0, and another 20 goes back
    /// to a side lane.
    /// </summary>
    [Fact]
    public void A_point_keeps_its_lane_after_a_short_gap_switches_after_15_and_picks_any_after_98()
    {
        var gp = Level(0);
        gp.audioPlaying.time = 5;
        var ship = gp.player.transform;
        float Spawn(float ahead)
        {
            ship.position += new Vector3(ahead, 0, 0);
            gp.SpawnCooldown = 0;
            gp.SpawnPoint();
            return Active(gp.freePoints).OrderBy(p => p.position.x).Last().position.z;
        }
        float first = Spawn(0);
        Assert.Equal(4, Mathf.Abs(first));
        Assert.Equal(first, Spawn(10));
        Assert.Equal(0, Spawn(20));
        Assert.Equal(4, Mathf.Abs(Spawn(20)));
        // These 12 spawns run only when Assert.Equal enumerates far, and together they must reach
        // all three lanes.
        var far = Enumerable.Range(0, 12).Select(_ => Spawn(120)).Distinct();
        Assert.Equal(new[] { -4f, 0f, 4f }, far.OrderBy(z => z));
        // With the cooldown not cleared, this call adds nothing, so MaxScore stays at 16: four
        // single spawns plus twelve far ones.
        gp.SpawnPoint();
        Assert.Equal(16, GameplayManager.MaxScore);
    }

    [Fact]
    public void Lasers_fall_back_to_crystals_and_crystals_to_enemies_each_with_its_cooldown()
    {
        // At 13.5 s, SpawnLaser(0) yields a side-lane crystal with crystalCooldown 2.5.
        // SpawnLaser(4) then gives a laser at z -2 with laserCooldown 4.5. A third call, with both
        // cooldowns running, adds nothing, not even an enemy.
        var gp = Level(0);
        gp.audioPlaying.time = 13.5f;
        gp.SpawnLaser(0);
        var crystal = Active(gp.freeCrystal).Single();
        Assert.Equal(4, Mathf.Abs(crystal.position.z));
        Assert.Equal(2 + 0.5f, gp.crystalCooldown, 0.01);
        gp.SpawnLaser(4);
        Assert.Equal(-2, Active(gp.freeLaser).Single().position.z);
        Assert.Equal(4 + 0.5f, gp.laserCooldown, 0.01);
        gp.SpawnLaser(4);
        Assert.Single(Active(gp.freeLaser));
        Assert.Single(Active(gp.freeCrystal));
        Assert.Empty(Active(gp.freeEnemy));

        // With the private classEnemy set to 1, the same call falls back to an enemy at z -4, and
        // SpawnEnemy(4) adds no second one.
        typeof(GameplayManager).GetField("classEnemy", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gp, 1);
        gp.SpawnLaser(4);
        Assert.Equal(-4, Active(gp.freeEnemy).Single().position.z);
        gp.SpawnEnemy(4);
        Assert.Single(Active(gp.freeEnemy));
    }
}
