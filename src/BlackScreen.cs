/*
 * Shows a black overlay when the scene starts and fades it from opaque to clear over about one
 * second. Start clones the canvas prefab and runs a coroutine that lowers the image alpha once per
 * frame, then destroys the clone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


using UnityEngine;
using UnityEngine.UI;

public class BlackScreen : MonoBehaviour {

    public GameObject BlackScreenCanvas;

    Image BlackImage;
    
    



	// Use this for initialization
	void Start () {
        // The field now points at the clone, so the Destroy at the end removes the scene copy and
        // not the prefab.
        BlackScreenCanvas=Instantiate(BlackScreenCanvas);
        BlackImage = BlackScreenCanvas.GetComponentInChildren<Image>();

        StartCoroutine(OpenScreen());



    }


    IEnumerator OpenScreen()
    {
        BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, 1);

        while (BlackImage.color.a > 0f)
        {


            // Alpha drops by the seconds elapsed, so at 60 fps each step is about 0.017 and the
            // fade lasts about one second at any frame rate.
            BlackImage.color = new Color(BlackImage.color.r, BlackImage.color.g, BlackImage.color.b, BlackImage.color.a - (Time.deltaTime / 1f));
            yield return null;
        }

        Destroy(BlackScreenCanvas);



    }





}
