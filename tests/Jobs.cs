/*
 * Plays the game's scene frame by frame with held or pressed keys, then checks what it produced
 * through the scene's spiders, the spawner's sprites, the camera and the shared static fields.
 * Each test starts from a freshly loaded scene with scores at zero, and uses the base class
 * helpers to advance frames, press a key for one frame, wait until the round turns active, or kill
 * every spider but one. Because that state is static and survives reloads, tests that change
 * scores or reload the scene depend on running alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, through Scene1 and frames with keys.</summary>
public class Jobs : Play
{
    [Fact]
    public void AnimationHelperMovesThenCallsBackAndWaitsStallWhilePaused()
    {
        var go = new GameObject();
        var calls = 0;
        // The half-second move must not finish within the first 20 frames: x stays strictly
        // between 0.1 and 2.9 and the callback has not run. After 20 more frames, x is exactly 3
        // and the callback has run once.
        AnimationHelper.AnimatePosition(go, new Vector3(3, 0, 0), 0.5f, () => calls++);
        Frames(20);
        Assert.InRange(go.transform.localPosition.x, 0.1f, 2.9f);
        Assert.Equal(0, calls);
        Frames(20);
        Assert.Equal(3, go.transform.localPosition.x);
        Assert.Equal(1, calls);

        AnimationHelper.Wait(1, () => calls++);
        // With time scale at zero, the one-second wait makes no progress over 120 frames. Once the
        // scale is back to 1, 62 frames are enough for it to finish.
        Time.timeScale = 0;
        Frames(120);
        Assert.Equal(1, calls);
        Time.timeScale = 1;
        Frames(62);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void RoundStartsWithTheSpidersOnTheRingAndTurnsActiveAfterTheIntro()
    {
        // These choices must be set before the first frame wakes the scene, because the spawner
        // reads them when it builds the ring.
        GD.playerColor = 2;
        GD.playerBody = 5;
        Frames(1);
        Assert.Equal(8, GD.spiders.Count);
        for (var i = 0; i < 8; i++)
        {
            // Spider i sits 40 units below the centre, rotated by (i - 2) * 45 degrees. For i = 2
            // the angle is 0, giving (0, -40, 0), which is the chosen colour's spot; i = 4 turns
            // 90 degrees to (40, 0, 0).
            Vector3 expected = Quaternion.Euler(0, 0, (i - 2) * 45) * new Vector3(0, -40, 0);
            Assert.True(Vector3.Distance(expected, GD.spiders[i].transform.position) < 0.01f);
            Assert.Equal(GD.colors[i], SpiderSpawner.shared.slashes[i].color);
        }
        // Colour index 2 picks the spider at the bottom of the ring, and it faces up.
        Assert.Same(GD.spiders[2], Player);
        Assert.True(Player.playerControlled);
        Assert.Equal("body-5", Player.bodySpriteRenderer.sprite.name);
        Assert.Equal(1, Player.transform.up.y, 3);
        // The intro lasts longer than 150 frames but no more than 170.
        Frames(150);
        Assert.False(GD.active);
        Frames(20);
        Assert.True(GD.active);
    }

    [Fact]
    public void LegKeysTurnAndStepThePlayersSpiderOnceTheGameIsActive()
    {
        Frames(1);
        // Before the game turns active, a leg key moves nothing.
        Press(KeyCode.F);
        Frames(10);
        Assert.Equal(new Vector3(0, -40, 0), Player.transform.position);
        StartRound();
        // Once the round is active, F turns the spider so that its up vector leans toward +x, and
        // it steps up from y = -40.
        Press(KeyCode.F);
        Frames(10);
        Assert.True(Player.transform.up.x > 0.05f);
        Assert.True(Player.transform.position.y > -39.8f);
        var turned = Player.transform.up.x;
        // J followed by K turns it back by more than 0.05 in up.x.
        Press(KeyCode.J);
        Press(KeyCode.K);
        Frames(10);
        Assert.True(Player.transform.up.x < turned - 0.05f);
    }

    [Fact]
    public void SpaceHeldThenReleasedLungesForwardHarderAfterALongerHold()
    {
        StartRound();
        // The lunge is read on the first frame after Space is released. The 60 frames that follow
        // let it settle before the longer hold.
        Frames(10, KeyCode.Space);
        Frames(1);
        var shortLunge = Velocity(Player).y;
        Frames(60);
        Frames(40, KeyCode.Space);
        Frames(1);
        Assert.True(shortLunge > 10);
        // A 40-frame hold must give more than three times the velocity of a 10-frame hold.
        Assert.True(Velocity(Player).y > 3 * shortLunge);
    }

    [Fact]
    public void OtherSpidersMoveByThemselvesAfterTheirDelays()
    {
        StartRound();
        var start = GD.spiders.Select(s => s.transform.position).ToArray();
        // Past the longest delay (3 s) and the longest charge (1.2 s), which ends in a lunge.
        Frames(360);
        // Load resets the player colour to 0, so spiders[0] is the player and only the other seven
        // are checked.
        for (var i = 1; i < 8; i++)
            Assert.True(Vector3.Distance(start[i], GD.spiders[i].transform.position) > 1);
    }

    [Fact]
    public void TheWebShrinksAndASpiderBeyondItDiesButNeverTheLastOne()
    {
        StartRound();
        var distance = WebCreator.shared.DeathDistance();
        Frames(60);
        // The death distance must fall by more than half a unit in 60 frames.
        Assert.True(WebCreator.shared.DeathDistance() < distance - 0.5f);

        Spider faller = GD.spiders[1];
        // One unit past the current edge on the x axis. Within 30 frames the spider is dead and
        // has fallen past z = 10.
        faller.transform.position = new Vector3(WebCreator.shared.DeathDistance() + 1, 0, 0);
        Frames(30);
        Assert.False(faller.alive);
        Assert.True(faller.transform.position.z > 10);

        Spider last = GD.spiders[2];
        // With every other spider dead, the last one survives even far outside the web.
        LeaveAlive(last);
        last.transform.position = new Vector3(0, 60, 0);
        Frames(2);
        Assert.True(last.alive);
    }

    [Fact]
    public void PowerUpsDropOntoTheWebAndASpiderThatTouchesOneEatsIt()
    {
        Frames(1);
        foreach (var speed in new[] { true, false })
        {
            // The speed kind drops at y = 20 and is eaten by spiders[1]; the strength kind drops
            // at y = -20 and is eaten by spiders[2]. Each starts at z = -5 and must settle on the
            // web at z = 0 within 90 frames.
            PowerUp powerUp = PowerUpOfKind(speed, new Vector3(0, speed ? 20 : -20, -5));
            Frames(90);
            Assert.Equal(0, powerUp.transform.position.z);
            Spider eater = GD.spiders[speed ? 1 : 2];
            eater.transform.position = powerUp.transform.position;
            Frames(1);
            Assert.DoesNotContain(powerUp, GD.powerUps);
            // Eating scales both size and mass to 1.2 and doubles the matching modifier.
            Assert.Equal(1.2f, eater.transform.localScale.x, 3);
            Assert.Equal(1.2f, eater.GetComponent<Rigidbody>().mass, 3);
            Assert.Equal(2, speed ? eater.speedModifier : eater.strengthModifier);
        }

        StartRound();
        // Waits up to 400 frames for a drop made by the game itself. The drop must still be above
        // the web (z < 0) and inside the death radius.
        for (var i = 0; i < 400 && GD.powerUps.Count == 0; i++)
            Frames(1);
        Vector3 dropped = GD.powerUps[0].transform.position;
        Assert.True(dropped.z < 0);
        Assert.True(((Vector2)dropped).magnitude < WebCreator.shared.DeathDistance());
    }

    internal static PowerUp PowerUpOfKind(bool speed, Vector3 position)
    {
        // Treats the list's last entry as the power-up just spawned, and destroys every one of the
        // wrong kind until a matching kind appears.
        while (true)
        {
            GD.SpawnPowerUp(position);
            PowerUp powerUp = GD.powerUps[^1];
            if (powerUp is SpeedUpPowerUp == speed)
                return powerUp;
            GD.DestroyPowerUp(powerUp);
        }
    }

    [Fact]
    public void ASpiderRunningIntoAnotherPushesIt()
    {
        Frames(1);
        Spider other = GD.spiders[1];
        // Places the other spider 4.5 units above the player at y = -40. Driving the player upward
        // at 100 must push it past y = -35 within 5 frames.
        other.transform.position = new Vector3(0, -35.5f, 0);
        Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 100, 0);
        Frames(5);
        Assert.True(other.transform.position.y > -35);
    }

    [Fact]
    public void TheLastSpiderWinsTheRoundAndThreeWinsTakeTheMatch()
    {
        StartRound();
        Spider winner = GD.spiders[3];
        LeaveAlive(winner);
        // Within 70 frames the winner is moved to (0, 0, -1), scores 1, gets one enabled mark in
        // its colour, and the end sprite and key prompt appear.
        Frames(70);
        Assert.True(Vector3.Distance(new Vector3(0, 0, -1), winner.transform.position) < 0.01f);
        Assert.Equal(1, GD.scores[3]);
        SpriteRenderer[] marks = SpiderSpawner.shared.slashes[3].GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal(1, marks.Count(mark => mark.enabled));
        Assert.Equal(GD.colors[3], marks[0].color);
        Assert.True(SpiderSpawner.shared.endSprites[3].enabled);
        Assert.True(SpiderSpawner.shared.pressAnyKey.enabled);

        Press(KeyCode.A);
        Frames(40);
        // Any key reloads Scene1, which destroys the old spider, so Unity's bool check is false.
        // The score carries over.
        Assert.False(winner);
        Assert.Equal("Scene1", Scene1.loaded);
        Assert.Equal(1, GD.scores[3]);

        // With two wins already recorded, this win is the third, so the final sprite shows and a
        // key loads MainMenu.
        GD.scores[3] = 2;
        StartRound();
        LeaveAlive(GD.spiders[3]);
        Frames(70);
        Assert.True(SpiderSpawner.shared.finalSprites[3].enabled);
        Press(KeyCode.A);
        Frames(40);
        Assert.Equal("MainMenu", Scene1.loaded);
    }

    [Fact]
    public void EnterSkipsToAWinnerOnceThePlayersSpiderDies()
    {
        StartRound();
        // At y = -60 the player is beyond the web and dies within one frame, which shows the Enter
        // prompt.
        Player.transform.position = new Vector3(0, -60, 0);
        Frames(1);
        Assert.True(SpiderSpawner.shared.pressEnter.enabled);
        Press(KeyCode.Return);
        // Return settles the round at once, and the score is awarded within the next two frames.
        Assert.Equal(1, GD.aliveSpiderCount);
        Frames(2);
        Assert.Equal(1, GD.scores.Sum());
    }

    [Fact]
    public void EscapePausesAndTheMenuResumesRestartsOrLeaves()
    {
        StartRound();
        SpriteRenderer[] items = SpiderSpawner.shared.pauseMenuItems;
        Press(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.False(GD.active);
        Assert.All(items, item => Assert.True(item.enabled));
        // Return on the default first item resumes play and hides the menu.
        Press(KeyCode.Return);
        Assert.Equal(1, Time.timeScale);
        Assert.All(items, item => Assert.False(item.enabled));

        Spider player = Player;
        Press(KeyCode.Escape);
        // Down selects the second item, which restarts: the old player is destroyed.
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Frames(40);
        Assert.False(player);

        // One frame lets the reloaded scene wake before pausing again.
        Frames(1);
        Press(KeyCode.Escape);
        // Up from the first item wraps to the third, which leaves to MainMenu.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return);
        Frames(40);
        Assert.Equal("MainMenu", Scene1.loaded);
    }

    [Fact]
    public void TheCameraFollowsThePlayerPullsBackOverASmallWebAndHeadsOutAtRoundEnd()
    {
        StartRound();
        Transform camera = Camera().transform;
        Player.transform.position = new Vector3(0, -20, 0);
        Frames(1);
        // With the player at y = -20, the camera sits 8 units from it in the plane. The view is 60
        // tall and 60 * 16 / 9 ≈ 106.67 wide.
        Assert.Equal(8, Vector2.Distance(camera.position, Player.transform.position), 3);
        Bounds bounds = Camera().OrthographicBounds();
        Assert.Equal(camera.position, bounds.center);
        Assert.Equal(new Vector3(60 * 16 / 9f, 60, 0), bounds.size);

        LeaveAlive(Player);
        Frames(120);
        Assert.True(camera.position.z > -52 && Mathf.Abs(camera.position.y) < 5);

        // The radius is changed after Load's frame but before the scene wakes, so the web starts
        // small.
        Load();
        Object.FindObjectsOfType<WebCreator>()[0].startRadius = 20;
        Frames(150);
        camera = Camera().transform;
        // Over the small web, the camera centres itself between z = -51 and -50 and switches its
        // clip to music-2.
        Assert.True(camera.position.z > -51 && camera.position.z < -50);
        Assert.True(((Vector2)camera.position).magnitude < 0.01f);
        Assert.Equal("music-2", camera.GetComponent<AudioSource>().clip.name);
    }

    /// <summary>
    /// Returns the first camera found. Tests fetch it again after a reload because the old one is
    /// destroyed.
    /// </summary>
    static MainCamera Camera() => Object.FindObjectsOfType<MainCamera>()[0];

    [Fact]
    public void MenuCallsResetScoresAndDressASpiderWhoseLegsFollowTheKeys()
    {
        GD.scores[4] = 2;
        GD.FullReset();
        Assert.All(GD.scores, score => Assert.Equal(0, score));

        Frames(1);
        Spider spider = GD.spiders[1];
        // Body index 9 yields sprite body-1.
        spider.SetBodyIndex(9);
        spider.SetColorIndex(3);
        Assert.Equal("body-1", spider.bodySpriteRenderer.sprite.name);
        Assert.Equal(GD.colors[3], spider.bodySpriteRenderer.color);
        spider.real = false;
        // With real cleared, one frame holding F sets moving on the first left leg only.
        Engine.Frame(KeyCode.F);
        Assert.True(spider.lLegs[0].GetComponent<Animator>().GetBool("moving"));
        Assert.False(spider.rLegs[0].GetComponent<Animator>().GetBool("moving"));
    }
}
