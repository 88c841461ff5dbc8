/*
 * Lets the player drag the shop content sideways. On press it records how far the pointer is from
 * the content's x position. Each drag event then places the content so that gap stays the same,
 * and the content follows the finger without jumping.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopScrollContent : MonoBehaviour, IDragHandler, IPointerDownHandler
{

    Transform thisTransform;


    float offset;
    float startPosition;
    public Transform ContentEndPosition;
    public Transform MaskEndPosition;
    float cameraWidth;
    float endPosition;
    float newPositionWithOffset;
    Camera cam;


    // Use this for initialization
    void Start()
    {

        thisTransform = transform;

        startPosition = thisTransform.position.x;
    }

    // Update is called once per frame
    void Update()
    {



    }

    public void OnPointerDown(PointerEventData eventData)
    {

        // Example: a pointer at x 300 with content at x 250 gives an offset of 50.
        offset = (eventData.position.x - (thisTransform.position.x));
    }



    public void OnDrag(PointerEventData eventData)
    {
        print("eventData=" + eventData);
        // Continuing the example, dragging to x 400 moves the content to 350.
        newPositionWithOffset = eventData.position.x - offset;
        moveContentPanel();



    }



    void moveContentPanel()
    {

        thisTransform.position = new Vector3(newPositionWithOffset, thisTransform.position.y, transform.position.z);

    }












}
