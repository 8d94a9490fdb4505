// The wiring that the scene file and prefabs would hold in Unity, for the action cards of the defence scene (rest, books, dealer, events ...).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static partial void SetupActionScene(GameObject go)
    {
        pageDefence page = go.GetComponent<pageDefence>();
        // 풀의 견본 항목: 상점 카드 (카드 프리팹을 품은), 영웅 강화 카드
        page.listStoreCard.AddRange(Children<ScrollItemActionStore>(page.goUIDealerStore, "StoreItem", 1));
        page.listStoreCard[0].itemCard = CardItem(page.listStoreCard[0].gameObject);
        // 페이지에 놓인 카드들 (좌우 비교 카드 ...)의 등급 별
        foreach (ScrollItemCard card in go.GetComponentsInChildren<ScrollItemCard>(true))
        {
            if (card.listGradeStar == null)
            {
                card.listGradeStar = new List<Image>(Children<Image>(card.gameObject, "GradeStar", 5));
            }
        }
        // 괴물 배치 목록 풀의 첫 항목 (이벤트가 괴물을 줄 때 그 화면으로 간다)
        if (page.listBatchMonItem.Count == 0)
        {
            page.listBatchMonItem.AddRange(Children<ScrollItemPlayerMonster>(page.goUIMonsterSet, "BatchMonItem", 1));
        }
        // 내 카드 목록 (괴물/방 강화, 점성술사 ...) 풀의 첫 항목
        page.listPlayerCardItem.Add(CardItem(page.goUIPlayerCardList));
        // 점성술사: 기술 줄 풀의 첫 항목
        page.listSkillCngItem.AddRange(Children<ScrollItemSkill>(page.goUIUnitSkillChange, "SkillCngItem", 1));
        // 방 교환: 고른 방 칸 풀의 첫 항목
        page.listSelectedRoomExchangeItem.AddRange(Children<ScrollItemPlayerRoom>(page.goUIRoomExchange, "RoomExchangeItem", 1));
        // 윗줄 괴물 목록 풀의 첫 항목
        page.listMonsterLists.Add(CardItem(page.goUIMonsterList));
        // 괴물 판매: 판매 줄 풀의 첫 항목 (카드를 품은)
        page.listMonsterSaleItem.AddRange(Children<ScrollItemActionStore>(page.goUIMonsterSale, "MonsterSaleItem", 1));
        page.listMonsterSaleItem[0].itemCard = CardItem(page.listMonsterSaleItem[0].gameObject);
        // 방/괴물 각인: 레시피 목록 풀의 첫 줄, 만들기 화면의 줄, 괴물 재료 카드 풀의 첫 항목
        page.listSpecialModiList.Add(RoomRecipeRow(Children<ScrollItemRoomSpecialModi>(page.goUIRoomSpecialModiList, "RoomRecipeItem", 1)[0]));
        page.listSpecialMonsterModiList.Add(MonsterRecipeRow(Children<ScrollItemMonsterSpecialModi>(page.goUIMonsterSpecialModiList, "MonsterRecipeItem", 1)[0]));
        Under(page.goUIRoomSpecialModi, RoomRecipeRow(page.itemSpecialModi));
        Under(page.goUIMonsterSpecialModi, MonsterRecipeRow(page.itemSpecialMonsterModi));
        page.listSpecialMonsterModiMaterial.Add(CardItem(page.goUIMonsterSpecialModi));
        // 괴물 합성: 재료 목록 풀의 첫 항목
        page.listMonsterComposeTargetLists.Add(CardItem(page.goUIMonsterComposeList));
        page.listHeroUpgradeItem.AddRange(Children<ScrollItemHeroUpgrade>(page.goUIHeroUpgrade, "HeroUpgradeItem", 1));
    }

    /// <summary>
    /// A recipe row's pool of material cells (first item), the grade stars of its cells and its button.
    /// </summary>
    static ScrollItemRoomSpecialModi RoomRecipeRow(ScrollItemRoomSpecialModi row)
    {
        row.listMaterialItem = new List<ScrollItemRoomSpecialModiItem>(Children<ScrollItemRoomSpecialModiItem>(row.gameObject, "MaterialItem", 1));
        foreach (ScrollItemRoomSpecialModiItem item in row.GetComponentsInChildren<ScrollItemRoomSpecialModiItem>(true))
        {
            item.listGradeStar = Children<Image>(item.gameObject, "GradeStar", 5).Select(img => img.gameObject).ToList();
        }
        OnClick(row.btn, row, "OnClick");
        return row;
    }

    static ScrollItemMonsterSpecialModi MonsterRecipeRow(ScrollItemMonsterSpecialModi row)
    {
        row.listMaterialItem = new List<ScrollItemMonsterSpecialModiItem>(Children<ScrollItemMonsterSpecialModiItem>(row.gameObject, "MaterialItem", 1));
        foreach (ScrollItemMonsterSpecialModiItem item in row.GetComponentsInChildren<ScrollItemMonsterSpecialModiItem>(true))
        {
            item.listGradeStar = Children<Image>(item.gameObject, "GradeStar", 5).Select(img => img.gameObject).ToList();
        }
        OnClick(row.btn, row, "OnClick");
        return row;
    }

    static partial void SetupActionPrefab(string strName, GameObject go)
    {
        switch (strName)
        {
            case "Tooltip":
                // 툴팁 줄 풀의 첫 항목
                Tooltip tooltip = go.GetComponent<Tooltip>();
                if (tooltip.listItem == null)
                {
                    tooltip.listItem = new List<TooltipItem>(Children<TooltipItem>(tooltip.vlLayout.gameObject, "TooltipItem", 1));
                }
                break;
            // 팝업마다 목록 풀의 첫 항목
            case "PopupQuest":
                go.GetComponent<PopupQuest>().listQuest = new List<ScrollItemQuest>(Children<ScrollItemQuest>(go, "QuestItem", 1));
                break;
            case "PopupBook":
                PopupBook book = go.GetComponent<PopupBook>();
                book.listBook = new List<ScrollItemBook>(Children<ScrollItemBook>(go, "BookItem", 1));
                OnClick(book.listBook[0].btnBook, book.listBook[0], "OnClick");
                Buttons(book.goDetail, book, (book.btnRead, "OnRead"), (book.goDetailClose, "OnDetailClose"));
                break;
            case "PopupRelicInven":
                go.GetComponent<popupRelicInven>().listRelicItem = new List<TopRelicElt> { Template<TopRelicElt>(go, "RelicItem") };
                break;
            case "PopupRecipe":
                PopupRecipe recipe = go.GetComponent<PopupRecipe>();
                recipe.listMonsterRecipeItem = new List<ScrollItemMonsterSpecialModi> { MonsterRecipeRow(Children<ScrollItemMonsterSpecialModi>(go, "MonsterRecipeItem", 1)[0]) };
                recipe.listRoomRecipeItem = new List<ScrollItemRoomSpecialModi> { RoomRecipeRow(Children<ScrollItemRoomSpecialModi>(go, "RoomRecipeItem", 1)[0]) };
                break;
            case "PopupHeroUpgrade":
                go.GetComponent<PopupHeroUpgarde>().listCard = new List<ScrollItemHeroUpgrade>(Children<ScrollItemHeroUpgrade>(go, "HeroUpgradeItem", 1));
                break;
        }
    }
}
