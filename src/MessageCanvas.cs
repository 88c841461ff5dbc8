/*
 * A popup that shows the localized "no coins" text once setTranslate is called, and removes itself
 * when closed.
 */
using UnityEngine;
using TMPro;

public class MessageCanvas : MonoBehaviour {

    public TextMeshProUGUI MessageText;


    public void closeMessageCanvas()
    {
        Destroy(gameObject);
    }

    public void setTranslate()
    {

        MessageText.text = LocalizationManager.instance.noCoins;
    }

}
