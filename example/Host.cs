// The host's part, played in code: it builds the two scenes (no engine scene files are written),
// registers them with the engine stand-in in stubs/, runs the frames and takes button presses.
// Tests build their scenes with the same code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What a built MainScene holds, for the status line and the tests.</summary>
public class MainScene
{
    /// <summary>
    /// The player and the two buttons are kept as GameObjects: Status reads the restart button's
    /// activeSelf, and the builder gives the exit button its Animator.
    /// </summary>
    public GameObject player, restartButton, exitButton;
    public HealthManager health;
    public BulletSpawner spawner;
    public ScoreManager score;
    public SliderColorManager heatFill;
    public SFXManager sfx;
    public VFXManager vfx;
    public ScoreDataManager scoreData;
    public InterstitialAdsManager ads;
    public Animator scoreAnimation;
}

public static class Host
{
    /// <summary>
    /// Pass divides seconds by this and rounds to a whole number of frames: 1 s gives 60 frames,
    /// 0.01 s gives round(0.6) = 1 frame, and 0.005 s gives round(0.3) = 0, so a very short step
    /// runs nothing.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    /// <summary>
    /// Set when the main scene is built and reset to null when the menu is built, so Status prints
    /// "-" for every main-scene value while the menu is up.
    /// </summary>
    public static MainScene main;
    /// <summary>
    /// Maps a handler name to its button and action. Each scene build clears it, so only the
    /// current scene's handlers answer, and a Bind with a name already present replaces that entry.
    /// </summary>
    static readonly Dictionary<string, (Button button, Action<string> press)> buttons = new Dictionary<string, (Button, Action<string>)>();

    /// <summary>A new start of the game on the given scene.</summary>
    public static void Start(int scene = 0)
    {
        // Reset comes first so a second Start clears the last run's objects, time scale and quit
        // flag. LoadScene then builds the scene at once, so main and buttons are filled when Start
        // returns.
        Engine.Reset();
        Engine.Register(0, "Menu", BuildMenu);
        Engine.Register(1, "MainScene", BuildMainScene);
        Engine.LoadScene(scene);
    }

    /// <summary>Lets the seconds pass in frames of 1/60 s, until a quit.</summary>
    public static void Pass(float seconds)
    {
        // The quit flag is checked before every frame, so a Quit pressed or set inside a frame
        // stops the remaining frames of the step.
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.quitRequested; i++)
            Engine.Frame(FrameTime);
    }

    /// <summary>"Handler" or "Handler argument"; does nothing for a button that is absent, hidden or not interactable.</summary>
    public static bool Press(string line)
    {
        // The limit of 2 splits only at the first space: "PreloadNextScene MainScene" gives the
        // handler and "MainScene", and any later spaces stay in the argument. An empty line gives
        // one empty word, which has no entry, so Press returns false.
        string[] words = line.Split(' ', 2);
        // sceneObjects holds only objects active in the hierarchy. A button whose object was
        // hidden with SetActive(false), like the restart button at first, is ignored until it is
        // shown again.
        if (!buttons.TryGetValue(words[0], out var b) || !b.button.interactable || !Engine.sceneObjects.Contains(b.button.gameObject))
            return false;
        // A handler with no argument gets null; only PreloadNextScene uses what it receives.
        b.press(words.Length > 1 ? words[1] : null);
        return true;
    }

    /// <summary>
    /// Builds one line of key=value pairs. Engine values such as scene, bullets and timeScale are
    /// always printed, and the main-scene values are printed only while main is set.
    /// </summary>
    public static string Status()
    {
        var m = main;
        // The invariant culture keeps numbers printed with a dot whatever the machine's locale, so
        // the output stays the same from one machine to another.
        string Show(object value) => m == null ? "-" : Convert.ToString(value, CultureInfo.InvariantCulture);
        return $"scene={Engine.sceneName} score={Show(m?.score.scoreText.text)} multiplier={Show(m?.score.nearMissMultiplierText.text)}"
            + $" heat={Show(m?.score.heat)} bar={Show(m?.score.heatBar.value)} heatButton={Show(m?.score.heatButton.interactable)}"
            + $" hp={Show(m?.health.hitpoints)} restartButton={Show(m?.restartButton.activeSelf)} bullets={Engine.sceneObjects.Count(o => o.CompareTag("Bullet"))} muted={Show(m?.sfx.isMuted)}"
            + $" timeScale={Time.timeScale.ToString(CultureInfo.InvariantCulture)} leaderboard={Show(m == null ? null : string.Join(",", m.scoreData.leaderboardScoreTexts.Select(t => t.text)))}";
    }

    /// <summary>
    /// Each call makes a fresh GameObject holding only the requested component. The parent is set
    /// before the position, and z is left at 0.
    /// </summary>
    static T Add<T>(string name, float x = 0f, float y = 0f, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Any handler name can be bound; Press looks it up by that exact word.
    /// </summary>
    static void Bind(string handler, Button button, Action<string> press)
    {
        buttons[handler] = (button, press);
    }

    static void AddCamera()
    {
        var camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.aspect = 9f / 16f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
    }

    /// <summary>
    /// Clears main and the handlers before adding objects, so none of the main scene's buttons
    /// answer in the menu. PreloadNextScene passes its argument on as a scene name.
    /// </summary>
    static void BuildMenu()
    {
        main = null;
        buttons.Clear();
        AddCamera();
        var load = Add<LoadManager>("LoadManager");
        var multi = Add<MultiPorpuseManager>("MultiPorpuseManager");
        Bind("ActivateScene", Add<Button>("Play"), _ => load.ActivateScene());
        Bind("PreloadNextScene", Add<Button>("Preload"), scene => load.PreloadNextScene(scene));
        Bind("QuitGame", Add<Button>("Quit"), _ => multi.QuitGame());
    }

    /// <summary>
    /// Engine.Prefab takes the object out of the scene's list, so the template itself gets no
    /// frames or contacts. The Bullet tag is what Status counts, and lifeTime is 6 s.
    /// </summary>
    static GameObject BulletPrefab(string name, float speed)
    {
        var prefab = Engine.Prefab(name);
        prefab.tag = "Bullet";
        var bullet = prefab.AddComponent<Bullet>();
        bullet.speed = speed;
        bullet.lifeTime = 6f;
        prefab.AddComponent<CircleCollider2D>().radius = 0.1f;
        return prefab;
    }

    static TextMeshProUGUI Text(string name, string text)
    {
        var t = Add<TextMeshProUGUI>(name);
        t.text = text;
        return t;
    }

    /// <summary>
    /// main is set before anything is added, so it already points at this scene while the rest is
    /// built.
    /// </summary>
    static void BuildMainScene()
    {
        var m = main = new MainScene();
        buttons.Clear();
        AddCamera();

        // The player, off the origin so that both scores can happen, with the point zone and the
        // near-miss zone inside it as trigger children.
        var input = Add<PlayerInput>("Player", 1.5f, -2.5f);
        m.player = input.gameObject;
        m.player.layer = LayerMask.NameToLayer("Player");
        m.player.AddComponent<SpriteRenderer>();
        m.player.AddComponent<CircleCollider2D>().radius = 0.2f;
        m.health = m.player.AddComponent<HealthManager>();
        // Both are set to 30, so the player starts at full health.
        m.health.MaxHealth = m.health.hitpoints = 30;
        m.health.player = m.player;
        m.health.deathEffectPrefab = Engine.Prefab("DeathEffect");
        var pointZone = Add<PointZone>("PointZone", 1.5f, -2.5f, m.player.transform);
        pointZone.gameObject.AddComponent<CircleCollider2D>().radius = 2f;
        var nearMiss = Add<NearMissManager>("NearMissZone", 1.5f, -2.5f, m.player.transform);
        nearMiss.gameObject.AddComponent<CircleCollider2D>().radius = 0.9f;
        // Both zones are triggers, so a bullet (radius 0.1) gets trigger messages. It enters the
        // point zone when its centre is within 2.1 of the player's, the near-miss zone within 1.0
        // and the body within 0.3, where the body contact gives OnCollisionEnter2D.
        pointZone.GetComponent<CircleCollider2D>().isTrigger = nearMiss.GetComponent<CircleCollider2D>().isTrigger = true;

        // The interface: heat bar and button, texts, animators, mute, exit and restart buttons.
        m.score = Add<ScoreManager>("ScoreManager");
        m.score.playerInput = input;
        m.score.heatBar = Add<Slider>("HeatBar");
        m.heatFill = Add<SliderColorManager>("HeatBarFill");
        m.heatFill.slider = m.score.heatBar;
        m.heatFill.fillImage = m.heatFill.gameObject.AddComponent<Image>();
        // Green at 0 and red at 1: a full bar gives red, and a value of 0.5 blends to (0.5, 0.5,
        // 0).
        m.heatFill.gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.green, 0f), new GradientColorKey(Color.red, 1f) } };
        m.score.heatBarFill = m.heatFill.gameObject;
        m.score.heatButton = Add<Button>("HeatButton");
        // Starts not interactable, so Press("HeatButton") returns false until the button is
        // enabled.
        m.score.heatButton.interactable = false;
        var heatButtonAnimator = m.score.heatButton.gameObject.AddComponent<Animator>();
        m.score.scoreText = Text("ScoreText", "0");
        m.scoreAnimation = m.score.scoreText.gameObject.AddComponent<Animator>();
        m.score.nearMissMultiplierText = Text("MultiplierText", "x1");
        m.vfx = Add<VFXManager>("VFXManager");

        m.sfx = Add<SFXManager>("SFXManager");
        m.sfx.SXFAudioSources = new List<AudioSource> { Add<AudioSource>("DeathSFX"), Add<AudioSource>("ShotSFX") };
        m.sfx.songAudiosources = new List<AudioSource> { Add<AudioSource>("GameplaySong"), Add<AudioSource>("GameOverSong") };
        // songAudiosources is indexed by the songs enum cast to int, so the list order must follow
        // that enum's order.
        m.sfx.songAudiosources[(int)songs.gameplay].Play();
        m.sfx.mutedSound = new Sprite { name = "muted" };
        m.sfx.unmutedSound = new Sprite { name = "unmuted" };
        m.sfx.muteButton = Add<Button>("MuteButton");
        m.sfx.buttonImage = m.sfx.muteButton.gameObject.AddComponent<Image>();

        m.exitButton = Add<Button>("ExitButton").gameObject;
        m.restartButton = Add<Button>("RestartButton").gameObject;
        // Hidden at the start, so RestartGame gets no answer from Press until the button is
        // activated.
        m.restartButton.SetActive(false);

        Add<DataStorageManager>("DataStorageManager");
        m.scoreData = Add<ScoreDataManager>("ScoreDataManager");
        // Range(1, 5) yields 1 to 5, which makes five texts from Leaderboard1 to Leaderboard5,
        // each starting as "-". Status joins them with commas.
        m.scoreData.leaderboardScoreTexts = Enumerable.Range(1, 5).Select(i => Text("Leaderboard" + i, "-")).ToList();
        m.ads = Add<InterstitialAdsManager>("InterstitialAdsManager");
        m.ads.showEveryXRuns = 2;
        Add<AdsInitializer>("AdsInitializer");

        // The spawner, its four bullet prefabs and the target.
        m.spawner = Add<BulletSpawner>("BulletSpawner", 0f, 2f);
        // The four bullet speeds are 4, 3, 3.5 and 2.5.
        m.spawner.bulletPrefabBurst = BulletPrefab("BurstBullet", 4f);
        m.spawner.bulletPrefabSpiral = BulletPrefab("SpiralBullet", 3f);
        m.spawner.bulletPrefabWave = BulletPrefab("WaveBullet", 3.5f);
        m.spawner.bulletPrefabChaosSpiral = BulletPrefab("ChaosSpiralBullet", 2.5f);
        m.spawner.target = m.player.transform;
        m.spawner.Bullets = new List<GameObject>();
        m.spawner.playerInput = input;
        m.spawner.burstDelay = m.spawner.spiralDelay = 1f;
        m.spawner.waveDelay = 2f;
        m.spawner.betweenPatternsDelay = 1.5f;
        // One spawner is shared by the point zone, the near-miss zone and the health manager.
        pointZone.spawner = nearMiss.spawner = m.health.spawner = m.spawner;

        m.spawner.scoreManager = m.score;
        m.spawner.scoreDataManager = m.health.scoreDataManager = m.scoreData;
        m.spawner.scoreAnimation = m.health.scoreAnimation = m.scoreAnimation;
        m.spawner.HeatButtomAnimation = m.health.heatButtonAnimator = heatButtonAnimator;
        // The exit button gets its Animator here, and the same one is given to both the spawner
        // and the health manager.
        m.spawner.exitButonAnimator = m.health.exitButtonAnimator = m.exitButton.AddComponent<Animator>();
        m.spawner.restartButton = m.health.restartButton = m.restartButton;
        m.spawner.healthManager = m.health;
        m.spawner.sfxManager = m.health.sfxManager = m.sfx;
        m.health.interstitialAdsManager = m.ads;

        // A frame of Boundary colliders outside the spawn band: four large circles.
        var boundary = new GameObject("Boundary").transform;
        // Each circle has radius 100, so the inner edges lie at y = ±7.5 (107.5 − 100) and x =
        // ±4.5. With orthographicSize 5 and aspect 9/16, the view reaches ±5 vertically and ±2.8
        // horizontally, so the boundary sits outside it. The circles share one root, so they never
        // touch each other.
        foreach (var (x, y) in new[] { (0f, 107.5f), (0f, -107.5f), (104.5f, 0f), (-104.5f, 0f) })
        {
            var edge = Add<CircleCollider2D>("BoundaryEdge", x, y, boundary);
            edge.radius = 100f;
            edge.gameObject.tag = "Boundary";
        }

        // Press takes these handler names as the first word of a line.
        Bind("HeatButton", m.score.heatButton, _ => m.score.HeatButton());
        Bind("ToggleMute", m.sfx.muteButton, _ => m.sfx.ToggleMute());
        Bind("RestartGame", m.restartButton.GetComponent<Button>(), _ => m.spawner.RestartGame());
        Bind("RestartButton", m.exitButton.GetComponent<Button>(), _ => m.health.RestartButton());
    }
}
