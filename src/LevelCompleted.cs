/*
 * Ends a level. On the first player entry it checks whether any enemy is still visible, and Update
 * checks again every 2 seconds while one is. Once none is visible, it sends an analytics event
 * outside the editor, clears the revive and lift data, and unlocks the next level in PlayerPrefs.
 * It then runs Corutines, which fades the music and the screen, resets the free-gun state and
 * loads the scene after 1.2 s. Onfade reverses the black overlay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class LevelCompleted : MonoBehaviour
{
    public GameObject LevelCompletedCanvas;
    public GameObject BlackScreen;
    private Image BlackImage;
    private GameObject[] enemies;

    bool endGame;
    bool corutineStarted;
    private bool findEnemy;
    private float timeToNewEnemySearch;
   

    // Use this for initialization
    void Awake() {
        // The prefab reference is replaced by its scene instance, so both fades change this copy's
        // image.
        BlackScreen = Instantiate(BlackScreen);
        BlackImage = BlackScreen.GetComponentInChildren<Image>();
        // The overlay starts out not blocking clicks; fadeScreen turns blocking on for the fade to
        // black.
        BlackImage.raycastTarget = false;
    
    }

    public void OnTriggerEnter(Collider other)
    {
        // endGame makes only the first player entry count.
        if (other.tag.Equals("Player")&&!endGame)
        {
                FindEnemys();
                endGame = true;
        }
    }
    /// <summary>
    /// ищет объекты монстров на уровне
    /// </summary>
    private void FindEnemys() {
        // Every object tagged "enemy" must carry a MobBehaviour. With no such objects, findEnemy
        // stays false and the level ends on the next Update.
        enemies = GameObject.FindGameObjectsWithTag("enemy");
        findEnemy = false;
        foreach (GameObject enemy in enemies) {
            if (enemy.GetComponent<MobBehaviour>().isMobVisible)
            {
                findEnemy = true;
                // The first visible enemy stops the scan and schedules the next one; for example,
                // found at 10.0 s, Update scans again after 12.0 s.
                timeToNewEnemySearch = Time.time + 2;
                break;

            }
            else {
                findEnemy = false;
            }
        }
    }

    public void Corutines(string level) {

        SoundManager.instance.fadeMusic();
        StartCoroutine(fadeScreen());
        StartCoroutine(Loading(level));
        // Free and trial guns are dropped, and the pistol, id 1, becomes the current gun before
        // the next scene loads.
        MyPlayerSettings.instance.haveFreeGuns = false;
        MyPlayerSettings.instance.tryFreeItems.Clear();
        MyPlayerSettings.instance.updateUnlockedGunList();
        MyPlayerSettings.instance.currentGunId = 1;//назначаем пистолет деволтным
    }

    private void Update()
    {
        if (endGame)
        {
            //если враги все убиты-переходим на следующий уровень
            if (!findEnemy)
            {
                // Without corutineStarted, Update would repeat the unlock and the scene load on
                // every frame after the enemies are gone.
                if (!corutineStarted)
                {
                    if (!Application.isEditor)
                    {
                        var parameters = new Dictionary<string, object>();
                        parameters.Add("level_index", MyPlayerSettings.instance.CurrentLevel);
                        Analytics.CustomEvent("level_complete", parameters);
                    }
               
                    MyPlayerSettings.instance.SetRivive = false;
                    MyPlayerSettings.instance.liftsPositions.Clear();
                    int NextLevel = MyPlayerSettings.instance.CurrentLevel + 1;
                    // For example, finishing level 3 saves "Level_4" = 1, which LevelButton reads
                    // to make the level 4 button interactable.
                    PlayerPrefs.SetInt("Level_" + NextLevel, 1);
                    PlayerPrefs.Save();
                    corutineStarted = true;
                    Corutines("LoadLevelScreen");
                }
            }else if (timeToNewEnemySearch < Time.time) {
                FindEnemys();
            }
        }
    }

    /// <summary>
    /// Затемнение экрана обратное
    /// </summary>
    public void Onfade()
    {
        StartCoroutine(OnfadeScreen());
    }
    IEnumerator OnfadeScreen()
    {
        BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, 1);
        BlackImage.raycastTarget = false;
        yield return new WaitForSeconds(0.6f);
        // Alpha falls by 2 per second, so after the 0.6 s wait it goes from 1 to under 0.01 in
        // about half a second. It is then set to exactly 0 and the image is disabled.
        while (BlackImage.color.a > 0.01f)
        {
            BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, BlackImage.color.a - 2 * Time.deltaTime);

            yield return null;
        }
      
        BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, 0 );
        BlackImage.enabled = false;
    }
    IEnumerator fadeScreen()
    {
        BlackImage.enabled = true;
        BlackImage.raycastTarget = true;
        BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, 0);

        // Alpha rises by 0.9 per second after a 1 s wait, so it reaches 0.99 about 2.1 s after the
        // fade starts.
        yield return new WaitForSeconds(1);
        while (BlackImage.color.a < 0.99f)
        {
            BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, BlackImage.color.a + 0.9f * Time.deltaTime);

            yield return null;
        }

    }

    IEnumerator Loading(string level)
    {
 
        yield return new WaitForSeconds(1.2f);

        SceneManager.LoadSceneAsync(level);
    }

}
