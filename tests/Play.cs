// Plays the scenes as the program does: loads them through the stand-in, holds keys, points the mouse, runs frames.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    static Play() => Scenes.Register();

    protected Play() : this("SampleScene") { }

    protected Play(string scene)
    {
        // Keys are released first so none held by a previous test leaks into this one.
        foreach (KeyCode key in System.Enum.GetValues<KeyCode>())
            Engine.Release(key);
        Engine.quit = false;
        // Aims straight up from the start, which RifleTests relies on for bullets at x 0.
        Engine.mouse = new Vector3(0, 100, 0);
        Engine.Load(scene);
        // Lets Awake and Start run before the test; the output is then cleared so Heard counts
        // only the test's own lines.
        Wait(.1f);
        Engine.output.Clear();
    }

    protected static void Wait(float seconds) => Engine.Run(seconds);

    protected static void Press(KeyCode key, float seconds)
    {
        Engine.Hold(key);
        Wait(seconds);
        Engine.Release(key);
    }

    protected static void Mouse(float x, float y) => Engine.mouse = new Vector3(x, y, 0);

    protected static int Heard(string line) => Engine.output.Count(l => l == line);

    protected static GameObject[] All(string name) => Engine.Scene.Where(o => o.name == name && o.Live).ToArray();

    //a scene object, shown or hidden
    protected static GameObject Any(string name) => Engine.Scene.First(o => o.name == name);

    protected static GameObject Player => GameObject.Find("Player");

    protected static GameObject Room(int index) => Player.GetComponent<Teleport>().generatedMaps[index];

    protected static GameObject Camera(int index) => Player.GetComponent<Teleport>().generatedCameras[index];

    protected static EnemyAi[] Enemies(GameObject room) => All("Enemy(Clone)").Select(e => e.GetComponent<EnemyAi>()).Where(e => e.myMap == room).ToArray();

    protected static float Motor(GameObject room, int door) => room.transform.GetChild(door).GetComponent<HingeJoint2D>().motor.motorSpeed;

    //puts the player at a point, as if it had walked there, and lets a frame pass
    protected static void Stand(Vector3 point)
    {
        Player.transform.position = point;
        // One 0.02 s frame, enough for triggers at the new point to fire.
        Wait(.02f);
    }

    //kills the room's enemies (the stationary one too, or not) as the player's bullets would
    protected static void Clear(GameObject room, bool stationaryToo = true)
    {
        // Damage of 20 kills an enemy outright; passing false keeps room 2's stationary enemy
        // alive.
        foreach (EnemyAi enemy in Enemies(room).Where(e => stationaryToo || e.speed > 0))
            enemy.TakeDamage(20, false);
        Wait(.02f);
    }

    //goes up from Level0 through the Exits into the given room, clearing the rooms on the way
    protected static void Climb(int room)
    {
        Stand(GameObject.Find("Level0").transform.GetChild(1).position);
        for (int i = 0; i < room; i++)
        {
            Clear(Room(i));
            Stand(Room(i).transform.GetChild(5).position);
        }
        Wait(.02f);
    }

    //calls the room's SpawnItem until it has made a new pickup of that name
    protected static GameObject Spawn(GameObject room, string name)
    {
        GameObject[] before = All(name);
        // A call may make another kind or nothing, so it repeats; Single then demands exactly one
        // new pickup.
        while (All(name).Length == before.Length)
            room.GetComponent<RandomObstacleGeneration>().SpawnItem();
        return All(name).Except(before).Single();
    }
}
