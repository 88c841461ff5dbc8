/*
 * Drives the start menu, the level select screen and the settings, about and rate panels through
 * their buttons. It checks their texts, saved prefs, mixer levels, opened store URLs and quit
 * requests. The constructor sets up the about and rate prefabs for each test. Build then adds
 * either the start scene's labels, menu object and buttons, or the four level buttons and the rate
 * star, each time one of those scenes loads. Click asserts that a button is interactable before
 * invoking it, so a disabled button fails the test. Relaunch destroys the kept singletons and
 * zeroes the mixer, so the next start scene has only saved prefs to go on.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Label names are in menu order. Tests compare their texts with expected strings in this same
    /// order, so reordering either list breaks the asserts.
    /// </summary>
    static readonly string[] menuLabels = { "startGameButtonText", "shopButtonText", "freeCoinsButtonText", "settingsButtonText",
        "aboutButtonText", "rateButtonText", "ExitGameButtonText" };
    /// <summary>
    /// The UI instantiates copies of these prefabs, and tests find the copies by the prefab name
    /// plus "(Clone)".
    /// </summary>
    readonly GameObject aboutPrefab, ratePrefab;

    public MenuTests()
    {
        aboutPrefab = Prefab("aboutPanel");
        ratePrefab = Prefab("rateCanvas");
        // The about panel gets the localization manager because its title is checked in both
        // languages.
        Add<aboutpanel>(aboutPrefab, a => a.localizationManager = localizationManager);
        Label("aboutPanelText", aboutPrefab);
        // The main text gets a fixed 400 by 200 size, and the pointer positions in the about test
        // are chosen against it.
        Add<RectTransform>(Label("aboutMainText", aboutPrefab).gameObject, r => r.sizeDelta = new Vector2(400, 200));
        Add<rateCanvas>(ratePrefab);
        foreach (var label in new[] { "MessageRateCanvasText", "LateRateText", "RateNowText" }) Label(label, ratePrefab);
    }

    protected override void Build(string scene)
    {
        // base.Build runs first so the shared scene objects exist before this class adds its
        // parts. The scene name picks which part is added.
        base.Build(scene);
        if (scene == "startScene") StartScene();
        if (scene == "LoadLevelScreen") LevelScreen();
    }

    void StartScene()
    {
        foreach (var label in menuLabels) Label(label);
        // The loader and the translator sit on the same object as UIButtons, along with the panel
        // prefabs that UIButtons opens.
        var menu = Make<UIButtons>("startScene", u =>
        {
            Add<playerSettingsLoader>(u.gameObject, l => { l.playerSettings = playerSettings; l.simplePool = simplePool; l.soundManager = soundManager; });
            Add<translateStartScene>(u.gameObject, t => t.localizationManager = localizationManager);
            u.shopPanel = shopPanelPrefab;
            u.settingsPanel = settingsPanelPrefab;
            u.aboutPanel = aboutPrefab;
        });
        // Listeners are added here the way the inspector would wire them, because the buttons are
        // built in code.
        Button("startGameButton", menu.LoadLevelScene);
        Button("shopButton", menu.openShopPanel);
        Button("freeCoinsButton", menu.getFreeCoinsButton);
        Button("settingsButton", menu.openSettingsPanel);
        Button("aboutButton", menu.openAboutPanel);
        Button("rateButton", menu.rateGame);
        Button("ExitGameButton", menu.Quit);
    }

    void LevelScreen()
    {
        // Makes level1 to level4. Each button gets its number as Unlocked and its own levelNText
        // label, which the unlock tests read.
        for (int n = 1; n <= 4; n++)
        {
            var level = Make<LevelButton>("level" + n, b => { b.Unlocked = n; b.LevelText = Add<Text>(new GameObject("level" + n + "Text")); });
            Button(level.name, level.openLevel);
        }
        // The star gets an Animator of its own, and tests read its Play bool to see whether it
        // pulses.
        var star = Make<RateButton>("rateStar", r => { r.RateCanvas = ratePrefab; r.Star = Add<Animator>(r.gameObject); });
        Button("rateStar", star.openRateMessage);
    }

    /// <summary>A scene button wired in the inspector.</summary>
    static void Button(string name, UnityAction onClick)
    {
        // Level buttons and the star already exist from Make, so Find returns them and only the
        // Button component and the listener are added.
        var go = GameObject.Find(name) ?? new GameObject(name);
        (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(onClick);
    }

    /// <summary>A player can press only an interactable button.</summary>
    static void Click(string name)
    {
        var button = Find<Button>(name);
        Assert.True(button.interactable);
        button.onClick.Invoke();
    }

    static string Text(string name) { return Find<TMP_Text>(name).text; }

    /// <summary>
    /// Keeps the order of the names, so the result lines up with an expected array.
    /// </summary>
    static string[] Texts(params string[] names) { return names.Select(Text).ToArray(); }

    /// <summary>
    /// One frame lets the scene change requested by the start button happen, as in the start menu
    /// test. A second frame runs before the level screen's buttons are read.
    /// </summary>
    static void OpenLevelSelect()
    {
        Load("startScene");
        Click("startGameButton");
        UnityHost.Frame();
        UnityHost.Frame();
    }

    /// <summary>The settings panel just opened, its controls wired to it as the inspector wires them.</summary>
    static changeLanguage Settings()
    {
        var c = Find<changeLanguage>("settingsPanel(Clone)");
        // Setting a control's value in a test only reaches changeLanguage through these listeners.
        // Each reopening finds a new clone, so the listeners are added on every call.
        c.dropdown.onValueChanged.AddListener(c.setLocalization);
        c.SfxSlider.onValueChanged.AddListener(c.setSfxLevel);
        c.MusicSlider.onValueChanged.AddListener(c.setMusicLevel);
        return c;
    }

    /// <summary>The next launch: the kept singletons and the mixer start afresh, the saved prefs stay.</summary>
    void Relaunch()
    {
        Object.Destroy(MyPlayerSettings.instance.gameObject);
        Object.Destroy(LocalizationManager.instance.gameObject);
        // Zero dB matches an untouched mixer, so any other level read afterwards must come from
        // saved prefs.
        mixer.SetFloat("sfxVolume", 0);
        mixer.SetFloat("musicVolume", 0);
        Load("startScene");
        UnityHost.Frame();
    }

    /// <summary>
    /// Fails the test if the mixer has no such parameter; otherwise it returns the level in dB.
    /// </summary>
    float Db(string parameter) { Assert.True(mixer.GetFloat(parameter, out float value)); return value; }

    [Fact]
    public void The_start_menu_is_labelled_and_its_buttons_open_the_shops_settings_about_store_page_quit_and_level_select()
    {
        Load("startScene");
        Assert.Equal(new[] { "Start game", "Shop", "Free coins", "Settings", "About", "Rate", "Exit" }, Texts(menuLabels));

        // The shop and free coins buttons open the same panel. The first copy is destroyed so the
        // second is a fresh one. defaultItem shows which item each button asked for: 0 from the
        // shop button, 21 from free coins.
        Click("shopButton");
        Assert.Equal(0, ShopManager.defaultItem);
        Object.Destroy(GameObject.Find("shopPanel(Clone)"));
        UnityHost.Frame();
        Click("freeCoinsButton");
        Assert.True(GameObject.Find("shopPanel(Clone)"));
        Assert.Equal(21, ShopManager.defaultItem);

        Click("settingsButton");
        Assert.Equal("Settings", Text("settingPanelText"));
        Click("aboutButton");
        Assert.Equal("About", Text("aboutPanelText"));
        Click("rateButton");
        // Rating opens exactly one market URL and saves rate as 1, the same pref that later keeps
        // the level screen's star still.
        Assert.StartsWith("market://", Assert.Single(UnityHost.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));
        Click("ExitGameButton");
        Assert.True(UnityHost.QuitRequested);

        // Start game is pressed last because it leaves the start scene. One frame is enough for
        // the scene change.
        Click("startGameButton");
        UnityHost.Frame();
        Assert.Equal("LoadLevelScreen", Scene);
    }

    [Fact]
    public void The_texts_load_per_language_and_a_first_launch_on_a_russian_device_shows_russian()
    {
        // The device language is set before the first load so that the first launch can read it.
        Application.systemLanguage = SystemLanguage.Russian;
        Load("startScene");

        // language holds one text table per language, indexed like the saved language pref: 0 is
        // English and 1 is Russian.
        Assert.Equal(new[] { "Start game", "Начать игру" }, LocalizationManager.instance.language.Select(l => l["startGameButton"]));
        Assert.Equal(1, PlayerPrefs.GetInt("language"));
        Assert.Equal(new[] { "Начать игру", "Магазин", "Бесплатные монеты", "Настройки", "Об игре", "Оценить", "Выход" }, Texts(menuLabels));
    }

    [Fact]
    public void The_device_language_is_read_only_on_the_first_launch()
    {
        // The first launch on the default language saves 0. After that, a Russian device language
        // no longer changes the saved pref or the menu texts.
        Load("startScene");
        Assert.Equal(0, PlayerPrefs.GetInt("language"));

        Application.systemLanguage = SystemLanguage.Russian;
        Relaunch();
        Assert.Equal(0, PlayerPrefs.GetInt("language"));
        Assert.Equal("Start game", Text("startGameButtonText"));
    }

    [Fact]
    public void Settings_relabel_the_open_screens_set_the_mixer_in_db_and_save_volumes_applied_at_the_next_launch()
    {
        // The about panel is opened first, so the language change has to relabel an open panel as
        // well as the menu.
        Load("startScene");
        Click("aboutButton");
        Click("settingsButton");
        var settings = Settings();
        // A frame lets the panel start before its controls change.
        UnityHost.Frame();

        settings.dropdown.value = 1;
        Assert.Equal(1, PlayerPrefs.GetInt("language"));
        Assert.Equal("Начать игру", Text("startGameButtonText"));
        Assert.Equal("Об игре", Text("aboutPanelText"));
        Assert.Equal(new[] { "Настройки", "Язык", "Музыка", "Звуковые эффекты" }, Texts("settingPanelText", "LanguageText", "MusikText", "SfxText"));

        // The mixer takes 20·log10 of the slider value. For example, 0.1 gives 20 × −1 = −20 dB,
        // and 0.5 gives 20 × −0.30103 ≈ −6.021 dB.
        settings.SfxSlider.value = 0.1f;
        settings.MusicSlider.value = 0.5f;
        Assert.Equal(-20, Db("sfxVolume"), 3);
        Assert.Equal(-6.021f, Db("musicVolume"), 3);
        settings.close_language_panel();
        UnityHost.Frame();
        Assert.False(GameObject.Find("settingsPanel(Clone)"));
        // Closing saves the slider values. Only sfx is read here; music is checked through the
        // mixer after the relaunch.
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("sfxVolume"));

        // Relaunch zeroed the mixer, so −20 and −6.021 can only come from the saved 0.1 and 0.5.
        Relaunch();
        Assert.Equal(-20, Db("sfxVolume"), 3);
        Assert.Equal(-6.021f, Db("musicVolume"), 3);
    }

    [Fact]
    public void Reopened_settings_show_the_saved_volumes_and_closing_them_untouched_keeps_them()
    {
        Load("startScene");
        Click("settingsButton");
        var settings = Settings();
        UnityHost.Frame();
        settings.SfxSlider.value = 0.1f;
        settings.close_language_panel();
        UnityHost.Frame();

        // The mixer is zeroed so that the −20 read below has to come from reopening the panel with
        // the saved value.
        mixer.SetFloat("sfxVolume", 0);
        Click("settingsButton");
        settings = Settings();
        UnityHost.Frame();
        Assert.Equal(0.1f, settings.SfxSlider.value);
        // Music was never moved, so 0.9 is what its untouched slider shows. Closing without
        // changes still saves both values.
        Assert.Equal(0.9f, settings.MusicSlider.value);
        Assert.Equal(-20, Db("sfxVolume"), 3);
        settings.close_language_panel();
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("sfxVolume"));
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("musicVolume"));
    }

    [Fact]
    public void The_about_panel_shows_name_version_and_text_its_link_opens_the_store_page_and_it_closes()
    {
        // Name and version are set before the load, because the about text begins with them.
        Application.productName = "Game";
        Application.version = "1.0.7";
        Load("startScene");
        Click("aboutButton");
        var about = Find<aboutpanel>("aboutPanel(Clone)");

        Assert.Equal("About", Text("aboutPanelText"));
        Assert.StartsWith("Game 1.0.7", Text("aboutMainText"));
        Assert.Contains("rate it in the store", Text("aboutMainText"));

        // A click at x 300 opens nothing; one at (50, 20) lands on the link and opens the store
        // page.
        Input.mousePosition = new Vector3(300, 0, 0);
        about.OnPointerClick(new PointerEventData());
        Assert.Empty(UnityHost.OpenedUrls);
        Input.mousePosition = new Vector3(50, 20, 0);
        about.OnPointerClick(new PointerEventData());
        Assert.StartsWith("market://", Assert.Single(UnityHost.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));

        about.closeAboutPanel();
        UnityHost.Frame();
        Assert.False(GameObject.Find("aboutPanel(Clone)"));
    }

    [Fact]
    public void Once_level_4_is_open_the_star_pulses_and_the_rate_prompt_rates_on_the_store_page()
    {
        // Level 4 saved as open with no rate pref is the case in which the star pulses.
        PlayerPrefs.SetInt("Level_4", 1);
        OpenLevelSelect();
        var star = Find<Animator>("rateStar");
        Assert.True(star.GetBool("Play"));

        // The click stops the pulse and opens the rate prompt. A frame lets the prompt set its
        // texts.
        Click("rateStar");
        UnityHost.Frame();
        Assert.False(star.GetBool("Play"));
        Assert.Equal(new[] { "Do you like the game? Please rate it!", "Later", "Rate now" }, Texts("MessageRateCanvasText", "LateRateText", "RateNowText"));
        // Rate opens the store page, saves rate as 1 and closes the prompt.
        Find<rateCanvas>("rateCanvas(Clone)").Rate();
        UnityHost.Frame();
        Assert.StartsWith("market://", Assert.Single(UnityHost.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));
        Assert.False(GameObject.Find("rateCanvas(Clone)"));
    }

    [Fact]
    public void The_star_stays_still_before_level_4_or_once_rated_and_later_closes_the_prompt_unrated()
    {
        // With no Level_4 pref the star stays still. Later then closes the prompt with no URL
        // opened and no rate pref saved.
        OpenLevelSelect();
        Assert.False(Find<Animator>("rateStar").GetBool("Play"));

        Click("rateStar");
        UnityHost.Frame();
        Find<rateCanvas>("rateCanvas(Clone)").closeRateMessage();
        UnityHost.Frame();
        Assert.False(GameObject.Find("rateCanvas(Clone)"));
        Assert.Empty(UnityHost.OpenedUrls);
        Assert.Equal(0, PlayerPrefs.GetInt("rate"));

        // Level 4 is open but the game is already rated, so the reloaded screen still shows a
        // still star.
        PlayerPrefs.SetInt("Level_4", 1);
        PlayerPrefs.SetInt("rate", 1);
        Load("LoadLevelScreen");
        UnityHost.Frame();
        Assert.False(Find<Animator>("rateStar").GetBool("Play"));
    }

    [Fact]
    public void An_unlocked_level_button_is_labelled_and_opens_its_level()
    {
        // Clicking the unlocked level sets the current level to 2 and loads the Level_2 scene,
        // where a player object exists.
        PlayerPrefs.SetInt("Level_2", 1);
        OpenLevelSelect();
        Assert.Equal("Level 2", Find<Text>("level2Text").text);

        Click("level2");
        UnityHost.Frame();
        Assert.Equal(2, MyPlayerSettings.instance.CurrentLevel);
        Assert.Equal("Level_2", Scene);
        Assert.True(GameObject.Find("player"));
    }

    [Fact]
    public void Level_1_is_always_open_and_a_later_level_only_once_saved_as_unlocked()
    {
        // Level_3 saved as 0 and Level_4 never saved both count as locked, while level 1 needs no
        // pref at all.
        PlayerPrefs.SetInt("Level_2", 1);
        PlayerPrefs.SetInt("Level_3", 0);
        OpenLevelSelect();
        Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(1, 4).Select(n => Find<Button>("level" + n).interactable));
    }
}
