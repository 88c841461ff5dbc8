/*
 * In Awake, spawns each assigned manager prefab only while its static instance is still null, so
 * reloading a scene does not create duplicate managers.
 */
using UnityEngine;

public class playerSettingsLoader : MonoBehaviour {
    public GameObject playerSettings;
    public GameObject simplePool;
    public GameObject soundManager;

    void Awake()
    {
        if (playerSettings != null && MyPlayerSettings.instance == null)
            Instantiate(playerSettings);
        if(simplePool!=null && SimplePool.instance == null)
            Instantiate(simplePool);
        if (soundManager != null && SoundManager.instance == null)
            Instantiate(soundManager);
    }
}
