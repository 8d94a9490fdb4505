/*
 * Runs the rebirth store popup, which has four panels. The main list shows packs for the Maseog or
 * Forbidden category, a detail panel lists a pack's items by sub-category, and a card picker
 * appears after a Maseog pack is bought. A confirm panel handles Forbidden packs that are paid
 * through Purchaser. Awake groups pack data into dictRebirthStore by category, clamps stored buy
 * counts to each item's nMax and opens the Maseog tab. Each panel draws its cards from its own
 * pool getter, which reuses hidden cards before cloning the first one. eSelectItem is set by
 * SelectItem, and ItemBuy, RealBuy, RefreshUnlockList and SaveUnlockCard all read it.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class PopupRebirthStore : UIPage
{
    public static PopupRebirthStore single;

    public CALMENO.RebirthStoreCategory eSeleCategory;
    /// <summary>
    /// When true, OnClose triggers a cloud save. Awake resets it to false.
    /// </summary>
    public bool bPurchased = false;

    /// <summary>
    /// Pack key chosen in the main list. SelectItem sets it, and the buy, confirm and unlock-card
    /// steps read it.
    /// </summary>
    ValueKey eSelectItem;

    public List<ScrollItemMaseogStore> listItem;
    public List<Image> listCategoryImg;

    public Text textCategory1;
    public Text textCategory2;

    public Text textCategory3;
    public Text textCategory4;
    public Text textMaseog;

    public Text textTitle;
    public Text textBack;
    public Text textBuy;

    public Button btnBuy;
    public GameObject goForbidden;


    #region PackDetail
    [Header("Pack Detail")]
    ValueKey eSelectPackKey;
    public GameObject goPackDetail;
    public RectTransform rtPackDetailTitle;
    public Text textDetailTitle;

    public Text textDetailCate1;
    public Text textDetailCate2;
    public Text textDetailCate3;


    public List<Image> listDetailCateImg;
    public List<ScrollItemRebirthStore> listDetailCards;
    #endregion

    #region SelectCard
    [Header("Select Card")]
    ValueKey eSelectUnlock;
    public GameObject goUnlockCardSelect;
    public Text textSelectCardTitle;
    public List<ScrollItemRebirthStore> listSelectCard;
    public Button btnUnlockCardSelect;
    public Text textUnlockCard;
    #endregion

    #region BuyConfirmPanel
    [Header("BuyConfirmPanel")]
    public GameObject goBuyConfirmPanel;
    public Text textBuyConfirmTitle;
    public Text textBuyCancel;
    public Text textBuyConfirm;
    public ScrollRect srBuyConfirm;
    public List<ScrollItemRebirthStore> listConfirmCard;
    #endregion


    /// <summary>
    /// Built once in Awake. It maps each category to the packs of that category, in the order they
    /// come from BData.dictRebirthStorePack.
    /// </summary>
    Dictionary<CALMENO.RebirthStoreCategory, List<RebirthStorePackData>> dictRebirthStore = new Dictionary<CALMENO.RebirthStoreCategory, List<RebirthStorePackData>>();

    /// <summary>
    /// Returns the first hidden item, or clones listItem[0]. SetParent here keeps world position,
    /// so localPosition is reset to zero afterwards and the scale is copied from the template.
    /// </summary>
    private ScrollItemMaseogStore nextItem
    {
        get
        {
            for (int t = 0; t < listItem.Count; t++)
            {
                if (!listItem[t].gameObject.activeSelf)
                    return listItem[t];
            }

            GameObject goNew = Instantiate(listItem[0].gameObject);
            goNew.transform.SetParent(listItem[0].transform.parent);
            goNew.transform.localPosition = new Vector2(0, 0);
            goNew.transform.localScale = listItem[0].transform.localScale;
            ScrollItemMaseogStore item = goNew.GetComponent<ScrollItemMaseogStore>();
            listItem.Add(item);
            return item;
        }
    }

    /// <summary>
    /// Same pooling rule as nextItem, applied to the pack detail cards.
    /// </summary>
    private ScrollItemRebirthStore nextDetailItem
    {
        get
        {
            for (int t = 0; t < listDetailCards.Count; t++)
            {
                if (!listDetailCards[t].gameObject.activeSelf)
                    return listDetailCards[t];
            }

            GameObject goNew = Instantiate(listDetailCards[0].gameObject);
            goNew.transform.SetParent(listDetailCards[0].transform.parent);
            goNew.transform.localPosition = new Vector2(0, 0);
            goNew.transform.localScale = listDetailCards[0].transform.localScale;
            ScrollItemRebirthStore item = goNew.GetComponent<ScrollItemRebirthStore>();
            listDetailCards.Add(item);
            return item;
        }
    }

    /// <summary>
    /// Same pooling rule as nextItem, applied to the unlock card choices.
    /// </summary>
    private ScrollItemRebirthStore nextUnlockItem
    {
        get
        {
            for (int t = 0; t < listSelectCard.Count; t++)
            {
                if (!listSelectCard[t].gameObject.activeSelf)
                    return listSelectCard[t];
            }

            GameObject goNew = Instantiate(listSelectCard[0].gameObject);
            goNew.transform.SetParent(listSelectCard[0].transform.parent);
            goNew.transform.localPosition = new Vector2(0, 0);
            goNew.transform.localScale = listSelectCard[0].transform.localScale;
            ScrollItemRebirthStore item = goNew.GetComponent<ScrollItemRebirthStore>();
            listSelectCard.Add(item);
            return item;
        }
    }

    /// <summary>
    /// Same pooling rule as nextItem, applied to the cards on the purchase confirm panel.
    /// </summary>
    private ScrollItemRebirthStore nextConfirmItem
    {
        get
        {
            for (int t = 0; t < listConfirmCard.Count; t++)
            {
                if (!listConfirmCard[t].gameObject.activeSelf)
                    return listConfirmCard[t];
            }

            GameObject goNew = Instantiate(listConfirmCard[0].gameObject);
            goNew.transform.SetParent(listConfirmCard[0].transform.parent);
            goNew.transform.localPosition = new Vector2(0, 0);
            goNew.transform.localScale = listConfirmCard[0].transform.localScale;
            ScrollItemRebirthStore item = goNew.GetComponent<ScrollItemRebirthStore>();
            listConfirmCard.Add(item);
            return item;
        }
    }

    protected override void Awake()
    {
        base.Awake();


        single = this;
        textCategory1.text = BData.GetStrings("UI0230");
        textCategory2.text = BData.GetStrings("UI0271");
        textCategory3.text = BData.GetStrings("UI0217");
        textTitle.text = BData.GetStrings("UI0216");
        textMaseog.text = GC.uMaseog.ToString("N0");
        textBack.text = BData.GetStrings("UI0203");
        textBuy.text = BData.GetStrings("UI0064");
        // The buy button stays disabled until SelectItem picks an affordable pack.
        btnBuy.interactable = false;


        textDetailCate1.text = BData.GetStrings("UI0213");
        textDetailCate2.text = BData.GetStrings("UI0214");
        textDetailCate3.text = BData.GetStrings("UI0217");


        textSelectCardTitle.text = BData.GetStrings("UI0255");
        textUnlockCard.text = BData.GetStrings("UI0130");

        textBuyConfirm.text = BData.GetStrings("UI0064");
        textBuyCancel.text = BData.GetStrings("UI0025");

        btnUnlockCardSelect.interactable = false;
        goPackDetail.SetActive(false);
        goUnlockCardSelect.SetActive(false);


        bPurchased = false;
        List<RebirthStorePackData> listpack = new List<RebirthStorePackData>(BData.dictRebirthStorePack.Values);
        for (int t = 0; t < listpack.Count; t++)
        {
            List<RebirthStorePackData> listData;
            // Appends each pack to its category's list and creates the list the first time that
            // category is seen.
            if (dictRebirthStore.ContainsKey(listpack[t].eCategory))
                listData = dictRebirthStore[listpack[t].eCategory];
            else
            {
                listData = new List<RebirthStorePackData>();
                dictRebirthStore.Add(listpack[t].eCategory, listData);
            }

            listData.Add(listpack[t]);
            dictRebirthStore[listpack[t].eCategory] = listData;
        }


        List<ValueKey> listItem = new List<ValueKey>(BData.dictRebirthStore.Keys);
        for (int t = 0; t < listItem.Count; t++)
        {
            RebirthStoreData data = BData.GetRebirthStore(listItem[t]);
            // Clamps any stored buy count above the item's nMax back down to nMax.
            if (GC.GetRebirthStoreTotalBuyCnt(data.eKey) > data.nMax)
                GC.SetPLayerRebirthStoreDataCnt(data.eKey, data.nMax);
        }

        if (Purchaser.single != null)
        {
            // The Forbidden object is shown only when Purchaser exists and reports it is
            // initialized. When Purchaser.single is null, the object keeps its scene state.
            goForbidden.SetActive(Purchaser.single.IsInitialized());
        }
        // Opens the Maseog tab with the first category image marked. Detail tab highlights are
        // cleared until a pack detail is opened.
        SelectCategoryMaseog(listCategoryImg[0]);
        ResetDetailCategory();

        textMaseog.text = GC.uMaseog.ToString("N0");

        goBuyConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// Hides all list items and then fills one item per pack in the category that is not bLock. A
    /// category with no packs yields an empty list.
    /// </summary>
    public void SelectCategory(CALMENO.RebirthStoreCategory eCate)
    {
        Debug.Log(eCate);
        for (int t = 0; t < listItem.Count; t++)
        {
            listItem[t].gameObject.SetActive(false);
        }

        List<RebirthStorePackData> listData;
        if (dictRebirthStore.ContainsKey(eCate))
            listData = dictRebirthStore[eCate];
        else
            listData = new List<RebirthStorePackData>();
        for (int t = 0; t < listData.Count; t++)
        {
            if (listData[t].bLock)
                continue;
            nextItem.InitItem(listData[t]);
        }

        eSeleCategory = eCate;
    }

    /// <summary>
    /// Reads the pack from eSelectPackKey, so ShowPackDetail must run first. Only the pack's detail
    /// items whose eCategory matches eCate are shown.
    /// </summary>
    public void SelectDetailCategory(CALMENO.RebirthStoreCategory eCate)
    {
        for (int t = 0; t < listDetailCards.Count; t++)
        {
            listDetailCards[t].gameObject.SetActive(false);
        }

        RebirthStorePackData data = BData.GetRebirthStorePackData(eSelectPackKey);


        for (int t = 0; t < data.listDetail.Count; t++)
        {
            RebirthStoreData item = BData.GetRebirthStore(data.listDetail[t]);

            if (eCate != item.eCategory)
                continue;

            // The third argument is true for every pack outside the Forbidden category.
            nextDetailItem.InitItem(item, data, data.eCategory != RebirthStoreCategory.eForbidden, false);
        }
    }

    public void ResetCategory()
    {
        for (int t = 0; t < listCategoryImg.Count; t++)
        {
            listCategoryImg[t].enabled = false;
        }
    }

    public void ResetDetailCategory()
    {
        for (int t = 0; t < listDetailCateImg.Count; t++)
        {
            listDetailCateImg[t].enabled = false;
        }
    }

    /// <summary>
    /// Tab handler: it clears every tab highlight, marks the clicked image and lists Maseog packs.
    /// </summary>
    public void SelectCategoryMaseog(Image imgButton)
    {
        ResetCategory();
        imgButton.enabled = true;
        SelectCategory(CALMENO.RebirthStoreCategory.eMaseog);
    }

    public void SelectCategoryForbidden(Image imgButton)
    {
        // The UI0289 message is shown only the first time this tab is opened. The
        // eImsorryForbidden flag is then stored so the message does not repeat.
        if (!GC.GetBool(ValueKey.eImsorryForbidden))
        {
            GC.SetBool(ValueKey.eImsorryForbidden, true);
            UIMgr.SetMsg(BData.GetStrings("UI0289"), true);
        }
        ResetCategory();
        imgButton.enabled = true;
        SelectCategory(CALMENO.RebirthStoreCategory.eForbidden);
    }


    /// <summary>
    /// The four detail tab handlers below share one pattern: clear the detail highlights, mark the
    /// clicked image, then filter the pack's items by one sub-category.
    /// </summary>
    public void SelectCategoryAbility(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(CALMENO.RebirthStoreCategory.eAbility);
    }

    public void SelectCategoryFunction(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(CALMENO.RebirthStoreCategory.eFunction);
    }

    public void SelectCategoryPack(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(CALMENO.RebirthStoreCategory.ePack);
    }


    public void SelectCategoryUnlock(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(CALMENO.RebirthStoreCategory.eUnlock);
    }

    /// <summary>
    /// Called after a purchase to redraw the balance and the currently selected category.
    /// </summary>
    public void RefreshList()
    {
        textMaseog.text = GC.uMaseog.ToString("N0");
        SelectCategory(eSeleCategory);
    }

    public void OnClose()
    {
        // Clears the BData unlock state, then removes this page. A cloud save follows only if
        // bPurchased was set.
        BData.ResetMWUnlockItem();
        UIMgr.RemoveTop();
        if (bPurchased)
        {
            GPGSMgr.single.CloudSave();
        }
    }



    public void SelectItem(CALMENO.ValueKey eKey)
    {
        eSelectItem = eKey;
        // The button is enabled only for a real key whose pack nCost the Maseog balance covers.
        // This check applies to packs of any category.
        btnBuy.interactable = (eKey != ValueKey.eNone && GC.uMaseog >= BData.GetRebirthStorePackData(eSelectItem).nCost) ? true : false;
    }

    public void ItemBuy()
    {
        RebirthStorePackData pack = BData.GetRebirthStorePackData(eSelectItem);

        // Maseog packs are bought immediately with the in-game balance. Packs of other categories
        // open the confirm panel instead.
        if (pack.eCategory == RebirthStoreCategory.eMaseog)
        {
            if (GC.uMaseog < pack.nCost)
                return;
        }

        if (pack.eCategory == RebirthStoreCategory.eMaseog)
        {
            GC.BuyRebirthStore(eSelectItem, 0);
            // Seeds the unlock randomness from the pack's buy count plus 100 times its key's enum
            // value. For example, a buy count of 3 and an enum value of 5 give a seed of 503.
            GC.SetRandomSeed(RandomKey.eRebirthStoreUnlock, (int)(GC.GetPlayerRebirthStoreData(eSelectItem).nBuyCnt + ((int)pack.eKey * 100)));

            // Draws the unlock choices and then shows the picker. SaveUnlockCard completes the
            // purchase.
            RefreshUnlockList();
            goUnlockCardSelect.SetActive(true);
        }
        else
        {
            InitBuyConfirm(pack);
        }
    }

    public void InitBuyConfirm(RebirthStorePackData data)
    {
        goBuyConfirmPanel.SetActive(true);

        // Scrolls the confirm card list back to its left edge.
        srBuyConfirm.horizontalNormalizedPosition = 0;

        textBuyConfirmTitle.text = data.strName;

        for (int t = 0; t < listConfirmCard.Count; t++)
        {
            listConfirmCard[t].gameObject.SetActive(false);
        }

        // Stores the remaining buyable count (nMax minus total bought) once for each distinct item
        // key in the pack.
        Dictionary<ValueKey, int> dictCount = new Dictionary<ValueKey, int>();
        for (int t = 0; t < data.listDetail.Count; t++)
        {
            if (!dictCount.ContainsKey(data.listDetail[t]))
                dictCount.Add(data.listDetail[t], (BData.GetRebirthStore(data.listDetail[t]).nMax - GC.GetRebirthStoreTotalBuyCnt(data.listDetail[t])));
        }

        // Every listed occurrence uses up one from its key's remaining count. For example, with
        // nMax 2 and 1 bought, an item listed three times shows one open card and two locked ones.
        for (int t = 0; t < data.listDetail.Count; t++)
        {
            bool bLock = false;
            if (dictCount[data.listDetail[t]] <= 0)
                bLock = true;

            ScrollItemRebirthStore item = nextConfirmItem;
            RebirthStoreData detail = BData.GetRebirthStore(data.listDetail[t]);
            item.InitItem(detail, null, false, bLock);
            dictCount[data.listDetail[t]]--;
        }
    }

    public void RealBuy()
    {
        RebirthStorePackData data = BData.GetRebirthStorePackData(eSelectItem);

        // Counts the pack entries that are already at their nMax, with repeated entries counted
        // separately, for the warning message.
        Dictionary<ValueKey, int> dictCnt = new Dictionary<ValueKey, int>();
        int totalCnt = 0;
        for (int t = 0; t < data.listDetail.Count; t++)
        {
            Debug.Log(data.listDetail[t]);
            if(GC.GetRebirthStoreTotalBuyCnt(data.listDetail[t]) >= BData.GetRebirthStore(data.listDetail[t]).nMax)
            {
                if (!dictCnt.ContainsKey(data.listDetail[t]))
                    dictCnt.Add(data.listDetail[t], 0);
                dictCnt[data.listDetail[t]]++;
                totalCnt++;
            }
        }

        string msg = "\n\n▼\n\n";
        foreach (KeyValuePair<ValueKey, int> item in dictCnt)
        {
            // Each maxed item appears as <name>, or as <name x N> when it is listed more than
            // once.
            msg += "<" + GC.GetRebirthStoreName(item.Key) + (item.Value > 1 ? " x " + item.Value.ToString() : string.Empty) + ">, " ;
        }

        if (dictCnt.Count > 0)
        {

            // When some items are maxed, the purchase waits for a yes/no answer tagged
            // "RealPurchase". Otherwise it proceeds directly.
            UIMgr.GetMsg().SetYesNo("RealPurchase",
                BData.GetStrings("UI0290").Replace("[1]", "10(~15)") + msg
                , false);
        }
        else
            OnRealBuyProduct();

        if (pageTitle.obj != null)
        {
            pageTitle.obj.InitState();
        }
    }

    public void CloseBuyConfirm()
    {
        goBuyConfirmPanel.SetActive(false);
    }

    public void OnRealBuyProduct()
    {
        goBuyConfirmPanel.SetActive(false);
        // The selected ValueKey's name is parsed as a ShopID. Enum.Parse throws ArgumentException
        // if ShopID has no member with that name.
        ShopID itemID = (ShopID)System.Enum.Parse(typeof(ShopID), eSelectItem.ToString());
        Purchaser.single.BuyProductByShopID(itemID);
    }

    public void RefreshUnlockList()
    {
        for (int t = 0; t < listSelectCard.Count; t++)
        {
            listSelectCard[t].gameObject.SetActive(false);
        }

     

        RebirthStorePackData packData = BData.GetRebirthStorePackData(eSelectItem);

        // Builds a weighted pool in which each eligible item appears nRate times. Items at their
        // buy limit, units already unlocked and rooms already unlocked are left out.
        List<ValueKey> listMW = new List<ValueKey>();
        for (int t = 0; t < packData.listDetail.Count; t++)
        {
            RebirthStoreData data = BData.GetRebirthStore(packData.listDetail[t]);

            if (GC.GetRebirthStoreTotalBuyCnt(data.eKey) >= data.nMax)
                continue;

            if (data.eSubCategory == RebirthStoreCategory.eUnlockUnit
                && GC.current.listUnlockUnit != null && GC.current.listUnlockUnit.Contains((short)data.fValue))
                continue;
            else if (data.eSubCategory == RebirthStoreCategory.eUnlockRoom
                && GC.current.listUnlockRoom != null && GC.current.listUnlockRoom.Contains((RoomKey)System.Enum.Parse(typeof(RoomKey), data.strValue)))
                continue;

            for (int z = 0; z < data.nRate; z++)
            {
                listMW.Add(data.eKey);
            }
        }
        // Picks up to three distinct items, stopping early when the pool runs out. Removing every
        // copy of a picked key keeps it from being offered twice.
        for (int t = 0; t < 3; t++)
        {
            if (listMW.Count == 0)
                break;

            // With a pool of [A, A, B], A fills two of the three slots the random index can land
            // on.
            ValueKey eKey = listMW[GC.GetRandom(0, listMW.Count)];
            RebirthStoreData data = BData.GetRebirthStore(eKey);
            ScrollItemRebirthStore detailItem = nextUnlockItem;
            detailItem.InitItem(data, null, packData.eCategory != CALMENO.RebirthStoreCategory.eForbidden, false);

            while (listMW.Contains(eKey))
                listMW.Remove(eKey);
        }

        btnUnlockCardSelect.interactable = false;
    }

    public void ShowPackDetail(ScrollItemMaseogStore item)
    {
        eSelectPackKey = item.eKey;
        RebirthStorePackData data = BData.GetRebirthStorePackData(item.eKey);
        textDetailTitle.text = data.strName;
        textDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textDetailTitle.preferredWidth);
        rtPackDetailTitle.anchoredPosition = new Vector2((textDetailTitle.rectTransform.sizeDelta.x * 0.4f) * -1, rtPackDetailTitle.anchoredPosition.y);
        goPackDetail.SetActive(true);
        SelectCategoryAbility(listDetailCateImg[0]);
    }

    public void OnDetailClose()
    {
        goPackDetail.SetActive(false);
    }

    /// <summary>
    /// Records the chosen card and clears the click state on every other visible card. The confirm
    /// button is enabled only for a real key.
    /// </summary>
    public void SelectUnlockCard(CALMENO.ValueKey eKey)
    {
        eSelectUnlock = eKey;

        for (int t = 0; t < listSelectCard.Count; t++)
        {
            if (listSelectCard[t].gameObject.activeSelf)
            {
                if (listSelectCard[t].itemCard.isClick && listSelectCard[t].data.eKey != eKey)
                {
                    listSelectCard[t].itemCard.isClick = false;
                }
            }
        }

        btnUnlockCardSelect.interactable = eSelectUnlock == ValueKey.eNone ? false : true;
    }

    public void SaveUnlockCard()
    {
        // Records the purchase and the chosen unlock for eSelectItem, then closes the picker,
        // refreshes the list and saves to the cloud.
        GC.BuyRebirthStore(eSelectItem, 1);
        GC.UnlockRebirthStoreItem(eSelectItem, eSelectUnlock);


        goUnlockCardSelect.SetActive(false);
        single.RefreshList();

        UIMgr.SetMsg(BData.GetStrings("UI0256").Replace("[V1]", GC.GetRebirthStoreName(eSelectUnlock)));
        GPGSMgr.single.CloudSave();
    }


    protected override void Update()
    {
        base.Update();

        // Escape closes the innermost panel first: the pack detail, then the unlock picker, then
        // the whole popup. With no card chosen the picker stays open and the UI0255 message is
        // shown. Otherwise the choice is cleared and the tooltip is hidden.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            if (goPackDetail.activeInHierarchy)
            {
                OnDetailClose();
            }
            else if (goUnlockCardSelect.activeInHierarchy)
            {
                if (eSelectUnlock == ValueKey.eNone)
                    UIMgr.SetMsg(BData.GetStrings("UI0255"));
                else
                {
                    PopupRebirthStore.single.SelectUnlockCard(ValueKey.eNone);
                    if (GC.tooltip != null)
                        GC.tooltip.gameObject.SetActive(false);
                }
            }
            else
                OnClose();
        }
    }
}
