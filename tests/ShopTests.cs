/*
 * Opens the shop panel from the level select screen and checks its tabs, item list, prices, coin
 * purchases, rewarded videos and store purchases. The results are read from PlayerPrefs and the
 * player's unlocked guns. The constructor builds the shop prefab with its tab, item and message
 * prefabs and every UI field ShopManager uses. Build puts a settings loader and a UIButtons on the
 * level select screen. Open loads that screen once per test, runs a UIButtons method, finds the
 * panel copy and wires its editor-set buttons before a frame. The static helpers read coins,
 * unlocked gun ids, whether a control is shown, and the message text.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Distinctly named sprites let tests tell a selected tab or item (down) from an unselected one
    /// (up).
    /// </summary>
    readonly Sprite tabUp = new Sprite { name = "tabUp" }, tabDown = new Sprite { name = "tabDown" };
    readonly Sprite itemUp = new Sprite { name = "itemUp" }, itemDown = new Sprite { name = "itemDown" };
    /// <summary>
    /// Set by Build when the level screen loads. Open loads the screen only while this is still
    /// unset.
    /// </summary>
    UIButtons ui;

    /// <summary>The shop panel prefab: catalogue art is blank sprites named as ShopManager looks them up.</summary>
    public ShopTests()
    {
        GameObject shop = shopPanelPrefab, tab = Prefab("tabButton"), item = Prefab("itemButton"), message = Prefab("MessageCanvas");
        // Creates a named child prefab under the given parent, or under the shop root, and adds a
        // T to it.
        T UI<T>(string name, Component parent = null) where T : Component { return Add<T>(Prefab(name, (parent ?? shop.transform).transform)); }

        Add<Image>(tab);
        Add<Button>(tab);
        Add<tabButtons>(tab, t => t.tabButtonText = UI<TextMeshProUGUI>("tabText", tab.transform));
        // The 200 here and the layout spacing of 20 feed the panel width check: 6 shown items give
        // 6 × (200 + 2 × 20) = 1440.
        Add<RectTransform>(item, r => r.sizeDelta = new Vector2(150, 200));
        Add<Image>(item);
        Add<Button>(item);
        Add<ItemButtons>(item, b => { b.previewImage = UI<Image>("preview", item.transform); b.previewText = UI<Text>("previewText", item.transform); });
        Add<MessageCanvas>(message, c => c.MessageText = Label("MessageText", message));

        Add<Canvas>(shop);
        Add<ShopManager>(shop, m =>
        {
            m.localizationManager = localizationManager;
            m.MessageCanvas = message;
            m.levelSelectPanel = Prefab("levelSelectPanel");
            m.tadButtonPrefab = tab;
            m.itemButtonPrefab = item;
            m.tadButtonPanel = Prefab("tabPanel", shop.transform).transform;
            m.itemButtonPanel = UI<RectTransform>("itemButtonPanel");
            Add<HorizontalLayoutGroup>(m.itemButtonPanel.gameObject, h => h.spacing = 20);
            Add<ShopScrollContent>(m.itemButtonPanel.gameObject);
            (m.tabButtonUp, m.tabButtonDown, m.itemButtonUp, m.itemButtonDown) = (tabUp, tabDown, itemUp, itemDown);
            // Sprites are found by name: thirteen catalogue images, then ten preview sprites with
            // the "_preview_up" suffix.
            m.itemsImageList = "simpleGun laserGun miniGun PlasmaGun flamethrower grenadeLauncher health armor revive FreeCoins CoinsImage1 CoinsImage2 CoinsImage3"
                .Split(' ').Concat("simpleGun laserGun miniGun plasmaGun flamethrower grenadeLauncher health armor revive Coins".Split(' ').Select(n => n + "_preview_up"))
                .Select(n => new Sprite { name = n }).ToList();
            m.shopPanelText = UI<TextMeshProUGUI>("shopPanelText");
            m.playerCoins = UI<Text>("playerCoinsText");
            m.itemImage = UI<Image>("itemImage");
            m.itemNameText = UI<TextMeshProUGUI>("itemNameText");
            m.aditionalText = UI<TextMeshProUGUI>("aditionalText");
            m.PurchasedImage = UI<Image>("PurchasedImage");
            m.PurchasedImageText = UI<TextMeshProUGUI>("PurchasedImageText", m.PurchasedImage);
            m.closeShopPanelButton = UI<Button>("closeShopPanelButton");
            m.BuyButton = UI<Button>("BuyButton");
            m.itemCostСoinText = UI<TextMeshProUGUI>("itemCostCoinText", m.BuyButton);
            m.BuyButtonBig = UI<Button>("BuyButtonBig");
            m.itemCostСoinBigText = UI<TextMeshProUGUI>("itemCostCoinBigText", m.BuyButtonBig);
            m.TryFreeButton = UI<Button>("TryFreeButton");
            m.tryFreeButtonImage = Add<Image>(m.TryFreeButton.gameObject);
            m.tryFreeButtonText = UI<TextMeshProUGUI>("tryFreeButtonText", m.TryFreeButton);
            m.WatchADSButton = UI<Button>("WatchADSButton");
            m.WatchADSButtonImage = Add<Image>(m.WatchADSButton.gameObject);
            m.WatchADSButtonText = UI<TextMeshProUGUI>("WatchADSButtonText", m.WatchADSButton);
            m.BuyByCashButton = UI<Button>("BuyByCashButton");
            m.BuyByCashPriceText = UI<Text>("BuyByCashPriceText", m.BuyByCashButton);
        });
        // The purchaser sits on the shop root, beside ShopManager, for the coin pack purchases.
        Add<CompleteProject.Purchaser>(shop);
    }

    protected override void Build(string scene)
    {
        base.Build(scene);
        // Only the level select screen gets the loader and UIButtons that Open relies on.
        if (scene != "LoadLevelScreen") return;
        Make<playerSettingsLoader>("playerSettingsLoader", l => l.playerSettings = playerSettings);
        ui = Make<UIButtons>("UIButtons", u => u.shopPanel = shopPanelPrefab);
    }

    /// <summary>Opens the shop from the level select screen, by default with its shop button.</summary>
    ShopManager Open(Action<UIButtons> button = null)
    {
        if (!ui) Load("LoadLevelScreen");
        (button ?? (u => u.openShopPanel()))(ui);
        var shop = Find<ShopManager>("shopPanel(Clone)");
        // The prefab's onClick calls set in the editor, which a copy's UnityEvent does not keep here.
        shop.closeShopPanelButton.onClick.AddListener(shop.closeShopPanel);
        shop.TryFreeButton.onClick.AddListener(shop.tryFree);
        shop.WatchADSButton.onClick.AddListener(shop.WatchADS);
        // A frame lets the panel start and fill its tabs and items before tests read them.
        UnityHost.Frame();
        return shop;
    }

    /// <summary>
    /// Invokes onClick directly, without the interactable check that the menu tests make.
    /// </summary>
    static void Press(Component c) { c.GetComponent<Button>().onClick.Invoke(); }
    static Transform[] Tabs(ShopManager s) { return s.tadButtonPanel.Cast<Transform>().ToArray(); }
    static Transform[] Items(ShopManager s) { return s.itemButtonPanel.Cast<Transform>().ToArray(); }
    static bool Shown(Component c) { return c.gameObject.activeSelf; }
    static string Message() { return Find<MessageCanvas>("MessageCanvas(Clone)").MessageText.text; }
    static int Coins { get { return PlayerPrefs.GetInt("Coins"); } }
    /// <summary>
    /// Ids of the guns the player currently has, in list order.
    /// </summary>
    static int[] Unlocked { get { return MyPlayerSettings.instance.UnlockedGunList.Select(g => g.id).ToArray(); } }

    [Fact]
    public void The_shop_lists_tabs_and_items_opens_on_the_first_locked_gun_switches_tabs_scrolls_and_closes()
    {
        PlayerPrefs.SetInt("Coins", 750);
        var shop = Open();
        Transform[] tabs = Tabs(shop), items = Items(shop);
        Assert.Equal("Shop", shop.shopPanelText.text);
        Assert.Equal("750", shop.playerCoins.text);
        Assert.Equal(new[] { "Weapons", "Items", "Coins" }, tabs.Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.Equal(new[] { tabDown, tabUp, tabUp }, tabs.Select(t => t.GetComponent<Image>().sprite));
        // All 13 item buttons exist at once, across the tabs; only the 6 of the weapons tab are
        // active.
        Assert.Equal(13, items.Length);
        Assert.Equal(6, items.Count(Shown));
        Assert.Equal(6 * (200 + 2 * 20), ((RectTransform)shop.itemButtonPanel).sizeDelta.x);
        // Gun 1 is owned, so the shop opens on the laser gun at index 1, selected and priced 1200.
        Assert.Equal(itemDown, items[1].GetComponent<Image>().sprite);
        Assert.Equal(("Laser gun", "laserGun", "1200"), (shop.itemNameText.text, shop.itemImage.sprite.name, shop.itemCostСoinText.text));
        Assert.True(Shown(shop.BuyButton) && Shown(shop.TryFreeButton) && !Shown(shop.PurchasedImage));

        // Item 0 is the owned gun, so the purchased image replaces both buy and try buttons.
        Press(items[0]);
        Assert.Equal("Assault rifle", shop.itemNameText.text);
        Assert.True(Shown(shop.PurchasedImage) && !Shown(shop.BuyButton) && !Shown(shop.TryFreeButton));

        var coinsTab = tabs[2].GetComponent<tabButtons>();
        // Pointer down turns the tab text red and pointer up turns it back to blue. Once the press
        // selects the tab, the text stays red.
        coinsTab.OnPointerDown(new PointerEventData());
        Assert.Equal((Color)ShopManager.redColor, coinsTab.tabButtonText.color);
        coinsTab.OnPointerUp(new PointerEventData());
        Assert.Equal((Color)ShopManager.blueColor, coinsTab.tabButtonText.color);
        Press(coinsTab);
        Assert.Equal(new[] { tabUp, tabUp, tabDown }, tabs.Select(t => t.GetComponent<Image>().sprite));
        Assert.Equal((Color)ShopManager.redColor, coinsTab.tabButtonText.color);
        // The coins tab shows four items: the free one, then the prices of the three packs.
        Assert.Equal(new[] { "FREE", "2000", "5000", "15000" }, items.Where(Shown).Select(i => i.GetComponent<ItemButtons>().previewText.text));
        Assert.Equal("Coins_preview_up", items[9].GetComponent<ItemButtons>().previewImage.sprite.name);
        Assert.Equal("100 coins", shop.itemNameText.text);
        Assert.True(Shown(shop.WatchADSButton) && !Shown(shop.BuyButton) && !Shown(shop.BuyButtonBig));

        var scroll = shop.itemButtonPanel.GetComponent<ShopScrollContent>();
        // Dragging from x 100 to x 40 moves the content by the difference: 40 − 100 = −60.
        scroll.OnPointerDown(new PointerEventData { position = new Vector2(100, 0) });
        scroll.OnDrag(new PointerEventData { position = new Vector2(40, 0) });
        Assert.Equal(-60, shop.itemButtonPanel.position.x);

        // Closing the shop brings back the level select panel.
        Press(shop.closeShopPanelButton);
        UnityHost.Frame();
        Assert.False(GameObject.Find("shopPanel(Clone)"));
        Assert.True(GameObject.Find("levelSelectPanel(Clone)"));
    }

    [Fact]
    public void Buying_a_gun_takes_its_price_in_coins_and_unlocks_and_saves_it()
    {
        PlayerPrefs.SetInt("Coins", 1200);
        var shop = Open();
        // 1200 coins buy the 1200 laser gun exactly. Pref "2" records it, and id 2 joins the
        // unlocked list.
        Press(shop.BuyButton);

        Assert.Equal((0, "0"), (Coins, shop.playerCoins.text));
        Assert.Equal(1, PlayerPrefs.GetInt("2"));
        Assert.Equal(new[] { 1, 2 }, Unlocked);
        Assert.True(Shown(shop.PurchasedImage) && !Shown(shop.BuyButton) && !Shown(shop.TryFreeButton));
    }

    [Fact]
    public void Health_and_armour_double_in_price_and_add_points_up_to_six_while_revives_keep_their_price()
    {
        // Worked prices: 1700 − 200 − 400 = 1100 for two health buys, then 1100 − 200 − 400 = 500
        // for two armour buys, then 500 − 500 = 0 for one revive.
        PlayerPrefs.SetInt("Coins", 1700);
        var shop = Open();
        Press(Tabs(shop)[1]);
        Assert.Equal(("Health", "200"), (shop.itemNameText.text, shop.itemCostСoinBigText.text));
        Press(shop.BuyButtonBig);
        Press(shop.BuyButtonBig);
        Assert.Equal((1100, "800"), (Coins, shop.itemCostСoinBigText.text));
        // Pref "11" counts health buys; after two of them the next price is 800.
        Assert.Equal((6, 2), (PlayerPrefs.GetInt("playerHealfPoints"), PlayerPrefs.GetInt("11")));

        Press(Items(shop)[7]);
        Press(shop.BuyButtonBig);
        Press(shop.BuyButtonBig);
        // Armour has its own count under "12" and its own doubling price, starting again at 200.
        Assert.Equal((6, 2, "800"), (PlayerPrefs.GetInt("playerArmorPoints"), PlayerPrefs.GetInt("12"), shop.itemCostСoinBigText.text));
        Press(Items(shop)[8]);
        Press(shop.BuyButtonBig);
        // The revive count goes to 1 but its price stays 500.
        Assert.Equal((0, 1, "500"), (Coins, PlayerPrefs.GetInt("13"), shop.itemCostСoinBigText.text));

        Press(shop.closeShopPanelButton);
        UnityHost.Frame();
        // The reopened shop still shows 800 for health, so the price follows the saved buy count.
        shop = Open();
        Press(Tabs(shop)[1]);
        Assert.Equal("800", shop.itemCostСoinBigText.text);
    }

    [Fact]
    public void Too_few_coins_for_the_current_price_show_the_no_coins_message_and_change_nothing()
    {
        // 1199 coins is one short of the laser gun's 1200.
        PlayerPrefs.SetInt("Coins", 1199);
        var shop = Open();
        Press(shop.BuyButton);
        Assert.Equal("Not enough coins", Message());
        Assert.Equal((1199, 0), (Coins, PlayerPrefs.GetInt("2")));
        Assert.Equal(new[] { 1 }, Unlocked);
        Assert.True(Shown(shop.BuyButton) && !Shown(shop.PurchasedImage));

        // The second press runs the listener built at the first price, 200; the price is now 400.
        Press(Tabs(shop)[1]);
        Press(shop.BuyButtonBig);
        Assert.Equal((999, 1, 6), (Coins, PlayerPrefs.GetInt("11"), PlayerPrefs.GetInt("playerHealfPoints")));
        PlayerPrefs.SetInt("Coins", 399);
        Press(shop.BuyButtonBig);
        Assert.Equal((399, 1), (Coins, PlayerPrefs.GetInt("11")));
        Assert.Equal("400", shop.itemCostСoinBigText.text);
    }

    [Fact]
    public void The_shop_opens_on_the_first_locked_gun_or_once_on_the_item_another_screen_asks_for()
    {
        PlayerPrefs.SetInt("2", 1);
        // Gun 2 is saved as bought, so the first locked gun is now the machine gun.
        var shop = Open();
        Assert.Equal("Machine gun", shop.itemNameText.text);
        Press(shop.closeShopPanelButton);
        UnityHost.Frame();

        // The free coins button opens the coins tab with its first item, index 9, selected.
        shop = Open(u => u.getFreeCoinsButton());
        Assert.Equal("100 coins", shop.itemNameText.text);
        Assert.Equal(new[] { tabUp, tabUp, tabDown }, Tabs(shop).Select(t => t.GetComponent<Image>().sprite));
        Assert.Equal(itemDown, Items(shop)[9].GetComponent<Image>().sprite);
        Press(shop.closeShopPanelButton);
        UnityHost.Frame();

        // A later plain opening goes back to the first locked gun, so the requested item applies
        // only once.
        Assert.Equal("Machine gun", Open().itemNameText.text);
    }

    [Fact]
    public void A_rewarded_video_unlocks_a_gun_for_the_level_and_another_pays_100_free_coins()
    {
        // The ads object is made before the shop opens so that a video is ready.
        var listener = Make<ads>("ads");
        PlayerPrefs.SetInt("Coins", 50);
        var shop = Open();
        Press(shop.TryFreeButton);
        UnityHost.Run(0.2f);
        // Trying a gun unlocks it in memory only: pref "2" stays 0.
        Assert.Equal("Laser gun is unlocked until the end of the level", Message());
        Assert.Equal(new[] { 1, 2 }, Unlocked);
        Assert.Equal(0, PlayerPrefs.GetInt("2"));

        Press(Tabs(shop)[2]);
        Assert.True(shop.WatchADSButton.interactable);
        Press(shop.WatchADSButton);
        UnityHost.Run(0.2f);
        // The video adds 100 coins, giving 50 + 100 = 150, and the coin text follows.
        Assert.Equal((150, "150"), (Coins, shop.playerCoins.text));
        Assert.Equal(new[] { Appodeal.REWARDED_VIDEO, Appodeal.REWARDED_VIDEO }, Appodeal.shownAds);

        Appodeal.setRewardedVideoCallbacks(null); // the next video is closed early: no reward
        Press(shop.WatchADSButton);
        UnityHost.Run(0.2f);
        Appodeal.setRewardedVideoCallbacks(listener);
        Press(shop.WatchADSButton);
        UnityHost.Run(0.2f);
        // Only the rewarded video pays: 150 + 100 = 250.
        Assert.Equal(250, Coins);
    }

    [Fact]
    public void Each_gun_can_be_tried_once_only_and_only_with_a_loaded_video()
    {
        PlayerPrefs.SetInt("Coins", 3000);
        var shop = Open();
        // With no ads object, no video is loaded and the try button is disabled.
        Assert.False(shop.TryFreeButton.interactable);
        Make<ads>("ads");
        UnityHost.Run(1.1f);
        Assert.True(shop.TryFreeButton.interactable);
        Press(shop.TryFreeButton);
        UnityHost.Run(1.1f);
        // A gun that has been tried cannot be tried again, while a different gun still can.
        Assert.False(shop.TryFreeButton.interactable);
        Press(Items(shop)[2]);
        Assert.True(shop.TryFreeButton.interactable);
        Press(shop.TryFreeButton);
        UnityHost.Run(0.2f);
        // Returning to the laser gun after trying the minigun shows that its earlier try is
        // remembered.
        Press(Items(shop)[1]);
        Assert.False(shop.TryFreeButton.interactable);
    }

    [Fact]
    public void A_coin_pack_shows_the_buy_text_without_a_store_price_and_an_unpaid_purchase_adds_nothing()
    {
        PlayerPrefs.SetInt("Coins", 10);
        var shop = Open();
        Press(Tabs(shop)[2]);
        Press(Items(shop)[10]);
        // With no store price available, the cash button shows the Buy label.
        Assert.Equal(("2000 coins", "Buy"), (shop.itemNameText.text, shop.BuyByCashPriceText.text));
        Assert.True(Shown(shop.BuyByCashButton) && !Shown(shop.WatchADSButton));

        // The purchase is not approved, so neither the coins nor the ads pref change.
        Press(shop.BuyByCashButton);
        Assert.Equal((10, 0), (Coins, PlayerPrefs.GetInt("ADSdisabled")));
        Assert.False(MyPlayerSettings.instance.AdsDisabled);
    }

    [Fact]
    public void An_approved_coin_pack_adds_the_shown_packs_coins_once_and_turns_ads_off()
    {
        // Approve makes the purchase succeed.
        UnityPurchasing.Approve = true;
        PlayerPrefs.SetInt("Coins", 10);
        var shop = Open();
        Press(Tabs(shop)[2]);
        Press(Items(shop)[10]);
        // Selecting pack 10 and then pack 11 before buying checks that only the pack shown last
        // pays, and only once: 10 + 5000 = 5010.
        Press(Items(shop)[11]);
        Press(shop.BuyByCashButton);

        Assert.Equal(5010, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("ADSdisabled"));
        Assert.True(MyPlayerSettings.instance.AdsDisabled);
    }
}
