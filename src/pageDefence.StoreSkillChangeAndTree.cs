/*
 * Runs the between-day screens of the defence page: the action card tree, the dealer store, the
 * astrologer skill change, the monster compose list and the player card lists, all reading and
 * writing game state through GC. A tree pick goes from SelectActionCard through LoadActionCard,
 * which routes each TaskKey to its screen. From the dealer, BuyStoreItem goes on to
 * LoadActionCardStore. Card lists are filled from pools that reuse inactive items and clone the
 * first item when none is free. Fields such as listComposeMon, listSeleCngItem, eCardSelectCmd and
 * GC.current.eLastActionStoreItem carry a selection or a resume point from one call to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    public void SortMonsterComposeList(bool isInit = false)
    {
        // Hides every pooled target card first, so getMonsterComposeTarget hands them out again
        // from the start of the pool.
        for (int i = 0; i < listMonsterComposeTargetLists.Count; i++)
            listMonsterComposeTargetLists[i].gameObject.SetActive(false);

        ScrollRectMonsterComposeLists.horizontalNormalizedPosition = 0f;

        List<PlayerMonsterData> list = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        List<MonsterDataAddBattleStat> listData = SortPlayersMonsters(txtMonsterComposeList, isInit, list, "monsterComposeList");
        for (int i = 0; i < listData.Count; i++)
        {
            // The first uID in listComposeMon fills the first compose slot; any other selected
            // monster fills the second slot. Every remaining monster gets a card in the scrolling
            // target list.
            if (listComposeMon.Count > 0 && listComposeMon[0].Equals(listData[i].data.uID))
            {
                monsterComposeFirst.InitUnitCard(CardCmd.eMonComposeItem, listData[i].data);
                monsterComposeFirst.isClick = true;
            }
            else if (listComposeMon.Contains(listData[i].data.uID))
            {
                ScrollItemCard cardScroll = GetMonsterListItem();
                monsterComposeSecond.InitUnitCard(CardCmd.eMonComposeItem, listData[i].data);
                monsterComposeSecond.isClick = true;
            }
            else
            {
                getMonsterComposeTarget().InitUnitCard(CardCmd.eMonComposeItem, listData[i].data);
            }
        }

        // Moves the list's left edge past the slot cards that are showing, so the list does not
        // overlap them. For example, a second slot whose offsetMax.x is 200 gives offsetMin.x =
        // 210; a first slot alone at 200 gives 220.
        if (monsterComposeSecond.gameObject.activeSelf)
        {
            rtMonsterComposeLists.offsetMin = new Vector2(monsterComposeSecond.rtTransform.offsetMax.x * 1.05f, rtMonsterComposeLists.offsetMin.y);
        }
        else if (monsterComposeFirst.gameObject.activeSelf)
        {
            rtMonsterComposeLists.offsetMin = new Vector2(monsterComposeFirst.rtTransform.offsetMax.x * 1.1f, rtMonsterComposeLists.offsetMin.y);
        }
        else
        {
            rtMonsterComposeLists.offsetMin = new Vector2(0f, rtMonsterComposeLists.offsetMin.y);
        }
        PlaySoundOneShot("DropScroll02");
    }

    /// <summary>
    /// Returns the first inactive card in the pool. When every card is in use, it clones element 0
    /// under the same parent, copies its local position, resets the scale to 1 and adds the clone
    /// to the pool. The pool must hold at least one card, because element 0 is the template.
    /// </summary>
    private ScrollItemCard getMonsterComposeTarget()
    {
        for (int i = 0; i < listMonsterComposeTargetLists.Count; i++)
        {
            if (!listMonsterComposeTargetLists[i].gameObject.activeSelf)
                return listMonsterComposeTargetLists[i];
        }

        ScrollItemCard Result = null;

        GameObject targetObject = Instantiate(listMonsterComposeTargetLists[0].gameObject);
        RectTransform targetTransform = targetObject.transform as RectTransform;
        targetObject.transform.SetParent(listMonsterComposeTargetLists[0].transform.parent, false);
        targetObject.transform.localScale = new Vector2(1, 1);
        targetObject.transform.localPosition = listMonsterComposeTargetLists[0].transform.localPosition;
        Result = targetObject.GetComponent<ScrollItemCard>();
        listMonsterComposeTargetLists.Add(Result);

        return Result;
    }

    /// <summary>
    /// Rebuilds the shared player card list for one command. It records the command, scrolls back
    /// to the start, hides every pooled card and resets Select to shown, with Skip and Next hidden,
    /// before the switch fills cards and changes those buttons.
    /// </summary>
    public void InitPlayerCardList(CardCmd eCmd)
    {
        eCardSelectCmd = eCmd;
        srPlayerCardListScroll.horizontalNormalizedPosition = 0f;
        for (int i = 0; i < listPlayerCardItem.Count; i++)
            listPlayerCardItem[i].gameObject.SetActive(false);

        goPlayerCardListSelect.SetActive(true);
        goPlayerCardListSkip.SetActive(false);
        goPlayerCardListNext.SetActive(false);

        List<PlayerAreaData> list;
        switch (eCardSelectCmd)
        {
            // Lists GC.current.dataMW first, then every monster in dictMonster.
            case CardCmd.eSpAstrologerMon:
                List<PlayerMonsterData> listMon = new List<PlayerMonsterData>();
                listMon.Add(GC.current.dataMW);
                listMon.AddRange(GC.current.dictMonster.Values);
                for (int i = 0; i < listMon.Count; i++)
                    GetListItem().InitUnitCard(CardCmd.eSpAstrologerMon, listMon[i]);
                break;
            // Only rooms that can still be upgraded are offered. The loop skips eNone and
            // eDarkRoad slots, shrine rooms and rooms already marked bRoomUpgrade, and counts the
            // cards it adds.
            case CardCmd.eRoomUpgrade:
                list = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                int cardUpgrade = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].eRoomID.Equals(RoomKey.eNone) || list[i].eRoomID.Equals(RoomKey.eDarkRoad))
                        continue;

                    if (BData.GetRoom(list[i].eRoomID).eRoomType.Equals(RoomType.eShrine))
                        continue;

                    if (list[i].bRoomUpgrade)
                        continue;

                    GetListItem().InitRoomCard(CardCmd.eRoomUpgradeItem, list[i]);
                    cardUpgrade++;
                }
                goPlayerCardListSkip.SetActive(true);

                // When nothing qualifies, a middle message replaces the Select button. Skip stays
                // available, so the player can still leave.
                if (cardUpgrade == 0)
                {
                    SetMiddleDesc(true, BData.GetStrings("UI0181"));
                    goPlayerCardListSelect.SetActive(false);
                }
                SetTopDesc(true, BData.GetStrings("UI0051"));
                break;
            case CardCmd.eMonUpgrade:
                listMon = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                int monUpgrade = 0;
                for (int i = 0; i < listMon.Count; i++)
                {
                    // Monsters already marked bUpgrade are left out; an empty result is handled in
                    // the same way as the room case.
                    if (listMon[i].bUpgrade)
                        continue;

                    GetListItem().InitUnitCard(CardCmd.eMonUpgradeItem, listMon[i]);
                    monUpgrade++;
                }
                goPlayerCardListSkip.SetActive(true);

                if (monUpgrade == 0)
                {
                    SetMiddleDesc(true, BData.GetStrings("UI0182"));
                    goPlayerCardListSelect.SetActive(false);
                }
                SetTopDesc(true, BData.GetStrings("UI0050"));
                break;
            case CardCmd.eRoomChange:
                list = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].eRoomID.Equals(RoomKey.eNone) || list[i].eRoomID.Equals(RoomKey.eDarkRoad))
                        continue;
                    
                    GetListItem().InitRoomCard(CardCmd.eRoomChangeItem, list[i]);
                }
                break;
            case CardCmd.eRoomDestroy:
                list = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].eRoomID.Equals(RoomKey.eNone) || list[i].eRoomID.Equals(RoomKey.eDarkRoad))
                        continue;

                    GetListItem().InitRoomCard(CardCmd.eRoomDestroyItem, list[i]);
                }
                break;
            case CardCmd.eRelicDestroy:
                List<RelicKey> listRelic = new List<RelicKey>(GC.current.dictRelic.Keys);
                for (int i = 0; i < listRelic.Count; i++)
                {
                    if (!GC.CheckRelic(listRelic[i]))
                        continue;

                    GetListItem().InitRelicCard(CardCmd.eRelicDestroyItem, listRelic[i]);
                }
                break;
            // The command is switched to eMonComposeItem after filling, so later card handling
            // sees the item command. eNowWork keeps eMonCompose, and Next replaces Select.
            case CardCmd.eMonCompose:
                listMon = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                for (int i = 0; i < listMon.Count; i++)
                    GetListItem().InitUnitCard(CardCmd.eMonComposeItem, listMon[i]);
                goPlayerCardListNext.SetActive(true);
                goPlayerCardListSelect.SetActive(false);
                bMonCompose = false;
                eCardSelectCmd = CardCmd.eMonComposeItem;
                eNowWork = CardCmd.eMonCompose;
                break;
            case CardCmd.eMonDestroy:
            case CardCmd.eMonChange:
            case CardCmd.eMonPromote:
                // Maps each list command to its item command, for example eMonDestroy to
                // eMonDestroyItem, so every monster card carries the action it will perform.
                CardCmd eTarget = eCardSelectCmd;
                if (eCardSelectCmd == CardCmd.eMonDestroy) eTarget = CardCmd.eMonDestroyItem;
                else if (eCardSelectCmd == CardCmd.eMonChange) eTarget = CardCmd.eMonChangeItem;
                else if (eCardSelectCmd == CardCmd.eMonPromote) eTarget = CardCmd.eMonPromoteItem;

                listMon = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                for (int i = 0; i < listMon.Count; i++)
                    GetListItem().InitUnitCard(eTarget, listMon[i]);
                break;
        }

        AllCardUnClick();
    }

    /// <summary>
    /// Same pooling rule as getMonsterComposeTarget, applied to listMonsterLists.
    /// </summary>
    private ScrollItemCard GetMonsterListItem()
    {
        ScrollItemCard Result = null;
        for (int i = 0; i < listMonsterLists.Count; i++)
        {
            if (!listMonsterLists[i].gameObject.activeSelf)
                return listMonsterLists[i];
        }

        GameObject targetObject = Instantiate(listMonsterLists[0].gameObject);
        RectTransform targetTransform = targetObject.transform as RectTransform;
        targetObject.transform.SetParent(listMonsterLists[0].transform.parent, false);
        targetObject.transform.localScale = new Vector2(1, 1);
        targetObject.transform.localPosition = listMonsterLists[0].transform.localPosition;
        Result = targetObject.GetComponent<ScrollItemCard>();
        listMonsterLists.Add(Result);

        return Result;
    }

    /// <summary>
    /// Same pooling rule, applied to the listMWComposeMon cards.
    /// </summary>
    private ScrollItemCard GetMWComposeItem()
    {
        ScrollItemCard Result = null;
        for (int i = 0; i < listMWComposeMon.Count; i++)
        {
            if (!listMWComposeMon[i].gameObject.activeSelf)
                return listMWComposeMon[i];
        }

        GameObject targetObject = Instantiate(listMWComposeMon[0].gameObject);
        RectTransform targetTransform = targetObject.transform as RectTransform;
        targetObject.transform.SetParent(listMWComposeMon[0].transform.parent, false);
        targetObject.transform.localScale = new Vector2(1, 1);
        targetObject.transform.localPosition = listMWComposeMon[0].transform.localPosition;
        Result = targetObject.GetComponent<ScrollItemCard>();
        listMWComposeMon.Add(Result);

        return Result;
    }

    /// <summary>
    /// Same pooling rule for the shared player card list; InitPlayerCardList hides all of these
    /// cards before it takes any.
    /// </summary>
    private ScrollItemCard GetListItem()
    {
        ScrollItemCard Result = null;
        for (int i = 0; i < listPlayerCardItem.Count; i++)
        {
            if (!listPlayerCardItem[i].gameObject.activeSelf)
                return listPlayerCardItem[i];
        }

        GameObject targetObject = Instantiate(listPlayerCardItem[0].gameObject);
        RectTransform targetTransform = targetObject.transform as RectTransform;
        targetObject.transform.SetParent(listPlayerCardItem[0].transform.parent, false);
        targetObject.transform.localScale = new Vector2(1, 1);
        targetObject.transform.localPosition = listPlayerCardItem[0].transform.localPosition;
        Result = targetObject.GetComponent<ScrollItemCard>();
        listPlayerCardItem.Add(Result);

        return Result;
    }

    /// <summary>
    /// Same pooling rule for the dealer's store item cards.
    /// </summary>
    private ScrollItemActionStore GetStoreItem()
    {
        ScrollItemActionStore Result = null;
        for (int i = 0; i < listStoreCard.Count; i++)
        {
            if (!listStoreCard[i].gameObject.activeSelf)
                return listStoreCard[i];
        }

        GameObject targetObject = Instantiate(listStoreCard[0].gameObject);
        RectTransform targetTransform = targetObject.transform as RectTransform;
        targetTransform.SetParent(listStoreCard[0].transform.parent, false);
        targetTransform.localScale = new Vector2(1, 1);
        targetTransform.localPosition = listStoreCard[0].transform.localPosition;
        Result = targetObject.GetComponent<ScrollItemActionStore>();
        listStoreCard.Add(Result);

        return Result;
    }

    public void NextDay()
    {
        // The day can only advance straight away when no battle rewards are pending; otherwise the
        // player is asked to confirm through the "NextDay" yes/no prompt.
        bBattleRewardEnd = GC.listBattleReward.Count.Equals(0);
        if (bBattleRewardEnd)
        {
            PlaySoundOneShot("Sword confirm");

            // Finishing a boss battle restores full health at rate 1, counts the boss battle,
            // checks achievements and rebuilds the action tree before it reloads "2_Defence".
            if (eBattleKind.Equals(TaskKey.eBossBattle))
            {
                GC.HealMawangByRate(1f);
                GC.AddInt(ValueKey.eBossBattle, 1);
                GPGSMgr.single.CheckAchievement();
                GC.SetActionTree();
                ChangeScene("2_Defence", 1f, 2f, Color.black);
            }
            else
            {
                NextScene(true);
            }
        }
        else
        {
            SetYesOrNo("NextDay", BData.GetStrings("UI0115"), false);
        }
    }

    /// <summary>
    /// Fades the black image from transparent to opaque over fFadeIn, using unscaled time so the
    /// fade still runs when the game's time scale is 0. It then shows the boss count text for one
    /// second and reloads "2_Defence" on the action card tree screen.
    /// </summary>
    private IEnumerator EndBossBattle(float fFadeIn, float fFadeOut)
    {
        float fTimer = 0f;
        float fRate = 0f;

        Color clTemp = imgTempBossEndBlack.color;
        clTemp.a = 0f;
        while (fFadeIn > 0f)
        {
            // Clamping with Min lets fTimer land exactly on fFadeIn, so the Equals check ends the
            // loop. For example, with fFadeIn 1 and frames of 0.4 s, the timer goes 0.4, 0.8, 1.0
            // and then stops. When fFadeIn is 0 or less, the loop is skipped and the text shows at
            // once.
            fTimer = Mathf.Min(fTimer + Time.unscaledDeltaTime, fFadeIn);
            fRate = fTimer / fFadeIn;
            clTemp.a = fRate;
            imgTempBossEndBlack.color = clTemp;
            if (fTimer.Equals(fFadeIn))
                break;
            yield return null;
        }

        txtTempBossEnd.gameObject.SetActive(true);
        // Puts GC.nBossBattle in place of "[1]" and wraps the result in quotation marks.
        txtTempBossEnd.text = "\"" + BData.GetStrings("UI0097").Replace("[1]", GC.nBossBattle.ToString()) + "\"";
        yield return new WaitForSeconds(1f);

        GC.eDungeonUIType = UIActionType.eActionCardTree;
        ChangeScene("2_Defence", 1f, 0.5f, Color.black);
    }

    public void SkipCardSelect()
    {
        PlaySoundOneShot("Pickup&Clicks114_btClick");

        SetYesOrNo("SkipRewardSelect", BData.GetStrings("UI0176"), false);
    }

    public void BuyStoreItem()
    {
        // objSeleItem must hold a ScrollItemActionStore here; the cast throws for any other type.
        ScrollItemActionStore cSelect = (ScrollItemActionStore)objSeleItem;
        long nPrice = cSelect.uPrice;
        // Room modification, monster modification and monster sale cost nothing at purchase, so
        // only the other items are checked against gold.
        if (cSelect.data.eKey == ActionStoreKey.eRoomModi
            || cSelect.data.eKey == ActionStoreKey.eMonModi
            || cSelect.data.eKey == ActionStoreKey.eMonSale)
        {
            nPrice = 0;
        }

        if (GC.nGold < nPrice)
            return;

        // These counters are the random seeds that LoadActionCardStore reads, so each purchase of
        // a build pack or an egg draws from a new seed.
        switch (cSelect.data.eKey)
        {
            case ActionStoreKey.eBuildPack:
                GC.AddInt(ValueKey.eStoreBuyBuild, 1);
                break;
            case ActionStoreKey.eEgg:
                GC.AddInt(ValueKey.eStoreBuyEgg, 1);
                GC.SetLog(LogKey.eNoCultureDays, -1);
                break;
            case ActionStoreKey.eMonCompose:
                GC.AddInt(ValueKey.eStoreBuyMonCompose, 1);
                break;
            case ActionStoreKey.eMWCompose:
                GC.AddInt(ValueKey.eStoreBuyMWCompose, 1);
                break;
        }
        // Storing the key lets LoadActionCard reopen this item's screen when the dealer loads
        // again before the purchase is finished.
        GC.current.eLastActionStoreItem = cSelect.data.eKey;
        LoadActionCardStore(cSelect.data.eKey);
        PlaySoundOneShot("se_108_gold");
        // Gold is taken after the item's screen is opened, and the store list is then rebuilt and
        // the game saved with the new balance.
        GC.nGold -= nPrice;
        InitStoreList();
        SaveData();
    }

    /// <summary>
    /// Opens the screen for one store item. It is called from BuyStoreItem after a purchase and
    /// from LoadActionCard when the dealer resumes at a stored item.
    /// </summary>
    public void LoadActionCardStore(ActionStoreKey eKey)
    {
        switch (eKey)
        {
            case ActionStoreKey.eMonSale:
                SettingUI(UIActionType.eMonsterSale);
                break;
            case ActionStoreKey.eMonModi:
                SetSelectItem(ItemType.eNone, null, true);
                btnSpecialMonsterModiSelect.interactable = false;
                RefreshMonsterSpecialModiList();
                SettingUI(UIActionType.eMonsterSpeicalModiList);
                break;
            case ActionStoreKey.eRoomModi:
                SetSelectItem(ItemType.eNone, null, true);
                btnSpecialModiSelect.interactable = false;
                RefreshRoomSpecialModiList();
                SettingUI(UIActionType.eRoomSpecialModiList);
                break;
            case ActionStoreKey.eBuildPack:
                // The seed is the purchase count, which BuyStoreItem has already raised. A resumed
                // dealer reuses the same count, so it reproduces the same offer instead of
                // rerolling it.
                GC.SetRandomSeed(RandomKey.eActionStoreBuildPack, GC.GetInt(ValueKey.eStoreBuyBuild));
                GC.listCardSelector.Add("eRoom,3");
                SettingUI(UIActionType.eCardSelector);
                break;
            case ActionStoreKey.eEgg:
                GC.SetRandomSeed(RandomKey.eActionStoreEgg, GC.GetInt(ValueKey.eStoreBuyEgg));
                // The egg's selector entry goes to the front of the queue, ahead of any entries
                // already waiting.
                if (GC.listCardSelector.Count == 0)
                    GC.listCardSelector.Add("eCulture,3");
                else
                    GC.listCardSelector.Insert(0, "eCulture,3");
                SettingUI(UIActionType.eCardSelector);
                break;
            case ActionStoreKey.eMonCompose:
                listComposeMon.Clear();
                // When monster compose is already finished, the monster set screen opens instead
                // of the compose list.
                if (GC.current.bFinishMonsterCompose)
                {
                    SettingUI(UIActionType.eMonsterSet);
                }
                else
                {
                    SettingUI(UIActionType.eMonsterCompose);
                    InitMonsterComposeList();
                }
                break;
            case ActionStoreKey.eMWCompose:
                listComposeMon.Clear();
                SettingUI(UIActionType.eCompareAndList);
                InitCompareList(CardCmd.eUnitDetail, GC.current.dataMW, CardCmd.eMWComposeItem, false);
                // Right after the Clear, [V1] shows the selected count, which is 0, and [V2] shows
                // the required 2.
                SetTopDesc(true, BData.GetStrings("UI0155").Replace("[V1]", listComposeMon.Count.ToString()).Replace("[V2]", (2) + ""));
                break;
        }
    }

    /// <summary>
    /// Resets the astrologer skill change screen for one monster. It clears the selection, shows a
    /// price of 0, hides the change button and lays out one skill item per slot of data.listSkill.
    /// </summary>
    public void InitUnitSkillChangeUI(PlayerMonsterData data)
    {
        SetTopDesc(true, BData.GetStrings("UI0270"));
        listSeleCngItem.Clear();
        dataSkillCngMon = data;
        itemSkillCngUnit.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataSkillCngMon);
        textChangeUnitSkillPrice.text = "0";
        goSkillCng.SetActive(false);
        for (int i = 0; i < listSkillCngItem.Count; i++)
            listSkillCngItem[i].gameObject.SetActive(false);

        List<SkillKey> listStart = new List<SkillKey>();
        listStart.AddRange(BData.GetUnit(data.sID).listStartSkill);
        List<SkillKey> listHave = new List<SkillKey>();
        listHave.AddRange(data.listSkill);
        for (int i = 0; i < listHave.Count; i++)
        {
            // Skills that appear in the unit's starting skill list are marked with the extra true
            // flag. The slot index i is stored in the item so OnChangeSkill can write the new
            // skill back to the same slot.
            if (listStart.Contains(listHave[i]))
            {
                nextSkillChnItem.InitItem(listHave[i], i, true);
            }
            else
            {
                nextSkillChnItem.InitItem(listHave[i], i);
            }
        }
    }

    /// <summary>
    /// Adds the item to the selection or removes it, then reprices. The change button is shown only
    /// when at least one skill is selected and GC.nGold covers the price for that count.
    /// </summary>
    public void SelectChnageSkill(ScrollItemSkill item, bool bRemove = false)
    {
        if (bRemove)
            listSeleCngItem.Remove(item);
        else
            listSeleCngItem.Add(item);

        int changeSkillPrice = GC.GetChangeUnitSkillPrice(listSeleCngItem.Count);
        textChangeUnitSkillPrice.text = listSeleCngItem.Count > 0 ? changeSkillPrice.ToString() : "0";
        goSkillCng.SetActive(listSeleCngItem.Count > 0 && !(GC.nGold < changeSkillPrice));
    }

    public void OnChangeSkill()
    {
        // Repeats the affordability check, because the button state may have been set before gold
        // changed.
        if (GC.nGold < GC.GetChangeUnitSkillPrice(listSeleCngItem.Count))
            return;

        // The draw pool joins the learnable skills with the skills unlocked in this save. A skill
        // found in both lists is in the pool twice, and a draw can return the skill that was
        // already in the slot.
        List<SkillKey> listTemp = new List<SkillKey>();
        listTemp.AddRange(BData.listLearableSkill);
        listTemp.AddRange(GC.current.listUnlockSkill);

        for (int i = 0; i < listSeleCngItem.Count; i++)
        {
            SkillKey eRandom = listTemp[GC.GetRandom(0, listTemp.Count)];
            // Writes the new skill straight into the monster's skill list at the slot the item
            // recorded, then shows it on the item.
            dataSkillCngMon.listSkill[listSeleCngItem[i].nIdx] = eRandom;
            listSeleCngItem[i].SetChange(eRandom);
        }
        GC.AddInt(ValueKey.eChangeUnitSkill, listSeleCngItem.Count);
        GC.nGold -= GC.GetChangeUnitSkillPrice(0);
        textChangeUnitSkillPrice.text = "0";
        goSkillCng.SetActive(false);
        // bUnitSkillChangeEnd and eNowWork record that a change took place in this visit.
        bUnitSkillChangeEnd = true;
        eNowWork = CardCmd.eMonSkillChange;
        StartCoroutine(ChangeSkillAni());
    }

    /// <summary>
    /// Plays the change on each selected item 0.1 s apart, waits a further second and then rebuilds
    /// the screen, which also clears the selection. For example, three selected skills take about
    /// 1.3 s.
    /// </summary>
    IEnumerator ChangeSkillAni()
    {
        itemSkillCngUnit.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataSkillCngMon);
        for (int i = 0; i < listSeleCngItem.Count; i++)
        {
            listSeleCngItem[i].Changing();
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1f);

        InitUnitSkillChangeUI(dataSkillCngMon);
    }

    public void CancelChangeUnitSkill()
    {
        InitAstrologer();
    }

    /// <summary>
    /// InitPlayerCardList resets the Select and Next buttons, so the astrologer's own button states
    /// must be set after it has run.
    /// </summary>
    public void InitAstrologer()
    {
        SetSelectItem(ItemType.eUnit, null, true);
        SettingUI(UIActionType.eViewCardList, true);
        InitPlayerCardList(CardCmd.eSpAstrologerMon);
        obj.goPlayerCardListSelect.SetActive(false);
        obj.goPlayerCardListNext.SetActive(true);
        SetTopDesc(true, BData.GetStrings("UI0269"));
    }

    /// <summary>
    /// Hides the previous cards and deals three new upgrade cards from GC.eRandomHeroUpgrade.
    /// Confirm stays hidden until a card is chosen.
    /// </summary>
    public void InitHeroUpgradeCard()
    {
        for (int i = 0; i < listHeroUpgradeItem.Count; i++)
            listHeroUpgradeItem[i].gameObject.SetActive(false);

        for (int i = 0; i < 3; i++)
            nextHeroUpgradeItem.InitHeroUpgradeCard(GC.eRandomHeroUpgrade, rtTopBoard, null);

        goHeroUpgradeConfirm.SetActive(false);
    }

    /// <summary>
    /// Builds the chosen card from the action stored at tree cell [nIdxX, nIdxY] and hands it to
    /// the tree canvas to animate, with grTopbar disabled while this runs.
    /// </summary>
    public void selectActionTree(TaskKey eKey, int nIdxX, int nIdxY, int loc)
    {
        grTopbar.enabled = false;
        selectActionCard.InitActionCard(CardCmd.eActionSelect, BData.GetAction(GC.current.eTaskTree[nIdxX, nIdxY]), nIdxX, nIdxY);
        actionTreeCanvas.SelectActionCard();
        actionTreeCanvas.moveCards(eKey, nIdxX, nIdxY, loc, selectActionCard);

        // Choosing the dealer passes -1 to the eNoDealerDays log, in the same way an egg purchase
        // does for eNoCultureDays.
        if (eKey == TaskKey.eDealer)
            GC.SetLog(LogKey.eNoDealerDays, -1);
    }

    /// <summary>
    /// Commits a tree choice. It marks the tree point, stores the point as a 1x2 array, advances
    /// the day and updates the label (day 4 becomes "D+5"), opens the action and then saves the
    /// player data.
    /// </summary>
    public void SelectActionCard(TaskKey eKey, int nIdxX, int nIdxY)
    {
        GC.SetTaskTreePoint(nIdxX, nIdxY);
        GC.current.arrLastActionPoint = new int[,] { { nIdxX, nIdxY } };
        GC.nDay++;
        textDay.text = "D+" + GC.nDay;
        LoadActionCard(eKey);
        SaveManager.PlayerDataSave();
    }

    /// <summary>
    /// Opens the screen or scene for one action. The fade durations are used only by the cases that
    /// change scene or fade the UI.
    /// </summary>
    public void LoadActionCard(TaskKey eKey, float fFadeIn = 1f, float fFadeOut = 1f)
    {
        switch (eKey)
        {
            case TaskKey.eHeroUpgrade:
                // Seeds the hero upgrade draw with 0 before InitHeroUpgradeCard deals the cards.
                GC.SetRandomSeed(RandomKey.eHeroUpgrade, 0);

                SettingUI(UIActionType.eHeroUpgrade);
                InitHeroUpgradeCard();
                break;
            case TaskKey.eAstrologer:
                bUnitSkillChangeEnd = false;
                InitAstrologer();
                break;
            case TaskKey.eGeneralBattle:
            case TaskKey.eSpecialBattle:
            case TaskKey.eBossBattle:
                // Choosing a special battle fails the survival quest that forbids special battles.
                // All three battle kinds then load "2_Defence" in battle mode.
                if (eKey.Equals(TaskKey.eSpecialBattle))
                    GC.SetQuestFail(QuestType.eSurvivalNoSpecial);

                GC.eBattleType = eKey;
                GC.eDungeonUIType = UIActionType.eBattle;
                StartCoroutine(WaitAndChangeScene(0f, "2_Defence", fFadeOut, fFadeIn, Color.black));
                break;
            case TaskKey.eDungeon:
                // Offers 3 dungeon choices, or 4 when the rebirth store item eRoomExchange has
                // been bought.
                int value = 3;
                if (GC.CheckBuyRebirthStoreItem(ValueKey.eRoomExchange))
                    value++;
                GC.listCardSelector.Add("eDungeon," + value);

                SettingUI(UIActionType.eCardSelector);
                break;
            case TaskKey.eEvent:
                GC.SetQuestFail(QuestType.eSurvivalNoEvent);
                // Unless relic eUnknowRelic6 is held, the event turns into a battle when the last
                // event was a battle, or when there is no stored event and the roll is below 15.
                // For example, a roll of 10 with eNone gives a battle, while a roll of 40 gives an
                // event.
                int per = GC.GetRandom(0, 100);
                if (!GC.CheckRelic(RelicKey.eUnknowRelic6) &&
                    (GC.current.eLastActionEventKey.Equals(EventKey.eBattle) || (GC.current.eLastActionEventKey.Equals(EventKey.eNone) && per < 15)))
                {

                    GC.eBattleType = eKey;
                    GC.eDungeonUIType = UIActionType.eBattle;
                    GC.current.eLastActionEventKey = EventKey.eBattle;
                    StartCoroutine(WaitAndChangeScene(0f, "2_Defence", fFadeOut, fFadeIn, Color.black));
                }
                else
                {
                    WaitAndSettingUI(0f, fFadeOut, fFadeIn, UIActionType.eActionEvent);
                    GC.listCardSelector.Clear();
                    // With no stored event a random event is drawn; otherwise the stored event is
                    // shown again.
                    InitActionEvent(GC.current.eLastActionEventKey.Equals(EventKey.eNone) ? BData.GetRandomEvent() : BData.GetEvent(GC.current.eLastActionEventKey));
                }
                break;
            case TaskKey.eTreasure:
                GC.SetRandomSeed(RandomKey.eTreasure, 0);
                GC.listCardSelector.Add("eRelic,3");

                SettingUI(UIActionType.eCardSelector);
                break;
            case TaskKey.eDealer:
                bStoreEnd = false;
                InitStoreList();

                // A recorded purchase means a store item was bought but not finished, so its
                // screen is reopened on top of the dealer.
                if (GC.current.eLastActionStoreItem != ActionStoreKey.eNone)
                {
                    SettingUI(UIActionType.eActionDealer);
                    LoadActionCardStore(GC.current.eLastActionStoreItem);
                }
                else
                {
                    WaitAndSettingUI(0f, fFadeOut, fFadeIn, UIActionType.eActionDealer);
                }
                break;
        }
        RefreshTopBar();
        // The selector queue is cleared after every case, so any entry added above must be used by
        // the calls made inside that case.
        GC.listCardSelector.Clear();
    }
    /// <summary>
    /// Returns the started coroutine, so a caller can yield on it until the whole fade sequence has
    /// ended.
    /// </summary>
    public Coroutine WaitAndSettingUIUnder(float fDelay, float fFadeOut, float fWait, float fFadeIn, bool bNextScene, UIActionType eType = UIActionType.eNone)
    {
        Coroutine Result = StartCoroutine(SettingUIUnder(fDelay, fFadeOut, fWait, fFadeIn, bNextScene, eType));

        return Result;
    }
    /// <summary>
    /// Fades an overlay in over fFadeOut, waits fWait, swaps the content with NextScene(false) or
    /// SettingUI(eType), then fades the overlay out over fFadeIn and hides it. grTopbar is disabled
    /// until the swap is done.
    /// </summary>
    public IEnumerator SettingUIUnder(float fDelay, float fFadeOut, float fWait, float fFadeIn, bool bNextScene, UIActionType eType)
    {
        grTopbar.enabled = false;
        if (fDelay > 0f) yield return new WaitForSeconds(fDelay);
        imgTopUnderScreen.gameObject.SetActive(true);
        float fTime = 0f;
        imgTopUnderScreen.canvasRenderer.SetAlpha(0f);
        // CrossFadeAlpha is not awaited; only fWait delays the swap. With fFadeOut 0.5 and fWait
        // 0.5, the swap happens as the overlay becomes opaque, and a shorter fWait swaps while it
        // is still fading.
        imgTopUnderScreen.CrossFadeAlpha(1f, fFadeOut, false);

        if (fWait > 0f) yield return new WaitForSeconds(fWait);
        if (bNextScene)
            NextScene(false);
        else
            SettingUI(eType);

        imgTopUnderScreen.canvasRenderer.SetAlpha(1f);
        imgTopUnderScreen.CrossFadeAlpha(0f, fFadeIn, false);
        grTopbar.enabled = true;

        if (fFadeIn > 0f) yield return new WaitForSeconds(fFadeIn);
        imgTopUnderScreen.gameObject.SetActive(false);

        // bGetRelicAni is cleared only once the overlay has finished and been hidden.
        bGetRelicAni = false;
    }
    public void WaitAndSettingUI(float fDelay, float fFadeOut, float fFadeIn, UIActionType eType)
    {
        // The UI switch is delayed by fDelay plus fFadeOut so it happens while the shutter is
        // closed; for example, a delay of 0 with fFadeOut 1 switches at 1 s. Shutter.Fade takes
        // fFadeIn before fFadeOut, the reverse of this method's parameters.
        StartCoroutine(WaitAndSettingUI(fDelay + fFadeOut, eType));
        Shutter.single.Fade(string.Empty, fDelay, fFadeIn, fFadeOut);
    }
}
