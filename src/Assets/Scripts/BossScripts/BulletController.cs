using UnityEngine;

public class BulletController : MonoBehaviour
{
    // bullet values
    public int damage;
    /// <summary>
    /// Decides whom the bullet hurts. False hits only the player; true hits only enemies and the
    /// boss.
    /// </summary>
    public bool isPlayers;
    public bool isPellet; // player bullet
    public float lifeSpan; //life span

    private void Start()
    {
        
        //destroy on life span
        if(isPellet)
        {
            // Pellets live 2 s and other bullets 1 s, unless a hit removes them sooner.
            Invoke("Kill", 2);
        }
        else
        {
            Invoke("Kill", 1);
        }
    }

    //collision check
    private void OnCollisionEnter2D(Collision2D col)
    {
        //destroy on wall contact, only if not pellet
        if (col.gameObject.tag == "Wall" && !isPellet)
        {
            Kill();
        } 
        //destroy player if contact
        if(col.gameObject.tag == "Player" && !isPlayers)
        {
            col.gameObject.GetComponent<PlayerMovement>().TakeDamage(damage);
            Kill();
        }
        //damage enemy if contact
        if (col.gameObject.tag == "Enemy" && isPlayers)
        {
            col.gameObject.GetComponent<EnemyAi>().TakeDamage(damage,isPellet); 
            Kill();
        }
        //destroy boss if contact
        if(col.gameObject.tag == "Boss" && isPlayers)
        {
            col.gameObject.GetComponent<Boss>().TakeDamage(damage);
            Kill();
        }
    }

    //kill
    public void Kill()
    {
        Destroy(gameObject);
    }
}
