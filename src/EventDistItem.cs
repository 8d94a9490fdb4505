/*
 * InitDist must run before any click, because OnClick forwards unchanged the command strings,
 * follow-up events and start flag that InitDist stored; InitDist also sets the label and activates
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;

using CALMENO;

// 활동 이벤트의 선택지 하나. 누르면 명령과 다음 이벤트를 pageDefence 에 넘긴다.
public class EventDistItem : MonoBehaviour
{
    public Text textDist;

    private string[] aryCmd;
    private EventKey[] arySubDist;
    private bool bStartOption;

    public void InitDist(string strDist, string[] _aryCmd, EventKey[] _arySubDist, bool _bStartOption)
    {
        aryCmd = _aryCmd;
        arySubDist = _arySubDist;
        bStartOption = _bStartOption;

        // 시작 옵션은 선택지 문구가 없으니 명령 문구로 보여준다.
        string strText = BData.GetStrings(strDist);
        if (string.IsNullOrEmpty(strDist) && aryCmd != null)
        {
            strText = string.Empty;
            for (int i = 0; i < aryCmd.Length; i++)
            {
                // Only the text before the first comma of each command is parsed as an EventCmd
                // name, and the messages are joined with newlines, so two commands give two lines;
                // a name EventCmd lacks makes Enum.Parse throw.
                strText += (i > 0 ? "\n" : string.Empty) + BData.GetEventCmdMsg((EventCmd)System.Enum.Parse(typeof(EventCmd), aryCmd[i].Split(',')[0]));
            }
        }
        textDist.text = strText;

        this.gameObject.SetActive(true);
    }

    public void OnClick()
    {
        pageDefence.obj.OnSelectEventDist(arySubDist, aryCmd, bStartOption);
    }
}
