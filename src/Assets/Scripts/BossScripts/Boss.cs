using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

/// <summary>
/// Boss fight driver. It alternates two attack coroutines, and each attack re-arms the next one
/// through Activate when it ends.
/// </summary>
public class Boss : MonoBehaviour
{
    //refernce to our prefabs and player
    public GameObject bulletPrefab;
    public GameObject bigShotPrefab;
    public GameObject player;
    public GameObject myMap;
    public GameObject EndText;
    public GameObject backToMenu;

    public Light2D chargeLight;

    //list of our bullet positions
    public List<GameObject> firePoints = new List<GameObject>();

    //our boss speed
    public float rotationSpeed = .5f;

    //health of our boss
    public int Hp = 200;

    //can we shoot another bullet
    private bool readyToShoot = true;

    public bool canLive = false;

    private int attackType = 0;

    public Rigidbody2D rb2D;

    public AudioClip smallShot;
    public AudioClip bigShot;

    public AudioSource audioSource;

    private void Awake()
    {
        //find our player
        player = GameObject.Find("Player");
    }

    //keep update our boss attack type and check if it is active => move
    private void FixedUpdate()
    {
        if(canLive)
        {
            // Cleared before the coroutine starts so only one attack runs at a time. It is set
            // again two seconds after the attack calls Activate.
            canLive = false;
            switch (attackType)
            {
                case 0:
                    StartCoroutine(SpinningSalvo());
                    break;
                case 1:
                    StartCoroutine(BigShot());
                    break;
            }

        }

        switch (attackType)
        {
            case 0:
                // In FixedUpdate, Time.deltaTime is the fixed step, so this turns 14 ×
                // rotationSpeed degrees per second (7 at the default 0.5).
                transform.Rotate(0f, 0f, 14f * Time.deltaTime * rotationSpeed);
                break;
            case 1:
                Vector3 direction = (player.transform.position - transform.position).normalized;

                // Minus 90 because bullets leave along the fire points' up axis, so the boss's up
                // axis must face the player.
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;

                rb2D.rotation = angle;
                break;
        }

    }

    //our first boss attack
    IEnumerator SpinningSalvo()
    {
        // 30 volleys of 4 bullets, 0.1 s apart, gives 120 bullets over about 3 seconds. firePoints
        // needs at least four entries.
        for(int j = 0; j<30; j++) 
        {

            for (int i = 0; i < 4; i++)
            {
                audioSource.PlayOneShot(smallShot);
                GameObject bullet = Instantiate(bulletPrefab, firePoints[i].transform.position, firePoints[i].transform.rotation);
                Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();
                rb.AddForce(firePoints[i].transform.up * 1000);
            }
            yield return new WaitForSeconds(.1f);

        }

        ChangeAttackType();
        Activate();
    }

    //our second boss attack
    IEnumerator BigShot()
    {
        // Each burst takes about 0.5 + 10 × 0.025 + 0.5 = 1.25 s, so the three bursts last about
        // 3.75 s.
        for(int j = 0; j<3; j++)
        {
            yield return new WaitForSeconds(.5f); //gap between bursts

            audioSource.PlayOneShot(bigShot);
            for (int i = 0; i < 10; i++) //lights our for charging animation
            {
                chargeLight.intensity += 0.1f;
                yield return new WaitForSeconds(.025f);
            }
            // Ten 0.1 steps bring the light to 1.0, then it drops to 0 as the shot fires.
            chargeLight.intensity=0;

            // Only the fire point at index 1 is used for the big shot.
            GameObject bullet = Instantiate(bigShotPrefab, firePoints[1].transform.position, firePoints[1].transform.rotation);
            Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();
            rb.AddForce(firePoints[1].transform.up * 1000);

            yield return new WaitForSeconds(0.5f);

        }
        ChangeAttackType();
        Activate();
    }


    //change our boss attack
    void ChangeAttackType()
    {
        // The int overload excludes the upper bound, so this picks 0 or 1, matching the two switch
        // cases.
        attackType = Random.Range(0,2);
    }



    //when taking damage
    public void TakeDamage(int damage)
    {
        Hp -= damage;

        //if dead
        if (Hp <= 0)
        {
            //let player do things
            player.GetComponent<Teleport>().BossExitAproval();

            //and spawn out textures
            backToMenu.SetActive(true);
            EndText.SetActive(true);

            //destory
            Destroy(gameObject);
        }
    }

    //reset our shot
    void ResetShot()
    {
        readyToShoot = true;
    }

    //activate=> when players enters boss area
    public void Activate()
    {
        // Called by name as a string, so renaming ActivationDelay breaks this without a compile
        // error.
        Invoke("ActivationDelay", 2);
    }

    public void ActivationDelay()
    {
        canLive = true;
    }

}
