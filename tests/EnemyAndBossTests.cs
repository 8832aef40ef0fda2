/*
 * Plays enemy, boss and pause behaviour in SampleScene through the Play helpers and reads the
 * results from Engine.output lines such as "sound shot", from component fields and from object
 * activity. Each constructor starts from the state that Play's constructor leaves: keys released,
 * the mouse at (0, 100), the scene loaded and output cleared. Time only moves through Wait and
 * Press, so every assertion is tied to the simulated seconds passed since the step before it. The
 * engine state is static and shared, so each class relies on Play reloading the scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

public class EnemyTests : Play
{
    //the player waits in room 0, cleared; the enemies of room 1 have not seen it
    public EnemyTests()
    {
        Climb(0);
        Clear(Room(0));
    }

    [Fact]
    public void AnEnemyWakesNearThePlayerTurnsFiresBurstsAndBacksAway()
    {
        EnemyAi[] enemies = Enemies(Room(1));
        // Every enemy of room 1 but the first takes 20 damage, as Clear does, so any shot heard
        // afterwards comes from enemies[0].
        foreach (EnemyAi other in enemies.Skip(1))
            other.TakeDamage(20, false);
        EnemyAi enemy = enemies[0];
        Wait(2);
        Assert.False(enemy.canSeePlayer);
        Assert.Equal(0, Heard("sound shot"));

        Vector3 start = enemy.transform.position;
        // Standing 1.8 units below the enemy brings it to see the player at once, before any time
        // passes.
        Stand(start - new Vector3(0, 1.8f, 0));
        Assert.True(enemy.canSeePlayer);
        Wait(.5f);
        // Half a second later the enemy faces down, its z angle at ±180 within a degree, and it
        // has moved 0.2 up, away from the player.
        Assert.Equal(180, Mathf.Abs(enemy.transform.rotation.ZAngle), 1f);
        Assert.Equal(start.y + .2f, enemy.transform.position.y, .05f);
        // Traced from the sighting: no shot by 0.96 s, three by 2.16 s, still three at 2.76 s and
        // six by 4.36 s, so shots come in bursts of three with a pause between.
        Wait(.46f);
        Assert.Equal(0, Heard("sound shot"));
        Wait(1.2f);
        Assert.Equal(3, Heard("sound shot"));
        Wait(.6f);
        Assert.Equal(3, Heard("sound shot"));
        Wait(1.6f);
        Assert.Equal(6, Heard("sound shot"));
    }

    [Fact]
    public void ARifleKillLeavesBlood()
    {
        EnemyAi enemy = Enemies(Room(1))[0];
        int blood = All("Blood(Clone)").Length;
        Stand(enemy.transform.position - new Vector3(0, 1.2f, 0));
        Mouse(enemy.transform.position.x, enemy.transform.position.y);
        // With the mouse on the enemy, 0.6 s of held fire kills it and adds exactly one
        // Blood(Clone).
        Press(KeyCode.Mouse0, .6f);
        Assert.False(enemy.gameObject.Live);
        Assert.Equal(blood + 1, All("Blood(Clone)").Length);
    }
}

public class BossTests : Play
{
    /// <summary>
    /// Climbs into room 13, clearing rooms 0 to 12 on the way.
    /// </summary>
    public BossTests() => Climb(13);

    [Fact]
    public void TheTriggerStartsTheBossWhoAlternatesSalvosAndChargedBigShots()
    {
        // Door 3 of the boss room runs at -300 before the fight; the other test expects 180 once
        // the boss is dead.
        Assert.Equal(-300, Motor(Room(13), 3));
        Light2D charge = GameObject.Find("Boss").GetComponent<Light2D>();
        Press(KeyCode.W, 1.6f);
        Assert.Contains("EnterTrigger", Engine.output);
        Wait(1.6f);
        Assert.Equal(0, Heard("sound smallShot"));
        Wait(3.4f);
        Assert.Equal(120, Heard("sound smallShot"));

        // Waits up to 40 s in 0.02 s steps for the first "sound bigShot", so the following waits
        // are measured from that shot.
        for (int i = 0; i < 2000 && Heard("sound bigShot") == 0; i++)
            Wait(.02f);
        Wait(.2f);
        // 0.2 s after the first big shot the boss's own light is charging; at 0.5 s it is back at
        // 0 and the single Big Shot(Clone) carries a light that is still growing 0.2 s later.
        Assert.True(charge.intensity > 0);
        Wait(.3f);
        GameObject bigShot = All("Big Shot(Clone)").Single();
        Assert.Equal(0, charge.intensity);
        float light = bigShot.GetComponent<Light2D>().intensity;
        Wait(.2f);
        Assert.True(bigShot.GetComponent<Light2D>().intensity > light);
        Wait(3.5f);
        // By about 4.2 s after the first big shot, three have been fired.
        Assert.Equal(3, Heard("sound bigShot"));
    }

    [Fact]
    public void KillingTheBossOpensTheDoorsAndShowsTheWayBackToTheMenu()
    {
        // Aims at (0, 586) from (-4, 577.2) and holds fire for at most 10 s, stopping once Find no
        // longer returns the boss.
        Mouse(0, 586);
        Stand(new Vector3(-4, 577.2f, 0));
        Engine.Hold(KeyCode.Mouse0);
        for (int i = 0; i < 500 && GameObject.Find("Boss") != null; i++)
            Wait(.02f);
        Engine.Release(KeyCode.Mouse0);
        Assert.Null(GameObject.Find("Boss"));
        Assert.Equal(180, Motor(Room(13), 3));
        Assert.Equal(180, Motor(Room(13), 4));
        Assert.True(GameObject.Find("EndText").activeSelf);
        Stand(GameObject.Find("Back To Menu").transform.position);
        // Standing on Back To Menu loads the Menu scene, which writes "scene Menu".
        Assert.Contains("scene Menu", Engine.output);
    }
}

public class PauseTests : Play
{
    /// <summary>
    /// Paused means a time scale of 0 and all four menu objects shown; resumed means 1 and all of
    /// them hidden.
    /// </summary>
    static void AssertPaused(bool paused)
    {
        Assert.Equal(paused ? 0 : 1, Time.timeScale);
        foreach (string name in new[] { "Pause Menu", "Resume", "Restart", "Exit Button" })
            Assert.Equal(paused, Any(name).activeSelf);
    }

    [Fact]
    public void EscapePausesAndResumesAndSoDoesResume()
    {
        Press(KeyCode.Escape, .04f);
        AssertPaused(true);
        // While paused, 0.5 s of W leaves the player at y 0.
        Press(KeyCode.W, .5f);
        Assert.Equal(0, Player.transform.position.y);
        Press(KeyCode.Escape, .04f);
        AssertPaused(false);

        // With the menu open, the mouse at (100, 1) is over Resume; the 0.04 s wait lets a frame
        // see the new position before the click.
        Press(KeyCode.Escape, .04f);
        Mouse(100, 1);
        Wait(.04f);
        Press(KeyCode.Mouse0, .04f);
        AssertPaused(false);
    }

    [Fact]
    public void RestartReloadsTheSceneRunningAndExitQuits()
    {
        Press(KeyCode.Escape, .04f);
        // The mouse at (100, 0) is over Restart and (100, -1) over Exit Button.
        Mouse(100, 0);
        Wait(.04f);
        Press(KeyCode.Mouse0, .04f);
        // Restart reloads SampleScene and leaves it unpaused.
        Assert.Contains("scene SampleScene", Engine.output);
        AssertPaused(false);

        Press(KeyCode.Escape, .04f);
        Mouse(100, -1);
        Wait(.04f);
        Press(KeyCode.Mouse0, .04f);
        Assert.True(Engine.quit);
    }
}
