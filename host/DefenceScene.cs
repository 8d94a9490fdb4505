// The wiring that the scene file and prefabs would hold in Unity, for the defence scene ("2_Defence") and the prefabs its jobs open.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    // 맵 프리팹마다 통로 방향 (x 는 오른쪽, y 는 위): 01 은 맨 위 줄, 03 은 맨 아래 줄, R 은 입구 쪽(오른쪽) 끝 열, L 은 마왕방 쪽(왼쪽) 끝 열
    static readonly Dictionary<string, Vector2[]> dictMapWay = new Dictionary<string, Vector2[]>
    {
        { "C01", new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1) } },
        { "C02", new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) } },
        { "C03", new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1) } },
        { "R01", new[] { new Vector2(-1, 0), new Vector2(0, -1) } },
        { "R02", new[] { new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) } },
        { "R03", new[] { new Vector2(-1, 0), new Vector2(0, 1) } },
        { "L01", new[] { new Vector2(1, 0), new Vector2(0, -1) } },
        { "L02", new[] { new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) } },
        { "L03", new[] { new Vector2(1, 0), new Vector2(0, 1) } },
    };

    /// <summary>
    /// Sets up the pageDefence found on go. Pool templates are built, objects are nested with
    /// Under, and button handlers are recorded with Buttons and OnClick as ClickEntry components.
    /// Refusal in Clicks.cs later searches those entries by target and method name to decide
    /// whether a call on the page could come from a click.
    /// </summary>
    static partial void SetupDefenceScene(GameObject go)
    {
        pageDefence page = go.GetComponent<pageDefence>();
        // 몬스터 풀의 틀 (꺼진 채로)
        GameObject goMonster = new GameObject("Monster");
        // The object is switched off before the Monster is added, so the template stays inert. In
        // Unity an inactive object holds back Awake and OnEnable until a copy of it is switched
        // on.
        goMonster.SetActive(false);
        goMonster.transform.SetParent(page.trAreaGrp);
        // NoArea strips the template's own nowArea and hands back the same Monster, so the call
        // fits inside Add.
        page.listMonsterPool.Add(NoArea(goMonster.AddComponent<Monster>()));
        // 행동 트리: 캔버스 위에 네 줄, 줄마다 카드 풀의 첫 카드
        ActionTreeCanvas tree = page.actionTreeCanvas;
        tree.gameObject.AddComponent<Canvas>();
        // 첫 줄은 cgTree1 아래에; 둘째 줄부터는 미리 보기라 누를 수 없다
        Under(tree.cgTree1, tree.cvTree1);
        foreach (Canvas cvPreview in new[] { tree.cvTree2, tree.cvTree3, tree.cvTree4 })
        {
            // Blocked walks up from a button and stops at any CanvasGroup with blocksRaycasts
            // false. Every card under rows 2 to 4 is therefore refused as "under cvTree2/3/4,
            // which takes no clicks now".
            cvPreview.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;
        }
        // The page's own selected card gets the same hidden references as the tree cards below:
        // its RectTransform, background image and name text.
        SetupActionCard(page.selectActionCard);
        // An empty array rather than null leaves the upgrade effect with no particle systems to
        // run.
        page.psUpgrade.ps = new ParticleSystem[0];
        // 패널 안에 있는 것들 (패널이 꺼지면 같이 꺼진다)
        Under(page.goUIDungeonSet, page.itemDungeonSet, page.itemDungeonUpg, page.itemDungeonChn);
        Under(page.btnDungeonSet.gameObject, page.txtDungeonSet);
        Under(page.btnDungeonUpg.gameObject, page.txtDungeonUpg);
        Under(page.btnDungeonChn.gameObject, page.txtDungeonChn);
        Under(page.goItemLeftCard, page.itemLeftCard);
        Under(page.goItemRightCard, page.itemRightCard);
        Under(page.goUICardSelect, page.glgCardSelect);
        Under(page.goCardSkip, page.textCardSkip);
        Under(page.goCardSelectSave, page.textCardSelect);
        Under(page.goUIMonsterSet, page.rtMonsterBachSortBG);
        Under(page.goUIMonsterList, page.MWMonsterLists);
        Under(page.goUIMWCompose, page.itemMWComposeCard, page.BtCompareSortText);
        Under(page.goUIMonsterComposeList, page.monsterComposeFirst, page.monsterComposeSecond);
        Under(page.goUIUnitSkillChange, page.itemSkillCngUnit);
        Under(page.goUIFreeSelectItem, page.goFreeSelectDetail);
        Under(page.goFreeSelectDetail, page.itemFreeSelectDetail);
        Under(page.goUIActionEvent, page.txtEventDesc, page.imgEventImage);
        Under(page.goUIBattle, page.textAutoAtkDesc);
        Under(page.goUIRoomSpecialModiList, page.textRoomSpecialModiListTitle, page.textRoomSpecialModiListSelect);
        Under(page.goUIMonsterSpecialModiList, page.textMonsterSpecialModiListTitle, page.textMonsterSpecialModiListSelect);
        Under(page.goTutorial, page.textTitle, page.TextTutorial);
        Under(page.goMenuTitle, page.txtMenuTitle);
        // The Back and Next buttons go inside the tutorial panel. The panel object itself also
        // gets a ClickEntry for CloseTutorial, so Refusal checks that one against the panel's own
        // visibility.
        Buttons(page.goTutorial, page, (page.goTutoBackButton, "OnClickTutorialBackButton"), (page.goTutoNextButton, "OnClickTutorialNextButton"));
        OnClick(page.goTutorial, page, "CloseTutorial");
        OnClick(page.goTutorialButton, page, "ClickTutorialButton");
        // 윗줄의 단추들은 그 레이캐스터(grTopbar) 아래에
        Buttons(page.grTopbar.gameObject, page, (page.btnTopBarDungeon, "OnClickDungeonMenu"), (page.btnTopBarMonster, "OnClickMonsterListMenu"),
            (page.btnTopBarActionCard, "OnClickActionCardMenu"), (page.btnTopBarQuest, "OnClickQuestInvenMenu"), (page.topMenuRollbackButton, "RollbackUI"),
            (page.imgDifficultIcon, "OnClickDifficultMenu"), (page.txtRelicCnt, "OnClickRelicInvenMenu"));
        // 패널마다 그 안의 단추와 그것이 부르는 처리기
        Buttons(page.goUIDungeonSet, page, (page.btnDungeonSet, "OnDungeonRoomSet"), (page.btnDungeonUpg, "OnDungeonRoomUpg"), (page.btnDungeonChn, "OnDungeonRoomChn"),
            (page.textBuildSkip, "SkipBuild"));
        Buttons(page.goUICardSelect, page, (page.goCardSkip, "SkipCardSelect"), (page.goCardSelectSave, "OnSelectCard"));
        Buttons(page.goUIMonsterSet, page, (page.textAutoBatch, "AutoMonsterBatch"), (page.textReBatch, "PlayerMonsterReBatch"),
            (page.btTextMonsterBatchSort, "SortMonsterBatch"));
        // The whole monster-set panel carries the SaveMonsterBatch entry. The save call is
        // accepted whenever that panel is shown and nothing covers it.
        OnClick(page.goUIMonsterSet, page, "SaveMonsterBatch");
        Buttons(page.goUIBattle, page, (page.goGameSpeed, "ChageAttach"), (page.goAutoAtkElt, "toggledAutoAtk"));
        Under(page.goGameSpeed, page.AttachTxt);
        Buttons(page.goUIBattleResult, page, (page.textBattleResultNext, "ViewBattleResult"));
        Buttons(page.goUIBattleReward, page, (page.goBattleRewardBack, "BackBattleReward"), (page.textBattleRewardNext, "NextDay"));
        Under(page.goBattleRewardBack, page.textBattleRewardBack);
        Buttons(page.goUIPlayerCardList, page, (page.goPlayerCardListSkip, "ReturnToDungeonCardSelector"), (page.goPlayerCardListSelect, "OnSelectCard"),
            (page.goPlayerCardListNext, "NextScene"));
        Under(page.goPlayerCardListSkip, page.textPlayerCardListSkip);
        Under(page.goPlayerCardListSelect, page.textPlayerCardListSelect);
        Under(page.goPlayerCardListNext, page.textPlayerCardListNext);
        Buttons(page.goUIMonsterList, page, (page.BtTextMonsterList, "SortMonsterList"));
        // Next and Back both record NextScene. Refusal accepts the call if any one of the recorded
        // buttons passes Blocked, because it looks for a null among their reasons.
        Buttons(page.goUIMWCompose, page, (page.goMWComposeConfirm, "OnSelectCard"), (page.textMWComposeNext, "NextScene"), (page.textMWComposeBack, "NextScene"));
        Under(page.goMWComposeConfirm, page.textMWComposeConfirm);
        // 정렬 단추는 다음 순서로 넘긴다 (기본값 true 는 지금 순서를 다시 쓸 뿐)
        OnClick(page.BtCompareSortText, page, "SortCompareMonster", "false");
        Buttons(page.goUIMonsterComposeList, page, (page.goMonsterComposeSelect, "OnSelectCard"), (page.goMonsterComposeNext, "NextScene"),
            (page.txtMonsterComposeList, "SortMonsterComposeList"));
        Under(page.goMonsterComposeSelect, page.txtMonsterComposeConfirm);
        Under(page.goMonsterComposeNext, page.txtMonsterComposeBack);
        Buttons(page.goUIChoiceMonCompose, page, (page.btnChoiceConfirm, "OnChoiceMonCompose"), (page.textChoiceBack, "CancleMonComposeChoice"));
        Under(page.btnChoiceConfirm, page.textChoiceConfirm);
        // 상인의 사기 단추는 물건을 누르면 보인다; btnStoreBuy 는 상점 카드(eStore)를 고를 때만 보인다
        Buttons(page.goUIDealerStore, page, (page.btnActionStoreSelect, "BuyStoreItem"), (page.txtBack, "StoreBuyEnd"));
        Under(page.btnActionStoreSelect, page.txtActionStoreSelect);
        // btnStoreBuy sits inside the dealer panel. It is switched off below, so Blocked reports
        // it as hidden until the code shows it.
        Under(page.goUIDealerStore, page.btnStoreBuy);
        Under(page.btnStoreBuy, page.txtStoreBuy);
        page.btnStoreBuy.gameObject.SetActive(false);
        Buttons(page.goUIMonsterSale, page, (page.textMonsterSaleBtn, "MonsterSale"), (page.textMonsterSaleSort, "SortMonsterSale"), (page.textMonsterSaleBack, "StoreBuyEnd"));
        Buttons(page.goUIRoomExchange, page, (page.goSaveExchangeRoom, "SaveExchangeRoom"), (page.goExchangeRoom, "StartExchangeRoom"),
            (page.textExchangeBack, "ReturnToDungeonCardSelector"));
        Under(page.goSaveExchangeRoom, page.textSaveExchangeRoom);
        Under(page.goExchangeRoom, page.textExchangeRoom);
        Buttons(page.goUIRoomUpgrade, page, (page.goRoomUpgradeConfirm, "StartRoomUpgrade"), (page.textRoomUpgradeBack, "ReturnToDungeonCardSelector"));
        Under(page.goRoomUpgradeConfirm, page.textRoomUpgradeConfirm);
        // 각인의 뒤로는 상인에게 돌아간다 (NextScene)
        Buttons(page.goUIRoomSpecialModiList, page, (page.btnSpecialModiSelect, "InitSpecialModiRoomMake"), (page.textRoomSpecialModiListNext, "NextScene"));
        Buttons(page.goUIRoomSpecialModi, page, (page.txtSpecialModiStart, "StartSpecialModi"), (page.textSpecialModiBack, "NextScene"));
        Buttons(page.goUIMonsterSpecialModiList, page, (page.btnSpecialMonsterModiSelect, "InitSpecialModiMonsterMake"), (page.textMonsterSpecialModiListNext, "NextScene"));
        Buttons(page.goUIMonsterSpecialModi, page, (page.txtSpecialMonsterModiStart, "StartSpecialMonsterModi"), (page.textSpecialMonsterModiBack, "NextScene"));
        Buttons(page.goUIUnitSkillChange, page, (page.goSkillCng, "OnChangeSkill"), (page.textSkillCngBack, "CancelChangeUnitSkill"));
        Under(page.goSkillCng, page.textSkillCng);
        Buttons(page.goUIHeroUpgrade, page, (page.goHeroUpgradeConfirm, "OnSaveHeroUpgrade"));
        Under(page.goHeroUpgradeConfirm, page.textHeroUpgradeConfirm);
        Buttons(page.goUIFreeSelectItem, page, (page.textFreeSelectSortType, "SortFreeSelectItem"));
        Buttons(page.goFreeSelectDetail, page, (page.textFreeSelectAdd, "GetFreeSelectItem"), (page.textFreeSelectClose, "OnFreeSelectItemDetailClose"));
        // 배치할 몬스터 목록의 첫 항목
        page.listBatchMonItem.AddRange(Children<ScrollItemPlayerMonster>(page.goUIMonsterSet, "BatchMonItem", 1));
        // The template starts switched off. ActionScene's setup adds its own first BatchMonItem
        // only when this list is still empty, so whichever setup runs first supplies the single
        // template.
        page.listBatchMonItem[0].gameObject.SetActive(false);
        // Each of the four rows gets one ActionCard from its canvas, with its references filled
        // in, as the first card of its pool. D1 to D4 follow cvTree1 to cvTree4 in order.
        tree.listActionCardD1.Add(SetupActionCard(Children<ActionCard>(tree.cvTree1.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD2.Add(SetupActionCard(Children<ActionCard>(tree.cvTree2.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD3.Add(SetupActionCard(Children<ActionCard>(tree.cvTree3.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD4.Add(SetupActionCard(Children<ActionCard>(tree.cvTree4.gameObject, "ActionCard", 1)[0]));
        // 시작 선택지 풀의 첫 항목
        page.listEventItem.AddRange(Children<EventDistItem>(page.goUIActionEvent, "EventDistItem", 1));
        // 화면 가림막 (Shutter.single)과 그 카드 풀
        GameObject goShutter = new GameObject("Shutter");
        // The shutter hangs under the scene root rather than under any panel, so hiding a panel
        // does not hide it.
        goShutter.transform.SetParent(go.transform);
        Shutter shutter = goShutter.AddComponent<Shutter>();
        shutter.listCard = new List<ScrollItemCard> { CardItem(goShutter, false) };
        // 효과 관리자와 그 효과들
        Children<ParticleMgr>(go, "ParticleMgr", 1)[0].listParticle.AddRange(Effects());
        // 비교 목록 (장비를 줄 괴물)의 첫 카드
        Under(page.goUIMWCompose, page.ScrollRectCompareItems);
        page.listMWComposeMon.Add(CardItem(page.ScrollRectCompareItems.gameObject, false));
    }

    // 코드와 표가 부르는 이름마다 빈 효과 (그림은 없다), 시작마다 한 번 만든다
    static List<ParticleElt> listEffect;

    /// <summary>
    /// The effect names come from a fixed set plus the strEffect of every skill, power and room
    /// kind. Null or empty names are dropped and duplicates are merged before a prefab is made for
    /// each name. For example, if two skills and a room kind all name "Explosion", only one
    /// Explosion effect is built.
    /// </summary>
    static List<ParticleElt> Effects()
    {
        // The list is built on the first call only. Later calls return the same list even if the
        // BData tables have changed since.
        if (listEffect == null)
        {
            IEnumerable<string> names = new[] { "Pheonix", "BloodMoon", "DeathCorps", "DeathHowl", "Explosion", "HitLine", "Spawn", "UICardSelect" }
                .Concat(BData.dictSkill.Values.Select(d => d.strEffect)).Concat(BData.dictPower.Values.Select(d => d.strEffect))
                .Concat(BData.dictRoomKind.Values.Select(d => d.strEffect));
            listEffect = names.Where(n => !string.IsNullOrEmpty(n)).Distinct()
                .Select(n => Prefab(n, typeof(ParticleElt)).GetComponent<ParticleElt>()).ToList();
            // Each effect gets an empty array of particle systems, so it holds no systems to play.
            listEffect.ForEach(elt => elt.ps = new ParticleSystem[0]);
        }
        return listEffect;
    }

    /// <summary>
    /// Applies fixes keyed by prefab name. Names that match none of the cases leave the prefab
    /// unchanged.
    /// </summary>
    static partial void SetupDefencePrefab(string strName, GameObject go)
    {
        if (dictMapWay.ContainsKey(strName))
        {
            // The table's array is copied into a new list, so changes an Area makes to its
            // directions never reach dictMapWay or other maps of the same kind. For example, "R01"
            // yields left (-1,0) and down (0,-1): an end-column room of the top row opening toward
            // the Demon King's side and downward.
            go.GetComponent<Area>().listWayPointDir = new List<Vector2>(dictMapWay[strName]);
        }
        // 방과 유닛의 Area 는 코드가 넣는다 (InitRoom, SetUnit)
        if (strName == "Room")
        {
            Room room = go.GetComponent<Room>();
            // Detaching before Destroy takes the area out of the room's hierarchy at once,
            // whenever the destroy itself is carried out.
            room.scArea.transform.SetParent(null);
            Object.Destroy(room.scArea.gameObject);
            room.scArea = null;
        }
        if (strName == "HeroUnit")
        {
            // Heroes lose the nowArea their prefab carries in the same way as the pooled monster;
            // the argument's type shows that Hero derives from Unit.
            NoArea(go.GetComponent<Hero>());
        }
        if (strName == "PopupSuccession")
        {
            // 이어받은 괴물, 방 목록의 첫 항목
            PopupSuccessionMsg popup = go.GetComponent<PopupSuccessionMsg>();
            popup.listSuccMonster = new List<ScrollItemPlayerMonster>(Children<ScrollItemPlayerMonster>(popup.goMon, "SuccMonster", 1));
            popup.listSuccRoom = new List<ScrollItemPlayerRoom>(Children<ScrollItemPlayerRoom>(popup.goRoom, "SuccRoom", 1));
        }
        if (strName == "ActionCardItem")
        {
            SetupActionCard(go.GetComponent<ActionCard>());
        }
        if (strName == "CardItem")
        {
            // This replaces any star list the prefab had with the five GradeStar images, the count
            // ActionScene also uses for cards already on the page.
            go.GetComponent<ScrollItemCard>().listGradeStar = new List<Image>(Children<Image>(go, "GradeStar", 5));
        }
    }

    /// <summary>
    /// Removes the unit's own nowArea and clears the reference. nowArea must be set when this is
    /// called, because its transform is read first. The same unit is returned so the call can be
    /// chained.
    /// </summary>
    static Unit NoArea(Unit unit)
    {
        unit.nowArea.transform.SetParent(null);
        Object.Destroy(unit.nowArea.gameObject);
        unit.nowArea = null;
        return unit;
    }

    // 행동 카드의 [HideInInspector] 참조: 자기 RectTransform, 배경 그림, 이름 글
    static ActionCard SetupActionCard(ActionCard card)
    {
        // The as cast yields null if the card sits on a plain Transform instead of a
        // RectTransform.
        card.rtTransform = card.transform as RectTransform;
        // Only the first match is kept, by index 0. The background image and name text are looked
        // up by these child names on the card.
        card.imgActionBg = Children<Image>(card.gameObject, "imgActionBg", 1)[0];
        card.txtActionName = Children<Text>(card.gameObject, "txtActionName", 1)[0];
        return card;
    }
}
