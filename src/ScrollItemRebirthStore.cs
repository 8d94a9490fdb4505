/*
 * Fills one rebirth-store row from a RebirthStoreData record. It sizes the row to its card, can
 * show a purchase count and an owned-item refund amount, and builds the card for the record's
 * sub-category. Clicking toggles the card's selection, reports the chosen key (or eNone) to
 * PopupRebirthStore, and shows or hides the shared tooltip. InitItem must run before OnClick,
 * since OnClick reads data.
 */
using CALMENO;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemRebirthStore : MonoBehaviour
{
    public RectTransform rtMainPanel;
    public RectTransform rtPopup;
    public Text txtName;
    public Text txtDesc;
    public Text txtCost;
    public Button btnBuy;

    public ScrollItemCard itemCard;

    public RectTransform rt;
    public RebirthStoreData data;
    /// <summary>
    /// 해당 물품 구매 카운트 표시
    /// </summary>
    public GameObject goAccBuyCnt;
    public Text textAccBuyCnt;
    /// <summary>
    /// 이미 보유 중 표시와 돌려받는 마석 양
    /// </summary>
    public GameObject goAlreadyBuy;
    public Text textRetrunMaseog;

    public void InitItem(RebirthStoreData _data, RebirthStorePackData _dataPack = null, bool bBuyCnt = false, bool bBuyChk = false)
    {
        data = _data;   //아이템 데이터

        // Copies the card's size so the row takes the same space as the card it holds.
        rt.sizeDelta = itemCard.rtTransform.sizeDelta;
        if (goAccBuyCnt != null)
        {
            // The flags only set visibility; the count text is filled whenever the object is
            // assigned.
            goAccBuyCnt.SetActive(bBuyCnt);
            // For example, 2 bought with nMax 5 shows "(2 / 5)".
            textAccBuyCnt.text = "(" + GC.GetRebirthStoreTotalBuyCnt(data.eKey) + " / " + data.nMax + ")";
        }
        if(goAlreadyBuy != null)
        {
            goAlreadyBuy.gameObject.SetActive(bBuyChk);
            this.textRetrunMaseog.text = "x " + GC.GetReturnMaseogCost(data.eKey).ToString("N0");
        }

        // For relic, room and skill cards, strValue must name a member of the target enum, or
        // Enum.Parse throws. Unit cards take their id from fValue cut to a short. Sub-categories
        // not listed leave the card as it was.
        switch (_data.eSubCategory)
        {
            case RebirthStoreCategory.eUnlockRelic:
                itemCard.InitRelicCard(CardCmd.eRebirthStoreDetail, (RelicKey)Enum.Parse(typeof(RelicKey), _data.strValue));
                break;
            case RebirthStoreCategory.eUnlockRoom:
                itemCard.InitRoomCard(CardCmd.eRebirthStoreDetail, GC.GetNewPlayerRoom((RoomKey)Enum.Parse(typeof(RoomKey), _data.strValue), 0, 0));
                break;
            case RebirthStoreCategory.eUnlockMW:
            case RebirthStoreCategory.eUnlockUnit:
                itemCard.InitUnitCard(CardCmd.eRebirthStoreDetail, GC.GetNewPlayerMonsterData((short)_data.fValue, 0, -1));
                break;
            case RebirthStoreCategory.eAbility:
            case RebirthStoreCategory.eWakeMW:
            case RebirthStoreCategory.eUnlockSkin:
                itemCard.InitAbilityCard(CardCmd.eRebirthStoreDetail, _data);
                break;
            case RebirthStoreCategory.eFunction:
                itemCard.InitFunctionCard(CardCmd.eRebirthStoreDetail, _data);
                break;
            case RebirthStoreCategory.eUnlockSkill:
                itemCard.InitUnlockSkillCard(CardCmd.eRebirthStoreDetail, (SkillKey)Enum.Parse(typeof(SkillKey), _data.strValue));
                break;
            case RebirthStoreCategory.eUnlockEquip:
                itemCard.InitUnlockEquipment(CardCmd.eRebirthStoreDetail, _data.eKey);
                break;
        }

        this.gameObject.SetActive(true);
    }
    public void OnClick()
    {
        // The selection state is kept on the card, not on this row.
        itemCard.isClick = itemCard.isClick ? false : true;
        if (itemCard.isClick)
        {
            PopupRebirthStore.single.SelectUnlockCard(data.eKey);
            // The tooltip is placed against this row inside the main panel and the popup.
            GC.SetTooltip(itemCard.strTooltip, rt, rtMainPanel, false, rtPopup);
        }
        else
        {
            PopupRebirthStore.single.SelectUnlockCard(ValueKey.eNone);
            if (GC.tooltip != null)
                GC.tooltip.gameObject.SetActive(false);
        }
    }

    public void ItemBuy()
    {
        
    }
}
