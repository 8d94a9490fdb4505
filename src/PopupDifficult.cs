/*
 * Popup describing one difficulty level: its title, displayed number, icon, experience bonus, and
 * a list of effect lines for levels of the same difficulty type. Lines for levels up to the chosen
 * one are white, and higher ones are dark red. Init fills everything from BData. Escape while the
 * popup is focused, or OnClick, closes it through UIMgr.RemoveTop, and the hero-upgrade button
 * opens another page on top.
 */
using CALMENO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupDifficult : UIPage
{
    public Text textDiffTitle;
    public Text textDiffNum;
    public Text textDiffBonus;
    public Image imgDiffBat;
    public Text[] textDiffDescRight;
    public Text[] textDiffDescLeft;

    public GameObject goHeroUpgrade;
    public GameObject goHeroCard;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();

        // Only reacts when this popup is the focused page, so Escape does not close some other
        // page beneath it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIMgr.focused == this)
            {
                UIMgr.RemoveTop();
            }
        }
    }

    public void Init(int nDiff, bool bHeroUpg)
    {
        goHeroUpgrade.SetActive(bHeroUpg);

        DifficultData data = BData.GetDifficultData(nDiff);

        // The list follows the dictionary's enumeration order; the loops below treat list
        // positions as ordered levels.
        List<DifficultData> listDiffData = new List<DifficultData>(BData.dictDifficult.Values);

        // Clears as many rows as the left array has, so the right array must be at least as long.
        for (int i = 0; i < textDiffDescLeft.Length; i++)
        {
            textDiffDescRight[i].text = string.Empty;
            textDiffDescLeft[i].text = string.Empty;
        }

        int j = 0;

        // Index 0 is skipped. Every other entry of the same type fills one row, and j counts the
        // rows, so both arrays need one row per such entry.
        for (int i = 0; i < listDiffData.Count; i++)
        {
            if (i == 0)
            {
                continue;
            }

            if (listDiffData[i].eType != data.eType)
            {
                continue;
            }

            // For example, if the chosen level is 3, same-type levels 1 to 3 are white and level 4
            // and above are dark red.
            if (listDiffData[i].nLevel <= data.nLevel)
            {
                textDiffDescRight[j].text = "<color='white'>";
                textDiffDescLeft[j].text = "<color='white'>";
            }
            else
            {
                textDiffDescRight[j].text = "<color='#7A0000'>";
                textDiffDescLeft[j].text = "<color='#7A0000'>";
            }

            textDiffDescRight[j].text += listDiffData[i].strDesc + "</color>\n";
            // The branch is picked from the entry at list index data.nLevel rather than from data
            // itself, which relies on list index matching level. Normal and hard show the level
            // unchanged; ordeal shows the level minus 10, so level 12 appears as 2.
            if (listDiffData[data.nLevel].eType == DifficultType.eNormal)
            {
                textDiffDescLeft[j].text += listDiffData[i].nLevel.ToString("N0") + ".</color>\n";
            }
            else if (listDiffData[data.nLevel].eType == DifficultType.eHard)
            {
                textDiffDescLeft[j].text += listDiffData[i].nLevel.ToString("N0") + ".</color>\n";
            }
            else if (listDiffData[data.nLevel].eType == DifficultType.eOrdeal)
            {
                textDiffDescLeft[j].text += (listDiffData[i].nLevel - 10).ToString("N0") + ".</color>\n";
            }

            j++;
        }

        if (data.eType == DifficultType.eNormal)
        {
            textDiffTitle.text = BData.GetStrings("UI0191");
        }
        else if (data.eType == DifficultType.eHard)
        {
            textDiffTitle.text = BData.GetStrings("UI0192");
        }
        else if (data.eType == DifficultType.eOrdeal)
        {
            textDiffTitle.text = BData.GetStrings("UI0305");
        }

        if (data.eType == DifficultType.eNormal)
        {
            textDiffNum.text = data.nLevel.ToString("N0");
        }
        else if (data.eType == DifficultType.eHard)
        {
            textDiffNum.text = data.nLevel.ToString("N0");
        }
        else if (data.eType == DifficultType.eOrdeal)
        {
            // The header number uses the same ordeal offset; level 13 is shown as 3.
            textDiffNum.text = (data.nLevel - 10).ToString("N0");
        }

        if (data.eType == DifficultType.eNormal)
        {
            imgDiffBat.sprite = ResourceMgr.GetEtcSprite("level_0");
        }
        else if (data.eType == DifficultType.eHard)
        {
            imgDiffBat.sprite = ResourceMgr.GetEtcSprite("level_1");
        }
        else if (data.eType == DifficultType.eOrdeal)
        {
            imgDiffBat.sprite = ResourceMgr.GetEtcSprite("level_2");
        }

        // fExp is formatted with "P0" as a whole percentage, so 0.25 appears as 25% (the exact
        // spacing depends on culture).
        textDiffBonus.text = "(" + BData.GetStrings("UI0019") + " " + BData.GetStrings("UI0059") + " " + data.fExp.ToString("P0") + ")";
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Adds the hero upgrade page on top without removing this popup.
    /// </summary>
    public void OnClickHeroUpgrade()
    {
        UIMgr.AddPage("PopupHeroUpgrade");
    }

    public void OnClick()
    {
        UIMgr.RemoveTop();
    }
}
