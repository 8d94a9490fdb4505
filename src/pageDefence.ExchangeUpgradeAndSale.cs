/*
 * Drives several panels of the defence screen on shared page state: carrying rooms and monsters
 * over into dungeon setup, swapping two rooms, upgrading a room, selling monsters and picking a
 * free monster, room or equipment. Most panels keep a selection in a page field or dictionary, and
 * a Refresh or Init method redraws from it; that redraw must run after every change to the
 * selection. The file also rebuilds the per-buff totals granted by living monsters' dungeon-visit
 * skills. It applies hero and monster upgrade buffs to a unit, keeps the labyrinth buff list in
 * step with MWUnit, and cycles the sort order of the lists.
 */
using CALMENO;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    //!! 연장전/
    public void Succession()
    {
        // Rooms come before monsters. If both lists hold entries, the room setup opens first and
        // bDungeonSetToMonSet is raised so the monster step can follow. If only monsters are
        // pending, the room step is skipped.
        if (GC.current.listSuccRoom.Count > 0)
        {
            // A fresh list is filled, so adding to listDungeonSetData below does not share the
            // listSuccRoom list object itself.
            List<PlayerAreaData> listData = new List<PlayerAreaData>();
            listData.AddRange(GC.current.listSuccRoom);
            if (GC.GetRebirthStoreFactor(ValueKey.eSuccessionRoomExp) > 0)
            {
                // The factor is cast to int, which truncates. A factor of 2.7 grants 2 exp per
                // room. A factor of 0.5 passes the check above but grants 0.
                int nExpValue = (int)GC.GetRebirthStoreFactor(ValueKey.eSuccessionRoomExp);
                for (int i = 0; i < listData.Count; i++)
                {
                    PlayerAreaData data = listData[i];
                    data.nNewExp += nExpValue;
                    // The exp is added first, so AutoLevelUpRoom sees the raised nNewExp for this
                    // room.
                    GC.AutoLevelUpRoom(data);
                }
            }
            GC.listDungeonSetData.AddRange(listData);
            SettingUI(UIActionType.eDungeonSet, true);
            if (GC.current.listSuccMonster.Count > 0)
            {
                GC.bDungeonSetToMonSet = true;
            }
        }
        else if (GC.current.listSuccMonster.Count > 0)
        {
            SettingUI(UIActionType.eMonsterSet, true);
        }
    }

    //!방문버프 초기화
    public void RefreshDungeonVisitBuff()
    {
        // Totals are rebuilt from scratch each call, so a dead or removed monster's buffs
        // disappear at the next refresh.
        dictDungeonVisitBuff.Clear();
        List<Unit> listAllUnit = listAllMonster;
        SkillData skill;
        for (int i = 0; i < listAllUnit.Count; i++)
        {
            if (listAllUnit[i].isDead == true)
            {
                continue;
            }
            for (int j = 0; j < listAllUnit[i].listSkill.Count; j++)
            {
                skill = BData.GetSkill(listAllUnit[i].listSkill[j]);
                if (skill.eType != SkillType.eDungeonVisit)
                {
                    continue;
                }
                for (int k = 0; k < skill.arrBuffKey.Length; k++)
                {
                    // arrBuffKey and arrBuffValue are read by the same index k, so the two arrays
                    // must be equally long and line up. Values are truncated to int. Two living
                    // monsters with the same skill giving 3 of a buff leave 6 in the dictionary.
                    AddDungeonVisitBuff((BuffKey)skill.arrBuffKey[k], (int)skill.arrBuffValue[k]);
                }
                if (skill.eID == SkillKey.eRedWyvern)
                {   //!! 흐어어얼니이 특수대응
                    // This skill adds eBurn equal to the owning unit's level, on top of its table
                    // buffs. A level 12 unit adds 12.
                    AddDungeonVisitBuff(BuffKey.eBurn, listAllUnit[i].nLevel);
                }
            }
        }
    }

    //!방문버프 추가
    public void AddDungeonVisitBuff(BuffKey eID, int nValue)
    {
        // Totals accumulate per key, starting from 0 on first use. A negative nValue lowers the
        // total.
        if (dictDungeonVisitBuff.ContainsKey(eID) == false)
        {
            dictDungeonVisitBuff.Add(eID, 0);
        }
        dictDungeonVisitBuff[eID] += nValue;
    }

    #region 방어셋 아이템버튼
    private void toggleAutoAtkStateChange()
    {
        // Without the rebirth store purchase the auto-attack control is hidden, and the option
        // value is left unchanged.
        if (GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower) == false)
        {
            goAutoAtkElt.SetActive(false);
            return;
        }
        goAutoAtkElt.SetActive(true);

        // bMWAutoAtk mirrors the option so other page code can read it without going through
        // GC.option.
        bool isMWAutoAtk = GC.option.isAutoMWAtk;
        bMWAutoAtk = isMWAutoAtk;
        if (isMWAutoAtk == false)
        {
            imgToggleAutoAtk.color = new Color(0f, 0f, 0f);
            // The knob sits at x = -40 when off and at 0 when on. The track turns black when off
            // and purple when on.
            trToggleAutoAtk.localPosition = new Vector3(-40, 0f, 0f);
            // Switching off clears the auto power with eNone.
            RefreshPowerAuto(PowerKey.eNone);
        }
        else
        {
            imgToggleAutoAtk.color = new Color(0.38666666f, 0.25333333f, 0.72888887f);
            trToggleAutoAtk.localPosition = new Vector3(0f, 0f, 0f);
            // Switching on resumes GC.eLastPower. If that is eNone, it falls back to
            // obj.eSelectedPower.
            RefreshPowerAuto(GC.eLastPower != PowerKey.eNone ? GC.eLastPower : obj.eSelectedPower);
        }
    }
    public void toggledAutoAtk()
    {
        // The option is flipped before the redraw, which reads it back to set colour, knob
        // position and auto power.
        GC.option.isAutoMWAtk = GC.option.isAutoMWAtk == true ? false : true;
        toggleAutoAtkStateChange();
    }
    #endregion

    #region
    public void RefreshRoomExchange()
    {
        // The confirm panel is closed on every redraw. It is reopened only by SelectExchangeRoom.
        goSaveExchangeRoom.SetActive(false);
        for (int i = 0; i < listSelectedRoomExchangeItem.Count; i++)
        {
            listSelectedRoomExchangeItem[i].gameObject.SetActive(false);
        }
        List<PlayerAreaData> listData = new List<PlayerAreaData>(dictSelectRoomExchange.Values);
        // Two slots are drawn, one for each room in a swap. Both are activated, but only slots
        // with a registered room get InitItem. With one room registered, the second slot is
        // activated without being given data.
        for (int i = 0; i < 2; i++)
        {
            ScrollItemPlayerRoom item = nextSelectRoomExchange;
            item.ItemActive();
            if (i < listData.Count)
            {
                item.InitItem(listData[i]);
            }
        }
        List<Area> listArea = new List<Area>(dictArea.Values);
        for (int i = 0; i < listArea.Count; i++)
        {
            if (listArea[i].scRoom == null)
            {
                continue;
            }
            // Areas whose room key is 0 have no room to swap and get no check mark change.
            if (listArea[i].scRoom.eRoom == 0)
            {
                continue;
            }
            if (BData.GetRoom(listArea[i].scRoom.eRoom).eRoomType == RoomType.eShrine)
            {   //!!성소 교환 불가
                continue;
            }
            // A registered room gets a green mark. An unregistered room gets a red mark, shown
            // only while fewer than two rooms are registered.
            if (dictSelectRoomExchange.ContainsKey(listArea[i].uAreaUID))
            {
                listArea[i].goBuildChk.SetActive(true);
                listArea[i].srBuildChk.color = new Color(0f, 77f / 255f, 35f / 255f);
            }
            else
            {
                listArea[i].srBuildChk.color = new Color(114f / 255f, 0f, 0f);
                if (dictSelectRoomExchange.Count < 2)
                {
                    listArea[i].goBuildChk.SetActive(true);
                }
                else
                {
                    listArea[i].goBuildChk.SetActive(false);
                }
            }
        }
        // The swap button appears only once two rooms are registered.
        if (dictSelectRoomExchange.Count >= 2)
        {
            goExchangeRoom.SetActive(true);
        }
        else
        {
            goExchangeRoom.SetActive(false);
        }
    }

    public void SelectExchangeRoom(long uID)
    {
        // At most two rooms can be registered. A third pick shows a message and changes nothing.
        if (dictSelectRoomExchange.Count >= 2)
        {
            SetMsg(BData.GetStrings("UI0303"), true, false);
            return;
        }
        // The picked room is held in dataTempSelectExchnRoom until SaveExchangeRoom commits it or
        // another pick replaces it.
        dataTempSelectExchnRoom = GC.GetPlayerAreaData(uID);
        SettingLeftCard(ItemType.eRoom, dataTempSelectExchnRoom);
        goSaveExchangeRoom.SetActive(true);
    }

    //!! 교환등록버튼
    public void SaveExchangeRoom()
    {
        goSaveExchangeRoom.SetActive(false);
        // Dictionary.Add throws if this uID is already registered, so the same room must not be
        // saved twice. What is stored is the copy member, not dataTempSelectExchnRoom itself.
        dictSelectRoomExchange.Add(dataTempSelectExchnRoom.uID, dataTempSelectExchnRoom.copy);
        dataTempSelectExchnRoom = null;
        goItemLeftCard.SetActive(false);
        RefreshRoomExchange();
    }
    //!! 교환등록취소
    public void RemoveExchangeRoom(ScrollItemPlayerRoom item)
    {
        // Removing a room that is not registered is a no-op, but the view is still redrawn.
        if (dictSelectRoomExchange.ContainsKey(item.data.uID))
        {
            dictSelectRoomExchange.Remove(item.data.uID);
        }
        RefreshRoomExchange();
    }
    //!! 방교환버튼 
    public void StartExchangeRoom()
    {
        goExchangeRoom.SetActive(false);
        // The dictionary values are copied into a list for GC.ExchangeRoom. listData keeps the
        // uIDs used below for the particle areas.
        List<PlayerAreaData> listData = new List<PlayerAreaData>(dictSelectRoomExchange.Values);
        List<PlayerAreaData> listChangeData = new List<PlayerAreaData>();
        listChangeData.AddRange(listData);
        GC.ExchangeRoom(listChangeData);
        for (int i = 0; i < listData.Count; i++)
        {
            // Each swapped room's area is queued in listBatchParticleArea for the
            // ViewBatchRoomMonster coroutine.
            listBatchParticleArea.Add(listData[i].uID);
        }
        RefreshDungeon();
        // The flag is set before the coroutines start, so the scene change 1.5 seconds later
        // follows the dungeon-to-monster setup route.
        GC.bDungeonSetToMonSet = true;
        StartCoroutine(ViewBatchRoomMonster(false));
        StartCoroutine(WaitAndAction(1.5f, "NextScene"));
    }
    #endregion

    #region 방어셋 영웅강화
    public void SetHeroUpgradeCard(Unit unit)
    {
        List<HeroUpgradeKey> list;
        // Heroes take the five hero upgrade kinds. Monsters, generals and eMonGirl units take the
        // two monster kinds. Any other unit type gets nothing.
        if (unit.isHero == true)
        {
            if (dictPlayerHeroUpgrade.ContainsKey(HeroUpgradeCmd.eUpgHeroImmune))
            {
                list = dictPlayerHeroUpgrade[HeroUpgradeCmd.eUpgHeroImmune];
                for (int j = 0; j < list.Count; j++)
                {
                    // Immunity upgrades use only the entry's eBuffkey; fValue is not read.
                    unit.AddImmune(BData.GetHeroUpgradeData(list[j]).eBuffkey);
                }
            }
            if (dictPlayerHeroUpgrade.ContainsKey(HeroUpgradeCmd.eUpgHeroGiveBuff))
            {
                list = dictPlayerHeroUpgrade[HeroUpgradeCmd.eUpgHeroGiveBuff];
                for (int j = 0; j < list.Count; j++)
                {
                    unit.AddBuff(BData.GetHeroUpgradeData(list[j]).eBuffkey, (int)BData.GetHeroUpgradeData(list[j]).fValue);
                }
            }
            if (dictPlayerHeroUpgrade.ContainsKey(HeroUpgradeCmd.eUpgHeroBuffByHP))
            {
                list = dictPlayerHeroUpgrade[HeroUpgradeCmd.eUpgHeroBuffByHP];
                for (int j = 0; j < list.Count; j++)
                {
                    // The buff amount scales with the unit's fixed max HP and is rounded. With
                    // 1200 HP and fValue 0.05 the buff is 60.
                    unit.AddBuff(BData.GetHeroUpgradeData(list[j]).eBuffkey, Mathf.RoundToInt(unit.fFixMaxHP * BData.GetHeroUpgradeData(list[j]).fValue));
                }
            }
            if (dictPlayerHeroUpgrade.ContainsKey(HeroUpgradeCmd.eUpgHeroBuffByDay))
            {
                list = dictPlayerHeroUpgrade[HeroUpgradeCmd.eUpgHeroBuffByDay];
                for (int j = 0; j < list.Count; j++)
                {
                    // The amount scales with GC.nDay. Mathf.RoundToInt sends halves to the even
                    // number, so day 7 with fValue 1.5 gives 10.5, which rounds to 10.
                    unit.AddBuff(BData.GetHeroUpgradeData(list[j]).eBuffkey, Mathf.RoundToInt(GC.nDay * BData.GetHeroUpgradeData(list[j]).fValue));
                }
            }
            if (dictPlayerHeroUpgrade.ContainsKey(HeroUpgradeCmd.eUpgHeroStatus))
            {
                list = dictPlayerHeroUpgrade[HeroUpgradeCmd.eUpgHeroStatus];
                for (int j = 0; j < list.Count; j++)
                {
                    unit.AddBuff(BData.GetHeroUpgradeData(list[j]).eBuffkey, (int)BData.GetHeroUpgradeData(list[j]).fValue);
                }
            }
        }
        else if (unit.eUnitType == UnitType.eMonster || unit.eUnitType == UnitType.eMonGeneral || unit.eUnitType == UnitType.eMonGirl)
        {
            if (dictPlayerHeroUpgrade.ContainsKey(HeroUpgradeCmd.eUpgMonGiveBuff))
            {
                list = dictPlayerHeroUpgrade[HeroUpgradeCmd.eUpgMonGiveBuff];
                for (int j = 0; j < list.Count; j++)
                {
                    unit.AddBuff(BData.GetHeroUpgradeData(list[j]).eBuffkey, 
                        (int)BData.GetHeroUpgradeData(list[j]).fValue);
                }
            }
            if (dictPlayerHeroUpgrade.ContainsKey(HeroUpgradeCmd.eUpgMonBuffByHP))
            {
                list = dictPlayerHeroUpgrade[HeroUpgradeCmd.eUpgMonBuffByHP];
                for (int j = 0; j < list.Count; j++)
                {
                    unit.AddBuff(BData.GetHeroUpgradeData(list[j]).eBuffkey, Mathf.RoundToInt(unit.fFixMaxHP * BData.GetHeroUpgradeData(list[j]).fValue));
                }
            }
        }
    }
    #endregion

    #region 미궁버프
    public void RefreshMWBuff()
    {
        // With no MWUnit there is nothing to mirror, and the existing buff items are left as they
        // are.
        if (MWUnit == null)
        {
            return;
        }
        // Keys are copied to a list before iterating, so the dictionary is not enumerated while
        // items are refreshed.
        List<BuffKey> list = new List<BuffKey>(MWUnit.dictUnitBuff.Keys);
        for (int i = 0; i < list.Count; i++)
        {
            if (dictMWBuffItem.ContainsKey(list[i]))
            {
                // Existing items are reused per key. The third argument highlights the item whose
                // key matches the current itemSelectBuff. Items whose buffs are no longer on
                // MWUnit stay in dictMWBuffItem.
                dictMWBuffItem[list[i]].Refresh(list[i],
                    MWUnit.dictUnitBuff[list[i]],
                    itemSelectBuff != null && itemSelectBuff.eKey == list[i]);
            }
            else
            {
                // A new key takes an item read from itemMWBuff and registers it, so later
                // refreshes update it in place.
                ScrollItemPlayerBuff item = itemMWBuff;
                item.InitItem(list[i], MWUnit.dictUnitBuff[list[i]]);
                dictMWBuffItem.Add(list[i], item);
            }
        }
    }

    public void SelectMWBuff(ScrollItemPlayerBuff item)
    {
        item.imgPick.gameObject.SetActive(true);
        itemBuffDesc.InitTooltipItem(BData.GetBuff(item.eKey).strName, BData.GetBuff(item.eKey).strDesc);
        // The selection is remembered so RefreshMWBuff can keep highlighting this key.
        itemSelectBuff = item;
    }

    public void ShowBuffText(BuffKey eKey, int nCnt, int nTotal, Unit unit)
    {
        if (GC.option.bShowBuffText == false)
        {
            return;
        }
        // eHardSkin never shows floating text, even with the option on.
        if (eKey == BuffKey.eHardSkin)
        {
            return;
        }
        // A positive nCnt passes true, and zero or negative passes false. The text is placed at
        // the unit's current world position.
        nextBuffText.SetBuffText(eKey, nCnt > 0, nTotal, unit.transform.position);
    }
    #endregion

    #region 식도태우기
    public void DealDamageToArea(bool isHero, long uAreaID, float fDmg, bool bBookDeadManCity = false)
    {
        List<Unit> listUnit = GetUnitInArea(uAreaID, isHero);
        for (int i = 0; i < listUnit.Count; i++)
        {
            // Null and dead units in the area are skipped, so a dead unit never takes damage
            // again.
            if (listUnit[i] == null)
            {
                continue;
            }
            if (listUnit[i].isDead == true)
            {
                continue;
            }
            // The raw damage goes through the unit's own CalcTakeDamage before it is applied.
            listUnit[i].SetDamage(listUnit[i].CalcTakeDamage(fDmg));
            // The book buff goes only to heroes, and only when the caller passes bBookDeadManCity.
            if (listUnit[i].isHero && bBookDeadManCity)
            {   //!!책스킬 전염병도시
                listUnit[i].AddBuff(BookKey.eDeadManCity);
            }
        }
    }
    #endregion //식도태우기

    #region 룸강화
    public void SelectRoomUpgrade(long uID)
    {
        PlayerAreaData data = GC.GetPlayerAreaData(uID);
        List<Area> listArea = new List<Area>(dictArea.Values);
        for (int i = 0; i < listArea.Count; i++)
        {
            // Every area mark starts red. Only a valid target is turned green below.
            listArea[i].srBuildChk.color = new Color(114f / 255f, 0, 0);
        }
        // Empty rooms, shrines and rooms already upgraded clear both cards and hide the confirm
        // button. The selection is still recorded through this page's SetSelectItem.
        if (data.eRoomID == RoomKey.eNone || data.eRoomID == 0
            || BData.GetRoom(data.eRoomID).eRoomType == RoomType.eShrine //!! 성소 강화 불가
            || data.bRoomUpgrade == true)
        {
            SettingLeftCard(ItemType.eRoom);
            SettingRightCard(ItemType.eRoom);
            SetSelectItem(ItemType.eUID, data.uID, true);
            goRoomUpgradeConfirm.SetActive(false);
        }
        else
        {
            if (dictArea.ContainsKey(uID))
            {
                dictArea[uID].srBuildChk.color = new Color(0f, 77f / 255f, 35f / 255f); ;
            }
            obj.SetSelectItem(ItemType.eUID, data.uID);
            SettingLeftCard(ItemType.eRoom, data);
            // The right card previews a copy with bRoomUpgrade set, so data itself is not marked
            // upgraded here.
            PlayerAreaData tempdata = data.copy;
            tempdata.bRoomUpgrade = true;
            SettingRightCard(ItemType.eRoom, tempdata);
            goRoomUpgradeConfirm.SetActive(true);
        }
    }

    //!! 방강화버튼
    public void StartRoomUpgrade()
    {
        SettingLeftCard(ItemType.eRoom);
        SettingRightCard(ItemType.eRoom);
        // objSeleItem is set by the selection calls in SelectRoomUpgrade and is cast to long as an
        // area uID. If nothing is selected, the confirm button just closes.
        if (objSeleItem == null)
        {
            goRoomUpgradeConfirm.SetActive(false);
            return;
        }
        GC.UpgradePlayerAreaRoom(GC.GetPlayerAreaData((long)objSeleItem));
        // The area data is fetched again after the upgrade, so ShowUpgradeRoom gets the
        // post-upgrade state.
        ShowUpgradeRoom(GC.GetPlayerAreaData((long)objSeleItem));
        WaitAndSettingUIUnder(0f, 0.25f, 2.0f, 1f, true);
    }
    #endregion 룸강화

    #region 범용 정렬
    public partial class MonsterDataAddBattleStat : IEquatable<MonsterDataAddBattleStat>, IComparable<MonsterDataAddBattleStat>
    {
        /// <summary>
        /// Pairs a player monster with its base stats so the stats can be compared without
        /// recomputing them.
        /// </summary>
        public PlayerMonsterData data;
        public BattleStat battleStat;
        public MonsterDataAddBattleStat(PlayerMonsterData _data)
        {
            this.data = _data;
            // battleStat is taken once, at construction, using the monster's bUpgrade flag at that
            // moment; later changes to data are not reflected.
            battleStat = GC.GetBaseStat(data, data.bUpgrade);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            MonsterDataAddBattleStat objAsPart = obj as MonsterDataAddBattleStat;
            if (objAsPart == null)
            {
                return false;
            }
            else
            {
                // Any object that is not this type compares unequal. The rest goes to the typed
                // overload.
                return Equals(objAsPart);
            }
        }
        public bool Equals(MonsterDataAddBattleStat other)
        {
            if (other == null)
            {
                return false;
            }
            // Two wrappers are equal when their monsters share a uID, even if their battleStat
            // snapshots differ.
            return data.uID == other.data.uID;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override string ToString()
        {
            return string.Format("[MonsterDataAddBattleStat: battleStat={0}]", battleStat);
        }

        public int CompareTo(MonsterDataAddBattleStat other)
        {
            // The default comparison is by HP, through the overload that takes a SortType.
            return CompareTo(other, SortType.eHP);
        }
    }
    #endregion
    #region 몬스터 판매
    public void InitMonsterSale()
    {
        // The sale selection is cleared first, so the price button shows its zero-total text.
        listSaleMonsterUID.Clear();
        RefreshSaleMosnterPrice();
        for (int i = 0; i < listMonsterSaleItem.Count; i++)
        {
            listMonsterSaleItem[i].gameObject.SetActive(false);
        }

        List<PlayerMonsterData> list = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        // The comparator sorts ascending and Reverse then makes the list descending. HP 300, 500
        // and 100 end up as 500, 300, 100. Base stats are recomputed for both monsters on every
        // comparison.
        list.Sort((PlayerMonsterData x, PlayerMonsterData y) =>
        {
            BattleStat statX = GC.GetBaseStat(x, x.bUpgrade);
            BattleStat statY = GC.GetBaseStat(y, y.bUpgrade);
            if (eMonsterSaleSort == SortType.eHP)
            {
                return statX.fCalcHP.CompareTo(statY.fCalcHP);
            }
            else if (eMonsterSaleSort == SortType.eDef)
            {
                return statX.fCalcDef.CompareTo(statY.fCalcDef);
            }
            else if (eMonsterSaleSort == SortType.eAtk)
            {
                return statX.fCalcAtk.CompareTo(statY.fCalcAtk);
            }
            else if (eMonsterSaleSort == SortType.eGrade)
            {
                return x.byGrade.CompareTo(y.byGrade);
            }
            else if (eMonsterSaleSort == SortType.eGet)
            {
                // uID order serves as acquisition order for eGet, so after Reverse the newest ids
                // come first.
                return x.uID.CompareTo(y.uID);
            }
            else if (eMonsterSaleSort == SortType.eLv)
            {
                return x.nLevel.CompareTo(y.nLevel);
            }
            else
            {
                return 1;
            }
        });
        list.Reverse();
        SettingSortText(textMonsterSaleSort, eMonsterSaleSort);

        for (int i = 0; i < list.Count; i++)
        {
            // One item is read from nextMonsterSaleItem for each monster, in the sorted order.
            nextMonsterSaleItem.InitMonsterSale(list[i]);
        }
    }


    public void RefreshSaleMosnterPrice()
    {
        int nTotalPrice = 0;
        for (int i = 0; i < listSaleMonsterUID.Count; i++)
        {
            // The total is the sum of each selected monster's sale price.
            nTotalPrice += GC.GetMonsterSalePrice(GC.GetPlayerMonster(listSaleMonsterUID[i]));
        }
        if (nTotalPrice == 0)
        {
            // A zero total shows a fixed label instead of a price, which also covers an empty
            // selection.
            textMonsterSaleBtn.text = BData.GetStrings("UI0329");
        }
        else
        {
            // N0 adds group separators and no decimals, so 12500 shows as 12,500G in a culture
            // that uses commas.
            textMonsterSaleBtn.text = nTotalPrice.ToString("N0") + "G";
        }
    }
    public void AddSaleMonster(long UID)
    {
        // The list holds each uID at most once, so a repeated add does not double the price.
        if (listSaleMonsterUID.Contains(UID) == false)
        {
            listSaleMonsterUID.Add(UID);
        }
        RefreshSaleMosnterPrice();
    }
    public void RemoveSaleMonster(long UID)
    {
        if (listSaleMonsterUID.Contains(UID))
        {
            listSaleMonsterUID.Remove(UID);
        }
        RefreshSaleMosnterPrice();
    }
    public void MonsterSale()
    {
        // An empty selection does nothing and does not save.
        if (listSaleMonsterUID.Count == 0)
        {
            return;
        }
        // The sale must run before InitMonsterSale, because that call clears listSaleMonsterUID.
        GC.MonsterSale(listSaleMonsterUID);
        InitMonsterSale();
        SaveData();
    }
    #endregion
    #region 자유선택
    public void OnFreeSelectItem(DicKinds eType)
    {
        SettingUI(UIActionType.eFreeSelectItem, true);
        // Opening the panel drops any earlier pick, so GetFreeSelectItem cannot act on a stale
        // choice.
        itemSelectFreeItem = null;
        eFreeSelectKind = eType;
        // Each kind starts from its own default sort: HP for monsters and grade for rooms and
        // equipment. Another kind keeps the previous sort type.
        switch (eType)
        {
            case DicKinds.eMonster:
                eFreeSelectSortType = SortType.eHP;
                SetTopDesc(true, BData.GetStrings("UI0257"));
                break;
            case DicKinds.eRoom:
                eFreeSelectSortType = SortType.eGrade;
                SetTopDesc(true, BData.GetStrings("UI0258"));
                break;
            case DicKinds.eEquipment:
                eFreeSelectSortType = SortType.eGrade;
                SetTopDesc(true, BData.GetStrings("UI0334"));
                break;
        }
        RefrshFreeSelectItemList(eType);
    }

    public void RefrshFreeSelectItemList(DicKinds eType)
    {
        for (int i = 0; i < listFreeSelectItem.Count; i++)
        {
            listFreeSelectItem[i].gameObject.SetActive(false);
        }
        SettingSortText(textFreeSelectSortType, eFreeSelectSortType);
        switch (eType)
        {
            case DicKinds.eMonster:
                // Candidates are the logged monster ids plus every unlocked monster not already in
                // the list, with no duplicates.
                List<short> listMon = new List<short>();
                listMon.AddRange(GC.current.listLogUnit);
                for (int i = 0; i < BData.listUnlockMonster.Count; i++)
                {
                    if (listMon.Contains(BData.listUnlockMonster[i].sID) == false)
                    {
                        listMon.Add(BData.listUnlockMonster[i].sID);
                    }
                }
                // The comparator returns 1 when x is smaller, so the highest value comes first. A
                // sort type not handled here leaves both values 0, and List.Sort is unstable, so
                // ties may appear in any order.
                listMon.Sort((short x, short y) =>
                {
                    UnitData xData = BData.GetUnit(x);
                    UnitData yData = BData.GetUnit(y);
                    float xV = 0;
                    float yV = 0;
                    if (eFreeSelectSortType == SortType.eAtk)
                    {
                        xV = xData.fATKBase;
                        yV = yData.fATKBase;
                    }
                    else if (eFreeSelectSortType == SortType.eHP)
                    {
                        xV = xData.fHPBase;
                        yV = yData.fHPBase;
                    }
                    else if (eFreeSelectSortType == SortType.eDef)
                    {
                        xV = xData.fDEFBase;
                        yV = yData.fDEFBase;
                    }
                    else if (eFreeSelectSortType == SortType.eGrade)
                    {
                        xV = xData.byGrade;
                        yV = yData.byGrade;
                    }
                    if (xV < yV)
                    {
                        return 1;
                    }
                    else if (xV > yV)
                    {
                        return -1;
                    }
                    return 0;
                });
                for (int i = 0; i < listMon.Count; i++)
                {
                    nextFreeSelectItem.InitMonster(eType, BData.GetUnit(listMon[i]), false);
                }
                break;
            case DicKinds.eRoom:
                List<RoomKey> listRoom = new List<RoomKey>();
                listRoom.AddRange(GC.current.listLogRoom);
                for (int i = 0; i < BData.listUnlockRoom.Count; i++)
                {
                    if (listRoom.Contains(BData.listUnlockRoom[i].eRoomKey) == false)
                    {
                        listRoom.Add(BData.listUnlockRoom[i].eRoomKey);
                    }
                }
                // Rooms can only sort by grade, and any other type makes every pair equal.
                listRoom.Sort((RoomKey x, RoomKey y) =>
                {
                    RoomData xData = BData.GetRoom(x);
                    RoomData yData = BData.GetRoom(y);
                    float xV = 0;
                    float yV = 0;
                    if (eFreeSelectSortType == SortType.eGrade)
                    {
                        xV = xData.byGrade;
                        yV = yData.byGrade;
                    }
                    if (xV < yV)
                    {
                        return 1;
                    }
                    else if (xV > yV)
                    {
                        return -1;
                    }
                    return 0;
                });
                for (int i = 0; i < listRoom.Count; i++)
                {
                    // Empty keys and shrines are dropped when the items are drawn, after sorting,
                    // so they never appear in the list.
                    if (listRoom[i] == RoomKey.eNone || listRoom[i] == 0)
                    {
                        continue;
                    }
                    if (BData.GetRoom(listRoom[i]).eRoomType == RoomType.eShrine)
                    {   //!! 성소는 제외
                        continue;
                    }
                    nextFreeSelectItem.InitRoom(eType, BData.GetRoom(listRoom[i]), false);
                }
                break;
            case DicKinds.eEquipment:
                List<short> listEqip = new List<short>();
                listEqip.AddRange(GC.current.listLogEquipment);
                for (int i = 0; i < BData.listUnlockEquipment.Count; i++)
                {
                    if (listEqip.Contains(BData.listUnlockEquipment[i].sID) == false)
                    {
                        listEqip.Add(BData.listUnlockEquipment[i].sID);
                    }
                }
                // Rare unlocked equipment joins the same list, with the same duplicate check.
                for (int i = 0; i < BData.listUnlockRareEquip.Count; i++)
                {
                    if (listEqip.Contains(BData.listUnlockRareEquip[i].sID) == false)
                    {
                        listEqip.Add(BData.listUnlockRareEquip[i].sID);
                    }
                }
                listEqip.Sort((short x, short y) =>
                {
                    EquipmentData xData = BData.GetEquipment(x);
                    EquipmentData yData = BData.GetEquipment(y);
                    int xV = 0;
                    int yV = 0;
                    if (eFreeSelectSortType == SortType.eAtk)
                    {
                        xV = xData.nAttack;
                        yV = yData.nAttack;
                    }
                    else if (eFreeSelectSortType == SortType.eHP)
                    {
                        xV = xData.nHP;
                        yV = yData.nHP;
                    }
                    else if (eFreeSelectSortType == SortType.eDef)
                    {
                        xV = xData.nDefence;
                        yV = yData.nDefence;
                    }
                    else if (eFreeSelectSortType == SortType.eGrade)
                    {
                        xV = xData.byGrade;
                        yV = yData.byGrade;
                    }
                    if (xV < yV)
                    {
                        return 1;
                    }
                    else if (xV > yV)
                    {
                        return -1;
                    }
                    return 0;
                });
                for (int i = 0; i < listEqip.Count; i++)
                {
                    nextFreeSelectItem.InitEquipment(eType, BData.GetEquipment(listEqip[i]), false);
                }
                break;
        }
    }

    public void OnFreeSelectItemDetail(DicItem item)
    {
        goFreeSelectDetail.SetActive(true);
        // The detail card is made non-clickable and marked as clicked, so it only displays.
        itemFreeSelectDetail.btnCard.enabled = false;
        itemFreeSelectDetail.isClick = true;
        string strSkill = string.Empty;
        switch (item.DicKind)
        {
            case DicKinds.eMonster:
                itemFreeSelectDetail.InitUintCardForDic(item.unitData, 0.95f);
                for (int i = 0; i < item.unitData.listStartSkill.Count; i++)
                {
                    // Each skill adds a SkillKey entry ending in a comma, so two skills give two
                    // entries with a trailing comma. Rooms add none, so room details never get a
                    // tooltip.
                    strSkill += ("SkillKey" + item.unitData.listStartSkill[i] + ",");
                }
                break;
            case DicKinds.eRoom:
                itemFreeSelectDetail.InitRoomCardForDic(item.roomData.eRoomKey, 0.95f);
                break;
            case DicKinds.eEquipment:
                itemFreeSelectDetail.InitEquipmentCardForDic(item.equipmentData, 0.95f);
                for (int i = 0; i < item.equipmentData.listSkill.Count; i++)
                {
                    strSkill += ("SkillKey" + item.equipmentData.listSkill[i] + ",");
                }
                break;
        }
        if (strSkill.Length > 0)
        {
            GC.SetTooltip(strSkill, itemFreeSelectDetail.rtTransform, obj.rtTopBoard);
        }
        // Storing the item here is what lets GetFreeSelectItem grant it.
        itemSelectFreeItem = item;
    }

    public void OnFreeSelectItemDetailClose()
    {
        itemSelectFreeItem = null;
        goFreeSelectDetail.SetActive(false);
    }

    public void GetFreeSelectItem()
    {
        // With no pick, the detail panel just closes.
        if (itemSelectFreeItem == null)
        {
            goFreeSelectDetail.SetActive(false);
            return;
        }
        switch (itemSelectFreeItem.DicKind)
        {
            case DicKinds.eMonster:
                // The monster is created straight away and the monster setup screen opens.
                GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(itemSelectFreeItem.unitData.sID));
                SettingUI(UIActionType.eMonsterSet, true);
                break;
            case DicKinds.eRoom:
                // The room is queued in listDungeonSetData for dungeon setup rather than placed
                // straight away.
                GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(itemSelectFreeItem.roomData.eRoomKey));
				UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                SettingUI(UIActionType.eDungeonSet, true);
                break;
            case DicKinds.eEquipment:
                // The equipment is held in GC.dataTempEquipment and opened in the compare list for
                // equipping.
                GC.dataTempEquipment = GC.GetNewPlayerEquipmentData(itemSelectFreeItem.equipmentData.sID);
                SettingUI(UIActionType.eCompareAndList, true);
                InitCompareList(CardCmd.eEquipmentDetail, GC.dataTempEquipment, CardCmd.eMonEquipmentSet, true);
                SetTopDesc(true, BData.GetStrings("UI0157"));
				UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                break;
        }
    }

    public void SortFreeSelectItem()
    {
        // The sort button does nothing until a kind has been chosen.
        if (eFreeSelectKind == DicKinds.eNone)
        {
            return;
        }
        List<SortType> listST = new List<SortType>();
        switch (eFreeSelectKind)
        {
            case DicKinds.eMonster:
                listST.Add(SortType.eHP);
                listST.Add(SortType.eAtk);
                listST.Add(SortType.eDef);
                listST.Add(SortType.eGrade);
                break;
            case DicKinds.eRoom:
                listST.Add(SortType.eGrade);
                break;
            case DicKinds.eEquipment:
                listST.Add(SortType.eHP);
                listST.Add(SortType.eAtk);
                listST.Add(SortType.eDef);
                listST.Add(SortType.eGrade);
                break;
        }
        // The sort moves to the next type for the current kind and wraps around. For equipment,
        // eGrade moves back to eHP. Rooms have only eGrade, so the order stays the same. A type
        // not in the list changes nothing.
        if (listST.Contains(eFreeSelectSortType))
        {
            int nIndex = listST.IndexOf(eFreeSelectSortType);
            nIndex++;
            if (nIndex >= listST.Count)
            {
                nIndex = 0;
            }
            eFreeSelectSortType = listST[nIndex];
            RefrshFreeSelectItemList(eFreeSelectKind);
        }

    }
    public void SortMonsterSale()
    {
        List<SortType> listST = new List<SortType>();
        listST.Add(SortType.eAtk);
        listST.Add(SortType.eDef);
        listST.Add(SortType.eGet);
        listST.Add(SortType.eGrade);
        listST.Add(SortType.eHP);
        listST.Add(SortType.eLv);
        // The fixed cycle is Atk, Def, Get, Grade, HP, Lv, and Lv wraps back to Atk. The list is
        // then rebuilt, which also clears the sale selection.
        if (listST.Contains(eMonsterSaleSort))
        {
            int nIndex = listST.IndexOf(eMonsterSaleSort);
            nIndex++;
            if (nIndex >= listST.Count)
            {
                nIndex = 0;
            }
            eMonsterSaleSort = listST[nIndex];
            InitMonsterSale();
        }
    }
    public void SettingSortText(Text text, SortType eType)
    {
        switch (eType)
        {
            case SortType.eAtk:
                text.text = BData.GetStrings("UI0150"); break;
            case SortType.eHP:
                text.text = BData.GetStrings("UI0149"); break;
            case SortType.eDef:
                text.text = BData.GetStrings("UI0151"); break;
            case SortType.eLv:
                text.text = BData.GetStrings("UI0173"); break;
            case SortType.eGet:
                text.text = BData.GetStrings("UI0174"); break;
            case SortType.eGrade:
                text.text = BData.GetStrings("UI0175"); break;
            // Any other sort type gets the same label as eHP.
            default:
                text.text = BData.GetStrings("UI0149"); break;
        }
    }
    #endregion
}
