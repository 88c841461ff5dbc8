/*
 * Each Update shows 1 / Time.deltaTime truncated, for example 0.016 s gives "FPS: 62".
 */
using UnityEngine;
using UnityEngine.UI;

public class fps : MonoBehaviour {

    private Text fpsText;
    private float Fps;

    void Awake()
    {
        
    }

    void Start()
    {
        fpsText = GetComponent<Text>();
    }

    void Update()
    {
        Fps = (int)(1f / Time.deltaTime);
        fpsText.text = "FPS: " + Fps;
    }
}
