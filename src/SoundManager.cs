/*
 * Plays all game audio through one persistent singleton that needs at least three AudioSources on
 * its object. Index 0 plays one-shot effects, index 1 plays background music and index 2 plays one
 * looping effect. GetComponents returns them in the order they sit on the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager instance = null;

    public AudioClip BackgroundMusic;
    AudioSource[] audioSourse;

    void Awake()
    {
        audioSourse= GetComponents<AudioSource>();
        
        // The music source is set up before the singleton check. It loops the default clip at
        // volume 0.9.
        audioSourse[1].clip = BackgroundMusic;
        audioSourse[1].loop = true;
        audioSourse[1].volume = 0.9f;
        audioSourse[1].playOnAwake = true;

        if (instance == null)
        {
            instance = this;
        }

        else if (instance != this)
        {
            Destroy(gameObject);
        }


    }


    // Use this for initialization
    void Start () {
        

         

	}
	
    /// <summary>
    /// Swaps the music clip and restarts it at the given volume. Looping stays on from Awake.
    /// </summary>
    public void PlayBackgroundMusic(AudioClip sound,float volume)
    {
        audioSourse[1].clip = sound;
        audioSourse[1].volume= volume;
        audioSourse[1].Play();
       
    }

    public void PlayOneShot(AudioClip sound, float volume)
    {
      audioSourse[0].PlayOneShot(sound, volume);
           
    }
    public void PlayLoopShot(AudioClip sound, float volume)
    {

        // Only one looping effect plays at a time, because a new call replaces the clip on the
        // same source.
        audioSourse[2].clip = sound;
        audioSourse[2].volume = volume;
        audioSourse[2].Play();

    }

    public void StopLoopShot()
    {
        audioSourse[2].Stop();
    }



    public void fadeMusic()
    {
        StartCoroutine(fadeSound());
    }

    /// <summary>
    /// Lowers music volume by the seconds elapsed each frame, so from 0.9 it fades in about 0.9
    /// seconds. It stops at or below 0.01 and leaves the source playing.
    /// </summary>
    IEnumerator fadeSound()
    {
        while (audioSourse[1].volume > 0.01f)
        {
            audioSourse[1].volume -= Time.deltaTime / 1;
            yield return null;
        }
    }












}
