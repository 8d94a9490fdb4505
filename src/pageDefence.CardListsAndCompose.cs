/*
 * Builds the card lists on the defence screen and turns the player's card picks into game-state
 * changes. The two item factories instantiate prefabs under glgCardSelect and record them in
 * listCardSelectItem, which the unclick and selection code later walk. OnSelectCard dispatches on
 * eCardSelectCmd and objSeleItem to GC operations, then usually moves on through NextScene or
 * SettingUI. NextScene checks a fixed chain of completion flags and opens the first unfinished
 * step, saving and fading only when all are done and GC.listCardSelector is empty. The compose and
 * equip flows set eNowWork and clear their flag on entry so that NextScene can ask before skipping
 * them, and SortPlayersMonsters cycles a sort type stored under a PlayerPrefs key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public partial class pageDefence : UIMgr
{
    //////////////////////////////////////////////////////////////////////////////////////////////////


    public void SetDungeonAction()
    {
        // Adds the four fixed action cards in this order: rest, room upgrade, monster upgrade,
        // read book. Each card is a new prefab instance, and its data comes from BData.GetAction
        // for the matching task key.
        ActionCard actionCard = this.GetDungeonCardItem();

        actionCard.InitActionCard(CALMENO.CardCmd.eRest, BData.GetAction(CALMENO.TaskKey.eRest));
        actionCard = this.GetDungeonCardItem();
        actionCard.InitActionCard(CALMENO.CardCmd.eRoomUpgrade, BData.GetAction(CALMENO.TaskKey.eRoomUpgrade));
        actionCard = this.GetDungeonCardItem();
        actionCard.InitActionCard(CALMENO.CardCmd.eMonUpgrade, BData.GetAction(CALMENO.TaskKey.eMonUpgrade));
        actionCard = this.GetDungeonCardItem();
        actionCard.InitActionCard(CALMENO.CardCmd.eReadBook, BData.GetAction(CALMENO.TaskKey.eReadBook));

        // The room-exchange card is a fifth card, shown only after the rebirth store item for
        // eRoomExchange has been bought.
        if (GC.CheckBuyRebirthStoreItem(CALMENO.ValueKey.eRoomExchange))
        {
            actionCard = this.GetDungeonCardItem();
            actionCard.InitActionCard(CALMENO.CardCmd.eRoomExchange, BData.GetAction(CALMENO.TaskKey.eRoomExchange));
        }
    }
    /// <summary>
    /// Makes a new "ActionCardItem" instance on every call and does not reuse old ones. It adds the
    /// instance to listCardSelectItem so AllCardUnClick and OnSelectCard can find it, and returns
    /// its ActionCard component, which is null if the prefab has none.
    /// </summary>
    private ActionCard GetDungeonCardItem()
    {
        ActionCard actionCard = null;
        GameObject newItem = UnityEngine.Object.Instantiate(ResourceMgr.GetEtcPrefab("ActionCardItem"));
        RectTransform trans = newItem.transform as RectTransform;
        // Passing false keeps the prefab's local position, rotation and scale, so the item is
        // placed relative to the grid rather than keeping its world position.
        trans.SetParent(this.glgCardSelect.transform, false);
        // OnSelectCard plays a particle on list items whose x scale is not 1, so every new item
        // starts at scale one.
        trans.localScale = Vector2.one;
        actionCard = newItem.GetComponent<ActionCard>();
        this.listCardSelectItem.Add(newItem);

        return actionCard;
    }
    /// <summary>
    /// Same steps as GetDungeonCardItem, but with the "CardItem" prefab and its ScrollItemCard
    /// component. Because both kinds go into listCardSelectItem, code that walks that list must
    /// check which component is present.
    /// </summary>
    private ScrollItemCard GetCardSelectItem()
    {
        ScrollItemCard comp = null;
        GameObject newItem = UnityEngine.Object.Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
        RectTransform trans = newItem.transform as RectTransform;
        trans.SetParent(this.glgCardSelect.transform, false);
        trans.localScale = Vector2.one;
        comp = newItem.GetComponent<ScrollItemCard>();
        this.listCardSelectItem.Add(newItem);

        return comp;
    }
    public void AllCardUnClick()
    {
        // 몬스터 선택창 비활성화.
        MWMonsterLists.OnUnClick();

        // 각각의 인벤토리 수정.
        for (int i = 0; i < this.listCardSelectItem.Count; i++)
        {
            // listCardSelectItem holds both ActionCard and ScrollItemCard objects, so only those
            // with a ScrollItemCard are unclicked. Here every active one gets OnUnClick, with no
            // isClick check.
            if (this.listCardSelectItem[i].gameObject.activeInHierarchy
                && this.listCardSelectItem[i].GetComponent<ScrollItemCard>() != null)
            {
                this.listCardSelectItem[i].GetComponent<ScrollItemCard>().OnUnClick();
            }
        }
        // The other lists only call into items that are active in the hierarchy and marked
        // isClick, so hidden pooled items are left as they are.
        for (int i = 0; i < this.listPlayerCardItem.Count; i++)
        {
            if (this.listPlayerCardItem[i].gameObject.activeInHierarchy
                && this.listPlayerCardItem[i].isClick)
            {
                this.listPlayerCardItem[i].OnUnClick();
            }
        }
        for (int i = 0; i < this.listStoreCard.Count; i++)
        {
            if (this.listStoreCard[i].gameObject.activeInHierarchy
                && this.listStoreCard[i].isClick)
            {
                this.listStoreCard[i].OnUnClick();
            }
        }
        for (int i = 0; i < this.listTopbarMonViewItem.Count; i++)
        {
            if (this.listTopbarMonViewItem[i].gameObject.activeInHierarchy
                && this.listTopbarMonViewItem[i].isClick)
            {
                this.listTopbarMonViewItem[i].OnUnClick();
            }
        }
        for (int i = 0; i < this.listMonsterLists.Count; i++)
        {
            if (this.listMonsterLists[i].gameObject.activeInHierarchy
                && this.listMonsterLists[i].isClick)
            {
                this.listMonsterLists[i].OnUnClick();
            }
        }
        for (int i = 0; i < this.listMWComposeMon.Count; i++)
        {
            if (this.listMWComposeMon[i].gameObject.activeInHierarchy
                && this.listMWComposeMon[i].isClick)
            {
                this.listMWComposeMon[i].OnClick();
            }
        }
        for (int i = 0; i < this.listChoiceMonCom.Count; i++)
        {
            if (this.listChoiceMonCom[i].gameObject.activeInHierarchy
                && this.listChoiceMonCom[i].isClick)
            {
                this.listChoiceMonCom[i].OnUnClick();
            }
        }
    }

    public void StoreBuyEnd()
    {
        // The flag is set before NextScene so that its chain passes over the dealer step. Without
        // it, NextScene would open eActionDealer again.
        this.bStoreEnd = true;

        this.NextScene();
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void NextScene(bool bShutPlay = true)
    {
        // Pending entries in GC.listCardSelector come first: while any remain, the else branch
        // opens the card selector and no completion flag is checked.
        if (GC.listCardSelector.Count == 0)
        {

            // When the current work is equip, MW compose, monster compose or skill change and its
            // done flag is still false, a yes/no prompt with a skip key opens. The early return
            // also skips the eNowWork reset at the end.
            if (eNowWork == CALMENO.CardCmd.eMonEquipmentSet
              && this.bMonEquipSet == false)
            {
                UIMgr.SetYesOrNo("SkipMonEquipSet", BData.GetStrings("UI0170"), false);

                return;
            }
            else if (eNowWork == CALMENO.CardCmd.eMWCompose
              && this.bMWCompose == false)
            {
                UIMgr.SetYesOrNo("SkipMWCompose", BData.GetStrings("UI0171"), false);

                return;
            }
            else if (eNowWork == CALMENO.CardCmd.eMonCompose
              && this.bMonCompose == false)
            {
                UIMgr.SetYesOrNo("SkipMonCompose", BData.GetStrings("UI0172"), false);

                return;
            }
            else if (eNowWork == CALMENO.CardCmd.eMonSkillChange
              && this.bUnitSkillChangeEnd == false)
            {
                UIMgr.SetYesOrNo("SkipUnitSkillChange", BData.GetStrings("UI0268"), false);

                return;
            }

            // Steps are checked in a fixed order and only the first unfinished one opens. For
            // example, with bEventEnd true and bBattleRewardEnd false, the battle reward UI shows
            // and the store flag is not looked at yet.
            if (this.bEventEnd == false)
            {
                this.SettingUI(CALMENO.UIActionType.eActionEvent);
                return;
            }
            else if (this.bBattleRewardEnd == false)
            {
                this.SettingUI(CALMENO.UIActionType.eBattleReward);
                return;
            }
            else if (this.bStoreEnd == false)
            {
                this.SettingUI(CALMENO.UIActionType.eActionDealer);
                return;
            }
            else if (this.bStartOptionEnd == false)
            {
                this.SettingUI(CALMENO.UIActionType.eStartOption);
                return;
            }
            else if(this.eBattleKind.Equals(CALMENO.TaskKey.eBossBattle)
                && bEnterNight)
            {
                this.SettingUI(CALMENO.UIActionType.eEndBossBattle);
                return;
            }
            else if(GC.bDungeonSetToMonSet)
            {
                SettingUI(CALMENO.UIActionType.eMonsterSet);
                return;
            }
            else
            {
                // Everything is finished, so the selection command and the last-action markers are
                // reset before SaveData runs, and the save holds the cleared values.
                this.eCardSelectCmd = CALMENO.CardCmd.eNone;

                GC.current.arrLastActionPoint = null;
                
                GC.current.eLastActionStoreItem = CALMENO.ActionStoreKey.eNone;
                GC.current.eLastActionEventKey = CALMENO.EventKey.eNone;

                this.SaveData();

                // Fades toward "InitActionTree". The last two arguments are 1 and 1 when bShutPlay
                // is true, and 0 and 0 when it is false.
                Shutter.single.Fade("InitActionTree", 0f, bShutPlay ? 1 : 0, bShutPlay ? 1 : 0);
            }
        }

        else
        {
            obj.SettingUI(CALMENO.UIActionType.eCardSelector);
        }

        // Reached after the card selector opens and after the final fade, but not after any early
        // return above, so an unfinished work prompt keeps eNowWork set.
        this.eNowWork = CALMENO.CardCmd.eNone;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void GetRelic(CALMENO.RelicKey eKey)
    {
        // eNone means no relic was granted, so the flow just moves on.
        if (eKey.Equals(CALMENO.RelicKey.eNone))
        {
            this.NextScene();
        }
        else if (!eKey.Equals(CALMENO.RelicKey.eLifePotion) && !eKey.Equals(CALMENO.RelicKey.eLittleCoin)
            && GC.CheckRelic(eKey))
        {
            this.NextScene();
        }
        else
        {
            // New relic: it is added, a sound plays and the timed UI coroutine starts, stored in
            // crGetRelicAni. This branch does not call NextScene itself.
            GC.AddRelic(eKey);
            UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
            this.crGetRelicAni = this.WaitAndSettingUIUnder(0f, 0.5f, 2f, 0.5f, true, CALMENO.UIActionType.eNone);
            this.bGetRelicAni = true;

            List<CALMENO.PlayerAreaData> listDisappear = new List<CALMENO.PlayerAreaData>();
            switch (eKey)
            {
                case CALMENO.RelicKey.eUnknowRelic4:

                    // 건물을 무작위로 선정해서 레벨업시키고, 해당 건물을 모아놓자.
                    List<long> list;
                    // Runs as many times as the relic's first value. Each pass asks again for
                    // areas not yet upgraded and picks one at random, and the loop stops early
                    // once none are left. For example, a value of 3 with one eligible area ends
                    // after one upgrade.
                    for (int i = 0; i < GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUnknowRelic4); i++)
                    {
                        list = GC.GetUnupgradePlayerAreas();

                        if (list.Count == 0)
                            break;

                        CALMENO.PlayerAreaData data = GC.GetPlayerAreaData(list[GC.GetRandom(0, list.Count)]);

                        GC.UpgradePlayerAreaRoom(data);

                        listDisappear.Add(data);
                    }

                    // The upgrade effect plays only when at least one area was upgraded.
                    if (listDisappear.Count > 0)
                    {
                        this.ShowUpgradeRoom(listDisappear);
                    }
                    break;

                case CALMENO.RelicKey.eDungeonExpand2:
                case CALMENO.RelicKey.eDungeonExpand3:
                // All three expand relics make the same single horizontal expansion call.
                case CALMENO.RelicKey.eDungeonExpand:
                    GC.PlayerDungeonExpand();

                    break;

                case CALMENO.RelicKey.eDungeonExpandTop:
                    // Vertical expansion takes a direction: 1 for the top relic here, -1 for the
                    // bottom relic below.
                    GC.PlayerDungeonExpandVertical(1);
                    break;

                case CALMENO.RelicKey.eDungeonExpandBottom:
                    GC.PlayerDungeonExpandVertical(-1);
                    break;

                case CALMENO.RelicKey.eRemoveAllShrine:
                    // The blueprint values are copied into a list first, because RemovePlayerArea
                    // changes the set of areas while this loop is still running over them.
                    listDisappear = new List<CALMENO.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                    for (int i = 0; i < listDisappear.Count; i++)
                    {
                        // Empty areas have no room ID, so they are skipped before the
                        // BData.GetRoom lookup, and only rooms of type eShrine are removed.
                        if (listDisappear[i].eRoomID == CALMENO.RoomKey.eNone)
                            continue;

                        if (BData.GetRoom(listDisappear[i].eRoomID).eRoomType != CALMENO.RoomType.eShrine)
                            continue;

                        // The disappear effect is shown before removal, while the area data is
                        // still in GC.
                        this.ShowDisappearRoom(listDisappear[i]);
                        GC.RemovePlayerArea(listDisappear[i].uID, true);
                    }

                    // The dungeon view is refreshed once, after every shrine has been removed.
                    RefreshDungeon();
                    break;

                
                case CALMENO.RelicKey.eLittleCoin:
                    // Integer Random.Range excludes its upper bound. With values 10 and 20, for
                    // example, the gold gained is between 10 and 19.
                    GC.nGold += UnityEngine.Random.Range(GC.GetRelicValue01ToInt(CALMENO.RelicKey.eLittleCoin),
                                                        GC.GetRelicValue02ToInt(CALMENO.RelicKey.eLittleCoin));
                    break;
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void OnClickMonCompose()
    {
        // If the materials fail the check, nothing happens and bMonCompose stays false, so
        // NextScene will still ask before the compose is skipped.
        if (!GC.CheckComposeMaterial(this.listComposeMon))
            return;

        GC.UnitCompose(this.listComposeMon);

        this.RefreshBatchMonster();

        bMonCompose = true;

        // The flag is set before the timed switch back to the monster-set UI, so leaving the
        // screen later is not treated as a skip.
        this.WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);
    }

    public void InitChoiceMonCompose(List<long> listMaterial)
    {
        // Previews two outcomes side by side: one with the first material as the base and one with
        // the second. listMaterial must hold at least two IDs, because index 1 is read below.
        this.SetTopDesc(true, BData.GetStrings("UI0264"));

        this.goUIChoiceMonCompose.SetActive(true);
        this.goUIMonsterComposeList.SetActive(false);
        this.btnChoiceConfirm.gameObject.SetActive(false);

        // Kept for OnChoiceMonCompose, which reads the first two IDs and removes every ID in the
        // list.
        this.listChoiceMaterial = listMaterial;

        for (int i = 0; i < this.listChoiceMonCom.Count; i++)
            this.listChoiceMonCom[i].gameObject.SetActive(false);

        List<CALMENO.PlayerMonsterData> listCompose = new List<CALMENO.PlayerMonsterData>();
        for (int i = 0; i < listMaterial.Count; i++)
        {
            CALMENO.PlayerMonsterData data = GC.GetPlayerMonster(listMaterial[i]);
            // The previews are built from data.copy values, not from the objects
            // GC.GetPlayerMonster returns.
            listCompose.Add(data.copy);
        }

        // The base is snapshotted before UnitNewCompose receives it, so the level and stat
        // differences are measured against its state before composing.
        CALMENO.PlayerMonsterData origin1 = listCompose[0].copy;
        CALMENO.PlayerMonsterData newdata1 = GC.UnitNewCompose(listCompose[0], listCompose);

        // Share of the next level already earned: new exp divided by the exp needed. It is 0 when
        // either value is not positive, which avoids dividing by zero. For example, 30 of 120
        // gives 0.25.
        float newdata1NewExp = newdata1.nNewExp > 0 && GC.CalcNeedExpMonster((int)newdata1.nLevel, newdata1.byGrade) > 0 ?
                                (float)newdata1.nNewExp / (float)GC.CalcNeedExpMonster((int)newdata1.nLevel, newdata1.byGrade) : 0f;

        // Base stats before and after; the card shows their differences cast to int, which
        // truncates. For example, HP 152.7 against 140.2 shows as 12.
        CALMENO.BattleStat origin1Stat = GC.CalcBaseStat(origin1.sID, origin1.bUpgrade, false, false, (int)origin1.nLevel, origin1.byGrade, origin1.listSkill, origin1.dictLevelUp, origin1.listEquipment);
        CALMENO.BattleStat newdata1Stat = GC.CalcBaseStat(newdata1.sID, newdata1.bUpgrade, false, false, (int)newdata1.nLevel, newdata1.byGrade, newdata1.listSkill, newdata1.dictLevelUp, newdata1.listEquipment);

        CALMENO.PlayerMonsterData origin2 = listCompose[1].copy;
        CALMENO.PlayerMonsterData newdata2 = GC.UnitNewCompose(listCompose[1], listCompose);

        float newdata2NewExp = newdata2.nNewExp > 0 && GC.CalcNeedExpMonster((int)newdata2.nLevel, newdata2.byGrade) > 0 ?
                                (float)newdata2.nNewExp / (float)GC.CalcNeedExpMonster((int)newdata2.nLevel, newdata2.byGrade) : 0f;

        CALMENO.BattleStat origin2Stat = GC.CalcBaseStat(origin2.sID, origin2.bUpgrade, false, false, (int)origin2.nLevel, origin2.byGrade, origin2.listSkill, origin2.dictLevelUp, origin2.listEquipment);
        CALMENO.BattleStat newdata2Stat = GC.CalcBaseStat(newdata2.sID, newdata2.bUpgrade, false, false, (int)newdata2.nLevel, newdata2.byGrade, newdata2.listSkill, newdata2.dictLevelUp, newdata2.listEquipment);



        // Both candidates go to the same itemChoiceMonCom, first the one based on the first
        // material and then the other, before InitMonComposeCard finishes the card.
        this.itemChoiceMonCom.InitUnitCard(CALMENO.CardCmd.eMonComposeChoice, newdata1, null, true, (int)newdata1.nLevel - (int)origin1.nLevel,
                                            (int)(newdata1Stat.fCalcHP - origin1Stat.fCalcHP),
                                            (int)(newdata1Stat.fCalcAtk - origin1Stat.fCalcAtk),
                                            (int)(newdata1Stat.fCalcDef - origin1Stat.fCalcDef),
                                            newdata1NewExp);

        this.itemChoiceMonCom.InitUnitCard(CALMENO.CardCmd.eMonComposeChoice, newdata2, null, true, (int)newdata2.nLevel - (int)origin2.nLevel,
                                            (int)(newdata2Stat.fCalcHP - origin2Stat.fCalcHP),
                                            (int)(newdata2Stat.fCalcAtk - origin2Stat.fCalcAtk),
                                            (int)(newdata2Stat.fCalcDef - origin2Stat.fCalcDef),
                                            newdata2NewExp);

        this.itemChoiceMonCom.InitMonComposeCard(CALMENO.CardCmd.eMonComposeChoice);
    }

    public void SelectMonComposeChoice(CALMENO.PlayerMonsterData data, bool bClick)
    {
        // The choice is stored even when bClick is false. Only the confirm button follows bClick.
        this.dataChoiceMon = data;
        this.btnChoiceConfirm.gameObject.SetActive(bClick);
    }

    public void OnChoiceMonCompose()
    {
        // No preview chosen: this falls back to an ordinary compose and stops if the material
        // check fails, which leaves bMonCompose false.
        if (this.dataChoiceMon == null)
        {
            if (!GC.CheckComposeMaterial(this.listChoiceMaterial))
                return;

            GC.UnitCompose(this.listChoiceMaterial);            
        }
        else
        {
            // The chosen preview becomes a real monster. The two original materials are fetched
            // for the effect before the loop below removes them, so this order must stay.
            GC.CreateNewPlayerMonster(this.dataChoiceMon);

            this.ShowComposeMonster(new CALMENO.PlayerMonsterData[] { GC.GetPlayerMonster(this.listChoiceMaterial[0]),
                                                                GC.GetPlayerMonster(this.listChoiceMaterial[1]) }, this.dataChoiceMon);

            for (int i = 0; i < this.listChoiceMaterial.Count; i++)
                GC.RemovePlayerMonster(this.listChoiceMaterial[i], false);
        }

        bMonCompose = true;
        this.RefreshBatchMonster();

        this.WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);
    }

    /// <summary>
    /// Backs out of the choice panel: the picked materials are cleared and the compose list is
    /// rebuilt, which also resets bMonCompose and eNowWork.
    /// </summary>
    public void CancleMonComposeChoice()
    {
        this.goUIChoiceMonCompose.SetActive(false);
        this.listComposeMon.Clear();
        this.SettingUI(CALMENO.UIActionType.eMonsterCompose);

        this.InitMonsterComposeList();
    }
    
    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void OnSelectCard()
    {
        // Without a pending command there is nothing to apply.
        if (this.eCardSelectCmd == CALMENO.CardCmd.eNone)
            return;

        this.goCardSelectSave.SetActive(false);

        // Stops any running card-show coroutine so it cannot keep animating the cards after the
        // pick.
        if (this.crShowCardSelect != null)
            StopCoroutine(this.crShowCardSelect);

        if (this.goUICardSelect.activeInHierarchy)
        {
            for (int i = 0; i < this.listCardSelectItem.Count; i++)
            {
                // The particle marks card items whose x scale is not 1.
                if (this.listCardSelectItem[i].transform.localScale.x != 1f)
                {
                    ParticleMgr.Play("UICardSelect", this.listCardSelectItem[i].transform.position);
                }
            }
        }

        switch (this.eCardSelectCmd)
        {
            case CALMENO.CardCmd.eBook:
                {
                    // Most cases return at once when objSeleItem is null. That return also skips
                    // the save check at the end of the method.
                    if (this.objSeleItem == null)
                        return;

                    GC.AddBook((CALMENO.BookKey)this.objSeleItem);

                    UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                    this.NextScene();
                }
                break;
            case CALMENO.CardCmd.eSpAstrologerMon:
                {
                    if (this.objSeleItem == null)
                        return;

                    SettingUI( CALMENO.UIActionType.eUnitSkillChange);
                    InitUnitSkillChangeUI((CALMENO.PlayerMonsterData)this.objSeleItem);
                }
                break;
            case CALMENO.CardCmd.eMonEquipmentSet:
                {
                    if (this.objSeleItem == null)
                        return;

                    // 무기칸 : 0, 몬스터는 eMonsterId
                    GC.AddMonsterEquipment(((long)this.objSeleItem == 0 ? GC.current.dataMW : GC.GetPlayerMonster((long)this.objSeleItem)),
                                            GC.dataTempEquipment);

                    this.bMonEquipSet = true;
                    UIMgr.PlaySoundOneShot("DropGauntlets01_setEq");
                    this.NextScene();
                }
                break;

            case CALMENO.CardCmd.eEquipment:
            case CALMENO.CardCmd.eRareEquipment:
                {
                    if (this.objSeleItem == null)
                        return;

                    // The picked equipment is kept and a compare list opens with eMonEquipmentSet
                    // as its command, with the MW included, so the next pick goes to the
                    // eMonEquipmentSet case.
                    GC.dataTempEquipment = (CALMENO.PlayerEquipmentData)this.objSeleItem;
                    this.SettingUI(CALMENO.UIActionType.eCompareAndList);
                    this.InitCompareList(CALMENO.CardCmd.eEquipmentDetail, GC.dataTempEquipment, CALMENO.CardCmd.eMonEquipmentSet, true);

                    this.SetTopDesc(true, BData.GetStrings("UI0157"));

                    UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                }
                break;

            case CALMENO.CardCmd.eMWComposeItem:
                {
                    // Composes the MW with the monsters gathered in listComposeMon. Unlike the
                    // other cases there is no objSeleItem check.
                    GC.MWCompose(this.listComposeMon);
                    this.RefreshBatchMonster();

                    this.bMWCompose = true;
                    this.WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);
                }
                break;

            case CALMENO.CardCmd.eMWCompose:
                {
                    // Picks are cleared before the compare list opens, so "[V1]" in the
                    // description shows 0 and "[V2]" shows 2.
                    this.listComposeMon.Clear();
                    UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");

                    this.SettingUI(CALMENO.UIActionType.eCompareAndList);
                    this.InitCompareList(CALMENO.CardCmd.eUnitDetail, GC.current.dataMW, CALMENO.CardCmd.eMWComposeItem);
                    this.SetTopDesc(true, BData.GetStrings("UI0155").Replace("[V1]", this.listComposeMon.Count.ToString()).Replace("[V2]", string.Empty + 2));
                }
                break;
            case CALMENO.CardCmd.eMonComposeItem:
                {
                    // The compose-skill random seed is set from the stored eMonsterCompose value
                    // before either compose path runs.
                    GC.SetRandomSeed(CALMENO.RandomKey.eMonComposeSkill, (int)GC.GetLong(CALMENO.ValueKey.eMonsterCompose));

                    // With the eChoiceComposeMode rebirth item bought, the player first picks
                    // between two previewed results instead of composing straight away.
                    if (GC.CheckBuyRebirthStoreItem(CALMENO.ValueKey.eChoiceComposeMode))
                    {
                        if (!GC.CheckComposeMaterial(this.listComposeMon))
                            return;

                        this.InitChoiceMonCompose(this.listComposeMon);
                    }
                    else
                    {
                        if (!GC.CheckComposeMaterial(this.listComposeMon))
                            return;

                        GC.UnitCompose(this.listComposeMon);
                        this.RefreshBatchMonster();

                        bMonCompose = true;
                        this.WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);
                    }
                }
                break;

            case CALMENO.CardCmd.eMonCompose:
                {
                    this.listComposeMon.Clear();
                    this.InitMonsterComposeList();

                    this.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", this.listComposeMon.Count.ToString()).Replace("[V2]", string.Empty + 2));
                }
                break;

            case CALMENO.CardCmd.eRoom:
                {
                    if (this.objSeleItem == null)
                        return;

                    // The picked room is queued in GC.listDungeonSetData and placed from the
                    // dungeon set UI that opens next.
                    GC.listDungeonSetData.Add((CALMENO.PlayerAreaData)this.objSeleItem);

                    UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                    this.SettingUI(CALMENO.UIActionType.eDungeonSet);
                }
                break;

            case CALMENO.CardCmd.eRelic:
                {
                    if (this.objSeleItem == null)
                        return;

                    this.GetRelic((CALMENO.RelicKey)this.objSeleItem);
                }
                break;

            case CALMENO.CardCmd.eEgg:
                {
                    UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                    // The string built here is "eCulture,3". It is inserted at the front of the
                    // queue so the card selector that opens next handles it first, and the
                    // eNoCultureDays log is then given -1.
                    GC.listCardSelector.Insert(0, CALMENO.CardCmd.eCulture + "," + 3);
                    this.SettingUI(CALMENO.UIActionType.eCardSelector);
                    GC.SetLog(CALMENO.LogKey.eNoCultureDays, -1);
                }
                break;

            case CALMENO.CardCmd.eCulture:
                {
                    if (this.objSeleItem == null)
                        return;

                    CALMENO.PlayerMonsterData data = (CALMENO.PlayerMonsterData)this.objSeleItem;
                    // The second argument is true in this call. An eBiography relic, if held, is
                    // made inactive after a culture.
                    GC.CreateNewPlayerMonster(data, true);

                    UIMgr.PlaySoundOneShot("PowerUp04_culture");
                    if (GC.CheckRelic(CALMENO.RelicKey.eBiography))
                        GC.InActiveRelic(CALMENO.RelicKey.eBiography);
                    this.SettingUI(CALMENO.UIActionType.eMonsterSet);
                }
                break;

            case CALMENO.CardCmd.eRoomUpgradeItem:
                {
                    if (this.objSeleItem == null)
                        return;

                    // Upgrades the picked area, then looks it up again for the upgrade effect.
                    GC.UpgradePlayerAreaRoom(GC.GetPlayerAreaData((long)this.objSeleItem));
                    this.ShowUpgradeRoom(GC.GetPlayerAreaData((long)this.objSeleItem));

                    this.WaitAndSettingUIUnder(0f, 0.25f, 2f, 1f, true);
                }
                break;

            case CALMENO.CardCmd.eMonUpgradeItem:
                {
                    if (this.objSeleItem == null)
                        return;

                    GC.UpgradePlayerMonster((long)this.objSeleItem);
                    this.ShowUpgradeMonster(GC.GetPlayerMonster((long)this.objSeleItem));

                    this.WaitAndSettingUIUnder(0f, 0.25f, 2f, 1f, true);
                }
                break;

            case CALMENO.CardCmd.eMonChangeItem:
                {
                    if (this.objSeleItem == null)
                        return;

                    // The replacement species is picked at random from BData.listUnlockMonster,
                    // and its ID is passed to ChangePlayerMonster.
                    List<CALMENO.UnitData> listData = BData.listUnlockMonster;

                    CALMENO.PlayerMonsterData data = GC.GetPlayerMonster((long)this.objSeleItem);
                    GC.ChangePlayerMonster(data, listData[GC.GetRandom(0, listData.Count)].sID);

                    this.RefreshBatchMonster();

                    this.NextScene();
                }
                break;

            case CALMENO.CardCmd.eMonPromoteItem:
                {
                    if (this.objSeleItem == null)
                        return;
                    CALMENO.PlayerMonsterData target = GC.GetPlayerMonster((long)this.objSeleItem);
                    // A copy is taken before any change so that ShowChangeMonster can show before
                    // and after.
                    CALMENO.PlayerMonsterData prevMon = target.copy;

                    // The grade is raised to at least 4 and a higher grade is left alone. Then
                    // five rounds each add exactly the exp needed for the current level and level
                    // up, so a level 3 monster gets five level-ups.
                    if (target.nGrade < 4)
                    {
                        target.nGrade = 4;
                    }

                    for (int i = 0; i < 5; i++)
                    {
                        target.nNewExp += GC.CalcNeedExpMonster((int)target.nLevel, target.byGrade);
                        GC.LevelUpPlayerMonster(target, true);
                    }

                    obj.ShowChangeMonster(prevMon, target);

                    WaitAndSettingUIUnder(0f, 0.25f, 2f, 1f, true);
                }
                break;
            case CALMENO.CardCmd.eRoomChangeItem:
                {
                    if (this.objSeleItem == null)
                        return;

                    CALMENO.PlayerAreaData area = GC.GetPlayerAreaData((long)this.objSeleItem);

                    // A new random room inherits the old area's accumulated exp. It levels up
                    // while its room data has a positive nExp and the pooled exp covers the next
                    // requirement; rooms whose data nExp is 0 are never levelled here.
                    CALMENO.PlayerAreaData newArea = GC.GetNewPlayerRoom(GC.eRandomRoom);
                    newArea.nNewExp += GC.GetAccuRoomExp(area);

                    while (BData.GetRoom(newArea.eRoomID).nExp > 0 && GC.CalcNeedExpRoom(newArea.eRoomID, (int)newArea.nLevel) <= newArea.nNewExp)
                        GC.LevelUpPlayerRoom(newArea);

                    // The new room is created under the old area's uID, which puts it in the same
                    // place.
                    GC.CreateNewPlayerRoom(area.uID, newArea);

                    this.RefreshDungeon();
                    this.NextScene();
                    // The room and monster view coroutine starts after NextScene has already run.
                    StartCoroutine(this.ViewBatchRoomMonster(true));
                }
                break;

            case CALMENO.CardCmd.eRoomDestroyItem:
                {
                    if (this.objSeleItem == null)
                        return;

                    GC.RemovePlayerArea((long)this.objSeleItem, true);
                    this.RefreshDungeon();
                    this.NextScene();
                }
                break;
            case CALMENO.CardCmd.eRelicDestroyItem:
                {
                    if (this.objSeleItem == null)
                        return;

                    GC.RemoveRelic((CALMENO.RelicKey)this.objSeleItem);
                    this.NextScene();
                }
                break;
            case CALMENO.CardCmd.eMonDestroyItem:
                {
                    if (this.objSeleItem == null)
                        return;

                    GC.RemovePlayerMonster((long)this.objSeleItem, true);
                    this.RefreshBatchMonster();
                    this.NextScene();
                }
                break;
        }

        // After the dispatch, the game saves if the last action point was an event task that was
        // not a battle. When NextScene has just finished the whole chain it has already set
        // arrLastActionPoint to null, so this save is skipped then.
        if (GC.current.arrLastActionPoint != null &&
           GC.GetTaskCard(GC.current.arrLastActionPoint[0, 0], GC.current.arrLastActionPoint[0, 1]) == CALMENO.TaskKey.eEvent
           && GC.current.eLastActionEventKey != CALMENO.EventKey.eBattle)
        {
            this.SaveData();
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void SortCompareMonster(bool isInit = true)
    {
        // Hides every existing compare entry before the list is refilled in sorted order.
        for (int i = 0; i < this.listMWComposeMon.Count; i++)
            this.listMWComposeMon[i].gameObject.SetActive(false);

        this.ScrollRectCompareItems.horizontalNormalizedPosition = 0f;

        List<CALMENO.PlayerMonsterData> source = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        List<MonsterDataAddBattleStat> data;
        // Equipment placement puts the MW card first and uses its own sort key, so the equipment
        // and compose lists each keep their own sort.
        if (eCardSelectCmd.Equals(CALMENO.CardCmd.eMonEquipmentSet))
        {
            this.GetMWComposeItem().InitUnitCard(eCardSelectCmd, GC.current.dataMW);
            data = this.SortPlayersMonsters(this.BtCompareSortText, isInit, source, "monsterSortEquipment");
        }
        else
        {
            data = this.SortPlayersMonsters(this.BtCompareSortText, isInit, source, "monsterSortCompose");
        }

        // Clears the current unit selection and hides confirm, so the refilled list starts with
        // nothing picked.
        this.SetSelectItem(CALMENO.ItemType.eUnit, null, true);
        this.goMWComposeConfirm.SetActive(false);

        for (int i = 0; i < data.Count; i++)
        {
            this.GetMWComposeItem().InitUnitCard(eCardSelectCmd, data[i].data);
        }

        UIMgr.PlaySoundOneShot("DropScroll02");
    }

    public void InitCompareList(CALMENO.CardCmd _compareCardCmd, System.Object dataCompare, CALMENO.CardCmd _listCmd, bool bIncludeMW = false)
    {
        // This becomes the command for picks made in the list. The top card is set only for
        // eUnitDetail and eEquipmentDetail; any other value leaves it as it was.
        this.eCardSelectCmd = _listCmd;

        this.goMWComposeBack.SetActive(false);
        this.goMWComposeConfirm.SetActive(false);

        if (_compareCardCmd == CALMENO.CardCmd.eUnitDetail)
        {
            this.itemMWComposeCard.InitUnitCard(_compareCardCmd, (CALMENO.PlayerMonsterData)dataCompare);
        }
        else if (_compareCardCmd == CALMENO.CardCmd.eEquipmentDetail)
        {
            this.itemMWComposeCard.InitEquipmentCard(_compareCardCmd, (CALMENO.PlayerEquipmentData)dataCompare);
        }

        if (bIncludeMW)
        {
            this.GetMWComposeItem().InitUnitCard(eCardSelectCmd, GC.current.dataMW);
        }

        // Entering equipment placement or MW compose clears that flow's done flag and sets
        // eNowWork, so NextScene will ask before either is skipped.
        if (eCardSelectCmd.Equals(CALMENO.CardCmd.eMonEquipmentSet))
        {
            this.bMonEquipSet = false;
            this.eNowWork = CALMENO.CardCmd.eMonEquipmentSet;
        }
        else if (eCardSelectCmd.Equals(CALMENO.CardCmd.eMWComposeItem))
        {
            this.bMWCompose = false;
            this.eNowWork = CALMENO.CardCmd.eMWCompose;
        }

        this.SortCompareMonster();
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void InitMonsterList()
    {
        // Hides old entries and shows the MW card. It then sorts with isInit true, so the stored
        // sort type is reused rather than advanced.
        for (int i = 0; i < this.listMonsterLists.Count; i++)
            this.listMonsterLists[i].gameObject.SetActive(false);

        MWMonsterLists.InitUnitCard(CALMENO.CardCmd.ePlayerMonView, GC.current.dataMW);

        this.SortMonsterList(true);
    }

    public void SortMonsterList(bool isInit = false)
    {
        // Called with the default isInit false, for example from the sort button, this advances
        // the sort type by one before the list is refilled.
        for (int i = 0; i < this.listMonsterLists.Count; i++)
            this.listMonsterLists[i].gameObject.SetActive(false);

        this.ScrollRectMonsterLists.horizontalNormalizedPosition = 0f;
        List<CALMENO.PlayerMonsterData> source = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        var data = this.SortPlayersMonsters(this.BtTextMonsterList, isInit, source, "monsterList");

        for (int i = 0; i < data.Count; i++)
        {
            this.GetMonsterListItem().InitUnitCard(CALMENO.CardCmd.ePlayerMonView, data[i].data);
        }

        UIMgr.PlaySoundOneShot("DropScroll02");
    }

    private List<MonsterDataAddBattleStat> SortPlayersMonsters(Text BtSortText, bool isInit, List<CALMENO.PlayerMonsterData> listMon, string SortKey)
    {
        // Reads the stored sort type, 1 if none is stored. When not initialising, it moves one
        // step forward and wraps from eGrade to eHP, so a stored eGrade becomes eHP.
        SortType monsterSort = (SortType)PlayerPrefs.GetInt(SortKey, 1);
        if (!isInit)
        {
            if (monsterSort == SortType.eGrade)
                monsterSort = SortType.eHP;
            else
                monsterSort = monsterSort + 1;
        }

        this.SettingSortText(BtSortText, monsterSort);

        List<MonsterDataAddBattleStat> result = new List<MonsterDataAddBattleStat>();
        for (int i = 0; i < listMon.Count; i++)
        {
            result.Add(new MonsterDataAddBattleStat(listMon[i]));
        }
        // Sorts ascending with CompareTo for the chosen type, then reverses to put the largest
        // first. List.Sort is not stable, so equal monsters may change order between calls.
        result.Sort((MonsterDataAddBattleStat x, MonsterDataAddBattleStat y) =>
        {
            return x.CompareTo(y, monsterSort);
        });
        result.Reverse();

        // The sort type in use is saved under the same key, so the next initialising call shows it
        // again.
        PlayerPrefs.SetInt(SortKey, (int)monsterSort);

        return result;
    }

    public void InitTopbarPlayerCardList()
    {
        // The MW card comes first, followed by every owned monster in dictionary order, and all
        // selections are cleared afterwards.
        this.GetTopbarMonViewListItem().InitUnitCard(CALMENO.CardCmd.ePlayerMonView, GC.current.dataMW);
        List<CALMENO.PlayerMonsterData> listSources = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        for (int i = 0; i < listSources.Count; i++)
        {
            this.GetTopbarMonViewListItem().InitUnitCard(CALMENO.CardCmd.ePlayerMonView, listSources[i]);
        }

        this.AllCardUnClick();
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void InitMonsterComposeList()
    {
        // Opens the compose UI and sets the command to eMonComposeItem, so the next OnSelectCard
        // runs a compose with the picked monsters.
        this.SettingUI(CALMENO.UIActionType.eMonsterCompose);

        this.eCardSelectCmd = CALMENO.CardCmd.eMonComposeItem;

        this.monsterComposeFirst.gameObject.SetActive(false);
        this.monsterComposeSecond.gameObject.SetActive(false);

        // Sorts with the stored sort type, since isInit is true.
        this.SortMonsterComposeList(true);

        // Picks are cleared and Next is shown instead of Select. bMonCompose and eNowWork are
        // reset so that leaving without composing brings up NextScene's skip prompt.
        this.listComposeMon.Clear();
        this.goMonsterComposeSelect.SetActive(false);
        this.goMonsterComposeNext.SetActive(true);

        bMonCompose = false;
        this.eNowWork = CALMENO.CardCmd.eMonCompose;

        // Right after the clear, "[V1]" is 0 and "[V2]" is 2, the number of monsters a compose
        // needs.
        this.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", this.listComposeMon.Count.ToString()).Replace("[V2]", string.Empty + 2));
    }
        
    //////////////////////////////////////////////////////////////////////////////////////////////////
}
