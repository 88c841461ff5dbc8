/*
 * When the level starts, plays this level's music clip at the chosen volume through the
 * SoundManager singleton.
 */
using UnityEngine;

public class LevelMusic : MonoBehaviour {

    public AudioClip BackgroundMusic;
    public float MusicVolume;

    private void Start()
    {
        SoundManager.instance.PlayBackgroundMusic(BackgroundMusic, MusicVolume);
    }
}
