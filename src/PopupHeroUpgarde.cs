/*
 * Shows the hero upgrade popup: it lists one card per upgrade key with how many upgrade entries
 * share that key. Start sizes the title and then builds the cards. RefreshHeroCard hides every
 * pooled card, reads the player's upgrade data from GC.current, sorts it and counts it per key. It
 * then fills cards taken from the nextCard pool, which reuses hidden cards before cloning new
 * ones. Escape closes the popup only while it is the focused page.
 */
using CALMENO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupHeroUpgarde : UIPage
{
    public Text textTitle;
    public RectTransform rtTitle;
    public RectTransform rtTopBoard;
    public RectTransform rtPopup;
    public List<ScrollItemHeroUpgrade> listCard;


    /// <summary>
    /// Pooled card getter. It returns the first inactive card, or clones listCard[0] when every
    /// card is in use, so listCard must hold at least one card from the scene.
    /// </summary>
    public ScrollItemHeroUpgrade nextCard
    {
        get
        {
            for (int t = 0; t < listCard.Count; t++)
            {
                if (!listCard[t].gameObject.activeSelf)
                    return listCard[t];
            }

            GameObject goNew = Instantiate(listCard[0].gameObject);
            RectTransform rtNew = goNew.transform as RectTransform;
            // Passing false keeps the clone's local values instead of its world position, so the
            // lines below set its scale and position relative to the shared parent.
            goNew.transform.SetParent(listCard[0].transform.parent, false);


            goNew.transform.localScale = new Vector2(1, 1);
            goNew.transform.localPosition = listCard[0].transform.localPosition;


            ScrollItemHeroUpgrade item = goNew.GetComponent<ScrollItemHeroUpgrade>();
            listCard.Add(item);
            return item;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        textTitle.text = BData.GetStrings("UI0305");
    }

    protected override void Start()
    {
        base.Start();

        // Sets the title width to the text's preferred width, then moves rtTitle left by 40% of
        // that width. For example, a width of 200 puts rtTitle at x = -80.
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth);
        rtTitle.anchoredPosition = new Vector2((textTitle.rectTransform.sizeDelta.x * 0.4f) * -1, rtTitle.anchoredPosition.y);
       

        RefreshHeroCard();
    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            UIMgr.RemoveTop();
        }
    }

    public void RefreshHeroCard()
    {
        // Hides every card first so that nextCard reuses them from the start of the list.
        for(int t =0; t < listCard.Count; t++)
        {
            listCard[t].gameObject.SetActive(false);
        }

        List<PlayerHeroUpgradeData> listData = new List<PlayerHeroUpgradeData>(GC.current.dictHeroUpgrade.Values);
        // Entries with key eNone sort first and the rest follow in enum order. For example, keys
        // [B, eNone, B, A] become [eNone, A, B, B].
        listData.Sort(
            delegate (PlayerHeroUpgradeData x, PlayerHeroUpgradeData y)
            {
                if (x.eKey == HeroUpgradeKey.eNone && y.eKey == HeroUpgradeKey.eNone)
                    return 0;
                else if (x.eKey == HeroUpgradeKey.eNone)
                    return -1;
                else if (y.eKey == HeroUpgradeKey.eNone)
                    return 1;

                return x.eKey.CompareTo(y.eKey);
            }
        );

        // Counts entries per key, so the sorted example above gives eNone:1, A:1 and B:2. Each
        // distinct key, eNone included, gets one card showing its count.
        Dictionary<HeroUpgradeKey, int> dictCnt = new Dictionary<HeroUpgradeKey, int>();
        for(int t =0; t < listData.Count; t++)
        {
            if (dictCnt.ContainsKey(listData[t].eKey))
            {
                dictCnt[listData[t].eKey]++;
            }
            else
            {
                dictCnt.Add(listData[t].eKey, 1);
            }
        }

        foreach(KeyValuePair<HeroUpgradeKey, int> kv in dictCnt)
        {
            nextCard.InitHeroUpgradeCard(kv.Key, rtTopBoard, rtPopup, kv.Value, false);
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
