/*
 * One row in the monster modification list. InitItem cuts the material slots back to a single
 * hidden slot, fills the main slot for the target monster, and fills one material slot per recipe
 * entry, marked for ownership and lock. NextItem hands out the first inactive slot or clones the
 * first one. OnClick highlights this row among pageDefence.obj's list and registers a new monster
 * with it. It enables the confirm button only when every material is held, the target is unlocked
 * and gold covers the eMonModi price.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ScrollItemMonsterSpecialModi : MonoBehaviour
{
    /// <summary>
    /// ID of the target monster, kept for OnClick.
    /// </summary>
    short                                   sModiUnitID;
    public Button                           btn;
    public Image                            imgSelect;
    public RectTransform                    rt;

    public ScrollItemMonsterSpecialModiItem         itemMain;
    public List< ScrollItemMonsterSpecialModiItem >  listMaterialItem;

    /// <summary>
    /// Needs listMaterialItem[0] to exist as a template; a clone goes under the same parent with
    /// its scale, position and rotation reset before it is added to the list.
    /// </summary>
    public ScrollItemMonsterSpecialModiItem NextItem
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
            ScrollItemMonsterSpecialModiItem item = go.GetComponent<ScrollItemMonsterSpecialModiItem>();
            listMaterialItem.Add(item);
            return item;
        }
    }

    public void InitItem(CALMENO.UnitData data,Dictionary< short,List< long > > dictHaveUnit, RectTransform rtToolTip, RectTransform rtPopup = null, bool bSetting = false )
    {
        
        // Walks backwards so RemoveAt does not shift indexes not yet visited; every slot but the
        // first is destroyed, and the first is hidden for reuse.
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

        sModiUnitID = data.sID;

        // The main slot is locked when the monster is not in listUnlockModiMonster.
        itemMain.InitItem(this, data.sID, rtToolTip, true, !BData.listUnlockModiMonster.Contains(data), bSetting, rtPopup);

        for (int i = 0; i < data.listRecipe.Count; ++i)
        {
            CALMENO.UnitData stMaterialData  = BData.GetUnit(data.listRecipe[i]);
            // A material with its own recipe is checked against the modification unlock list; a
            // material without one is checked against listUnlockMonster.
            bool bLock                  = (stMaterialData.listRecipe.Count > 0) ? !(BData.listUnlockModiMonster.Contains(stMaterialData)) : !(BData.listUnlockMonster.Contains(stMaterialData));
            NextItem.InitItem(this, stMaterialData.sID , rtToolTip, pageDefence.obj.CheckSpecialModiAble(stMaterialData.sID, dictHaveUnit),bLock, bSetting, rtPopup);
        }

        imgSelect.sprite = ResourceMgr.GetEtcSprite("remodel0");
    }

    public void OnClick()
    {
        for (int i = 0; i < pageDefence.obj.listSpecialMonsterModiList.Count; ++i)
        {
            pageDefence.obj.listSpecialMonsterModiList[i].imgSelect.sprite = ResourceMgr.GetEtcSprite("remodel0");
        }
        this.imgSelect.sprite = ResourceMgr.GetEtcSprite("remodel1");
        bool bSelect = true;

        for (int i = 0; i < listMaterialItem.Count; ++i)
        {
            // Any material slot with bHave false blocks selection.
            if (!listMaterialItem[i].bHave)
            {
                bSelect = false;
                break;
            }
        }

        // 잠겨있으면 선택 못하게 완전히 막음
        bSelect = (itemMain.bLock) ? false : bSelect;

        // The same new monster is registered either way; only the trailing true argument differs
        // when the row cannot be chosen.
        if (bSelect)
            pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUnit, GC.GetNewPlayerMonsterData(sModiUnitID));
        else
            pageDefence.obj.SetSelectItem(CALMENO.ItemType.eUnit, GC.GetNewPlayerMonsterData(sModiUnitID), true);

        // Gold is checked after registering, so affordability affects only the button, not what is
        // shown.
        if (GC.nGold < GC.GetStorePrice(CALMENO.ActionStoreKey.eMonModi))
        {
            bSelect = false;
        }

        pageDefence.obj.btnSpecialMonsterModiSelect.interactable = bSelect;
    }
}
