// Play: the scene "Main" built in code, as Unity's editor would hold it: its objects, the inspector's values and the prefabs.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class MainScene
{
    /// <summary>
    /// Set by Build to that run's objects, so a later call to Build points them at the newer
    /// copies; until Build first runs they are null.
    /// </summary>
    public static TextMeshProUGUI bulletCounter;
    public static GameObject crosshair;
    public static Image dot;
    public static GameObject chunkManager;

    /// <summary>
    /// Tags the new object and hangs it under parent, or at the root when parent is null, before
    /// setting localPosition, so the position counts from the parent; the default leaves it on the
    /// parent's origin.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Text objects are always children of parent, so they move with it and are active only while
    /// it is.
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent, string tag = "Untagged") =>
        Make(name, parent.transform, tag).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// A root object with a box collider and a renderer; center shifts the collider from the
    /// origin, so the enemy's center (0, 1, 0) with size (1, 2, 1) spans y 0 to 2 above the
    /// object's origin.
    /// </summary>
    static GameObject Box(string name, string tag, Vector3 position, Vector3 center, Vector3 size)
    {
        GameObject go = Make(name, null, tag, position);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    public static void Build()
    {
        // prefabs
        GameObject bullet = Make("Bullet");
        bullet.AddComponent<Rigidbody>();
        // Taken out of the scene once its tree is built, it serves only as the original that
        // Instantiate copies; the player, enemy, ammo box and chunk below follow the same pattern.
        Engine.Prefab(bullet);

        GameObject player = Make("Player", null, "Player");
        // The enemy's targetLayer below, 1 << 8, is the bit for this layer.
        player.layer = 8;
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.center = new Vector3(0, 1, 0);
        controller.radius = 0.3f;
        player.AddComponent<CharacterMovementScript>();
        Make("Body", player.transform, "PlayerBody").AddComponent<Animator>();
        GameObject weapon = Make("Weapon", player.transform, "Untagged", new Vector3(0.3f, 1.3f, 0.3f));
        GameObject camera = Make("Camera", player.transform, "MainCamera", new Vector3(0, 1.6f, -3));
        camera.AddComponent<Camera>();
        PlayerCamera playerCamera = camera.AddComponent<PlayerCamera>();
        playerCamera.lookCamTarget = Make("LookTarget", player.transform, "Untagged", new Vector3(0, 1.6f, 0)).transform;
        playerCamera.aimCamTarget = Make("AimTarget", player.transform, "Untagged", new Vector3(0.5f, 1.6f, -1.5f)).transform;
        // The weapon, weapon position and fire point lie inside the player's tree, so each
        // instantiated player's camera points at its own copies, while the bullet lies outside it
        // and every copy keeps pointing at the one bullet prefab.
        playerCamera.weapon = weapon;
        playerCamera.weaponPosition = Make("WeaponPosition", player.transform, "Untagged", new Vector3(0.4f, 1.4f, 0.2f));
        playerCamera.firePoint = Make("FirePoint", weapon.transform, "Untagged", new Vector3(0, 0, 0.5f)).transform;
        playerCamera.bulletPrefab = bullet;
        // Shifts bind before the bar, giving 1 + 512 = 513: layer 0, which every object not given
        // a layer keeps, the ground and crates among them, and layer 9, the enemy's.
        playerCamera.collisionLayer = 1 << 0 | 1 << 9;
        playerCamera.totalAmmoCount = 300;
        Engine.Prefab(player);

        GameObject enemy = Box("Enemy", "Enemy", default, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        enemy.layer = 9;
        Enemy enemyScript = enemy.AddComponent<Enemy>();
        enemyScript.agent = enemy.AddComponent<NavMeshAgent>();
        enemyScript.anim = enemy.AddComponent<Animator>();
        enemyScript.attackPoint = Make("AttackPoint", enemy.transform, "Untagged", new Vector3(0, 1, 0.5f));
        enemyScript.targetLayer = 1 << 8;
        Engine.Prefab(enemy);

        GameObject ammoBox = Box("AmmoBox", "AmmoBox", default, new Vector3(0, 0.5f, 0), Vector3.one);
        ammoBox.GetComponent<BoxCollider>().isTrigger = true;
        ammoBox.AddComponent<AmmoBox>().spinAmount = 90;
        Engine.Prefab(ammoBox);

        GameObject chunk = Make("ChunkContainer");
        chunk.layer = 2;
        chunk.AddComponent<BoxCollider>().isTrigger = true;
        Engine.Prefab(chunk);

        // the scene
        GameObject gameController = Make("GameController", null, "GameController");
        GameManager manager = gameController.AddComponent<GameManager>();
        manager.playerPrefab = player;
        // No parent and the default position put the spawn point at the world origin.
        manager.spawnPoint = Make("SpawnPoint").transform;
        manager.mainMenu = Make("MainMenu", gameController.transform);
        manager.pauseMenu = Make("PauseMenu", gameController.transform);
        manager.endGame = Make("EndGame", gameController.transform);
        manager.endText = Text("EndText", manager.endGame);
        manager.UIcam = Make("UIcam", gameController.transform);
        manager.UIcam.AddComponent<Camera>();
        manager.gameUI = Make("GameUI", gameController.transform, "User Interface");
        UserInterface userInterface = manager.gameUI.AddComponent<UserInterface>();
        manager.livesText = Text("LivesText", manager.gameUI);
        manager.scoreText = Text("ScoreText", manager.gameUI);
        manager.timerText = Text("TimerText", manager.gameUI);
        bulletCounter = Text("BulletCounter", manager.gameUI, "BulletCounter");
        crosshair = Make("Crosshair", manager.gameUI.transform, "Crosshair");
        dot = Make("Dot", crosshair.transform).AddComponent<Image>();
        userInterface.crossHairDot = dot.gameObject;
        userInterface.hit = new Color32(255, 0, 0, 255);
        userInterface.noHit = new Color32(255, 255, 255, 255);

        GameObject spawnerObject = Make("Spawner", null, "Spawner");
        Spawner spawner = spawnerObject.AddComponent<Spawner>();
        spawner.enemyPrefabs = new[] { enemy };
        spawner.bulletBox = ammoBox;
        // the first straight ahead of the spawn point, in the aiming view; the last past 40 m, never used from there
        spawner.spawnPoints = new[] { new Vector3(0.5f, 0, 20), new Vector3(-15, 0, -15), new Vector3(25, 0, 5), new Vector3(50, 0, 0) }
            .Select(p => Make("EnemySpawn", spawnerObject.transform, "Untagged", p).transform).ToArray();

        // Centred half a metre down with a height of 1, the ground's top face lies at y 0, the
        // height of every spawn point and crate base.
        Box("Ground", "Untagged", default, new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000));
        Box("Crate", "Untagged", new Vector3(8, 0, -6), new Vector3(0, 0.5f, 0), Vector3.one);
        Box("Crate", "Untagged", new Vector3(-10, 0, 5), new Vector3(0, 0.5f, 0), Vector3.one);
        // Its center is half its height, as for the smaller crates, so it too rests on y 0.
        Box("Crate", "Untagged", new Vector3(20, 0, 30), new Vector3(0, 1, 0), new Vector3(2, 2, 2));

        chunkManager = Make("ChunkManager");
        // Only the chunk prefab is passed on; the manager object itself stays in the scene.
        chunkManager.AddComponent<ChunkManager>().ChunkContainer = chunk;
    }
}
