using UnityEngine;

public class ButtonResume : MonoBehaviour
{
    //bool if mouse is in our button area
    private bool canInteract;

    //reference to the generator in the map
    private GameObject mapGen;

    //on awake find our generator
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
        //if left click and if in our bounds => resume
        if(Input.GetMouseButton(0) && canInteract)
        {
            //same as on mouse exit
            transform.localScale = new Vector3(.125f, .035f, 1);
            // Cleared so a held click does not call StopPlay again on the next frame and flip the
            // pause straight back.
            canInteract = false;

            //and toggle pause
            mapGen.GetComponent<PauseGame>().StopPlay();
        }
    }
}
