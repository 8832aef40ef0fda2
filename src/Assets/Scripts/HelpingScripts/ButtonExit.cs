using UnityEngine;

/// <summary>
/// Mouse enter and exit messages only arrive if this object has a collider.
/// </summary>
public class ButtonExit : MonoBehaviour
{
    //bool if mouse is in our button area
    private bool canInteract;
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
        //if left click and if in our bounds => close
        if(Input.GetMouseButton(0) && canInteract)
        {
            // GetMouseButton is true while the button is held, so holding a click and then
            // hovering also quits.
            Application.Quit();
        }
    }
}
