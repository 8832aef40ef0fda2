/*
 * Populates one map section when it wakes: it scatters a random number of obstacles around
 * spawnPoint, then places enemies only at spots where a 0.5-radius overlap check finds nothing,
 * and can add a stationary enemy at the tenth child. enemiesInMap holds the live enemy count. Each
 * spawned enemy gets this object as its map, and EnemyCounter counts deaths down and tells the
 * player's Teleport to open the exit at zero. SpawnItem separately drops a buckshot or armor
 * pickup at a random spot clear of walls.
 */
using Cinemachine;
using TMPro;
using UnityEngine;

public class RandomObstacleGeneration : MonoBehaviour
{
    public GameObject obstaclePrefab;
    public GameObject enemyPrefab;
    public GameObject player;
    public GameObject buckshotPrefab;
    public GameObject armorPrefab;
    public Transform spawnPoint;

    /// <summary>
    /// Live enemy count for this map; Awake adds to it rather than replacing it, so any value set
    /// in the Inspector stays in the total.
    /// </summary>
    public int enemiesInMap;

    public ContactFilter2D contactFilter;
    public AudioClip death;
    public AudioSource audioSource;

    public bool CreateEnemies = true;
    public bool CreateObstacles = true;

    public int spawnEnemyMin = 1;
    public int spawnEnemyMax = 3;
    public int spawnObstaclesMin = 2;
    public int spawnObstaclesMax = 5;

    public float randRangeEnemiesX = 8f;
    public float randRangeEnemiesY = 2.5f;
    public float randRangeObstaclesX = 7f;
    public float randRangeObstaclesY = 2.8f;

    public bool isShotgunLevel;

    void Awake()
    {
        // The player is looked up by name, and EnemyCounter relies on this reference to reach its
        // Teleport.
        player = GameObject.Find("Player");
        if (CreateObstacles)
        {
            // Integer Random.Range excludes its max, so the defaults 2 and 5 yield 2 to 4
            // obstacles.
            int obstaclesRand = Random.Range(spawnObstaclesMin, spawnObstaclesMax);


            for (int i = 0; i < obstaclesRand; i++)
            {
                float offSetX = Random.Range(-randRangeObstaclesX, randRangeObstaclesX);
                float offSetY = Random.Range(-randRangeObstaclesY, randRangeObstaclesY);



                // Obstacles get no overlap check, unlike enemies below.
                Instantiate(obstaclePrefab, new Vector3(spawnPoint.position.x + offSetX, spawnPoint.position.y + offSetY, -1), spawnPoint.rotation);
                

            }
        }
        if (CreateEnemies)
        {
            // Same exclusive max: the defaults 1 and 3 yield 1 or 2 enemies.
            int enemiesRand = Random.Range(spawnEnemyMin, spawnEnemyMax);
            // Counted before spawning; the loop below spawns exactly this many because it only
            // decrements on success.
            enemiesInMap = enemiesInMap + enemiesRand;


            while (enemiesRand > 0)
            {

                float offSetX = Random.Range(-randRangeEnemiesX, randRangeEnemiesX);
                float offSetY = Random.Range(-randRangeEnemiesY, randRangeEnemiesY);


                Collider2D[] results = new Collider2D[10];

                // A draw that hits any collider passing contactFilter is dropped and redrawn
                // without counting, so the loop keeps trying until every enemy finds a clear spot.
                if (Physics2D.OverlapCircle(new Vector3(spawnPoint.position.x + offSetX, spawnPoint.position.y + offSetY, -1), 0.5f, contactFilter, results) == 0)
                {
                    GameObject spawnedEnemy = Instantiate(enemyPrefab, new Vector3(spawnPoint.position.x + offSetX, spawnPoint.position.y + offSetY, -1), spawnPoint.rotation);
                    spawnedEnemy.GetComponent<EnemyAi>().myMap = gameObject;
                    enemiesRand--;
                }


            }
        }

        if (isShotgunLevel)
        {
            enemiesInMap++;
            // Extra enemy at the tenth child's position with speed and closeRange zeroed; it was
            // added to enemiesInMap first, so it must also die before the exit opens.
            GameObject shotgunEnemy = Instantiate(enemyPrefab, transform.GetChild(9).position, spawnPoint.rotation);
            shotgunEnemy.GetComponent<EnemyAi>().myMap = gameObject;
            shotgunEnemy.GetComponent<EnemyAi>().speed = 0;
            shotgunEnemy.GetComponent<EnemyAi>().closeRange = 0;

        }
    }

    public void SpawnItem()
    {

        while (true)
        {
            float offSetX = Random.Range(-8f, 8f);
            float offSetY = Random.Range(-2.5f, 2.5f);

            Collider2D[] results = new Collider2D[10];

            // Only Wall-tagged colliders block an item spot; the returned count is ignored and at
            // most the first 10 hits are examined.
            Physics2D.OverlapCircle(new Vector3(spawnPoint.position.x + offSetX, spawnPoint.position.y + offSetY, -1), 1f, contactFilter, results);

            bool isWall = false;

            for (int i = 0; i < results.Length; i++)
            {
                if (results[i] != null && results[i].gameObject.tag == "Wall")
                {
                    isWall = true;
                }
            }

            if (isWall == false)
            {

                // Gives 0, 1 or 2: 0 spawns buckshot, 1 armor, and 2 spawns nothing, so the loop
                // draws a new spot and roll, and every call ends with exactly one item.
                int randItem = Random.Range(0, 3);

                if (randItem == 0)
                {
                    // The buckshot is turned -33 degrees about its local z after placement.
                    Instantiate(buckshotPrefab, new Vector3(spawnPoint.position.x + offSetX, spawnPoint.position.y + offSetY, -1), spawnPoint.rotation).transform.Rotate(0f, 0f, -33, Space.Self);
                    return;
                }

                if (randItem == 1)
                {
                    Instantiate(armorPrefab, new Vector3(spawnPoint.position.x + offSetX, spawnPoint.position.y + offSetY, -1), spawnPoint.rotation);
                    return;
                }
            }
            
        }

    }

    public void EnemyCounter()
    {
        // Called once per enemy death; with 3 enemies, the third call reaches 0 and opens the exit
        // through the player's Teleport.ExitAproval.
        enemiesInMap--;
        audioSource.PlayOneShot(death);

        if(enemiesInMap <= 0)
        {
            
            player.GetComponent<Teleport>().ExitAproval();
        }


    }
}
