/*
 * Each frame, counts the enemy-tagged objects, looks up the player again if it is missing, and
 * rebuilds the list of spawn points that lie within a distance band around the player. Two
 * countdown timers then spawn an enemy, or try for an ammo box, at a random point from that list.
 * After that, every enemy farther than maxDistanceFromPlayer from the player is destroyed. The
 * list of points is emptied while no player is found, so nothing spawns and nothing is culled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class Spawner : MonoBehaviour
{
    public List<Transform> availableSpawnPoints = new List<Transform>();
    public List<GameObject> closeEnemies = new List<GameObject>();

    public float spawnInterval = 2f;
    
    [Header("Enemy Spawning")]
    public GameObject[] enemyPrefabs;
    public Transform[] spawnPoints;
    private float currentSpawnTime;
    public GameObject[] enemies;
    public int currentEnemyCount;
    [Header("Spawn Settings")]
    public int maxEnemies = 500;
    public float minDistanceFromPlayer = 10f;
    public float maxDistanceFromPlayer = 40f;
    private Transform playerTransform;
    [Range(0, 100)]public int walkerChance = 30;
    [Header("BulletBox")]
    public GameObject bulletBox;
    public float boxSpawnChance = 4;
    private float currentBulletTimer;
    public float bulletTryTimer = 2f;

    void Start()
    {
        currentSpawnTime = spawnInterval;
        currentBulletTimer = bulletTryTimer;

        FindPlayer();
        UpdateAvailableSpawnPoints();
    }
    void Update()
    {
        // Counted before this frame's spawn, so the check below lets the total reach maxEnemies
        // but not pass it.
        currentEnemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length;
        if (playerTransform == null)
        {
            FindPlayer();
        }
        UpdateAvailableSpawnPoints();

        // The timer stops counting down once it reaches zero, so with no eligible point it waits
        // at zero and spawns on the first frame a point comes into range.
        if (currentEnemyCount < maxEnemies && currentSpawnTime <= 0 && availableSpawnPoints.Count > 0)
        {
            SpawnEnemy();
            currentSpawnTime = spawnInterval;
        }
        if (currentSpawnTime > 0)
        {
            currentSpawnTime -= Time.deltaTime;
        }
        if (currentBulletTimer > 0)
        {
            currentBulletTimer -= Time.deltaTime;
        }
        if (currentBulletTimer <= 0 && availableSpawnPoints.Count > 0)
        {
            SpawnBox();
            currentBulletTimer = bulletTryTimer;
        }

        UpdateEnemies();
    }
    void SpawnBox()
    {
        // The integer Random.Range excludes its upper bound and gives 0 to 99, so a boxSpawnChance
        // of 4 passes on 0 to 3: about one try in 25, with one try every bulletTryTimer seconds.
        if (Random.Range(0, 100) < boxSpawnChance && availableSpawnPoints.Count > 0)
        {
            int randomSpawnPointIndex = Random.Range(0, availableSpawnPoints.Count);
            Instantiate(bulletBox, availableSpawnPoints[randomSpawnPointIndex].position, availableSpawnPoints[randomSpawnPointIndex].rotation);
        }
    }

    void SpawnEnemy()
    {
        int randomSpawnPointIndex = Random.Range(0, availableSpawnPoints.Count);
        int randomEnemyIndex = Random.Range(0, enemyPrefabs.Length);

        GameObject newEnemy = Instantiate(enemyPrefabs[randomEnemyIndex], availableSpawnPoints[randomSpawnPointIndex].position, availableSpawnPoints[randomSpawnPointIndex].rotation);

        int chance = Random.Range(0, 100);
        // With walkerChance 30, rolls 0 to 29 make a walker, so about 30 percent of spawns.
        newEnemy.GetComponent<Enemy>().walker = chance < walkerChance;

        // Uses the count taken at the start of the frame, so later spawns get larger priority
        // numbers.
        newEnemy.GetComponent<UnityEngine.AI.NavMeshAgent>().avoidancePriority = currentEnemyCount;
    }

    void UpdateAvailableSpawnPoints()
    {
        availableSpawnPoints.Clear();

        if (playerTransform == null)
        {
            return;
        }

        foreach (Transform spawnPoint in spawnPoints)
        {
            // The lower bound is inclusive and the upper bound exclusive: with 10 and 40, a point
            // 10 units away qualifies but one 40 units away does not.
            if (Vector3.Distance(spawnPoint.position, playerTransform.position) >= minDistanceFromPlayer && Vector3.Distance(spawnPoint.position, playerTransform.position) < maxDistanceFromPlayer)
            {
                availableSpawnPoints.Add(spawnPoint);
            }
        }
    }

    void UpdateEnemies()
    {
        closeEnemies.Clear();

        enemies = GameObject.FindGameObjectsWithTag("Enemy");

        if (playerTransform == null)
        {
            return;
        }

        foreach (GameObject enemy in enemies)
        {
            // Uses the same outer limit as spawning, so an enemy at or beyond
            // maxDistanceFromPlayer is removed.
            if (Vector3.Distance(enemy.transform.position, playerTransform.position) < maxDistanceFromPlayer)
            {
                closeEnemies.Add(enemy);
            }
        }
        foreach (GameObject enemy in enemies)
        {
            // Destroy takes effect at the end of the frame, so the objects stay in the array while
            // this loop runs.
            if (!closeEnemies.Contains(enemy))
            {
                Destroy(enemy);
            }
        }
    }

    private void FindPlayer()
    {
        GameObject playerObject = GameObject.FindWithTag("Player");

        if (playerObject != null)
        {
            playerTransform = playerObject.transform;
        }
    }

    /// <summary>
    /// Leaves both timers unchanged, so spawning resumes on the normal schedule.
    /// </summary>
    public void KillAllEnemies()
    {
        GameObject[] allEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in allEnemies)
        {
            Destroy(enemy);
        }
    }
}
