/*
 * Shows a short floating buff marker, an icon plus a green "+" or red "-", that rises from a given
 * point and fades out, then deactivates its object. SetBuffText sets up the visuals and restarts
 * the StartTextShow coroutine, which runs the motion and the fade.
 */
using CALMENO;
using System.Collections;
using UnityEngine;

public class BuffText : MonoBehaviour
{
    private Coroutine crShow;
    public TextMesh textBuffCnt;
    public SpriteRenderer spBuff;
    private Vector3 vDefPos;
    private float fMoveY = 70f;

    public void SetBuffText(BuffKey eKey, bool bPlus, int nCnt, Vector3 vPos)
    {
        textBuffCnt.GetComponent<MeshRenderer>().sortingOrder = 10000;
        vDefPos = vPos;
        vDefPos.x -= 8f;
        // Random.Range with int arguments excludes the upper bound, so the rise is 80 to 119
        // units.
        fMoveY = Random.Range(80, 120);

        spBuff.sprite = BData.GetBuff(eKey).icon;

        if (bPlus)
        {
            textBuffCnt.text = "+";
            textBuffCnt.color = Color.green;          
        }
        else
        {
            textBuffCnt.text = "-";
            textBuffCnt.color = Color.red;
        }

        // Alpha is reset to 1 because a previous run's fade leaves both renderers fully
        // transparent.
        Color color = spBuff.color;
        color.a = 1f;
        spBuff.color = color;
        Color coText = textBuffCnt.color;
        coText.a = 1f;
        textBuffCnt.color = coText;
        base.gameObject.SetActive(true);

        // Stopping the old run keeps two coroutines from moving and fading the same object at
        // once.
        if (this.crShow != null)
        {
            base.StopCoroutine(this.crShow);
        }
        this.crShow = base.StartCoroutine(this.StartTextShow());
    }

    private IEnumerator StartTextShow()
    {
        var fTime = 0f;
        while (true)
        {
            // Speed drops from 5 to 1 per second as fTime nears 1, an ease-out that reaches the
            // top in about 0.4 s.
            fTime = Mathf.Clamp(fTime + Time.deltaTime * (5f - fTime * 4f), 0f, 1f);
            var vRealPos = this.vDefPos + new Vector3(0f, this.fMoveY * fTime, 0f);
            vRealPos.z = 0f;
            base.transform.position = vRealPos;

            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }
        fTime = 0f;
        var coBuff = this.spBuff.color;
        var coText = this.textBuffCnt.color;
        while (true)
        {
            // The fade runs at 10 per second and takes about 0.1 s.
            fTime = Mathf.Clamp(fTime + Time.deltaTime * 10f, 0f, 1f);
            coBuff.a = 1f - fTime;
            this.spBuff.color = coBuff;
            coText.a = 1f - fTime;
            this.textBuffCnt.color = coText;
            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }
        base.gameObject.SetActive(false);
    }
}
