using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Stays idle until the player comes within closeRange. It then faces the player and fires
/// three-shot bursts until destroyed, since canLive is never cleared.
/// </summary>
public class EnemyAi : MonoBehaviour
{
    //reference to player
    public GameObject player;

    //reference to our bullet
    public GameObject bulletPrefab; //bullet prefab
    public GameObject bloodPrefab;
    public GameObject firePoint;
    public GameObject myMap;    //our maps in which we spawn
    public GameObject shotgunBloodPrefab;

    //reference to our rigit body
    public Rigidbody2D rb2D;

    //Our enemy attributes
    public float closeRange; //close range of vision
    public float speed;       //our mdv speed, not in use for enemyies which vision calculate is turned on
    public float Hp;          //hp
    private bool readyToShoot;  //just in case
    private bool canLive=false; //toggle us on and off
    public bool canSeePlayer;   //can we se our player
    private bool canInvoke = true; //just in case 
    public LayerMask Obstruction; //layer mask for raycasting to check for obstructions
    public LayerMask whatIsPlayer; //layer mask for raycasting to see if we are close to player
    NavMeshAgent agent; //our navmagent

    //audio 
    public AudioClip shot;
    public AudioSource audioSource;

    private void Awake() //find our player
    {
        player = GameObject.Find("Player");
    }

    //update our rotation
    private void FixedUpdate()
    {
        Vector3 direction = (player.transform.position - transform.position).normalized;

        if (canLive) //when we can live
        {
            // Minus 90 so the up axis, along which bullets leave, faces the player.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;

            rb2D.rotation = angle;

            if (readyToShoot)  //shoot
            {
                // A burst starts every 1.8 s and lasts about 0.5 s, so bursts never overlap.
                StartCoroutine(Shoot());
                readyToShoot = false;
                Invoke("ResetShot", 1.8f);
            }
        }

        // A plain radius check against whatIsPlayer, so walls in between do not block detection.
        canSeePlayer = Physics2D.OverlapCircle(transform.position, closeRange, whatIsPlayer); //close range detection


        //wake up our enemy after a random time
        if(canSeePlayer && canInvoke)
        {
           // canInvoke makes this run only once. Because readyToShoot starts false, the first
           // burst waits 1.0 to 1.6 s after waking.
           float randomWakeUpTime=Random.Range(1.0f, 1.6f);
            canLive = true;
            Invoke("ResetShot", randomWakeUpTime);
            canInvoke = false;
        }

    }

    //move us forward => not in use if vison is on
    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.tag =="Player") 
        { 
            // A negative max distance moves the enemy away from the player, not toward them.
            transform.position = Vector2.MoveTowards(transform.position, player.transform.position, -1 * speed * Time.deltaTime);
        }
    }
    //use us shooting script
    IEnumerator Shoot()  //this script can be encapsulated
    {
        for (int i = 0; i < 3; i++)
        {
            audioSource.PlayOneShot(shot);
            GameObject bullet = Instantiate(bulletPrefab, firePoint.transform.position, firePoint.transform.rotation);
            Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();
            rb.AddForce(firePoint.transform.up * 1000);

            yield return new WaitForSeconds(.25f);
        }
    }
    //reser our shot
    void ResetShot()
    {
        readyToShoot = true;
    }
    //take damage
    public void TakeDamage(int damage, bool isPellet)
    {
        Hp -= damage;

        //if we die
        if (Hp <= 0 && Hp >= -9)
        {
            myMap.GetComponent<RandomObstacleGeneration>().EnemyCounter(); //call our checker
            GameObject blood;
            //spawn blood
            if (isPellet)
            {
                blood = Instantiate(shotgunBloodPrefab, transform.position, transform.rotation);
            }
            else
            {
                blood = Instantiate(bloodPrefab, transform.position, transform.rotation);
            } 
            
            blood.transform.position += new Vector3(0, 0, 1);
            blood.transform.Rotate(-10.0f, 90.0f, 90.0f, Space.World);

            Destroy(gameObject);
        }

    }

    //used for tests
    private void OnDrawGizmosSelected()
    { 
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, closeRange);
        }
    }
}
