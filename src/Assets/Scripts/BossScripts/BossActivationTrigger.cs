/*
 * Any collider entering this trigger starts the boss's two-second activation delay, then the
 * trigger removes itself.
 */
using UnityEngine;

public class BossActivationTrigger : MonoBehaviour
{
    //boss reference
    public GameObject boss;
    //player reference
    public GameObject player;

    private void Awake()
    {
        player = GameObject.Find("Player");
    }

    private void OnTriggerEnter2D()
    {
        Debug.Log("EnterTrigger");
        boss.GetComponent<Boss>().Activate();
        // Prevents repeat activation.
        Destroy(gameObject);
    }
}
