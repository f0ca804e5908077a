/*
 * Sizes one licence entry so its layout fits its text, once the title and body have been set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LicenseItem : MonoBehaviour
{
    [SerializeField] Text nameText;
    [SerializeField] Text bodyText;

    void Start()
    {
        // Each text gets its preferred height plus 4, and the entry height is their sum plus the
        // bottom padding; the entry is as wide as the wider text.
        float bottom_padding = gameObject.GetComponent<VerticalLayoutGroup>().padding.bottom;
        Vector2 size = new Vector2(nameText.rectTransform.sizeDelta.x, nameText.preferredHeight + 4);
        nameText.rectTransform.sizeDelta = size;
        Vector2 size2 = new Vector2(bodyText.rectTransform.sizeDelta.x, bodyText.preferredHeight + 4);
        bodyText.rectTransform.sizeDelta = size2;
        size = new Vector2(Mathf.Max(size.x, size2.x), size.y + size2.y);
        size.y += bottom_padding;
        gameObject.GetComponent<RectTransform>().sizeDelta = size;
    }

    void Update()
    {

    }

    public void SetTitle(string str)
    {
        nameText.text = str;
    }

    public void SetBody(string str)
    {
        bodyText.text = str;
    }
}
