/*
 * Shows one hero-upgrade card. InitHeroUpgradeCard loads the upgrade data for a key and fills the
 * icon, name, description, bonus line, and the arrow and background art by invoke type and unit
 * type, plus an optional count badge. The isClick setter swaps the frame sprite whenever selection
 * changes. OnClick toggles selection, shows a tooltip and, for selectable cards, reports the
 * choice to pageDefence.obj or hides its confirm panel. ClickAni is a coroutine that scales the
 * card up, or back down to the scale captured at init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class ScrollItemHeroUpgrade : FontMgr
{
    [HideInInspector]
    public CALMENO.HeroUpgradeKey eKey;

    public Image imgBuff, imgRightArrow, imgLeftArrow, imgUnitSet,imgBG, imgImm, imgCardFrame;

    public Text textName,textDesc,textBonus;

    public RectTransform rtTransform;

    public RectTransform rtHeroCardCnt;
    public RectTransform rtHeroCardCntX;
    public Text textHeroCardCnt;

    public CALMENO.HeroUpgradeCardData data;

    /// <summary>
    /// Scale captured at init; ClickAni scales relative to it.
    /// </summary>
    private Vector2 vDefSize;
    private RectTransform   rtTopboard;
    private RectTransform   rtPopup;
    /// <summary>
    /// bSelected decides whether clicks are reported to pageDefence.obj; bClickFlag is the backing
    /// store of isClick.
    /// </summary>
    private bool            bSelected, bClickFlag = false;
    /// <summary>
    /// Speed factor for ClickAni: at 10, the animation finishes after about 0.1 s of unscaled time.
    /// </summary>
    private float           fTimeClickAni = 10f;
    private Coroutine cr;

    /// <summary>
    /// Setting the value also refreshes the frame sprite, so selection should be changed through
    /// this property and not bClickFlag.
    /// </summary>
    public bool isClick
    {
        get
        {
            return bClickFlag;
        }
        set
        {
            bClickFlag = value;
            RefreshCardFrame();
        }
    }

    public void InitHeroUpgradeCard(CALMENO.HeroUpgradeKey eKey, RectTransform _rtTopboard, RectTransform _rtPopup, int nCnt = 1, bool _bSelected = true)
    {
        this.eKey   = eKey;
        vDefSize    = rtTransform.localScale;
        rtTopboard  = _rtTopboard;
        rtPopup     = _rtPopup;
        bSelected   = _bSelected;
        data        = BData.GetHeroUpgradeData(eKey);

        // The icon name is the buff's strReplace with the square brackets removed, e.g. "[ABC]"
        // becomes "ABC".
        imgBuff.sprite      = ResourceMgr.GetBuffIcon(BData.GetBuff(data.eBuffIcon).strReplace.Replace("[", string.Empty).Replace("]", string.Empty));
        string strName      = string.Empty;

        if (data.eUserType == CALMENO.UnitType.eHero)
            strName += BData.GetStrings("UI0103");
        else if(data.eUserType == CALMENO.UnitType.eMonster)
            strName += BData.GetStrings("UI0012");

        // The name is the unit-type label (empty for other unit types) followed by "+" and the
        // buff name.
        strName             = strName + "+" + BData.GetBuff(data.eBuffIcon).strName;
        textName.text       = strName;
        // [BUFF] becomes the orange buff name, [V1P] the value as a whole percent (0.15 shows as
        // 15 percent), and [V1] the value with N0 grouping.
        string strDesc      = data.strDesc.Replace("[BUFF]", "<color=orange>"+BData.GetBuff(data.eBuffIcon).strName+"</color>").Replace("[V1P]", data.fValue.ToString("P0")).Replace("[V1]", data.fValue.ToString("N0"));
        textDesc.text       = strDesc;
        textBonus.text      = "[" + BData.GetStrings("UI0307") + " +<color=orange>" + data.nBonus.ToString("N0") + "</color>]";




        // Art is chosen by invoke type; for any other invoke type, the sprites and arrow
        // visibility keep whatever state they had.
        if (data.eInvokeType == CALMENO.BuffInvoke.eHeroBuff)
        {
            imgRightArrow.gameObject.SetActive(true);
            imgLeftArrow.gameObject.SetActive(true);
            imgRightArrow.sprite    = ResourceMgr.GetEtcSprite("BuffArrow");
            imgLeftArrow.sprite     = ResourceMgr.GetEtcSprite("BuffArrow");
            imgBG.sprite            = ResourceMgr.GetEtcSprite("HeroUpgradeBG");
            imgImm.gameObject.SetActive(false);
        }
        else if(data.eInvokeType == CALMENO.BuffInvoke.eMonsterDebuff)
        {
            imgRightArrow.gameObject.SetActive(true);
            imgLeftArrow.gameObject.SetActive(true);
            imgRightArrow.sprite    = ResourceMgr.GetEtcSprite("DebuffArrow");
            imgLeftArrow.sprite     = ResourceMgr.GetEtcSprite("DebuffArrow");
            imgBG.sprite            = ResourceMgr.GetEtcSprite("MonsterDebuffBG");
            imgImm.gameObject.SetActive(false);
        }
        else if(data.eInvokeType == CALMENO.BuffInvoke.eHeroImmune)
        {
            imgRightArrow.gameObject.SetActive(false);
            imgLeftArrow.gameObject.SetActive(false);
            imgBG.sprite = ResourceMgr.GetEtcSprite("HeroImmBG");
            imgImm.gameObject.SetActive(true);
        }

        if (data.eUserType == CALMENO.UnitType.eHero)
        {
            imgUnitSet.sprite   = ResourceMgr.GetEtcSprite("HeroSet");
        }
        else if( data.eUserType == CALMENO.UnitType.eMonster)
        {
            imgUnitSet.sprite   = ResourceMgr.GetEtcSprite("MonsterSet");
        }

        // The count badge is optional and only shown above 1. Its width is the text's preferred
        // width plus the X mark's width, e.g. 24 + 16 = 40.
        if(rtHeroCardCnt != null)
        {
            if(nCnt > 1)
            {
                textHeroCardCnt.text = nCnt.ToString();
                textHeroCardCnt.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textHeroCardCnt.preferredWidth);
                rtHeroCardCnt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textHeroCardCnt.rectTransform.sizeDelta.x + rtHeroCardCntX.sizeDelta.x);
                rtHeroCardCnt.gameObject.SetActive(true);
            }
            else
            {
                rtHeroCardCnt.gameObject.SetActive(false);
            }
        }
        

        // Reset through the property so the frame sprite returns to the unselected one.
        isClick = false;
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        isClick = !isClick;
        if(isClick)
        {
            // The tooltip and sound play only when the card becomes selected, not when it is
            // deselected.
            GC.SetTooltip("[" + BData.GetBuff(data.eBuffIcon).strReplace + "]", rtTransform, rtTopboard, false, rtPopup);
            UIMgr.PlaySoundOneShot("DropBones01_selectCard");
        }

        // With bSelected false, a click changes only the frame and tooltip, and pageDefence.obj is
        // not told.
        if (bSelected)
        {
            if (isClick)
                pageDefence.obj.SetSelectHeroUpgrade(this);
            else
                pageDefence.obj.goHeroUpgradeConfirm.SetActive(false);

        }
    }

    private void RefreshCardFrame()
    {
        imgCardFrame.sprite = isClick ? ResourceMgr.GetEtcSprite("card1_sel") : ResourceMgr.GetEtcSprite("card1");
    }

    /// <summary>
    /// Scales linearly with fTime capped at 1: true grows from 1.0 to 1.1 times vDefSize, false
    /// shrinks from 1.1 back to 1.0. At 60 fps each frame adds about 0.167, so it takes about six
    /// frames.
    /// </summary>
    public IEnumerator ClickAni(bool bClick)
    {
        float       fTime = 0f;
        float       fSize = 0f;
        float       fPlus = 0.1f;

        while (true)
        {
            // Unscaled time keeps the animation running even when Time.timeScale is 0.
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * fTimeClickAni);

            if(bClick)
                fSize = 1f + fTime * fPlus;
            else
                fSize = 1f + fPlus - fTime * fPlus ;

            rtTransform.localScale = vDefSize * fSize;
            if (fTime >= 1f)
                break;

            yield return null;
        }

        // The final scale is set exactly, so the card ends at 1.1 or 1.0 regardless of frame-time
        // rounding.
        if (bClick)
            rtTransform.localScale = vDefSize * (1f + fPlus);
        else
            rtTransform.localScale = vDefSize;

        yield break;
    }
}
