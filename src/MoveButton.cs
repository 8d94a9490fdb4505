/*
 * Slides a UI element into its authored position each time it is enabled. Awake records the
 * current anchored position as the end point. It also picks the start point: 300 units out toward
 * the pivot's side for pivots that are not centred horizontally, otherwise 200 units below. The
 * slide uses Exponential.Out over one second of unscaled time.
 */
using UnityEngine;
using System.Collections;

public class MoveButton : MonoBehaviour {

    RectTransform rt;
    float fStartX;
    float fLastX;

    float fStartY;
    float fLastY;

    Coroutine cr;

	// Use this for initialization
	void Awake ()
    {
        rt = transform as RectTransform;
        // Only a pivot x of exactly 0.5 counts as centred.
        if(rt.pivot.x != 0.5f)
        {
            fStartX = rt.anchoredPosition.x + (rt.pivot.x > 0f ? 300 : -300);
            fLastX = rt.anchoredPosition.x;
            fStartY = fLastY = rt.anchoredPosition.y;
        }
        else
        {
            fStartY = rt.anchoredPosition.y - 200f;
            fLastY = rt.anchoredPosition.y;
            fStartX = fLastX = rt.anchoredPosition.x;
        }
	}
	
	void OnEnable()
    {
        if (cr != null)
            StopCoroutine(cr);
        // The slide restarts from the start point on every enable, even if an earlier slide was
        // cut short.
        cr = StartCoroutine(ShowAnyButton());

    }
    void OnDisable()
    {
        if (cr != null)
            StopCoroutine(cr);
    }

    IEnumerator ShowAnyButton()
    {
        float fTime = 0f;
        float fRate = 0f;
        float fMoveX = fLastX - fStartX;
        float fMoveY = fLastY - fStartY;
        while(fTime < 1f)
        {
            fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime, 0f, 1f);
            fRate = Easing.Exponential.Out(fTime);

            rt.anchoredPosition = new Vector2(fStartX + fMoveX * fRate, fStartY + fMoveY * fRate);
            yield return null;
        }
    }
}
