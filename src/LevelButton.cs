using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour {

    public Text LevelText;
    public int Unlocked;

    // Use this for initialization
    void Start () {
		
	}

}
