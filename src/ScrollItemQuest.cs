/*
 * Renders one quest row. InitItem reads the player's completed step for the quest type and picks
 * the target and reward for that step, or for the last step once all are done. It then fills the
 * label, icon, progress bar, counter, reward button and status mark. CompleteQuest claims the
 * reward only when progress is full, hides the row and asks PopupQuest to rebuild its list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollItemQuest : MonoBehaviour
{
    public Text             txtName;
    public Text             txtQuestVal, txtQuestReward;
    public Image            imgQuestRate;
    public Button           btnQuestReward;
    public Image            imgQuestIcon, imgMaseog;
    public RectTransform    rtGageMask;
    public CanvasGroup      cg;
    public Image            imgCompleteChk;

    public CALMENO.QuestData         data;
    private int                 nPlayerStep;

    /// <summary>
    /// Complete once the step index reaches the number of targets; with 3 targets, step 3 counts as
    /// complete.
    /// </summary>
    private bool bPlayerComplete
    {
        get
        {
            return data.listMax.Count <= nPlayerStep;
        }
    }

    private bool bQuestFail
    {
        get
        {
            return GC.CheckQuestFail(data.eType);
        }
    }

    public void InitItem(CALMENO.QuestData data)
    {
        this.data       = data;
        nPlayerStep     = GC.GetPlayerQuestCompleteStep(data.eType);
        // With listMax {10, 20, 50}, step 1 gives 20, and step 3 (complete) falls back to the last
        // entry, 50; the reward is picked the same way.
        int nMax        = bPlayerComplete ? data.listMax[data.listMax.Count - 1] : data.listMax[nPlayerStep];
        int nReward     = bPlayerComplete ? data.listReward[data.listMax.Count - 1] : data.listReward[nPlayerStep];

        string strDif   = string.Empty;
        // Difficulty 0 uses UI0191, 1-10 uses UI0192 plus the number, and 11-20 uses UI0305 with
        // 10 subtracted (13 shows 3); any other value leaves the label empty, giving "[] ".
        if (data.nDifficult == 0)
        {
            strDif = BData.GetStrings("UI0191");
        }
        else if( 1 <= data.nDifficult && data.nDifficult <=10)
        {
            strDif = BData.GetStrings("UI0192") + " " + data.nDifficult.ToString("N0");
        }
        else if (11 <= data.nDifficult && data.nDifficult <= 20)
        {
            strDif = BData.GetStrings("UI0305") + " " + (data.nDifficult - 10).ToString("N0");
        }
        txtName.text        = "[" + strDif + "] " + data.strDesc.Replace("[V1]", nMax.ToString());
        txtQuestReward.text = nReward.ToString();
        // The icon key is the quest type plus the target, e.g. "<type>_20" for a target of 20.
        imgQuestIcon.sprite = ResourceMgr.GetQuestIcon(data.eType + "_" + nMax);

        // Used as a 0-1 fill fraction: it sets the bar's right anchor, and 1 or more enables the
        // reward button and the bright icon.
        float fQuestVal     = bPlayerComplete ? 1.0f : GC.CheckQuest(this.data, nPlayerStep);

        rtGageMask.anchorMax            = new Vector2(fQuestVal, rtGageMask.anchorMax.y);
        txtQuestVal.text                = "(" + (bPlayerComplete ? nMax.ToString("N0") : GC.GetQuestStatus(data).ToString("N0")) + "/" + nMax.ToString("N0") + ")";
        btnQuestReward.interactable     = fQuestVal >= 1.0f;
        imgMaseog.sprite                = (fQuestVal >= 1.0f) ? ResourceMgr.GetEtcSprite("maseog") : ResourceMgr.GetEtcSprite("maseog_b");
        // Fully completed quests are faded to 30% opacity.
        cg.alpha                        = bPlayerComplete ? 0.3f : 1f;

    
        // A check mark shows when the quest is finished and a cross when GC.CheckQuestFail reports
        // failure; finished takes priority, and otherwise the mark is hidden.
        if (fQuestVal >= 1f && bPlayerComplete)
        {
            imgCompleteChk.gameObject.SetActive(true);
            imgCompleteChk.sprite = ResourceMgr.GetEtcSprite("blushv");
        }
        else if (bQuestFail)
        {
            imgCompleteChk.gameObject.SetActive(true);
            imgCompleteChk.sprite = ResourceMgr.GetEtcSprite("blushx");
        }
        else
        {
            imgCompleteChk.gameObject.SetActive(false);
        }
       

        gameObject.SetActive(true);
    }

    public void CompleteQuest()
    {
        // Progress is checked again with GC.CheckQuest(data) before claiming, so a press does
        // nothing unless that check returns 1 or more.
        if (GC.CheckQuest(data) >= 1.0f)
        {
            GC.CompleteQuest(data);
            gameObject.SetActive(false);

            PopupQuest.single.RefreshQuestList();
        }
    }


}
