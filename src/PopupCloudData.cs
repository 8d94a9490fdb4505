/*
 * Popup that compares the device save with the cloud save and lets the player upload to or restore
 * from the cloud. SetState works as a small state machine. It sets which buttons can be pressed
 * and the text shown, and it may go straight on to a follow-up state. ePrepare leads to
 * eCloudLoading, eCloudSaveFailed to eCloudLoadReady, and eCloudLoadReady with no cloud data to
 * eCloudLoadFailed. Loading and saving are handed to GPGSMgr. The static obj holds the instance
 * that woke most recently.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PopupCloudData : UIPage
{
    public enum State
    {
        ePrepare = -1,
        eCloudLoading = 0,
        eCloudLoadFailed,
        eCloudLoadReady,
        eCloudSaving,
        eCloudSaveFailed,
    }

    public static PopupCloudData obj;
    public State eState = State.ePrepare;

    public Text textCloudSaveBtn;
    public Text textCloudLoadBtn;
    // Device result
    public Text textDeviceTitle;
    public Text textDeviceData;
    // Cloud result
    public Text textCloudTitle;
    public Text textCloudData;

    public Button btnCloudSave;
    public Button btnCloudLoad;

    protected override void Awake()
    {
        base.Awake();
        obj = this;

        textDeviceTitle.text = BData.GetStrings("UI0283");
        textCloudTitle.text = BData.GetStrings("UI0284");
        textCloudSaveBtn.text = BData.GetStrings("UI0273");
        textCloudLoadBtn.text = BData.GetStrings("UI0274");

        SetState(State.ePrepare);
    }

    protected override void Update()
    {
        base.Update();
        // Escape closes the popup only while this page is UIMgr.focused.
        if (Input.GetKeyDown(KeyCode.Escape) &&
            UIMgr.focused == this)
        {
            // Hide
            OnClose();
        }
    }

    public void SetState(State _eState)
    {
        eState = _eState;

        // Load can be pressed only once cloud data is ready; save can be pressed in every state
        // except while saving.
        btnCloudLoad.interactable = eState == State.eCloudLoadReady;
        btnCloudSave.interactable = eState != State.eCloudSaving;

        switch (eState)
        {
            case State.ePrepare:
                textDeviceData.text = GetSaveDescription(GC.current);
                SetState(State.eCloudLoading);
                break;
            case State.eCloudLoading:
                // When the player is not logged in, the popup stays in eCloudLoading with a
                // message and starts no load, so the load button stays disabled.
                if(!GPGSMgr.single.bLogin)
                {
                    textCloudData.text = BData.GetStrings("UI0282");
                }
                else
                {
                    textCloudData.text = BData.GetStrings("UI0276");
                    GPGSMgr.single.CloudLoad();
                }
                break;
            case State.eCloudLoadFailed:
                textCloudData.text = BData.GetStrings("UI0275");
                break;
            case State.eCloudLoadReady:
                if (SaveManager.cloudData != null)
                {
                    textCloudData.text = GetSaveDescription(SaveManager.cloudData);
                }
                else
                {
                    SetState(State.eCloudLoadFailed);
                }
                break;
            case State.eCloudSaving:
                textCloudData.text = BData.GetStrings("UI0279");
                GPGSMgr.single.CloudSave();
                break;
            case State.eCloudSaveFailed:
                SetState(State.eCloudLoadReady);
                break;
        }
    }
    public void CloudSave()
    {
        if (GPGSMgr.single.bLogin)
        {
            SetState(State.eCloudSaving);
        }
        else
        {
            UIMgr.SetMsg(BData.GetStrings("UI0282"));
        }
    }
    public void CloudLoad()
    {
        // With no cloud data the call does nothing and shows no message.
        if (SaveManager.cloudData == null)
            return;

        if (GPGSMgr.single.bLogin == false)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0282"));
        }
        else
        {
            // A restore is refused when the device save holds more shop entries than the cloud
            // save.
            if(GC.current.dictShop.Count > SaveManager.cloudData.dictShop.Count)
            {
                UIMgr.SetMsg(BData.GetStrings("UI0288"));
            }
            else
            {
                // The cloud save replaces the current one before the refresh, save and VIP steps,
                // so they all act on the restored data. The scene then changes to 1_Title.
                GC.current = SaveManager.cloudData;
                SaveManager.RefreshNullList();
                SaveManager.SavePrefsDataAfterLoad();
                SaveManager.PlayerDataSave();
                SaveManager.CheckVIP();
                UIMgr.ChangeScene("1_Title", 1f, 1f, Color.black);
            }
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    public string GetSaveDescription(CALMENO.SaveData data)
    {
        string strDesc = string.Empty;

        int nRebirthLv = 0;
        long nRebirthExp = 0;
        if(data.dictIntValues.ContainsKey(CALMENO.ValueKey.eUserRebirthLv))
            nRebirthLv = (int)data.dictIntValues[CALMENO.ValueKey.eUserRebirthLv];
        if (data.dictLongValues.ContainsKey(CALMENO.ValueKey.eUserRebirthExp))
            nRebirthExp = (long)data.dictLongValues[CALMENO.ValueKey.eUserRebirthExp];

        // For example, 250 exp with 1000 needed gives 0.25, which P0 formats as a whole
        // percentage.
        float fExpPer = (float)nRebirthExp / (float)GC.CalcNeedExpUserRebirth(nRebirthLv);

        // The rebirth level is stored counting from zero and shown counting from one.
        strDesc = strDesc + BData.GetStrings("UI0123") + " : " + (nRebirthLv + 1).ToString() + " (" + fExpPer.ToString("P0") + ")";

        // A second line with the unit's name and the day count appears only for an active save
        // that has dataMW and a positive fMWHP.
        if(data.bActive && data.dataMW != null && (float)(data.fMWHP) > 0)
        {
            strDesc += "\n\n";
            strDesc = strDesc + BData.GetUnit(data.dataMW.sID).strName + " ~ D+" + data.nDay.ToString();
        }

        return strDesc;
    }
}
