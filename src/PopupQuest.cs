/*
 * Shows the quest list and the player's Maseog balance. On Start it registers the static single
 * instance and sizes the title. It then completes every unfinished quest whose progress check
 * reaches 1.0 before building the list. RefreshQuestList hides all pooled rows and splits quests
 * into those with steps left and those past their last step. Each group is sorted by difficulty,
 * with unfinished quests placed first, and the rows are filled through the nextQuestItem pool.
 * Escape closes the popup only while it is the focused page.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class PopupQuest : UIPage
{
    public static PopupQuest single;

    public RectTransform rtTitle;
    public Text textMaseog;
    public Text textTitle;

    public List<ScrollItemQuest> listQuest;

    /// <summary>
    /// Returns the first hidden row, or clones listQuest[0] under the same parent when all rows are
    /// in use. The list must therefore start with one row.
    /// </summary>
    public ScrollItemQuest nextQuestItem
    {
        get
        {
            for (int t = 0; t < listQuest.Count; t++)
            {
                if (!listQuest[t].gameObject.activeSelf)
                    return listQuest[t];
            }

            GameObject goNew = Instantiate(listQuest[0].gameObject);
            RectTransform rtNew = goNew.transform as RectTransform;
            goNew.transform.SetParent(listQuest[0].transform.parent, false);
            

            goNew.transform.localScale = new Vector2(1, 1);
            goNew.transform.localPosition = listQuest[0].transform.localPosition;


            ScrollItemQuest item = goNew.GetComponent<ScrollItemQuest>();
            listQuest.Add(item);
            return item;
        }
    }

    protected override void Start()
    {
        base.Start();
        single = this;

        textTitle.text = BData.GetStrings("UI0047");
        
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth);
        rtTitle.anchoredPosition = new Vector2((textTitle.rectTransform.sizeDelta.x * 0.4f) * -1, rtTitle.anchoredPosition.y);

        List<QuestData> list = new List<QuestData>(BData.dictQuest.Values);
        for (int t = 0; t < list.Count; t++)
        {
            int step = GC.GetPlayerQuestCompleteStep(list[t].eType);

            // A quest whose completed step count has reached the number of entries in listMax has
            // no steps left, so it is skipped.
            if (step >= list[t].listMax.Count)
                continue;

            // Passing -1 to CheckQuest gives a progress value. At 1.0 or more the quest is
            // completed here, before the list is drawn.
            if (GC.CheckQuest(list[t], -1) >= 1.0f)
                GC.CompleteQuest(list[t]);
        }
        RefreshQuestList();
    }

    public void RefreshQuestList()
    {
        // The N0 format adds group separators and no decimals, so 12345 shows as 12,345 under a
        // culture that uses commas.
        textMaseog.text = GC.uMaseog.ToString("N0");
        for (int t = 0; t < listQuest.Count; t++ )
        {
            listQuest[t].gameObject.SetActive(false);
        }

        List<QuestData> list = new List<QuestData>(BData.dictQuest.Values);
        List<QuestData> listComplete = new List<QuestData>();
        List<QuestData> listDone = new List<QuestData>();
        for (int t = 0; t < list.Count; t++)
        {
            // listComplete gets quests whose step is at or past listMax.Count. For example, step 3
            // with a listMax.Count of 3 counts as finished, and step 2 goes to listDone.
            if(list[t].listMax.Count <= GC.GetPlayerQuestCompleteStep(list[t].eType))
            {
                listComplete.Add(list[t]);
            }
            else
            {
                listDone.Add(list[t]);
            }
        }

        // Both groups sort by nDifficult in ascending order. List.Sort is not stable, so quests
        // with equal difficulty have no fixed order.
        listDone.Sort(
            delegate(CALMENO.QuestData x , CALMENO.QuestData y)
            {
                if (x.nDifficult > y.nDifficult)
                    return 1;
                else if (x.nDifficult < y.nDifficult)
                    return -1;
                return 0;
            }
            );

        listComplete.Sort(
                delegate (CALMENO.QuestData x, CALMENO.QuestData y)
                {
                    if (x.nDifficult > y.nDifficult)
                        return 1;
                    else if (x.nDifficult < y.nDifficult)
                        return -1;
                    return 0;
                }
                );

        List<QuestData> listCombine = new List<QuestData>();
        // Quests with steps remaining come before finished quests in the displayed list.
        listCombine.AddRange(listDone);
        listCombine.AddRange(listComplete);

        for (int t =0; t< listCombine.Count; t++)
        {
            nextQuestItem.InitItem(listCombine[t]);
        }

    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
