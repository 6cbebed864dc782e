using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on Scene1 as the example builds it, with scores at zero, and plays frames with keys.</summary>
public abstract class Play
{
    protected Play()
    {
        Scene1.Register();
        Load();
    }

    /// <summary>Loads Scene1 afresh; it wakes in the next frame.</summary>
    protected static void Load()
    {
        SceneManager.LoadScene("Scene1");
        Engine.Frame();
        Time.timeScale = 1;
        GD.FullReset();
        GD.playerColor = 0;
        GD.playerBody = 0;
    }

    protected static Spider Player => GD.chosenSpider;

    protected static void Frames(int count, params KeyCode[] keys)
    {
        for (var i = 0; i < count; i++)
            Engine.Frame(keys);
    }

    protected static void Press(KeyCode key)
    {
        Engine.Frame(key);
        Engine.Frame();
    }

    /// <summary>Plays the intro until the game turns active.</summary>
    protected static void StartRound()
    {
        for (var i = 0; i < 300 && !GD.active; i++)
            Engine.Frame();
        Assert.True(GD.active);
    }

    /// <summary>Kills every spider but this one, as the web does.</summary>
    protected static void LeaveAlive(Spider survivor)
    {
        foreach (var spider in GD.spiders)
            if (spider != survivor)
                spider.alive = false;
    }

    protected static Vector3 Velocity(Spider spider) => spider.GetComponent<Rigidbody>().velocity;
}
