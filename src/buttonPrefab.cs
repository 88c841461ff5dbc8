using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Puts the configured label and sprite on the button once, at Start.
/// </summary>
public class buttonPrefab : MonoBehaviour
{
    public string Text;
    public Text ButtonText;

    public Sprite ButtonImage;




	// Use this for initialization
	void Start ()
    {
        ButtonText.GetComponent<Text>().text = Text;
        GetComponent<UnityEngine.UI.Image>().sprite = ButtonImage;

    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
