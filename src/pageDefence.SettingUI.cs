/*
 * Switches the defence page between its screens and animates panels as they come in. SettingUI is
 * the hub: it calls AllUIViewOff, records the requested UIActionType in GC.eDungeonUIType, turns
 * on that screen's objects and sets the top-bar buttons. It opens a tutorial the first time a
 * screen appears, using a PlayerPrefs flag, and starts music when a case picked a track. Small
 * coroutines slide or fade panels in with exponential easing. The pooled list getters reuse an
 * inactive item before cloning the first one. ReturnToDungeonCardSelector and OnSelectEventDist
 * route back into SettingUI, and the bEventEnd flag decides whether the card selector or the event
 * screen comes next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    //////////////////////////////////////////////////
    //2017-09-21 method interface
    //////////////////////////////////////////////////

    //view mode setting
    public void SettingUI(CALMENO.UIActionType eType, bool bSound = true, string strFixText = "")
    {
        //2017-09-21 최상단 메뉴바 활성화
        grTopbar.enabled = true;

        // AllUIViewOff runs before the new type is recorded and before any screen is activated, so
        // each case below starts from the cleared state and turns on just its own objects.
        AllUIViewOff();

        // The type is stored even for eNone, which returns right after. GC.eDungeonUIType can
        // therefore read eNone while no screen has been switched on here.
        GC.eDungeonUIType = eType;

        // A spacing animation left running by an earlier eCardSelector call is stopped here. The
        // eCardSelector case starts a new one and keeps its handle in crShowCardSelect.
        if (crShowCardSelect != null)
        {
            StopCoroutine(crShowCardSelect);
        }

        // Cases that want a soundtrack fill this key. For every other case it stays empty, and the
        // length check at the end then skips PlayMusic.
        string strMusicKey = string.Empty;

        if (eType == CALMENO.UIActionType.eNone) return;

        // Opening any screen other than battle clears the readied power by passing PowerKey.eNone
        // to OnReadyPower.
        if (eType != CALMENO.UIActionType.eBattle)
        {
            OnReadyPower(CALMENO.PowerKey.eNone);
        }

        switch (eType)
        {
            case CALMENO.UIActionType.eFreeSelectItem:
                {
                    goUIFreeSelectItem.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eMonsterSale:
                {
                    goUIMonsterSale.SetActive(true);
                    SetTopDesc(true, BData.GetStrings("UI0331"));
                    InitMonsterSale();
                }
                break;
            case CALMENO.UIActionType.eRoomUpgrade:
                {
                    // The upgrade confirm panel starts hidden, so the screen opens on picking a
                    // room. The caller's strFixText becomes the back button label.
                    goRoomUpgradeConfirm.SetActive(false);
                    SetTopDesc(true, BData.GetStrings("UI0051"));
                    textRoomUpgradeBack.text = strFixText;

                    // The rooms are copied out of dictRoom so they can be walked by index. Every
                    // room's marker tint is set to the same dark red first, including rooms
                    // skipped below.
                    List<Room> listRoom = new List<Room>(dictRoom.Values);

                    for (int i = 0; i < listRoom.Count; i++)
                    {
                        listRoom[i].scArea.srBuildChk.color = new Color(0.4470588235294118f, 0f, 0f);

                        // Rooms with eRoom 0 and shrine rooms are skipped after the tint, so their
                        // goBuildChk keeps whatever active state it already had.
                        if (listRoom[i].eRoom == 0) continue;
                        if (BData.GetRoom(listRoom[i].eRoom).eRoomType == CALMENO.RoomType.eShrine) continue;

                        // The marker is hidden for areas whose player data already has
                        // bRoomUpgrade set and shown for every other room that was not skipped.
                        if (GC.GetPlayerAreaData(listRoom[i].scArea.uAreaUID).bRoomUpgrade)
                        {                         
                            listRoom[i].scArea.goBuildChk.SetActive(false);
                        }
                        else
                        {                         
                            listRoom[i].scArea.goBuildChk.SetActive(true);
                        }
                    }
                    goUIRoomUpgrade.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eHeroUpgrade:
                {
                    SetTopDesc(true, BData.GetStrings("UI0306"));
                    goUIHeroUpgrade.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eRoomExchange:
                {
                    goUIRoomExchange.SetActive(true);
                    
                }
                break;
            case CALMENO.UIActionType.eUnitSkillChange:
                {
                    goUIUnitSkillChange.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eMonsterSpeicalModi:
                {
                    goUIMonsterSpecialModi.SetActive(true);

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eMonsterSpeicalModi;
                    // Each tutorial case follows the same pattern. The tutorial button is shown,
                    // and nowTutorialKind is set so ClickTutorialButton can replay it. The text
                    // opens by itself just once, because a missing PlayerPrefs key reads as 0 and
                    // the flag is set to 1 right after.
                    if (PlayerPrefs.GetInt("TutorialMonsterSpeicalModi", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eMonsterSpeicalModi);
                        PlayerPrefs.SetInt("TutorialMonsterSpeicalModi", 1);
                    }
                }
                break;
            case CALMENO.UIActionType.eMonsterSpeicalModiList:
                {
                    goUIMonsterSpecialModiList.SetActive(true);

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eMonsterSpeicalModiList;
                    if (PlayerPrefs.GetInt("TutorialMonsterSpeicalModiList", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eMonsterSpeicalModiList);
                        PlayerPrefs.SetInt("TutorialMonsterSpeicalModiList", 1);
                    }
                }
                break;
            case CALMENO.UIActionType.eRoomSpecialModi:
                {
                    goUIRoomSpecialModi.SetActive(true);

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eRoomSpecialModi;
                    if (PlayerPrefs.GetInt("TutorialRoomSpecialModi", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eRoomSpecialModi);
                        PlayerPrefs.SetInt("TutorialRoomSpecialModi", 1);
                    }
                }
                break;
            case CALMENO.UIActionType.eRoomSpecialModiList:
                {
                    goUIRoomSpecialModiList.SetActive(true);

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eRoomSpecialModiList;
                    if (PlayerPrefs.GetInt("TutorialRoomSpecialModiList", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eRoomSpecialModiList);
                        PlayerPrefs.SetInt("TutorialRoomSpecialModiList", 1);
                    }
                }
                break;
            case CALMENO.UIActionType.eCompareAndList:
                {
                    goUIMWCompose.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eStartOption:
                {
                    strMusicKey = "bgm_event";
                    goUIActionEvent.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eQuest:
                {
                    goUIQuest.SetActive(true);
                    SetMenuTitle(true, "UI0106");
                }
                break;
            case CALMENO.UIActionType.eBattleResult:
                {
                    goUIBattleResult.SetActive(true);
                    // The localized title is wrapped in dashes, for example "- " + text + " -".
                    txtBattleResultTitle.text = "- " + BData.GetStrings("UI0105") + " -";

                    // ShowMainPanel fades the result panel in and slides it up from 100 units
                    // below its anchor.
                    ShowMainPanel(rtBattleResultPanel);

                    // The result and battle screens disable all four top-bar navigation buttons.
                    // eActionCardTree re-enables every button except its own, and eActionEvent
                    // enables all four. Cases that do not touch them leave them as they were.
                    btnTopBarActionCard.interactable = false;
                    btnTopBarDungeon.interactable = false;
                    btnTopBarMonster.interactable = false;
                    btnTopBarQuest.interactable = false;

                    strMusicKey = "readyForBattle2";
                }
                break;
            case CALMENO.UIActionType.eBattle:
                {
                    goUIBattle.SetActive(true);
                    btnTopBarActionCard.interactable = false;
                    btnTopBarDungeon.interactable = false;
                    btnTopBarMonster.interactable = false;
                    btnTopBarQuest.interactable = false;

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eBattle;
                    if (PlayerPrefs.GetInt("TutorialBattle", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eBattle);
                        PlayerPrefs.SetInt("TutorialBattle", 1);
                    }

                    // The battle kind is copied from GC.eBattleType for the fight screen.
                    // eEndBossBattle sets eBattleKind to TaskKey.eNone instead.
                    eBattleKind = GC.eBattleType;

                    // The UI camera's orthographic size is set to 225 for the battle view. No
                    // other case in SettingUI assigns it.
                    _uiCamera.orthographicSize = 225;

                    // GC.GetRandom(0, 1) chooses the battle track: a result of 0 plays battle03,
                    // and anything else plays battle04.
                    if (GC.GetRandom(0, 1) == 0)
                    {
                        strMusicKey = "battle03";
                    }
                    else
                    {
                        strMusicKey = "battle04";
                    }

                    SetDay(true);
                }
                break;
            case CALMENO.UIActionType.eActionCardTree:
                {
                    strMusicKey = "intro";
                    goDay.SetActive(true);
                    // The day counter reads "D+" followed by GC.nDay, so day 7 shows as D+7.
                    textDay.text = "D+" + GC.nDay;

                    actionTreeCanvas.gameObject.SetActive(true);
                    btnTopBarActionCard.interactable = false;
                    btnTopBarDungeon.interactable = true;
                    btnTopBarMonster.interactable = true;
                    btnTopBarQuest.interactable = true;

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eActionCard;
                    if (PlayerPrefs.GetInt("TutorialActionCard", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eActionCard);
                        PlayerPrefs.SetInt("TutorialActionCard", 1);
                    }
                }
                break;
            case CALMENO.UIActionType.eBattleReward:
                {
                    ShowMainPanel(rtBattleRewardPanel);
                    txtBattleRewardTitle.text = "- " + BData.GetStrings("UI0076") + " -";
                    goBattleRewardBack.SetActive(true);
                    goUIBattleReward.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eCardSelector:
                {
                    goUICardSelect.SetActive(true);

                    // The spacing animation starts before the selector is built. The head of
                    // GC.listCardSelector is a "command,count" string such as "eDungeon,3": the
                    // first field is parsed by name into CardCmd and the second becomes the number
                    // of choices. An empty queue, or an entry without a comma, throws here before
                    // anything is removed.
                    crShowCardSelect = StartCoroutine(ShowCardSelect());

                    string[] splitCardInfo = GC.listCardSelector[0].Split(',');

                    int nSelectCount = int.Parse(splitCardInfo[1]);
                    CALMENO.CardCmd eCmd = (CALMENO.CardCmd)System.Enum.Parse(typeof(CALMENO.CardCmd), splitCardInfo[0]);

                    //도전과제 선택지 A/B중 하나
                    if (GC.isPlayingChallenge(CALMENO.ChallengeBattleKey.eChoiceAB) && eCmd != CALMENO.CardCmd.eDungeon)
                    {
                        // While the eChoiceAB challenge is running, every selector except the
                        // dungeon one is forced to two choices, overriding the count from the
                        // entry.
                        nSelectCount = 2;
                    }

                    InitSelector(eCmd, nSelectCount);

                    // The entry is removed only after InitSelector has used it. Queued selectors
                    // are therefore consumed one per SettingUI(eCardSelector) call, in list order.
                    GC.listCardSelector.RemoveAt(0);                
                }
                break;
            case CALMENO.UIActionType.eMonsterSet:
                {
                    // Each time this screen opens, placement restarts at position 0,
                    // GC.bDungeonSetToMonSet is cleared and the monster list is re-sorted by HP.
                    nSelectBatchMonsterPos = 0;

                    GC.bDungeonSetToMonSet = false;

                    goUIMonsterSet.SetActive(true);
                    strMusicKey = "readyForBattle2";

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eMonsterSet;

                    if (PlayerPrefs.GetInt("TutorialMonsterSet", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eMonsterSet);
                        PlayerPrefs.SetInt("TutorialMonsterSet", 1);
                    }

                    monsterBatchSort = SortType.eHP;                                         
                    SetTopDesc(true, BData.GetStrings("UI0039"));

                    RefreshBatchMonsterListSort(true);
                }
                break;
            case CALMENO.UIActionType.eActionDealer:
                {
                    SetTopDesc(true, BData.GetStrings("UI0180"));



                    goUIDealerStore.SetActive(true);
                    btnActionStoreSelect.gameObject.SetActive(false);

                    // Both modification store items are refreshed only if they exist, so the
                    // dealer screen can open before either has been assigned.
                    if (itemSpecialModiStore != null)
                    {
                        itemSpecialModiStore.Refresh();
                    }
                    if (itemSpecialMonModiStore != null)
                    {
                        itemSpecialMonModiStore.Refresh();
                    }
                }
                break;
            case CALMENO.UIActionType.eDungeonSet:
                {
                    strMusicKey = "readyForBattle2";

                    goUIDungeonSet.SetActive(true);

                    // All three dungeon action buttons, their items and both side cards start
                    // hidden. Only the left card is filled again, from the first entry of
                    // GC.listDungeonSetData, and only when that list has data.
                    btnDungeonSet.gameObject.SetActive(false);
                    btnDungeonUpg.gameObject.SetActive(false);
                    btnDungeonChn.gameObject.SetActive(false);

                    itemDungeonSet.gameObject.SetActive(false);
                    itemDungeonUpg.gameObject.SetActive(false);
                    itemDungeonChn.gameObject.SetActive(false);

                    goItemLeftCard.SetActive(false);
                    goItemRightCard.SetActive(false);

                    //튜토리얼
                    goTutorialButton.SetActive(true);
                    nowTutorialKind = CALMENO.TutorialKinds.eDungeonSet;

                    if (PlayerPrefs.GetInt("TutorialDungeonSet", 0) == 0)
                    {
                        ShowTutorial(CALMENO.TutorialKinds.eDungeonSet);
                        PlayerPrefs.SetInt("TutorialDungeonSet", 1);
                    }

                    textBuildSkip.text = BData.GetStrings("UI0100");

                    if (GC.listDungeonSetData.Count > 0)
                    {
                        SettingLeftCard(CALMENO.ItemType.eRoom, GC.listDungeonSetData[0]);
                    }
                }
                break;
            case CALMENO.UIActionType.eActionEvent:
                {                                       
                    btnTopBarActionCard.interactable = true;
                    btnTopBarDungeon.interactable = true;
                    btnTopBarMonster.interactable = true;
                    btnTopBarQuest.interactable = true;

                    strMusicKey = "bgm_event";
                    goUIActionEvent.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eViewCardList:
                {
                    goUIPlayerCardList.SetActive(true);
                }
                break;
            case CALMENO.UIActionType.eEndBossBattle:
                {
                    goUIBattle.SetActive(true);
                    goEndBossBattle.SetActive(true);

                    strMusicKey = "boss_battle";

                    eBattleKind = CALMENO.TaskKey.eNone;

                    // No handle to this coroutine is kept, so unlike crShowCardSelect, SettingUI
                    // cannot stop it when the screen changes again.
                    StartCoroutine(EndBossBattle(1.5f, 1f));
                }
                break;
            case CALMENO.UIActionType.eTopbarViewCard:
                SetMenuTitle(true, "UI0112");
                goUIMonsterList.SetActive(true);
                break;
            case CALMENO.UIActionType.eMonsterCompose:
                goUIMonsterComposeList.SetActive(true);
                break;
        }

        // Music plays only when a case chose a key and the caller left bSound true. Passing false
        // switches the screen without calling PlayMusic.
        if (strMusicKey.Length > 0 && bSound == true)
        {
            PlayMusic(strMusicKey);
        }
    }

    /// <summary>
    /// Keeps at most one entrance animation running. Any earlier crMainPanel coroutine is stopped
    /// first, which leaves its panel wherever that animation had reached.
    /// </summary>
    public void ShowMainPanel(RectTransform rtPanel)
    {
        if (crMainPanel != null)
        {
            StopCoroutine(crMainPanel);
        }

        crMainPanel = StartCoroutine(StartShowMainPanel(rtPanel));
    }

    IEnumerator StartShowMainPanel(RectTransform rtPanel)
    {
        // A CanvasGroup is added when the panel has none, so a single alpha value fades the panel
        // and all of its children together.
        CanvasGroup cg = rtPanel.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = rtPanel.gameObject.AddComponent<CanvasGroup>();
        }
        cg.alpha = 0;

        float fTime = 0.0f;
        float fRate = 0.0f;
        // Time advances by unscaled delta, so the entrance also runs while Time.timeScale is 0.
        // The value is clamped at 1, so the final frame lands exactly at y 0 and alpha 1 after one
        // second. Along the way, y equals -100 + 100 × rate.
        while (fTime < 1f)
        {
            fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime, 0f, 1f);
            fRate = Easing.Exponential.Out(fTime);

            rtPanel.anchoredPosition = new Vector2(0, -100f + (100f * fRate));
            cg.alpha = fRate;

            yield return null;
        }
    }

    /// <summary>
    /// Moves a button from (fStartX, fStartY) by (fMoveX, fMoveY) over 1 / fSpeed seconds of
    /// unscaled time; for example, fSpeed 2 finishes in half a second. With fSpeed 0 or below,
    /// fTime never reaches 1 and the loop keeps running.
    /// </summary>
    IEnumerator ShowAnyButton(RectTransform rtButton, float fStartX, float fMoveX, float fStartY, float fMoveY, float fSpeed)
    {
        float fTime = 0.0f;
        float fRate = 0.0f;
        while (fTime < 1f)
        {
            fTime = Mathf.Clamp(fTime + (Time.unscaledDeltaTime * fSpeed), 0f, 1f);
            fRate = Easing.Exponential.Out(fTime);

            rtButton.anchoredPosition = new Vector2(fStartX + (fMoveX * fRate), fStartY + (fMoveY * fRate));
            yield return null;
        }
    }

    /// <summary>
    /// Pool lookup that returns the first inactive item without activating it. When every item is
    /// active, the first one is cloned under the same parent at its local position and added to the
    /// pool, so the list must hold at least one item. A clone copies the first item's active state,
    /// and Unity keeps the clone's local layout because SetParent is passed false.
    /// </summary>
    ScrollItemCard GetTopbarMonViewListItem()
    {
        ScrollItemCard item = null;

        for(int i=0; i<listTopbarMonViewItem.Count; i++)
        {
            if (listTopbarMonViewItem[i].gameObject.activeSelf == false)
            {
                return listTopbarMonViewItem[i];
            }
        }

        GameObject goNew = GameObject.Instantiate(listTopbarMonViewItem[0].gameObject);
        RectTransform tr = goNew.transform as RectTransform;
        tr.SetParent(listTopbarMonViewItem[0].transform.parent, false);
        tr.localScale = new Vector2(1, 1);
        tr.localPosition = listTopbarMonViewItem[0].transform.localPosition;

        item = goNew.GetComponent<ScrollItemCard>();

        listTopbarMonViewItem.Add(item);

        return item;
    }

    /// <summary>
    /// Widens the card-select grid's horizontal spacing from 0 to 35 over one second of unscaled
    /// time. The spacing ends at exactly 35 because fTime is capped at 1 before the last pass and
    /// the loop exits right after.
    /// </summary>
    IEnumerator ShowCardSelect()
    {
        Vector2 vSpacing = new Vector2(0, 0);

        float fTime = 0.0f;
        float fRate = 0.0f;

        while (true)
        {
            fTime = Mathf.Min(1.0f, fTime + Time.unscaledDeltaTime * 1f);
            fRate = Easing.Exponential.Out(fTime);

            vSpacing.x = 35f * fRate;
            glgCardSelect.spacing = vSpacing;

            if (fTime >= 1f)
            {                
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Stores eKey both in GC.eLastPower and in eLastClickPower. The button whose eID matches is
    /// marked auto when bMWAutoAtk is on, and every other button is unmarked. Buttons that are
    /// hidden themselves or sit under an inactive parent are skipped and keep their previous auto
    /// state.
    /// </summary>
    public void RefreshPowerAuto(CALMENO.PowerKey eKey)
    {
        GC.eLastPower = eLastClickPower = eKey;

        for (int i = 0; i < listPower.Count; i++)
        {
            if (listPower[i].gameObject.activeSelf == false) continue;
            if (listPower[i].gameObject.activeInHierarchy == false) continue;
            
            listPower[i].SetAuto(bMWAutoAtk && listPower[i].eID == eLastClickPower );
        }
    }

    //2017-09-21 설정된 정부 정보로 보여주기
    public void RefreshPower()
    {
        // Buttons are matched by index to the listPower of the MawangData for GC.current.eMawang.
        // Button i stays visible only if i is inside that list and the rebirth level reaches that
        // power's nMinLevel; extra buttons are hidden. For example, with four buttons, three
        // listed powers and a rebirth level below the third power's nMinLevel, just the first two
        // remain visible.
        CALMENO.MawangData tmpMawangData = BData.GetMawang(GC.current.eMawang);

        for (int i = 0; i < listPower.Count; i++)
        {
            listPower[i].gameObject.SetActive(i < tmpMawangData.listPower.Count);

            if (i < tmpMawangData.listPower.Count)
            {
                if (GC.GetMWRebirthData(tmpMawangData.eID).nRebirthLv >= BData.GetPower(tmpMawangData.listPower[i]).nMinLevel)
                {
                    listPower[i].SetPower(tmpMawangData.listPower[i]);
                }
                else
                {
                    listPower[i].gameObject.SetActive(false);
                }
            }
        }
    }

    #region 관리실(던전건설) 보기

    /// <summary>
    /// Resets both side cards to the room type, then branches on bEventEnd: either a new dungeon
    /// selector is queued, or the event screen returns.
    /// </summary>
    public void ReturnToDungeonCardSelector()
    {
        SettingLeftCard(CALMENO.ItemType.eRoom);
        SettingRightCard(CALMENO.ItemType.eRoom);

        if (bEventEnd == true)
        {
            //2017-10-17 던전 생성 아이템 선택지가 하나 늘어남
            int nSelectCount = 3;

            // The selector offers three choices, or four once the eRoomExchange rebirth store item
            // has been bought. The queue is cleared first, so it then holds exactly one entry such
            // as "eDungeon,4", in the "command,count" form that SettingUI parses.
            if (GC.CheckBuyRebirthStoreItem(CALMENO.ValueKey.eRoomExchange))
            {
                nSelectCount++;
            }

            GC.listCardSelector.Clear();
            GC.listCardSelector.Add("eDungeon," + nSelectCount);

            SettingUI(CALMENO.UIActionType.eCardSelector);
        }
        else{
            SettingUI(CALMENO.UIActionType.eActionEvent);
        }
        PlaySoundOneShot("Pickup&Clicks114_btClick");
    }

    #endregion 관리실(던전건설) 보기

    /// <summary>
    /// Same pool pattern as GetTopbarMonViewListItem. This SetParent call keeps world position, but
    /// local position and scale are reset to zero and one right after, so the clone starts at the
    /// parent's origin.
    /// </summary>
    EventDistItem GetActionEventItem()
    {
        for (int i = 0; i < listEventItem.Count; i++)
        {
            if (listEventItem[i].gameObject.activeSelf == false)
            {
                return listEventItem[i];
            }
        }

        GameObject goNew = GameObject.Instantiate(listEventItem[0].gameObject);
        RectTransform tr = goNew.transform as RectTransform;
        tr.SetParent(listEventItem[0].transform.parent);
        tr.transform.localPosition = Vector2.zero;
        tr.transform.localScale = Vector2.one;

        EventDistItem item = goNew.GetComponent<EventDistItem>();

        listEventItem.Add(item);

        return item;
    }
  

    //활동 이벤트 선택
    public void OnSelectEventDist(CALMENO.EventKey[] _eSubDist, string[] _aryCmd, bool bStartOption)
    {
        // The success flag from CalcActionEvent picks the follow-up: _eSubDist[0] on success and
        // _eSubDist[1] on failure, so the array needs at least two entries. Data is saved right
        // after the commands are applied, before any scene change.
        CALMENO.EventKey eEventKey = CALMENO.EventKey.eNone;

        bool bSuccess = CalcActionEvent(_aryCmd);

        SaveData();

        if(bSuccess)
        {
            eEventKey = _eSubDist[0];
        }
        else
        {
            eEventKey = _eSubDist[1];
        }

        if (eEventKey.Equals(CALMENO.EventKey.eNone))
        {
            // A follow-up of eNone ends the chain and sets both end flags. A start-option chain
            // records eActionCardTree in GC, reloads the defence scene and saves again; any other
            // chain moves on with NextScene.
            bEventEnd = true;
            bStartOptionEnd = true;

            if (bStartOption)
            {
                GC.eDungeonUIType = CALMENO.UIActionType.eActionCardTree;
                ChangeScene("2_Defence", 1f, 2f, Color.black);
                SaveData();
            }
            else
            {
                NextScene();
            }
        }
        else
        {
            // Any other follow-up refreshes the top bar and then shows the next start option or
            // event. A start option goes through the list-based initialiser as a one-entry list.
            RefreshTopBar();

            if (bStartOption)
            {
                List<CALMENO.StartOptionData> listData = new List<CALMENO.StartOptionData>();
                listData.Add(BData.GetStartOption(eEventKey));
                InitStartOptionEvnet(listData);

                //스타트 옵션 결과에서 변화한 곳을 일정시간 배치 표시해주는 애니메이션.                
                if (listBatchParticleArea.Count > 0)
                {
                    StartCoroutine(ViewBatchRoomMonster());
                }
            }
            else
            {
                InitActionEvent(BData.GetEvent(eEventKey));
            }
        }

    }
}
