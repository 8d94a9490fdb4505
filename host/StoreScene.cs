// The wiring that the prefabs of the store and cloud pages would hold in Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    /// <summary>
    /// Only PopupRebirthStore and PopupCloudData are handled here; Prefab passes every other name
    /// through with no effect.
    /// </summary>
    static partial void SetupStorePrefab(string strName, GameObject go)
    {
        switch (strName)
        {
            case "PopupRebirthStore":
                // The two categories are named Category0 and Category1 under the prefab. Index 0
                // is the maseog store and index 1 the forbidden one, the order the OnClick calls
                // below rely on.
                PopupRebirthStore store = go.GetComponent<PopupRebirthStore>();
                // 분류 단추: 마석 상점, 금단의 상점 / 묶음 상세: 능력, 기능, 묶음, 해금
                store.listCategoryImg = Children<Image>(go, "Category", 2).ToList();
                // Four detail tabs sit under goPackDetail, indexed 0 to 3 in the order ability,
                // function, pack, unlock, to match the handlers wired below.
                store.listDetailCateImg = Children<Image>(store.goPackDetail, "DetailCategory", 4).ToList();

                // 풀(pool)의 첫 항목 (프리팹 안에서 꺼진 채)
                store.listItem = Children<ScrollItemMaseogStore>(go, "StoreItem", 1).ToList();
                // Each pool starts with one template child, and its parent decides which panel
                // hides it.
                store.listDetailCards = Children<ScrollItemRebirthStore>(store.goPackDetail, "DetailCard", 1).ToList();
                store.listSelectCard = Children<ScrollItemRebirthStore>(store.goUnlockCardSelect, "SelectCard", 1).ToList();
                store.listConfirmCard = Children<ScrollItemRebirthStore>(store.srBuyConfirm.gameObject, "ConfirmCard", 1).ToList();
                // Each card's itemCard gets five grade stars under its own object. The card is
                // then turned off, so it serves only as a hidden template.
                foreach (ScrollItemRebirthStore card in new[] { store.listDetailCards[0], store.listSelectCard[0], store.listConfirmCard[0] })
                {
                    // 카드 틀(CardItem)의 등급 별 5개
                    card.itemCard.listGradeStar = Children<Image>(card.itemCard.gameObject, "GradeStar", 5).ToList();
                    card.gameObject.SetActive(false);
                }
                store.listItem[0].gameObject.SetActive(false);

                // 패널마다 그 안의 글
                Under(store.goPackDetail, store.rtPackDetailTitle, store.textDetailTitle, store.textDetailCate1, store.textDetailCate2, store.textDetailCate3);
                // Text parented under a panel goes inactive with it, so Screen and Call see it
                // only while that panel is active.
                Under(store.goUnlockCardSelect, store.textSelectCardTitle, store.btnUnlockCardSelect, store.textUnlockCard);
                Under(store.goBuyConfirmPanel, store.textBuyConfirmTitle, store.textBuyCancel, store.textBuyConfirm, store.srBuyConfirm);

                // 단추마다 그것이 부르는 처리기; 금단의 상점 분류는 goForbidden 안에
                Under(store.goForbidden, store.listCategoryImg[1]);
                // Because category 1 was just moved under goForbidden, it is inactive in the
                // hierarchy whenever goForbidden is off.
                OnClick(store.listCategoryImg[0], store, "SelectCategoryMaseog");
                OnClick(store.listCategoryImg[1], store, "SelectCategoryForbidden");
                OnClick(store.listDetailCateImg[0], store, "SelectCategoryAbility");
                OnClick(store.listDetailCateImg[1], store, "SelectCategoryFunction");
                OnClick(store.listDetailCateImg[2], store, "SelectCategoryPack");
                OnClick(store.listDetailCateImg[3], store, "SelectCategoryUnlock");
                // A tap on the detail panel itself closes it.
                OnClick(store.goPackDetail, store, "OnDetailClose");
                OnClick(store.btnBuy, store, "ItemBuy");
                OnClick(store.btnUnlockCardSelect, store, "SaveUnlockCard");
                // The confirm and cancel texts act as the buttons of the buy dialog.
                OnClick(store.textBuyConfirm, store, "RealBuy");
                OnClick(store.textBuyCancel, store, "CloseBuyConfirm");
                OnClick(store.textBack, store, "OnClose");
                // 열려 있는 동안 상점의 나머지를 덮는 패널
                Covers(store.goPackDetail, store.goUnlockCardSelect, store.goBuyConfirmPanel);
                break;
            case "PopupCloudData":
                PopupCloudData cloud = go.GetComponent<PopupCloudData>();
                // The cloud page needs only its two buttons wired.
                OnClick(cloud.btnCloudSave, cloud, "CloudSave");
                OnClick(cloud.btnCloudLoad, cloud, "CloudLoad");
                break;
        }
    }
}
