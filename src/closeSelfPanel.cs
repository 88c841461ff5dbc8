/*
 * Panel actions on its own object: Resume unfreezes time and hides it; Restart hides it, deletes
 * player settings and reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class closeSelfPanel : MonoBehaviour {
    public void Resume()
    {
        Time.timeScale = 1;

        gameObject.SetActive(false);

    }

    public void Restart()
    {
        gameObject.SetActive(false);
        MyPlayerSettings.instance.deletePlayerSettingsPrefab();

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }
}
