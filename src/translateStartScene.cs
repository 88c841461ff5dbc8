/*
 * Localizes the start scene's menu labels. Awake makes sure a LocalizationManager exists, finds
 * seven text objects by name and fills them. While enabled, the script relabels them each time
 * changeLanguage raises OnClicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class translateStartScene : MonoBehaviour {


    TextMeshProUGUI startGameButton;
    TextMeshProUGUI shopButtonText;
    TextMeshProUGUI freeCoinsButtonText;
    TextMeshProUGUI settingsButtonText;
    TextMeshProUGUI aboutButtonText;
    TextMeshProUGUI rateButtonText;
    TextMeshProUGUI exitText;
    public GameObject localizationManager;
    // Use this for initialization
    void Awake () {





        // Instantiate runs the new manager's Awake at once, so instance is set before setTranslate
        // reads it.
        if (LocalizationManager.instance == null) { Instantiate(localizationManager); }

        // The lookups need these objects active and uniquely named. The start button's object is
        // named startGameButtonText, while its field is startGameButton.
        startGameButton = GameObject.Find("startGameButtonText").GetComponent<TextMeshProUGUI>();
        shopButtonText = GameObject.Find("shopButtonText").GetComponent<TextMeshProUGUI>();
        freeCoinsButtonText = GameObject.Find("freeCoinsButtonText").GetComponent<TextMeshProUGUI>();
        settingsButtonText = GameObject.Find("settingsButtonText").GetComponent<TextMeshProUGUI>();
        aboutButtonText = GameObject.Find("aboutButtonText").GetComponent<TextMeshProUGUI>();
        rateButtonText = GameObject.Find("rateButtonText").GetComponent<TextMeshProUGUI>();
        exitText = GameObject.Find("ExitGameButtonText").GetComponent<TextMeshProUGUI>();


        
       
        setTranslate();


    }

    private void OnEnable()
    {
        // Subscribes only and does not relabel here. Awake has already filled the labels before
        // the first OnEnable.
        changeLanguage.OnClicked += setTranslate;
    }

    private void OnDisable()
    {
        changeLanguage.OnClicked -= setTranslate;
    }


    public void setTranslate() {

        print("setTranslate()");
        startGameButton.text = LocalizationManager.instance.startGameButton;
        // Some labels reuse strings from other panels. The shop button uses the shop panel title,
        // settings uses the options button text and exit uses the pause menu's exit text.
        shopButtonText.text = LocalizationManager.instance.shopPanelText;
        freeCoinsButtonText.text = LocalizationManager.instance.freeCoinsButtonText;
        settingsButtonText.text = LocalizationManager.instance.optionsButtonText;
        aboutButtonText.text = LocalizationManager.instance.aboutButtonText;
        rateButtonText.text = LocalizationManager.instance.rateButtonText;
        exitText.text = LocalizationManager.instance.exitButtonText;




    }


}
