/*
 * Shows the popup for clearing one challenge at one difficulty and hands out its reward message.
 * Init must run first, because it stores the key and difficulty that GetReward and GameOver use.
 * The reward button pulses until GetReward stops it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using CALMENO;

public class PopupChallengeClear : UIPage
{
    public Text textNext;
    public Text textName;
    public Text textDiff;
    public Text textClear;
    public Image imgThumb;
    public Button btnReward;

    ChallengeBattleKey eKey;
    int nDiff;

    protected override void Awake()
    {
        base.Awake();

        textNext.text = BData.GetStrings("UI0161");
    }

    public void Init(ChallengeBattleKey eKey, int nDiff)
    {
        this.eKey = eKey;
        this.nDiff = nDiff;

        var data = BData.GetChallengeBattle(eKey);

        textName.text = data.strName;
        // Only difficulties 0, 1 and 2 have labels; any other value leaves the previous text in
        // place.
        if (nDiff == 0)
        {
            textDiff.text = BData.GetStrings("UI0348"); // 쉬움
        }
        else if (nDiff == 1)
        {
            textDiff.text = BData.GetStrings("UI0349"); // 보통
        }
        else if (nDiff == 2)
        {
            textDiff.text = BData.GetStrings("UI0192"); // 어려움
        }
        textClear.text = BData.GetStrings("UI0359");
        imgThumb.sprite = data.thumb;

        // The reward can be claimed only when the clear count is exactly 1, which is the first
        // clear of this challenge at this difficulty.
        btnReward.interactable = GC.GetChallengeBattleClearCnt(eKey, nDiff) == 1;

        if (cr != null) StopCoroutine(cr);
        cr = StartCoroutine(RewardAnimation());
    }

    Coroutine cr;

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIMgr.focused == this)
            {
                GetReward();
            }
        }
    }

    IEnumerator RewardAnimation()
    {
        float fTime = 0f;
        float fRate = 0f;
        Vector2 v = new Vector2(0.15f, 0.15f);

        while (true)
        {
            // This loops until GetReward stops it. The phase rises 1.8 per second and is eased,
            // and the button scale swings from 1 up to about 1.13 once every 0.56 seconds.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.8f, 1f);
            fRate = Easing.Exponential.Out(fTime);

            btnReward.transform.localScale = Vector2.one + v * Mathf.Sin(fRate);

            if (fTime == 1f)
            {
                fTime = 0f;
            }

            yield return null;
        }
    }

    public void GetReward()
    {
        if (cr != null) StopCoroutine(cr);
        btnReward.transform.localScale = Vector2.one;
        btnReward.interactable = false;
        var data = BData.GetChallengeBattle(eKey);

        if (GC.GetChallengeBattleClearCnt(eKey, nDiff) == 1)
        {
            // The reward type for this difficulty only picks the message text: eMaseog and
            // eRebirthStoreItem use UI0360, and every other type uses UI0361.
            switch (data.listRewardType[nDiff])
            {
                case ItemType.eMaseog:
                case ItemType.eRebirthStoreItem:
                    UIMgr.SetMsg(BData.GetStrings("UI0360").Replace("[V1]", GC.GetChallengeBattleRewardDesc(data, nDiff, true)), true);
                    break;
                case ItemType.eMWWake:
                case ItemType.eMW:
                case ItemType.eRelic:
                case ItemType.eEquipment:
                    UIMgr.SetMsg(BData.GetStrings("UI0361").Replace("[V1]", GC.GetChallengeBattleRewardDesc(data, nDiff, true)), true);
                    break;
                default:
                    UIMgr.SetMsg(BData.GetStrings("UI0361").Replace("[V1]", GC.GetChallengeBattleRewardDesc(data, nDiff, true)), true);
                    break;
            }
            btnReward.interactable = false;
        }
    }

    public void GameOver()
    {
        // If the reward has not been taken yet, this claims it instead of opening the game-over
        // page; a later call then reaches the game-over page.
        if (btnReward.interactable == true)
        {
            GetReward();
        }
        else
        {
            var page = UIMgr.AddPage("PopupGameOver") as PopupGameOver;
            page.Init(true);
        }
    }
}
