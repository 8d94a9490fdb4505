/*
 * Fills textInfo once, in Start, with the day and the room counts from GC.GetRoomCount for fight,
 * trap, function and shrine rooms, indexed by RoomType. The text isn't refreshed while the popup
 * stays open. Escape closes the popup while it has focus.
 */
using UnityEngine;
using UnityEngine.UI;

using CALMENO;

// 던전 정보: 날짜와 종류별 방 개수를 보여준다. (pageDefence.CallDungeonInfo)
public class PopupDungeonInfo : UIPage
{
    public Text textInfo;

    protected override void Start()
    {
        base.Start();

        int[] arrCount = GC.GetRoomCount();
        textInfo.text = "D+" + GC.nDay + "\n" +
            BData.GetStrings("UI0002") + " " + arrCount[(int)RoomType.eFight].ToString("N0") + "\n" +
            BData.GetStrings("UI0004") + " " + arrCount[(int)RoomType.eTrap].ToString("N0") + "\n" +
            BData.GetStrings("UI0006") + " " + arrCount[(int)RoomType.eFunction].ToString("N0") + "\n" +
            BData.GetStrings("UI0008") + " " + arrCount[(int)RoomType.eShrine].ToString("N0");
    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
