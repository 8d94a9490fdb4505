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

    static partial void SetupDefenceScene(GameObject go)
    {
        pageDefence page = go.GetComponent<pageDefence>();
        // 몬스터 풀의 틀 (꺼진 채로)
        GameObject goMonster = new GameObject("Monster");
        goMonster.SetActive(false);
        goMonster.transform.SetParent(page.trAreaGrp);
        page.listMonsterPool.Add(NoArea(goMonster.AddComponent<Monster>()));
        // 행동 트리: 캔버스 위에 네 줄, 줄마다 카드 풀의 첫 카드
        ActionTreeCanvas tree = page.actionTreeCanvas;
        tree.gameObject.AddComponent<Canvas>();
        SetupActionCard(page.selectActionCard);
        page.psUpgrade.ps = new ParticleSystem[0];
        // 패널 안에 있는 것들 (패널이 꺼지면 같이 꺼진다)
        Under(page.goUIDungeonSet, page.btnDungeonSet, page.btnDungeonUpg, page.btnDungeonChn, page.itemDungeonSet, page.itemDungeonUpg, page.itemDungeonChn, page.textBuildSkip);
        Under(page.btnDungeonSet.gameObject, page.txtDungeonSet);
        Under(page.btnDungeonUpg.gameObject, page.txtDungeonUpg);
        Under(page.btnDungeonChn.gameObject, page.txtDungeonChn);
        Under(page.goItemLeftCard, page.itemLeftCard);
        Under(page.goItemRightCard, page.itemRightCard);
        Under(page.goUICardSelect, page.glgCardSelect, page.goCardSkip.transform, page.goCardSelectSave.transform);
        Under(page.goCardSkip, page.textCardSkip);
        Under(page.goCardSelectSave, page.textCardSelect);
        Under(page.goUIMonsterSet, page.textAutoBatch, page.textReBatch, page.btTextMonsterBatchSort, page.rtMonsterBachSortBG);
        Under(page.goUIMonsterList, page.MWMonsterLists);
        Under(page.goUIMWCompose, page.itemMWComposeCard, page.textMWComposeBack, page.textMWComposeConfirm, page.textMWComposeNext);
        Under(page.goUIMonsterComposeList, page.monsterComposeFirst, page.monsterComposeSecond, page.txtMonsterComposeConfirm, page.txtMonsterComposeBack);
        Under(page.goUIUnitSkillChange, page.itemSkillCngUnit, page.textSkillCng, page.textSkillCngBack);
        Under(page.goUIFreeSelectItem, page.goFreeSelectDetail.transform, page.textFreeSelectAdd, page.textFreeSelectClose);
        Under(page.goFreeSelectDetail, page.itemFreeSelectDetail);
        Under(page.goUIActionEvent, page.txtEventDesc, page.imgEventImage);
        Under(page.goUIBattle, page.textAutoAtkDesc);
        Under(page.goUIBattleResult, page.textBattleResultNext);
        Under(page.goUIBattleReward, page.textBattleRewardBack, page.textBattleRewardNext);
        Under(page.goUIPlayerCardList, page.textPlayerCardListNext, page.textPlayerCardListSelect, page.textPlayerCardListSkip);
        Under(page.goUIDealerStore, page.txtBack, page.txtActionStoreSelect, page.txtStoreBuy);
        Under(page.goUIRoomExchange, page.textExchangeBack, page.textExchangeRoom, page.textSaveExchangeRoom);
        Under(page.goUIRoomUpgrade, page.textRoomUpgradeBack, page.textRoomUpgradeConfirm);
        Under(page.goUIMonsterSale, page.textMonsterSaleBack, page.textMonsterSaleBtn);
        Under(page.goUIRoomSpecialModiList, page.textRoomSpecialModiListTitle, page.textRoomSpecialModiListNext, page.textRoomSpecialModiListSelect);
        Under(page.goUIMonsterSpecialModiList, page.textMonsterSpecialModiListTitle, page.textMonsterSpecialModiListNext, page.textMonsterSpecialModiListSelect);
        Under(page.goUIChoiceMonCompose, page.textChoiceBack, page.textChoiceConfirm);
        Under(page.goUIHeroUpgrade, page.textHeroUpgradeConfirm);
        Under(page.goTutorial, page.textTitle, page.TextTutorial);
        // 배치할 몬스터 목록의 첫 항목
        page.listBatchMonItem.AddRange(Children<ScrollItemPlayerMonster>(page.goUIMonsterSet, "BatchMonItem", 1));
        page.listBatchMonItem[0].gameObject.SetActive(false);
        tree.listActionCardD1.Add(SetupActionCard(Children<ActionCard>(tree.cvTree1.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD2.Add(SetupActionCard(Children<ActionCard>(tree.cvTree2.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD3.Add(SetupActionCard(Children<ActionCard>(tree.cvTree3.gameObject, "ActionCard", 1)[0]));
        tree.listActionCardD4.Add(SetupActionCard(Children<ActionCard>(tree.cvTree4.gameObject, "ActionCard", 1)[0]));
        // 시작 선택지 풀의 첫 항목
        page.listEventItem.AddRange(Children<EventDistItem>(page.goUIActionEvent, "EventDistItem", 1));
        // 화면 가림막 (Shutter.single)과 그 카드 풀
        GameObject goShutter = new GameObject("Shutter");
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

    static List<ParticleElt> Effects()
    {
        if (listEffect == null)
        {
            IEnumerable<string> names = new[] { "Pheonix", "BloodMoon", "DeathCorps", "DeathHowl", "Explosion", "HitLine", "Spawn", "UICardSelect" }
                .Concat(BData.dictSkill.Values.Select(d => d.strEffect)).Concat(BData.dictPower.Values.Select(d => d.strEffect))
                .Concat(BData.dictRoomKind.Values.Select(d => d.strEffect));
            listEffect = names.Where(n => !string.IsNullOrEmpty(n)).Distinct()
                .Select(n => Prefab(n, typeof(ParticleElt)).GetComponent<ParticleElt>()).ToList();
            listEffect.ForEach(elt => elt.ps = new ParticleSystem[0]);
        }
        return listEffect;
    }

    static partial void SetupDefencePrefab(string strName, GameObject go)
    {
        if (dictMapWay.ContainsKey(strName))
        {
            go.GetComponent<Area>().listWayPointDir = new List<Vector2>(dictMapWay[strName]);
        }
        // 방과 유닛의 Area 는 코드가 넣는다 (InitRoom, SetUnit)
        if (strName == "Room")
        {
            Room room = go.GetComponent<Room>();
            room.scArea.transform.SetParent(null);
            Object.Destroy(room.scArea.gameObject);
            room.scArea = null;
        }
        if (strName == "HeroUnit")
        {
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
            go.GetComponent<ScrollItemCard>().listGradeStar = new List<Image>(Children<Image>(go, "GradeStar", 5));
        }
    }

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
        card.rtTransform = card.transform as RectTransform;
        card.imgActionBg = Children<Image>(card.gameObject, "imgActionBg", 1)[0];
        card.txtActionName = Children<Text>(card.gameObject, "txtActionName", 1)[0];
        return card;
    }
}
