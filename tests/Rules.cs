/*
 * Checks edge rules under the job tests: the lunge floor and cap, the wrapping pause selection,
 * the AI giving up dead targets, and power-ups falling off the web.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rules that the jobs rest on, where a fault would hide.</summary>
public class Rules : Play
{
    [Fact]
    public void ATapStillLungesAtTheMinimumAChargeCapsAtOneSecondAndChargingTakesNoStep()
    {
        StartRound();
        Frames(1, KeyCode.Space);
        Frames(1);
        // A single-frame tap still lunges at 53 to 54.
        Assert.InRange(Velocity(Player).y, 53, 54);
        Frames(60);
        Frames(10, KeyCode.Space);
        // While Space is held, F takes no step, so velocity stays near zero.
        Engine.Frame(KeyCode.Space, KeyCode.F);
        Assert.True(Velocity(Player).magnitude < 0.1f);
        // Ninety-one frames of hold, past the one-second cap, give 533 to 534.
        Frames(80, KeyCode.Space);
        Frames(1);
        Assert.InRange(Velocity(Player).magnitude, 533, 534);
    }

    [Fact]
    public void ThePauseSelectionWrapsBothWays()
    {
        StartRound();
        SpriteRenderer[] items = SpiderSpawner.shared.pauseMenuItems;
        Press(KeyCode.Escape);
        Press(KeyCode.UpArrow);
        // The selected item is drawn at alpha 1 and the others at 0.5. Up from the first wraps to
        // the last, and Down from the last wraps back to the first.
        Assert.Equal(new[] { 0.5f, 0.5f, 1 }, items.Select(item => item.color.a));
        Press(KeyCode.DownArrow);
        Assert.Equal(new[] { 1, 0.5f, 0.5f }, items.Select(item => item.color.a));
    }

    [Fact]
    public void TheAiDropsADeadSpiderOrADeadPowerUpAsItsTarget()
    {
        StartRound();
        Frames(200);
        Spider[] ai = GD.spiders.Where(s => s.alive && !s.playerControlled).ToArray();
        Spider hunter = ai[0];
        ai[1].alive = false;
        hunter.target = ai[1].gameObject;
        // Within one frame the hunter drops its dead target for a live spider.
        Frames(1);
        Assert.NotSame(ai[1].gameObject, hunter.target);
        Assert.True(hunter.target.GetComponent<Spider>().alive);

        GD.SpawnPowerUp(new Vector3(0, 0, -50));
        PowerUp powerUp = GD.powerUps[^1];
        // The power-up is dropped from the list and marked dead, so the hunter must abandon it as
        // a target.
        GD.powerUps.Remove(powerUp);
        powerUp.alive = false;
        hunter.target = powerUp.gameObject;
        Frames(1);
        Assert.NotSame(powerUp.gameObject, hunter.target);
    }

    [Fact]
    public void APowerUpBeyondTheWebFallsAwayAndCountsAsDead()
    {
        Frames(1);
        GD.SpawnPowerUp(new Vector3(50, 0, -5));
        PowerUp powerUp = GD.powerUps[^1];
        // Spawned outside the web, the power-up is dead and has fallen past z = 1 after 120
        // frames.
        Frames(120);
        Assert.False(powerUp.alive);
        Assert.True(powerUp.transform.position.z > 1);
    }
}
