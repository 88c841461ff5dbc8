/*
 * Rating prompt: Start finds three labels by name and fills them with localized text. Rate opens
 * the rating page and then destroys the canvas, the same as closing it. The labels are not
 * subscribed to language changes, so they keep the language they had at Start.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class rateCanvas : MonoBehaviour
{
    private TextMeshProUGUI MessageText;
    private TextMeshProUGUI LateRateText;
    private TextMeshProUGUI RateNowText;
    public void Start()
    {
        MessageText = GameObject.Find("MessageRateCanvasText").GetComponent<TextMeshProUGUI>();
        LateRateText = GameObject.Find("LateRateText").GetComponent<TextMeshProUGUI>();
        RateNowText = GameObject.Find("RateNowText").GetComponent<TextMeshProUGUI>();

        setTranslate();
    }
    public void closeRateMessage()
    {
        Destroy(gameObject);
    }

    public void setTranslate()
    {
        MessageText.text = LocalizationManager.instance.MessageRateCanvasText;
        LateRateText.text = LocalizationManager.instance.LateRateText;
        RateNowText.text = LocalizationManager.instance.RateNowText;
    }

    public  void Rate()
    {
        MyPlayerSettings.instance.RateUrl();
        closeRateMessage();

    }
}
