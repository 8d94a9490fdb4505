/*
 * One row in the room modification list, with the same flow as the monster version but keyed by
 * room. InitItem resets the material slots to one hidden slot and fills the main slot and one slot
 * per recipe room, each marked for ownership and lock. NextItem reuses an inactive slot or clones
 * the first one. OnClick highlights this row in pageDefence.obj's list and registers a new player
 * room. The confirm button is enabled only when all materials are held, the target is unlocked and
 * gold covers the eRoomModi price.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ScrollItemRoomSpecialModi : MonoBehaviour
{
    /// <summary>
    /// Room key of the target, kept for OnClick.
    /// </summary>
    CALMENO.RoomKey                              eModiKey;
    public Button                           btn;
    public Image                            imgSelect;
    public RectTransform                    rt;

    public ScrollItemRoomSpecialModiItem    itemMain;
    public List<ScrollItemRoomSpecialModiItem>  listMaterialItem;

    /// <summary>
    /// Returns the first hidden slot, or clones listMaterialItem[0], which must exist, under the
    /// same parent with its transform reset.
    /// </summary>
    public ScrollItemRoomSpecialModiItem NextItem
    {
        get
        {
            for (int i = 0; i < listMaterialItem.Count; ++i)
            {
                if (!listMaterialItem[i].gameObject.activeSelf)
                    return listMaterialItem[i];
            }
            GameObject go = (GameObject)Instantiate(listMaterialItem[0].gameObject);
            go.transform.SetParent(listMaterialItem[0].transform.parent);
            go.transform.localScale     = new Vector2(1, 1);
            go.transform.localPosition  = new Vector2(0, 0);
            go.transform.localRotation  = Quaternion.Euler(Vector2.zero);
            ScrollItemRoomSpecialModiItem item = go.GetComponent<ScrollItemRoomSpecialModiItem>();
            listMaterialItem.Add(item);
            return item;
        }
    }

    public void InitItem(CALMENO.RoomData data, Dictionary<CALMENO.RoomKey, List<long>> dicHaveRoom, RectTransform rtToolTip, RectTransform rtPopup = null, bool bSetting = false)
    {

        // Iterates downward so removals do not skip entries; only the first slot survives, hidden.
        for (int i = listMaterialItem.Count - 1; i >= 0; --i)
        {
            if (i > 0)
            {
                Destroy(listMaterialItem[i].gameObject);
                listMaterialItem.RemoveAt(i);
            }
            else
            {
                listMaterialItem[i].gameObject.SetActive(false);
            }
        }

        eModiKey = data.eRoomKey;

        // The main slot is locked when the room is not in listUnlockModiRoom.
        itemMain.InitItem(this, data.eRoomKey, rtToolTip , true, !BData.listUnlockModiRoom.Contains(data), bSetting, rtPopup);

        for (int i = 0; i < data.listRecipe.Count; ++i)
        {
            CALMENO.RoomData stMaterialData = BData.GetRoom(data.listRecipe[i]);
            // A material room with its own recipe is checked against the modification unlock list;
            // one without is checked against listUnlockRoom.
            bool bLock = (stMaterialData.listRecipe.Count > 0) ? !(BData.listUnlockModiRoom.Contains(stMaterialData)) : !(BData.listUnlockRoom.Contains(stMaterialData));
            // Each material is checked against the same owned-room map passed in.
            NextItem.InitItem(this, stMaterialData.eRoomKey, rtToolTip, pageDefence.obj.CheckSpecialModiAble(stMaterialData.eRoomKey, dicHaveRoom) , bLock, bSetting, rtPopup);
        }

        imgSelect.sprite = ResourceMgr.GetEtcSprite("remodel0");
    }


    public void OnClick()
    {
        for (int i = 0; i < pageDefence.obj.listSpecialModiList.Count; ++i)
        {
            pageDefence.obj.listSpecialModiList[i].imgSelect.sprite = ResourceMgr.GetEtcSprite("remodel0");
        }
        this.imgSelect.sprite = ResourceMgr.GetEtcSprite("remodel1");
        bool bSelect = true;

        // A single material slot with bHave false is enough to block selection.
        for (int i = 0; i < listMaterialItem.Count; ++i)
        {
            if (!listMaterialItem[i].bHave)
            {
                bSelect = false;
                break;
            }
        }

        // 잠겨있으면 선택 못하게 완전히 막음
        bSelect = (itemMain.bLock) ? false : bSelect;

        if (bSelect)
            pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRoom, GC.GetNewPlayerRoom(eModiKey));
        else
            pageDefence.obj.SetSelectItem(CALMENO.ItemType.eRoom, GC.GetNewPlayerRoom(eModiKey) , true);

        // Gold only gates the button; the room was already registered above.
        if (GC.nGold < GC.GetStorePrice(CALMENO.ActionStoreKey.eRoomModi))
        {
            bSelect = false;
        }

        pageDefence.obj.btnSpecialModiSelect.interactable = bSelect;
    }
}
