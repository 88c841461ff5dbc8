/*
 * Plays a star animation on the rate button when Level_4 is recorded as 1 and no rating is
 * recorded. Clicking opens a copy of the rate canvas and stops the star.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateButton : MonoBehaviour {

    public GameObject RateCanvas;
    GameObject thisRateCanvas;

    public Animator Star;

	// Use this for initialization
	void Start () {

        // GetInt returns 0 for a missing key, so the star plays only when Level_4 has been stored
        // as 1.
        if(PlayerPrefs.GetInt("Level_4")==1&& PlayerPrefs.GetInt("rate")==0)
        {
            Star.SetBool("Play",true);

        }

        

	}
	

	

	public void openRateMessage()
    {

        thisRateCanvas = Instantiate(RateCanvas);
        thisRateCanvas.SetActive(true);
        Star.SetBool("Play", false);
    }


}
