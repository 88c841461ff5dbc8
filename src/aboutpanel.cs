/*
 * About dialog: Awake makes sure a localization manager exists, finds two text objects by name and
 * fills them. While the dialog is enabled, it refreshes them whenever changeLanguage.OnClicked
 * fires. Clicks on the dialog are tested against TextMeshPro links in the main text, and the link
 * "id_01" opens the rating page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class aboutpanel : MonoBehaviour, IPointerClickHandler
{
    private TextMeshProUGUI aboutPanelText;
    private TextMeshProUGUI aboutMainText;
    public Camera _camera;
    public GameObject localizationManager;

    void Awake()
    {
        // A manager is spawned only when none exists, since setTranslate reads from it right away.
        if (LocalizationManager.instance == null)
        {
            Instantiate(localizationManager);
        }

        aboutPanelText = GameObject.Find("aboutPanelText").GetComponent<TextMeshProUGUI>();
        aboutMainText = GameObject.Find("aboutMainText").GetComponent<TextMeshProUGUI>();

        setTranslate();

    }

    void OnEnable()
    {
        changeLanguage.OnClicked += setTranslate;
    }
    void OnDisable()
    {
        changeLanguage.OnClicked -= setTranslate;
    }

    public void setTranslate()
    {
        aboutPanelText.text = LocalizationManager.instance.aboutButtonText;
        // Product name, a space and the version come first, with the localized text appended
        // directly after the version and no separator.
        aboutMainText.text = Application.productName+" "+ Application.version + LocalizationManager.instance.aboutMainText;
    }

    public void closeAboutPanel()
    {
        Destroy(gameObject);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Tests the current mouse position rather than eventData's position; _camera must be the
        // canvas camera, or null for an overlay canvas.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(aboutMainText, Input.mousePosition, _camera);
        if (linkIndex != -1)
        { // was a link clicked?
            TMP_LinkInfo linkInfo = aboutMainText.textInfo.linkInfo[linkIndex];

            // Only the link ID "id_01" has an action; clicks on any other link are ignored.
            switch (linkInfo.GetLinkID())
            {
                case ("id_01"):
                    MyPlayerSettings.instance.RateUrl();
                    break;
            }
        }

    }
}
