/*
 * Shows a popup listing the conditions set for the next battle and starts a new game once they are
 * confirmed. Awake hides every pooled row. Each Init call then fills one more row, reusing a
 * hidden row or cloning the first one. StartGame passes control to the title page, which has to
 * exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

public class PopupBattleConfirm : UIPage
{
    public Text        textMsg;

    public List<ScrollItemBattlePreviewConfirm> listInfo;


    /// <summary>
    /// Returns the first hidden row, or clones listInfo[0] under the same parent at its local
    /// position. The clone is added to the pool, so listInfo must hold at least one row from the
    /// inspector.
    /// </summary>
    private ScrollItemBattlePreviewConfirm nextInfo
    {
        get
        {
            for (int i = 0; i < listInfo.Count; ++i)
                if (!listInfo[i].gameObject.activeSelf)
                    return listInfo[i];


            GameObject cloneImage = Instantiate(listInfo[0].gameObject) as GameObject;

            RectTransform cloneRT = cloneImage.transform as RectTransform;
            cloneRT.SetParent(listInfo[0].transform.parent, false);
            cloneRT.localScale = Vector2.one;
            cloneRT.localPosition = listInfo[0].transform.localPosition;

            ScrollItemBattlePreviewConfirm nextOne = cloneImage.GetComponent<ScrollItemBattlePreviewConfirm>();
            listInfo.Add(nextOne);

            return nextOne;
        }
    }


    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < listInfo.Count; ++i)
            listInfo[i].gameObject.SetActive(false);

        textMsg.text = BData.GetStrings("UI0327");
    }

    protected override void Start()
    {
        base.Start();
    }

    public void Init(string strCmd, int nStanCnt, int nNowCnt)
    {
        nextInfo.Init(strCmd, nStanCnt, nNowCnt);
    }

    /// <summary>
    /// The popup is closed before OnNewGame runs. If there is no title page, nothing happens.
    /// </summary>
    public void StartGame()
    {
        if (pageTitle.obj != null)
        {
            Close();
            pageTitle.obj.OnNewGame();
        }
    }

    public void Close()
    {
        UIMgr.RemoveTop();
    }

}
