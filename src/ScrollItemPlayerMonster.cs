/*
 * Slot in the defence page's monster list that shows a unit icon. SetBattleDisposition records the
 * slot's position on the page, re-sorts the list and marks the slot clicked. Marking it clicked
 * shows the unit in the page's left card and plays a grow animation. Clearing isClick resets the
 * scale to one.
 */
using CALMENO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemPlayerMonster : MonoBehaviour
{
    public Text txtMonName;
    public Text txtMonDesc;
    public Text txtRecoverCost;
    public Text txtBattleSet;
    public Image imgMonIcon;
    public Image imgChk;
    public Image imgFrame;
    public Button btnRecover;
    public Button btnSetBattle;

    public CALMENO.PlayerMonsterData data;
    public RectTransform rtTransform;
    public int pos;
    bool bClickFlag;
    Coroutine cr;

    /// <summary>
    /// Shows the slot as empty: the object is active but the icon and frame are hidden.
    /// </summary>
    public void ItemActive()
    {
        gameObject.SetActive(true);
        imgMonIcon.gameObject.SetActive(false);
        imgFrame.gameObject.SetActive(false);
    }

    public void InitItem(CALMENO.PlayerMonsterData _data, int _pos)
    {
        pos = _pos;
        data = _data;

        imgMonIcon.gameObject.SetActive(true);
        if (imgFrame != null)
        {
            imgFrame.gameObject.SetActive(true);
        }

        imgMonIcon.sprite = BData.GetUnit(data.sID).imgIcon;
        gameObject.SetActive(true);
    }

    public void SetBattleDisposition()
    {
        pageDefence.obj.nSelectBatchMonsterPos = pos;

        pageDefence.obj.RefreshBatchMonsterListSort(true);

        isClick = true;
    }

    public bool isClick
    {
        get
        {
            return bClickFlag;
        }
        set
        {
            bClickFlag = value;

            // Any running animation is stopped before the new state is applied, both when setting
            // and when clearing.
            if (cr != null)
            {
                StopCoroutine(cr);
            }

            if (bClickFlag)
            {
                pageDefence.obj.SettingLeftCard(CALMENO.ItemType.ePlayerMonster, data);
                // A coroutine cannot start on an inactive object, so in that case only the left
                // card is updated and the scale stays as it was.
                if (gameObject.activeInHierarchy)
                {
                    cr = StartCoroutine(ClickAni(value));
                }

            }
            else
            {
                rtTransform.localScale = Vector2.one;
            }

        }
    }

    IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0;
        float fSize = 0;
        float fPlus = 0.2f;

        while (true)
        {
            // Advances 10 per scaled second (about 0.1 s) and stalls when timeScale is 0.
            // Exponential easing makes the scale jump quickly toward 1.2.
            fTime = Mathf.Min(1, fTime + Time.deltaTime * 10);

            if (bClick)
            {
                fSize = 1 + Easing.Exponential.Out(fTime) * fPlus;
            }
            else
            {
                // The shrinking path runs from 1.2 back down to 1.
                fSize = 1 + fPlus - Easing.Exponential.Out(fTime) * fPlus;
            }
            rtTransform.localScale = Vector2.one * fSize;

            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        // Sets the exact end scale so the result does not depend on the last frame's easing value.
        if (bClick)
        {
            rtTransform.localScale = Vector2.one * (1 + fPlus);
        }
        else
        {
            rtTransform.localScale = Vector2.one;
        }
        yield break;
    }
}
