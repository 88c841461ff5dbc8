/*
 * Localizes the pause menu labels and keeps them current. Awake makes sure a LocalizationManager
 * exists, finds the five text objects by name and fills them. While enabled, the panel also
 * relabels itself each time changeLanguage raises OnClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class PausePanel : MonoBehaviour
{




    
  TextMeshProUGUI PausePanelText;
  TextMeshProUGUI resumeButtonText;
  TextMeshProUGUI restartButtonText;
  TextMeshProUGUI optionsButtonText;
  TextMeshProUGUI exitButtonText;
    public Button settingsButton;
    public GameObject settingsPanel;

    public GameObject localizationManager;






    // Use this for initialization
    void Awake()
    {

        // Instantiate runs the new manager's Awake at once, so instance is set before setTranslate
        // reads it below.
        if (LocalizationManager.instance == null) { Instantiate(localizationManager); }

        // GameObject.Find returns only active objects. Each of these names must therefore exist
        // and be active in the scene when Awake runs.
        PausePanelText = GameObject.Find("PausePanelText").GetComponent<TextMeshProUGUI>();
        resumeButtonText = GameObject.Find("resumeButtonText").GetComponent<TextMeshProUGUI>();
        restartButtonText = GameObject.Find("restartButtonText").GetComponent<TextMeshProUGUI>();
        optionsButtonText = GameObject.Find("optionsButtonText").GetComponent<TextMeshProUGUI>();
        exitButtonText = GameObject.Find("exitButtonText").GetComponent<TextMeshProUGUI>();
        setTranslate();
    }

    /// <summary>
    /// Copies the manager's current strings into the labels. It needs Awake's lookups first and
    /// runs again after each language change.
    /// </summary>
    public void setTranslate()
    {


       PausePanelText.text= LocalizationManager.instance.PausePanelText;
       resumeButtonText.text = LocalizationManager.instance.resumeButtonText;
       restartButtonText.text = LocalizationManager.instance.restartButtonText;
       optionsButtonText.text = LocalizationManager.instance.optionsButtonText;
       exitButtonText.text = LocalizationManager.instance.exitButtonText;

    }

    public void openSettingsPanel()
    {
        Instantiate(settingsPanel);
    }




    /// <summary>
    /// Listens for language changes while enabled and relabels on being re-enabled, so a change
    /// made while the panel was hidden is not missed.
    /// </summary>
    private void OnEnable()
    {
        changeLanguage.OnClicked += setTranslate;
        setTranslate();
    }

    private void OnDisable()
    {
        changeLanguage.OnClicked -= setTranslate;
    }


}
