/*
 * Fills the level-complete panel. Awake makes sure a localization manager exists, finds the labels
 * and the double-coins button by object name, and writes the localized texts plus this level's
 * coins and kills from the shared player settings. The button is enabled only if a rewarded video
 * is already loaded, and Start plays the panel's music. Pressing the button shows the video, and a
 * coroutine waits for it to finish and then doubles the coin reward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using UnityEngine.Events;
using TMPro;

public class LevelCompletePanel : MonoBehaviour
{

    private TextMeshProUGUI levelCompletedPanelText;
    private TextMeshProUGUI coinsCollectedCountInt;
    private TextMeshProUGUI killsCountInt;
    private TextMeshProUGUI killsText;
    private TextMeshProUGUI CoinsCollectedText;
    private TextMeshProUGUI continueButtonText;
    public GameObject localizationManager;//менеджер языков

    private Button x2CoinsButton;
    private TextMeshProUGUI xCoinsText;
    private Image x2Coinsimage;
    private int userCoins;
    public AudioClip BackgroundMusic;
    public float musicVolume;

    void Awake()
    {
        
        // This must happen before setTranslate runs, because every label string is read from
        // LocalizationManager.instance.
        if (LocalizationManager.instance == null)
        {
            Instantiate(localizationManager);
        }
        // Each lookup uses an exact scene object name, and GameObject.Find only sees active
        // objects, so a renamed or inactive object makes this GetComponent call throw.
        coinsCollectedCountInt = GameObject.Find("coinsCollectedCountInt").GetComponent<TextMeshProUGUI>();
        killsCountInt = GameObject.Find("killsCountInt").GetComponent<TextMeshProUGUI>();
        levelCompletedPanelText = GameObject.Find("levelCompletedPanelText").GetComponent<TextMeshProUGUI>();
        CoinsCollectedText = GameObject.Find("CoinsCollectedText").GetComponent<TextMeshProUGUI>();
        xCoinsText = GameObject.Find("xCoinsText").GetComponent<TextMeshProUGUI>();
        continueButtonText = GameObject.Find("continueButtonText").GetComponent<TextMeshProUGUI>();
        killsText = GameObject.Find("killsText").GetComponent<TextMeshProUGUI>();
        x2CoinsButton = GameObject.Find("x2CoinsButton").GetComponent<Button>();
        x2Coinsimage= GameObject.Find("x2Coinsimage").GetComponent<Image>();


        userCoins = PlayerPrefs.GetInt("Coins");//получаем текущее колличество монет у игрока
        setTranslate();
        setButtonInterct();
        setText();
    }

 
    void Start(){
        startSound();
    }
    void startSound() {
        SoundManager.instance.PlayBackgroundMusic(BackgroundMusic, musicVolume);
    }


    void setButtonInterct() {
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            setTryFreeButtonInteractible(true);
        }
        else {
            setTryFreeButtonInteractible(false);
        }
    }
    /// <summary>
    /// When enabled, the icon shows at full opacity and the text in its green tint; when disabled,
    /// both keep the same colors at 0.38 alpha.
    /// </summary>
    void setTryFreeButtonInteractible(bool result) {
        if (result)
        {
            x2CoinsButton.interactable = true;
            x2Coinsimage.color = new Color(1, 1, 1, 1);
            xCoinsText.color = new Color(75.0f / 255.0f, 207.0f / 255.0f, 151.0f / 255.0f, 1);

        }
        else {
            x2CoinsButton.interactable = false;
            x2Coinsimage.color = new Color(1, 1, 1, 0.38f);
            xCoinsText.color= new Color(75.0f / 255.0f, 207.0f / 255.0f, 151.0f / 255.0f, 0.38f);
         
        }

    }


  

    public void showRewardedVideo()
    {
        ads.RewardedVideoFinished = false;//сбрасываем статус ролика
        ads.nextAdsshowingTime = Time.time + ads.adsInterval;
        // Stopping the coroutine by name before starting it means repeated presses leave only one
        // coroutine waiting on the flag.
        StopCoroutine("RewardedVideoTryFreeResult");
        StartCoroutine("RewardedVideoTryFreeResult");
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }
    /// <summary>
    /// Checks every 0.1 s until RewardedVideoFinished becomes true, and only then grants the
    /// reward.
    /// </summary>
    IEnumerator RewardedVideoTryFreeResult() {
        while (!ads.RewardedVideoFinished)
        {

            yield return new WaitForSeconds(0.1f);

        }
        //получаем результат показа
        setTryFreeButtonInteractible(false);
        // The button was just disabled, so one finished video doubles the reward once; for
        // example, 15 coins become 30 in the shared settings and on the label.
        MyPlayerSettings.instance.monstersKillsCoins = MyPlayerSettings.instance.monstersKillsCoins * 2;
        // The <sprite=2> tag makes TextMeshPro draw sprite index 2 of its sprite asset after the
        // number.
        coinsCollectedCountInt.text = MyPlayerSettings.instance.monstersKillsCoins + "<sprite=2>";
    }
  

    public void setTranslate() {
        levelCompletedPanelText.text = LocalizationManager.instance.levelCompletedPanelText;
        killsText.text = LocalizationManager.instance.killsText;
        CoinsCollectedText.text = LocalizationManager.instance.CoinsCollectedText;
        xCoinsText.text = LocalizationManager.instance.xCoinsText;
        continueButtonText.text = LocalizationManager.instance.continueButtonText;


    }
 
    void setText() {
        coinsCollectedCountInt.text=MyPlayerSettings.instance.monstersKillsCoins+ "<sprite=2>";
        killsCountInt.text = MyPlayerSettings.instance.monstersKillsCount.ToString();
    }
}
