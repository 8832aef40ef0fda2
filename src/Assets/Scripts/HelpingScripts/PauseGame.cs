using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Owns the pause and death UI. Pause is a toggle, so every StopPlay call flips the state, whoever
/// calls it.
/// </summary>
public class PauseGame : MonoBehaviour
{
    //reference to our ui elements 
    [SerializeField]
    GameObject pauseMenu;
    [SerializeField]
    GameObject deathMenu;
    [SerializeField]
    GameObject resumeText;  
    [SerializeField]
    TextMeshProUGUI deathText;
    [SerializeField]
    GameObject restartText; 
    [SerializeField]
    GameObject exitText;

    //toggle or off & on
    bool isPaused = false; //toggle for pause

    bool playerLives = true; //is our player alive

    //audio 
    public AudioSource audioSource;

    //set our time scale on start => because the menu boots in pause
    void Start()
    {
        // timeScale is global and survives scene loads, so a scene left paused or restarted would
        // stay frozen without this.
        Time.timeScale = 1;
    }

    //update pause on keypress
    private void Update()
    {
        // Escape is ignored once the player is dead, so the pause menu cannot cover the death
        // screen.
        if (Input.GetKeyDown(KeyCode.Escape) && playerLives)
        {
            StopPlay();
        }
    }

    //puase mechainsm
    public void StopPlay()
    {
         isPaused = !isPaused;
         Time.timeScale = isPaused ? 0 : 1;
         pauseMenu.SetActive(isPaused);
         resumeText.SetActive(isPaused);
         restartText.SetActive(isPaused);
         exitText.SetActive(isPaused);
    } 

    //small audio plotting
    public void PlayerIsDamaged(bool type)
    {
        if (type)
        {
            audioSource.pitch = 1.1f; //one damage
        }
        else
        {
            audioSource.pitch = 1f; //no damage
        }
    }

    //player dead
    public void PlayerIsDead()
    {
        playerLives = false;
        StartCoroutine(ShowDeathMenu());
    }

    //show our game over texture (screen) 
    IEnumerator ShowDeathMenu()
    {
        // 256 steps of 0.01 s fade the text in over about 2.6 s. Pitch falls 0.01 per step until
        // it is no longer above 0.07.
        for (int i = 0; i <= 255; i++)
        {
            if(audioSource.pitch >0.07f)
            {
                audioSource.pitch -= 0.01f;
            }
            deathText.color = new Color32(200, 9, 9, (byte)i);
            yield return new WaitForSeconds(.01f);
        }
        exitText.SetActive(true);
        restartText.SetActive(true);
        deathMenu.SetActive(true);
    }
}
