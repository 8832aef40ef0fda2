using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonRestart : MonoBehaviour
{
    //bool if mouse is in our button area
    private bool canInteract;

    //reference to our generator
    private GameObject mapGen;

    // find our generator
    private void Awake()
    {
        // Found by name, so the generator must be called exactly MapGenerator and carry PauseGame.
        mapGen = GameObject.Find("MapGenerator");
    }

    //on mouse over
    private void OnMouseEnter()
    {
        transform.localScale = new Vector3(.15f, .05f, 1);
        canInteract = true;

    }
    //on mouse exit
    private void OnMouseExit()
    {
        transform.localScale = new Vector3(.125f, .035f, 1);
        canInteract = false;
    }

    //keep track of left click
    private void Update()
    {
        //if left click and if in our bounds => load last loaded scene 
        if (Input.GetMouseButton(0) && canInteract)
        {
            //stop game
            mapGen.GetComponent<PauseGame>().StopPlay();
            // Reloads the current scene by index. StopPlay has just toggled timeScale, and
            // PauseGame.Start sets it back to 1 in the reloaded scene.
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
