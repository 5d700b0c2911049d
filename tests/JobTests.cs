// One test for each thing the game does, then the rules that they rest on: each loads the scene "Main" as Play does
// and plays it through Play's own input lines and buttons.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so the constructor gives every test a freshly loaded
/// scene. Parallel runs are disabled for the assembly because GameManager.Instance, Input, Engine
/// and Time are static and shared.
/// </summary>
public class JobTests
{
    /// <summary>
    /// These are properties, not fields, so each use looks the object up again. Host.Start destroys
    /// the previous GameManager, so a value saved before it would point into the old scene.
    /// </summary>
    static GameManager manager => GameManager.Instance;
    static Spawner spawner => manager.spawner.GetComponent<Spawner>();
    static GameObject player => GameObject.FindWithTag("Player");
    static CharacterMovementScript movement => player.GetComponent<CharacterMovementScript>();
    static PlayerCamera playerCamera => player.GetComponentInChildren<PlayerCamera>();
    static GameObject[] enemies => GameObject.FindGameObjectsWithTag("Enemy");
    static GameObject[] ammoBoxes => GameObject.FindGameObjectsWithTag("AmmoBox");
    static string counter => MainScene.bulletCounter.text;

    public JobTests() => Host.Start();

    /// <summary>
    /// Positions are compared within 0.05 because frames run in fixed steps, so exact equality
    /// would fail on rounding.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"{actual}, not {expected}");

    // the round started, with enemies only from the spawn point straight ahead, standing there
    static void PlayWithEnemiesAhead()
    {
        Host.Line("click PlayGame");
        spawner.spawnPoints = spawner.spawnPoints.Take(1).ToArray();
        Enemy enemy = spawner.enemyPrefabs[0].GetComponent<Enemy>();
        // The speeds are set on the prefab before any enemy is spawned, so the enemies copied from
        // it later stand still at the kept spawn point.
        enemy.walkSpeed = enemy.runSpeed = 0;
    }

    [Fact]
    public void MainMenuAtStart()
    {
        Assert.True(manager.mainMenu.activeSelf);
        Assert.False(manager.gameUI.activeSelf);
        // Before Play the scene already shows the starting lives, score and time.
        Assert.Equal("Lives: 3 Score: 0 Time: 0", $"{manager.livesText.text} {manager.scoreText.text} {manager.timerText.text}");
        Assert.True(manager.UIcam.activeSelf);
        // The main menu holds time still, so the frames Host.Start runs advance nothing in the
        // game.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PlayStartsTheRound()
    {
        Host.Line("click PlayGame");
        Assert.True(manager.gameUI.activeSelf);
        Assert.False(manager.mainMenu.activeSelf);
        Near(manager.spawnPoint.position, player.transform.position);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(manager.spawner.activeSelf);
        // The timer counts down, so one second of frames after Play shows 179.
        Host.Line("1");
        Assert.Equal("Time: 179", manager.timerText.text);
    }

    [Fact]
    public void MoveWalksSprintsJumpsAndTurnsTheBody()
    {
        Host.Line("click PlayGame");
        spawner.maxEnemies = 0;
        // One second holding Vertical=1 ends the player at (0, 0, 6). The sprint line below starts
        // from there.
        Host.Line("1 Vertical=1");
        Near(new Vector3(0, 0, 6), player.transform.position);
        Host.Line("1 Vertical=1 Sprint");
        Near(new Vector3(0, 0, 6 + 0.12f + 9.8f), player.transform.position);
        Host.Line("0.5 Horizontal=1");
        // Holding Horizontal turns the body tagged PlayerBody to face +x, which is a yaw of 90.
        Assert.Equal(90, GameObject.FindWithTag("PlayerBody").transform.eulerAngles.y, 0);
        // Jump only needs to be held briefly. The second after it shows the player above 10 m, and
        // four more seconds bring them back onto the ground at a height of 0.
        Host.Line("0.1 Jump");
        Host.Line("1");
        Assert.True(player.transform.position.y > 10);
        Host.Line("4");
        Assert.Equal(0, player.transform.position.y, 3);
    }

    [Fact]
    public void CameraOrbitsBehindAndAimingShowsTheCrosshairOverAnEnemy()
    {
        PlayWithEnemiesAhead();
        // The camera starts 3 m behind the player at a height of 1.6.
        Near(new Vector3(0, 1.6f, -3), Camera.main.transform.position);
        // A single frame of Mouse X=45 swings the camera a quarter turn around the player, from
        // behind to the side. The next line turns it back so that the aim points ahead again.
        Host.Line("0.02 Mouse X=45");
        Near(new Vector3(-3, 1.6f, 0), Camera.main.transform.position);
        Host.Line("0.02 Mouse X=-45");
        // Aiming with Fire2 narrows the view to 40 and shows the crosshair, whose dot is the noHit
        // colour while no enemy is under the aim.
        Host.Line("0.6 Fire2");
        Assert.Equal(40, Camera.main.fieldOfView);
        Assert.True(MainScene.crosshair.activeSelf);
        UserInterface userInterface = manager.gameUI.GetComponent<UserInterface>();
        Assert.Equal((Color)userInterface.noHit, MainScene.dot.color);
        // Once the enemy from the spawn point straight ahead stands in the aim, the dot turns the
        // hit colour.
        Host.Line("1.6 Fire2");
        Assert.Single(enemies);
        Assert.Equal((Color)userInterface.hit, MainScene.dot.color);
    }

    [Fact]
    public void ShootAndReload()
    {
        // Under de-DE a dot is not the decimal mark, so "0.5" would not read as half a second. The
        // test passes only because Host.Line parses numbers with InvariantCulture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        PlayWithEnemiesAhead();
        // The counter reads total/magazine. Firing for half a second takes the magazine from 30 to
        // 25 and leaves the total at 300.
        Host.Line("2.2 Fire2");
        Enemy enemy = enemies.Single().GetComponent<Enemy>();
        Host.Line("0.5 Fire2 Fire1");
        Assert.Equal("300/25", counter);
        Assert.Equal(50, enemy.health);
        Host.Line("0.02 Fire2 Reload");
        // A reload refills the magazine to 30 from the total: 30 - 25 = 5 rounds are taken, so 300
        // becomes 295.
        Assert.Equal("295/30", counter);
    }

    [Fact]
    public void SpawnerSpawnsEnemiesAndAmmoBoxesAndRemovesFarEnemies()
    {
        Host.Line("click PlayGame");
        spawner.walkerChance = 100;
        spawner.boxSpawnChance = 100;
        spawner.maxEnemies = 1;
        // A walker chance of 100 makes the one allowed enemy a walker. A box chance of 100 brings
        // a box with the spawn.
        Host.Line("2.1");
        Assert.True(enemies.Single().GetComponent<Enemy>().walker);
        Assert.Single(ammoBoxes);
        // After two more seconds the cap of one enemy holds, yet a second box has come, so boxes
        // keep spawning while enemies are capped.
        Host.Line("2");
        Assert.Single(enemies);
        Assert.Equal(2, ammoBoxes.Length);
        // At z 45 the enemy is more than 40 m from the player, and a single frame is enough to
        // remove it.
        enemies[0].transform.position = new Vector3(0, 0, 45);
        Host.Line("0.02");
        Assert.Empty(enemies);
    }

    [Fact]
    public void EnemyRunsToThePlayerAndAttacks()
    {
        Host.Line("click PlayGame");
        spawner.walkerChance = 0;
        spawner.maxEnemies = 1;
        spawner.spawnPoints = spawner.spawnPoints.Take(1).ToArray();
        Host.Line("2.1");
        Transform enemy = enemies.Single().transform;
        Vector3 start = enemy.position;
        Host.Line("1");
        // A walker chance of 0 gives a runner, which covers 5 m in one second and sets Running on
        // its animator.
        Assert.Equal(5, Vector3.Distance(start, enemy.position), 0);
        Assert.True(enemy.GetComponent<Enemy>().anim.GetBool("Running"));
        Host.Line("3.5");
        // Each attack takes 20 health: 100 becomes 80, and two seconds later 60.
        Assert.Equal(80, movement.Health);
        Host.Line("2");
        Assert.Equal(60, movement.Health);
    }

    [Fact]
    public void KilledEnemiesScoreByTheirKind()
    {
        Host.Line("click PlayGame");
        spawner.walkerChance = 100;
        Host.Line("2.1");
        enemies.Single().GetComponent<Enemy>().TakeDamage(100);
        // TakeDamage scores the kill at once, but the enemy leaves the tagged objects only after a
        // frame has run.
        Host.Line("0.02");
        Assert.Empty(enemies);
        Assert.Equal("Score: 60", manager.scoreText.text);
        spawner.walkerChance = 0;
        Host.Line("2.1");
        enemies.Single().GetComponent<Enemy>().TakeDamage(100);
        // No frame is needed here because the score is read, not the enemy list. The runner adds
        // 180 - 60 = 120, twice a walker's 60.
        Assert.Equal("Score: 180", manager.scoreText.text);
    }

    [Fact]
    public void AmmoBoxSpinsAndWalkingIntoItAddsAmmo()
    {
        PlayWithEnemiesAhead();
        spawner.maxEnemies = 0;
        spawner.boxSpawnChance = 100;
        Host.Line("2.1");
        spawner.boxSpawnChance = 0;
        Transform box = ammoBoxes.Single().transform;
        Quaternion before = box.rotation;
        Host.Line("0.1");
        // The box spins on its own, since its rotation changes within 0.1 s.
        Assert.NotEqual(before, box.rotation);
        Host.Line("3.5 Vertical=1");
        // Walking straight ahead reaches the box, which adds 180 rounds to the total (300 becomes
        // 480) and is removed.
        Assert.Equal("480/30", counter);
        Assert.Empty(ammoBoxes);
    }

    [Fact]
    public void DeathTakesALifeAndRespawnsThePlayer()
    {
        Host.Line("click PlayGame");
        Host.Line("2.5 Vertical=1");
        Assert.NotEmpty(enemies);
        // The total is lowered first so the check below shows that death puts it back to 300.
        playerCamera.totalAmmoCount = 12;
        movement.TakeDamage(100);
        Host.Line("0.02");
        Assert.Equal("Lives: 2", manager.livesText.text);
        Near(manager.spawnPoint.position, player.transform.position);
        Assert.Equal(100, movement.Health);
        Assert.Equal(300, playerCamera.totalAmmoCount);
        Assert.Empty(enemies);
    }

    [Fact]
    public void LosingTheLastLifeEndsTheGameAndEscapeIsIgnoredAfter()
    {
        Host.Line("click PlayGame");
        manager.playerLives = 1;
        manager.score = 100;
        movement.TakeDamage(100);
        // Losing the last life ends the game inside TakeDamage, without a frame. With a score of
        // 100 the end text shows 80.
        Assert.True(manager.endGame.activeSelf);
        Assert.Equal("Try again, you will succeed. Your final score was: 80", manager.endText.text);
        Assert.False(manager.spawner.activeSelf);
        // After game over, Escape opens no pause menu and time stays stopped.
        Host.Line("0.02 Escape");
        Assert.False(manager.pauseMenu.activeSelf);
        Assert.True(manager.endGame.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TimeUpWinsWithScorePlusScoreTimesLives()
    {
        // The timer is set before the click and the round still ends after one second, so PlayGame
        // does not reset it. The win scores 100 + 100 × 3 lives = 400.
        manager.timer = 1;
        Host.Line("click PlayGame");
        manager.score = 100;
        Host.Line("1");
        Assert.Equal("Time: 0", manager.timerText.text);
        Assert.True(manager.endGame.activeSelf);
        Assert.Equal("Congrats! You have beaten the game. Your final score was: 400", manager.endText.text);
    }

    [Fact]
    public void PauseAndResume()
    {
        // At the main menu Escape leaves the time scale at 0.
        Host.Line("0.02 Escape");
        Assert.Equal(0, Time.timeScale);
        Host.Line("click PlayGame");
        Host.Line("0.02 Escape");
        Assert.True(manager.pauseMenu.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        string time = manager.timerText.text;
        // Two seconds of frames while paused leave the timer text unchanged.
        Host.Line("2");
        Assert.Equal(time, manager.timerText.text);
        Host.Line("0.02 Escape");
        Assert.False(manager.pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Host.Line("0.02");
        Host.Line("0.02 Escape");
        Host.Line("click ResumeGame");
        Assert.False(manager.pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartShowsTheMainMenuAndANewGameCanBePlayed()
    {
        Host.Line("click PlayGame");
        manager.playerLives = 1;
        movement.TakeDamage(100);
        Host.Line("click RestartGame");
        Host.Line("0.02");
        Assert.True(manager.mainMenu.activeSelf);
        Assert.False(manager.endGame.activeSelf);
        Assert.Equal("Lives: 3 Score: 0", $"{manager.livesText.text} {manager.scoreText.text}");
        Host.Line("click PlayGame");
        Near(manager.spawnPoint.position, player.transform.position);
        Host.Line("2.1");
        Assert.NotEmpty(enemies);
    }

    [Fact]
    public void ExitQuitsTheApplication()
    {
        Host.Line("click ExitGame");
        // Host's console loop stops reading input once this flag is set.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ChunksAreLaidFromTheCornerAndListTheirMeshes()
    {
        string[] chunks = Host.Line("chunks").Split('\n');
        // The three expected positions fit a 5 by 5 grid. Each index steps 27 along -x, and every
        // five indexes step 27 along -z: Chunk_11 is column 1, row 2, so (30 - 27, 60 - 54) = (3,
        // 6), and Chunk_24 is (30 - 108, 60 - 108).
        Assert.Equal("Chunk_0 (30.0, 0.0, 60.0): Ground", chunks[0]);
        Assert.Equal("Chunk_11 (3.0, 0.0, 6.0): Ground, Crate, Crate", chunks[11]);
        Assert.Equal("Chunk_24 (-78.0, 0.0, -48.0): Ground", chunks[24]);
    }

    [Fact]
    public void SpawnsOnlyFrom10To40MetresAndNotWithNoPointInRange()
    {
        Host.Line("click PlayGame");
        spawner.spawnInterval = 0.02f;
        // With a spawn every frame, every frame checks that all enemies stand between 10 and 40 m
        // from the player.
        player.transform.position = new Vector3(0, 0, 15);
        for (int frame = 0; frame < 100; frame++)
        {
            Host.Line("0.02");
            Assert.All(spawner.enemies, e => Assert.InRange(Vector3.Distance(e.transform.position, player.transform.position), 10, 40));
        }
        // Far from every spawn point, no point lies in range. The one unchecked frame lets the
        // enemies spawned before the move be removed as too far.
        player.transform.position = new Vector3(200, 0, 200);
        Host.Line("0.02");
        for (int frame = 0; frame < 100; frame++)
        {
            Host.Line("0.02");
            Assert.Empty(spawner.enemies);
        }
    }

    [Fact]
    public void NoShotWhenEmptyOrTooSoonAndReloadBoundByTheTotal()
    {
        Host.Line("click PlayGame");
        // The total is set to 10 so the reload at the end is limited by it.
        playerCamera.totalAmmoCount = 10;
        // Reloading with a full magazine moves nothing, so the counter stays at 10/30.
        Host.Line("0.02 Fire2 Reload");
        Assert.Equal("10/30", counter);
        // Firing for 0.08 s fires only one shot, because the next shot comes too soon.
        Host.Line("0.08 Fire2 Fire1");
        Assert.Equal("10/29", counter);
        // Four seconds of firing empty the magazine, and firing then stops at 0.
        Host.Line("4 Fire2 Fire1");
        Assert.Equal("10/0", counter);
        Host.Line("0.02 Fire2");
        // The reload can move only the 10 rounds left in the total, giving 0/10 instead of a full
        // 30.
        Host.Line("0.02 Fire2 Reload");
        Assert.Equal("0/10", counter);
    }
}
