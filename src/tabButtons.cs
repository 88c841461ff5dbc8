using UnityEngine;
using CnControls;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Colours a shop tab's label with ShopManager's red while pressed and its blue on release.
/// </summary>
public class tabButtons : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{  

    public TextMeshProUGUI tabButtonText;


    public void OnPointerDown(PointerEventData data)
    {
        tabButtonText.color = ShopManager.redColor;
    }

    public void OnPointerUp(PointerEventData data)
    {

        tabButtonText.color = ShopManager.blueColor;
    }



}
