using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CALMENO;
using System;

/// <summary>
/// 이 클래스는 환생 상점에서 보여지는 패키지 아이템을 나타낸다.
/// </summary>
public class ScrollItemMaseogStore : MonoBehaviour
{
    /// <summary>
    /// 클릭이 되었는지를 의미한다.
    /// </summary>
    private bool bClick = false;
    /// <summary>
    /// 실행 중인 클릭 애니메이션 코루틴
    /// </summary>
    private Coroutine cr;
    /// <summary>
    /// 클릭 시 크기가 바뀌는 이미지 영역
    /// </summary>
    public RectTransform rtImage;
    /// <summary>
    ///  아이템 그림
    /// </summary>
    public Image imgItemThumb;
    /// <summary>
    /// 아이템 틀
    /// </summary>
    public Image imgThumb;
    /// <summary>
    /// 가격
    /// </summary>
    public Text textPrice;
    /// <summary>
    /// 아이템 설명
    /// </summary>
    public Text textDetail;
    /// <summary>
    /// 아이템 이름
    /// </summary>
    public Text textName;
    /// <summary>
    /// 구매 개수 / 한계 개수
    /// </summary>
    public Text textCnt;
    /// <summary>
    /// 버튼
    /// </summary>
    public Button btn;
    /// <summary>
    /// 가격 옆에 아이콘
    /// </summary>
    public Image imgPriceIcon;
    /// <summary>
    /// Key값
    /// </summary>
    [HideInInspector]
    public ValueKey eKey;
    /// <summary>
    ///  총 구매할 수 있는 개수
    /// </summary>
    private int nTotalItem = 0;
    /// <summary>
    /// 현재 구매한 Item
    /// </summary>
    private int nNowBuyItem = 0;
    private RebirthStorePackData data;
    public bool isClick
    {
        set
        {
            if (cr != null)
            {
                StopCoroutine(cr);
            }
            if (value != bClick)
            {
                cr = StartCoroutine(ClickAni(value));
            }
            bClick = value;
            if (bClick)
            {
                PopupRebirthStore.single.SelectItem(eKey);
            }
            else
            {
                PopupRebirthStore.single.SelectItem(ValueKey.eNone);
            }
        }
        get
        {
            return bClick;
        }
    }
    private bool bBuyAble
    {
        get
        {
            if (eKey == ValueKey.eOriInheritMonster && GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSuccessionMon) >= BData.GetRebirthStore(ValueKey.eSuccessionMon).nMax)
                return false;
            if (eKey == ValueKey.eAwkMonContainer && GC.GetRebirthStoreTotalBuyCnt(ValueKey.eMonsterContainer) >= BData.GetRebirthStore(ValueKey.eMonsterContainer).nMax)
                return false;
            if (eKey == ValueKey.eAwkRoomContainer && GC.GetRebirthStoreTotalBuyCnt(ValueKey.eRoomContainer) >= BData.GetRebirthStore(ValueKey.eRoomContainer).nMax)
                return false;
            if (eKey == ValueKey.eOriTania && GC.CheckBuyRebirthStoreItem(ValueKey.eMWIfrit))
                return false;
            if (eKey == ValueKey.eOriEmma && GC.CheckBuyRebirthStoreItem(ValueKey.eMWMino))
                return false;
            if (eKey == ValueKey.eOriRebecca && GC.CheckBuyRebirthStoreItem(ValueKey.eMWRich))
                return false;
            if (eKey == ValueKey.eOriFloria && GC.CheckBuyRebirthStoreItem(ValueKey.eMWNymph))
                return false;
            if (eKey == ValueKey.eOriMeriel && GC.CheckBuyRebirthStoreItem(ValueKey.eMWMermaid))
                return false;

            if (data.eCategory == CALMENO.RebirthStoreCategory.eMaseog)
                return nTotalItem > nNowBuyItem;
            else if (data.eCategory == CALMENO.RebirthStoreCategory.eForbidden)
                return !GC.CheckShopPurchase((CALMENO.ShopID)System.Enum.Parse(typeof(CALMENO.ShopID), data.eKey.ToString()));

            return false;
        }
    }

    public void Reset()
    {
        rtImage.localScale = new Vector2(1.0f, 1.0f);
    }

    public void InitItem(RebirthStorePackData data)
    {
        this.data = data;

        eKey = data.eKey;

        textDetail.text = BData.GetStrings("UI0229");//하나씩만 구매 가능합니다.
        textName.text = data.strName;
        if (data.eCategory == CALMENO.RebirthStoreCategory.eMaseog)
        {
            nTotalItem = data.nTotalCnt;
            nNowBuyItem = 0;
            for (int i = 0; i < data.listDetail.Count; i++)
                nNowBuyItem += GC.GetRebirthStoreTotalBuyCnt(data.listDetail[i]);
            textCnt.text = "(" + nNowBuyItem + "/" + nTotalItem + ")";
            textCnt.gameObject.SetActive(true);
        }
        else if (data.eCategory == CALMENO.RebirthStoreCategory.eForbidden)
        {
            textCnt.gameObject.SetActive(false);
        }

        btn.interactable = bBuyAble;

        imgItemThumb.sprite = data.icon;
        imgItemThumb.color = bBuyAble ? Color.white : Color.gray;

        if (data.eCategory == CALMENO.RebirthStoreCategory.eMaseog)
        {
            imgPriceIcon.sprite = ResourceMgr.GetEtcSprite("maseog");
            textPrice.text = data.nCost.ToString("N0");
            imgPriceIcon.gameObject.SetActive(true);
            textPrice.rectTransform.offsetMin = new Vector2(40, 0);
        }
        else if(data.eCategory == CALMENO.RebirthStoreCategory.eForbidden)
        {
            imgPriceIcon.gameObject.SetActive(false);
            textPrice.rectTransform.offsetMin = new Vector2(0, 0);
            ShopID eId = (ShopID)System.Enum.Parse(typeof(ShopID), data.eKey.ToString());
            textPrice.text = Purchaser.single.GetProductPrice(eId);
        }

        gameObject.SetActive(true);
        isClick = false;
    }
    /// <summary>
    ///  해당 객체가 선택되었을 경우에 이벤트를 다른 객체에게 알려준다.
    /// </summary>
    public void OnClick()
    {
        for (int i = 0; i < PopupRebirthStore.single.listItem.Count; i++)
        {
            if (PopupRebirthStore.single.listItem[i].isClick && this != PopupRebirthStore.single.listItem[i])
                PopupRebirthStore.single.listItem[i].isClick = false;
        }
        //클릭이 되었으면서 현재 클릭 중이지 않은 객체가 있을 경우 그 객체를 클릭이 되지 않은 것으로 표시시킨다.
        isClick = isClick ? false : true;
    }
    /// <summary>
    /// 해당 객체가 클릭되었을 경우에 크기를 바꾸는 애니메이션입니다.
    /// </summary>
    /// <param name="bClick">클릭이 되었나요?</param>
    public IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0f;
        float fSize = 0f;
        float fPlus = 0.1f;

        while(true)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * 5f);
            //클릭이 되었으면 1.1배 크기 한다.
            if (bClick)
                fSize = 1f + fTime * fPlus;
            else
                fSize = 1f + (fPlus - (fTime * fPlus));
            //이미지를 1~1.1배 사이로 확대 또는 축소한다.
            rtImage.localScale = Vector2.one * fSize;
            if (fTime >= 1f) //fTime이 1 이상일 경우 break를 시전한다
                break;
            yield return null;
        }
        if (bClick)
            rtImage.localScale = Vector2.one * (1f + fPlus);
        //클릭을 하지 않는 상태에서 일반적일 때 
        else
            rtImage.localScale = Vector2.one;

        yield break;
    }
}
