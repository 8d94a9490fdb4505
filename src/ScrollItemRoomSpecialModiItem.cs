/*
 * Shows one room in a special-modification list with its image, lock and ownership marks and grade
 * stars, and handles clicks on it. InitItem must be called first; it stores the parent item,
 * tooltip targets and mode and resets all marks. A click either clears the selected area id in
 * setting mode, or shows the room tooltip and forwards the click to the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollItemRoomSpecialModiItem : MonoBehaviour
{
    public Image imgRoom;
    public CALMENO.RoomKey eRoomKey;

    public Image imgLock;
    public bool bLock = false;

    public Image imgHave;
    public bool bHave = false;

    public RectTransform rt;
    public Button btn;

    bool bSetting;

    ScrollItemRoomSpecialModi itemParent;
    RectTransform rtToolTip;
    RectTransform rtPopup;

    long uAreaID;

    /// <summary>
    /// Selected area id, 0 meaning none; setting it shows imgHave exactly when the value is 0.
    /// </summary>
    public long uSelectID
    {
        get => uAreaID; 
        set
        {
            uAreaID = value;

            imgHave.gameObject.SetActive(uAreaID == 0);
        }
    }

    public List<GameObject> listGradeStar;
    public Image img6Star;

    public void InitItem(ScrollItemRoomSpecialModi _itemParent, CALMENO.RoomKey eKey, RectTransform _rtToolTip, bool bChk = false, bool _bLock = false
        , bool _bSetting = false, RectTransform _rtPopup = null)
    {
        // Hides every star first, since the item may be reused for a room of another grade.
        if (null != img6Star)
            img6Star.gameObject.SetActive(false);

        for (int i = 0; i < listGradeStar.Count; i++)
            listGradeStar[i].gameObject.SetActive(false);

        bSetting = _bSetting;

        eRoomKey = eKey;
        bLock = _bLock;
        bHave = bChk;

        itemParent = _itemParent;
        rtToolTip = _rtToolTip;
        rtPopup = _rtPopup;

        imgRoom.sprite = BData.GetRoom(eKey).imgRoom;
        // Insets the room image 10 units from each edge of its frame.
        imgRoom.rectTransform.offsetMax = new Vector2(-10f, -10f);
        imgRoom.rectTransform.offsetMin = new Vector2(10f, 10f);

        // Resets the field directly rather than through uSelectID, so imgHave is left to the lock
        // branch below.
        uAreaID = 0;

        // Locked items always show imgHave; otherwise imgHave shows only when bChk is false.
        if (_bLock == true)
        {
            imgLock.gameObject.SetActive(bLock);
            imgHave.gameObject.SetActive(true);
        }
        else
        {
            imgLock.gameObject.SetActive(false);
            imgHave.gameObject.SetActive(!bChk);
        }

        // byGrade below 5 lights stars 0 through grade, so grade 2 shows three stars; grade 5
        // shows only img6Star, and higher grades show none.
        var grade = BData.GetRoom(eRoomKey).byGrade;
        if (grade < 5)
        {
            for (var i = 0; i < listGradeStar.Count; ++i)
            {
                if (i <= grade)
                {
                    listGradeStar[i].gameObject.SetActive(true);
                }
            }
        }
        else if (grade == 5)
        {
            img6Star.gameObject.SetActive(true);
        }

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        // In setting mode a click only clears an existing selection and asks the defence page to
        // refresh materials; with no selection it does nothing.
        if (bSetting == true)
        {
            if (uSelectID == 0)
            {
                return;
            }
            uSelectID = 0;

            if (null != pageDefence.obj)
            {
                pageDefence.obj.RefreshSpecialModiMaterial();
            }
        }
        else
        {
            // Shows this room's tooltip, then passes the click to the parent only if the parent's
            // button exists and is enabled.
            GC.SetTooltip($"[Room{eRoomKey}]", rt, rtToolTip, false, rtPopup);

            if (null != itemParent.btn && itemParent.btn.enabled)
                itemParent.OnClick();
        }
    }
}
