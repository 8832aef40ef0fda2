using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves the player by setting velocity each physics step and dashes on Space. Hits and dash ends
/// grant short invulnerability.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    //variables area
    [SerializeField] //movement speed
    private float moveSpeed = 1.5f;
    [SerializeField] //for smoother transistion between movement methods
    private float forceDamping = 1.2f;
    [SerializeField] //dash speed
    private float dashSpeed = 3f;
    [SerializeField] //damage text
    TextMeshProUGUI HpChart;
    [SerializeField] //pickup sound
    private AudioClip hpPickup;
    [SerializeField] //played when damaged
    private AudioClip damaged;
    [SerializeField] // our game map that we play in
    GameObject mapGen;


    [SerializeField] //an audio source is needed
    AudioSource audioSource;

    public GameObject damageOverlay; //game object used
    public GameObject dashCooldownDisplay; //used for dash cooldown display


    private Vector2 forceToApply = Vector2.zero; //our applied force
    private Vector2 PlayerInput; //our player input used when dashing
    private float speedMultiplier; //our output speed
    public int Hp = 2; // our hp
    public float rotationSpeed = 1; //for smoother rotation
    public float dashLenght = .5f; // for dash
    public float dashCooldown = 1f; //dash cooldown
    public bool CanMove = true;
    public Rigidbody2D rb;  //our rigid body component, to check for wall collisionm
    public Camera cam; //our main cam, used with mouse position to rotate our player


    private bool isDashing = false; //check if were dashing
    private bool takenDamage = false; //can take damage, if enemy bullet hits us, and is taken damge = no hit detection
    private Vector2 movement; //our movemnet variable
    private Vector2 mousePos; //our mouse position hiher then the raw mouse position, got normalised => used for rotation
    private float dashCounter; //for our dash
    private float dashCooldownCounter; //for our dash

    //new movement
    //WASD => [-1,1] => speed based multplexer
    
    private void Start()
    {
        speedMultiplier = moveSpeed; //start as move speed
    }
    
    // Update is called once per frame
    void Update()
    {
        // Input is frozen during a dash, so the dash keeps the direction it started with.
        if(!isDashing)
        {
            PlayerInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")).normalized; //input update
        }

        // Holding Space is enough. The other checks block a new dash until the current dash and
        // its cooldown have both run out.
        if (Input.GetKey(KeyCode.Space) && dashCounter <= 0 && dashCooldownCounter <=0 && !isDashing) //dash condition
        {
            dashCooldownDisplay.transform.localScale = new Vector3(0f, .35f, 1); //reset our dash cooldown display
            ScaleToTarget(new Vector3(1.8f, .35f, 1), dashCooldown); //coroutine for cooldown animation

            isDashing = true; //update dashing
            speedMultiplier = dashSpeed; //update speed
            dashCounter = dashLenght; //update dash timer
        }

        //dash timer and reset condition
        if (dashCounter > 0)
        {
            dashCounter -= Time.deltaTime;

            if (dashCounter <= 0)
            {
                speedMultiplier = moveSpeed;
                dashCooldownCounter = dashCooldown;
                isDashing = false;
                // Gives 0.2 s of invulnerability after a dash ends. TakeDamage is also blocked
                // while dashing.
                takenDamage = true;
                Invoke("Invul", .2f);
            }
        }

        //dash cooldown
        if (dashCooldownCounter > 0)
        {
            dashCooldownCounter -= Time.deltaTime;
        }
    }

    private void FixedUpdate()
    {
        
        // Velocity is set outright each step below, so any other force on rb is overwritten.
        Vector2 appliedForce=PlayerInput*speedMultiplier; //update output force
        appliedForce += forceToApply; //used when someone apllies force

        //used to reduce aplied force force(transition when adding force and when not adding one)
        forceToApply /= forceDamping;
        // Extra force decays by forceDamping each step (10 → 8.33 → 6.94 at 1.2). Once both axes
        // are within 0.01, it is zeroed.
        if (Mathf.Abs(forceToApply.x) <= 0.01f && Mathf.Abs(forceToApply.y) <= 0.01f)
        {
            forceToApply = Vector2.zero;
        }

        //move player
        rb.velocity = appliedForce;

        //mouse position => used with cam for rotation
        mousePos = cam.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        // Minus 90 so the sprite's up axis, the firing direction, points at the mouse.
        float angle = Mathf.Atan2(mousePos.y,mousePos.x) * Mathf.Rad2Deg - 90f;

        //rotate player
        Rotate(angle);
    }

    //collison methods
    private void OnCollisionEnter2D(Collision2D col)
    {
        //ads some hp
        if (col.gameObject.tag == "Armor" && Hp<3)
        {
            // Armor is only taken below 3 Hp, so pickups never raise Hp past the 3 shown in the
            // chart. At full health the armor stays in place.
            audioSource.PlayOneShot(hpPickup);
            Hp += 1;
            UpdateHp();
            col.gameObject.GetComponent<DestroyObject>().Kill();
        }
        //load next scene => not used because of new plans
        if (col.gameObject.tag == "End")
        {
            SceneManager.LoadScene("Endless");
        }
        //load the menu, not used
        if (col.gameObject.tag == "Menu")
        {
            SceneManager.LoadScene("Menu");
        }
    }
    //rotation mehtod, start our rotation from our current one to the targeted one with a rotation speed
    private void Rotate(float angle)
    {
        Quaternion targetAngle = Quaternion.AngleAxis(angle, Vector3.forward);

        // Slerp by deltaTime × rotationSpeed eases toward the mouse. At speed 1 and a 0.02 s step,
        // it closes 2% of the gap per step.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetAngle, Time.deltaTime * rotationSpeed);
    }

    //update our hp, for sound plotting
    private void UpdateHp()
    {
        // Hp 1 and Hp 2 or more choose the audio pitch. Hp 0 or less leaves the pitch unchanged.
        if(Hp == 1)
        {
            mapGen.GetComponent<PauseGame>().PlayerIsDamaged(true);
        }
        if(Hp>=2)
        {
            mapGen.GetComponent<PauseGame>().PlayerIsDamaged(false);
        }
        HpChart.text = "Health: " + Hp + "/3";        
    }

    //take damage method
    public void TakeDamage(int damage)
    {
        if (!isDashing && !takenDamage) //if we dont have invulnerabilty, and we are not dashing take damage
        {
            audioSource.PlayOneShot(damaged);
            // Blocks further hits until Invul runs 1 s later. The blink below also lasts 10 × 0.1
            // = 1 s.
            takenDamage = true; //1 sec invulnerability
            damageOverlay.transform.localScale = new Vector3(1, 1, 1); //reset damage overlay
            StartCoroutine(DamageOverlay()); //start overlay show time
            Hp -= damage; //update damage
            UpdateHp(); //update hp, for other elements
            // Called by name, so renaming Invul breaks this without a compile error.
            Invoke("Invul", 1); //start invulnerability timer

            //die
            if (Hp <= 0)
            {
                // The death menu runs on the generator's PauseGame, so it keeps going after this
                // object is destroyed.
                mapGen.GetComponent<PauseGame>().PlayerIsDead();
                Destroy(gameObject);
            }
        }
    }
    //invulnerability timer
    private void Invul()
    {
        takenDamage = false;
    }

    //on damage coroutine that shows the damage overlay
    IEnumerator DamageOverlay()
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();

        //code for making sprite blink
        for (int i = 0; i < 10; i++)
        {
            if (i % 2 == 1)
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f, 1);
            }
            else
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f, .2f);
            }
            yield return new WaitForSeconds(.1f);
        }

        //code for animations
        for (float i = 1; i <= 1.6f; i += .02f)
        {
            // The overlay grows from 1 to about 1.6 in 0.02 steps, one every 0.01 s, taking
            // roughly 0.3 s.
            damageOverlay.transform.localScale = new Vector3(i, i, i);
            yield return new WaitForSeconds(.01f);
        }
    }

    public void ScaleToTarget(Vector3 targetScale, float duration)
    {
        StartCoroutine(ScaleToTargetCoroutine(targetScale, duration));
    }

    /// <summary>
    /// Eases dashCooldownDisplay's scale from its current value to targetScale over duration
    /// seconds.
    /// </summary>
    private IEnumerator ScaleToTargetCoroutine(Vector3 targetScale, float duration)
    {
        Vector3 startScale = dashCooldownDisplay.transform.localScale;
        float timer = 0;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            float t = timer / duration;

            // Ease in/out function
            t = t * t * t * (t * (6f * t - 15f) + 10f);

            // Smootherstep 6t⁵−15t⁴+10t³ maps t 0.25 to about 0.10 and 0.5 to 0.5. On the last
            // frame t can pass 1, and Vector3.Lerp clamps it.
            dashCooldownDisplay.transform.localScale = Vector3.Lerp(startScale, targetScale, t);
            yield return null;
        }

        yield return null;
    }
}
