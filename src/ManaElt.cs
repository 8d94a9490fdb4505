/*
 * Animates a fill image and the element's scale toward a new mana fraction. SetMana stops any
 * running tween when the value changes, then starts a grow or shrink coroutine, or snaps straight
 * to the value when it is unchanged. Init resets the element to empty at the base scale of 0.8.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ManaElt : MonoBehaviour
{
    public Image imgFill;
    float fPreMana = 0f;
    float fTargetMana = 0f;

    Coroutine cr = null;

    public void SetMana(float fFill)
    {
        if(fPreMana != fFill)
        {
            if (cr != null)
            {
                StopCoroutine(cr);
            }
        }

        if (fPreMana > fFill)
        {
            cr = StartCoroutine(StartSizeDown(fPreMana, fFill));
        }
        else if(fPreMana < fFill)
        {
            cr = StartCoroutine(StartSizeUp(fPreMana, fFill));
        }
        else
        {
            imgFill.fillAmount = fFill;
            // Scale runs from 0.8 when empty to 1.0 when full, so a fill of 0.5 gives 0.9.
            transform.localScale = Vector3.one * (0.8f + imgFill.fillAmount * 0.2f);
        }
        // The target is stored at once, so a call made mid-tween starts its new tween from this
        // target rather than from the fill on screen.
        fPreMana = fFill;
    }

    public void Init()
    {
        fPreMana = 0f;
        imgFill.fillAmount = 0f;
        transform.localScale = Vector3.one * 0.8f;

        if(cr != null)
        {
            StopCoroutine(cr);
        }
    }

    IEnumerator StartSizeUp(float fStart, float fMax)
    {
        float fTime = 0f;
        while(true)
        {
            // Time advances five times faster than unscaled delta, so each tween lasts about 0.2
            // seconds even when the game is paused.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 5f, 1f);

            imgFill.fillAmount = fStart + (fMax - fStart) * fTime;
            transform.localScale = Vector3.one * (0.8f + imgFill.fillAmount * 0.2f) * Easing.Back.Out(fTime);

            if (fTime >= 1f)
                break;

            yield return null;
        }
    }

    IEnumerator StartSizeDown(float fStart, float fMax)
    {
        float fTime = 0f;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 5f, 1f);

            imgFill.fillAmount = fStart + (fMax - fStart) * fTime;
            // The extra factor is 1 minus a quarter of how far Back.Out runs ahead of linear time,
            // which makes the element dip in size briefly while it shrinks.
            transform.localScale = Vector3.one * (0.8f + imgFill.fillAmount * 0.2f) * (1f - Easing.Back.Out(fTime) *0.25f + fTime *0.25f);

            if (fTime >= 1f)
                break;

            yield return null;
        }
    }
}
