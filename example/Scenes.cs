// The host's part, standing in for the Unity scenes and prefabs: it builds Menu, SampleScene and
// Endless in code from the real scripts, with plain values. Art and sound are blank.
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public static class Scenes
{
    /// <summary>
    /// Serves twice: as the player's layer, and as 1 &lt;&lt; 8 = 256, the only bit of the enemies'
    /// whatIsPlayer mask, so one change moves both.
    /// </summary>
    public const int PlayerLayer = 8;

    /// <summary>
    /// Registration order is the build index (Menu 0, SampleScene 1, Endless 2), because the engine
    /// finds scenes by list position for Application.loadedLevel and LoadLevel and by name for
    /// SceneManager.LoadScene.
    /// </summary>
    public static void Register()
    {
        Engine.Register("Menu", Menu);
        Engine.Register("SampleScene", () => Level(false));
        Engine.Register("Endless", () => Level(true));
    }

    static void Menu()
    {
        Add<ButtonPlay>(Button("Play", 0, 1));
        Add<ButtonExit>(Button("Exit", 0, -1));
        Make("Main Camera").AddComponent<Camera>();
    }

    /// <summary>
    /// endless picks the Endless generator over MapGeneration and leaves out the shotgun room; the
    /// rest is built the same for both scenes.
    /// </summary>
    static void Level(bool endless)
    {
        var cam = Make("Main Camera").AddComponent<Camera>();

        GameObject level0 = Make("Level0");
        GameObject level0Camera = Make("Level0 Camera", 0, 0, level0.transform);
        level0Camera.AddComponent<CinemachineVirtualCamera>();
        Box("Exit", 0, 5, 4, 1, level0.transform, "Exit");
        Make("Return Point", 0, 3, level0.transform);

        GameObject player = Box("Player", 0, 0, 1, 1, null, "Player");
        player.layer = PlayerLayer;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<AudioSource>();
        // All three fire points sit 0.8 above the player's centre; FirePoint1 and FirePoint2
        // differ only in being turned 12 degrees each way about z.
        Transform firePoint = Make("FirePoint", 0, .8f, player.transform).transform;
        Transform firePoint1 = Make("FirePoint1", 0, .8f, player.transform).transform;
        firePoint1.rotation = Quaternion.Euler(0, 0, 12);
        Transform firePoint2 = Make("FirePoint2", 0, .8f, player.transform).transform;
        firePoint2.rotation = Quaternion.Euler(0, 0, -12);

        GameObject ammoIcon = Make("Ammo Icon");
        ammoIcon.SetActive(false);
        GameObject dashBar = Make("Dash Cooldown");
        dashBar.transform.localScale = new Vector3(1.8f, .35f, 1);

        GameObject mapGenerator = Make("MapGenerator");
        mapGenerator.AddComponent<AudioSource>();
        // The death text starts active but fully transparent (alpha 0), while the menus and
        // buttons below start inactive.
        TextMeshProUGUI deathText = Text("Death Text", "You died");
        deathText.color = new Color(1, 1, 1, 0);
        // Each button gets its script from Add before Hidden deactivates it; the three stand at x
        // 100, at y 1, 0 and -1, far from the rooms, whose walls are at most 12 from the centre.
        Add<PauseGame>(mapGenerator, ("pauseMenu", Hidden(Make("Pause Menu"))), ("deathMenu", Hidden(Make("Death Menu"))),
            ("resumeText", Hidden(Add<ButtonResume>(Button("Resume", 100, 1)).gameObject)), ("deathText", deathText),
            ("restartText", Hidden(Add<ButtonRestart>(Button("Restart", 100, 0)).gameObject)),
            ("exitText", Hidden(Add<ButtonExit>(Button("Exit Button", 100, -1)).gameObject)));

        // One Prefabs holds a single obstacle, enemy, buckshot and armor template, shared by every
        // room generator built below.
        var p = new Prefabs();
        // Each pair names a field of the generator script; Add looks it up with GetField, so a
        // name the script lacks gives null there and the call throws.
        var maps = new List<(string, object)> { ("map", Room("Map", p)), ("darkRoom", Room("Dark Room", p)),
            ("bigRoom", Room("Big Room", p, 12)), ("bossMap1", BossRoom(p)), ("player", player) };
        if (endless)
            Add<Endless>(mapGenerator, maps.ToArray());
        else
        {
            maps.Add(("shotgunMap", Room("Shotgun Map", p, 10, true)));
            Add<MapGeneration>(mapGenerator, maps.ToArray());
        }

        Add<PlayerMovement>(player, ("HpChart", Text("Health", "Health: 2/3")), ("mapGen", mapGenerator), ("damageOverlay", Make("Damage Overlay")),
            ("dashCooldownDisplay", dashBar), ("cam", cam), ("rotationSpeed", 10f));
        Add<PlayerShooting>(player, ("bulletPrefab", Bullet("Bullet", true, false, 10)), ("firePoint", firePoint), ("bulletForce", 1000f));
        Add<Shotgun>(player, ("bulletPrefab", Bullet("Pellet", true, true, 10)), ("ammoIcon", ammoIcon), ("firePoint", firePoint),
            ("firePoint1", firePoint1), ("firePoint2", firePoint2), ("AmmoChart", Text("Ammo", "Bullets: Infinite")),
            ("AmmoReserveChart", Text("Reserve", "0")), ("bulletForce", 1000f));
        Add<Teleport>(player, ("Level0", level0), ("camera", level0Camera));
    }

    class Prefabs
    {
        /// <summary>
        /// Each field builds its template once, when Prefabs is constructed, and marks it a prefab.
        /// </summary>
        public GameObject obstacle = Prefab(Box("Obstacle", 0, 0, 1, 1, null, "Wall"));
        public GameObject enemy = Enemy();
        public GameObject buckshot = Prefab(Pickup("Buckshot", 0, 0, null));
        public GameObject armor = Prefab(Add<DestroyObject>(Box("Armor", 0, 0, .5f, .5f, null, "Armor")).gameObject);
    }

    //children: 0 landing from below, 1 landing from above, 2 camera, 3 and 4 doors, then Exit, Entrance, walls, spawn point
    static GameObject Room(string name, Prefabs p, float halfWidth = 10, bool shotgun = false)
    {
        GameObject room = RoomFrame(name);
        Box("Exit", 0, 7, 4, 1, room.transform, "Exit");
        Box("Entrance", 0, -7, 4, 1, room.transform, "Entrance");
        // Walls 14 tall centred at y 0 reach from -7 to 7, the rows of Exit and Entrance;
        // halfWidth 12 for Big Room sets them 24 apart instead of 20.
        Box("Wall Left", -halfWidth, 0, 1, 14, room.transform, "Wall");
        Box("Wall Right", halfWidth, 0, 1, 14, room.transform, "Wall");
        // In the shotgun room Enemy Spot is made before Spawn Point and the pickup after it, so
        // the children from index 9 on differ from the other rooms.
        if (shotgun)
            Make("Enemy Spot", 0, 3.5f, room.transform);
        GameObject spawnPoint = Make("Spawn Point", 0, 0, room.transform);
        if (shotgun)
            Pickup("Buckshot", 0, -4, room.transform);
        Add<RandomObstacleGeneration>(room, ("obstaclePrefab", p.obstacle), ("enemyPrefab", p.enemy), ("buckshotPrefab", p.buckshot),
            ("armorPrefab", p.armor), ("spawnPoint", spawnPoint.transform), ("isShotgunLevel", shotgun));
        return room;
    }

    /// <summary>
    /// The root is marked a prefab first; the landings, camera and doors are its children, so
    /// Engine.Clone copies them with it.
    /// </summary>
    static GameObject RoomFrame(string name)
    {
        GameObject room = Prefab(Make(name));
        room.AddComponent<AudioSource>();
        Make("Landing Up", 0, -5, room.transform);
        Make("Landing Down", 0, 5, room.transform);
        Hidden(Make("Virtual Camera", 0, 0, room.transform)).AddComponent<CinemachineVirtualCamera>();
        Make("Door Left", -1, 6.5f, room.transform).AddComponent<HingeJoint2D>();
        Make("Door Right", 1, 6.5f, room.transform).AddComponent<HingeJoint2D>();
        return room;
    }

    /// <summary>
    /// Unlike Room it has no Exit or side walls: only an Entrance, the boss with its fire points,
    /// the end objects and a trigger band.
    /// </summary>
    static GameObject BossRoom(Prefabs p)
    {
        GameObject room = RoomFrame("Boss Map");
        Box("Entrance", 0, -7, 4, 1, room.transform, "Entrance");
        GameObject boss = Box("Boss", 0, 6, 2, 2, room.transform, "Boss");
        boss.AddComponent<Rigidbody2D>();
        boss.AddComponent<AudioSource>();
        boss.AddComponent<Light2D>();
        var firePoints = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            //fire point 1 faces the boss's up, the others right, down and left
            float angle = i * 90 - 90;
            Quaternion turn = Quaternion.Euler(0, 0, angle);
            GameObject firePoint = Make("FirePoint" + i, 0, 0, boss.transform);
            // Make left it at the origin; this puts it on a circle of radius 1.5 round the boss,
            // in world coordinates.
            firePoint.transform.position = boss.transform.position + turn * new Vector3(0, 1.5f, 0);
            firePoint.transform.rotation = turn;
            firePoints.Add(firePoint);
        }
        GameObject endText = Hidden(Text("EndText", "The End", room.transform).gameObject);
        GameObject backToMenu = Hidden(Box("Back To Menu", 4, -5, 1, 1, room.transform, "Menu"));
        GameObject bigShot = Bullet("Big Shot", false, false, 1);
        bigShot.AddComponent<Light2D>();
        Add<ChargeLight>(bigShot);
        Add<Boss>(boss, ("bulletPrefab", Bullet("Boss Bullet", false, false, 1)), ("bigShotPrefab", bigShot), ("myMap", room),
            ("EndText", endText), ("backToMenu", backToMenu), ("firePoints", firePoints));
        // Box already added the collider, so GetComponent finds it to make the 20-wide band a
        // trigger.
        GameObject trigger = Box("Boss Trigger", 0, -2, 20, 1, room.transform);
        trigger.GetComponent<BoxCollider2D>().isTrigger = true;
        Add<BossActivationTrigger>(trigger, ("boss", boss));
        // No prefabs or spawn point are passed here; a Transform field such as spawnPoint left
        // unset is filled by Add with the room's own Transform.
        Add<RandomObstacleGeneration>(room, ("enemiesInMap", 1), ("CreateEnemies", false), ("CreateObstacles", false));
        return room;
    }

    static GameObject Enemy()
    {
        // The enemy ends with two BoxCollider2D: the 1 by 1 box from Box and this 3 by 3 trigger,
        // reaching one unit past each side.
        GameObject enemy = Prefab(Box("Enemy", 0, 0, 1, 1, null, "Enemy"));
        var reach = enemy.AddComponent<BoxCollider2D>();
        reach.size = new Vector2(3, 3);
        reach.isTrigger = true;
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<AudioSource>();
        // Hp 20 is twice the damage of 10 set on the player's Bullet and Pellet; enemy bullets
        // carry damage 1.
        Add<EnemyAi>(enemy, ("bulletPrefab", Bullet("Enemy Bullet", false, false, 1)), ("bloodPrefab", Prefab(Make("Blood"))),
            ("shotgunBloodPrefab", Prefab(Make("Shotgun Blood"))), ("firePoint", Make("FirePoint", 0, .8f, enemy.transform)),
            ("closeRange", 6f), ("speed", 1f), ("Hp", 20f), ("whatIsPlayer", new LayerMask { value = 1 << PlayerLayer }));
        return enemy;
    }

    static GameObject Bullet(string name, bool players, bool pellet, int damage)
    {
        GameObject bullet = Prefab(Box(name, 0, 0, .2f, .2f, null));
        bullet.AddComponent<Rigidbody2D>();
        Add<BulletController>(bullet, ("damage", damage), ("isPlayers", players), ("isPellet", pellet));
        return bullet;
    }

    static GameObject Pickup(string name, float x, float y, Transform parent)
    {
        // The tag is the pickup's name, so Buckshot pickups carry the tag Buckshot.
        GameObject pickup = Box(name, x, y, .5f, .5f, parent, name);
        Add<DestroyObject>(pickup);
        Add<ConstantRotation>(pickup, ("rotationSpeed", 1f));
        return pickup;
    }

    static GameObject Button(string name, float x, float y)
    {
        GameObject button = Box(name, x, y, 2, .8f, null);
        button.transform.localScale = new Vector3(.125f, .035f, 1);
        return button;
    }

    static TextMeshProUGUI Text(string name, string text, Transform parent = null)
    {
        var tmp = Make(name, 0, 0, parent).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    static GameObject Box(string name, float x, float y, float width, float height, Transform parent, string tag = "Untagged")
    {
        GameObject box = Make(name, x, y, parent);
        box.tag = tag;
        box.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return box;
    }

    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null)
    {
        // The parent is set before the position, and x, y go to position, not localPosition; room
        // children are made while their root sits at the origin, so the two agree there.
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    static GameObject Hidden(GameObject o)
    {
        o.SetActive(false);
        return o;
    }

    static GameObject Prefab(GameObject root)
    {
        Engine.Prefab(root);
        return root;
    }

    //adds a script and sets its fields by name; the ones left empty get the object's own component, or a clip named after them
    static T Add<T>(GameObject o, params (string field, object value)[] values) where T : Component, new()
    {
        // The script is added first, then the named fields are set, then the empty ones are
        // filled, so explicit values are never overwritten.
        var script = o.AddComponent<T>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var (field, value) in values)
            typeof(T).GetField(field, flags).SetValue(script, value);
        foreach (FieldInfo f in typeof(T).GetFields(flags))
            if (f.GetValue(script) is null && f.FieldType == typeof(AudioClip))
                f.SetValue(script, new AudioClip { name = f.Name });
            else if (f.GetValue(script) is null && typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(script, typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(f.FieldType).Invoke(o, null));
        return script;
    }
}
