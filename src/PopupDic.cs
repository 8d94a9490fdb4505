/*
 * Runs the encyclopedia page. OnSelectKind hides every pooled DicItem, then takes one item from
 * nextDicItem for each shown entry of the chosen kind in BData's tables. nextDicItem reuses hidden
 * items and clones the first item when all are in use. The Show…Detail methods fill textName and
 * textDesc for a single entry. Escape closes the page only while UIMgr has it focused.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CALMENO;

// 도감: 종류별 목록(DicItem)을 띄우고, 고른 항목의 이름과 설명을 보여준다.
public class PopupDic : UIPage
{
    public static PopupDic single;

    public Text textName;
    public Text textDesc;

    public DicKinds eDicKind = DicKinds.eMonster;
    public List<DicItem> listDicItem;
    /// <summary>
    /// Pool getter that treats an inactive item as free. When none is free, it clones
    /// listDicItem[0] under the same parent at that item's local position and adds the clone to the
    /// list. The list must hold at least one item, because the clone is always made from index 0.
    /// </summary>
    public DicItem nextDicItem
    {
        get
        {
            for (int i = 0; i < listDicItem.Count; i++) { if (listDicItem[i].gameObject.activeSelf == false) { return listDicItem[i]; } }
            GameObject go = GameObject.Instantiate(listDicItem[0].gameObject);
            RectTransform rt = go.transform as RectTransform;
            rt.SetParent(listDicItem[0].transform.parent, false);
            rt.localScale = Vector2.one;
            rt.localPosition = listDicItem[0].transform.localPosition;
            DicItem item = go.GetComponent<DicItem>();
            listDicItem.Add(item);
            return item;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        single = this;
    }

    protected override void Start()
    {
        base.Start();
        // Builds the tab named by eDicKind (eMonster by default), so the page is already filled
        // when it first appears.
        OnSelectKind((int)eDicKind);
    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    // 탭 버튼 (탭마다 DicKinds 의 번호를 넘긴다)
    public void OnSelectKind(int nKind)
    {
        DicKinds eKind = (DicKinds)nKind;
        eDicKind = eKind;
        // Clears the detail panel so the previous tab's selection doesn't stay on screen.
        textName.text = string.Empty;
        textDesc.text = string.Empty;

        // Hides every item first, so nextDicItem hands them out again from the start of the list
        // and leftovers from a longer tab stay hidden.
        for (int i = 0; i < listDicItem.Count; i++) { listDicItem[i].gameObject.SetActive(false); }

        switch (eKind)
        {
            case DicKinds.eMonster:
            case DicKinds.eHero:
                foreach (UnitData data in BData.dictUnit.Values)
                {
                    // One filter serves both unit tabs: it skips entries with bShowDic off and
                    // units whose isHero doesn't match the tab. On the hero tab, for example,
                    // every monster is skipped.
                    if (!data.bShowDic || data.isHero != (eKind == DicKinds.eHero)) { continue; }
                    if (eKind == DicKinds.eHero)
                        nextDicItem.InitHero(eKind, data);
                    else
                        nextDicItem.InitMonster(eKind, data);
                }
                break;
            case DicKinds.eRelic:
                foreach (RelicData data in BData.dictRelic.Values)
                {
                    if (!data.bShowDic) { continue; }
                    nextDicItem.InitRelic(eKind, data);
                }
                break;
            case DicKinds.eRoom:
                foreach (RoomData data in BData.dictRoomKind.Values)
                {
                    if (!data.bShowDic) { continue; }
                    nextDicItem.InitRoom(eKind, data);
                }
                break;
            case DicKinds.eEquipment:
                foreach (EquipmentData data in BData.dictEquipment.Values)
                {
                    // Equipment has no bShowDic check, so every entry in BData.dictEquipment gets
                    // an item.
                    nextDicItem.InitEquipment(eKind, data);
                }
                break;
        }
    }

    public void ShowUnitDetail(UnitData data)
    {
        textName.text = data.strName;
        if (data.isHero)
        {
            // Heroes show "?" for all three stats. Monsters show their base values formatted with
            // "N0", so 1500 shows as "1,500".
            textDesc.text = BData.GetStrings("UI0096") + " ?\n" +
                BData.GetStrings("UI0094") + " ?\n" +
                BData.GetStrings("UI0095") + " ?";
        }
        else
        {
            textDesc.text = BData.GetStrings("UI0096") + " " + data.fHPBase.ToString("N0") + "\n" +
                BData.GetStrings("UI0094") + " " + data.fATKBase.ToString("N0") + "\n" +
                BData.GetStrings("UI0095") + " " + data.fDEFBase.ToString("N0");
        }
        // Adds one line per starting skill after the stats, each with the skill's name from
        // BData.GetSkill.
        for (int a = 0; a < data.listStartSkill.Count; a++)
        {
            textDesc.text += "\n" + BData.GetStrings("UI0001") + " " + BData.GetSkill(data.listStartSkill[a]).strName;
        }
    }

    public void ShowRelicDetail(RelicData data)
    {
        textName.text = data.strName;
        textDesc.text = GC.GetRelicDesc(data.eKey);
    }

    public void ShowRoomDetail(RoomData data)
    {
        textName.text = data.strName;
        textDesc.text = GC.GetRoomDesc(data.eRoomKey, 0, false);
    }

    public void ShowEquipmentDetail(EquipmentData data)
    {
        textName.text = data.strName;
        textDesc.text = BData.GetStrings("UI0096") + " " + data.nHP.ToString("N0") + "\n" +
            BData.GetStrings("UI0094") + " " + data.nAttack.ToString("N0") + "\n" +
            BData.GetStrings("UI0095") + " " + data.nDefence.ToString("N0");
        // Same layout as the unit view: three stat lines, then one line per skill in listSkill.
        for (int a = 0; a < data.listSkill.Count; a++)
        {
            textDesc.text += "\n" + BData.GetStrings("UI0001") + " " + BData.GetSkill(data.listSkill[a]).strName;
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
