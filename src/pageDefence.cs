using UnityEngine;
using UnityEngine.UI;
using TW;
using Spine;
using Spine.Unity;

using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

using CC = GallanexGameCC;
using GallanexDefine;
using GallanexSystem;
using Packet;

using Enum = GallanexGame.Base.Enum;
using Error = GallanexGame.Base.Error;
using Event = GallanexDefine.EventDefine.Event;

public partial class pageDefence : UIMgr
{
    private ScrollItemSkill nextSkillChnItem
    {
        get
        {
            for (int i = 0; i < listSkillCngItem.Count; i++)
                if (!listSkillCngItem[i].gameObject.activeSelf)
                    return listSkillCngItem[i];
            GameObject newObject = Instantiate(listSkillCngItem[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listSkillCngItem[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listSkillCngItem[0].transform.localPosition;
            ScrollItemSkill result = newObject.GetComponent<ScrollItemSkill>();
            listSkillCngItem.Add(result);
            return result;
        }
    }

    public ScrollItemCard itemChoiceMonCom
    {
        get
        {
            for (int i = 0; i < listChoiceMonCom.Count; i++)
                if (!listChoiceMonCom[i].gameObject.activeSelf)
                    return listChoiceMonCom[i];
            GameObject newObject = Instantiate(listChoiceMonCom[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listChoiceMonCom[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listChoiceMonCom[0].transform.localPosition;
            ScrollItemCard result = newObject.GetComponent<ScrollItemCard>();
            listChoiceMonCom.Add(result);
            return result;
        }
    }

    public ScrollItemCard itemSpecialMonsterModiMaterial
    {
        get
        {
            for (int i = 0; i < listSpecialMonsterModiMaterial.Count; i++)
                if (!listSpecialMonsterModiMaterial[i].gameObject.activeSelf)
                    return listSpecialMonsterModiMaterial[i];
            GameObject newObject = Instantiate(listSpecialMonsterModiMaterial[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listSpecialMonsterModiMaterial[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listSpecialMonsterModiMaterial[0].transform.localPosition;
            ScrollItemCard result = newObject.GetComponent<ScrollItemCard>();
            listSpecialMonsterModiMaterial.Add(result);
            return result;
        }
    }

    public ScrollItemPlayerBuff itemMWBuff
    {
        get
        {
            for (int i = 0; i < listMWBuff.Count; i++)
                if (!listMWBuff[i].gameObject.activeSelf)
                    return listMWBuff[i];
            GameObject newObject = Instantiate(listMWBuff[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listMWBuff[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listMWBuff[0].transform.localPosition;
            ScrollItemPlayerBuff result = newObject.GetComponent<ScrollItemPlayerBuff>();
            listMWBuff.Add(result);
            return result;
        }
    }

    public BuffText nextBuffText
    {
        get
        {
            BuffText result = null;
            for (int i = 0; i < listBuffText.Count; i++)
            {
                if (!listBuffText[i].gameObject.activeInHierarchy)
                {
                    result = listBuffText[i];
                    break;
                }
            }

            if (result == null)
            {
                GameObject newBuffText = Instantiate(listBuffText[0].gameObject);
                newBuffText.transform.SetParent(listBuffText[0].transform.parent, false);
                newBuffText.transform.localPosition = Vector3.zero;
                newBuffText.transform.localScale = listBuffText[0].transform.localScale;
                result = newBuffText.GetComponent<BuffText>();
                listBuffText.Add(result);
            }

            return result;
        }
    }

    private float fBattleSpeed
    {
        get { return fAttachVal; }
        set
        {
            fAttachVal = value;
            Time.timeScale = fAttachVal;
            AttachTxt.text = "x" + fAttachVal;
        }
    }

    public bool isFocusedMain { get { return UIMgr.focused == this; } }

    public int nPortalCnt
    { 
        get
        {
            return (GC.nDifficult * 2) + Mathf.CeilToInt(nDay * 0.1f);
        }
    }

    public ScrollItemCard NextShowCard
    {
        get
        {
            for (int i = 0; i < listShowCard.Count; i++)
            {
                if (!listShowCard[i].gameObject.activeInHierarchy)
                {
                    listShowCard[i].gameObject.SetActive(true);
                    return listShowCard[i];
                }
            }

            GameObject newObject = GameObject.Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
            RectTransform newRect = newObject.transform as RectTransform;
            newRect.SetParent(rtTopBoard, false);
            newRect.anchorMax = Vector2.one * 0.5f;
            newRect.anchorMin = Vector2.one * 0.5f;
            ScrollItemCard result = newObject.GetComponent<ScrollItemCard>();
            result.btnCard.enabled = false;
            listShowCard.Add(result);
            return result;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        obj = this;
        Screen.sleepTimeout = -1;

        BData.ResetMWUnlockItem();
        BData.RefreshGameData();
        GC.RefreshAbsent();
        fCardWidth = 294f;
        fCardHeight = 420f;

        textCardSkip.text = BData.GetStrings("UI0100");
        textCardSelect.text = BData.GetStrings("UI0101");
        txtBack.text = BData.GetStrings("UI0203");
        txtActionStoreSelect.text = BData.GetStrings("UI0064");
        txtStoreBuy.text = BData.GetStrings("UI0100");
        textPlayerCardListNext.text = BData.GetStrings("UI0100");
        textPlayerCardListSkip.text = BData.GetStrings("UI0203");
        textPlayerCardListSelect.text = BData.GetStrings("UI0101");
        textMWComposeBack.text = BData.GetStrings("UI0203");
        textMWComposeConfirm.text = BData.GetStrings("UI0101");
        textMWComposeNext.text = BData.GetStrings("UI0100");
        textRoomSpecialModiListTitle.text = "- " + BData.GetStrings("UI0185") + " -";
        textRoomSpecialModiListNext.text = BData.GetStrings("UI0203");
        textRoomSpecialModiListSelect.text = BData.GetStrings("UI0207");
        textMonsterSpecialModiListTitle.text = "- " + BData.GetStrings("UI0219") + " -";
        textMonsterSpecialModiListNext.text = BData.GetStrings("UI0203");
        textMonsterSpecialModiListSelect.text = BData.GetStrings("UI0222");
        textBattleResultNext.text = BData.GetStrings("UI0100");
        textBattleRewardNext.text = BData.GetStrings("UI0206");
        textBattleRewardBack.text = BData.GetStrings("UI0203");
        textAutoBatch.text = BData.GetStrings("UI0209");
        textReBatch.text = BData.GetStrings("UI0208");
        textChoiceConfirm.text = BData.GetStrings("UI0101");
        textSkillCng.text = BData.GetStrings("UI0160");
        textAutoAtkDesc.text = BData.GetStrings("UI0259");
        txtMonsterComposeConfirm.text = BData.GetStrings("UI0101");
        txtMonsterComposeBack.text = BData.GetStrings("UI0100");
        textSkillCngBack.text = BData.GetStrings("UI0203");
        textSaveExchangeRoom.text = BData.GetStrings("UI0101");
        textExchangeRoom.text = BData.GetStrings("UI0304");
        textChoiceBack.text = BData.GetStrings("UI0203");
        textExchangeBack.text = BData.GetStrings("UI0203");
        textHeroUpgradeConfirm.text = BData.GetStrings("UI0101");
        textRoomUpgradeBack.text = BData.GetStrings("UI0203");
        textRoomUpgradeConfirm.text = BData.GetStrings("UI0101");
        textMonsterSaleBtn.text = BData.GetStrings("UI0329");
        textMonsterSaleBack.text = BData.GetStrings("UI0203");
        textFreeSelectAdd.text = BData.GetStrings("UI0332");
        textFreeSelectClose.text = BData.GetStrings("UI0333");

        string sortText = string.Empty;
        List<string> listSortText = new List<string>();
        listSortText.Add(BData.GetStrings("UI0149"));
        listSortText.Add(BData.GetStrings("UI0150"));
        listSortText.Add(BData.GetStrings("UI0151"));
        listSortText.Add(BData.GetStrings("UI0173"));
        listSortText.Add(BData.GetStrings("UI0174"));
        listSortText.Add(BData.GetStrings("UI0175"));
        for (int i = 0; i < listSortText.Count; i++)
        {
            if (sortText == string.Empty)
                sortText = listSortText[i];
            else if (sortText.Length < listSortText[i].Length)
                sortText = listSortText[i];
        }
        btTextMonsterBatchSort.text = sortText;

        vGoldTextPos = textGoldText.transform.GetComponent<RectTransform>().anchoredPosition;

        SetOptionValue();

        if (GC.current.eBattleMode == CC.BattleMode.eChallenge)
            imgDifficultIcon.sprite = ResourceMgr.GetEtcSprite("challenge1");
        else
            imgDifficultIcon.sprite = ResourceMgr.GetEtcSprite("hard1");
    }
    protected override void Start()
    {
        base.Start();

        btTextMonsterBatchSort.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, btTextMonsterBatchSort.preferredWidth);
        rtMonsterBachSortBG.sizeDelta = new Vector2(btTextMonsterBatchSort.rectTransform.sizeDelta.x + 70f, rtMonsterBachSortBG.sizeDelta.y);

        SetDay();
        RefreshTopBar();

        if(GC.eDungeonUIType == CC.UIActionType.eStartOption)
        {
            actionTreeCanvas.InitActionTree();
            SettingUI(CC.UIActionType.eActionCardTree, true);
            SettingUI(CC.UIActionType.eStartOption, true);

            List<CC.StartOptionData> listInitOption = new List<CC.StartOptionData>();
            for (int i = 0; i < 3; i++)
            {
                var newOption = BData.eRandomStartOption;
                while (listInitOption.Contains(newOption))
                    newOption = BData.eRandomStartOption;

                listInitOption.Add(newOption);
            }
            InitStartOptionEvnet(listInitOption);

            GC.current.bBossKill = false;
        }
        else
        {
            if (GC.eDungeonUIType.Equals(CC.UIActionType.eActionCardTree))
                actionTreeCanvas.InitActionTree();

            if (GC.bLoadDefence || GC.current.arrLastActionPoint == null)
            {
                if (GC.current.listSuccRoom.Count > 0 || GC.current.listSuccMonster.Count > 0)
                    AddPage("PopupSuccession");
                
                if(GC.bNewGame && GC.CheckBuyRebirthStoreItem(CC.ValueKey.eStartRelic))
                {
                    SetMsg(BData.GetStrings("UI0267"));
                    PlaySoundOneShot("PowerUp68_getReward");
                    GC.bNewGame = false;
                }

                SettingUI(GC.eDungeonUIType, true);
            }
            else
                LoadActionCard(GC.GetTaskCard(GC.current.arrLastActionPoint[0, 0], GC.current.arrLastActionPoint[0, 1]));
            GC.bLoadDefence = true;
        }
    }
    protected override void Update()
    {
        base.Update();

        if (!isFocusedMain) return;

        if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), "Escape")) && UIMgr.focused == this)
        {
            switch (GC.eDungeonUIType)
            {
                case CC.UIActionType.eNone:
                    RollbackUI();
                    break;
                case CC.UIActionType.eActionDealer:
                    StoreBuyEnd();
                    break;
                case CC.UIActionType.eActionCardTree:
                    if (topMenuRollbackButton.activeInHierarchy)
                        RollbackUI();
                    else
                        OnClickOptionMenu();
                    break;
                case CC.UIActionType.eBattle:
                    OnClickOptionMenu();
                    break;
                case CC.UIActionType.eBattleReward:
                    BackBattleReward();
                    break;
                case CC.UIActionType.eBattleResult:
                    ViewBattleResult();
                    break;
                case CC.UIActionType.eCardSelector:
                    if (goCardSkip.activeInHierarchy)
                        SkipCardSelect();
                    else
                        OnClickOptionMenu();
                    break;
                case CC.UIActionType.eMonsterSet:
                    SaveMonsterBatch(false);
                    break;
                case CC.UIActionType.eDungeonSet:
                    OnClickOptionMenu();
                    break;
                case CC.UIActionType.eTopbarViewCard:
                    OnClickMonsterListMenu();
                    break;
                case CC.UIActionType.eViewCardList:
                    if (goPlayerCardListSkip.activeInHierarchy)
                        ReturnToDungeonCardSelector();
                    else
                        OnClickOptionMenu();
                    break;
                default:
                    OnClickOptionMenu();
                    break;
            }
        }

        if(bGetRelicAni && Input.GetMouseButtonDown(0))
        {
            if(crGetRelicAni != null)
            {
                StopCoroutine(crGetRelicAni);
                WaitAndSettingUIUnder();
                bGetRelicAni = false;
            }
            itemGetRelic.gameObject.SetActive(false);
        }

        if (!GC.eDungeonUIType.Equals(CC.UIActionType.eBattle) || !goUIBattle.activeSelf) return;

        if (MWUnit != null && MWUnit.isDead)
            return;

        if(nCreateHeroListIdx < listTempCreateHero.Count)
        {
            fTempHeroCreateTime += Time.deltaTime;
            if (fTempHeroCreateTime >= (fHeroCreateCycle * fHeroCreateRandFactor))
            {
                short nSID = listTempCreateHero[nCreateHeroListIdx];
                CreateHero(nSID);
                fTempHeroCreateTime = 0f;
                fHeroCreateRandFactor = GC.GetRandom(0.4f, 1.6f);
            }
        }
         
        if(bManaChanged)
        {
            RefreshMana();
            bManaChanged = false;
        }

        if(bAutoAtk)
        {
            OnActivePower(eLastClickPower);
            bAutoAtk = false;
        }
    }

    public void RefreshTopMWHP()
    {
        float temp = 0f;
        if (GC.eDungeonUIType == CC.UIActionType.eBattle && MWUnit != null)
        {
            textMawangHP.text = MWUnit.fCurrentHP.ToString("N0") + "/" + MWUnit.fFixMaxHP.ToString("N0");
            temp = MWUnit.fCurrentHP > 0 && MWUnit.fFixMaxHP > 0 ? MWUnit.fCurrentHP / MWUnit.fFixMaxHP : 0;
        }
        else
        {
            textMawangHP.text = GC.current.fMWHP.ToString("N0") + "/" + GC.statMW.fCalcHP.ToString("N0");
            temp = (float)GC.current.fMWHP > 0 && GC.statMW.fCalcHP > 0 ? (float)GC.current.fMWHP / GC.statMW.fCalcHP : 0;
        }
        rtMawngHP.anchorMax = new Vector2(temp, rtMawngHP.anchorMax.y);
    }

    public void RefreshTopBar()
    {
        GC.RefreshGlobalBonus();
        textGoldText.text = GC.nGold.ToString("N0");
        GallanexGameCC.UnitData mawangInfo = BData.GetUnit(GC.current.dataMW.sID);
        imgMawangSym.sprite = mawangInfo.imgSymbol;
        textMawangName.text = BData.GetStrings(mawangInfo.strName);
        textMawangName.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textMawangName.preferredWidth);
        RefreshTopMWHP();
        txtRelicCnt.text = GC.current.dictRelic.Count.ToString("N0");

        var listQuest = new List<CC.QuestData>(BData.dictQuest.Values);
        int nValidQuestCount = 0;

        for(int i=0; i< listQuest.Count; i++)
        {
            var nPlayerQuestStep = GC.GetPlayerQuestCompleteStep(listQuest[i].eType);

            if (nPlayerQuestStep >= listQuest[i].listMax.Count) continue;   // 퀘스트 완료

            if(GC.CheckQuest(listQuest[i]) >= 1.0f)
            {
                // 완료되었는데 완로상태를 갱신 안했을 뿐
                GC.CompleteQuest(listQuest[i]);
            }
        }

        textQuestCnt.text = nValidQuestCount.ToString("N0");
    }

    public void RefreshBatchMonster()
    {
        var listArea = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
        var listPlayerMonster = new List<CC.PlayerMonsterData>(GC.current.dictMonster.Values);

        int limitCnt = 0;
        for (int i = 0; i < listArea.Count; i++)
        {
            if (!listArea[i].isUsable) 
                continue;
            if(!listArea[i].eRoomID.Equals(CC.RoomKey.eNone))    
                dictArea[listArea[i].uID].scRoom.listMonster.Clear();
            
            limitCnt = BData.GetRoom(listArea[i].eRoomID).nBatchMonster;
            for (int j = 0; j < listPlayerMonster.Count; j++)
            {
                if (listPlayerMonster[j].uBattleArea != listArea[i].uID) continue;
                if (limitCnt > 0)
                    limitCnt--;
                else
                    listPlayerMonster[j].uBattleArea = 0;
            }
        }

        for(int i=0; i<listAllUnit.Count; i++)
        {
            listAllUnit[i].gameObject.SetActive(false);
        }
        listAllUnit.Clear();

        if (MWUnit != null)
        {
            MWUnit.gameObject.SetActive(false);
            MWRoom.listMonster.Clear();
        }

        MWUnit = MWRoom.CreateMonster(GC.current.dataMW);
        MWUnit.RefreshStat();
        RefreshMWBuff();

        int blockedCnt = 0;
        for (int i = 0; i < listPlayerMonster.Count; i++)
        {
            if (listPlayerMonster[i].uBattleArea == 0) continue;

            Area area = dictArea[listPlayerMonster[i].uBattleArea];
            if (area.scRoom == null || !area.scRoom.eType.Equals(CC.RoomType.eFight))
                continue;

            var newUnit = area.scRoom.CreateMonster(listPlayerMonster[i]);
            SetHeroUpgradeCard(newUnit);
            blockedCnt++;

            if (listPlayerMonster[i].byGrade > 1)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster2);
            if (listPlayerMonster[i].byGrade > 2)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster3);
            if (listPlayerMonster[i].byGrade > 3)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster4);
            if (listPlayerMonster[i].byGrade > 4)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster5);
        }

        var listAllArea = new List<Area>(dictArea.Values);
        List<Unit> listTarget = new List<Unit>();
        for (int i = 0; i < listAllArea.Count; i++)
        {
            if (listAllArea[i].scRoom == null) continue;

            switch (listAllArea[i].scRoom.eRoom)
            {
                case CC.RoomKey.eDarkVeil:
                    listTarget = GetAdjacentUnit(listAllArea[i].uAreaUID, false);
                    for (int j = 0; j < listTarget.Count; j++)
                    {
                        listTarget[j].AddBuff(CC.BuffKey.eBlock, Mathf.RoundToInt(listAllArea[i].scRoom.fValue1));
                    }
                    break;
                case CC.RoomKey.eTreeofLife:
                    listTarget = GetAdjacentUnit(listAllArea[i].uAreaUID, false);
                    for (int j = 0; j < listTarget.Count; j++)
                    {
                        listTarget[j].AddBuff(CC.BuffKey.eAbsorb, Mathf.RoundToInt(listAllArea[i].scRoom.fValue1));
                    }
                    break;
                case CC.RoomKey.eSteelShield:
                case CC.RoomKey.eIronWall:
                    listTarget = GetAdjacentUnit(listAllArea[i].uAreaUID, false);
                    for (int j = 0; j < listTarget.Count; j++)
                    {
                        listTarget[j].AddBuff(CC.BuffKey.eShield, Mathf.RoundToInt(listAllArea[i].scRoom.fValue1));
                    }
                    break;
            }
        }

        if (GC.GetLog(GallanexGameCC.LogKey.eBatchMonsterCnt) < blockedCnt)
            GC.SetLog(GallanexGameCC.LogKey.eBatchMonsterCnt, blockedCnt);

        GC.CompleteQuest(CC.QuestType.eMonsterBatch);

        RefreshTopBar();
    }

    private void SetBattle()
    {
        GC.fHighestDmg = 0f;
        fHeroKillScore = 0f;
        fEliteKillScore = 0f;
        fBossKillScore = 0f;
        txtGoddess.text = string.Empty;

        byte diffDiv = (byte)Mathf.Min(14, GC.nBossBattle);

        #region -- 용사 생성 및 보상 설정 --
        nBattleGold = GC.GetRandom(14 + GC.nBossBattle, 25 + (GC.nBossBattle * 5));
        listTempCreateHero.Clear();
        List<CC.UnitData> listTempHero = new List<CC.UnitData>();

        GallanexGameCC.BossBattleData bossBattleData = null;
        bool bBossTask = eBattleKind == GallanexGameCC.TaskKey.eBossBattle;
        GallanexGameCC.UnitData bossHero = null;
        if (bBossTask)
        {
            bossBattleData = BData.GetBossBattleData(GC.nBossBattle);
            bossHero = BData.GetUnit(bossBattleData.sBossID);
            nTempNotoriety--;
            listTempCreateHero.Add(bossHero.sID);

            if (GC.CheckDifficult(CC.GameDifficult.eHell) && bossHero != null)
                listTempCreateHero.Add(bossHero.sID);

            var listTempMinions = new List<GallanexGameCC.UnitData>();
            for (int i = 0; i < bossBattleData.listMinionSID.Count; i++)
            {
                listTempMinions.Add(BData.GetUnit(bossBattleData.listMinionSID[i]));
            }

            listTempHero.AddRange(listTempMinions);
        }
        else
            listTempHero.AddRange(BData.GetHeroByGrade(0, diffDiv, eBattleKind == GallanexGameCC.TaskKey.eSpecialBattle));

        fHeroBonus = 1f;
        while (nTempNotoriety > 0)
        {
            if (listTempCreateHero.Count < nMaxHeroCreate)
            {
                GallanexGameCC.UnitData addItem = listTempHero[GC.GetRandom(0, listTempHero.Count)];
                listTempCreateHero.Add(addItem.sID);
            }
            else
                fHeroBonus += 0.01f;

            nTempNotoriety--;
        }

        GC.fHeroHealth = (28f + GC.nDifficult + (30f + GC.nDifficult) * ((nDay * 0.15f) + (nDay * nDay * 0.0012f) + ((GC.nBossBattle + 1) * (GC.nBossBattle + 2) * 0.5f))) * fHeroBonus;
        GC.fHeroAttack = (8f + (GC.nBossBattle * 2) + (nDay * 0.2f) + ((GC.nBossBattle + 1) * (GC.nBossBattle + 2) * 0.4f)) * fHeroBonus;

        nBossIndex = bBossTask ? 0 : GC.GetRandom(2, listTempCreateHero.Count);
        fHeroCreateCycle = ((30f + listTempCreateHero.Count) * fHeroCreateEndTimePer) / listTempCreateHero.Count;
        #endregion

        #region -- 여신 세팅 --
        listGoddess.Clear();
        dictGoddess.Clear();
        if (eBattleKind == GallanexGameCC.TaskKey.eBossBattle && GC.eDungeonUIType.Equals(GallanexGameCC.UIActionType.eBattle))
        {
            var listBuffData = new List<CC.BuffData>(BData.dictBuff.Values);
            var listGoddessType = bossBattleData.listGoddess;
            for (int i = 0; i < listGoddessType.Count; i++)
            {
                CC.GoddessData data = new CC.GoddessData();
                data.eType = bossBattleData.listGoddess[i];
                data.fValue01 = bossBattleData.listValue01[i];
                data.fValue02 = bossBattleData.listValue02[i];
                dictGoddess.Add(data.eType, data);
                this.listGoddess.Add(data.eType);

                string replaceText = data.strDesc;
                for (int j = 0; j < listBuffData.Count; j++)
                {
                    replaceText = replaceText.Replace(listBuffData[j].strReplace, "<color='orange'>" + BData.GetStrings(listBuffData[j].strName) + "</color>")
                        .Replace("[V1]", data.fValue01.ToString()).Replace("[V2]", data.fValue02.ToString()).Replace("[V1P]", data.fValue01.ToString("P0"));
                }
                txtGoddess.text += replaceText;
                if (i != listGoddessType.Count - 1) txtGoddess.text += "\n";
            }
		}
        #endregion
	}
}
