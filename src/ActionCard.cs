/*
 * Drives one clickable card in the defence page's UI. InitActionCard fills the card's fields,
 * resets its transform, shows either its real sprite and name or an unknown face, and places
 * eAction cards in a horizontal row. OnClick then branches on the stored card command to open the
 * matching prompt, panel or page, and plays a select sound afterward. StartActionCardSelectAni
 * runs a two-phase slide-and-grow animation on a coroutine, restarting it rather than stacking a
 * second copy. Because the card inherits from FontMgr, its listed texts also get that class's font
 * and size adjustment on Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionCard : FontMgr {

    #region Fields
    [HideInInspector]
    public Image imgActionBg;
    [HideInInspector]
    public Text txtActionName;
    [HideInInspector]
    public RectTransform rtTransform;
    public CALMENO.CardCmd eCardCmd;
    public CALMENO.ActionData dataAction;
    public int nActionCardIdxX;
    public int nActionCardIdxY;
    public int actionCardLoc;

    /// <summary>
    /// Handle of the running select animation, kept so that a new start can stop the previous one
    /// first.
    /// </summary>
    private Coroutine cr;
    #endregion

    #region Methods
    /// <summary>
    /// Returns the same card so callers can chain. The -1 index defaults feed both the row
    /// placement below and the indices passed on later in OnClick.
    /// </summary>
    public ActionCard InitActionCard(CALMENO.CardCmd _eCardCmd, CALMENO.ActionData _dataAction, int nStanX = -1, 
        int _nActionCardIdxX = -1, int _nActionCardIdxY = -1, int loc = 1, bool bUnknown = false)
    {
        eCardCmd = _eCardCmd;
        dataAction = _dataAction;
        nActionCardIdxX = _nActionCardIdxX;
        nActionCardIdxY = _nActionCardIdxY;
        actionCardLoc = loc;
        // Scale and position are reset first so a reused card does not keep the enlarged scale or
        // offset left behind by ActionSelectAni.
        rtTransform.localScale = Vector2.one;
        rtTransform.localPosition = Vector3.zero;
        RefreshActionCard(_dataAction, bUnknown); 
        if (_eCardCmd == CALMENO.CardCmd.eAction)
        {
            // Cards sit 1.2 card widths apart, counted back from nStanX: with nStanX 2, index 0
            // and a width of 100, the card lands at x 240.
            rtTransform.anchoredPosition = new Vector2((nStanX-_nActionCardIdxX) * rtTransform.sizeDelta.x * 1.2f, 0);     
        }

        gameObject.SetActive(true);
        return this;
    }

    void RefreshActionCard(CALMENO.ActionData dataAction, bool bUnknown)
    {
        if (!bUnknown)
        {
            imgActionBg.sprite = dataAction.sprite;
            txtActionName.text = dataAction.strName;

        }
        else
        {
            // Unknown cards hide their real data behind a shared placeholder sprite and a "???"
            // name.
            imgActionBg.sprite = ResourceMgr.GetEtcSprite("Action_eUnknown");
            txtActionName.text = "???";
        }
    }

    public void OnClick()
    {
        switch (eCardCmd)
        {
            case CALMENO.CardCmd.eRest:
                // The prompt text replaces [1] with 30% of GC.statMW.fCalcHP, formatted with no
                // decimals, so a value of 250 shows as 75.
                UIMgr.SetYesOrNo("Rest", BData.GetStrings("UI0075")
                    .Replace("[1]", "<color='#00ff00'>" + (GC.statMW.fCalcHP * 0.3f).ToString("N0")+ "</color>"), false);
                break;
            case CALMENO.CardCmd.eRoomUpgrade:
                pageDefence.obj.SettingUI(CALMENO.UIActionType.eRoomUpgrade, true, BData.GetStrings("UI0203"));
                break;
            case CALMENO.CardCmd.eMonUpgrade:
                pageDefence.obj.SettingUI(CALMENO.UIActionType.eViewCardList, true);
                pageDefence.obj.InitPlayerCardList(CALMENO.CardCmd.eMonUpgrade);
                break;
            case CALMENO.CardCmd.eAction:
                if (pageDefence.obj.tooltip != null)
                {
                    pageDefence.obj.tooltip.gameObject.SetActive(false);
                }
                pageDefence.obj.eCardSelectCmd = eCardCmd;
                if (!pageDefence.obj.bTopActionCardMenu)
                {
                    var nScreenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
                    // The side comes from the card's screen x: the left half gives 2, the exact
                    // center gives 1 and the right half gives 0.
                    int nSide = nScreenPos.x < Screen.width * 0.5f ? 2 : (nScreenPos.x == Screen.width * 0.5f ? 1 : 0);
                    pageDefence.obj.selectActionTree(dataAction.eKey, nActionCardIdxX, nActionCardIdxY, nSide);
                    
                    // The clicked card hides itself only after the selection has been passed on.
                    gameObject.SetActive(false);                    
                }
                break;
            case CALMENO.CardCmd.eRoomExchange:
                pageDefence.obj.SettingUI(CALMENO.UIActionType.eRoomExchange, true);
                pageDefence.obj.dictSelectRoomExchange.Clear();
                pageDefence.obj.RefreshRoomExchange();
                break;
            case CALMENO.CardCmd.eReadBook:
                UIMgr.AddPage("PopupBook");
                break;
        }
        // The sound plays for every command, including ones that no case handles.
        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
    }

    public void StartActionCardSelectAni()
    {
        if (cr != null)
        {
            StopCoroutine(cr);
        }
        cr = StartCoroutine(ActionSelectAni());
    }

    IEnumerator ActionSelectAni()
    {        
        float fTime = 0;
        // The particle is placed at the card's current position, before the card jumps down to
        // start its slide.
        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);
        rtTransform.anchoredPosition = new Vector2(0, -500);
        rtTransform.localScale = Vector3.one;
        while (fTime < 1)
        {
            // Unscaled time keeps the animation running while the time scale is zero. The clamp
            // makes the last frame land exactly at 1, so each phase lasts about one second.
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime);
            rtTransform.anchoredPosition = new Vector2(0, -500 + 500 * Easing.Back.Out(fTime));
            yield return null;
        }

        fTime = 0;
        while (fTime < 1)
        {
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime);
            // The second phase grows the card from scale 1 to 5 with an exponential ease-out.
            rtTransform.localScale = Vector2.one * (1 + 4 * Easing.Exponential.Out(fTime));            
            yield return null;
        }
    }
    #endregion
}
