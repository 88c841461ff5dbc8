/*
 * Checks that loading a level with saved prefs brings up the kept singletons, a health panel of
 * three full pips, only the saved gun's button, the pistol in the right hand, a damage of 1, music
 * playing on the sound manager's second audio source, and a black fade that is gone after 1.2
 * simulated seconds.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void A_level_starts_with_the_saved_player_the_hud_the_gun_in_hand_a_fade_in_and_music()
    {
        // The prefs are saved before Load, so the level reads them when it starts.
        PlayerPrefs.SetInt("playerHealfPoints", 3);
        PlayerPrefs.SetInt("11", 5);
        PlayerPrefs.SetInt("2", 1);
        Load("Level_1");
        UnityHost.Frame();

        Assert.True(MyPlayerSettings.instance && SimplePool.instance && SoundManager.instance && LocalizationManager.instance);
        var pips = GameObject.Find("HealthPanel").GetComponentsInChildren<Image>();
        Assert.Equal(new[] { full, full, full }, pips.Select(p => p.sprite));
        Assert.Equal("+2", GameObject.Find("HealthPanel").GetComponentInChildren<Text>().text);
        Assert.False(GameObject.Find("gunButton1") || GameObject.Find("gunButton3"));
        Assert.True(GameObject.Find("gunButton2"));
        Assert.Equal("On", Find<TextMeshProUGUI>("lampButtonText").text);
        Assert.Equal("pistol(Clone)", GameObject.Find("RightHandGunTransform").transform.GetChild(0).name);
        Assert.Equal(1, MyPlayerSettings.instance.currentGunDamage);
        var music = SoundManager.instance.GetComponents<AudioSource>()[1];
        Assert.True(music.clip == clip && music.isPlaying);

        // The fade begins fully opaque, with alpha 1. After the run both its image and the black
        // screen canvas clone are expected to be gone.
        var fade = Find<Image>("BlackImage");
        Assert.Equal(1, fade.color.a);
        UnityHost.Run(1.2f);
        Assert.False(fade.enabled);
        Assert.False(GameObject.Find("BlackScreenCanvas(Clone)"));
    }
}
