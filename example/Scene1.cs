// Does Unity's part, and no more: builds Scene1 as Unity would load it, and the prefabs "Spider" and "PowerUp"
// that the scripts load from Resources, with blank placeholder sprites and clips named for what they show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Register hands Load to SceneManager.loader, so a script's LoadScene rebuilds the scene through
/// Load at the end of that frame, after every old object has been destroyed. Register also sets the
/// gravity and the prefab builders that scripts instantiate from Resources.
/// </summary>
public static class Scene1
{
    /// <summary>
    /// The slashes and the round-win and match-win sprites are all built from this array in its
    /// order, so index i names the same colour in each of them.
    /// </summary>
    static readonly string[] colorNames = { "cyan", "red", "magenta", "orange", "yellow", "green", "purple", "blue" };

    /// <summary>The UI sprites of the scene built last.</summary>
    public static List<SpriteRenderer> ui = new List<SpriteRenderer>();
    /// <summary>
    /// Set even for scenes that Load does not build, so the host loop in Program stops once another
    /// scene is asked for.
    /// </summary>
    public static string loaded;

    public static void Register()
    {
        // The web lies in the plane z = 0 and the camera looks along +z.
        Physics.gravity = new Vector3(0, 0, 9.81f);
        Resources.Register("Spider", SpiderPrefab);
        Resources.Register("PowerUp", PowerUpPrefab);
        SceneManager.loader = Load;
    }

    /// <summary>Builds Scene1 again, scores kept in GD; the main menu is not part of this code.</summary>
    public static void Load(string sceneName)
    {
        Console.WriteLine("scene: " + sceneName);
        loaded = sceneName;
        if (sceneName != "Scene1")
            return;
        // The old renderers were destroyed with the old scene but stay enabled, so without this
        // Status would still list them.
        ui.Clear();
        var cameraGo = new GameObject();
        cameraGo.transform.position = new Vector3(0, 0, -60);
        cameraGo.AddComponent<Camera>().orthographicSize = 30;
        var music = cameraGo.AddComponent<AudioSource>();
        music.clip = new AudioClip("music-1", 120);
        music.Play();
        cameraGo.AddComponent<MainCamera>().clip2 = new AudioClip("music-2", 120);

        // Awake, which draws the spiral into spiralLr, runs only in the next Engine.Frame, so
        // every field set in Load is in place before any script's Awake.
        var web = new GameObject().AddComponent<WebCreator>();
        web.spiralLr = web.gameObject.AddComponent<LineRenderer>();

        var spawner = new GameObject().AddComponent<SpiderSpawner>();
        spawner.sprites = new[] { Ui("get-ready"), Ui("fight") };
        spawner.slashes = colorNames.Select(colorName =>
        {
            var slash = new GameObject().AddComponent<Slash>();
            // Three tally marks per colour, as children that Slash.SetCount finds through
            // GetComponentsInChildren; a count of 3 or more shows all three.
            for (var i = 0; i < 3; i++)
                Ui(colorName + "-tally", slash.gameObject);
            return slash;
        }).ToArray();
        spawner.pausedGo = new GameObject();
        spawner.pauseMenuItems = new[] { Ui("resume", spawner.pausedGo), Ui("restart", spawner.pausedGo), Ui("main-menu", spawner.pausedGo) };
        spawner.endSprites = colorNames.Select(name => Ui(name + "-wins-the-round")).ToArray();
        spawner.finalSprites = colorNames.Select(name => Ui(name + "-wins-the-match")).ToArray();
        spawner.pressAnyKey = Ui("press-any-key");
        spawner.pressEnter = Ui("press-enter-to-skip");
    }

    static SpriteRenderer Ui(string spriteName, GameObject parent = null)
    {
        var renderer = Child(parent).AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(spriteName);
        ui.Add(renderer);
        return renderer;
    }

    static GameObject Child(GameObject parent)
    {
        var go = new GameObject();
        // Tests through Object's bool conversion, so a null or destroyed parent leaves the new
        // object at the root.
        if (parent)
            go.transform.parent = parent.transform;
        return go;
    }

    static GameObject SpiderPrefab()
    {
        var go = new GameObject();
        var body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        // Brings a full lunge to rest within the web.
        body.drag = 20;
        body.angularDrag = 5;
        body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX |
                           RigidbodyConstraints.FreezeRotationY;
        // Scaled by the object's x scale, a radius of 2 makes two unscaled spiders meet when their
        // centres come closer than 4.
        go.AddComponent<Collider>().radius = 2;
        go.AddComponent<TrailRenderer>();
        go.AddComponent<ParticleSystem>();
        go.AddComponent<AudioSource>();
        var spider = go.AddComponent<Spider>();
        spider.playerControlled = false;
        spider.bodies = Enumerable.Range(0, 8).Select(i => new Sprite("body-" + i)).ToArray();
        spider.bodySpriteRenderer = Child(go).AddComponent<SpriteRenderer>();
        spider.crunches = new[] { new AudioClip("crunch", 0.3f) };
        spider.impacts = new[] { new AudioClip("impact", 0.3f) };
        spider.jumps = new[] { new AudioClip("jump", 0.3f) };
        spider.lunges = new[] { new AudioClip("lunge", 0.5f) };
        spider.chargeClip = new AudioClip("charge", 1);
        // Four legs a side, at local x -1 and 1, with local y 1.5, 0.5, -0.5 and -1.5.
        for (var i = 0; i < 4; i++)
        {
            spider.lLegs[i] = LegOf(go, new Vector3(-1, 1.5f - i, 0));
            spider.rLegs[i] = LegOf(go, new Vector3(1, 1.5f - i, 0));
        }
        return go;
    }

    static Leg LegOf(GameObject spider, Vector3 localPosition)
    {
        var go = Child(spider);
        go.transform.localPosition = localPosition;
        go.AddComponent<Animator>();
        return go.AddComponent<Leg>();
    }

    static GameObject PowerUpPrefab()
    {
        var go = new GameObject();
        // useGravity keeps its default of true, so a power-up dropped at z = -5 moves along +z
        // toward the web plane under Register's gravity.
        go.AddComponent<Rigidbody>();
        var trigger = go.AddComponent<Collider>();
        trigger.radius = 1;
        trigger.isTrigger = true;
        go.AddComponent<ParticleSystem>();
        // Random.Range(0, 2) gives 0 or 1, so each new power-up is one kind or the other with even
        // odds.
        PowerUp powerUp = UnityEngine.Random.Range(0, 2) == 0 ? go.AddComponent<SpeedUpPowerUp>() : go.AddComponent<StrengthPowerUp>();
        powerUp.fillColor = new Gradient();
        return go;
    }

    /// <summary>
    /// One line: the time, the web's death distance, the spiders alive, the player's spider, the scores and the
    /// UI sprites shown now.
    /// </summary>
    public static string Status(float seconds)
    {
        // GD.chosenSpider must be set before this is called, since its transform is read without a
        // null check.
        Spider player = GD.chosenSpider;
        Vector3 position = player.transform.position;
        // The fader made by GameManager.shared is not in ui, so it is added here; only renderers
        // that are enabled and not fully transparent count as shown.
        var shown = ui.Concat(UnityEngine.Object.FindObjectsOfType<GameManager>().Select(m => m.GetComponent<SpriteRenderer>()))
            .Where(r => r.enabled && r.color.a > 0).Select(r => r.sprite.name);
        return $"{seconds:0.0}s web {WebCreator.shared.DeathDistance():0.0} alive {GD.aliveSpiderCount} " +
               $"player ({position.x:0.0}, {position.y:0.0}) {(player.alive ? "alive" : "dead")} " +
               $"scores {string.Join(",", GD.scores)} shown {string.Join(" ", shown)}";
    }
}
