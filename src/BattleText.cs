/*
 * Shows floating text such as damage. SetUnitText places and styles the text, activates the object
 * and restarts the StartTextShow coroutine. The coroutine eases the text along an offset while
 * shrinking it, then hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BattleText : MonoBehaviour
{
    private float fMoveY = 32;
    private float fMoveX = 32;
    private Coroutine crShow;
    private Vector2 vDiffPos;
    private Vector2 vOriPos;

    public TextMesh damageTxt;

    public void SetUnitText(string strText, Vector3 _vPos, Color clText, float _fMoveX, float _fMoveY)
    {
        transform.position = vOriPos = _vPos;
        vOriPos.y += 16f;// 유닛의 중앙 정도 위치에 보이려고 16을 추가.

        Renderer renderer = GetComponent<MeshRenderer>();
        // Sorting order 10000 draws the text above renderers that have a lower order.
        renderer.sortingOrder = 10000;

        damageTxt.color = clText;
        damageTxt.text = strText;
        fMoveX = _fMoveX;
        fMoveY = _fMoveY;

        vDiffPos = Vector3.zero;
        gameObject.SetActive(true);

        // Stops any running animation so a reused object restarts from the new position.
        if (crShow != null)
            StopCoroutine(crShow);
        crShow = StartCoroutine(StartTextShow());
    }

    IEnumerator StartTextShow()
    {
        float fTime = 0;

        while (true)
        {
            // The step speed falls from 3.6 to 0.6 per second as fTime goes from 0 to 1, so fTime
            // always reaches 1. At fTime 0.5 the step is deltaTime*2.1.
            fTime = Mathf.Clamp(fTime + Time.deltaTime * (3.6f - fTime * 3f), 0f, 1f);
            vDiffPos.y = fMoveY * fTime;
            vDiffPos.x = fMoveX * fTime;
            Vector3 vRealPos = vOriPos + vDiffPos;
            vRealPos.z = 0;
            transform.position = vRealPos;
            // Scale starts at 4, reaches 1 at fTime 0.75 and stays at 1 after that.
            transform.localScale = Vector3.one * Mathf.Max(1f, 4f - fTime * 4f);

            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
