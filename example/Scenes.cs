/*
 * Builds the menu and gameplay scenes entirely in code and synthesizes the three songs they play.
 * Register stores Menu and Gameplay in Engine.scenes, and Engine.Load runs the builder for an
 * index after destroying every object. Each builder therefore wires a whole scene from nothing,
 * using the Make, Add, Label, Press, Pool and Hidden helpers. Songs, RecordedBeats and Recording
 * are statics, so they outlive those loads. Both scenes hand the same MusicInfo array to their
 * GameManager, and Recording is read while Gameplay builds, so it has to be set before scene 1
 * loads.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The two scenes as the game holds them, built in code: 0 is the menu, 1 the gameplay. Art is left
/// out; the lock, the stars and the ship's model are small texts so that the host can print them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Indexed in step with Way: menu skin i gets Way[i] as its text colour and Price 300 * i
    /// (Falcon 0, Comet 300, Nova 600), and the ship's Skins child i is the model named
    /// SkinNames[i].
    /// </summary>
    public static readonly string[] SkinNames = { "Falcon", "Comet", "Nova" };
    /// <summary>
    /// Colour combos for the way, the cubes and the lines; Ground needs at least as many entries,
    /// because PlaneManager.ChangeColor reads both arrays with the same index.
    /// </summary>
    static readonly Color32[] Way = { new Color32(0, 160, 255, 255), new Color32(0, 255, 120, 255), new Color32(255, 60, 200, 255) };
    static readonly Color32[] Ground = { new Color32(0, 40, 80, 255), new Color32(0, 70, 30, 255), new Color32(70, 10, 50, 255) };
    /// <summary>
    /// Each song's Level equals its index here, and GameManager matches it against MapLevel; menu
    /// levels 3 to 11 have no entry.
    /// </summary>
    public static readonly MusicInfo[] Songs =
    {
        Song(0, "Pulse", "Ada Lane", 0.5f),
        Song(1, "Drift", "Bo Reyes", 0.45f),
        Song(2, "Rush", "Cy Moor", 0.4f),
    };
    /// <summary>Set before scene 1 loads to play it with no song chosen, as a developer records beats.</summary>
    public static bool Recording;
    /// <summary>
    /// Static, so the beats saved in scene 1 survive scene loads; Host prints them when input ends.
    /// </summary>
    public static readonly MusicData RecordedBeats = new MusicData();

    /// <summary>
    /// Must run before Engine.Load, which builds nothing for an index that has no entry.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Gameplay;
    }

    /// <summary>26 s at 22050 Hz: a quiet tone, and a short 100 Hz kick on each beat but every fifth and
    /// those from 20.5 s to 22.5 s.</summary>
    static MusicInfo Song(int level, string name, string author, float beat)
    {
        const int rate = 22050;
        // 26 seconds at 22050 Hz gives 573300 mono samples.
        var samples = new float[26 * rate];
        for (int i = 0; i < samples.Length; i++)
        {
            // since is the time into the current beat; with beat 0.5, t = 1.3 gives k = 2 and
            // since = 0.3.
            double t = (double)i / rate, since = t % beat;
            int k = (int)(t / beat);
            // With beat 0.5 the kicks fall at 0, 0.5, 1 and 1.5 s. Beat k = 4 at 2.0 s is skipped,
            // and the kicks resume at 2.5 s.
            bool rest = k % 5 == 4 || (t > 20.5 && t < 22.5);
            // The kick is scaled by e^(-60 * since), so after 0.05 s it has faded to about 5% of
            // 0.8; the 0.05 amplitude 440 Hz tone runs under every sample.
            samples[i] = (float)(0.05 * Math.Sin(2 * Math.PI * 440 * t) + (rest ? 0 : 0.8 * Math.Exp(-since * 60) * Math.Sin(2 * Math.PI * 100 * t)));
        }
        var clip = AudioClip.Create(name, samples.Length, 1, rate, false);
        clip.SetData(samples, 0);
        // Every song gets the same Bass times and colour combo order, and its own empty MusicData.
        return new MusicInfo
        {
            Level = level, MusicFile = clip, Name = name, tacgia = author, Bass = new[] { 6f, 13f, 19f },
            YoutubeURL = "https://www.youtube.com/results?search_query=" + name, colorCombo = new[] { 1, 2, 0 },
            NameOfData = new MusicData(),
        };
    }

    /// <summary>
    /// components go to the GameObject constructor, so a RectTransform among them takes the place
    /// of the Transform; a null parent leaves the object at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        // SetParent keeps the world position, and a new object sits at the origin, so a child of a
        // moved parent starts with a local offset of minus the parent's position.
        g.transform.SetParent(parent);
        return g;
    }
    /// <summary>
    /// Each call makes a separate object that holds only this component besides its Transform.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();
    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }
    /// <summary>
    /// A null onClick leaves the button with no listener, as with the Link and Confirm buttons.
    /// </summary>
    static Button Press(string name, Transform parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }
    /// <summary>
    /// The pool's root stays active while every item is deactivated, so Engine.Live skips the items
    /// until something activates one.
    /// </summary>
    static Transform Pool(string name, int count, Func<GameObject> make)
    {
        var pool = Make(name).transform;
        for (int i = 0; i < count; i++)
        {
            var item = make();
            item.transform.SetParent(pool);
            item.SetActive(false);
        }
        return pool;
    }
    static GameObject Hidden(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static void Menu()
    {
        // GameManager gets the shared song list so that its LoadNow handling can find the music
        // for the chosen level.
        var manager = Add<GameManager>("GameManager");
        manager.MusicList = Songs;
        var ads = Add<AdsManager>("Ads");
        (ads.AppID, ads.BannerID, ads.IntertitialID, ads.RewardVideoID) = ("app", "banner", "interstitial", "reward");
        var menu = Add<MenuManager>("Menu");
        var canvas = Make("Canvas").transform;
        menu.manager = manager;
        menu.mainCamera = Add<Camera>("Main Camera").transform;
        menu.PlayerInMenu = Make("PlayerInMenu").transform;
        menu.ListMap = Make("ListMap", canvas).transform;
        for (int i = 0; i < 12; i++)
        {
            // A fresh copy for each pass is needed because the lambda would otherwise capture the
            // loop's single i, and every row would call GotoLevel(12).
            int level = i;
            var row = Make("Level" + i, menu.ListMap, typeof(Button)).transform;
            row.GetComponent<Button>().onClick.AddListener(() => menu.GotoLevel(level));
            Make("Open", row);
            // The texts carry the level in their names because Host prints texts keyed by name and
            // keeps only the first of equal names.
            Hidden(Label("Level" + i + " Lock", row, "locked").gameObject);
            var stars = Make("Stars", row).transform;
            for (int n = 0; n < 3; n++) Hidden(Label("Level" + i + " Star" + (n + 1), Make("Star", stars).transform, "*").gameObject);
            Label("Level" + i + " Name", row, "?");
            Label("Level" + i + " Author", row);
            Press("Link" + i, row, null);
        }
        menu.Skins = SkinNames.Select((name, i) => new SkinInfor { Name = name, Price = 300 * i, textColor = Way[i] }).ToArray();
        menu.ButtonUnlock = Press("Unlock", canvas, menu.PressUnlock).gameObject;
        menu.PriceText = Label("Price", menu.ButtonUnlock.transform);
        // Next steps the skin by +1 and Back by -1.
        menu.ButtonNext = Press("Next", canvas, () => menu.PressNextButton(1)).gameObject;
        menu.ButtonBack = Press("Back", canvas, () => menu.PressNextButton(-1)).gameObject;
        menu.ButtonReward = Press("Reward", canvas, menu.ShowRewardVideo).gameObject;
        menu.CrystalText = Label("Crystals", canvas);
        menu.NotEnough = Add<Animation>("NotEnough", canvas);
        menu.SkinNameText = Label("SkinName", canvas);
        menu.SkinNameText.gameObject.AddComponent<Outline>();
        var popup = menu.Popup = Add<PopupManager>("Popup", canvas);
        popup.ConfirmButton = Press("Confirm", popup.transform, null);
        popup.PopupName = Label("PopupName", popup.transform);
        popup.PopupParameter = Label("PopupText", popup.transform);
        Press("Close", popup.transform, () => popup.gameObject.SetActive(false));
        // Hidden only after its children are made; they stay active themselves but are not live
        // while the popup is off.
        popup.gameObject.SetActive(false);
    }

    static void Gameplay()
    {
        Add<GameManager>("GameManager").MusicList = Songs;
        // The engine's triggers need a Rigidbody on one sphere of each pair, and points, big
        // points and enemies have none, so their contacts come through the ship.
        var ship = Make("Ship", null, typeof(SphereCollider), typeof(Rigidbody));
        ship.tag = "Player";
        ship.transform.position = new Vector3(0, 5, 0);
        ship.GetComponent<SphereCollider>().radius = 1;
        var player = ship.AddComponent<PlayerController>();
        (player.MoveSpeed, player.zWidth, player.Health) = (20, 4, 1);
        player.Skins = Make("Skins", ship.transform).transform;
        // Every model carries a Text named Ship showing its skin name; only the model left active
        // by the player's Start is live, so Host prints just that one.
        foreach (var name in SkinNames) Label("Ship", Make(name, player.Skins, typeof(MeshRenderer)).transform, name);
        var cam = Add<Camera>("Camera", ship.transform);
        // Overwrites the offset SetParent gave, placing the camera 12 behind the ship and 6 above
        // it, looking along +x.
        cam.transform.localPosition = new Vector3(-12, 6, 0);
        cam.transform.forward = Vector3.right;

        // GameplayManager is added a few steps later, which is still in time: SubbandBeatDetection
        // looks it up in Awake, and that only runs at the first frame after the scene builds.
        var play = Make("Gameplay", null, typeof(AudioSource), typeof(SubbandBeatDetection), typeof(SaveBeats));
        var source = play.GetComponent<AudioSource>();
        source.clip = Songs[0].MusicFile;
        play.GetComponent<SubbandBeatDetection>().audioSource = source;
        // Recording is read here, so Host must set it before loading scene 1.
        play.GetComponent<SubbandBeatDetection>().SaveBeatData = Recording;
        play.GetComponent<SaveBeats>().data = RecordedBeats;
        var gp = play.AddComponent<GameplayManager>();
        gp.audioPlaying = source;
        gp.player = gp.playercontrol = player;
        (gp.zWidth, gp.delayTime, gp.mixer) = (4, 1.5f, new AudioMixerGroup());
        (gp.BigPointTime, gp.ColorCombo) = (new float[0], new int[0]);
        gp.endPoint = Make("EndPoint").transform;

        var cubes = Add<BeatCubeManager>("BeatCubes");
        (cubes.playingSource, cubes.colorLibrary, cubes.colorname, cubes.FFTWindow) = (source, Way, ShaderColor._Color, FFTWindow.BlackmanHarris);
        // Ten cubes are placed every 50 units along x, alternating outside the lanes: cube 0 at z
        // = 12, and cube 1 at x = 50, z = -12.
        for (int i = 0; i < 10; i++)
        {
            var cube = Add<BeatScale>("Cube" + i, cubes.transform);
            (cube.beatManager, cube.beat, cube.player) = (cubes, cubes, ship.transform);
            cube.transform.position = new Vector3(i * 50, 0, i % 2 == 0 ? 12 : -12);
            Make("Mesh", cube.transform, typeof(MeshRenderer));
        }
        var lines = Make("Lines", null, typeof(Animation)).AddComponent<LineController>();
        (lines.player, lines.LibraryColor, lines.colorname, lines.zLine) = (ship.transform, Way, ShaderColor._Color, 6);
        lines.topLine = Make("TopLine", lines.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
        lines.downLine = Make("DownLine", lines.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
        // A chained assignment: the down line's LineColor gets lines first, and that value is then
        // given to the top line's.
        lines.topLine.gameObject.AddComponent<LineColor>().beat = lines.downLine.gameObject.AddComponent<LineColor>().beat = lines;
        player.Lines = lines;
        var planes = Add<PlaneManager>("Planes");
        (planes.LibraryColorWay, planes.LibraryColorGround, planes.Name) = (Way, Ground, ShaderColor._Color);
        foreach (var ground in new[] { false, true })
        {
            var plane = Make(ground ? "Ground" : "Way", planes.transform, typeof(MeshRenderer)).AddComponent<PlaneColor>();
            (plane.beat, plane.isGround) = (planes, ground);
        }
        Make("Emissive", null, typeof(MeshRenderer), typeof(EmissiveOscillator));

        // Called once per pooled crystal, so the gameplay pool and the meteor pool each get their
        // own objects.
        Func<GameObject> crystal = () =>
        {
            var c = Add<CrystalController>("Crystal");
            (c.player, c.beatScale) = (ship.transform, cubes);
            return c.gameObject;
        };
        Func<float, GameObject> enemy = speed =>
        {
            var g = Make("Enemy", null, typeof(SphereCollider));
            (g.tag, g.layer, g.GetComponent<SphereCollider>().radius) = ("Enemy", 8, 1);
            var e = g.AddComponent<EnemyController>();
            (e.MoveSpeed, e.player, e.type) = (speed, ship.transform, new EnemyType());
            e.Effect1 = Add<TrailRenderer>("Trail1", g.transform);
            e.Effect2 = Add<TrailRenderer>("Trail2", g.transform);
            return g;
        };
        // Nothing else returns a passed point to its pool, so each point carries the laser's.
        gp.freePoints = Pool("Points", 40, () =>
        {
            var g = Make("Point", null, typeof(SphereCollider));
            (g.tag, g.GetComponent<SphereCollider>().radius) = ("Point", 1);
            g.AddComponent<LaserController>().player = ship.transform;
            return g;
        });
        // All three big points share this single pool of three wall breaks.
        var wallBreaks = Pool("WallBreaks", 3, () => Make("WallBreak", null, typeof(MeshRenderer), typeof(DestroyTime)));
        gp.freeBigPoints = Pool("BigPoints", 3, () =>
        {
            var g = Make("BigPoint", null, typeof(SphereCollider), typeof(MeshRenderer), typeof(ParticleSystemRenderer));
            (g.tag, g.GetComponent<SphereCollider>().radius) = ("BigPoint", 1.5f);
            var b = g.AddComponent<BigPointController>();
            (b.Player, b.beatCube, b.PlaneColor, b.LineColor, b.manager) = (player, cubes, planes, lines, gp);
            (b.NameColor, b.FreeWallBreak) = (ShaderColor._Color, wallBreaks);
            return g;
        });
        gp.freeEnemy = Pool("Enemies", 5, () => enemy(10));
        // The boss is one extra enemy at speed 20, kept hidden at the root rather than in a pool.
        gp.freeBoss = Hidden(enemy(20)).transform;
        gp.freeBoss.name = "Boss";
        gp.freeLaser = Pool("Lasers", 3, () =>
        {
            var laser = Add<LaserController>("Laser");
            laser.player = ship.transform;
            return laser.gameObject;
        });
        gp.freeCrystal = Pool("Crystals", 3, crystal);

        var canvas = Make("Canvas").transform;
        gp.RunningBarLoading = Add<Image>("Bar", canvas);
        var barAnim = gp.RunningBarLoading.gameObject.AddComponent<Animation>();
        gp.percentText = Label("Percent", canvas);
        gp.ScoreText = Label("Score", canvas);
        gp.fpsText = Label("FPS", canvas);
        gp.InGameMenu = Make("InGameMenu", canvas);
        var pause = Make("PauseMenu", canvas);
        Press("Pause", gp.InGameMenu.transform, () => { gp.timeScale(0); gp.PauseMusic(true); pause.SetActive(true); });
        Press("Resume", pause.transform, () => { gp.timeScale(1); gp.PauseMusic(false); pause.SetActive(false); });
        gp.LoseMenu = Make("LoseMenu", canvas);
        Label("LoseText", gp.LoseMenu.transform, "Game over");
        gp.WinMenu = Make("WinMenu", canvas);
        gp.wintext = Label("WinText", gp.WinMenu.transform);
        gp.rewardText = Label("RewardText", gp.WinMenu.transform);
        gp.starGroup = Add<Animation>("StarGroup", gp.WinMenu.transform);
        gp.starGroup.playAutomatically = false;
        gp.starImage = Enumerable.Range(1, 3).Select(n => Label("WinStar" + n, gp.starGroup.transform, "*").gameObject).ToArray();
        // Each menu gets its own Restart and Home buttons with equal names; Host's click takes the
        // first live one, which belongs to whichever menu is shown.
        foreach (var menu in new[] { pause, gp.LoseMenu, gp.WinMenu })
        {
            Press("Restart", menu.transform, () => { gp.timeScale(1); gp.Restart(); });
            Press("Home", menu.transform, () => { gp.timeScale(1); gp.GoHome(); });
            menu.SetActive(false);
        }
        gp.Tutorial = Add<Animator>("Tutorial", canvas);
        gp.tutorialText = Label("TutorialText", gp.Tutorial.transform);
        gp.Tutorial.gameObject.SetActive(false);

        // The RectTransform takes the place of the Transform, as the GameObject constructor does
        // for any Transform subtype.
        var energy = Make("Energy", canvas, typeof(RectTransform)).AddComponent<EnergyDestroy>();
        (energy.Baranim, energy.Player, energy.Cam) = (barAnim, ship.transform, cam);
        energy.target = (RectTransform)Make("BarEnd", canvas, typeof(RectTransform)).transform;
        energy.target.position = new Vector3(700, 580, 0);
        // Starts hidden; PlayerController activates it each time the ship catches a point.
        player.EnergyEffect = Hidden(energy.gameObject);

        var meteor = Make("Meteor", Make("MeteorGroup").transform, typeof(TrailRenderer)).AddComponent<MeteorController>();
        (meteor.Speed, meteor.player) = (10, player);
        meteor.transform.position = new Vector3(150, 60, 4);
        meteor.freeCrystals = Pool("MeteorCrystals", 2, crystal);
        meteor.freeExplose = Pool("Explosions", 2, () => Make("Explosion", null, typeof(ParticleSystem), typeof(ParticleEffectRemove)));
        var bullet = Make("Bullet", null, typeof(TrailRenderer), typeof(SphereCollider), typeof(Rigidbody)).AddComponent<BulletController>();
        (bullet.lifeTime, bullet.layer) = (2, 1 << 8);
        // One unit above the ship's start, pointing along +x like the ship.
        bullet.transform.position = new Vector3(0, 6, 0);
        bullet.transform.forward = Vector3.right;
    }
}
