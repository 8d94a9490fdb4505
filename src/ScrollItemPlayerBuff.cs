/*
 * One buff entry in a list, showing the icon, the count and a pick marker; the entry hides itself
 * whenever the count is zero or less.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemPlayerBuff : MonoBehaviour
{
    public Image imgBuffIcon;
    public Text textBuffCnt;
    public Image imgPick;
    public CALMENO.BuffKey eKey;

    public void InitItem(CALMENO.BuffKey eKey, long nCnt)
    {
        this.eKey = eKey;
        Refresh(eKey, nCnt, false);
    }

    public void Refresh(CALMENO.BuffKey eKey, long nCnt, bool bPick = false)
    {
        // The icon is assigned even when the entry is about to hide.
        imgBuffIcon.sprite = BData.GetBuff(eKey).icon;

        if (nCnt <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        textBuffCnt.text = nCnt.ToString("N0");
        imgPick.gameObject.SetActive(bPick);
    }
}
