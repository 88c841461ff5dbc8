/*
 * Death screen: Awake ensures a localization manager exists, then finds and translates the labels
 * by name. Start offers a paid revive if the stored revive count is at least one. Otherwise it
 * offers a rewarded-video revive, enabled only if a video is already loaded. A black overlay fades
 * in while the buttons stay hidden; after a delay they appear and time freezes. Both revive paths
 * set MyPlayerSettings.SetRivive and reload the current scene. The video path polls
 * ads.RewardedVideoFinished until it turns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class deadPanel : MonoBehaviour {

   public  GameObject ButtonsPanel;

    public GameObject reviveHereButton;
    public GameObject reviveFreeButton;
    public Text revivesCount;

    private int thisRevives;

    public GameObject BlackScreen;

    public GameObject settingsPanel;

    private Image BlackImage;

    private TextMeshProUGUI  diedScreenText;
    private TextMeshProUGUI diedPanelText;
    private TextMeshProUGUI reviveHereButtonText;
    private TextMeshProUGUI restartLevelText;
    private TextMeshProUGUI reviveFreeButtonText;
    private TextMeshProUGUI optionsButtonText;
    private TextMeshProUGUI exitButtonText;
    private Image reviveImage;

    public GameObject localizationManager;


    void Awake()
    {
        if (LocalizationManager.instance == null)
        {
            Instantiate(localizationManager);
        }

        diedScreenText = GameObject.Find("diedScreenText").GetComponent<TextMeshProUGUI>();
        diedPanelText = GameObject.Find("diedPanelText").GetComponent<TextMeshProUGUI>();
        reviveHereButtonText = GameObject.Find("reviveHereButtonText").GetComponent<TextMeshProUGUI>();
        restartLevelText = GameObject.Find("restartLevelText").GetComponent<TextMeshProUGUI>();
        reviveFreeButtonText = GameObject.Find("reviveFreeButtonText").GetComponent<TextMeshProUGUI>();
        optionsButtonText = GameObject.Find("optionsButtonText").GetComponent<TextMeshProUGUI>();
        exitButtonText = GameObject.Find("exitButtonText").GetComponent<TextMeshProUGUI>();
        reviveImage= GameObject.Find("reviveFreeImageButton").GetComponent<Image>();
        

        setTranslate();
    }

    public void setTranslate()
    {
        diedScreenText.text = LocalizationManager.instance.diedPanelText;
        diedPanelText.text = LocalizationManager.instance.diedPanelText;
        reviveHereButtonText.text = LocalizationManager.instance.reviveHereButtonText;
        restartLevelText.text = LocalizationManager.instance.restartLevelText;
        reviveFreeButtonText.text = LocalizationManager.instance.reviveFreeButtonText;
        optionsButtonText.text = LocalizationManager.instance.optionsButtonText;
        exitButtonText.text = LocalizationManager.instance.exitButtonText;


    }
    // Use this for initialization
    void Start()
    {
        // The value stored under key "13" is used as the remaining revive count; a missing key
        // reads as 0, so the paid revive is hidden.
        thisRevives = PlayerPrefs.GetInt("13");

        if (thisRevives < 1)
        {
            reviveHereButton.gameObject.SetActive(false);
            // Checked only once, at Start; a video that finishes loading later does not enable the
            // button.
            if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
            {
                reviveFreeButton.GetComponent<Button>().interactable = true;
                setTryFreeButtonInteractible(true);
            }
            else
            {
                setTryFreeButtonInteractible(false);
                reviveFreeButton.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            reviveFreeButton.gameObject.SetActive(false);

            revivesCount.text = thisRevives.ToString();
        }

        // Hidden so the buttons appear only when showButtonsPanel finishes waiting.
        ButtonsPanel.SetActive(false);
        StartCoroutine(Panel());

        StartCoroutine(showButtonsPanel());
    }

 

    IEnumerator Panel()
    {
        BlackImage = BlackScreen.GetComponentInChildren<Image>();
        BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, 0);

        // Alpha rises by 0.7 per second of scaled time from 0; at normal speed, 0.9 is reached
        // after about 1.3 seconds.
        while (BlackImage.color.a < 0.9f)
        {
            BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, BlackImage.color.a + 0.7f * Time.deltaTime);
            yield return null;
        }

    }

    IEnumerator showButtonsPanel()
    {
        float time;
        if (!MyPlayerSettings.instance.AdsDisabled)
        {
            time = 2.5f;
        }
        else
        {
            time = 1;
        }

            // Scaled wait of 2.5 s with ads or 1 s without; after it, time is frozen and the
            // buttons are shown.
            yield return new WaitForSeconds(time);
        Time.timeScale = 0;
        ButtonsPanel.SetActive(true);
    }

void setTryFreeButtonInteractible(bool result)
    {
        if (result)
        {
            reviveFreeButton.GetComponent<Button>().interactable = true;
            // Only alpha changes between the two states: 1 when enabled, 0.38 to dim both the
            // image and the label when disabled.
            reviveImage.color = new Color( 1f,1,1, 1);
            reviveFreeButtonText.color = new Color(0.294f,0.812f,0.592f,1);
        }
        else
        {
            reviveFreeButton.GetComponent<Button>().interactable = false;
            reviveImage.color = new Color(1f,1, 1, 0.38f);
            reviveFreeButtonText.color = new Color(0.294f, 0.812f, 0.592f, 0.38f);
        }
    }

    public void reviveHere()
    {
        // Decrements and saves before reloading, for example 3 stored becomes 2. This button is
        // shown only when the count is at least 1.
        revivesCount.text = (thisRevives - 1).ToString();
        PlayerPrefs.SetInt("13", thisRevives - 1);
        PlayerPrefs.Save();
        revive();
    }

    public void openSettingsPanel()
    {
        Instantiate(settingsPanel);
    }

    public void reviveFree()
    {
        // Cleared first so a true left over from an earlier video cannot revive immediately.
        ads.RewardedVideoFinished = false;
        // Unfreezes time because the poll's WaitForSeconds uses scaled time and would never
        // complete at timeScale 0.
        Time.timeScale = 1;
        // Started before the video is shown, so the poll is already waiting when the finish flag
        // is set.
        StartCoroutine("RewardedVideoTryFreeResult");
        showRewardedVideo();
    }

    void showRewardedVideo()
    {
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
    }

    IEnumerator RewardedVideoTryFreeResult()
    {
        while (!ads.RewardedVideoFinished)
        {

            // Rechecks every 0.1 seconds; there is no timeout, so without a finish flag the wait
            // continues for as long as this object exists.
            yield return new WaitForSeconds(0.1f);
        }
        if(ads.RewardedVideoFinished)
        {
            revive();
        }

    }

    public  void revive()
    {
        MyPlayerSettings.instance.SetRivive = true;

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void OnEnable()
    {
        changeLanguage.OnClicked += setTranslate;
        // Awake has already found the labels, so they can be translated here on every enable.
        setTranslate();
    }
    void OnDisable()
    {
        changeLanguage.OnClicked -= setTranslate;
    }
}
