/*
 * Builds and updates the in-game HUD. Start finds scene objects by name, fills the health and
 * armour rows with one pip per point stored in PlayerPrefs, and applies player and gun settings
 * through MyPlayerSettings. It then opens the weapon scroll. Later, setHealth and setArmor redraw
 * the pips and overflow labels, the lamp button toggles the spotlight, and the lamp label is
 * refreshed whenever changeLanguage raises OnClicked. The scroll state is exposed through two
 * public static flags.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class upPanel : MonoBehaviour, IPointerDownHandler
{
    public Sprite healthPontImageFull;
    public Sprite healthPontImageEmpty;
    public GameObject healthPointPrefab;
    public GameObject additionalHealthPrefab;

    public Sprite armorPontImageFull;
    public Sprite armorPontImageEmpty;
    public GameObject armorPointPrefab;
    public GameObject additionalArmorPrefab;

    public Sprite SpotLightImageOn;
    public Sprite SpotLightImageOff;

    public List<WeaponImages> weaponImages;

    public TextMeshProUGUI lampButtonText;

    private List<WeaponButtons> weaponButtons;
    /// <summary>
    /// Pip images in row order; index i shows full when i is below the current value. They are
    /// filled once in the setDefault methods and indexed by setHealth and setArmor.
    /// </summary>
    private List<Image> helathPointsList;
    private List<Image> armorPointsList;
    private GameObject additionalHealth;
    private int additionalHealthInt;

    private GameObject additionalArmor;
    private int additionalArmorInt;

    [HideInInspector]
    public GameObject WeaponsScroll;
    [HideInInspector]
    public GameObject WeaponsScrollContent;

    private Transform HealthLayout;
    private Transform ArmorLayout;

    private GameObject ScrollViewPanel;
    private Image health_pont_1;
    private Image health_pont_2;
    private Image health_pont_3;
    private Image health_pont_4;
    private Image health_pont_5;
    private Image health_pont_6;

    private Text additional_health;
    private Text healfText;
    private Text coinsText;
    private Text fireRateText;
    private Text damageText;
    private Text armorText;

    private Text WeaponButtonText;
    private Text SpotLightButtonText;
    private Button SpotLightButton;
    private Image SpotLightImage;
    private Button WeaponButton;
    private Image WeaponButtonImage;

    /// <summary>
    /// Static, so every upPanel shares these flags. hideWeaponsScrollPanel is raised by
    /// setSpotLightButton and cleared by HideIfClickedOutside.
    /// </summary>
    public static bool isWeaponsScrollPanelActive;
    public static bool hideWeaponsScrollPanel;

    public GameObject localizationManager;

    /// <summary>
    /// Serializable, so the weaponImages list can be filled in the Inspector, pairing a gun id with
    /// its button sprite.
    /// </summary>
    [System.Serializable]
    public class WeaponImages
    {
        public int GunID;
        public Sprite Image;
    }
    public class WeaponButtons
    {
        public int GunID;
        public GameObject WeaponButton;
    }

    void Awake()
    { 
        // create manager if not exist in previous scene
        if (LocalizationManager.instance == null)
        {
            Instantiate(localizationManager);
        }
    }
    void Start()
    {
        this.helathPointsList = new List<Image>();
        this.armorPointsList = new List<Image>();
        // GameObject.Find returns only active objects, so each named object must be active when
        // Start runs. WeaponsScroll and ScrollViewPanel resolve to the same object.
        this.WeaponsScroll = GameObject.Find("ScrollViewPanel");
        this.HealthLayout = GameObject.Find("HealthPanel").transform;
        this.ArmorLayout = GameObject.Find("ArmorPanel").transform;
        this.WeaponButtonText = GameObject.Find("gunIDText").GetComponent<Text>();
        this.SpotLightButton = GameObject.Find("LampButton").GetComponent<Button>();
        this.SpotLightImage = GameObject.Find("LampButtonImage").GetComponent<Image>();
        this.WeaponButton = GameObject.Find("weaponsButton").GetComponent<Button>();
        this.WeaponButtonImage = GameObject.Find("weaponsButtonImage").GetComponent<Image>();
        this.WeaponsScrollContent = GameObject.Find("WeaponsScrollContent");
        this.lampButtonText = GameObject.Find("lampButtonText").GetComponent<TextMeshProUGUI>();
        this.ScrollViewPanel = GameObject.Find("ScrollViewPanel");

        // The spotlight is forced on at every Start, which makes setTranslate below choose the on
        // label.
        MyPlayerSettings.instance.SpotlightActive = true;
        // Hidden here and then shown again by showWeaponsScroll at the end of Start, so the panel
        // starts open.
        this.WeaponsScroll.SetActive(false);
        isWeaponsScrollPanelActive = false;
        // The pip rows must be built before setHealth or setArmor is called, because those index
        // the pip lists.
        this.setDefaultHealth();
        this.setDefaultArmor();
        this.setPlayerSettings();
        this.setCurrentGunSettings();
        this.showWeaponsScroll();
        this.setTranslate();
    }

    public void setTranslate()
    {
        if (MyPlayerSettings.instance.SpotlightActive)
        {
            this.lampButtonText.text = LocalizationManager.instance.onButton;
        }
        else
        {
            this.lampButtonText.text = LocalizationManager.instance.offButton;
        }

    }

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
        // panel from being called back.
        changeLanguage.OnClicked += setTranslate;
    }
    void OnDisable()
    {
        changeLanguage.OnClicked -= setTranslate;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // Any press that reaches this panel's own handler closes the weapon scroll.
        this.HideIfClickedOutside();
    }
    public void HideIfClickedOutside()
    {
        isWeaponsScrollPanelActive = false;
        this.WeaponsScroll.SetActive(false);
        hideWeaponsScrollPanel = false;
    }

    public void showWeaponsScroll()
    {
        this.WeaponsScroll.SetActive(true);
        isWeaponsScrollPanelActive = true;
        // i counts the visible buttons to size the content. For example, three shown buttons give
        // a width of 70.2 × 3 = 210.6.
        int i = 0;
        int gunID;
        foreach (Transform child in this.WeaponsScrollContent.transform)
        {
            gunID = child.GetComponent<gunButtons>().GunID;
            if (gunID == MyPlayerSettings.instance.currentGunId)
            {
                child.gameObject.SetActive(false);
            }
            else
            {
                // A button is shown only if its GunID appears in UnlockedGunList. Each
                // non-matching entry hides it until a match re-enables it and breaks. An empty
                // list leaves the button as it was.
                foreach (MyPlayerSettings.Guns gun in MyPlayerSettings.instance.UnlockedGunList)
                {
                    if (gun.id == gunID)
                    {
                        child.gameObject.SetActive(true);
                        i++;
                        break;
                    }
                    child.gameObject.SetActive(false);
                }
            }
        }
        this.WeaponsScrollContent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(70.2f * i, 48f);
    }

    //Armor
    public void setDefaultArmor()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so without saved values no pips are
        // built.
        MyPlayerSettings.instance.playerArmorPoints = PlayerPrefs.GetInt("playerArmorPoints");
        MyPlayerSettings.instance.playerArmor = PlayerPrefs.GetInt("12");
        // One pip per maximum point, with the first playerArmor of them full. For example, 5
        // points with 3 armour gives three full pips, then two empty.
        for (int i = 0; i < MyPlayerSettings.instance.playerArmorPoints; i++)
        {
            GameObject armorPoint = Instantiate(this.armorPointPrefab);
            Image armorPointImage = armorPoint.GetComponent<Image>();
            armorPoint.transform.SetParent(this.ArmorLayout, false);
            if (i < MyPlayerSettings.instance.playerArmor)
            {
                armorPointImage.sprite = this.armorPontImageFull;
            }
            else
            {
                armorPointImage.sprite = this.armorPontImageEmpty;
            }
            armorPointsList.Add(armorPointImage);
        }
        this.additionalArmor = Instantiate(this.additionalArmorPrefab);
        // Armour above the pip count is shown as a "+N" label, e.g. 7 armour on 5 pips shows "+2".
        // The label is always instantiated but only parented when needed, here or in setArmor.
        if (MyPlayerSettings.instance.playerArmor > MyPlayerSettings.instance.playerArmorPoints)
        {
            this.additionalArmorInt = MyPlayerSettings.instance.playerArmor - MyPlayerSettings.instance.playerArmorPoints;
            this.additionalArmor.transform.SetParent(this.ArmorLayout, false);
            this.additionalArmor.GetComponent<Text>().text = "+" + this.additionalArmorInt;
        }
    }

    //Health
    public void setDefaultHealth()
    {
        // Mirrors setDefaultArmor, using the health keys, prefab and sprites.
        MyPlayerSettings.instance.playerHealthPoints = PlayerPrefs.GetInt("playerHealfPoints");
        MyPlayerSettings.instance.playerHealth = PlayerPrefs.GetInt("11");
        for (int i = 0; i < MyPlayerSettings.instance.playerHealthPoints; i++)
        {
            GameObject healthPoint = Instantiate(this.healthPointPrefab);
            Image healthPointImage = healthPoint.GetComponent<Image>();
            healthPoint.transform.SetParent(this.HealthLayout, false);
            if (i < MyPlayerSettings.instance.playerHealth)
            {
                healthPointImage.sprite = this.healthPontImageFull;
            }
            else
            {
                healthPointImage.sprite = this.healthPontImageEmpty;
            }
            helathPointsList.Add(healthPointImage);
        }
        this.additionalHealth = Instantiate(this.additionalHealthPrefab);
        // As with armour, for example 8 health on 6 pips shows "+2".
        if (MyPlayerSettings.instance.playerHealth > MyPlayerSettings.instance.playerHealthPoints)
        {
            this.additionalHealthInt = MyPlayerSettings.instance.playerHealth - MyPlayerSettings.instance.playerHealthPoints;
            this.additionalHealth.GetComponent<Text>().text = "+" + this.additionalHealthInt;
            this.additionalHealth.transform.SetParent(this.HealthLayout, false);
        }
    }

    public void setArmor(int armor)
    {
        // Loops to playerArmorPoints rather than the list size, so that count must not have grown
        // since setDefaultArmor built the list.
        for (int i = 0; i < MyPlayerSettings.instance.playerArmorPoints; i++)
        {
            if (i < armor)
            {
                armorPointsList[i].sprite = this.armorPontImageFull;
            }
            else
            {
                armorPointsList[i].sprite = this.armorPontImageEmpty;
            }
        }
        // A value at or below the pip count only clears the label text; the label stays parented
        // in the row.
        if (armor > MyPlayerSettings.instance.playerArmorPoints)
        {
            this.additionalArmorInt = armor - MyPlayerSettings.instance.playerArmorPoints;
            this.additionalArmor.GetComponent<Text>().text = "+" + this.additionalArmorInt;
            this.additionalArmor.transform.SetParent(this.ArmorLayout, false);
        }
        else
        {
            this.additionalArmor.GetComponent<Text>().text = string.Empty;
        }
    }

    public void setHealth(int health)
    {
        for (int i = 0; i < MyPlayerSettings.instance.playerHealthPoints; i++)
        {
            if (i < health)
            {
                helathPointsList[i].sprite = this.healthPontImageFull;
            }
            else
            {
                helathPointsList[i].sprite = this.healthPontImageEmpty;
            }
        }
        // For example, 8 health on 6 pips shows "+2", and dropping to 6 or less blanks the text.
        if (health > MyPlayerSettings.instance.playerHealthPoints)
        {
            this.additionalHealthInt = health - MyPlayerSettings.instance.playerHealthPoints;
            this.additionalHealth.GetComponent<Text>().text = "+" + this.additionalHealthInt;
            this.additionalHealth.transform.SetParent(this.HealthLayout, false);
        }
        else
        {
            this.additionalHealth.GetComponent<Text>().text = string.Empty;
        }
    }

    /// <summary>
    /// Toggles the spotlight flag, label and icon, then has MyPlayerSettings apply the new state.
    /// </summary>
    public void setSpotLightButton()
    {
        if (MyPlayerSettings.instance.SpotlightActive)
        {
            MyPlayerSettings.instance.SpotlightActive = false;
            this.lampButtonText.text = LocalizationManager.instance.offButton;
            SpotLightImage.sprite = this.SpotLightImageOff;
        }
        else
        {
            MyPlayerSettings.instance.SpotlightActive = true;
            this.lampButtonText.text = LocalizationManager.instance.onButton;
            SpotLightImage.sprite = this.SpotLightImageOn;
        }
        MyPlayerSettings.instance.setSpotLight();
        // If the scroll is open, this raises hideWeaponsScrollPanel instead of closing the panel
        // directly.
        if (isWeaponsScrollPanelActive)
        {
            hideWeaponsScrollPanel = true;
        }
    }

    private void isSpotLightUnlocked()
    {
        if (!MyPlayerSettings.instance.SpotlightUnlocked)
        {
            this.SpotLightButton.interactable = false;
        }
        else
        {
            this.SpotLightButton.interactable = true;
            MyPlayerSettings.instance.setSpotLight();
        }
    }

    //Player Settings
    public void setPlayerSettings()
    {
        MyPlayerSettings.instance.setPlayerSettings();
    }

    public void setCurrentGunSettings()
    {
        MyPlayerSettings.instance.setCurrentGunSettings();
    }

    //Setting gun button
    private void getWeaponFromList(int gunID)
    {
        // The first matching entry wins. An id with no entry leaves the button text and image
        // unchanged.
        foreach (WeaponImages weapon in this.weaponImages)
        {
            if (weapon.GunID == gunID)
            {
                this.WeaponButtonText.text = weapon.GunID.ToString();
                this.WeaponButtonImage.sprite = weapon.Image;
                break;
            }
        }      
    }

    public void selectThisGun(int id)
    {
        MyPlayerSettings.instance.selectThisGun(id);
        this.getWeaponFromList(id);
        if (isWeaponsScrollPanelActive)
        {
            this.HideIfClickedOutside();
        }
    }

    public void GetNextGun()
    {
        // An open scroll is rebuilt so the new current gun is hidden and the previous one shows
        // again if it is unlocked.
        int id = MyPlayerSettings.instance.GetNextGun();
        this.getWeaponFromList(id);
        if (isWeaponsScrollPanelActive)
        {
            showWeaponsScroll();
        }
    }
}
