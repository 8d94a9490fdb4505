using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 전투 중 한 줄 알림. 잠시 보인 뒤 스스로 꺼져 pageDefence.listGameMsgBox 로 돌아간다.
public class GameMsgBox : MonoBehaviour
{
    public Text textMsg;
    private Coroutine crShow;
    private float fShowTime = 2f;

    public void InitMsg(string strMsg)
    {
        textMsg.text = strMsg;
        base.gameObject.SetActive(true);

        if (this.crShow != null)
        {
            base.StopCoroutine(this.crShow);
        }
        this.crShow = base.StartCoroutine(this.StartMsgShow());
    }

    private IEnumerator StartMsgShow()
    {
        yield return new WaitForSeconds(fShowTime);
        base.gameObject.SetActive(false);
    }
}
