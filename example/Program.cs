// The host's part for the start scene, as Unity plays it on a phone: it makes the prefabs the scene
// refers to (blank placeholders for art and sound), builds "startScene" when it loads, runs about a
// second of frames, then prints the menu's labels and the language the game chose.
using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

string[] labels = { "startGameButtonText", "shopButtonText", "freeCoinsButtonText", "settingsButtonText",
    "aboutButtonText", "rateButtonText", "ExitGameButtonText" };

// The phone hands its language to the game.
Application.systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

var localizationManager = UnityHost.Prefab("LocalizationManager");
localizationManager.AddComponent<LocalizationManager>().dictionary =
    new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dictionary.xml")));
var playerSettings = UnityHost.Prefab("MyPlayerSettings");
playerSettings.AddComponent<MyPlayerSettings>().audioMixer = new AudioMixer();
var simplePool = UnityHost.Prefab("SimplePool");
simplePool.AddComponent<SimplePool>();
var soundManager = UnityHost.Prefab("SoundManager");
soundManager.AddComponent<SoundManager>();
for (int i = 0; i < 3; i++) soundManager.AddComponent<AudioSource>();

SceneManager.sceneLoaded += (scene, mode) =>
{
    foreach (var label in labels) new GameObject(label).AddComponent<TextMeshProUGUI>();
    new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

    // Built inactive, so that Awake sees the fields set here, as a loaded scene's objects do.
    var menu = new GameObject("startScene");
    menu.SetActive(false);
    var loader = menu.AddComponent<playerSettingsLoader>();
    loader.playerSettings = playerSettings;
    loader.simplePool = simplePool;
    loader.soundManager = soundManager;
    menu.AddComponent<translateStartScene>().localizationManager = localizationManager;
    menu.AddComponent<UIButtons>();
    menu.SetActive(true);
    new GameObject("ads").AddComponent<ads>();
};
SceneManager.LoadScene("startScene");
UnityHost.Run(1f);

foreach (var label in labels)
    Console.WriteLine(label + ": " + GameObject.Find(label).GetComponent<TextMeshProUGUI>().text);
Console.WriteLine("language: " + (PlayerPrefs.GetInt("language") == 1 ? "Russian" : "English"));
