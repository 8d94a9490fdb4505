/*
 * A row that shows a "maseog" icon with a count and can play a gain animation. The animation spins
 * the icon once around the Y axis, swaps its sprite partway through with a sound, and always
 * starts from the plain sprite at zero rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ScrollItemMaseog : MonoBehaviour
{
    public Image    imgMaseog;
    public Text     textMaseog;
    public RectTransform    rt;

    int nMaseogCnt;

    public void Init(int nMCnt,bool bOpen = true)
    {
        nMaseogCnt = nMCnt;
        imgMaseog.sprite = ResourceMgr.GetEtcSprite("maseog");
        textMaseog.text = nMCnt.ToString("N0");
        // bOpen defaults to true; passing false fills in the row but keeps it hidden.
        gameObject.SetActive(bOpen);
    }

    public void GetAnimation(int nSpd)     //마석 획득 연출
    {
        StartCoroutine(Get(nSpd));
    }

    IEnumerator Get(int nSpd)
    {
        float fTime = 0;
        float fRate = 0f;

        bool bImgChange = false;

        imgMaseog.sprite = ResourceMgr.GetEtcSprite("maseog");
        rt.localRotation = Quaternion.Euler(0, 0, 0);

        while (true)
        {
            // fTime reaches 1 after 1/(1.5 × nSpd) seconds of unscaled time; for example, nSpd 2
            // takes about a third of a second. Mathf.Min caps it at exactly 1, so the equality
            // check below ends the loop.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.5f * nSpd, 1f);
            fRate = Easing.Quartic.InOut(fTime);

            rt.localRotation = Quaternion.Euler(0f, 360 * fRate, 0f);

            // The sprite swap and sound happen once, on the first frame after half the time has
            // passed.
            if (bImgChange == false && fTime > 0.5f)
            {
                bImgChange = true;
                
                imgMaseog.sprite = ResourceMgr.GetEtcSprite("maseog_b");
                UIMgr.PlaySoundOneShot("DropGems08_getMs");
            }

            if (fTime == 1)
                break;

            yield return null;
        }
    }
}
