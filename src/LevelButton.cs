using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour {

    public Text LevelText;
    public int Unlocked;

    // Use this for initialization
    void Start () {
        LevelText.text = LocalizationManager.instance.levelText + " " + Unlocked;
        // Level 1 is always open; any other once LevelCompleted has saved "Level_N" as 1.
        GetComponent<Button>().interactable = Unlocked == 1 || PlayerPrefs.GetInt("Level_" + Unlocked) == 1;
	}

    public void openLevel()
    {
        MyPlayerSettings.instance.CurrentLevel = Unlocked;
        SceneManager.LoadScene("Level_" + Unlocked);
    }

}
