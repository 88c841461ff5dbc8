/*
 * Runs the settings panel: a language dropdown, volume sliders for sound effects and music, and
 * its own localized labels. Slider values go to an AudioMixer in decibels and are saved to
 * PlayerPrefs only when the panel closes. A language change updates PlayerPrefs and
 * LocalizationManager, then raises the static OnClicked event so the other panels relabel.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Audio;

public class changeLanguage : MonoBehaviour {


    public AudioMixer audioMixer;
    private float soundValue;
    private float musicValue;

    public GameObject localizationManager;
    TextMeshProUGUI settingPanelText;
    TextMeshProUGUI LanguageText;
    TextMeshProUGUI MusikText;
    TextMeshProUGUI SfxText;
   public delegate void ClickAction();
    /// <summary>
    /// Subscribers such as PausePanel and translateStartScene add themselves in OnEnable and remove
    /// themselves in OnDisable.
    /// </summary>
    public static event ClickAction OnClicked;
    public TMP_Dropdown dropdown;
    List<String> languges;

    public Slider SfxSlider;
    public Slider MusicSlider;

    public changeLanguage()
    {

        // Dropdown option order matches the stored language index: 0 is English and 1 is Russian.
        languges = new List<string> { "English", "Русский"};
    }
	// Use this for initialization
	void Awake ()    
    {
        // Either an existing manager or the newly created one has already written the "language"
        // key. PopulateList can therefore read it.
        if (LocalizationManager.instance==null){Instantiate(localizationManager);}


        PopulateList();
        
        if (!PlayerPrefs.HasKey("language"))


        {

            if (Application.systemLanguage == SystemLanguage.Russian)
                
            {
                PlayerPrefs.SetInt("language", 1);
            }
            else
            {
                PlayerPrefs.SetInt("language", 0);
            }



        }






        settingPanelText = GameObject.Find("settingPanelText").GetComponent<TextMeshProUGUI>();
        LanguageText = GameObject.Find("LanguageText").GetComponent<TextMeshProUGUI>();
        MusikText = GameObject.Find("MusikText").GetComponent<TextMeshProUGUI>();
        SfxText = GameObject.Find("SfxText").GetComponent<TextMeshProUGUI>();
        setTranslate();
    }
	
    void Start()
    {

        defaultSoundVolume();
    }

  /// <summary>
  /// A saved value is only put on the slider here. With none saved, the mixer gets the slider's
  /// current value. The cached values start from the sliders either way.
  /// </summary>
  private void defaultSoundVolume()
    {
        if (PlayerPrefs.HasKey("sfxVolume"))
        {

            SfxSlider.value = PlayerPrefs.GetFloat("sfxVolume");

        }
        else
        {
            // Converts the linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1
            // gives -20 dB.
            audioMixer.SetFloat("sfxVolume", Mathf.Log10(SfxSlider.value) * 20);
        }

        if (PlayerPrefs.HasKey("musicVolume"))
           
        {
            MusicSlider.value = PlayerPrefs.GetFloat("musicVolume");



        }

        else
        {
            audioMixer.SetFloat("musicVolume", Mathf.Log10(MusicSlider.value) * 20);
        }

        soundValue = SfxSlider.value;
        musicValue = MusicSlider.value;
    }





    public void setSfxLevel(float value)
    {
       print("setSfxLevel="+ value);

        audioMixer.SetFloat("sfxVolume", Mathf.Log10(value) * 20);

        // Only cached here. close_language_panel writes it to PlayerPrefs.
        soundValue = value;
        

    }

    public void setMusicLevel(float value)
    {

       print("setMusicLevel=" + value);
       
        audioMixer.SetFloat("musicVolume", Mathf.Log10(value) * 20);
        musicValue = value;
        



    }

   public void setTranslate()
    {
        settingPanelText.text = LocalizationManager.instance.optionsButtonText;
        LanguageText.text = LocalizationManager.instance.LanguageText;
        MusikText.text = LocalizationManager.instance.MusikText;
        SfxText.text = LocalizationManager.instance.SfxText;

    }

   public void PopulateList()
    {
        
        dropdown.AddOptions(languges);
        dropdown.value=PlayerPrefs.GetInt("language");
    }

    public void close_language_panel()
    {
      print("close_language_panel set musicValue=" + musicValue);
      print("close_language_panel set sfxVolume=" + soundValue);
        PlayerPrefs.SetFloat("sfxVolume", soundValue);
        PlayerPrefs.SetFloat("musicVolume", musicValue);

      PlayerPrefs.Save();
        
        Destroy(gameObject);
    }

    /// <summary>
    /// Does nothing when the choice equals the stored index. Otherwise the manager's fields are
    /// refreshed before OnClicked fires, so listeners read the new language.
    /// </summary>
    public void setLocalization( int value)
    {   
        if (value != PlayerPrefs.GetInt("language"))
        {
            PlayerPrefs.SetInt("language", value);
           LocalizationManager.instance.getTranslatedText(value);
            OnClicked();
            setTranslate();
        }
    }

    public void setLocalizationOkButton()
    {
        PlayerPrefs.Save();
        // Hides the panel rather than destroying it, unlike close_language_panel. Volume values
        // are not saved here.
        gameObject.SetActive(false);
    }

}
