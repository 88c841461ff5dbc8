/*
 * Runs an in-game shop screen. It defines a fixed catalogue of weapons, items and coin packs,
 * spawns one tab button per category and one item button per entry, and shows the selected entry's
 * picture, texts and whichever buy, try-free, watch-ad or cash-purchase controls apply to it.
 * Start must run the list builders in order, because the button listeners look up indices in
 * tabButton, itemButton and items, and items is built in the same order as itemButton. Coin
 * balance, owned flags, counters and doubling prices live in PlayerPrefs. Rewarded videos start a
 * coroutine that waits on a static flag in ads before granting the reward, and Update polls ad
 * availability each second to enable or dim the ad buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using System;
using AppodealAds.Unity.Api;
using UnityEngine.SceneManagement;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Prefab spawned for pop-up messages; its MessageCanvas component's MessageText receives the
    /// localized text.
    /// </summary>
    public GameObject MessageCanvas;

    public TextMeshProUGUI shopPanelText;
    public GameObject levelSelectPanel;

    public GameObject tadButtonPrefab;
    public Transform tadButtonPanel;
    public GameObject itemButtonPrefab;
    public Transform itemButtonPanel;
    public Image itemImage;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI aditionalText;
    public TextMeshProUGUI tryFreeButtonText;
    public Image tryFreeButtonImage;
    public Image PurchasedImage;
    public TextMeshProUGUI PurchasedImageText;
    public Text itemText;

    public Sprite tabButtonUp;
    public Sprite tabButtonDown;
    public Sprite itemButtonUp;
    public Sprite itemButtonDown;
    public Text playerCoins;

    public Button closeShopPanelButton;
    public Button BuyButton;
    public Button BuyButtonBig;
    public Button TryFreeButton;
    public Button BuyByCashButton;
    public Text BuyByCashPriceText;

    public Button WatchADSButton;
    public TextMeshProUGUI WatchADSButtonText;
    public TextMeshProUGUI RestorePurchases;

    public TextMeshProUGUI itemCostСoinText;
    public TextMeshProUGUI itemCostСoinBigText;

    public Image WatchADSButtonImage;

    public List<Sprite> itemsImageList;
    public List<ItemsImages> itemsImages;

    /// <summary>
    /// Resized by setItemsList so the horizontal panel fits only the buttons of the shown tab.
    /// </summary>
    RectTransform itemButtonPanelRectTransform;
    /// <summary>
    /// Holds the item prefab's rect height, which setItemsList uses as the per-button step.
    /// </summary>
    float itemButtonRectTransform;
    /// <summary>
    /// The layout group's spacing doubled, added once per visible button in setItemsList.
    /// </summary>
    float itemButtonPanelSpacing;

    /// <summary>
    /// Set by setItem and read by tryFree, WatchADS and isButtonFryFreeInteractable, so it always
    /// names the entry in the detail view.
    /// </summary>
    int currentShowingItemId;
    bool isConsumable;
    /// <summary>
    /// Static so the rewarded-video coroutine reads the entry chosen when the ad started; -1 until
    /// the first ad.
    /// </summary>
    public static int TryFreeItemId = -1;
    public static int TryFreeItemTab = -1;

    /// <summary>
    /// One catalogue entry; the isShow flags decide which controls setItem turns on for it.
    /// </summary>
    public class ItemButton
    {
        public int tabButton;
        public string itemButtonText;
        public string previewButtonText;
        public int id;
        public Sprite previewSprite_up;
        public Sprite Sprite;
        public string itemNameText;
        public bool isMultiply;
        public string itemAditionalText;
        public int itemCost;
        public int itemValue;
        public bool isConsumable;
        public bool isShowBuyButton;
        public bool isShowTryFreeButton;
        public bool isShowBuyByCashButton;
        public bool isShowBuyButtonBig;
    }
    public List<ItemButton> itemButton;
    /// <summary>
    /// Pairs a spawned item button with its tab and id; the list is filled in itemButton order, so
    /// index i in both lists is the same entry.
    /// </summary>
    class Items
    {
        int tabNumber;
        public int ItemId;
        GameObject itemGameObject;

        public Items(GameObject itemGameObject, int tabNumber, int ItemId)
        {
            this.itemGameObject = itemGameObject;
            this.tabNumber = tabNumber;
            this.ItemId = ItemId;
        }

        public int getItemTab()
        {
            return tabNumber;
        }

        public GameObject getItemGameObject()
        {
            return itemGameObject;
        }
    }
    List<Items> items;

    public class TabButton
    {
        public string tadButtonText;
    }
    /// <summary>
    /// Localized tab names; a name's index is the tab number stored in ItemButton.tabButton.
    /// </summary>
    List<string> tabButton = new List<string>();

    /// <summary>
    /// Spawned tab buttons in the same order as tabButton, so the index doubles as tab number.
    /// </summary>
    List<GameObject> tabGameObjects;
    int currentShowingTab;

    bool UpdateButton;
    CompleteProject.Purchaser purchaser;
    /// <summary>
    /// Next Time.time at which Update refreshes the ad buttons; it starts at 0, so the first frame
    /// refreshes.
    /// </summary>
    float UpdateButtonTime;
    /// <summary>
    /// Label colors for the selected tab (redColor) and the unselected tabs (blueColor).
    /// </summary>
    public static Color32 redColor = new Color32(161, 62, 56, 255);
    public static Color32 blueColor = new Color32(109, 192, 214, 255);
    /// <summary>
    /// Value of the pack last passed to IAPButton; being static, it stays readable after this shop
    /// object is destroyed.
    /// </summary>
    public static int itemValue;
    /// <summary>
    /// When nonzero, ShopShowDefaultItemId opens the shop on this id once and then resets it to 0.
    /// </summary>
    public static int defaultItem;

    public GameObject localizationManager;

    /// <summary>
    /// Serializable so its instances can be edited in the Inspector through the itemsImages list.
    /// </summary>
    [System.Serializable]
    public class ItemsImages
    {
        public string tabID;
        public Sprite previewImage;
        public string itemName;
        public Sprite itemImage;
        public int itemCost;
        public int itemValue;
        public int itemRate;
        public bool isCosumable;
        public bool isCanFreeTry;
    }

    /// <summary>
    /// Store product names of entries with a cash button, added by fillItemsList_custom; hidden
    /// from the Inspector although public.
    /// </summary>
    [HideInInspector]
    public List<string> PurchaseConsumableProducts = new List<string>();

    /// <summary>
    /// setTranslate reads LocalizationManager.instance, so the prefab is instantiated first when no
    /// instance exists.
    /// </summary>
    void Awake()
    {
        if (LocalizationManager.instance == null)
        {
            Instantiate(localizationManager);
        }
        setTranslate();
    }    

    void Start()
    {
        // Gives the shop canvas the scene's main camera.
        GetComponent<Canvas>().worldCamera = Camera.main;

        tabButton = new List<string>();
        itemButton = new List<ItemButton>();
        items = new List<Items>();
        tabGameObjects = new List<GameObject>();

        purchaser = GetComponent<CompleteProject.Purchaser>();
        // These measurements are taken once here and reused by setItemsList each time a tab is
        // shown.
        itemButtonPanelRectTransform = itemButtonPanel.GetComponent<RectTransform>();
        itemButtonPanelSpacing = itemButtonPanel.GetComponent<HorizontalLayoutGroup>().spacing * 2;
        itemButtonRectTransform = itemButtonPrefab.GetComponent<RectTransform>().rect.height;

        // Order matters: tab names exist before tab buttons, catalogue entries exist before item
        // buttons, and selection comes last because it invokes item button clicks.
        setTabList();
        setItemsList_custom();

        FillTabButtonsList();
        InstantiateItemsFillList();
        setDefoultSelectedTabAndItem(ShopShowDefaultItemId());
        // GetInt returns 0 when the key is missing, so a new player sees 0 coins.
        playerCoins.text = PlayerPrefs.GetInt("Coins").ToString();
        
    }

    /// <summary>
    /// Public, so the labels can be refreshed again after the language changes.
    /// </summary>
    public void setTranslate()
    {
        shopPanelText.text = LocalizationManager.instance.shopPanelText;
        tryFreeButtonText.text = LocalizationManager.instance.tryFreeButtonText;
        WatchADSButtonText.text = LocalizationManager.instance.WatchADSButtonText;
        PurchasedImageText.text = LocalizationManager.instance.PurchasedImageText;
    }

    /// <summary>
    /// Adding order fixes the tab numbers: 0 weapons, 1 items, 2 coins, matching the first argument
    /// of each catalogue entry.
    /// </summary>
    void setTabList()
    {
        tabButton.Add(LocalizationManager.instance.weapons);
        tabButton.Add(LocalizationManager.instance.items);
        tabButton.Add(LocalizationManager.instance.coins);
    }

    /// <summary>
    /// Entry ids also serve as PlayerPrefs keys and select rewards in RewardedVideoTryFreeResult:
    /// 1-6 are guns, 11-13 items, 21-24 coin packs. Arguments follow fillItemsList_custom: tab, id,
    /// name, extra text, sprite, preview sprite, preview label, cost, consumable, value, then the
    /// buy, big buy, try-free, cash and doubling flags.
    /// </summary>
    void setItemsList_custom()
    {
        //       guns
        itemButton.Add(fillItemsList_custom(0, 1, LocalizationManager.instance.AssaultRifle, getRate(3), "simpleGun", "simpleGun_preview_up", string.Empty, 100, false, 1, true, false, true, false, false));
        itemButton.Add(fillItemsList_custom(0, 2, LocalizationManager.instance.LaserGun, getRate(4), "laserGun", "laserGun_preview_up", string.Empty, 1200, false, 1, true, false, true, false, false));
        itemButton.Add(fillItemsList_custom(0, 3, LocalizationManager.instance.MachineGun, getRate(5), "miniGun", "miniGun_preview_up", string.Empty, 2300, false, 1, true, false, true, false, false));
        itemButton.Add(fillItemsList_custom(0, 4, LocalizationManager.instance.PlasmaGun, getRate(4), "PlasmaGun", "plasmaGun_preview_up", string.Empty, 3000, false, 1, true, false, true, false, false));
        itemButton.Add(fillItemsList_custom(0, 5, LocalizationManager.instance.Flamethower, getRate(5), "flamethrower", "flamethrower_preview_up", string.Empty, 3500, false, 1, true, false, true, false, false));
        itemButton.Add(fillItemsList_custom(0, 6, LocalizationManager.instance.GrenadeLauncher, getRate(4), "grenadeLauncher", "grenadeLauncher_preview_up", string.Empty, 3000, false, 1, true, false, true, false, false));

        //        items
        itemButton.Add(fillItemsList_custom(1, 11, LocalizationManager.instance.healthItem, LocalizationManager.instance.addHelthPont, "health", "health_preview_up", string.Empty, 200, true, 1, false, true, false, false, true));
        // Health and armor pass the doubling flag, so their 200 price is stored per id and doubles
        // after each purchase; revive keeps a fixed 500 and shows only the big buy button.
        itemButton.Add(fillItemsList_custom(1, 12, LocalizationManager.instance.armorItem, LocalizationManager.instance.addArmorPont, "armor", "armor_preview_up", string.Empty, 200, true, 1, false, true, false, false, true));
        itemButton.Add(fillItemsList_custom(1, 13, LocalizationManager.instance.reviveItem, LocalizationManager.instance.addrevive, "revive", "revive_preview_up", string.Empty, 500, true, 1, false, true, false, false, false));

        // Coins
        itemButton.Add(fillItemsList_custom(2, 21, (100.ToString() + LocalizationManager.instance.CoinsItem), LocalizationManager.instance.GetItForFree, "FreeCoins", "Coins_preview_up", "FREE", 0, true, 100, false, false, false, false, false));

        // Packs 22-24 show only the cash button; their cost of 1 keeps the watch-ad button hidden,
        // which setItem shows only for cost 0, as with the free pack 21.
        itemButton.Add(fillItemsList_custom(2, 22, (2000.ToString() + LocalizationManager.instance.CoinsItem), LocalizationManager.instance.removeADStext, "CoinsImage1", "Coins_preview_up", "2000", 1, true, 2000, false, false, false, true, false));
        itemButton.Add(fillItemsList_custom(2, 23, (5000.ToString() + LocalizationManager.instance.CoinsItem), LocalizationManager.instance.removeADStext, "CoinsImage2", "Coins_preview_up", "5000", 1, true, 5000, false, false, false, true, false));
        itemButton.Add(fillItemsList_custom(2, 24, (15000.ToString() + LocalizationManager.instance.CoinsItem), LocalizationManager.instance.removeADStext, "CoinsImage3", "Coins_preview_up", "15000", 1, true, 15000, false, false, false, true, false));        
    }

    /// <summary>
    /// Appends five TextMeshPro sprite tags to the localized label: value copies of sprite 1
    /// followed by sprite 0 for the rest. For 3 that is three of index 1 and two of index 0; values
    /// outside 1-5 give five of index 0.
    /// </summary>
    string getRate(int value)
    {
        string rate = LocalizationManager.instance.rate;
        switch (value)
        {
            case 1: return rate += "<sprite=1><sprite=0><sprite=0><sprite=0><sprite=0>";
            case 2: return rate += "<sprite=1><sprite=1><sprite=0><sprite=0><sprite=0>";
            case 3: return rate += "<sprite=1><sprite=1><sprite=1><sprite=0><sprite=0>";
            case 4: return rate += "<sprite=1><sprite=1><sprite=1><sprite=1><sprite=0>";
            case 5: return rate += "<sprite=1><sprite=1><sprite=1><sprite=1><sprite=1>";
            default: return rate += "<sprite=0><sprite=0><sprite=0><sprite=0><sprite=0>";
        }
    }

    /// <summary>
    /// Builds one entry from the literal arguments; the price shown and charged for doubling
    /// entries comes from PlayerPrefs rather than from cost.
    /// </summary>
    ItemButton fillItemsList_custom(int tab, int id, string itemName, string itemAditionalText, string spriteName, string previewSpriteName_up, string previewButtonText, int cost, bool isConsumable, int value, bool showBuyButton, bool showBuyButtonBig, bool showTryFreeButton, bool showBuyByCashButton, bool multiplylCost)
    {
        var thisItemsButton = new ItemButton();
        thisItemsButton.itemNameText = itemName;
        thisItemsButton.itemButtonText = itemName;
        thisItemsButton.itemAditionalText = itemAditionalText;
        thisItemsButton.tabButton = tab;
        thisItemsButton.id = id;
        thisItemsButton.isMultiply = multiplylCost;
        thisItemsButton.isShowBuyButtonBig = showBuyButtonBig;
        // A stored price under "<id>_multiplylCost" wins over the argument; the first run seeds
        // it. For health, "11_multiplylCost" starts at 200 and reads 800 after two purchases, and
        // a reopened shop shows 800.
        if (multiplylCost)
        {
            if (PlayerPrefs.HasKey((id.ToString() + "_multiplylCost")))
            {
                thisItemsButton.itemCost = PlayerPrefs.GetInt(id.ToString() + "_multiplylCost");
            }
            else
            {
                PlayerPrefs.SetInt(id.ToString() + "_multiplylCost", cost);
                thisItemsButton.itemCost = cost;
            }
        }
        else
        {
            thisItemsButton.itemCost = cost;
        }        
        // Sprites are matched by name in itemsImageList; a missing name leaves the field null.
        thisItemsButton.previewSprite_up = getitemImage(previewSpriteName_up);
        thisItemsButton.previewButtonText = previewButtonText;
        thisItemsButton.Sprite = getitemImage(spriteName);
        thisItemsButton.isConsumable = isConsumable;
        thisItemsButton.itemValue = value;
        thisItemsButton.isShowBuyButton = showBuyButton;
        thisItemsButton.isShowTryFreeButton = showTryFreeButton;
        thisItemsButton.isShowBuyByCashButton = showBuyByCashButton;
        // For ids 22, 23 and 24 this registers "coins1", "coins4" and "coins5"; other ids would
        // add an empty string.
        if (showBuyByCashButton)
        {
            PurchaseConsumableProducts.Add(GetItemName(id));
        }
        return thisItemsButton;
    }

    /// <summary>
    /// Without a preset, opens on the first catalogue entry whose id is not in the unlocked gun
    /// list; guns come first, so this is usually the first locked gun. With ids 1-6 unlocked the
    /// search goes on to 11 unless the list also holds it, and 2 is returned when every id is
    /// found.
    /// </summary>
    public int ShopShowDefaultItemId()
    {
        int showItemId = 2;
        if (defaultItem == 0)
        {
            foreach (ItemButton selectItem in itemButton)
            {
                if (isGunUnloked(selectItem.id) == false)
                {
                    showItemId = selectItem.id;
                    break;
                }
            }
        }
        else
        {
            showItemId = defaultItem;
            // Reset so the preset applies to one opening only.
            defaultItem = 0;
        }        
        return showItemId;
    }

    /// <summary>
    /// Linear scan of MyPlayerSettings' unlocked gun list, comparing ids.
    /// </summary>
    bool isGunUnloked(int id)
    {
        bool isUnlocked = false;
        foreach (MyPlayerSettings.Guns gun in MyPlayerSettings.instance.UnlockedGunList)
        {
            if (id == gun.id)
            {
                isUnlocked = true;
                break;
            }
        }
        return isUnlocked;
    }

    TabButton fillTabList(string tabName)
    {
        var thisTabButton = new TabButton();
        thisTabButton.tadButtonText = tabName;
        return thisTabButton;
    }

    /// <summary>
    /// Exact, case-sensitive name match; the first hit wins and null comes back when nothing
    /// matches.
    /// </summary>
    Sprite getitemImage(string itemName)
    {
        Sprite getItemImage = null;
        foreach (Sprite sprite in itemsImageList)
        {
            if (sprite.name.Equals(itemName))
            {
                getItemImage = sprite;
                break;
            }
        }
        return getItemImage;
    }

    /// <summary>
    /// When the shop sits on the level-select scene, a fresh level-select panel is spawned before
    /// the shop removes itself.
    /// </summary>
    public void closeShopPanel()
    {
        if (SceneManager.GetActiveScene().name.Equals("LoadLevelScreen")) { 
            Instantiate(levelSelectPanel);
        }
        // Destroying the shop also ends any RewardedVideoTryFreeResult coroutine still waiting.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Coin purchase. The listener's cost was captured when setItem ran, so doubling entries reread
    /// the stored price here.
    /// </summary>
    void BuyButtonClik(int id, string item, int cost, int value, bool isCosumable, bool multiplylCost)
    {

        int playerMoney = PlayerPrefs.GetInt("Coins");
        if (multiplylCost)
        {
            cost = PlayerPrefs.GetInt(id.ToString()+ "_multiplylCost");
        }

        // Example: health at 200 with 500 coins leaves 300 coins and stores 400; a second click
        // reads 400, finds 300 short and shows the no-coins message.
        if (playerMoney >= cost)
        {
            playerMoney = playerMoney - cost;
            playerCoins.text = playerMoney.ToString();
            PlayerPrefs.SetInt("Coins", playerMoney);

            // The price doubles only after a successful purchase, and the visible price labels are
            // refreshed to match.
            if (multiplylCost)
            {
                PlayerPrefs.SetInt(id.ToString() + "_multiplylCost", cost * 2);
                if (itemCostСoinText.gameObject.activeSelf)
                {
                    itemCostСoinText.text = PlayerPrefs.GetInt(id.ToString() + "_multiplylCost").ToString();
                }
                if (itemCostСoinBigText.gameObject.activeSelf)
                {
                    itemCostСoinBigText.text = PlayerPrefs.GetInt(id.ToString() + "_multiplylCost").ToString();
                }
            }

            useItemValue(id);

            // Non-consumables are marked owned by storing 1 under the id key, and the unlocked gun
            // list is rebuilt so the new gun counts at once.
            if (!isCosumable)
            {
                BuyButton.gameObject.SetActive(false);
                PurchasedImage.gameObject.SetActive(true);
                TryFreeButton.gameObject.SetActive(false);
                PlayerPrefs.SetInt(id.ToString(), 1);
                MyPlayerSettings.instance.updateUnlockedGunList();
            }
            else
            {
                // Consumables count up under their id key instead; revive uses key "13", the same
                // counter the ad reward raises.
                PlayerPrefs.SetInt(id.ToString(), PlayerPrefs.GetInt(id.ToString()) + 1);
            }
            // Flushes coins, price and ownership to disk together.
            PlayerPrefs.Save();
        }
        else
        {
            // On a shortfall nothing in PlayerPrefs changes; only the localized message appears.
            GameObject messegeCanvas = Instantiate(MessageCanvas);
            messegeCanvas.GetComponent<MessageCanvas>().MessageText.text = LocalizationManager.instance.noCoins;
        }
    }

    /// <summary>
    /// Maps coin-pack ids to store product names; any other id gives an empty string.
    /// </summary>
    public string GetItemName(int id)
    {
            switch (id)
            {
                case 22: return "coins1";
                case 23: return "coins4";
                case 24: return "coins5";
            }
        return string.Empty;
    }

    /// <summary>
    /// Health and armor counters rise by one per purchase but stop at 6; at 6 the coins are still
    /// spent while the counter stays. Other ids change nothing here.
    /// </summary>
    void useItemValue(int id)
    {
        switch (id)
        {
            //health
            case 11:
                int points = PlayerPrefs.GetInt("playerHealfPoints");
                if (points < 6)
                {
                    points++;
                    PlayerPrefs.SetInt("playerHealfPoints", points);
                }
                break;
            //armor
            case 12:
                points = PlayerPrefs.GetInt("playerArmorPoints");
                if (PlayerPrefs.GetInt("playerArmorPoints") < 6)
                {
                    points++;
                    PlayerPrefs.SetInt("playerArmorPoints", points);
                }
                break;            
        }
    }

    /// <summary>
    /// Shows the entry's tab, fills the detail view, highlights the tab and then clicks the entry's
    /// own button, which runs setItem again and sets the pressed sprite. An id not in the catalogue
    /// leaves the screen empty.
    /// </summary>
    void setDefoultSelectedTabAndItem(int itemId)
    {
        foreach (ItemButton selectItem in itemButton)
        {
            if (selectItem.id == itemId)
            {
                setItemsList(selectItem.tabButton);
                setItem(selectItem.id, selectItem.tabButton, selectItem.itemButtonText, selectItem.itemCost, selectItem.Sprite, selectItem.itemNameText, selectItem.itemAditionalText, selectItem.isConsumable, selectItem.itemValue,
                selectItem.isShowBuyButton, selectItem.isShowBuyButtonBig, selectItem.isShowTryFreeButton, selectItem.isShowBuyByCashButton, selectItem.isMultiply);

                // This loop only confirms the entry's tab number matches an existing tab before
                // highlighting.
                foreach (String selectTab in tabButton)
                {
                    if (tabButton.IndexOf(selectTab) == selectItem.tabButton)
                    {
                        changeTabButtonsSprite(selectItem.tabButton);
                        selectItemButton(selectItem.tabButton, selectItem.id);
                        break;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Each tab button gets three listeners run in order: show that tab's items, highlight the tab,
    /// click the tab's first item.
    /// </summary>
    void FillTabButtonsList()
    {
        foreach(string tab in tabButton)
        {
            GameObject newTabGameObject = Instantiate(tadButtonPrefab);
            Image img = newTabGameObject.GetComponent<Image>();
            img.sprite = tabButtonUp;
            SpriteState st = new SpriteState();
            st.pressedSprite = tabButtonDown;
            newTabGameObject.GetComponent<Button>().spriteState = st;
            TextMeshProUGUI tabText = newTabGameObject.GetComponentInChildren<TextMeshProUGUI>();
            tabText.text = tab;

            // The lambda captures the name and looks up its index at click time; two equal names
            // would both resolve to the first index.
            newTabGameObject.GetComponent<Button>().onClick.AddListener(() => setItemsList(tabButton.IndexOf(tab)));
            newTabGameObject.GetComponent<Button>().onClick.AddListener(() => changeTabButtonsSprite(tabButton.IndexOf(tab)));
            newTabGameObject.GetComponent<Button>().onClick.AddListener(() => selectItemButton(tabButton.IndexOf(tab)));

            tabGameObjects.Add(newTabGameObject);

            // Passing false keeps the prefab's local layout values so the panel's layout group
            // positions the button.
            newTabGameObject.transform.SetParent(tadButtonPanel, false);
        }
    }

    /// <summary>
    /// Spawns item buttons in catalogue order, which keeps items aligned with itemButton.
    /// </summary>
    void InstantiateItemsFillList()
    {
        foreach (ItemButton item in itemButton)
        {
            GameObject newItemGameObject = Instantiate(itemButtonPrefab);
            newItemGameObject.GetComponent<ItemButtons>().setImage(item.previewSprite_up, item.previewButtonText);
            items.Add(new Items(newItemGameObject, item.tabButton, item.id));
            // The captured entry carries the cost from build time, which is why BuyButtonClik
            // rereads doubling prices.
            newItemGameObject.GetComponent<Button>().onClick.AddListener(() => setItem(item.id, item.tabButton, item.itemButtonText, item.itemCost, item.Sprite, item.itemNameText, item.itemAditionalText, item.isConsumable, item.itemValue, item.isShowBuyButton, item.isShowBuyButtonBig, item.isShowTryFreeButton, item.isShowBuyByCashButton, item.isMultiply));
            // Index in itemButton equals index in items because both lists are filled in the same
            // order.
            newItemGameObject.GetComponent<Button>().onClick.AddListener(() => changeItemButtonSprite(itemButton.IndexOf(item)));
            newItemGameObject.transform.SetParent(itemButtonPanel, false);
        }
    }

    /// <summary>
    /// Disabled state keeps the same RGB colors but drops alpha to 0.38 to dim the button.
    /// </summary>
    public void setWatchAdsButonInteractible(bool result)
    {
        if (result)
        {
            WatchADSButton.interactable = true;
            WatchADSButtonText.color = new Color(0.294f, 0.812f, 0.592f, 1f);
            WatchADSButtonImage.color = new Color(1f, 1f, 1f, 1f);

        }
        else
        {
            WatchADSButton.interactable = false;
            WatchADSButtonText.color = new Color(0.294f, 0.812f, 0.592f, 0.38f);
            WatchADSButtonImage.color = new Color(1f, 1f, 1f, 0.38f);
        }
    }

    /// <summary>
    /// Refreshes the detail view for one entry and toggles every control. The buy and cash buttons
    /// are shared across entries, so their listeners are replaced on each call.
    /// </summary>
    void setItem(int id, int tab, string item, int cost, Sprite sprite, string itemNameText, string aditionalText, bool isCosumable, int value, bool showBuyButton, bool showBuyButtonBig, bool showTryFreeButton, bool showBuyByCashButton, bool isMultiply)
    {
        currentShowingTab = tab;
        currentShowingItemId = id;
        itemImage.sprite = sprite;
        this.itemNameText.text = itemNameText;
        this.aditionalText.text = aditionalText;


        // Only the free coin pack (id 21) has cost 0, so only it shows the watch-ad button, dimmed
        // while no rewarded video is loaded.
        if (cost == 0)
        {
            WatchADSButton.gameObject.SetActive(true);
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                setWatchAdsButonInteractible(true);
            }
            else
            {
                setWatchAdsButonInteractible(false);
            }
        }
        else {
            WatchADSButton.gameObject.SetActive(false);
        }

        if (showBuyByCashButton)
        {
            BuyByCashButton.gameObject.SetActive(true);
            // Clears the previous entry's listener so one click buys only the shown pack.
            BuyByCashButton.onClick.RemoveAllListeners();
            BuyByCashButton.onClick.AddListener(() => IAPButton(GetItemName(id), isCosumable, value));
            // A null price from the purchaser falls back to the localized buy label.
            if (purchaser.getPrice(GetItemName(id)) != null)
            {
                BuyByCashPriceText.text = purchaser.getPrice(GetItemName(id));
            }
            else
            {
                BuyByCashPriceText.text = LocalizationManager.instance.buyButton;
            }
        }
        else
        {
            BuyByCashButton.gameObject.SetActive(false);
        }

        if (showTryFreeButton)
        {
            TryFreeButton.gameObject.SetActive(true);
            // Try-free is enabled only when a video is loaded and the id is not yet in
            // tryFreeItems.
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                setTryFreeButtonInteractible(isButtonFryFreeInteractable());
            }
            else
            {
                setTryFreeButtonInteractible(false);
                UpdateButton = true;
            }
        }
        else
        {
            TryFreeButton.gameObject.SetActive(false);
        }

        // Owned means the id key holds 1 and the entry is not consumable.
        if (PlayerPrefs.GetInt(id.ToString()) == 1 && !isCosumable)
        {
            PurchasedImage.gameObject.SetActive(true);
        }
        else
        {
            PurchasedImage.gameObject.SetActive(false);
        }

        if (showBuyButton || showBuyButtonBig)
        {

            //buy button
            if (PlayerPrefs.GetInt(id.ToString()) == 0 || isCosumable)
            {
                //BuyButton
                if (showBuyButton)
                {
                    BuyButton.gameObject.SetActive(true);
                    BuyButton.onClick.RemoveAllListeners();
                }
                else
                {
                    BuyButton.gameObject.SetActive(false);
                }

                //BuyButtonBig
                if (showBuyButtonBig)
                {
                    BuyButtonBig.gameObject.SetActive(true);
                    BuyButtonBig.onClick.RemoveAllListeners();
                }
                else
                {
                    BuyButtonBig.gameObject.SetActive(false);
                }

                // Price labels update only while their objects are active; doubling entries show
                // the stored price, others the passed cost.
                if (isMultiply)
                {                    
                    if (itemCostСoinText.gameObject.activeSelf)
                    {
                        itemCostСoinText.text = PlayerPrefs.GetInt(id.ToString() + "_multiplylCost").ToString();
                    }
                    if (itemCostСoinBigText.gameObject.activeSelf)
                    {
                        itemCostСoinBigText.text = PlayerPrefs.GetInt(id.ToString() + "_multiplylCost").ToString();
                    }
                }
                else
                {
                    if (itemCostСoinText.gameObject.activeSelf)
                    {
                        itemCostСoinText.text = cost.ToString();
                    }
                    if (itemCostСoinBigText.gameObject.activeSelf)
                    {
                        itemCostСoinBigText.text = cost.ToString();
                    }
                }
                //BuyButton
                if (showBuyButton)
                {
                    // Listeners capture this call's arguments, so a later doubling is handled by
                    // BuyButtonClik's reread.
                    BuyButton.onClick.AddListener(() => BuyButtonClik(id, item, cost, value, isCosumable, isMultiply));
                }

                //BuyButtonBig
                if (showBuyButtonBig)
                {
                    BuyButtonBig.onClick.AddListener(() => BuyButtonClik(id, item, cost, value, isCosumable, isMultiply));
                }
            }
            else
            {
                BuyButton.gameObject.SetActive(false);
                BuyButtonBig.gameObject.SetActive(false);
                if(showTryFreeButton)
                {
                    TryFreeButton.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            BuyButton.gameObject.SetActive(false);
            BuyButtonBig.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Records the pack value, and only for consumables sets the purchaser's static product id and
    /// starts its purchase; non-consumables just store the value.
    /// </summary>
    public void IAPButton(string id,  bool consumable, int value)
    {
        itemValue = value;

        if (consumable)
        {
            CompleteProject.Purchaser.kProductIDConsumable = id;
            GetComponent<CompleteProject.Purchaser>().BuyProductID(CompleteProject.Purchaser.kProductIDConsumable);
        }
    }

    /// <summary>
    /// Moves ads.nextAdsshowingTime to one adsInterval from now and stores the shown entry
    /// statically for the coroutine.
    /// </summary>
    public void tryFree()
    {
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            ads.nextAdsshowingTime = Time.time + ads.adsInterval;
            TryFreeItemId = currentShowingItemId;
            TryFreeItemTab = currentShowingTab;
            // Cleared before the wait starts, otherwise a true left from a previous ad would end
            // the wait at once.
            ads.RewardedVideoFinished = false;
            // A wait left by an ad closed early stops here, so the next ad rewards only once.
            StopCoroutine("RewardedVideoTryFreeResult");
            StartCoroutine("RewardedVideoTryFreeResult");
            showRewardedVideo();
        }
    }

    /// <summary>
    /// Polls every 0.1 seconds until ads reports the video finished, then grants by stored id. Ids
    /// below 11 (guns) unlock temporarily and join tryFreeItems, which dims their try-free button
    /// afterwards; 21 adds 100 coins; 13 adds a revive. Other ids receive nothing.
    /// </summary>
    IEnumerator RewardedVideoTryFreeResult()
    {
        while (ads.RewardedVideoFinished == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if(TryFreeItemId < 11)
        {
            MyPlayerSettings.instance.UnlockFreeItem();
            MyPlayerSettings.instance.tryFreeItems.Add(TryFreeItemId);
            GameObject messegeCanvas = Instantiate(MessageCanvas);
            messegeCanvas.GetComponent<MessageCanvas>().MessageText.text = GetName(TryFreeItemId) + LocalizationManager.instance.TemporarilyUnlocked;
        }
        else if(TryFreeItemId == 21)
        {
            int playerMoney = PlayerPrefs.GetInt("Coins") + 100;
            PlayerPrefs.SetInt("Coins", playerMoney);
            // The coin label is found by object name rather than through playerCoins.
            GameObject.Find("playerCoinsText").GetComponent<Text>().text = playerMoney.ToString();
            PlayerPrefs.Save();
        }
        else if (TryFreeItemId == 13)
        {
            int playerRevivePoints = PlayerPrefs.GetInt("13");
            playerRevivePoints++;
            PlayerPrefs.SetInt("13", playerRevivePoints);
            PlayerPrefs.Save();
        }

    }

    /// <summary>
    /// Returns the entry's display name, or an empty string when the id is absent, leaving the
    /// message with only the localized suffix.
    /// </summary>
    string GetName(int id)
    {
        string name = string.Empty;
        foreach (ItemButton item in itemButton)
        {
            if(id == item.id)
            {
                name = item.itemNameText;
                break;
            }
        }
        return name;
    }

    void showRewardedVideo()
    {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Shows buttons of the tab and hides the rest, then sizes the panel as (height + 2 × spacing)
    /// × visible count and scrolls it back to the start. Example: height 150 and spacing 10 with
    /// six guns gives 1020; a tab with no entries gives width 0.
    /// </summary>
    void setItemsList(int tab)
    {
        int i = 0;

        foreach (Items item in items )
        {
            if (item.getItemTab() == tab)
            {
                item.getItemGameObject().SetActive(true);
                i++;
            }
            else
            {
                item.getItemGameObject().SetActive(false);
            }
            itemButtonPanelRectTransform.anchoredPosition = new Vector2(0, 0);
            itemButtonPanelRectTransform.sizeDelta = new Vector2(((itemButtonRectTransform + itemButtonPanelSpacing) * i), itemButtonPanelRectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Gives the clicked index the pressed sprite and every other button the up sprite; the inner
    /// loop always finds a match because both lists have the same length.
    /// </summary>
    void changeItemButtonSprite(int itemNumber)
    {
        foreach (Items item in items)
        {
            if (items.IndexOf(item) == itemNumber)
            {
                item.getItemGameObject().GetComponent<Image>().sprite = itemButtonDown;
            }
            else {
                foreach (ItemButton button in itemButton)
                {
                    if (itemButton.IndexOf(button) == items.IndexOf(item))
                    {
                        item.getItemGameObject().GetComponent<Image>().sprite = itemButtonUp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selected tab gets the pressed sprite and redColor text; all others get the up sprite and
    /// blueColor.
    /// </summary>
    void changeTabButtonsSprite(int tabNumber)
    {
        foreach (GameObject tab in tabGameObjects)
        {
            if(tabGameObjects.IndexOf(tab) == tabNumber)
            {
                tab.GetComponent<Image>().sprite = tabButtonDown;
                tab.GetComponentInChildren<TextMeshProUGUI>().color = redColor;
            }
            else
            {
                tab.GetComponent<Image>().sprite = tabButtonUp;
                tab.GetComponentInChildren<TextMeshProUGUI>().color = blueColor;
            }
        }
    }

    /// <summary>
    /// Clicks the first entry of the tab in catalogue order, so switching tabs selects its first
    /// item; a tab with no entries selects nothing.
    /// </summary>
    void selectItemButton(int tab)
    {
        foreach (Items item in items)
        {
            if (item.getItemTab() == tab)
            {
                item.getItemGameObject().GetComponent<Button>().onClick.Invoke();
                return;
            }
        }
    }

    /// <summary>
    /// Clicks the button whose tab and id both match; no match does nothing.
    /// </summary>
    void selectItemButton(int tab, int itemId)
    {
        foreach (Items item in items)
        {
            if (item.getItemTab() == tab && item.ItemId == itemId)
            {
                item.getItemGameObject().GetComponent<Button>().onClick.Invoke();
                return;
            }
        }
    }



    /// <summary>
    /// True unless the shown id appears in tryFreeItems; an empty list gives true. Example: list
    /// [1, 3] with id 3 sets true at 1, then false at 3 and stops, returning false.
    /// </summary>
    bool isButtonFryFreeInteractable()
    {        
        bool result = false;
        if (MyPlayerSettings.instance.tryFreeItems.Count > 0)
        {
            foreach (int id in MyPlayerSettings.instance.tryFreeItems)
            {
                if (id == currentShowingItemId)
                {
                    result = false;
                    break;
                }
                else
                {
                    result = true;
                }
            }
        }
        else
        {
            result = true;
        }
        return result;
    }

    void setTryFreeButtonInteractible(bool result)
    {
        if (result)
        {
            TryFreeButton.interactable = true;
            tryFreeButtonImage.color = new Color(1f, 1f, 1f, 1f);
            tryFreeButtonText.color = new Color(0.294f, 0.812f, 0.592f, 1f);
        }
        else
        {
            TryFreeButton.interactable = false;
            tryFreeButtonImage.color = new Color(1f, 1f, 1f, 0.38f);
            tryFreeButtonText.color = new Color(0.294f, 0.812f, 0.592f, 0.38f);
        }
    }

    /// <summary>
    /// Same flow as tryFree, started from the watch-ad button; the coroutine grants the free pack's
    /// 100 coins when id 21 is shown.
    /// </summary>
    public void WatchADS()
    {
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            ads.nextAdsshowingTime = Time.time + ads.adsInterval;
            TryFreeItemId = currentShowingItemId;
            TryFreeItemTab = currentShowingTab;
            ads.RewardedVideoFinished = false;
            StopCoroutine("RewardedVideoTryFreeResult");
            StartCoroutine("RewardedVideoTryFreeResult");
            showRewardedVideo();
        }
    }

    /// <summary>
    /// Runs at most once per second. Try-free state is recomputed even while that button is hidden,
    /// and the watch-ad button changes only while active.
    /// </summary>
    private void Update()
    {
        if (UpdateButtonTime < Time.time)
        {
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                setTryFreeButtonInteractible(isButtonFryFreeInteractable());
                if (WatchADSButton.gameObject.activeSelf)
                {
                    setWatchAdsButonInteractible(true);
                }
            }
            else
            {
                if (WatchADSButton.gameObject.activeSelf)
                {
                    setWatchAdsButonInteractible(false);
                }
                setTryFreeButtonInteractible(false);
            }
            UpdateButtonTime = Time.time + 1f;
        }
    }
}
