/*
 * Scene UI controller: Start unfreezes time, spawns the pause and death panel prefabs, wires their
 * buttons by object name and hides them until Pause or deathPanel shows them. Other handlers load
 * scenes by name or spawn panel prefabs (shop, settings, about, level select). When Start has
 * spawned them, pausePanel and DeadPanelCanvas refer to the spawned copies, and Pause, Resume,
 * Restart and deathPanel act on those copies. Closing the level-completed panel adds kill coins to
 * the saved coin total, then either shows an interstitial ad and opens the shop a second later, or
 * opens the shop at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.U2D;


public class UIButtons : MonoBehaviour
{
    /// <summary>
    /// Assigned a prefab in the inspector; getPausePanel overwrites it with the spawned instance.
    /// </summary>
    public GameObject pausePanel;
    private GameObject thisShopPanel;
  
    public GameObject levelPanel;
    //shop
    public GameObject shopPanel;
    public GameObject settingsPanel;

    /// <summary>
    /// Each call spawns a new shop copy; nothing here keeps or destroys it.
    /// </summary>
    public void openShopPanel()
    {
        Instantiate(shopPanel);
    }

    public GameObject levelCompletedPanel;
    public GameObject DeadPanelCanvas;
    public GameObject aboutPanel;

    string sceneName;

    // Use this for initialization
    void Start()
    {
        // Time.timeScale is global and survives scene loads, so a pause or death freeze from
        // before a reload would otherwise carry into this scene.
        Time.timeScale = 1;
        sceneName = SceneManager.GetActiveScene().name;

        getPausePanel();
        getDeathpanel();
    }

    //sttings

 public void  rateGame()
    {
        MyPlayerSettings.instance.RateUrl();
        }

    
    public void getFreeCoinsButton()
    {   
        // Set before spawning, so the value is already in place when the new shop panel starts.
        ShopManager.defaultItem = 21;
        Instantiate(shopPanel);
        
    }

    public void openAboutPanel()
    {
        Instantiate(aboutPanel);
        

    }

    public void closeSettingsPanel()
    {
        settingsPanel.SetActive(false);
       
    }

    public void openSettingsPanel()
    {
        Instantiate(settingsPanel);
      
    }

    public void LoadLevelScene()
    {
        SceneManager.LoadScene("LoadLevelScreen");
    }


    //death

    void getDeathpanel()
    {
        // Scenes without a death panel prefab skip the wiring entirely.
        if (DeadPanelCanvas != null)
        {
            DeadPanelCanvas = Instantiate(DeadPanelCanvas);

            //FIND BUTTON 
            Button restartButton = GameObject.Find("RestartLevelDeathPanelButton").GetComponent<Button>();
            restartButton.onClick.AddListener(() =>
            {
                this.Restart();
            });

            Button exitButton = GameObject.Find("ExitLevelDeathPanelButton").GetComponent<Button>();
            exitButton.onClick.AddListener(() =>
            {
                this.Exit();
            });

            // The close button leaves the level through Exit rather than just hiding the panel.
            Button closeButton = GameObject.Find("closeDeathPanelButton").GetComponent<Button>();
            closeButton.onClick.AddListener(() =>
            {
                this.Exit();
            });

            // Hidden only after the Find calls, because GameObject.Find does not return inactive
            // objects, and a missing button name throws on GetComponent.
            DeadPanelCanvas.SetActive(false);
        }
    }

    void getPausePanel()
    {
        if (pausePanel != null)
        {
            pausePanel = Instantiate(pausePanel);
            //FIND BUTTON 

            Button closeButton = GameObject.Find("closePausePanelButton").GetComponent<Button>();
            // Close and resume both call Resume, so either one unfreezes time.
            closeButton.onClick.AddListener(() =>
            {
                this.Resume();
            });


            Button resumeButton = GameObject.Find("resumePausePanelButton").GetComponent<Button>();
            resumeButton.onClick.AddListener(() =>
            {
                this.Resume();
            });

            Button restartButton = GameObject.Find("restartPausePanelButton").GetComponent<Button>();
            restartButton.onClick.AddListener(() =>
            {
                this.Restart();
            });

            Button exitButton = GameObject.Find("ExitPausePanelButton").GetComponent<Button>();
            exitButton.onClick.AddListener(() =>
            {
                this.Exit();
            });

            // Same order as the death panel: find the buttons first, then hide the panel.
            pausePanel.SetActive(false);
        }

       

    }



    public void deathPanel()
    {
               // Relies on Start having replaced the prefab with the spawned copy.
               DeadPanelCanvas.SetActive(true);

        //show intetitial
        if (!MyPlayerSettings.instance.AdsDisabled)
        {
            StartCoroutine(showAfterDeathIntetitial());
        }

    }

    IEnumerator showAfterDeathIntetitial()
    {
        // WaitForSeconds counts scaled time, so this delay only advances while Time.timeScale is
        // above zero.
        yield return new WaitForSeconds(1.5f);

        // If no interstitial is loaded yet, no ad is shown and nothing retries.
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
        }
    }

    //pause
    public void Pause()
    {

            Time.timeScale = 0;
        // Time is frozen first, then the panel is shown; Resume reverses both.
        pausePanel.SetActive(true);

        if (upPanel.isWeaponsScrollPanelActive)
        {
            upPanel.hideWeaponsScrollPanel = true;
        }

    }

    public void Resume()
    {
        Time.timeScale = 1;
            
            pausePanel.SetActive(false);

    }

    public void Restart()
    {
        pausePanel.SetActive(false);
        // Clears the revive flag, the opposite of deadPanel.revive, before reloading the same
        // scene.
        MyPlayerSettings.instance.SetRivive = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    public void Quit()
    {
        Application.Quit();
    }

    public void Exit()
    {
        // Player settings are deleted before the start scene loads.
        MyPlayerSettings.instance.deletePlayerSettingsPrefab();
        SceneManager.LoadScene("startScene");
    }

    //selectlevel

    public void closeSelectLevelPanel()
    {   
        levelPanel.SetActive(false);
    }

    public void openSelectLevelPanel()
    {
        Instantiate(levelPanel);
    }


    //LavelCompleated

    public void closeLevelCompletedPanel()
    {   PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + MyPlayerSettings.instance.monstersKillsCoins);

        // Saves the coin total written above, for example 100 stored plus 25 kill coins gives 125;
        // a missing Coins key reads as 0.
        PlayerPrefs.Save();
        levelCompletedPanel.SetActive(false);
       
        if (!MyPlayerSettings.instance.AdsDisabled)
        {
            // Requires both that the ad cooldown has expired and that an interstitial is loaded;
            // otherwise the shop opens immediately and the cooldown stays unchanged.
            if ((ads.nextAdsshowingTime <= Time.time) && AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL))
            {
                AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
               // Started by name, so it can also be stopped by name; the shop opens after the
               // one-second wait.
               StartCoroutine("showShop");
            }
            else
            {
                Instantiate(shopPanel);
                
            }
        }

        else
        {
            Instantiate(shopPanel);
            
        }
    }

    IEnumerator showShop()
    {
        yield return new WaitForSeconds(1);
        // The cooldown only moves forward on this path, for example Time.time 300 plus adsInterval
        // 120 schedules the next ad at 420.
        ads.nextAdsshowingTime = Time.time + ads.adsInterval;
       Instantiate(shopPanel);
       
    }
}
