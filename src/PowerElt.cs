/*
 * Button for one power. It shows the power's icon and mana cost, dims them when current mana is
 * below the cost, and forwards clicks to the defence page. Two independent coroutines run on it: a
 * spinning auto-attack marker and a brief scale pulse used as a highlight. SetPower should run
 * before SetHighlight, because it records the base scale the pulse returns to. OnDisable stops
 * both coroutines.
 */
using CALMENO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PowerElt : MonoBehaviour
{
    public PowerKey eID;
    public Image imgPower;
    public Text textMana;
    public RectTransform rtAuto;
    Coroutine crAuto;
    Coroutine cr;

    Vector3 initScale;
    /// <summary>
    /// Pulse speed: progress advances 20 per unscaled second, so a pulse lasts about 0.05 s.
    /// </summary>
    float showAniTime = 20;

    public bool isUsable
    {
        get
        {
            return GC.fMana >= GC.GetPowerCost(eID);
        }
    }

    public void SetPower(PowerKey _eID, bool bRefreshCost = true)
    {
        eID = _eID;
        PowerData data = BData.GetPower(eID);

        imgPower.sprite = data.sprite;

        if (textMana != null)
        {
            textMana.text = GC.GetPowerCost(eID).ToString();
        }

        if (rtAuto != null)
        {
            rtAuto.gameObject.SetActive(false);
        }

        // Captures the current scale at setup; ShowHighlight scales relative to this value and
        // restores it at the end.
        initScale = transform.localScale;

        if (bRefreshCost)
        {
            RefreshManaCost();
        }
    }

    public void OnClick()
    {
        pageDefence.obj.OnActivePower(eID, null);
        // Only while the page's auto-attack mode is on is this power's auto state refreshed after
        // activation.
        if (pageDefence.obj.bMWAutoAtk)
        {
            pageDefence.obj.RefreshPowerAuto(eID);
        }
    }

    public void SetAuto(bool bAct)
    {
        // Stops any earlier spin before possibly restarting it, so only one spin coroutine runs at
        // a time.
        if (crAuto != null)
        {
            StopCoroutine(crAuto);
        }
        rtAuto.gameObject.SetActive(pageDefence.obj.bMWAutoAtk && bAct);

        if (pageDefence.obj.bMWAutoAtk && bAct)
        {
            crAuto = StartCoroutine(AutoAniAtk());
        }
    }

    private void OnDisable()
    {
        if (crAuto != null)
        {
            StopCoroutine(crAuto);
        }
        if (cr != null)
        {
            StopCoroutine(cr);
        }
    }

    IEnumerator AutoAniAtk()
    {
        float fTime = 0;

        while (true)
        {
            // Advances half a turn per unscaled second (a full turn in 2 s) regardless of
            // timeScale, and wraps back to 0 on reaching 1.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 0.5f, 1);

            rtAuto.localRotation = Quaternion.Euler(0, 0, -360 * fTime);

            if (fTime == 1)
            {
                fTime = 0;
            }
            yield return null;
        }
    }

    public void SetHighlight(bool bEnable)
    {
        if (cr != null)
        {
            StopCoroutine(cr);
        }

        // The icon offset is reset whether the highlight is being turned on or off.
        imgPower.rectTransform.anchoredPosition = Vector2.zero;

        if (bEnable)
        {
            cr = StartCoroutine(ShowHighlight());
        }
        else
        {
            // Turning the highlight off sets the scale to Vector3.one, not to the scale recorded
            // by SetPower.
            transform.localScale = Vector3.one;
        }
    }

    public void RefreshManaCost()
    {
        if (textMana != null)
        {
            textMana.color = isUsable ? Color.white : Color.red;
        }
        imgPower.color = isUsable ? Color.white : Color.gray;
    }

    IEnumerator ShowHighlight()
    {
        float fTime = 0;
        float fRate = 0;

        while (fTime < 1)
        {
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime * showAniTime);
            // The last frame reaches 1.1 times initScale, since Back easing gives 1 at fTime 1.
            // The scale is then set back to initScale after the loop.
            fRate = Easing.Back.InOut(fTime);
            transform.localScale = initScale * (1 + fRate * 0.1f);

            yield return null;
        }

        transform.localScale = initScale;
    }
}
