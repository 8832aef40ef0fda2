using TMPro;
using UnityEngine;

/// <summary>
/// Rifle fire. Q switches to the Shotgun component once hasShotgun is set, and canShoot false means
/// the shotgun is active.
/// </summary>
public class PlayerShooting : MonoBehaviour
{
    //variables for player shooting
    public GameObject bulletPrefab; //on play press reference prefab to a bullett
    public Transform firePoint; //reference the fire point to spawn the bullet
    public float timeBetweenShooting = .2f; //time between shots => for smoother use
    public float bulletForce = 100f; //force bullet
    private bool readyToShoot = true; //can we shoot a bullet now (or have timer expire)
    public bool canShoot = true; //can we change weapons

    //audio clips
    public AudioClip gunshot;
    public AudioClip rifle;
    public AudioClip shotgun;

    //player audiosource
    public AudioSource audioSource;

    // Update is called once per frame
    void Update()
    {
        //check for key to determine wich weapon
        if(Input.GetKeyDown(KeyCode.Q) && gameObject.GetComponent<Shotgun>().hasShotgun)
        {
            ChangeWeapon();
        }
    }

    private void FixedUpdate()
    {
        //shooting time
        if (Input.GetKey(KeyCode.Mouse0) && readyToShoot && canShoot)
        {
            // Holding the button fires every timeBetweenShooting, so 0.2 s allows at most 5 shots
            // per second. Being in FixedUpdate, the rate is also bound to the physics step.
            Shoot();
        }       
    }

    //method for shooting
    private void Shoot()
    {
         audioSource.PlayOneShot(gunshot);
                readyToShoot = false; //turn this off

                GameObject bullet = Instantiate(bulletPrefab, firePoint.position, firePoint.rotation); //Instatiate => create a duplicate (prefab)

                Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>(); //reference to our object rigidbody2d to add a force
                rb.AddForce(firePoint.up * bulletForce); //the force lol

                // Called by name, so renaming ResetShot breaks this without a compile error.
                Invoke("ResetShot", timeBetweenShooting); //invoke the reset method with a time, kinda reloading
    }

    //reset shot method => time invoking 
    void ResetShot()
    {
        readyToShoot = true;
    }

    //change our weapon, from rifle to shotgun
    public void ChangeWeapon()
    {
        // canShoot doubles as the weapon flag. True means the rifle is active, so this branch
        // switches to the shotgun.
        if(canShoot) //check if we are shooting with rifle
        {
            //turn off rifle 
            gameObject.GetComponent<Shotgun>().canShootShotgun = true;
            gameObject.GetComponent<Shotgun>().UpdateAmmo();
            audioSource.PlayOneShot(shotgun);
            canShoot = false;
        }
        else
        {
            //turn it on
            gameObject.GetComponent<Shotgun>().canShootShotgun = false;
            gameObject.GetComponent<Shotgun>().AmmoChart.text = "Bullets: Infinite";
            audioSource.PlayOneShot(rifle);
            canShoot = true;
        }
    }

}
