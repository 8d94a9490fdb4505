/*
 * Handles what happens on the defence page when units die or leave battle, draws floating combat
 * and message text, picks skill targets, and drives the top-bar menus and the monster placement
 * list. OnUnitDead applies relic, rebirth, book and goddess effects and kill rewards using the
 * shared unit lists, dictRoom and MWUnit. GetTarget builds a candidate list for a TargetFindType
 * and then draws random targets from it. The top-bar menu handlers share one snapshot: the first
 * menu opened calls BackupUI, and RollbackUI restores that snapshot and clears bUIActiveSave so
 * the next menu takes a fresh one.
 */
using CALMENO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    /// <summary>
    /// Runs every death side effect in one pass. A unit with no nowArea uses area -1, which skips
    /// the room callback unless dictRoom has that key. The unit is removed from listAllUnit before
    /// any buffs or heals go out, so later loops over listAllUnit never reach it. Heroes fall
    /// through to the else branch; every other unit is handled as a monster.
    /// </summary>
    public void OnUnitDead(Unit unit)
    {
        long areaUID = -1;
        if (unit.nowArea != null)
            areaUID = unit.nowArea.uAreaUID;
        if (dictRoom.ContainsKey(areaUID))
            this.dictRoom[areaUID].OnUnitDeadInRoom(unit);
        listAllUnit.Remove(unit);
        List<Unit> unitList;
        // A dying Seraphim unit heals each living hero by that hero's own fFixMaxHP and passes
        // itself as the heal source.
        if (unit.CheckSkill(SkillKey.eSeraphim))
        {
            unitList = listAllHero;
            for (int i = 0; i < unitList.Count; i++)
            {
                if (unitList[i].isDead)
                    continue;
                this.OnUnitHeal(unitList[i], unitList[i].fFixMaxHP, unit, SkillKey.eSeraphim);
            }
        }
        if (!unit.isHero)
        {
            listDeadMonster.Add(unit);
            if (GC.CheckRelic(RelicKey.eRegenManaMonDead))
                GC.fMana += GC.GetRelicValue01(RelicKey.eRegenManaMonDead);
            if (GC.CheckRelic(RelicKey.eGhostCharm))
            {
                // Ghost Charm damage scales with the dead monster's max HP. A monster with 200 max
                // HP and a relic value of 0.1 deals 20 to each living hero.
                float rdmg = unit.fFixMaxHP * GC.GetRelicValue01(RelicKey.eGhostCharm);
                unitList = listAllHero;
                for (int i = 0; i < unitList.Count; i++)
                    if (!unitList[i].isDead)
                        unitList[i].SetDamage(rdmg, false);
            }
            if (GC.CheckMWRebirth(MWRebirthKey.eLilithArmorOnMonDead))
                MWUnit.AddBuff(BuffKey.eArmor, Mathf.CeilToInt(MWUnit.fFixMaxHP * GC.GetMWRebirthValue(MWRebirthKey.eLilithArmorOnMonDead)));
            if (GC.CheckMWRebirth(MWRebirthKey.eRebeccaUndeadOnMonDead))
                MWUnit.AddBuff(BuffKey.eUndead, GC.GetMWRebirthValueToInt(MWRebirthKey.eRebeccaUndeadOnMonDead));
            // Emma's rage stacks equal the dead monster's level and not a rebirth value.
            if (GC.CheckMWRebirth(MWRebirthKey.eEmmaRageOnMonDead))
                MWUnit.AddBuff(BuffKey.eRage, unit.nLevel);
            if (GC.CheckMWRebirth(MWRebirthKey.eFloriaSeedOnMonDead))
                MWUnit.AddBuff(BuffKey.eSeed, GC.GetMWRebirthValueToInt(MWRebirthKey.eFloriaSeedOnMonDead));
            if (GC.isBookRead(BookKey.eHatredRevenge1))
                for (int i = 0; i < listAllMonster.Count; i++)
                    if (listAllMonster[i] != null && !listAllMonster[i].isDead)
                        listAllMonster[i].AddBuff(BookKey.eHatredRevenge1);
            if (GC.isBookRead(BookKey.eHatredRevenge2))
                MWUnit.AddBuff(BookKey.eHatredRevenge2);
        }
        else
        {
            // Each hero kill adds one to exactly one score counter and gives mana by tier: a boss
            // gives 1, an eHeroSpecial elite gives 0.4, and any other hero gives 0.2.
            if (unit.isBoss)
            {
                fBossKillScore++;
                GC.fMana += 1;
            }
            else if (BData.GetUnit(unit.sUnitID).eUnitType == UnitType.eHeroSpecial)
            {
                fEliteKillScore++;
                GC.fMana += 0.4f;
            }
            else
            {
                fHeroKillScore++;
                GC.fMana += 0.2f;
            }
            if (GC.CheckMWRebirth(MWRebirthKey.eIreaShockToNearOnDead) && unit.CheckBuff(BuffKey.eShock))
            {
                if (UnityEngine.Random.Range(0f, 1f) < GC.GetMWRebirthValue(MWRebirthKey.eIreaShockToNearOnDead))
                {
                    // The shock stacks on the dead hero are split across the units GetUnitInArea
                    // returns for its area and rounded up. For example, 7 stacks over 3 units
                    // gives CeilToInt(2.33) = 3 each, so the total handed out can be more than the
                    // original stacks.
                    unitList = GetUnitInArea(areaUID, true);
                    int nSpreadBuff = unit.GetBuffStack(BuffKey.eShock);
                    nSpreadBuff = Mathf.CeilToInt((float)nSpreadBuff / (float)unitList.Count);
                    for (int i = 0; i < unitList.Count; i++)
                        unitList[i].AddBuff(BuffKey.eShock, nSpreadBuff);
                }
            }
            if (GC.CheckRelic(RelicKey.eHealCharmDead) && unit.CheckBuff(BuffKey.eCharm))
                this.OnUnitHeal(MWUnit, MWUnit.fFixMaxHP * GC.GetRelicValue01(RelicKey.eHealCharmDead));
            if (GC.CheckMWRebirth(MWRebirthKey.eTaniaGiveHaste))
                MWUnit.AddBuff(BuffKey.eHaste, GC.GetMWRebirthValueToInt(MWRebirthKey.eTaniaGiveHaste));
            // The outer check skips the monster loop when neither goddess effect is active. Inside
            // the loop each effect is checked again, so either one or both apply to every living,
            // non-null monster.
            if (CheckGoddess(GoddessType.eGoddessWeakOnDead) ||
                CheckGoddess(GoddessType.eGoddessVulnerableOnDead))
            {
                unitList = listAllMonster;
                for (int i = 0; i < unitList.Count; i++)
                {
                    if (unitList[i] == null)
                        continue;
                    if (unitList[i].isDead)
                        continue;
                    if (CheckGoddess(GoddessType.eGoddessWeakOnDead))
                        unitList[i].AddBuff(BuffKey.eWeak, GetGoddessValue01ToInt(GoddessType.eGoddessWeakOnDead));
                    if (CheckGoddess(GoddessType.eGoddessVulnerableOnDead))
                        unitList[i].AddBuff(BuffKey.eVulnerable, GetGoddessValue01ToInt(GoddessType.eGoddessVulnerableOnDead));
                }
            }
        }
        // When the unit that died is the MW unit, every remaining unit in listAllUnit is reset to
        // State.eNone.
        if (unit.isMW)
        {
            for (int i = 0; i < listAllUnit.Count; i++)
                listAllUnit[i].SetState(Unit.State.eNone);
        }
    }
    /// <summary>
    /// The Daze relic buff is added before the room is told the unit left. _areaIdx must be a key
    /// of dictRoom, or the indexer throws.
    /// </summary>
    public void OnUnitBattleLeave(Unit _unit, long _areaIdx)
    {
        if (GC.CheckRelic(RelicKey.eDazeRdcMoveSpd))
            _unit.AddBuff(BuffKey.eDaze, GC.GetRelicValue01ToInt(RelicKey.eDazeRdcMoveSpd));
        dictRoom[_areaIdx].OnUnitBattleLeave(_unit);
    }
    /// <summary>
    /// Slides the unit 10 world units to the left while fading its child sprite. fTime grows by 7 ×
    /// deltaTime, so the motion ends after about 1/7 of a second. At the end heroes are destroyed
    /// and other units are only deactivated.
    /// </summary>
    private IEnumerator UnitRereatMotion(Unit _unit)
    {
        float fTime = 0f;
        Vector2 vDeflutPos = _unit.transform.position;
        Vector2 vTargetPos = vDeflutPos + new Vector2(-10f, 0f);
        Color c = _unit.srChildSprite.color;
        while (true)
        {
            fTime += Time.deltaTime * 7f;
            // Vector2.Lerp clamps its factor, so the last frame lands exactly on vTargetPos even
            // when fTime passes 1.
            _unit.transform.position = Vector2.Lerp(vDeflutPos, vTargetPos, fTime);
            c.a = 1f - fTime;
            _unit.srChildSprite.color = c;
            if (fTime >= 1f)
            {
                if (_unit.isHero)
                    Destroy(_unit.gameObject);
                else
                    _unit.gameObject.SetActive(false);
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Does nothing when damage text is turned off in the options or the text is empty. Otherwise
    /// the text rises 60 with no sideways drift.
    /// </summary>
    public void ShowUnitStateText(string _text, Vector3 _pos)
    {
        if (!GC.option.bShowDmageText)
            return;
        if (_text.Length > 0)
            nextBattleText.SetUnitText(_text, _pos, Color.white, 0f, 60);
    }
    /// <summary>
    /// Unlike ShowUnitStateText, this ignores the damage-text option, and the text has no motion.
    /// </summary>
    public void ShowUnitActionText(string _text, Vector3 _pos)
    {
        if (_text.Length > 0)
            nextBattleText.SetUnitText(_text, _pos, Color.white, 0f, 0f);
    }
    /// <summary>
    /// Draws a damage number whose drift depends on the target's side. fXRate is drawn between 50
    /// and 100; heroes drift right and others drift left, and the rise is 50 − 0.4 × fXRate. For
    /// example, fXRate 80 gives a sideways move of ±80 and a rise of 18. Positive damage shows red,
    /// negative damage shows green with its absolute value, and blocked amounts are shown in
    /// parentheses.
    /// </summary>
    public void ShowBattleText(float fDmg, int nBlock, Unit unit)
    {
        if (!GC.option.bShowDmageText) return;
        float fXRate = GC.GetRandom(50f, 100f);
        if (fDmg != 0)
        {
            nextBattleText.SetUnitText(Mathf.Abs(fDmg).ToString("N0") + (nBlock > 0 ? " (" + nBlock + ")" : string.Empty),
                                       unit.transform.position,
                                       (fDmg > 0) ? Color.red : Color.green,
                                       unit.isHero ? fXRate : -fXRate, 
                                       50f - (fXRate * 0.4f));
        }
        else if (nBlock > 0)
        {
            nextBattleText.SetUnitText("(" + nBlock.ToString("N0") + ")", 
                                       unit.transform.position, 
                                        Color.gray,
                                        unit.isHero ? fXRate : -fXRate, 
                                        50f - (fXRate * 0.4f));
        }
        else
        {
            nextBattleText.SetUnitText("0", 
                                       unit.transform.position, 
                                       Color.white, 
                                       unit.isHero ? fXRate : -fXRate, 
                                       50f - (fXRate * 0.4f));
        }
    }
    /// <summary>
    /// Passes arbitrary text straight to a pooled BattleText and does not check the damage-text
    /// option.
    /// </summary>
    public void ShowBattleText(string strText, Vector3 vPos, Color crText, float fMoveX = 0f, float fMoveY = 50f)
    {
        nextBattleText.SetUnitText(strText, vPos, crText, fMoveX, fMoveY);
    }
    /// <summary>
    /// Pools floating text objects. It returns the first BattleText whose GameObject is inactive in
    /// the hierarchy. If none is free, it clones listBattleText[0] under the same parent, resets
    /// its local position and scale, and adds it to the pool, so listBattleText must hold at least
    /// one template. The returned item is not activated here.
    /// </summary>
    public BattleText nextBattleText
    {
        get
        {
            BattleText bt = null;
            for (int i = 0; i < listBattleText.Count; i++)
            {
                if (listBattleText[i].gameObject.activeInHierarchy) continue;
                bt = listBattleText[i];
                break;
            }
            if (bt == null)
            {
                GameObject obj = Instantiate(listBattleText[0].gameObject);
                obj.transform.SetParent(listBattleText[0].transform.parent, false);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                bt = obj.GetComponent<BattleText>();
                listBattleText.Add(bt);
            }
            return bt;
        }
    }

    /// <summary>
    /// Returns candidate targets for a skill. Some types return their full candidate list, and the
    /// rest fall through to a random draw of up to nTarget distinct units. Charm always reverses
    /// sides. Confuse reverses with a 0.5 chance, or with the eConfusePlus relic value when that
    /// relic is held. Reversal only affects eEnemy and eAllEnemies. An unknown area returns an
    /// empty list, even for the global types.
    /// </summary>
    public List<Unit> GetTarget(long uAreaIdx, bool isHero, TargetFindType eType, int nTarget = 1, Unit unit = null, bool bCanReverse = true)
    {
        List<Unit> lstUnit = new List<Unit>();
        List<Unit> lstTarget = new List<Unit>();
        bool bTargetReverse = false;
        if (unit != null && bCanReverse)
        {
            if (unit.CheckBuff(BuffKey.eCharm))
                bTargetReverse = true;
            if (unit.CheckBuff(BuffKey.eConfuse))
            {
                if (GC.GetRandom(0f, 1f) < (GC.CheckRelic(RelicKey.eConfusePlus) ? GC.GetRelicValue01(RelicKey.eConfusePlus) : 0.5f))
                    bTargetReverse = true;
            }
        }
        if (!dictRoom.ContainsKey(uAreaIdx)) return lstTarget;
        switch (eType)
        {
            case TargetFindType.eNone:
                break;
            // eLastDeal and eSelf read from unit, so those types need a non-null unit.
            case TargetFindType.eLastDeal:
                lstUnit.Add(unit.lastDealTarget);
                break;
            case TargetFindType.eAlly:
                // AddRange copies the room's list references, so removing picked units later never
                // changes the room lists.
                lstUnit.AddRange(isHero ? GetRoom(uAreaIdx).listHero : GetRoom(uAreaIdx).listMonster);
                break;
            case TargetFindType.eAllAllies:
                lstUnit.AddRange(isHero ? GetRoom(uAreaIdx).listHero : GetRoom(uAreaIdx).listMonster);
                return lstUnit;
            case TargetFindType.eAllMonster:
                lstUnit.AddRange(listAllMonster);
                return lstUnit;
            case TargetFindType.eAllHero:
                lstUnit.AddRange(listAllHero);
                return lstUnit;
            case TargetFindType.eMawang:
                lstUnit.Add(MWUnit);
                return lstUnit;
            case TargetFindType.eBattleHero:
                lstUnit.AddRange(listUnitBattle);
                return lstUnit;
            // If any candidate enemy has Taunt, exactly one random taunting unit is returned and
            // nTarget is ignored.
            case TargetFindType.eEnemy:
                {
                    if (bTargetReverse) isHero = !isHero;
                    lstUnit.AddRange(isHero ? GetRoom(uAreaIdx).listMonster : GetRoom(uAreaIdx).listHero);
                    for(int i = 0; i < lstUnit.Count; i++)
                    {
                        if (lstUnit[i].CheckBuff(BuffKey.eTaunt))
                            lstTarget.Add(lstUnit[i]);
                    }
                    if(lstTarget.Count > 0)
                    {
                        lstUnit.Clear();
                        lstUnit.Add(lstTarget[GC.GetRandom(0, lstTarget.Count)]);
                        return lstUnit;
                    }
                }
                break;
            case TargetFindType.eAllEnemies:
                if (bTargetReverse) isHero = !isHero;
                lstUnit.AddRange(isHero ? GetRoom(uAreaIdx).listMonster : GetRoom(uAreaIdx).listHero);
                return lstUnit;
            // Adjacent enemies come from GetAdjacentUnit with the opposite side flag. Charm and
            // confuse reversal are not applied here.
            case TargetFindType.eNearEnemies:
                lstUnit.AddRange(GetAdjacentUnit(uAreaIdx, !isHero));
                return lstUnit;
            case TargetFindType.eSelf:
                lstUnit.Add(unit);
                return lstUnit;
            default:
                break;
        }
        // Draws without replacement: each pick is removed from lstUnit. When the candidates run
        // out early, fewer than nTarget units are returned, and an empty pool returns an empty
        // list.
        for (int i = 0; i < nTarget; i++)
        {
            if (lstUnit.Count < 1) return lstTarget;
            Unit target = lstUnit[GC.GetRandom(0, lstUnit.Count)];
            lstTarget.Add(target);
            lstUnit.Remove(target);
        }
        return lstTarget;
    }

    /// <summary>
    /// True only for types whose candidates come from the given room or its neighbours. Global
    /// types, eMawang, eSelf, eLastDeal and eNone return false.
    /// </summary>
    public bool IsAreaTarget(TargetFindType eType)
    {
        switch (eType)
        {
            case TargetFindType.eAlly:
            case TargetFindType.eAllAllies:
            case TargetFindType.eEnemy:
            case TargetFindType.eAllEnemies:
            case TargetFindType.eNearEnemies:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the dictionary indexer, so an unknown uID throws KeyNotFoundException.
    /// </summary>
    public Area GetArea(long uID)
    {
        return dictArea[uID];
    }      

    /// <summary>
    /// Steps to the next entry in listAttackSpd and wraps to index 0 after the last one. For
    /// example, with 3 speeds the index goes 0→1→2→0. The chosen speed is saved under the
    /// PlayerPrefs key "BattleSpeed".
    /// </summary>
    public void ChageAttach()
    {
        nAttackSpdIdx++;
        if (nAttackSpdIdx > (listAttackSpd.Count - 1))
            nAttackSpdIdx = 0;
        fBattleSpeed = listAttackSpd[nAttackSpdIdx];
        PlayerPrefs.SetFloat("BattleSpeed", fBattleSpeed);
    }

    public void OnClickNightMenu(string _strPopupPrefeb)
    {
        PlaySoundOneShot("Sword confirm");
        UIMgr.AddPage(_strPopupPrefeb);
    }

    /// <summary>
    /// Ignored unless this page currently has focus, so the options popup cannot open over another
    /// popup.
    /// </summary>
    public void OnClickOptionMenu()
    {
        if (focused != this) return;
        PlaySoundOneShot("DropScroll02");
        AddPage("PopupOption");
    }
    /// <summary>
    /// Undoes a top-bar menu. It clears every menu flag and bUIActiveSave so the next menu click
    /// snapshots again. It restores GameObject activity, area cursors and top-button
    /// interactability from the BackupUI dictionaries, and restores the UI type and card-select
    /// command. It then refreshes whichever list that restored UI type shows.
    /// </summary>
    public void RollbackUI()
    {
        bUIActiveSave = false;
        bTopActionCardMenu = false;
        bTopDungeonMenu = false;
        bTopPlayerMonMenu = false;
        bTopQuestMenu = false;
        bTopRelicInvenMenu = false;

        foreach (KeyValuePair<GameObject, bool> pair in this.dictUIActive)
            pair.Key.SetActive(pair.Value);
        foreach(KeyValuePair<GameObject, bool> pair in this.dictAreaCursor)
            pair.Key.SetActive(pair.Value);
        foreach (KeyValuePair<Button, bool> pair in this.dictTopButton)
            pair.Key.interactable = pair.Value;
        GC.eDungeonUIType = eTempUIAction;
        this.eCardSelectCmd = this.eCardSelectCmdBak;

        topMenuRollbackButton.SetActive(false);
        PlaySoundOneShot("DropScroll02");

        switch (GC.eDungeonUIType)
        {
            case UIActionType.eMonsterSet:
                RefreshBatchMonsterListSort();
                break;
            case UIActionType.eCardSelector:
                this.AllCardUnClick();
                break;
            case UIActionType.eCompareAndList:
                AllCardUnClick();
                SortCompareMonster();
                break;
        }
    }
    /// <summary>
    /// Captures the UI state that RollbackUI restores. The keys of dictUIActive are copied to a
    /// list first, because assigning values while enumerating the dictionary's key collection would
    /// invalidate the enumerator. The area cursor and top-button dictionaries are rebuilt from
    /// scratch on each backup. bFlag only controls whether the rollback button is shown.
    /// </summary>
    private void BackupUI(bool bFlag = true)
    {
        topMenuRollbackButton.SetActive(bFlag);
        var keys = new List<GameObject>(this.dictUIActive.Keys);
        for (int i = 0; i < keys.Count; i++)
            this.dictUIActive[keys[i]] = keys[i].activeSelf;
        this.dictAreaCursor.Clear();
        var area = new List<Area>(dictArea.Values);
        for (int i = 0; i < area.Count; i++)
            this.dictAreaCursor.Add(area[i].goBuildChk, area[i].goBuildChk.activeSelf);
        this.dictTopButton.Clear();
        this.dictTopButton.Add(btnTopBarActionCard, btnTopBarActionCard.interactable);
        this.dictTopButton.Add(btnTopBarDungeon, btnTopBarDungeon.interactable);
        this.dictTopButton.Add(btnTopBarMonster, btnTopBarMonster.interactable);
        bUIActiveSave = true;
        eTempUIAction = GC.eDungeonUIType;
        this.eCardSelectCmdBak = this.eCardSelectCmd;
    }
    /// <summary>
    /// Stops any running title animation before restarting it, so two coroutines never drive the
    /// same RectTransform. When the title is disabled, it is hidden and no text lookup happens.
    /// </summary>
    public void SetMenuTitle(bool bEnable, string strText)
    {
        if (this.crMenuTitle != null)
            StopCoroutine(crMenuTitle);
        goMenuTitle.SetActive(bEnable);
        if (!bEnable) return;
        txtMenuTitle.text = BData.GetStrings(strText);
        this.crMenuTitle = StartCoroutine(ShowMenuTitle());
    }
    /// <summary>
    /// Uses unscaled time, so the title still animates when Time.timeScale is 0. Over one second
    /// the title rises from y −166 to −76 and the text grows from scale 0 to 1 along an exponential
    /// ease-out.
    /// </summary>
    private IEnumerator ShowMenuTitle()
    {
        float fTime = 0f;
        float fRate = 0f;
        RectTransform rt = goMenuTitle.transform as RectTransform;
        while (fTime < 1f)
        {
            fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime, 0f, 1f);
            fRate = Easing.Exponential.Out(fTime);
            rt.anchoredPosition = new Vector2(0f, -166f + (90f * fRate));
            txtMenuTitle.transform.localScale = Vector3.one * fRate;
            yield return null;
        }
    }
    /// <summary>
    /// The text is only replaced when the panel is enabled. Disabling it leaves the previous text
    /// in place.
    /// </summary>
    public void SetTopDesc(bool bEnable, string strText = "")
    {
        goTopDesc.gameObject.SetActive(bEnable);
        if (!bEnable)
            return;
        txtTopDesc.text = strText;
    }
    public void SetMiddleDesc(bool bEnable, string strText = "")
    {
        goMiddleDesc.gameObject.SetActive(bEnable);
        if (!bEnable)
            return;
        txtMiddleDesc.text = strText;
    }
    /// <summary>
    /// Toggles the dungeon menu. The UI is backed up only if no snapshot is pending, so switching
    /// straight from another top menu keeps the original pre-menu state for RollbackUI. Opening the
    /// menu hides every area's build cursor, and clicking it again while open rolls back.
    /// </summary>
    public void OnClickDungeonMenu()
    {
        if (!bUIActiveSave)
            BackupUI();
        bTopPlayerMonMenu = false;
        bTopActionCardMenu = false;
        bTopQuestMenu = false;
        bTopRelicInvenMenu = false;
        if (!bTopDungeonMenu)
        {
            PlaySoundOneShot("DropScroll02");
            var area = new List<Area>(dictArea.Values);
            for (int i = 0; i < area.Count; i++)
                area[i].goBuildChk.SetActive(false);
            SettingUI(UIActionType.eNone, true, string.Empty);
            SetMenuTitle(true, "UI0089");
            bTopDungeonMenu = true;
        }
        else
        {
            RollbackUI();
        }
    }

    public void OnClickMonsterListMenu()
    {
        if (!bUIActiveSave)
            BackupUI();
        bTopDungeonMenu = false;
        bTopActionCardMenu = false;
        bTopQuestMenu = false;
        bTopRelicInvenMenu = false;
        // The scroll position is reset to the start on every click, including the click that
        // closes the menu.
        srTopbarMonListScroll.horizontalNormalizedPosition = 0;
        if (!bTopPlayerMonMenu)
        {
            PlaySoundOneShot("DropScroll02");
            SettingUI(UIActionType.eTopbarViewCard, true, string.Empty);
            InitMonsterList();
            bTopPlayerMonMenu = true;
        }
        else
        {
            RollbackUI();
        }
    }

    public void OnClickActionCardMenu()
    {
        if (!bUIActiveSave)
            BackupUI();
        bTopDungeonMenu = false;
        bTopPlayerMonMenu = false;
        bTopQuestMenu = false;
        bTopRelicInvenMenu = false;
        if (!bTopActionCardMenu)
        {
            actionTreeCanvas.InitActionTree(false);
            PlaySoundOneShot("DropScroll02");
            // SettingUI is told to turn off the top buttons, and then the action card button is
            // made interactable again so a second click reaches the RollbackUI branch.
            SettingUI(UIActionType.eActionCardTree, false, string.Empty);
            btnTopBarActionCard.interactable = true;
            bTopActionCardMenu = true;
        }
        else
        {
            RollbackUI();
        }
    }

    /// <summary>
    /// Opens the difficulty popup in none or normal mode and the challenge popup in challenge mode.
    /// Any other battle mode opens nothing.
    /// </summary>
    public void OnClickDifficultMenu()
    {
        if (GC.current.eBattleMode == BattleMode.eNone ||
            GC.current.eBattleMode == BattleMode.eNormal)
        {
            var ascPopup = AddPage("PopupDifficult") as PopupDifficult;
            ascPopup.Init(GC.nDifficult, GC.current.dictHeroUpgrade.Count > 0);
        }
        else if (GC.current.eBattleMode == BattleMode.eChallenge)
        {
            var chPopup = AddPage("PopupChallengeBattle") as PopupChallengeBattle;
            chPopup.InitViewChallenge(GC.current.eChallengeBatteKey, GC.current.nChallengeBattleDiff);
        }
    }

    public void OnClickRelicInvenMenu()
    {
        AddPage("PopupRelicInven");
    }

    public void OnClickQuestInvenMenu()
    {
        AddPage("PopupQuest");
    }

    public void OnClickRecipeMenu()
    {
        AddPage("PopupRecipe");
    }
    /// <summary>
    /// Throws KeyNotFoundException when uAreaIdx is not a room key.
    /// </summary>
    public Room GetRoom(long uAreaIdx)
    {
        return dictRoom[uAreaIdx];
    }

    /// <summary>
    /// Picks a random spot near the room's position, offset on each axis by GC.GetRandom(-18, 18),
    /// with z set to 1.
    /// </summary>
    public Vector3 GetWorkPositionInRoom(long uAreaIdx)
    {
        Vector3 nowPos = Vector2.zero;
        nowPos = MapLocalPosToWorldPos(GetRoom(uAreaIdx).transform.position, new Vector3(GC.GetRandom(-18, 18), GC.GetRandom(-18, 18)));
        return nowPos;
    }

    /// <summary>
    /// Adds only x and y. The z of both inputs is ignored and the result's z is always 1.
    /// </summary>
    public Vector3 MapLocalPosToWorldPos(Vector3 _mapWorldPos, Vector3 _localPos)
    {
        return new Vector3(_mapWorldPos.x + _localPos.x, _mapWorldPos.y + _localPos.y, 1); 
    }

    /// <summary>
    /// Mute zeroes both AudioSource volumes but leaves the stored option volumes unchanged, so
    /// unmuting restores them.
    /// </summary>
    public void SetOptionValue()
    {
        if (GC.option.bMute)
        {
            aBgmAudio.volume = 0f;
            aEffectAudio.volume = 0f;
        }
        else
        {
            aBgmAudio.volume = GC.option.fBgmVolume;
            aEffectAudio.volume = GC.option.fEffectVolume;
        }
    }
    public void GameOver()
    {
        fBattleSpeed = listAttackSpd.Count - 1;
        var popup = AddPage("PopupGameOver") as PopupGameOver;
        popup.Init(false);
    }
    public void CallDungeonInfo()
    {
        UIMgr.AddPage("PopupDungeonInfo");
    }
    /// <summary>
    /// Messages are dropped unless the dungeon UI is in battle mode.
    /// </summary>
    private void ShowGameMsg(string strMsg)
    {
        if (!GC.eDungeonUIType.Equals(UIActionType.eBattle))
            return;
        GetGameMsgBox().InitMsg(strMsg);
    }
    /// <summary>
    /// Pools message boxes in the same way as nextBattleText, returning the first inactive entry. A
    /// new clone copies the template's local scale, and its position is not reset.
    /// </summary>
    private GameMsgBox GetGameMsgBox()
    {
        GameMsgBox bt = null;
        for (int i = 0; i < listGameMsgBox.Count; i++)
        {
            if (listGameMsgBox[i].gameObject.activeInHierarchy) continue;
            return listGameMsgBox[i];
        }
        if (bt == null)
        {
            GameObject obj = Instantiate(listGameMsgBox[0].gameObject);
            RectTransform rt = obj.transform as RectTransform;
            rt.SetParent(listGameMsgBox[0].transform.parent, false);
            rt.localScale = listGameMsgBox[0].transform.localScale;
            bt = obj.transform.GetComponent<GameMsgBox>();
            listGameMsgBox.Add(bt);
        }
        return bt;
    }
    public Area OpenPortal()
    {
        return null;
    }

    /// <summary>
    /// Rebuilds the list of monsters that are not yet placed. It first hides every batch item, then
    /// shows each room's build cursor only while nMaxBatchMonster exceeds the room's monster count.
    /// Monsters with uBattleArea 0 count as unplaced. The selection is reset to the first item when
    /// only one monster is left or when called with isInit false; otherwise nSelectBatchMonsterPos
    /// is kept and that index is marked as clicked.
    /// </summary>
    public void RefreshBatchMonsterListSort(bool isInit = true)
    {
        listUnLocationMonstersAddBattleStat.Clear();
        int nCnt = 0;
        for (int i = 0; i < listBatchMonItem.Count; i++)
        {
            if (listBatchMonItem[i].gameObject.activeSelf)
            {
                listBatchMonItem[i].isClick = false;
                listBatchMonItem[i].gameObject.SetActive(false);
            }
        }
        var listRoom = new List<Room>(dictRoom.Values);
        for (int i = 0; i < listRoom.Count; i++)
        {
            // Every room's cursor tint is reset to the same colour before visibility is decided.
            listRoom[i].scArea.srBuildChk.color = new Color(0.44705883f, 0f, 0f);
            listRoom[i].scArea.goBuildChk.SetActive(listRoom[i].nMaxBatchMonster > listRoom[i].nMonsterCntInRoom);
        }
        var listMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        listMonster.Reverse();
        var listSortMonster = new List<PlayerMonsterData>();
        for (int i = 0; i < listMonster.Count; i++)
        {
            if (listMonster[i].uBattleArea != 0L)
                continue;
            listSortMonster.Add(listMonster[i]);
        }
        // When no monster is left to place, the left card panel is hidden, but the sort and list
        // rebuild still run.
        if (listSortMonster.Count == 0)
        {
            goItemLeftCard.SetActive(false);
        }
        listUnLocationMonstersAddBattleStat = SortPlayersMonsters(btTextMonsterBatchSort, isInit, listSortMonster, "monsterBatch");
        if ((listUnLocationMonstersAddBattleStat.Count == 1) || (!isInit))
        {
            nSelectBatchMonsterPos = 0;
        }
        for (int i = 0; i < listUnLocationMonstersAddBattleStat.Count; i++)
        {
            ScrollItemPlayerMonster itemPlayerMonster = GetBatchMon();
            itemPlayerMonster.InitItem(listUnLocationMonstersAddBattleStat[i].data, nCnt);
            if (nSelectBatchMonsterPos == nCnt)
            {
                itemPlayerMonster.isClick = true;
            }
            else
            {
                itemPlayerMonster.isClick = false;
            }
            nCnt++;
        }
        PlaySoundOneShot("DropScroll02");
    }
    /// <summary>
    /// Re-sorts with isInit false, which also moves the selection back to the first monster.
    /// </summary>
    public void SortMonsterBatch()
    {
        RefreshBatchMonsterListSort(false);
    }

    /// <summary>
    /// Unassigns every placed monster and writes it back to dictMonster. Each room that held one
    /// has its monster list cleared, and MWUnit is re-added only in the MW room before fight
    /// positions are refreshed. All non-MW units are then deactivated, and listAllUnit is emptied
    /// entirely, including the MW entry.
    /// </summary>
    public void PlayerMonsterReBatch()
    {
        var players = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        for (int i = 0; i < players.Count; i++)
        {
            long battleArea = players[i].uBattleArea;
            if (battleArea == 0L)
                continue;
            players[i].uBattleArea = 0L;
            GC.current.dictMonster[players[i].uID] = players[i];
            if (dictRoom[battleArea].listMonster.Count > 0)
                dictRoom[battleArea].listMonster.Clear();
            if (MWRoom == dictRoom[battleArea])
                dictRoom[battleArea].listMonster.Add(MWUnit);
            dictRoom[battleArea].RefreshFightPosForMonster();
        }
        for (int i = 0; i < listAllUnit.Count; i++)
        {
            if (!listAllUnit[i].isMW)
                listAllUnit[i].gameObject.SetActive(false);
        }
        nSelectBatchMonsterPos = 0;
        listAllUnit.Clear();
        RefreshBatchMonsterListSort();
    }

    /// <summary>
    /// Fills fight rooms automatically. A candidate room is a fight room whose nBatchMonster is
    /// greater than its current monster count; the dark road also qualifies when the two are equal.
    /// Each of nLeftCardCnt passes calls OnAutoMonsterBatch once on every candidate that still has
    /// room, by nMaxBatchMonster against nMonsterCntInRoom, and drops the full ones.
    /// </summary>
    public void AutoMonsterBatch()
    {
        var listRoom = new List<Area>(dictArea.Values);
        var listBatchRoom = new List<Area>();
        for (int i = 0; i < listRoom.Count; i++)
        {
            if (listRoom[i].scRoom == null)
                continue;
            RoomData room = BData.GetRoom(listRoom[i].scRoom.eRoom);
            if (room.eRoomKey == RoomKey.eNone)
                continue;
            if (room.eRoomType != RoomType.eFight)
                continue;
            if (room.eRoomKey == RoomKey.eDarkRoad) 
            {
                if (room.nBatchMonster >= listRoom[i].scRoom.listMonster.Count)
                {
                    listBatchRoom.Add(listRoom[i]);
                }
            }
            else if (room.nBatchMonster > listRoom[i].scRoom.listMonster.Count)
            {
                listBatchRoom.Add(listRoom[i]);
            }
        }

        // The pass count is taken from the unplaced list before any placement, so that list must
        // be current when this runs.
        int nLeftCardCnt = this.listUnLocationMonstersAddBattleStat.Count;
        for (int i = 0; i < nLeftCardCnt; i++)
        {
            var disableScAry = new List<Area>();
            for (int j = 0; j < listBatchRoom.Count; j++)
            {
                if (listBatchRoom[j].scRoom.nMaxBatchMonster <= listBatchRoom[j].scRoom.nMonsterCntInRoom)
                    disableScAry.Add(listBatchRoom[j]);
                else
                    listBatchRoom[j].OnAutoMonsterBatch();
            }
            // Full rooms are collected first and removed afterwards, because removing from
            // listBatchRoom inside the loop above would skip entries.
            for(int j = 0; j < disableScAry.Count; j++)
                listBatchRoom.Remove(disableScAry[j]);
        }
        // After placement the selection is reset, and both the placed view and the unplaced list
        // are refreshed.
        this.nSelectBatchMonsterPos = 0;
        RefreshBatchMonster();
        RefreshBatchMonsterListSort();
    }
}
