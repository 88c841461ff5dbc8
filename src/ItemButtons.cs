using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop item button: the item's preview sprite and its short label ("FREE", a coin amount, or
/// empty).
/// </summary>
public class ItemButtons : MonoBehaviour {

    public Image previewImage;
    public Text previewText;

    public void setImage(Sprite sprite, string text)
    {
        previewImage.sprite = sprite;
        previewText.text = text;
    }
}
