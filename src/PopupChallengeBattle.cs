/*
 * Shows one challenge battle and lets the player choose, or only view, its Easy, Normal or Hard
 * difficulty, then hands the choice to the title page. Both public entry points run Init first,
 * which stores the challenge key and difficulty, fills the name, thumbnail and difficulty text,
 * and locks Normal or Hard until the difficulty below has been cleared. InitSelectChallenge then
 * enables all three buttons, while InitViewChallenge disables them and hides the two not chosen.
 * The Select methods share nSelectDiff and eChallengeKey, recolor the three panels and refresh
 * both description texts, and SelectChallenge reads nSelectDiff when the player confirms.
 */
using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class PopupChallengeBattle : UIPage
{
    /// <summary>
    /// Chosen difficulty as a ChallengeDifficultType value cast to int; -1 means nothing is chosen,
    /// and SelectChallenge then does nothing.
    /// </summary>
    int nSelectDiff = -1;

    private ChallengeBattleKey eChallengeKey;

    public Text textChallengeName;

    public Image imgChallengeThumb;

    public Text textSelect;
    public GameObject goSelect;

    #region Easy
    [Header("Easy")]
    public Button btnEasy;

    public Image imgEasyFrame;
    public Image imgEasyBg;

    public RectTransform rtEasy;

    public GameObject goEasyInner;
    public GameObject goEasyChk;

    public Text textEasyTitle;
    public RectTransform rtEasyTitle;
    #endregion

    #region Normal
    [Header("Normal")]
    public Button btnNormal;

    public Image imgNormalFrame;
    public Image imgNormalBg;

    public RectTransform rtNormal;

    public GameObject goNormalInner;
    public GameObject goNormalChk;

    public Text textNormalTitle;
    public RectTransform rtNormalTitle;

    public Image imgNormalCheckBox;

    public GameObject goNormalLock;
    #endregion

    #region Hard
    [Header("Hard")]
    public Button btnHard;

    public Image imgHardFrame;
    public Image imgHardBg;

    public RectTransform rtHard;

    public GameObject goHardInner;
    public GameObject goHardChk;

    public Text textHardTitle;
    public RectTransform rtHardTitle;

    public Image imgHardCheckBox;

    public GameObject goHardLock;
    #endregion

    [Header("Hero Upgrade Card")]
    public GameObject goHeroUpgrade;

    #region Desc
    [Header("Desc")]
    public Text textChallengeStatDiff;
    public Text textChallengeStatDesc;
    #endregion

    /// <summary>
    /// Fills the fixed labels from the string table once, so they stay the same whichever challenge
    /// is shown later.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        textSelect.text = BData.GetStrings("UI0101");
        textEasyTitle.text = BData.GetStrings("UI0348");
        textNormalTitle.text = BData.GetStrings("UI0349");
        textHardTitle.text = BData.GetStrings("UI0192");
    }

    protected override void Update()
    {
        base.Update();

        // Escape closes the popup only while it is the focused page, so pressing Escape while
        // another page has focus leaves this one open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIMgr.focused == this)
                OnClose();
        }
    }

    /// <summary>
    /// Shared setup for both entry points; it must run before any Select method, since those read
    /// the eChallengeKey stored here.
    /// </summary>
    void Init(ChallengeBattleKey eKey, int nSelectDiff)
    {
        eChallengeKey = eKey;

        this.nSelectDiff = nSelectDiff;

        ChallengeBattleData cData = BData.GetChallengeBattle(eKey);
        PlayerChallengeBattle pData = GC.GetPlayerChallengeBattle(eKey);

        textChallengeName.text = cData.strName;
        imgChallengeThumb.sprite = cData.thumb;

        textChallengeStatDiff.text = GC.GetChallengeBattleDiffiDesc(cData.eKey, nSelectDiff);
        // Refits the text box width to the new text's preferred width, so the box follows the text
        // length.
        textChallengeStatDiff.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textChallengeStatDiff.preferredWidth);

        #region CheckBox
        // Clear flags for difficulties 0, 1 and 2, read from the player's record for this
        // challenge.
        bool bEasyClear = GC.CheckChallengeBattleClear(pData, 0);
        bool bNormalClear = GC.CheckChallengeBattleClear(pData, 1);
        bool bHardClear = GC.CheckChallengeBattleClear(pData, 2);

        // Each difficulty is gated by the one below: Normal shows its lock and hides its check box
        // until Easy is cleared, and Hard likewise waits on Normal. Easy is never locked here.
        if (!bEasyClear)
        {
            goNormalLock.SetActive(true);
            imgNormalCheckBox.enabled = false;
        }
        else
        {
            goNormalLock.SetActive(false);
            imgNormalCheckBox.enabled = true;
        }

        if (!bNormalClear)
        {
            goHardLock.SetActive(true);
            imgHardCheckBox.enabled = false;
        }
        else
        {
            goHardLock.SetActive(false);
            imgHardCheckBox.enabled = true;
        }

        // The check mark and inner highlight of each difficulty show only once that difficulty
        // itself has been cleared.
        goEasyChk.SetActive(bEasyClear);
        goEasyInner.SetActive(bEasyClear);

        goNormalChk.SetActive(bNormalClear);
        goNormalInner.SetActive(bNormalClear);

        goHardChk.SetActive(bHardClear);
        goHardInner.SetActive(bHardClear);
        #endregion
    }

    public void InitSelectChallenge(ChallengeBattleKey eKey, int nSelectDiff = -1)
    {
        Init(eKey, nSelectDiff);

        // Select mode: all three difficulty buttons are clickable and their panels visible.
        btnEasy.enabled = true;
        btnNormal.enabled = true;
        btnHard.enabled = true;

        rtEasy.gameObject.SetActive(true);
        rtNormal.gameObject.SetActive(true);
        rtHard.gameObject.SetActive(true);

        goHeroUpgrade.gameObject.SetActive(false);

        goSelect.SetActive(true);

        this.nSelectDiff = -1;

        // Preselects the passed difficulty; with the default -1 none of these branches runs. A
        // Normal or Hard preselection is refused with a message if the difficulty below is not
        // cleared.
        if (nSelectDiff == (int)ChallengeDifficultType.Easy)
            SelectEasy();
        else if (nSelectDiff == (int)ChallengeDifficultType.Normal)
            SelectNormal();
        else if (nSelectDiff == (int)ChallengeDifficultType.Hard)
            SelectHard();

        // Sets the description even when no Select method ran, as with -1, so the text always
        // matches the passed difficulty.
        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eKey, nSelectDiff, true, true, true);
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    /// <summary>
    /// Read-only view: buttons are disabled so the difficulty cannot change, and only the chosen
    /// difficulty's button stays visible. The hero upgrade card appears only when the current run
    /// has at least one entry in dictHeroUpgrade.
    /// </summary>
    public void InitViewChallenge(ChallengeBattleKey eKey, int nSelectDiff)
    {
        Init(eKey, nSelectDiff);

        btnEasy.enabled = false;
        btnNormal.enabled = false;
        btnHard.enabled = false;

        goHeroUpgrade.gameObject.SetActive(GC.current.dictHeroUpgrade.Count > 0);

        goSelect.SetActive(false);

        if (nSelectDiff == (int)ChallengeDifficultType.Easy)
        {
            SelectEasy();

            btnHard.gameObject.SetActive(false);
            btnNormal.gameObject.SetActive(false);
        }
        else if (nSelectDiff == (int)ChallengeDifficultType.Normal)
        {
            SelectNormal();

            btnHard.gameObject.SetActive(false);
            btnEasy.gameObject.SetActive(false);
        }
        else if (nSelectDiff == (int)ChallengeDifficultType.Hard)
        {
            SelectHard();

            btnNormal.gameObject.SetActive(false);
            btnEasy.gameObject.SetActive(false);
        }        

        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eKey, nSelectDiff, true, true, true);

        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    /// <summary>
    /// Marks Easy as chosen: its background gets a colored tint at alpha 0.7 and a black frame,
    /// while the other two get a dark background at alpha 0.5 and a grey frame. Easy has no clear
    /// requirement, so this never refuses.
    /// </summary>
    public void SelectEasy()
    {
        imgEasyBg.color = new Color(1f / 255f, 153f / 255f, 70f / 255f, 0.7f);
        imgNormalBg.color = new Color(0f, 0f, 0f, 0.5f);
        imgHardBg.color = new Color(0f, 0f, 0f, 0.5f);

        imgEasyFrame.color = new Color(0f, 0f, 0f, 1f);
        imgNormalFrame.color = new Color(97f / 255f, 97f / 255f, 97f / 255f, 1f);
        imgHardFrame.color = new Color(97f / 255f, 97f / 255f, 97f / 255f, 1f);

        nSelectDiff = (int)ChallengeDifficultType.Easy;

        RefreshDiffDesc();

        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eChallengeKey, nSelectDiff, true, true, true);
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    public void SelectNormal()
    {
        // Normal can be chosen only after Easy is cleared; otherwise a message is shown and the
        // colors and nSelectDiff stay as they were.
        if (!GC.CheckChallengeBattleClear(eChallengeKey, (int)ChallengeDifficultType.Easy))
        {
            UIMgr.SetMsg(BData.GetStrings("UI0364"));
            return;
        }
        imgEasyBg.color = new Color(0f, 0f, 0f, 0.5f);
        imgNormalBg.color = new Color(255f / 255f, 174f / 255f, 0f, 0.7f);
        imgHardBg.color = new Color(0f, 0f, 0f, 0.5f);

        imgEasyFrame.color = new Color(97f / 255f, 97f / 255f, 97f / 255f, 1f);
        imgNormalFrame.color = new Color(0f, 0f, 0f, 1f);
        imgHardFrame.color = new Color(97f / 255f, 97f / 255f, 97f / 255f, 1f);

        nSelectDiff = (int)ChallengeDifficultType.Normal;

        RefreshDiffDesc();

        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eChallengeKey, nSelectDiff, true, true, true);
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    public void SelectHard()
    {
        // Same rule one level up: Hard needs Normal cleared, and a refusal leaves the current
        // choice untouched.
        if (!GC.CheckChallengeBattleClear(eChallengeKey, (int)ChallengeDifficultType.Normal))
        {
            UIMgr.SetMsg(BData.GetStrings("UI0364"));
            return;
        }
        imgEasyBg.color = new Color(0f, 0f, 0f, 0.5f);
        imgNormalBg.color = new Color(0f, 0f, 0f, 0.5f); ;
        imgHardBg.color = new Color(255f / 255f, 0f, 36f / 255f, 0.7f);

        imgEasyFrame.color = new Color(97f / 255f, 97f / 255f, 97f / 255f, 1f);
        imgNormalFrame.color = new Color(97f / 255f, 97f / 255f, 97f / 255f, 1f);
        imgHardFrame.color = new Color(0f, 0f, 0f, 1f);

        nSelectDiff = (int)ChallengeDifficultType.Hard;

        RefreshDiffDesc();

        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eChallengeKey, nSelectDiff, true, true, true);
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    /// <summary>
    /// Rewrites the difficulty text for the current eChallengeKey and nSelectDiff and refits its
    /// width; the Select methods call it after changing nSelectDiff.
    /// </summary>
    public void RefreshDiffDesc()
    {
        textChallengeStatDiff.text = GC.GetChallengeBattleDiffiDesc(eChallengeKey, nSelectDiff);
        textChallengeStatDiff.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textChallengeStatDiff.preferredWidth);
    }

    /// <summary>
    /// Confirms the choice. This popup is removed before the title page is told, and if no title
    /// page exists the popup stays open.
    /// </summary>
    public void SelectChallenge()
    {
        if (nSelectDiff < 0)
        {
            return;
        }

        if (null != pageTitle.obj)
        {
            UIMgr.RemoveTop();
            pageTitle.obj.SelectChallenge(eChallengeKey, nSelectDiff);
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    #region button
    /// <summary>
    /// Opens the details for the chosen entry of listDifficult; nSelectDiff is used as the index,
    /// so a difficulty must be chosen first.
    /// </summary>
    public void ViewDifficult()
    {
        if (nSelectDiff < 0)
        {
            return;
        }

        PopupDifficult pDiffcult = UIMgr.AddPage("PopupDifficult") as PopupDifficult;
        pDiffcult.Init(BData.GetChallengeBattle(eChallengeKey).listDifficult[nSelectDiff], false);
    }

    public void OnClickHeroUpgrade()
    {
        UIMgr.AddPage("PopupHeroUpgrade");

    }
    #endregion
}
