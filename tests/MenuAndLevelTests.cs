/*
 * Plays the menu, the room generation and travel between rooms through the Play helpers. MenuTests
 * and EndlessTests load their own scenes, and the others use SampleScene.
 * GenerationTests.AssertRooms is shared by SampleScene and Endless, so the two differ only in
 * whether room 2 must be the shotgun room. TravelTests moves the player with Stand and held keys
 * and reads its y, the active cameras and the door motors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Loads the Menu scene instead of Play's default SampleScene.
    /// </summary>
    public MenuTests() : base("Menu") { }

    [Fact]
    public void HoverGrowsPlayAndAClickThereLoadsSampleScene()
    {
        Transform play = GameObject.Find("Play").transform;
        // The mouse at (0, 1) is over Play: after one frame its scale grows to (0.15, 0.05, 1),
        // and with the mouse away at (5, 5) it returns to (0.125, 0.035, 1).
        Mouse(0, 1);
        Wait(.04f);
        Assert.Equal(new Vector3(.15f, .05f, 1), play.localScale);
        Mouse(5, 5);
        Wait(.04f);
        Assert.Equal(new Vector3(.125f, .035f, 1), play.localScale);
        Mouse(0, 1);
        Press(KeyCode.Mouse0, .04f);
        Assert.Contains("scene SampleScene", Engine.output);
    }

    [Fact]
    public void ExitQuitsAndAClickOffBothButtonsDoesNothing()
    {
        // A click at (5, 0) hits neither button, so no line at all is written.
        Mouse(5, 0);
        Press(KeyCode.Mouse0, .1f);
        Assert.Empty(Engine.output);
        Mouse(0, -1);
        Press(KeyCode.Mouse0, .04f);
        Assert.True(Engine.quit);
        // Quitting writes "quit" as the last output line.
        Assert.Equal("quit", Engine.output.Last());
    }
}

public class GenerationTests : Play
{
    [Fact]
    public void ThirteenRoomsWithTheShotgunRoomAtY120AndTheBossRoom() => AssertRooms(true);

    //rooms at 40 … 520 and 580, fixed kinds below 200 and at 520, a random kind between; basic and big rooms there get a pickup
    internal static void AssertRooms(bool shotgun)
    {
        // Fourteen maps: rooms 0 to 12 and the boss room last.
        Assert.Equal(14, Player.GetComponent<Teleport>().generatedMaps.Count);
        for (int i = 0; i < 14; i++)
        {
            GameObject room = Room(i);
            // Room i of the first thirteen stands at 40 + 40 i, so room 2 is at 120 and room 12 at
            // 520.
            Assert.Equal(i < 13 ? 40 + 40 * i : 580f, room.transform.position.y);
            // Child 2 of each room is the camera that Teleport lists at the same index.
            Assert.Same(room.transform.GetChild(2).gameObject, Camera(i));
            // Pickups belong to a room when they lie within 10 units of its y; rooms are 40 apart,
            // so none is counted twice.
            int pickups = All("Buckshot(Clone)").Concat(All("Armor(Clone)")).Count(p => Mathf.Abs(p.transform.position.y - room.transform.position.y) < 10);
            if (i == 13)
                Assert.Equal("Boss Map(Clone)", room.name);
            else if (i == 2 && shotgun)
                Assert.Equal("Shotgun Map(Clone)", room.name);
            else if (i < 4 || i == 12)
                Assert.Equal("Map(Clone)", room.name);
            else
            {
                // Rooms 4 to 11 may be any of three kinds: a dark room gets no pickup, and the
                // other two get exactly one.
                Assert.Contains(room.name, new[] { "Map(Clone)", "Dark Room(Clone)", "Big Room(Clone)" });
                Assert.Equal(room.name == "Dark Room(Clone)" ? 0 : 1, pickups);
                continue;
            }
            Assert.Equal(0, pickups);
        }
    }

    [Fact]
    public void RoomsHoldObstaclesAndOneOrTwoEnemiesCountedInEnemiesInMap()
    {
        for (int i = 0; i < 13; i++)
        {
            GameObject room = Room(i);
            EnemyAi[] enemies = Enemies(room);
            // Room 2 holds one extra enemy, with speed and closeRange 0 and placed at the room's
            // child 9, besides its one or two moving enemies.
            int stationary = i == 2 ? 1 : 0;
            Assert.InRange(enemies.Length - stationary, 1, 2);
            Assert.Equal(enemies.Length, room.GetComponent<RandomObstacleGeneration>().enemiesInMap);
            // Each room also holds two to four Obstacle(Clone) objects within 10 units of its y.
            Assert.InRange(All("Obstacle(Clone)").Count(o => Mathf.Abs(o.transform.position.y - room.transform.position.y) < 10), 2, 4);
            Assert.Equal(stationary, enemies.Count(e => e.speed == 0 && e.closeRange == 0 && e.transform.position.Equals(room.transform.GetChild(9).position)));
        }
        // The boss room holds no Enemy(Clone), yet its enemiesInMap is 1.
        Assert.Empty(Enemies(Room(13)));
        Assert.Equal(1, Room(13).GetComponent<RandomObstacleGeneration>().enemiesInMap);
    }

    [Fact]
    public void SpawnItemNeverLandsOnAWall()
    {
        // Forty SpawnItem calls on room 0; for each pickup a circle of radius 1 is checked, up to
        // ten colliders deep, and none may be tagged Wall.
        for (int i = 0; i < 40; i++)
            Room(0).GetComponent<RandomObstacleGeneration>().SpawnItem();
        foreach (GameObject item in All("Buckshot(Clone)").Concat(All("Armor(Clone)")))
        {
            var near = new Collider2D[10];
            int count = Physics2D.OverlapCircle(item.transform.position, 1, new ContactFilter2D(), near);
            Assert.DoesNotContain(near.Take(count), c => c.tag == "Wall");
        }
    }
}

public class EndlessTests : Play
{
    public EndlessTests() : base("Endless") { }

    /// <summary>
    /// With shotgun false, room 2 falls under the fixed-kind rule and must be a plain Map(Clone)
    /// without a pickup.
    /// </summary>
    [Fact]
    public void EndlessMakesTheSameRoomsWithoutTheShotgunRoom() => GenerationTests.AssertRooms(false);
}

public class TravelTests : Play
{
    [Fact]
    public void ExitAndEntranceMoveThePlayerAndTheCameraBetweenRooms()
    {
        Teleport teleport = Player.GetComponent<Teleport>();
        // From the start, 3 s of W brings the player to y 35–36, with room 0's camera on, the
        // starting camera off and both doors of room 0 at -300.
        Press(KeyCode.W, 3);
        Assert.InRange(Player.transform.position.y, 35, 36);
        Assert.True(Camera(0).activeSelf);
        Assert.False(teleport.camera.activeSelf);
        Assert.Equal(-300, Motor(Room(0), 3));
        Assert.Equal(-300, Motor(Room(0), 4));

        Clear(Room(0));
        // After room 0 is cleared, its child 5 sends the player to y 75 in room 1, whose camera
        // turns on and follows the player.
        Stand(Room(0).transform.GetChild(5).position);
        Assert.Equal(75, Player.transform.position.y);
        Assert.True(Camera(1).activeSelf);
        Assert.False(Camera(0).activeSelf);
        Assert.Same(Player.transform, Camera(1).GetComponent<Cinemachine.CinemachineVirtualCamera>().Follow);

        Clear(Room(1));
        // One second of S goes back down to y 44–45, and room 0's camera takes over again.
        Press(KeyCode.S, 1);
        Assert.InRange(Player.transform.position.y, 44, 45);
        Assert.True(Camera(0).activeSelf);
        Assert.False(Camera(1).activeSelf);

        // Room 0's child 6 returns the player to Level0's child 2 and turns the Teleport camera
        // back on.
        Stand(Room(0).transform.GetChild(6).position);
        Assert.Equal(GameObject.Find("Level0").transform.GetChild(2).position, Player.transform.position);
        Assert.True(teleport.camera.activeSelf);
        Assert.False(Camera(0).activeSelf);
    }

    [Fact]
    public void ExitDoesNothingWhileTheRoomsEnemiesLive()
    {
        Climb(0);
        Stand(Room(0).transform.GetChild(5).position);
        Wait(.1f);
        // While room 0's enemies live, the exit leaves the player standing at y 47 instead of
        // sending it to 75.
        Assert.Equal(47, Player.transform.position.y);
    }

    [Fact]
    public void TheLastEnemysDeathOpensTheDoorsAndTheExit()
    {
        Climb(0);
        EnemyAi[] enemies = Enemies(Room(0));
        // Enemies die one at a time with a frame between them; the door stays at -300 until the
        // last one dies.
        foreach (EnemyAi enemy in enemies)
        {
            Assert.Equal(-300, Motor(Room(0), 3));
            enemy.TakeDamage(20, false);
            Wait(.02f);
        }
        Assert.Equal(enemies.Length, Heard("sound death"));
        Assert.Equal(180, Motor(Room(0), 3));
        Assert.Equal(180, Motor(Room(0), 4));
        Stand(Room(0).transform.GetChild(5).position);
        Assert.Equal(75, Player.transform.position.y);
    }
}
