/*
 * Loads all UI strings from an XML text asset and exposes the current language's strings as public
 * fields for the UI scripts. Awake keeps one persistent instance and picks a default language
 * index in PlayerPrefs. It then parses the XML into one dictionary per language element and copies
 * the chosen dictionary into the fields. When the language changes, calling getTranslatedText with
 * the new index refreshes every field. Listeners such as changeLanguage.OnClicked must run only
 * after that, so they read the new text.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class LocalizationManager : MonoBehaviour {

    public static LocalizationManager instance = null;
    /// <summary>
    /// The list holds one dictionary per language element, in file order. The PlayerPrefs
    /// "language" value is an index into it, so 0 is the first language element and 1 is the
    /// second.
    /// </summary>
    public List<Dictionary<string, string>> language = new List<Dictionary<string, string>>();

    // start scene
    public string startGameButton;
    public string weapons;
    public string items;
    public string coins;

    //shopPanel
    public string shopPanelText;
    public string tryFreeButtonText;
    public string WatchADSButtonText;
    public string PurchasedImageText;
    public string AssaultRifle;
    public string LaserGun;
    public string MachineGun;
    public string PlasmaGun;
    public string Flamethower;
    public string GrenadeLauncher;

    public string healthItem;
    public string armorItem;
    public string reviveItem;

    public string CoinsItem;
    public string rate;
    public string RestorePurchases;
    public string GetItForFree;
    public string removeADStext;
    public string addHelthPont;
    public string addArmorPont;
    public string addrevive;

    //loadig panel
    public string loadigText;
    //Level select panel

    public string LevelSelectionPanelText;
    public string nextEpisodeComingSoonText;
    public string ifYouLikeRateText;
    public string backButtonText;
    public string nextButtonText;
    public string levelText;

    //Level completed  panel

    public string levelCompletedPanelText;
    public string killsText;
    public string CoinsCollectedText;
    public string  xCoinsText;
    public string continueButtonText;

    //Pause papel
    public string PausePanelText;
    public string resumeButtonText;
    public string restartButtonText;
    public string optionsButtonText;
    public string exitButtonText;

    //Died Panel

    public string diedPanelText;
    public string reviveHereButtonText;
    public string restartLevelText;
    public string reviveFreeButtonText;

    //Options Panel

    public string LanguageText;
    public string freeCoinsButtonText;
    public string aboutButtonText;
    public string aboutMainText;
    public string rateButtonText;

    //general
   public string TemporarilyUnlocked;

    public string noCoins;
    public string onButton;
    public string offButton;
    public string buyButton;

    // MessageRateCanvas
    public string MessageRateCanvasText;
    public string LateRateText;
    public string RateNowText;
    public string MusikText;
    public string SfxText;

    public TextAsset dictionary;
    Dictionary <string, string> translation;

    private void Awake()
    {

        // The first instance becomes the shared one. A later copy destroys its own game object, so
        // only one manager survives scene loads.
        if (instance == null)
        {
            instance = this;
        }

        else if (instance != this)
        {
            Destroy(gameObject);
        }


        // The default is set only on first run. A Russian system language stores 1 and any other
        // language stores 0. A choice the player saved earlier is kept.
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
        // The XML must be parsed before getTranslatedText, because the list is empty until reader
        // fills it.
        reader();
        
        getTranslatedText(PlayerPrefs.GetInt("language"));
        DontDestroyOnLoad(gameObject);

        

    }

   

    /// <summary>
    /// Copies each known key from the chosen language's dictionary into its field. A missing key
    /// sets the field to null through TryGetValue's out parameter. An index outside the list
    /// throws, so the XML needs at least as many language elements as the highest index stored. Key
    /// and field names mostly match, with the three tab labels as exceptions.
    /// </summary>
    public void getTranslatedText(int currentLanguge)
    {


        language[currentLanguge].TryGetValue("startGameButton", out startGameButton);
        language[currentLanguge].TryGetValue("shopPanelText", out shopPanelText);
        language[currentLanguge].TryGetValue("tryFreeButtonText", out tryFreeButtonText);
        language[currentLanguge].TryGetValue("WatchADSButtonText", out WatchADSButtonText);
        language[currentLanguge].TryGetValue("PurchasedImageText", out PurchasedImageText);
        // The XML keys here end in "Tab", such as weaponsTab, while the fields are named weapons,
        // items and coins.
        language[currentLanguge].TryGetValue("weaponsTab", out weapons);
        language[currentLanguge].TryGetValue("itemsTab", out items);
        language[currentLanguge].TryGetValue("coinsTab", out coins);
        language[currentLanguge].TryGetValue("AssaultRifle", out this.AssaultRifle);
        language[currentLanguge].TryGetValue("LaserGun", out this.LaserGun);
        language[currentLanguge].TryGetValue("MachineGun", out this.MachineGun);
        language[currentLanguge].TryGetValue("PlasmaGun", out this.PlasmaGun);
        language[currentLanguge].TryGetValue("Flamethower", out this.Flamethower);
        language[currentLanguge].TryGetValue("GrenadeLauncher", out this.GrenadeLauncher);
        language[currentLanguge].TryGetValue("healthItem", out this.healthItem);
        language[currentLanguge].TryGetValue("armorItem", out this.armorItem);
        language[currentLanguge].TryGetValue("reviveItem", out this.reviveItem);
        language[currentLanguge].TryGetValue("CoinsItem", out this.CoinsItem);
        language[currentLanguge].TryGetValue("rate", out this.rate);
        language[currentLanguge].TryGetValue("RestorePurchases", out this.RestorePurchases);
        language[currentLanguge].TryGetValue("GetItForFree", out this.GetItForFree);
        language[currentLanguge].TryGetValue("removeADStext", out this.removeADStext);
        language[currentLanguge].TryGetValue("addHelthPont", out this.addHelthPont);
        language[currentLanguge].TryGetValue("addArmorPont", out this.addArmorPont);
        language[currentLanguge].TryGetValue("addrevive", out this.addrevive);
        language[currentLanguge].TryGetValue("loadigText", out this.loadigText);
        language[currentLanguge].TryGetValue("LevelSelectionPanelText", out LevelSelectionPanelText);
        language[currentLanguge].TryGetValue("nextEpisodeComingSoonText", out this.nextEpisodeComingSoonText);
        language[currentLanguge].TryGetValue("ifYouLikeRateText", out this.ifYouLikeRateText);
        language[currentLanguge].TryGetValue("backButtonText", out this.backButtonText);
        language[currentLanguge].TryGetValue("nextButtonText", out this.nextButtonText);
        language[currentLanguge].TryGetValue("levelText", out this.levelText);
        language[currentLanguge].TryGetValue("levelCompletedPanelText", out this.levelCompletedPanelText);
        language[currentLanguge].TryGetValue("killsText", out this.killsText);
        language[currentLanguge].TryGetValue("CoinsCollectedText", out this.CoinsCollectedText);
        language[currentLanguge].TryGetValue("xCoinsText", out this.xCoinsText);
        language[currentLanguge].TryGetValue("continueButtonText", out this.continueButtonText);
        language[currentLanguge].TryGetValue("PausePanelText", out this.PausePanelText);
        language[currentLanguge].TryGetValue("resumeButtonText", out this.resumeButtonText);
        language[currentLanguge].TryGetValue("restartButtonText", out this.restartButtonText);
        language[currentLanguge].TryGetValue("optionsButtonText", out this.optionsButtonText);
        language[currentLanguge].TryGetValue("exitButtonText", out this.exitButtonText);
        language[currentLanguge].TryGetValue("diedPanelText", out this.diedPanelText);
        language[currentLanguge].TryGetValue("reviveHereButtonText", out this.reviveHereButtonText); 
        language[currentLanguge].TryGetValue("restartLevelText", out this.restartLevelText);
        language[currentLanguge].TryGetValue("reviveFreeButtonText", out this.reviveFreeButtonText);
        language[currentLanguge].TryGetValue("LanguageText", out this.LanguageText);
        language[currentLanguge].TryGetValue("freeCoinsButtonText", out freeCoinsButtonText);
        language[currentLanguge].TryGetValue("aboutButtonText", out this.aboutButtonText);
        language[currentLanguge].TryGetValue("aboutMainText", out this.aboutMainText);
        language[currentLanguge].TryGetValue("rateButtonText", out this.rateButtonText);
        language[currentLanguge].TryGetValue("TemporarilyUnlocked", out this.TemporarilyUnlocked);
        language[currentLanguge].TryGetValue("noCoins", out this.noCoins);
        language[currentLanguge].TryGetValue("onButton", out this.onButton);
        language[currentLanguge].TryGetValue("offButton", out this.offButton);
        language[currentLanguge].TryGetValue("buyButton", out this.buyButton);
        language[currentLanguge].TryGetValue("MessageRateCanvasText", out this.MessageRateCanvasText);
        language[currentLanguge].TryGetValue("LateRateText", out this.LateRateText);
        language[currentLanguge].TryGetValue("RateNowText", out this.RateNowText);
        language[currentLanguge].TryGetValue("MusikText", out MusikText);
        language[currentLanguge].TryGetValue("SfxText", out this.SfxText);
       

    


    }



    /// <summary>
    /// Parses the dictionary asset and adds one key/value dictionary per language element to the
    /// list. It is called once, from Awake.
    /// </summary>
    void reader()
    {


        XmlDocument xmldoc = new XmlDocument();
        // A null resolver stops the parser from fetching any external DTD or entity while loading.
        xmldoc.XmlResolver = null;
        
            xmldoc.LoadXml(dictionary.text);

      




        // GetElementsByTagName finds language elements at any depth, in document order. That order
        // fixes each language's index.
        XmlNodeList nodelist = xmldoc.GetElementsByTagName("language");



        foreach (XmlNode languageNode in nodelist)
        {

           

            XmlNodeList details = languageNode.ChildNodes;
            // A new dictionary is made for each language, so no language shares entries with
            // another.
            translation = new Dictionary<string, string>();
        


            foreach (XmlNode childitem in details)
            {

                // The element name becomes the key and its full inner text becomes the value. A
                // repeated name within one language makes Dictionary.Add throw.
                translation.Add(childitem.Name, childitem.InnerText);

               
            }

             language.Add(translation);




        }
        
        
        




    }




}
