/*
 * Builds the tree of action cards that lets the player pick the next task, reading the current
 * position and the task grid from GC.current. InitActionTree hides and resets every pooled card
 * and restacks the row canvases. It then fills up to four rows through SetRandomAction and
 * GetActionItem, and runs the challenge-mode checks. While no card is chosen, Update pulses the
 * nearest row. A click goes through moveCards and ClickAni, which shift the tree toward the chosen
 * card and then pass the task to pageDefence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

using CALMENO;

public class ActionTreeCanvas : MonoBehaviour
{
    [HideInInspector] public Canvas canvas;
    public RectTransform rtActionTree;

    public List<ActionCard> listActionCardD1 = new List<ActionCard>();
    public List<ActionCard> listActionCardD2 = new List<ActionCard>();
    public List<ActionCard> listActionCardD3 = new List<ActionCard>();
    public List<ActionCard> listActionCardD4 = new List<ActionCard>();

    public Canvas cvTree1;
    public CanvasGroup cgTree1;
    public Canvas cvTree2;
    public Canvas cvTree3;
    public Canvas cvTree4;

    /// <summary>
    /// Pulse amplitude for the row-one cards: the scale swings from 1 up to about 1.017, because
    /// the phase only reaches sin(1) ≈ 0.84.
    /// </summary>
    Vector2 vActionCardMotionAni = new Vector2(0.02f, 0.02f);
    bool bActionReset = false;

    public RectTransform actionTreertTransform;

    float fActionCardMotionTime = 0.0f;

    void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    public void Update()
    {
        // The pulse stops once SelectActionCard sets isMove. The phase climbs at 2 per second and
        // is clamped to exactly 1.0, so the equality test below can reset it; this gives one swell
        // every 0.5 seconds.
        if (isMove == false)
        {
            fActionCardMotionTime = Mathf.Min(fActionCardMotionTime + Time.deltaTime * 2, 1.0f);
            for (int i = 0; i < listActionCardD1.Count; i++)
            {
                listActionCardD1[i].rtTransform.localScale = Vector2.one + vActionCardMotionAni * Mathf.Sin(fActionCardMotionTime);
            }
            if (fActionCardMotionTime == 1.0f)
            {
                fActionCardMotionTime = 0;
            }
        }
    }

    public void InitActionTree(bool bChkChallenge = true)
    {
        // Every pooled card is hidden and set back to unit scale first, so GetActionItem can hand
        // it out again and no pulse scale carries over.
        for (int i = 0; i < listActionCardD1.Count; i++)
        {
            listActionCardD1[i].transform.localScale = new Vector2(1, 1);
            listActionCardD1[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listActionCardD2.Count; i++)
        {
            listActionCardD2[i].transform.localScale = new Vector2(1, 1);
            listActionCardD2[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listActionCardD3.Count; i++)
        {
            listActionCardD3[i].transform.localScale = new Vector2(1, 1);
            listActionCardD3[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listActionCardD4.Count; i++)
        {
            listActionCardD4[i].transform.localScale = new Vector2(1, 1);
            listActionCardD4[i].gameObject.SetActive(false);
        }

        // Nearer rows get higher sorting orders, so row one draws above row two, and so on down to
        // row four at the base canvas order.
        cvTree1.sortingOrder = canvas.sortingOrder + 3;
        cvTree2.sortingOrder = canvas.sortingOrder + 2;
        cvTree3.sortingOrder = canvas.sortingOrder + 1;
        cvTree4.sortingOrder = canvas.sortingOrder;

        cgTree1.blocksRaycasts = true;
        isMove = false;

        SetRandomAction();

        if (bChkChallenge == true && GC.current.eBattleMode == BattleMode.eChallenge)
        {
            // The clear popup opens once the current day reaches the day count returned for the
            // chosen difficulty.
            if (GC.GetChallengeBattleClear(GC.current.nChallengeBattleDiff) <= (int)GC.current.nDay)
            {
                GC.ChallengeBattleClear();

                var page = UIMgr.AddPage("PopupChallengeClear") as PopupChallengeClear;
                page.Init(GC.current.eChallengeBatteKey, GC.current.nChallengeBattleDiff);
            }

            // 이벤트 - 대지진
            if (GC.current.eChallengeBatteKey == ChallengeBattleKey.eEarthquake)
            {
                Debug.Log(GC.GetLog(LogKey.eChallengeEarthquakeRemoveRoom));
                // A room is removed only while the boss-battle count is ahead of the logged number
                // of removals. The log rises by one per removal, so one boss count never removes a
                // second room.
                if (GC.nBossBattle > GC.GetLog(LogKey.eChallengeEarthquakeRemoveRoom))
                {
                    List<PlayerAreaData> listData = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                    List<PlayerAreaData> listakData = new List<PlayerAreaData>();
                    // Only built rooms are candidates; eNone and shrine rooms are never
                    // picked.
                    for (int i = 0; i < listData.Count; i++)
                    {
                        if (listData[i].eRoomID == RoomKey.eNone)
                            continue;
                        if (listData[i].eRoomID == RoomKey.eNone)
                            continue;
                        if (BData.GetRoom(listData[i].eRoomID).eRoomType == RoomType.eShrine)
                            continue;
                        listakData.Add(listData[i]);
                    }
                    if (listakData.Count > 0)
                    {
                        PlayerAreaData data = listakData[GC.GetRandom(0, listakData.Count)];
                        string strName = BData.GetRoom(data.eRoomID).strName;
                        GC.RemovePlayerArea(data.uID, true);
                        GC.AddLog(LogKey.eChallengeEarthquakeRemoveRoom, 1);
                        UIMgr.SetMsg(BData.GetStrings("UI0355").Replace("[V1]", strName), true);
                        if (pageDefence.obj != null)
                        {
                            pageDefence.obj.RefreshDungeon();
                        }
                    }
                    else
                    {
                        // With no room left to remove, the run ends, and the return skips anything
                        // after this point.
                        if (pageDefence.obj != null)
                        {
                            pageDefence.obj.GameOver();
                        }
                        return;
                    }
                }
            }
        }
    }

    void SetRandomAction()
    {
        // The grid is indexed [column, row]: nMax is the column count, nDepth the row count, and
        // the player stands at (nPosX, nPosY). Nothing is shown once the player is past the last
        // row.
        int nMax = GC.current.eTaskTree.GetLength(0);
        int nDepth = GC.current.eTaskTree.GetLength(1);
        int nPosX = GC.nNowTaskTreeX; int nPosY = GC.nNowTaskTreeY;

        if (nDepth <= nPosY) return;

        List<int> listRow = new List<int>();

        if (nDepth > nPosY + 1)
        {
            // When the slot straight below is undeployed, the anchor column moves right if the
            // left side is off the grid or undeployed, otherwise left. Example: at column 0 with
            // (0, y+1) undeployed, the anchor becomes column 1.
            if (GC.current.eTaskTree[nPosX, nPosY + 1].Equals(TaskKey.eUnDeploy))
            {
                if (nPosX - 1 < 0 || GC.current.eTaskTree[nPosX - 1, nPosY + 1].Equals(TaskKey.eUnDeploy)) { nPosX += 1; }
                else if (nPosX + 1 >= nMax || GC.current.eTaskTree[nPosX + 1, nPosY + 1].Equals(TaskKey.eUnDeploy)) { nPosX -= 1; }
            }
            listRow.Add(nPosX);
            // Neighbours are offered only when the next row is not the final one, so stepping into
            // the last row always leaves a single choice. Example: three columns, anchor 1, next
            // row [A, B, undeployed] gives listRow 1 and 0.
            if (nPosY + 1 < nDepth - 1)
            {
                if (nPosX > 0 && !GC.current.eTaskTree[nPosX - 1, nPosY + 1].Equals(TaskKey.eUnDeploy)) { listRow.Add(nPosX - 1); }
                if (nPosX + 1 < nMax && !GC.current.eTaskTree[nPosX + 1, nPosY + 1].Equals(TaskKey.eUnDeploy)) { listRow.Add(nPosX + 1); }
            }

            // cnt numbers the offered cards left to right by column, not in listRow order, so in
            // the example column 0 gets 0 and column 1 gets 1.
            int cnt = 0;
            for (int i = 0; i < nMax; i++)
            {
                if (GC.current.eTaskTree[i, nPosY + 1].Equals(TaskKey.eUnDeploy))
                    continue;
                if (listRow.Contains(i))
                {
                    GetActionItem(1).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nPosY + 1]), nPosX, i, nPosY + 1, cnt, false);
                    cnt++;
                }
            }
        }
        // Rows two to four show every deployed column as a preview, all with index 1. The last
        // argument is true only in the eUnknownFate challenge.
        if (nDepth > nPosY + 2)
        {
            for (int i = 0; i < nMax; i++)
            {
                if (GC.current.eTaskTree[i, nPosY + 2].Equals(TaskKey.eUnDeploy))
                    continue;
                GetActionItem(2).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nPosY + 2]), nPosX, i, nPosY + 2, 1, GC.current.eChallengeBatteKey == ChallengeBattleKey.eUnknownFate);
            }
        }
        if (nDepth > nPosY + 3)
        {
            for (int i = 0; i < nMax; i++)
            {
                if (GC.current.eTaskTree[i, nPosY + 3].Equals(TaskKey.eUnDeploy))
                    continue;
                GetActionItem(3).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nPosY + 3]), nPosX, i, nPosY + 3, 1, GC.current.eChallengeBatteKey == ChallengeBattleKey.eUnknownFate);
            }
        }
        if (nDepth > nPosY + 4)
        {
            for (int i = 0; i < nMax; i++)
            {
                if (GC.current.eTaskTree[i, nPosY + 4].Equals(TaskKey.eUnDeploy))
                    continue;
                GetActionItem(4).InitActionCard(CardCmd.eAction, BData.GetAction(GC.current.eTaskTree[i, nPosY + 4]), nPosX, i, nPosY + 4, 1, GC.current.eChallengeBatteKey == ChallengeBattleKey.eUnknownFate);
            }
        }
    }

    // 비활성화된 액션카드 아이템 리턴 (없으면 생성해서 추가)
    ActionCard GetActionItem(int nDepth)
    {
        ActionCard itemAction = null;

        List<ActionCard> listObj;
        if (nDepth == 1)
        {
            listObj = listActionCardD1;
        }
        else if (nDepth == 2)
        {
            listObj = listActionCardD2;
        }
        else if (nDepth == 3)
        {
            listObj = listActionCardD3;
        }
        else
        {
            listObj = listActionCardD4;
        }

        for (int i = 0; i < listObj.Count; i++)
        {
            if (listObj[i].gameObject.activeSelf == false)
            {
                return (listObj[i]);
            }
        }

        // When no hidden card is left, the row's first card is cloned under the same parent and
        // position and added to the pool, so each list must hold at least one card.
        GameObject objAction = (GameObject)Instantiate(listObj[0].gameObject);
        objAction.transform.SetParent(listObj[0].transform.parent);
        objAction.transform.localScale = new Vector2(1, 1);
        objAction.transform.localRotation = Quaternion.Euler(Vector2.zero);
        objAction.transform.localPosition = listObj[0].transform.localPosition;

        itemAction = objAction.GetComponent<ActionCard>();
        listObj.Add(itemAction);

        return itemAction;
    }

    IEnumerator ClickAni(TaskKey eKey, int loc, int nIdxX, int nIdxY)
    {
        float fTime = 0f;

        var rt = actionTreertTransform;
        // The offset depends on the card's slot: loc 0 moves the tree 120 left, loc 1 keeps it
        // centred and loc 2 moves it 120 right, and every case moves it 160 down. The slide uses
        // unscaled time, so it runs even while the game is paused.
        var vMove = new Vector2((loc - 1) * 120, -160);
        while (fTime < 1.0f)
        {
            fTime = Mathf.Min(1.0f, fTime + Time.unscaledDeltaTime);
            rt.anchoredPosition = vMove * Easing.Exponential.Out(fTime);
            yield return null;
        }
        pageDefence.obj.SelectActionCard(eKey, nIdxX, nIdxY);
    }

    Coroutine crSlideAllTree;

    public void moveCards(TaskKey eKey, int nIdxX, int nIdxY, int loc, ActionCard _itemSeleCard)
    {
        // Stops the entry slide so it does not write anchoredPosition at the same time as
        // ClickAni.
        if (crSlideAllTree != null)
        {
            StopCoroutine(crSlideAllTree);
        }
        UIMgr.PlaySoundOneShot("se_097_actioncardselect");
        _itemSeleCard.StartActionCardSelectAni();
        StartCoroutine(ClickAni(eKey, loc, nIdxX, nIdxY));
    }

    void OnEnable()
    {
        if (crSlideAllTree != null)
        {
            StopCoroutine(crSlideAllTree);
        }
        // Each enable restarts the entry slide, which drops the tree from 2048 units above to its
        // rest position over 1.25 seconds of unscaled time.
        crSlideAllTree = StartCoroutine(SlideAllTree());
    }

    IEnumerator SlideAllTree()
    {
        float fTime = 0f;

        var rt = actionTreertTransform;
        while (fTime < 1f)
        {
            fTime = Mathf.Min(1.0f, fTime + Time.unscaledDeltaTime * 0.8f);
            rt.anchoredPosition = new Vector2(0, 2048f - 2048f * Easing.Exponential.Out(fTime));
            yield return null;
        }
    }

    bool isMove = false;
    public void SelectActionCard()
    {
        // Blocks further clicks on the nearest row and stops the Update pulse.
        cgTree1.blocksRaycasts = false;
        isMove = true;
    }
}
