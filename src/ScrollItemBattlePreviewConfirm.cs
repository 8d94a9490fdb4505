/*
 * One row of the battle-confirm list. It shows a localized condition name and a current/required
 * count, and it can send the player back to the title page to edit that condition. Init maps a
 * command string to a label and keeps the string; OnEdit uses the same string to choose the
 * title-page edit state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollItemBattlePreviewConfirm : MonoBehaviour
{
    public Text      textName;
    public Text      textCnt;

    private string strCmd;

    private static Dictionary<string,int> dictData1,dictData2;

    public void Init(string strCmd, int nStanCnt, int nNowCnt)
    {
        gameObject.SetActive(true);
        this.strCmd = strCmd;
        // A command that matches no case leaves textName holding whatever it showed before, but
        // the row is still activated and its count is still set.
        switch (strCmd)
        {
            case "SuccMon": textName.text = BData.GetStrings("UI0022"); break;//몬스터 섬멸
            case "SuccRoom": textName.text = BData.GetStrings("UI0261"); break;//방 파괴
            case "MonContainer": textName.text = BData.GetStrings("UI0325"); break;//몬스터 처치
            case "RoomContainer": textName.text = BData.GetStrings("UI0326"); break;//방 파괴 개수
            case "MonsterBan": textName.text = BData.GetStrings("UI0317")+"("+BData.GetStrings("UI0012")+")"; break;//몬스터 금지
            case "RelicBan": textName.text = BData.GetStrings("UI0317") + "(" + BData.GetStrings("UI0010") + ")"; break;//유물 금지
            case "RoomBan": textName.text = BData.GetStrings("UI0317") + "(" + BData.GetStrings("UI0065") + ")"; break;//방 금지
        }
        // The "N0" format adds group separators and drops decimals. For example, nNowCnt 3 and
        // nStanCnt 1500 show as "3/1,500" under a culture that groups with commas.
        textCnt.text = nNowCnt.ToString("N0") + "/" + nStanCnt.ToString("N0");
    }

    /// <summary>
    /// Does nothing without a title page. With one, the edit state is chosen from the stored
    /// command, and the top page is then removed even when the command matched no case.
    /// </summary>
    public void OnEdit()
    {
        if (pageTitle.obj != null)
        {            
            switch (strCmd)
            {
                case "MonContainer": pageTitle.obj.OnEdit(pageTitle.State.eMonContainer); break;//몬스터 처치
                case "SuccMon": pageTitle.obj.OnEdit(pageTitle.State.eMonSucc); break;//몬스터 섬멸
                case "RoomContainer": pageTitle.obj.OnEdit(pageTitle.State.eRoomContainer); break;//방 파괴 개수
                case "SuccRoom": pageTitle.obj.OnEdit(pageTitle.State.eRoomSucc); break;//방 파괴
                case "MonsterBan": pageTitle.obj.OnEdit(pageTitle.State.eMonsterBan); break;//몬스터 금지
                case "RelicBan": pageTitle.obj.OnEdit(pageTitle.State.eRelicBan); break;//유물 금지
                case "RoomBan": pageTitle.obj.OnEdit(pageTitle.State.eRoomBan); break;//방 금지
            }
            UIMgr.RemoveTop();
        }
    }
}
