/*
 * Plays the player's movement, dash, damage, health, pickups and both weapons in SampleScene
 * through the Play helpers. Each class starts from a freshly loaded scene; ShotgunTests and
 * BulletTests first climb into room 2 and clear it while leaving its stationary enemy alive, and
 * BulletTests also walks onto the buckshot. Results are read from Engine.output sound lines, UI
 * texts, transform values and component fields at set simulated times, so the durations passed to
 * Wait and Press carry the timing rules being checked.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void WasdMovesTheMouseTurnsAndSpaceDashes()
    {
        // The mouse at (10, 0) lies to the right, so the player faces a z angle of -90; one second
        // of D moves it about 1.5 units.
        Mouse(10, 0);
        Press(KeyCode.D, 1);
        Assert.Equal(1.5f, Player.transform.position.x, .05f);
        Assert.Equal(-90, Player.transform.rotation.ZAngle, 1f);

        Transform bar = GameObject.Find("Dash Cooldown").transform;
        Engine.Hold(KeyCode.D);
        Engine.Hold(KeyCode.Space);
        Wait(.04f);
        // Dashing doubles the walking speed of 1.5 to 3 and empties the Dash Cooldown bar.
        Assert.Equal(3, Player.GetComponent<Rigidbody2D>().velocity.x);
        Assert.InRange(bar.localScale.x, 0, .1f);
        // With Space still held, the speed is back to 1.5 at 0.54 s and still 1.5 at 1.04 s, and a
        // second dash comes by 1.64 s, so the cooldown ends somewhere between 1.04 and 1.64 s.
        Wait(.5f);
        Assert.Equal(1.5f, Player.GetComponent<Rigidbody2D>().velocity.x);
        Wait(.5f);
        Assert.Equal(1.5f, Player.GetComponent<Rigidbody2D>().velocity.x);
        Wait(.6f);
        Assert.Equal(3, Player.GetComponent<Rigidbody2D>().velocity.x);
        Assert.InRange(bar.localScale.x, 0, .1f);
        Wait(1);
        // One second after the second dash the bar has refilled to a width of 1.8.
        Assert.Equal(1.8f, bar.localScale.x, .01f);
    }

    [Fact]
    public void NoDamageWhileDashingOrInTheSecondAfterAHit()
    {
        PlayerMovement player = Player.GetComponent<PlayerMovement>();
        Engine.Hold(KeyCode.Space);
        Wait(.1f);
        // The player starts with Hp 2, so a hit 0.1 s into a dash is ignored.
        player.TakeDamage(1);
        Assert.Equal(2, player.Hp);
        Engine.Release(KeyCode.Space);
        Wait(1);
        // Of two hits in a row only the first counts (2 to 1); a hit 0.98 s later is still
        // ignored, and one at 1.02 s takes Hp to 0.
        player.TakeDamage(1);
        player.TakeDamage(1);
        Assert.Equal(1, player.Hp);
        Wait(.98f);
        player.TakeDamage(1);
        Assert.Equal(1, player.Hp);
        Wait(.04f);
        player.TakeDamage(1);
        Assert.Equal(0, player.Hp);
    }
}

public class HealthTests : Play
{
    [Fact]
    public void EnemyBulletsCostHealthUntilThePlayerDiesAndTheDeathMenuShows()
    {
        Climb(0);
        GameObject player = Player;
        EnemyAi enemy = Enemies(Room(0))[0];
        // Standing 1.2 below an enemy of room 0, it waits up to 4 s for the first hit to take Hp
        // below 2.
        Stand(enemy.transform.position - new Vector3(0, 1.2f, 0));
        for (int i = 0; i < 200 && player.GetComponent<PlayerMovement>().Hp == 2; i++)
            Wait(.02f);
        Assert.Equal("Health: 1/3", GameObject.Find("Health").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(1, Heard("sound damaged"));
        // A hit sets the pitch of MapGenerator's AudioSource to 1.1 and, 0.04 s later, the
        // player's sprite alpha to 0.2.
        Assert.Equal(1.1f, GameObject.Find("MapGenerator").GetComponent<AudioSource>().pitch);
        Wait(.04f);
        Assert.Equal(.2f, player.GetComponent<SpriteRenderer>().color.a);
        Wait(.9f);
        // Hp is still 1 at 0.94 s, inside the second after the hit.
        Assert.Equal(1, player.GetComponent<PlayerMovement>().Hp);
        Wait(.2f);
        Assert.True(GameObject.Find("Damage Overlay").transform.localScale.x > 1);

        // Waits up to 4 s until Find no longer returns the player.
        for (int i = 0; i < 200 && Player != null; i++)
            Wait(.02f);
        Assert.Null(Player);
        Wait(1);
        // One second after death the Death Text alpha is between 0.1 and 0.5, and the Death Menu
        // is still hidden; it shows by 5.5 s with Restart and Exit Button.
        float alpha = Any("Death Text").GetComponent<TextMeshProUGUI>().color.a;
        Assert.InRange(alpha, .1f, .5f);
        Assert.False(Any("Death Menu").activeSelf);
        Wait(4.5f);
        Assert.True(Any("Death Menu").activeSelf);
        Assert.True(Any("Restart").activeSelf);
        Assert.True(Any("Exit Button").activeSelf);
        // After death, Escape neither pauses nor shows the Pause Menu.
        Press(KeyCode.Escape, .04f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Any("Pause Menu").activeSelf);
    }

    [Fact]
    public void ArmourHealsByOneOnlyBelowThree()
    {
        // Spawn calls SpawnItem until a new Armor(Clone) exists; taking it lifts Hp from 2 to 3
        // and removes it.
        GameObject taken = Spawn(Room(0), "Armor(Clone)");
        Stand(taken.transform.position);
        Assert.Equal(3, Player.GetComponent<PlayerMovement>().Hp);
        Assert.Equal("Health: 3/3", GameObject.Find("Health").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(1, Heard("sound hpPickup"));
        Assert.False(taken.Live);
        // At Hp 3 a second armour is not taken and stays live.
        GameObject armor = Spawn(Room(0), "Armor(Clone)");
        Stand(armor.transform.position);
        Assert.Equal(3, Player.GetComponent<PlayerMovement>().Hp);
        Assert.True(armor.Live);
    }
}

public class RifleTests : Play
{
    [Fact]
    public void HoldingTheLeftButtonFiresABulletEveryFifthOfASecond()
    {
        // The mouse is still at Play's default (0, 100), so one second of held fire sends five
        // bullets straight up along x 0, the nearest between y 0.8 and 4.
        Press(KeyCode.Mouse0, 1);
        Assert.Equal(5, Heard("sound gunshot"));
        GameObject[] bullets = All("Bullet(Clone)");
        Assert.Equal(5, bullets.Length);
        Assert.All(bullets, b => Assert.Equal(0, b.transform.position.x, .01f));
        Assert.InRange(bullets.Min(b => b.transform.position.y), .8f, 4);
    }
}

public class ShotgunTests : Play
{
    readonly Shotgun shotgun;

    public ShotgunTests()
    {
        // Room 2's stationary enemy is left alive, and its buckshot still lies ahead of the
        // player.
        Climb(2);
        Clear(Room(2), false);
        shotgun = Player.GetComponent<Shotgun>();
    }

    string Ammo => shotgun.AmmoChart.text;

    [Fact]
    public void TheFirstBuckshotGivesTheShotgunThatFiresThreePelletsAShell()
    {
        // Walking onto the buckshot gives the shotgun with four shells and shows its ammo icon.
        Press(KeyCode.W, .3f);
        Assert.Equal("Buckshot: 4", Ammo);
        Assert.Equal("4", shotgun.AmmoReserveChart.text);
        Assert.True(shotgun.ammoIcon.activeSelf);
        Assert.Equal(1, Heard("sound shotgun"));

        // One shell gives three Pellet(Clone) objects, and the pump sound follows within 0.5 s.
        Press(KeyCode.Mouse0, .04f);
        Assert.Equal(3, All("Pellet(Clone)").Length);
        Assert.Equal("Buckshot: 3", Ammo);
        Wait(.5f);
        Assert.Equal(1, Heard("sound pump"));
        // Four more clicks: three use the last shells, and the fourth, with none left, plays
        // "sound empty" once.
        for (int i = 0; i < 4; i++)
        {
            Press(KeyCode.Mouse0, .04f);
            Wait(.5f);
        }
        Assert.Equal(0, shotgun.buckshotReserve);
        Assert.Equal(1, Heard("sound empty"));

        // Q switches to the rifle ("Bullets: Infinite") and back to the shotgun.
        Press(KeyCode.Q, .04f);
        Assert.Equal("Bullets: Infinite", Ammo);
        Assert.Equal(1, Heard("sound rifle"));
        Press(KeyCode.Q, .04f);
        Assert.Equal("Buckshot: 0", Ammo);
    }

    [Fact]
    public void LaterBuckshotAddsThreeWhileTheReserveIsAtMostFifteen()
    {
        Press(KeyCode.W, .3f);
        // A later buckshot adds three, taking the reserve from 4 to 7.
        Stand(Spawn(Room(2), "Buckshot(Clone)").transform.position);
        Assert.Equal(7, shotgun.buckshotReserve);
        Assert.Equal("7", shotgun.AmmoReserveChart.text);
        Assert.Equal(1, Heard("sound ammoPickup"));
        // At 16, above fifteen, a buckshot is neither taken nor added.
        shotgun.buckshotReserve = 16;
        GameObject buckshot = Spawn(Room(2), "Buckshot(Clone)");
        Stand(buckshot.transform.position);
        Assert.Equal(16, shotgun.buckshotReserve);
        Assert.True(buckshot.Live);
    }

    [Fact]
    public void QDoesNothingBeforeTheShotgunAndTheRifleRestsInShotgunMode()
    {
        // Before the shotgun is taken, Q keeps the rifle and plays no sound.
        Press(KeyCode.Q, .04f);
        Assert.Equal("Bullets: Infinite", Ammo);
        Assert.Equal(0, Heard("sound rifle") + Heard("sound shotgun"));
        Press(KeyCode.W, .3f);
        // After the pickup, 0.5 s of held fire in shotgun mode gives one shell's three pellets and
        // no rifle bullet.
        Press(KeyCode.Mouse0, .5f);
        Assert.Empty(All("Bullet(Clone)"));
        Assert.Equal(3, All("Pellet(Clone)").Length);
    }

    [Fact]
    public void PickupsSpinAndVanishWhenTaken()
    {
        // The scene's own Buckshot turns 25 degrees in 0.5 s.
        Transform buckshot = Any("Buckshot").transform;
        float angle = buckshot.rotation.ZAngle;
        Wait(.5f);
        Assert.Equal(angle + 25, buckshot.rotation.ZAngle, 1f);
        Press(KeyCode.W, .3f);
        Assert.False(buckshot.gameObject.Live);
    }
}

public class BulletTests : Play
{
    public BulletTests()
    {
        Climb(2);
        Clear(Room(2), false);
        // Walking onto room 2's buckshot gives the shotgun before each case.
        Press(KeyCode.W, .3f);
    }

    [Fact]
    public void BulletsLastOneSecondPelletsTwoAndWallsStopOnlyBullets()
    {
        // From (7, 115), aiming along +x: all three pellets have passed x 11 at 1.4 s and are gone
        // by 2.1 s.
        Stand(new Vector3(7, 115, 0));
        Mouse(20, 115);
        Wait(.3f);
        Press(KeyCode.Mouse0, .02f);
        Wait(1.4f);
        Assert.Equal(3, All("Pellet(Clone)").Count(p => p.transform.position.x > 11));
        Wait(.7f);
        Assert.Empty(All("Pellet(Clone)"));

        // Q switches to the rifle; a bullet fired the same way is gone within 0.3 s.
        Press(KeyCode.Q, .02f);
        Press(KeyCode.Mouse0, .02f);
        Wait(.3f);
        Assert.Empty(All("Bullet(Clone)"));

        // Aimed down at (7, 0), a bullet is still there at 0.9 s and gone by 1.1 s.
        Mouse(7, 0);
        Wait(.3f);
        Press(KeyCode.Mouse0, .02f);
        Wait(.9f);
        Assert.Single(All("Bullet(Clone)"));
        Wait(.2f);
        Assert.Empty(All("Bullet(Clone)"));
    }

    [Fact]
    public void PlayerBulletsHurtEnemiesAndTheirDeathIsCountedOnce()
    {
        EnemyAi target = Enemies(Room(2)).Single();
        int enemiesInMap = Room(2).GetComponent<RandomObstacleGeneration>().enemiesInMap, deaths = Heard("sound death");
        // From 2 above the stationary enemy, aiming down: one rifle bullet leaves it at Hp 10.
        Stand(target.transform.position + new Vector3(0, 2, 0));
        Mouse(0, 0);
        Wait(.3f);
        Press(KeyCode.Q, .02f);
        Press(KeyCode.Mouse0, .02f);
        Wait(.2f);
        Assert.Equal(10, target.Hp);
        // Back in shotgun mode one shell takes another 30, to -20, yet the death is counted once:
        // one Shotgun Blood, one death sound and enemiesInMap lowered by one.
        Press(KeyCode.Q, .02f);
        Press(KeyCode.Mouse0, .02f);
        Wait(.2f);
        Assert.Equal(-20, target.Hp);
        Assert.Single(All("Shotgun Blood(Clone)"));
        Assert.Equal(deaths + 1, Heard("sound death"));
        Assert.Equal(enemiesInMap - 1, Room(2).GetComponent<RandomObstacleGeneration>().enemiesInMap);
    }
}
