using UnityEngine;

/// <summary>
/// Lets other scripts remove this object, as the player does with picked-up armor.
/// </summary>
public class DestroyObject : MonoBehaviour
{
    //destory our object
    public void Kill() { Destroy(gameObject); }
}
