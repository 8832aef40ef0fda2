/*
 * Moves the player between a starting level and a list of generated maps on touching Exit or
 * Entrance objects, keeping currentMap as the index into generatedMaps, with -1 meaning Level0.
 * Each move swaps which camera is active and places the player at a landing child of the target
 * map. While that map still has enemies, hinge motors on its children 3 and 4 are driven one way,
 * and teleporting stays off until RandomObstacleGeneration calls ExitAproval to drive them back.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class Teleport : MonoBehaviour
{
	public List<GameObject> generatedMaps = new List<GameObject>();
	public List<GameObject> generatedCameras = new List<GameObject>();
	public GameObject Level0;
	public GameObject camera;

	/// <summary>
	/// -1 stands for Level0; Exit raises it, Entrance lowers it.
	/// </summary>
	private int currentMap = -1;

	/// <summary>
	/// Offset from currentMap to the camera being left: -1 after an Exit (the previous map), +1
	/// after an Entrance (the next map).
	/// </summary>
	private int currentCamera = 1;



	public bool canTeleport = true;

	private HingeJoint2D hingeJoint2D;


	public void OnCollisionEnter2D(Collision2D col)
	{
		if(canTeleport)
        {
			if (col.transform.tag == "Exit")
			{
				currentMap++;
				currentCamera = -1;

				// Cleared before teleporting so TeleportTheObject can re-enable it only when the
				// new map is already empty.
				canTeleport = false;

				TeleportTheObject(0);

			}

			if (col.transform.tag == "Entrance")
			{
				currentMap--;
				currentCamera = 1;


				TeleportTheObject(1);

				// Set after the teleport, so going back through an Entrance leaves teleporting
				// enabled whatever the map's enemy count.
				canTeleport = true;
			}
		}

		
	}

	public void TeleportTheObject(int landingIndex)
	{

		// Only an Entrance from map 0 reaches here; it returns the player to Level0's third child
		// with the main camera.
		if (currentMap == -1 && landingIndex == 1)
		{
			generatedCameras[0].SetActive(false);
			camera.SetActive(true);
			transform.position = Level0.transform.GetChild(2).position;
		}

		else {

			GameObject currentObject = generatedMaps[currentMap];

			if (currentMap == 0)
			{
				// Map 0 is reached from Level0 or from map 1, so both the main camera and camera 1
				// are turned off.
				generatedCameras[currentMap + 1].SetActive(false);
				camera.SetActive(false);
				generatedCameras[currentMap].SetActive(true);

			}
			else
			{

				// Example: Exit from map 1 to map 2 gives 2 + -1, turning off camera 1 before
				// camera 2 is enabled and set to follow the player.
				generatedCameras[currentMap + currentCamera].SetActive(false);

				generatedCameras[currentMap].SetActive(true);

				generatedCameras[currentMap].GetComponent<CinemachineVirtualCamera>().Follow = transform;
			}

			transform.position = currentObject.transform.GetChild(landingIndex).position;
			if (currentObject.GetComponent<RandomObstacleGeneration>().enemiesInMap <= 0)
			{
				canTeleport = true;
			}
			else
			{

				hingeJoint2D = currentObject.transform.GetChild(3).GetComponent<HingeJoint2D>();
				// JointMotor2D is a struct, so it is copied, changed and assigned back; the same
				// copy then goes to the second joint, which also takes the first joint's other
				// motor settings.
				var localMotor = hingeJoint2D.motor;
				localMotor.motorSpeed = -300f;
				hingeJoint2D.motor = localMotor;

				hingeJoint2D = currentObject.transform.GetChild(4).GetComponent<HingeJoint2D>();
				hingeJoint2D.motor = localMotor;

			}

		}
	}

	public void ExitAproval()
	{  
		canTeleport = true;
		var currentObject = generatedMaps[currentMap];
		hingeJoint2D = currentObject.transform.GetChild(3).GetComponent<HingeJoint2D>();
		var localMotor = hingeJoint2D.motor;
		// Positive speed reverses the -300 set on entering an occupied map.
		localMotor.motorSpeed = 180f;
		hingeJoint2D.motor = localMotor;

		hingeJoint2D = currentObject.transform.GetChild(4).GetComponent<HingeJoint2D>();
		hingeJoint2D.motor = localMotor;

	}

	/// <summary>
	/// Same effect as ExitAproval, under a separate name.
	/// </summary>
	public void BossExitAproval()
	{
		canTeleport = true;
		var currentObject = generatedMaps[currentMap];
		hingeJoint2D = currentObject.transform.GetChild(3).GetComponent<HingeJoint2D>();
		var localMotor = hingeJoint2D.motor;
		localMotor.motorSpeed = 180f;
		hingeJoint2D.motor = localMotor;

		hingeJoint2D = currentObject.transform.GetChild(4).GetComponent<HingeJoint2D>();
		hingeJoint2D.motor = localMotor;
	}
}
