/*
 * Icon for one relic in a relic bar. Repeatable relics show their owned count, and the icon turns
 * gray at zero. Clicking while the main relic popup is focused shows a tooltip, resets that
 * popup's list and marks the icon clicked. Setting isClick animates the icon's scale up, or back
 * down when cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopRelicElt : MonoBehaviour
{
    public Image imgRelic;
    public Image imgHighlight;
    public Text textCount;
    public GameObject goCount;
    CALMENO.RelicKey eID;
    public popupRelicInven popupMain;
    bool bClickFlag;
    Coroutine cr;
    Vector3 vDefSize;
    RectTransform rt;
    float fTimeClickAni = 10;

    public bool isClick
    {
        get
        {
            return bClickFlag;
        }
        set
        {
            // Only a real change of state starts a new animation; setting the same value again
            // leaves any running animation untouched.
            if (cr != null && value != bClickFlag)
            {
                StopCoroutine(cr);
            }
            if (value != bClickFlag)
            {
                cr = StartCoroutine(ClickAni(value));
            }
            bClickFlag = value;
        }
    }

    public void SetRelic(CALMENO.RelicKey _eID, int nCount = 0, bool bHighlight = false)
    {
        eID = _eID;
        // The highlight image uses the same sprite as the icon.
        imgHighlight.sprite = imgRelic.sprite = BData.GetRelic(eID).sprite;

        if (BData.GetRelic(eID).bRepaet)
        {
            goCount.SetActive(true);
            textCount.text = GC.GetRelicCount(eID).ToString();
            imgRelic.color = Color.white;

            if (GC.GetRelicCount(eID) == 0)
            {
                imgRelic.color = Color.gray;
            }
        }
        else
        {
            goCount.SetActive(false);
            imgRelic.color = Color.white;
        }

        // rt and vDefSize are set here, and OnClick and ClickAni use them, so SetRelic must run
        // first.
        rt = GetComponent<RectTransform>();
        vDefSize = rt.localScale;
    }

    System.Collections.IEnumerator ShowHighlight()
    {
        imgHighlight.gameObject.SetActive(false);

        yield break;
    }

    public void OnClick()
    {
        if(popupRelicInven.single.isFocusedMain == true)
        {
            // The tooltip key wraps the relic's enum name, as in "[TopBarRelic" + name + "]".
            GC.SetTooltip("[TopBarRelic" + eID + "]", rt, popupRelicInven.single.rt, false, popupRelicInven.single.rt);

            if (popupMain != null)
            {
                popupMain.resetRelicList();
            }
            isClick = true;
        }
    }

    public System.Collections.IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0;
        float fSize = 0;
        float fPlus = 0.1f;

        while (true)
        {
            // Linear, advancing 10 per unscaled second (about 0.1 s): the scale goes from 1 to 1.1
            // times vDefSize, or back again.
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime * fTimeClickAni);

            if (bClick)
            {
                fSize = 1 + fTime * fPlus;
            }
            else
            {
                fSize = 1 + fPlus - fTime * fPlus;
            }
            rt.localScale = vDefSize * fSize;

            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        if (bClick)
        {
            rt.localScale = vDefSize * (1 + fPlus);
        }
        else
        {
            rt.localScale = vDefSize;
        }
        yield break;
    }
}
