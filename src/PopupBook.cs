/*
 * Book popup: lists the player's readable books, opens a detail panel for one of them, and plays a
 * reading animation on its progress bar. Start registers the static instance that rows use to call
 * OpenDetail, refreshes book descriptions and builds the list. OpenDetail records the counts and
 * the per-read step that OnRead and ReadAni later compare against. While bReadAction is set,
 * Escape and the detail close button are ignored. After the animation, the player either gets a
 * book-clear message or the defence page moves to the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CALMENO;

public class PopupBook : UIPage
{
    public static PopupBook single;

    public RectTransform    rtTitle;
    public Text             textTitle;
    public List<ScrollItemBook> listBook;

    /// <summary>
    /// Pool accessor: returns a hidden row, or clones listBook[0] under the same parent. The clone
    /// stays hidden until ScrollItemBook.Init activates it.
    /// </summary>
    public ScrollItemBook nextBookItem
    {
        get
        {
            for (int i = 0; i < listBook.Count; ++i)
                if (!listBook[i].gameObject.activeSelf)
                    return listBook[i];

            
            GameObject cloneImage = Instantiate(listBook[0].gameObject) as GameObject;

            RectTransform cloneRT = cloneImage.transform as RectTransform;
            cloneImage.transform.SetParent(listBook[0].transform.parent, false);
            cloneImage.transform.localScale = new Vector2(1f,1f);
            cloneImage.transform.localPosition = listBook[0].transform.localPosition;

            ScrollItemBook nextOne = cloneImage.GetComponent<ScrollItemBook>();

            listBook.Add(nextOne);
            return nextOne;
        }
    }

    //Detail Infomation
    [Header("Detail")]
    public GameObject   goDetail;
    public Text         textDetailName;
    public Text         textDetailDesc;
    public Image        imgDetailFill;
    public Text         textDetailPer;
    public Button       btnRead;
    public Text         textRead;


    BookKey eDetailKey;
    public GameObject goDetailClose;
    float fPlusPer;
    int nDefReadCnt, nDefTotalReadCnt;
    bool bReadAction;

    protected override void Start()
    {
        base.Start();

        // Set here in Start, so a row's OnClick works only after this popup has started.
        single = this;

        textTitle.text = BData.GetStrings("UI0370");
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth);
        rtTitle.anchoredPosition = new Vector2(textTitle.rectTransform.sizeDelta.x * 0.4f * -1f, rtTitle.anchoredPosition.y);
        textRead.text = BData.GetStrings("UI0371");

        // Book descriptions are refreshed before Refresh, because the rows read them through
        // GC.GetBookDesc.
        GC.RefreshBookDesc();
        Refresh();
    }

    public void Refresh()
    {
        for (int i = 0; i < listBook.Count; ++i)
            listBook[i].gameObject.SetActive(false);

        List<BookKey> listKey = new List<BookKey>();
        listKey.AddRange(GC.current.dictBook.Keys);
        // Keys are ordered by their enum names as strings, not by numeric value.
        listKey.Sort((x, y) => x.ToString().CompareTo(y.ToString()));

        for (int i = 0; i < listKey.Count; ++i)
        {
            BookData bData = BData.GetBook(listKey[i]);
            // Books whose nMaxRead is 0 get no row.
            if (bData.nMaxRead == 0)
                continue;

            nextBookItem.Init(bData.eKey);
        }

        goDetail.SetActive(false);
        eDetailKey = BookKey.eNone;
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) == true && UIMgr.focused == this)
        {
            if (bReadAction == true)
                return;
            
            if (goDetail.activeInHierarchy == true)
            {
                goDetail.SetActive(false);
            }
            else
            {
                OnClose();
            }
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    public void OpenDetail(BookKey eKey)
    {
        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
        goDetail.SetActive(true);
        btnRead.gameObject.SetActive(true);
        eDetailKey = eKey;
        PlayerBookData pData = GC.GetPlayerBook(eKey);
        BookData bData = BData.GetBook(eKey);

        textDetailName.text = GC.GetBookName(eKey, true);
        textDetailDesc.text = GC.GetBookDesc(eKey);

        nDefReadCnt = pData.nReadClearCnt;
        nDefTotalReadCnt = pData.nTotalReadCnt;
        // Each read adds 1/(nClear + nClearInc × nReadClearCnt) of progress. For example, nClear
        // 5, nClearInc 2 and one earlier clear give a step of 1/7, so nReadCnt 3 shows 43%. The
        // integer sum is divided into 1f, so the step is a float.
        fPlusPer = 1f / (bData.nClear + (bData.nClearInc * pData.nReadClearCnt));
        float fPer = pData.isAllRead == true ? 1f : ((float)pData.nReadCnt  * fPlusPer);
        textDetailPer.text = fPer.ToString("P0");
        imgDetailFill.fillAmount = fPer;
        // Reading is disabled once the bar is full.
        btnRead.interactable = fPer < 1f;
    }

    public void OnDetailClose()
    {
        if (bReadAction == true)
            return;

        eDetailKey = BookKey.eNone;
        goDetail.SetActive(false);
    }

    public void OnRead()
    {
        if (eDetailKey == BookKey.eNone)
            return;

        if (bReadAction == true)
            return;

        btnRead.gameObject.SetActive(false);
        GC.ReadBook(eDetailKey);
        // The animation length comes from how much nTotalReadCnt grew after GC.ReadBook, measured
        // against the value saved in OpenDetail.
        StartCoroutine(ReadAni(GC.GetPlayerBook(eDetailKey).nTotalReadCnt - nDefTotalReadCnt));
    }

    IEnumerator ReadAni(int nDifCnt)
    {
        goDetailClose.SetActive(false);
        bReadAction = true;
        float fTime = 0f;
        float fDefPer = imgDetailFill.fillAmount;
        // The bar grows from its current fill by one step per new read, over one second of
        // unscaled time; for example, 3/7 goes to 4/7. Unscaled time keeps the animation running
        // even when the time scale is 0.
        float fIncPer = fPlusPer * nDifCnt;

        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);
            imgDetailFill.fillAmount = fDefPer + fIncPer * fTime;
            textDetailPer.text = imgDetailFill.fillAmount.ToString("P0");
            if (fTime >= 1f)
                break;
            yield return null;
        }

        UIMgr.PlaySoundOneShot("se_110_lvup");

        yield return new WaitForSecondsRealtime(0.7f);

        // If the read-clear count passed the value saved in OpenDetail, the clear message naming
        // the book is shown, and the coroutine ends without closing the popup.
        if (GC.GetBookReadCount(eDetailKey) - nDefReadCnt > 0)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0373").Replace("[V1]", BData.GetBook(eDetailKey).strName), true, false, "BookClear");
            yield break;
        }

        pageDefence.obj.NextScene(true);
        UIMgr.RemoveTop();
    }
}
