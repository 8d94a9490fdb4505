/*
 * Drives one action-store entry in a scroll list. InitStoreItem loads the store data for a key,
 * sets the price label and prepares the attached card for that key. For the two modification keys
 * it also calls Refresh, which counts how many unlocked recipes the player can complete right now.
 * OnClick toggles selection and hands the choice to pageDefence.obj, which owns the shared confirm
 * button and its label. That button is enabled for modification and sale entries whatever the
 * gold, and otherwise only when gold covers the price. Refresh and uPrice read data, so
 * InitStoreItem must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ScrollItemActionStore : MonoBehaviour
{
    public GameObject goAble;

    public Text txtAble, txtPrice;

    /// <summary>
    /// True while this entry is the selected one; OnClick toggles on it and InitStoreItem resets
    /// it.
    /// </summary>
    public bool isClick = false;

    public ScrollItemCard itemCard;

    public CALMENO.ActionStoreData data;

    /// <summary>
    /// Help text for the click tooltip; it stays empty for keys that set none, such as eMonSale,
    /// and then no tooltip is shown.
    /// </summary>
    string tooltipStr = string.Empty; 

    /// <summary>
    /// Looked up on every read rather than stored, so each label shows what GC.GetStorePrice
    /// returns for data.eKey at that moment.
    /// </summary>
    public long uPrice
    {
        get
        {
            return GC.GetStorePrice(data.eKey);
        }
    }

    /// <summary>
    /// Counts the modification candidates whose whole recipe passes CheckSpecialModiAble, then
    /// shows that count and the price; for keys other than eRoomModi and eMonModi the count stays 0
    /// but the counter is still made visible.
    /// </summary>
    public void Refresh()
    {
        int nAbleCnt = 0;
        if (data.eKey == CALMENO.ActionStoreKey.eRoomModi)
        {
            Dictionary<CALMENO.RoomKey, List<long>> dict = GC.GetAreaByRoomKey();
            List<CALMENO.RoomData> listModiRoom = BData.listUnlockModiRoom;
            for (int i=0;i<listModiRoom.Count;++i)
            {
                bool bUnlock = BData.listUnlockModiRoom.Contains(listModiRoom[i]);

                if (!bUnlock)
                    continue;

                // A separate copy of the owned-room map, with new lists, is built for each
                // candidate, so any change made to these lists while checking one candidate does
                // not carry into the next.
                Dictionary<CALMENO.RoomKey, List<long>> dictHaveRoom = new Dictionary<CALMENO.RoomKey, List<long>>();

                foreach (KeyValuePair<CALMENO.RoomKey, List<long>> data in dict)
                {
                    List<long> addList = new List<long>();
                    addList.AddRange(data.Value);

                    dictHaveRoom.Add(data.Key, addList);
                }

                bool bSpecialModiAble = true;

                // A candidate counts only if every recipe entry passes; the first failing entry
                // ends the loop, and an empty recipe counts as buildable.
                for (int j = 0; j < listModiRoom[i].listRecipe.Count; ++j)
                {
                    bool isNowModi = pageDefence.obj.CheckSpecialModiAble(listModiRoom[i].listRecipe[j], dictHaveRoom);

                    if (!isNowModi)
                    {
                        bSpecialModiAble = false;
                        break;
                    }
                }

                if (bSpecialModiAble)
                {
                    nAbleCnt++;
                }


            }
        }
        else if (data.eKey == CALMENO.ActionStoreKey.eMonModi)
        {
            Dictionary<short, List<long>> dict = GC.GetPlayerMonsterBySID();
            List<CALMENO.UnitData> listModiMonster = BData.listUnlockModiMonster;
            for (int i = 0; i < listModiMonster.Count; ++i)
            {
                bool bUnlock = BData.listUnlockModiMonster.Contains(listModiMonster[i]);

                if (!bUnlock)
                    continue;

                // Monsters for which GC.CheckSpecialModiMonster returns true are skipped and never
                // counted.
                if (GC.CheckSpecialModiMonster(listModiMonster[i].sID))
                    continue;

                // Same per-candidate copy as in the room branch, so each monster is checked
                // against the same starting holdings.
                Dictionary<short, List<long>> dictHaveUnit = new Dictionary<short, List<long>>();

                foreach (KeyValuePair<short, List<long>> data in dict)
                {
                    List<long> addList = new List<long>();
                    addList.AddRange(data.Value);

                    dictHaveUnit.Add(data.Key, addList);
                }

                bool bSpecialModiAble = true;

                for (int j = 0; j < listModiMonster[i].listRecipe.Count; ++j)
                {
                    bool isNowModi = pageDefence.obj.CheckSpecialModiAble(listModiMonster[i].listRecipe[j], dictHaveUnit);

                    if (!isNowModi)
                    {
                        bSpecialModiAble = false;
                        break;
                    }
                }

                if (bSpecialModiAble)
                {
                    nAbleCnt++;
                }


            }
        }
        
        goAble.SetActive(true);
        // The count uses N0 grouping (1200 shows as "1,200") while the price below is appended
        // unformatted ("1200G").
        txtAble.text = nAbleCnt.ToString("N0");
        txtPrice.text = uPrice + "G";
    }

    /// <summary>
    /// Resets the entry for a new key. The counter is hidden here and only Refresh turns it back
    /// on, so only the two modification keys show it.
    /// </summary>
    public void InitStoreItem( CALMENO.ActionStoreKey eKey)
    {
        data = BData.GetActionStoreData(eKey);

        txtPrice.text = uPrice + "G";
        isClick = false;

        goAble.SetActive(false);
        tooltipStr = string.Empty;
        switch (eKey)
        {
            case CALMENO.ActionStoreKey.eEgg:
                // 알 판매
                List<CALMENO.EggData> listEggData = new List<CALMENO.EggData>(BData.dictEgg.Values);
                // One egg type is picked via GC.GetRandom with the egg count as upper bound, and
                // the card is built for that egg's sID.
                int nRandomEgg = GC.GetRandom(0, listEggData.Count);
                itemCard.InitEggCard(CALMENO.CardCmd.eEgg, listEggData[nRandomEgg].sID);
                tooltipStr = BData.GetStrings("UI0233");
                break;
            case CALMENO.ActionStoreKey.eMonCompose:
                // 몬스터 합성
                itemCard.InitComposeCard(CALMENO.CardCmd.eMonCompose);
                tooltipStr = BData.GetStrings("UI0239");
                break;
            case CALMENO.ActionStoreKey.eMWCompose:
                // 무기 합성
                itemCard.InitComposeCard(CALMENO.CardCmd.eMWCompose);
                tooltipStr = BData.GetStrings("UI0234");
                break;
            case CALMENO.ActionStoreKey.eBuildPack:
                itemCard.InitBuildPack(CALMENO.CardCmd.eBuildDeck);
                tooltipStr = BData.GetStrings("UI0238");
                break;
            case CALMENO.ActionStoreKey.eRoomModi:
                // Refresh runs before the card is set up so the counter reflects current holdings
                // when the entry appears.
                Refresh();
                itemCard.InitRoomModi(CALMENO.CardCmd.eRoomModi);
                tooltipStr = BData.GetStrings("UI0235");
                break;
            case CALMENO.ActionStoreKey.eMonModi:
                Refresh();
                itemCard.InitMonModi(CALMENO.CardCmd.eMonModi);
                tooltipStr = BData.GetStrings("UI0236");
                break;
            case CALMENO.ActionStoreKey.eMonSale:
                // No tooltip text is set for the sale key, so clicking it shows no tooltip.
                itemCard.InitMonSale(CALMENO.CardCmd.eMonSale);
                break;
        }



        gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the entry up as one monster for sale: counter hidden, price from GC.GetMonsterSalePrice
    /// with N0 grouping. The data field is not changed here, and OnClick still branches on its key.
    /// </summary>
    public void InitMonsterSale(CALMENO.PlayerMonsterData data)
    {
        goAble.SetActive(false);
        itemCard.InitUnitCard(CALMENO.CardCmd.eMonSaleItem , data);
        txtPrice.text = GC.GetMonsterSalePrice(data).ToString("N0") + "G";
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        // A second click on the selected entry hides the shared button and deselects; the early
        // return skips the rest of the setup.
        if(isClick)
        {
            pageDefence.obj.btnActionStoreSelect.gameObject.SetActive(false);
            OnUnClick();
            return;
        }
        //아이템 선택 해제
        pageDefence.obj.AllCardUnClick();
        pageDefence.obj.SetSelectItem(CALMENO.ItemType.eStoreItem, this);
        pageDefence.obj.btnActionStoreSelect.gameObject.SetActive(true);
        // Modification and sale entries get the UI0299 label, all others UI0064.
        if (data.eKey == CALMENO.ActionStoreKey.eMonModi || data.eKey == CALMENO.ActionStoreKey.eRoomModi || data.eKey == CALMENO.ActionStoreKey.eMonSale)
            pageDefence.obj.txtActionStoreSelect.text = BData.GetStrings("UI0299");
        else
            pageDefence.obj.txtActionStoreSelect.text = BData.GetStrings("UI0064");

        // Gold is compared only for purchase keys: with a price of 300 and 250 gold, the button is
        // disabled for eEgg but enabled for eMonSale.
        if (data.eKey == CALMENO.ActionStoreKey.eMonModi || data.eKey == CALMENO.ActionStoreKey.eRoomModi || data.eKey == CALMENO.ActionStoreKey.eMonSale || GC.nGold >= uPrice)
            pageDefence.obj.btnActionStoreSelect.interactable = true;
        else
            pageDefence.obj.btnActionStoreSelect.interactable = false;


        //선택

        isClick = true;
        // Copies the flag onto the card so the card's own selection state follows this entry.
        itemCard.isClick = isClick;

        // Any open tooltip is hidden first so that only this entry's tooltip remains.
        if (GC.tooltip != null)
            GC.tooltip.gameObject.SetActive(false);

        // Trim makes whitespace-only help text count as empty, so no tooltip is shown for it.
        if (tooltipStr.Trim().Length > 0)
            GC.SetSimpleTooltip(BData.GetStrings("UI0237"), tooltipStr, GetComponent<RectTransform>(), pageDefence.obj.rtTopBoard, false, null);

    }
    /// <summary>
    /// Clears only the two flags; hiding the shared button is left to the caller, as OnClick does
    /// before calling this.
    /// </summary>
    public void OnUnClick()
    {
        isClick = false;
        if(itemCard.isClick)
            itemCard.isClick = false;
    }


}
