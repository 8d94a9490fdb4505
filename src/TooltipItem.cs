/*
 * Tooltip entry with a name and a description. Awake applies the global font and scales the
 * prefab's font sizes, and InitTooltipItem fills in the text and sizes the height to fit.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipItem : MonoBehaviour
{
    public Text txtName;
    public Text txtDesc;

    int nNameFontSize;
    int nDescFontSize;

    public void Awake()
    {
        // Base sizes are read once from the prefab and scaled by GC.fFontSize; for example, 20
        // times 1.25 gives 25.
        nNameFontSize = txtName.fontSize;
        nDescFontSize = txtDesc.fontSize;

        txtName.font = GC.fontText;
        txtName.fontSize = Mathf.RoundToInt(nNameFontSize * GC.fFontSize);

        txtDesc.font = GC.fontText;
        txtDesc.fontSize = Mathf.RoundToInt(nDescFontSize * GC.fFontSize);
    }

    public void InitTooltipItem(string strName, string strDesc)
    {
        txtName.text = "<color='orange'>" + strName + "</color>";
        txtDesc.text = strDesc;

        RectTransform rt = transform as RectTransform;
        // The height is both texts' preferred heights plus 18 of padding.
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, txtName.preferredHeight + txtDesc.preferredHeight + 18);

        gameObject.SetActive(true);
    }
}
