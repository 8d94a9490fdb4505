/*
 * Builds one section of a battle result list: a title for units or rooms, and one pooled icon per
 * unit or room showing the experience it earned. The section is then sized to fit rows of icons.
 * Icons come from listIcons; an inactive one is reused, and when all are in use the first entry is
 * cloned. ResetItem hides every icon first, so each InitItem starts from an empty section.
 */
using CALMENO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemBattleResult : MonoBehaviour
{
    public Text txtTitle;
    public RectTransform rtTitle;
    public RectTransform rtIcons;
    public RectTransform rtItem;
    public List<ScrollItemBattleResultItem> listIcons;

    private void ResetItem(ItemType eType)
    {
        for (int i = 0; i < listIcons.Count; i++)
        {
            listIcons[i].gameObject.SetActive(false);
        }

        // Item types other than unit and room leave the title text unchanged.
        switch (eType)
        {
            case ItemType.eUnit:
                {
                    txtTitle.text = BData.GetStrings("UI0012");
                    break;
                }
            case ItemType.eRoom:
                {
                    txtTitle.text = BData.GetStrings("UI0065");
                    break;
                }
        }
    }

    public void InitItem(ItemType eType, List<PlayerMonsterData> listExpUnit, int nIndi)
    {
        ResetItem(eType);

        // The base amount nIndi is multiplied by 1 plus the book bonus if that book is read. For
        // example, 100 with a bonus of 0.2 gives 120, and the cast to long drops any fraction. The
        // unit held in dataMW uses a different book.
        long nExp = (long)(nIndi * (1 + (GC.isBookRead(BookKey.eArtOfWar) ? GC.GetBookReadValue(BookKey.eArtOfWar) : 0)));
        long nMWExp = (long)(nIndi * (1 + (GC.isBookRead(BookKey.eRealization) ? GC.GetBookReadValue(BookKey.eRealization) : 0)));

        for (int i = 0; i < listExpUnit.Count; i++)
        {
            // Chosen by reference identity, not by value equality.
            long fExp = ReferenceEquals(listExpUnit[i], GC.current.dataMW) ? nMWExp : nExp;
            GetBattleResultItem().InitUnit(listExpUnit[i], fExp);
        }
        // Eight icons per 100-unit row: 9 units make 2 rows, giving 200 plus the title height plus
        // 2.
        float rtSizeDeltaY = 100 * Mathf.CeilToInt(listExpUnit.Count / 8f) + rtTitle.sizeDelta.y + 2;
        rtItem.sizeDelta = new Vector2(rtItem.sizeDelta.x, rtSizeDeltaY);
    }

    public void InitItem(ItemType eType, List<long> listExpRoom, int nIndi)
    {

        ResetItem(eType);
        long nExp = (long)(nIndi * (1 + (GC.isBookRead(BookKey.eArchitecture) ? GC.GetBookReadValue(BookKey.eArchitecture) : 0)));
        int nRoomCount = 0;
        for (int i = 0; i < listExpRoom.Count; i++)
        {

            // Dark road rooms get no icon and are left out of nRoomCount, so they take up no row
            // space.
            if (GC.GetPlayerAreaData(listExpRoom[i]).eRoomID.Equals(RoomKey.eDarkRoad))
            {
                continue;
            }
            GetBattleResultItem().InitRoom(GC.GetPlayerAreaData(listExpRoom[i]), nExp);
            nRoomCount++;


        }
        // Six rooms per row: 7 counted rooms make 2 rows, giving 200 plus the title height plus 2.
        float rtSizeDeltaY = 100 * Mathf.CeilToInt(nRoomCount / 6f) + rtTitle.sizeDelta.y + 2;

        rtItem.sizeDelta = new Vector2(rtItem.sizeDelta.x, rtSizeDeltaY);
    }

    /// <summary>
    /// Returns the first inactive icon after activating it. Otherwise it clones listIcons[0], so
    /// the list must not be empty. The clone goes under the same parent with scale 1 and is added
    /// to the list, so the pool keeps growing for later sections.
    /// </summary>
    private ScrollItemBattleResultItem GetBattleResultItem()
    {

        for (int i = 0; i < listIcons.Count; i++)
        {

            if (listIcons[i].gameObject.activeSelf == false)
            {
                listIcons[i].gameObject.SetActive(true);
                return listIcons[i];
            }
        }

        var obj = Instantiate(listIcons[0].gameObject);
        var rt = obj.transform as RectTransform;
        rt.SetParent(listIcons[0].transform.parent, false);
        rt.localScale = new Vector2(1, 1);

        var item = obj.GetComponent<ScrollItemBattleResultItem>();
        listIcons.Add(item);
        obj.SetActive(true);

        return item;
    }
}
