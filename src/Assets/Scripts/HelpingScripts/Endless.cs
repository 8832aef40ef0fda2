using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the level once at start: a column of rooms stacked upward, ending in the boss room. Both
/// lists go to the player's Teleport.
/// </summary>
public class Endless : MonoBehaviour
{
    //prefabs for world generation
    public GameObject map;
    public GameObject darkRoom;
    public GameObject bossMap1;
    public GameObject bigRoom;

    //for refernce
    public GameObject player;

    //and for the y offset (same as fixed y increment)
    int y = 0;


    //lists of selected map types nad virtual camera
    List<GameObject> mapsArray = new List<GameObject>();
    List<GameObject> virtualCamerasArray = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {

        //on star generate the world
        for (int i = 40; i <= 520; i += 40)
        {
            // i runs 40, 80 … 520, which makes 13 rooms placed 40 units apart.
            GameObject spawnedGameObject;
            GameObject spawnedCamera;

            // Only y 200 to 480 (eight rooms) are random. Rooms at 40 to 160 and at 520 are always
            // the basic map.
            if (i > 160 && i <= 480)
            {
                int generationRandom = Random.Range(0, 3);
                switch (generationRandom)
                {
                    //generate black area map
                    case 0:
                        spawnedGameObject = Instantiate(darkRoom, new Vector3(0, i, 2), Quaternion.identity);
                        mapsArray.Add(spawnedGameObject);
                        // Child index 2 of every room prefab is taken as its virtual camera, so
                        // changing a prefab's child order breaks this.
                        spawnedCamera = spawnedGameObject.transform.GetChild(2).gameObject;
                        virtualCamerasArray.Add(spawnedCamera);
                        break;
                    //generate basic map
                    case 1:
                        spawnedGameObject = Instantiate(map, new Vector3(0, i, 2), Quaternion.identity);
                        mapsArray.Add(spawnedGameObject);
                        spawnedCamera = spawnedGameObject.transform.GetChild(2).gameObject;
                        virtualCamerasArray.Add(spawnedCamera);
                        // Only random basic and big rooms get SpawnItem. Dark rooms and the fixed
                        // rooms never do.
                        spawnedGameObject.GetComponent<RandomObstacleGeneration>().SpawnItem();
                        break;
                    //generate big map
                    case 2:
                        spawnedGameObject = Instantiate(bigRoom, new Vector3(0, i, 2), Quaternion.identity);
                        mapsArray.Add(spawnedGameObject);
                        spawnedCamera = spawnedGameObject.transform.GetChild(2).gameObject;
                        virtualCamerasArray.Add(spawnedCamera);
                        spawnedGameObject.GetComponent<RandomObstacleGeneration>().SpawnItem();
                        break;
                }
            }
            //else generate basic map
            else
            {
                spawnedGameObject = Instantiate(map, new Vector3(0, i, 2), Quaternion.identity);
                mapsArray.Add(spawnedGameObject);
                spawnedCamera = spawnedGameObject.transform.GetChild(2).gameObject;
                virtualCamerasArray.Add(spawnedCamera);
            }

            //update y
            y = i;
        }

        // The last room sits at 520, so the boss room goes 60 above it, at 580.
        y = y + 60;
        GameObject boss = Instantiate(bossMap1, new Vector3(0, y, 2), Quaternion.identity);
        // Maps and cameras are added in the same order, so one index refers to a room and its
        // camera.
        mapsArray.Add(boss);
        virtualCamerasArray.Add(boss.transform.GetChild(2).gameObject);

        //set stuff for teleportation an killing cinemchine virtual camera
        player.GetComponent<Teleport>().generatedMaps = mapsArray;
        player.GetComponent<Teleport>().generatedCameras = virtualCamerasArray;
    }
}
