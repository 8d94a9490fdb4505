/*
 * A UIMgr page that runs the dungeon-defence screen. It exposes the scene's panels, buttons,
 * labels and pooled list items, and keeps the run's battle state in private fields. Awake
 * publishes the page through the static obj, refreshes the shared GC and BData state and fills the
 * localized labels; Start then picks the first UI state from GC.eDungeonUIType. Each focused
 * frame, Update maps Escape to a per-state back or menu action and, during battle, spawns queued
 * heroes on a jittered timer. RefreshBatchMonster rebuilds every placed unit and the demon-lord
 * unit from the saved data. SetBattle builds the hero spawn queue, hero stats and boss-battle
 * goddess effects before a fight.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

using CC = CALMENO;

public partial class pageDefence : UIMgr
{
    /// <summary>
    /// Static handle to the live page, assigned in Awake; it refers to whichever instance woke
    /// last.
    /// </summary>
    public static pageDefence obj;

    // Scene objects
    public AudioSource aBgmAudio;
    public ActionTreeCanvas actionTreeCanvas;
    public AudioSource aEffectAudio;
    public AlertBox AlertBox;
    public BattleBackground bgBattle;
    public AlertBox BossAlertBox;
    public GridLayoutGroup glgCardSelect;
    public GraphicRaycaster grTopbar;
    public TooltipItem itemBuffDesc;
    public GetRelic itemGetRelic;
    public ParticleElt psUpgrade;
    public ActionCard selectActionCard;
    public Tooltip tooltip;

    public GameObject goAutoAtkElt;
    public GameObject goBattleRewardBack;
    public GameObject goCardSelectSave;
    public GameObject goCardSkip;
    public GameObject goDay;
    public GameObject goEndBossBattle;
    public GameObject goExchangeRoom;
    public GameObject goFreeSelectDetail;
    public GameObject goGameSpeed;
    public GameObject goHeroUpgradeConfirm;
    public GameObject goItemLeftCard;
    public GameObject goItemRightCard;
    public GameObject goMenuTitle;
    public GameObject goMiddleDesc;
    public GameObject goMonsterComposeNext;
    public GameObject goMonsterComposeSelect;
    public GameObject goMWComposeBack;
    public GameObject goMWComposeConfirm;
    public GameObject goPlayerCardListNext;
    public GameObject goPlayerCardListSelect;
    public GameObject goPlayerCardListSkip;
    public GameObject goRoomUpgradeConfirm;
    public GameObject goSaveExchangeRoom;
    public GameObject goSkillCng;
    public GameObject goTopbarMWTitle;
    public GameObject goTopDesc;
    public GameObject goUIActionEvent;
    public GameObject goUIBattle;
    public GameObject goUIBattleResult;
    public GameObject goUIBattleReward;
    public GameObject goUICardSelect;
    public GameObject goUIChoiceMonCompose;
    public GameObject goUIDealerStore;
    public GameObject goUIDungeonSet;
    public GameObject goUIFreeSelectItem;
    public GameObject goUIHeroUpgrade;
    public GameObject goUIMonsterComposeList;
    public GameObject goUIMonsterList;
    public GameObject goUIMonsterSale;
    public GameObject goUIMonsterSet;
    public GameObject goUIMonsterSpecialModi;
    public GameObject goUIMonsterSpecialModiList;
    public GameObject goUIMWCompose;
    public GameObject goUIPlayerCardList;
    public GameObject goUIQuest;
    public GameObject goUIRoomExchange;
    public GameObject goUIRoomSpecialModi;
    public GameObject goUIRoomSpecialModiList;
    public GameObject goUIRoomUpgrade;
    public GameObject goUIStartGame;
    public GameObject goUITopbarMonView;
    public GameObject goUIUnitSkillChange;
    public GameObject GoVictory;
    public GameObject topMenuRollbackButton;

    public Button btnActionStoreSelect;
    public Button btnChoiceConfirm;
    public Button btnDungeonChn;
    public Button btnDungeonSet;
    public Button btnDungeonUpg;
    public Button btnSpecialModiSelect;
    public Button btnSpecialMonsterModiSelect;
    public Button btnStoreBuy;
    public Button btnTopBarActionCard;
    public Button btnTopBarDungeon;
    public Button btnTopBarMonster;
    public Button btnTopBarQuest;

    public Text AttachTxt;
    public Text BtCompareSortText;
    public Text btTextMonsterBatchSort;
    public Text BtTextMonsterList;
    public Text textAutoAtkDesc;
    public Text textAutoBatch;
    public Text textBattleResultNext;
    public Text textBattleRewardBack;
    public Text textBattleRewardNext;
    public Text textBuildSkip;
    public Text textCardSelect;
    public Text textCardSkip;
    public Text textChangeUnitSkillPrice;
    public Text textChoiceBack;
    public Text textChoiceConfirm;
    public Text textDay;
    public Text textExchangeBack;
    public Text textExchangeRoom;
    public Text textFreeSelectAdd;
    public Text textFreeSelectClose;
    public Text textFreeSelectSortType;
    public Text textGoldText;
    public Text textHeroUpgradeConfirm;
    public Text textManaCnt;
    public Text textManaTotalCnt;
    public Text textMawangHP;
    public Text textMawangName;
    public Text textMonsterSaleBack;
    public Text textMonsterSaleBtn;
    public Text textMonsterSaleSort;
    public Text textMonsterSpecialModiListNext;
    public Text textMonsterSpecialModiListSelect;
    public Text textMonsterSpecialModiListTitle;
    public Text textMWComposeBack;
    public Text textMWComposeConfirm;
    public Text textMWComposeNext;
    public Text textPlayerCardListNext;
    public Text textPlayerCardListSelect;
    public Text textPlayerCardListSkip;
    public Text textQuestCnt;
    public Text textReBatch;
    public Text textRoomSpecialModiListNext;
    public Text textRoomSpecialModiListSelect;
    public Text textRoomSpecialModiListTitle;
    public Text textRoomUpgradeBack;
    public Text textRoomUpgradeConfirm;
    public Text textSaveExchangeRoom;
    public Text textSkillCng;
    public Text textSkillCngBack;
    public Text textSpecialModiBack;
    public Text textSpecialMonsterModiBack;
    public Text txtActionStoreSelect;
    public Text txtBack;
    public Text txtBattleResultTitle;
    public Text txtBattleRewardTitle;
    public Text txtDungeonChn;
    public Text txtDungeonSet;
    public Text txtDungeonUpg;
    public Text txtEventDesc;
    public Text txtGoddess;
    public Text txtMenuTitle;
    public Text txtMiddleDesc;
    public Text txtMonsterComposeBack;
    public Text txtMonsterComposeConfirm;
    public Text txtMonsterComposeList;
    public Text txtRelicCnt;
    public Text txtSpecialModiStart;
    public Text txtSpecialMonsterModiStart;
    public Text txtStoreBuy;
    public Text txtTempBossEnd;
    public Text txtTopDesc;
    public Text txtVictory;

    public Image imgDifficultIcon;
    public Image imgEventImage;
    public Image imgMana;
    public Image imgMawangSym;
    public Image imgTempBossEndBlack;
    public Image imgToggleAutoAtk;
    public Image imgTopUnderScreen;

    public RectTransform rtBattleResultPanel;
    public RectTransform rtBattleRewardPanel;
    public RectTransform rtBotPanel;
    public RectTransform rtBottomBoard;
    public RectTransform rtManaPanel;
    public RectTransform rtMawngHP;
    public RectTransform rtMonsterBachSortBG;
    public RectTransform rtMonsterComposeLists;
    public RectTransform rtPowerPanel;
    public RectTransform rtTopBoard;

    public Transform HeroGrp;
    public Transform trAreaGrp;
    public Transform trToggleAutoAtk;
    public Transform trYB;
    public Transform trYM;
    public Transform trYT;

    public ScrollRect ScrollRectCompareItems;
    public ScrollRect ScrollRectMonsterComposeLists;
    public ScrollRect ScrollRectMonsterLists;
    public ScrollRect srPlayerCardListScroll;
    public ScrollRect srStoreScroll;
    public ScrollRect srTopbarMonListScroll;

    public ScrollItemCard itemDungeonChn;
    public ScrollItemCard itemDungeonSet;
    public ScrollItemCard itemDungeonUpg;
    public ScrollItemCard itemFreeSelectDetail;
    public ScrollItemCard itemLeftCard;
    public ScrollItemCard itemMWComposeCard;
    public ScrollItemCard itemRightCard;
    public ScrollItemCard itemSkillCngUnit;
    public ScrollItemRoomSpecialModi itemSpecialModi;
    public ScrollItemMonsterSpecialModi itemSpecialMonsterModi;
    public ScrollItemCard monsterComposeFirst;
    public ScrollItemCard monsterComposeSecond;
    public ScrollItemCard MWMonsterLists;

    /// <summary>
    /// Several of these lists double as object pools for the getters below, which hand out an
    /// inactive entry or clone entry 0, so those lists need at least one scene-placed item before
    /// the first call.
    /// </summary>
    public List<ScrollItemPlayerMonster> listBatchMonItem = new List<ScrollItemPlayerMonster>();
    public List<ScrollItemBattleResult> listBattleResultItem = new List<ScrollItemBattleResult>();
    public List<ScrollItemCard> listBattleRewardItem = new List<ScrollItemCard>();
    public List<BattleText> listBattleText = new List<BattleText>();
    public List<BuffText> listBuffText = new List<BuffText>();
    public List<ScrollItemCard> listChoiceMonCom = new List<ScrollItemCard>();
    public List<EventDistItem> listEventItem = new List<EventDistItem>();
    public List<DicItem> listFreeSelectItem = new List<DicItem>();
    public List<GameMsgBox> listGameMsgBox = new List<GameMsgBox>();
    public List<ScrollItemHeroUpgrade> listHeroUpgradeItem = new List<ScrollItemHeroUpgrade>();
    public List<ScrollItemCard> listMonsterComposeTargetLists = new List<ScrollItemCard>();
    public List<ScrollItemCard> listMonsterLists = new List<ScrollItemCard>();
    public List<Unit> listMonsterPool = new List<Unit>();
    public List<ScrollItemActionStore> listMonsterSaleItem = new List<ScrollItemActionStore>();
    public List<ScrollItemPlayerBuff> listMWBuff = new List<ScrollItemPlayerBuff>();
    public List<ScrollItemCard> listMWComposeMon = new List<ScrollItemCard>();
    public List<ScrollItemCard> listPlayerCardItem = new List<ScrollItemCard>();
    public List<PowerElt> listPower = new List<PowerElt>();
    public List<ScrollItemSkill> listSeleCngItem = new List<ScrollItemSkill>();
    public List<ScrollItemPlayerRoom> listSelectedRoomExchangeItem = new List<ScrollItemPlayerRoom>();
    public List<ScrollItemCard> listShowCard = new List<ScrollItemCard>();
    public List<ScrollItemSkill> listSkillCngItem = new List<ScrollItemSkill>();
    public List<ScrollItemRoomSpecialModi> listSpecialModiList = new List<ScrollItemRoomSpecialModi>();
    public List<ScrollItemMonsterSpecialModi> listSpecialMonsterModiList = new List<ScrollItemMonsterSpecialModi>();
    public List<ScrollItemCard> listSpecialMonsterModiMaterial = new List<ScrollItemCard>();
    public List<ScrollItemActionStore> listStoreCard = new List<ScrollItemActionStore>();
    public List<ScrollItemCard> listTopbarMonViewItem = new List<ScrollItemCard>();

    // Tutorial: the same members as TutorialControl
    public GameObject goTutorial;
    public GameObject goTutorialButton;
    public GameObject goTutoBackButton;
    public GameObject goTutoNextButton;
    public Text textTitle;
    public Text TextTutorial;
    /// <summary>
    /// Tutorial page text; tutorialTextListPos is the index of the page currently shown.
    /// </summary>
    private List<string> tutorialTextList = new List<string>();
    private int tutorialTextListPos;
    private CC.TutorialKinds nowTutorialKind;

    // State
    private ScrollItemPlayerBuff itemSelectBuff;
    private DicItem itemSelectFreeItem;
    private ScrollItemActionStore itemSpecialModiStore;
    private ScrollItemActionStore itemSpecialMonModiStore;
    [HideInInspector] public Room MWRoom;
    [HideInInspector] public Unit MWUnit;

    /// <summary>
    /// Built areas keyed by area UID; RefreshBatchMonster looks up each monster's uBattleArea here,
    /// and a UID with no entry throws KeyNotFoundException.
    /// </summary>
    private Dictionary<long, Area> dictArea = new Dictionary<long, Area>();
    public Dictionary<Vector2, Area> dictAreaByCenter = new Dictionary<Vector2, Area>();
    private Dictionary<Vector2, List<long>> dictAreaByInout = new Dictionary<Vector2, List<long>>();
    private Dictionary<GameObject, bool> dictAreaCursor = new Dictionary<GameObject, bool>();
    public Dictionary<CC.BuffKey, int> dictDungeonVisitBuff = new Dictionary<CC.BuffKey, int>();
    private Dictionary<CC.GoddessType, CC.GoddessData> dictGoddess = new Dictionary<CC.GoddessType, CC.GoddessData>();
    private Dictionary<CC.BuffKey, ScrollItemPlayerBuff> dictMWBuffItem = new Dictionary<CC.BuffKey, ScrollItemPlayerBuff>();
    private Dictionary<CC.HeroUpgradeCmd, List<CC.HeroUpgradeKey>> dictPlayerHeroUpgrade = new Dictionary<CC.HeroUpgradeCmd, List<CC.HeroUpgradeKey>>();
    private Dictionary<long, Room> dictRoom = new Dictionary<long, Room>();
    public Dictionary<long, CC.PlayerAreaData> dictSelectRoomExchange = new Dictionary<long, CC.PlayerAreaData>();
    public Dictionary<Transform, Vector2> dictStartPos = new Dictionary<Transform, Vector2>();
    private Dictionary<Button, bool> dictTopButton = new Dictionary<Button, bool>();
    private Dictionary<GameObject, bool> dictUIActive;
    [HideInInspector] public List<Unit> listAllUnit = new List<Unit>();
    private List<float> listAttackSpd;
    [HideInInspector] public List<long> listBatchParticleArea = new List<long>();
    private List<GameObject> listCardSelectItem = new List<GameObject>();
    private List<long> listChoiceMaterial;
    [HideInInspector] public List<long> listComposeMon = new List<long>();
    private List<Area> listPortal = new List<Area>();
    private List<Unit> listDeadMonster = new List<Unit>();
    private List<CC.GoddessType> listGoddess = new List<CC.GoddessType>();
    private List<CC.KillData> listKill = new List<CC.KillData>();
    private List<long> listSaleMonsterUID = new List<long>();
    private List<short> listTempCreateHero = new List<short>();
    [HideInInspector] public List<MonsterDataAddBattleStat> listUnLocationMonstersAddBattleStat = new List<MonsterDataAddBattleStat>();

    private Coroutine crBattleResult;
    private Coroutine crGetRelicAni;
    private Coroutine crMainPanel;
    private Coroutine crMenuTitle;
    private Coroutine crRechargeMana;
    private Coroutine crSetNight;
    public Coroutine crShowCardSelect;
    private Coroutine crSpindrift;

    private CC.EventData dataActionEvent;
    private CC.PlayerMonsterData dataChoiceMon;
    private CC.PlayerAreaData dataDungeonChn;
    private CC.PlayerAreaData dataDungeonSet;
    private CC.PlayerAreaData dataDungeonUpg;
    private CC.PlayerMonsterData dataSkillCngMon;
    private CC.PlayerAreaData dataTempSelectExchnRoom;
    /// <summary>
    /// Battle type for the next fight; SetBattle takes its boss branch only for eBossBattle and
    /// passes the eSpecialBattle case to the hero-pool query.
    /// </summary>
    public CC.TaskKey eBattleKind = CC.TaskKey.eNone;
    public CC.CardCmd eCardSelectCmd;
    private CC.CardCmd eCardSelectCmdBak;
    private CC.DicKinds eFreeSelectKind = CC.DicKinds.eNone;
    private SortType eFreeSelectSortType;
    private CC.HeroUpgradeKey eHeroUpgradeKey;
    private CC.PowerKey eLastClickPower = CC.PowerKey.eNone;
    private SortType eMonsterSaleSort = SortType.eHP;
    private CC.CardCmd eNowWork;
    private CC.PowerKey eSelectedPower = CC.PowerKey.eNone;
    public CC.ItemType eSeleType = CC.ItemType.eNone;
    private CC.RoomKey eSpecialModiMain;
    private CC.UIActionType eTempUIAction;
    private SortType monsterBatchSort;

    private bool bAutoAtk;
    private bool bBattleResultEnd;
    /// <summary>
    /// Starts true, matching bEventEnd, bStartOptionEnd and bStoreEnd, which also begin true.
    /// </summary>
    private bool bBattleRewardEnd = true;
    private bool bClearHero;
    private bool bEnterNight;
    private bool bEventEnd = true;
    public bool bGetRelicAni;
    public bool bManaChanged;
    public bool bMonCompose;
    public bool bMonEquipSet;
    public bool bMWAutoAtk;
    public bool bMWCompose;
    private bool bMWRoomEnter;
    private bool bStartOptionEnd = true;
    private bool bStoreEnd = true;
    public bool bTopActionCardMenu;
    public bool bTopDungeonMenu;
    private bool bTopPlayerMonMenu;
    private bool bTopQuestMenu;
    private bool bTopRelicInvenMenu;
    private bool bUIActiveSave;
    public bool bUnitSkillChangeEnd;

    /// <summary>
    /// Backing value of fBattleSpeed; write through the property so Time.timeScale and the label
    /// stay in step with it.
    /// </summary>
    private float fAttachVal;
    private float fBossKillScore;
    public float fBuffTimer;
    private float fCardHeight;
    private float fCardWidth;
    private float fEliteKillScore;
    private float fHeroBonus;
    private float fHeroCreateCycle;
    public float fHeroCreateEndTimePer;
    private float fHeroCreateRandFactor;
    private float fHeroKillScore;
    private float fTempHeroCreateTime;
    private int nAttackSpdIdx;
    private int nBattleExp;
    public ObscuredLong nBattleGold;
    private int nBattleUnitExp;
    private int nBossIndex;
    private int nCardSelectCnt;
    private int nCreateHeroListIdx;
    private int nDay;
    /// <summary>
    /// Cap on the length of the hero spawn queue that SetBattle builds; notoriety beyond it raises
    /// fHeroBonus instead.
    /// </summary>
    private int nMaxHeroCreate;
    private int nResultTouch;
    public int nSelectBatchMonsterPos;
    /// <summary>
    /// Notoriety points that SetBattle spends and counts down to zero, one hero or one bonus step
    /// per point.
    /// </summary>
    private int nTempNotoriety;
    private short sSpecialMonsterModiMain;
    private long uBuildAreaUID;
    private Vector2 vGoldTextPos;

    private object objSeleItem;

    /// <summary>
    /// Pool getter: returns the first entry whose own active flag is off, otherwise clones entry 0
    /// under the same parent at its local position and adds it to the list. The entry is returned
    /// still inactive, so callers must activate it or the next call hands out the same one.
    /// </summary>
    private ScrollItemSkill nextSkillChnItem
    {
        get
        {
            for (int i = 0; i < listSkillCngItem.Count; i++)
                if (!listSkillCngItem[i].gameObject.activeSelf)
                    return listSkillCngItem[i];
            GameObject newObject = Instantiate(listSkillCngItem[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listSkillCngItem[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listSkillCngItem[0].transform.localPosition;
            ScrollItemSkill result = newObject.GetComponent<ScrollItemSkill>();
            listSkillCngItem.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Same pool pattern as nextSkillChnItem, over listFreeSelectItem; the caller activates the
    /// returned item.
    /// </summary>
    private DicItem nextFreeSelectItem
    {
        get
        {
            for (int i = 0; i < listFreeSelectItem.Count; i++)
                if (!listFreeSelectItem[i].gameObject.activeSelf)
                    return listFreeSelectItem[i];
            GameObject newObject = Instantiate(listFreeSelectItem[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listFreeSelectItem[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listFreeSelectItem[0].transform.localPosition;
            DicItem result = newObject.GetComponent<DicItem>();
            listFreeSelectItem.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Same pool pattern over listHeroUpgradeItem; a clone copies entry 0's local position and is
    /// left for the layout or caller to place.
    /// </summary>
    private ScrollItemHeroUpgrade nextHeroUpgradeItem
    {
        get
        {
            for (int i = 0; i < listHeroUpgradeItem.Count; i++)
                if (!listHeroUpgradeItem[i].gameObject.activeSelf)
                    return listHeroUpgradeItem[i];
            GameObject newObject = Instantiate(listHeroUpgradeItem[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listHeroUpgradeItem[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listHeroUpgradeItem[0].transform.localPosition;
            ScrollItemHeroUpgrade result = newObject.GetComponent<ScrollItemHeroUpgrade>();
            listHeroUpgradeItem.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Same pool pattern over listMonsterSaleItem.
    /// </summary>
    private ScrollItemActionStore nextMonsterSaleItem
    {
        get
        {
            for (int i = 0; i < listMonsterSaleItem.Count; i++)
                if (!listMonsterSaleItem[i].gameObject.activeSelf)
                    return listMonsterSaleItem[i];
            GameObject newObject = Instantiate(listMonsterSaleItem[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listMonsterSaleItem[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listMonsterSaleItem[0].transform.localPosition;
            ScrollItemActionStore result = newObject.GetComponent<ScrollItemActionStore>();
            listMonsterSaleItem.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Same pool pattern over listSelectedRoomExchangeItem.
    /// </summary>
    private ScrollItemPlayerRoom nextSelectRoomExchange
    {
        get
        {
            for (int i = 0; i < listSelectedRoomExchangeItem.Count; i++)
                if (!listSelectedRoomExchangeItem[i].gameObject.activeSelf)
                    return listSelectedRoomExchangeItem[i];
            GameObject newObject = Instantiate(listSelectedRoomExchangeItem[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listSelectedRoomExchangeItem[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listSelectedRoomExchangeItem[0].transform.localPosition;
            ScrollItemPlayerRoom result = newObject.GetComponent<ScrollItemPlayerRoom>();
            listSelectedRoomExchangeItem.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Same pool pattern over listChoiceMonCom, exposed publicly so other code can draw from it.
    /// </summary>
    public ScrollItemCard itemChoiceMonCom
    {
        get
        {
            for (int i = 0; i < listChoiceMonCom.Count; i++)
                if (!listChoiceMonCom[i].gameObject.activeSelf)
                    return listChoiceMonCom[i];
            GameObject newObject = Instantiate(listChoiceMonCom[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listChoiceMonCom[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listChoiceMonCom[0].transform.localPosition;
            ScrollItemCard result = newObject.GetComponent<ScrollItemCard>();
            listChoiceMonCom.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Same pool pattern over listSpecialMonsterModiMaterial.
    /// </summary>
    public ScrollItemCard itemSpecialMonsterModiMaterial
    {
        get
        {
            for (int i = 0; i < listSpecialMonsterModiMaterial.Count; i++)
                if (!listSpecialMonsterModiMaterial[i].gameObject.activeSelf)
                    return listSpecialMonsterModiMaterial[i];
            GameObject newObject = Instantiate(listSpecialMonsterModiMaterial[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listSpecialMonsterModiMaterial[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listSpecialMonsterModiMaterial[0].transform.localPosition;
            ScrollItemCard result = newObject.GetComponent<ScrollItemCard>();
            listSpecialMonsterModiMaterial.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Same pool pattern over listMWBuff.
    /// </summary>
    public ScrollItemPlayerBuff itemMWBuff
    {
        get
        {
            for (int i = 0; i < listMWBuff.Count; i++)
                if (!listMWBuff[i].gameObject.activeSelf)
                    return listMWBuff[i];
            GameObject newObject = Instantiate(listMWBuff[0].gameObject);
            RectTransform newRect = newObject.transform as RectTransform;
            newObject.transform.SetParent(listMWBuff[0].transform.parent, false);
            newObject.transform.localScale = new Vector2(1f, 1f);
            newObject.transform.localPosition = listMWBuff[0].transform.localPosition;
            ScrollItemPlayerBuff result = newObject.GetComponent<ScrollItemPlayerBuff>();
            listMWBuff.Add(result);
            return result;
        }
    }

    /// <summary>
    /// Pool getter that differs from the others in two ways: it tests activeInHierarchy, so an item
    /// under an inactive parent also counts as free, and a clone is placed at the parent's origin
    /// with entry 0's scale.
    /// </summary>
    public BuffText nextBuffText
    {
        get
        {
            BuffText result = null;
            for (int i = 0; i < listBuffText.Count; i++)
            {
                if (!listBuffText[i].gameObject.activeInHierarchy)
                {
                    result = listBuffText[i];
                    break;
                }
            }

            if (result == null)
            {
                GameObject newBuffText = Instantiate(listBuffText[0].gameObject);
                newBuffText.transform.SetParent(listBuffText[0].transform.parent, false);
                newBuffText.transform.localPosition = Vector3.zero;
                newBuffText.transform.localScale = listBuffText[0].transform.localScale;
                result = newBuffText.GetComponent<BuffText>();
                listBuffText.Add(result);
            }

            return result;
        }
    }

    /// <summary>
    /// Sets the game's global time scale, so every deltaTime-driven timer speeds up with it, the
    /// hero spawn timer in Update included; for example a value of 2 runs time at double speed and
    /// shows "x2".
    /// </summary>
    private float fBattleSpeed
    {
        get { return fAttachVal; }
        set
        {
            fAttachVal = value;
            Time.timeScale = fAttachVal;
            AttachTxt.text = "x" + fAttachVal;
        }
    }

    /// <summary>
    /// True only while this page holds UIMgr.focused; Update does nothing else on frames where it
    /// is false.
    /// </summary>
    public bool isFocusedMain { get { return UIMgr.focused == this; } }

    /// <summary>
    /// Portal count grows with difficulty and with every started block of ten days; for example
    /// nDifficult 3 on day 15 gives 3*2 + Mathf.CeilToInt(1.5) = 8.
    /// </summary>
    public int nPortalCnt
    { 
        get
        {
            return (GC.nDifficult * 2) + Mathf.CeilToInt(nDay * 0.1f);
        }
    }

    /// <summary>
    /// Unlike the other pools this one activates the entry before returning it. New cards come from
    /// the "CardItem" prefab, are parented to rtTopBoard with centered anchors, and have their
    /// button disabled so they can't be clicked.
    /// </summary>
    public ScrollItemCard NextShowCard
    {
        get
        {
            for (int i = 0; i < listShowCard.Count; i++)
            {
                if (!listShowCard[i].gameObject.activeInHierarchy)
                {
                    listShowCard[i].gameObject.SetActive(true);
                    return listShowCard[i];
                }
            }

            GameObject newObject = GameObject.Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
            RectTransform newRect = newObject.transform as RectTransform;
            newRect.SetParent(rtTopBoard, false);
            newRect.anchorMax = Vector2.one * 0.5f;
            newRect.anchorMin = Vector2.one * 0.5f;
            ScrollItemCard result = newObject.GetComponent<ScrollItemCard>();
            result.btnCard.enabled = false;
            listShowCard.Add(result);
            return result;
        }
    }

    /// <summary>
    /// base.Awake runs first; obj is then set before any other code on the page can run, and the
    /// BData and GC refreshes run before any label is filled.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        obj = this;
        // -1 is Unity's SleepTimeout.NeverSleep, so the screen doesn't dim while this page is up.
        Screen.sleepTimeout = -1;

        BData.ResetMWUnlockItem();
        BData.RefreshGameData();
        GC.RefreshAbsent();
        // Fixed card dimensions, in UI units, for card layout.
        fCardWidth = 294f;
        fCardHeight = 420f;

        textCardSkip.text = BData.GetStrings("UI0100");
        textCardSelect.text = BData.GetStrings("UI0101");
        txtBack.text = BData.GetStrings("UI0203");
        txtActionStoreSelect.text = BData.GetStrings("UI0064");
        txtStoreBuy.text = BData.GetStrings("UI0100");
        textPlayerCardListNext.text = BData.GetStrings("UI0100");
        textPlayerCardListSkip.text = BData.GetStrings("UI0203");
        textPlayerCardListSelect.text = BData.GetStrings("UI0101");
        textMWComposeBack.text = BData.GetStrings("UI0203");
        textMWComposeConfirm.text = BData.GetStrings("UI0101");
        textMWComposeNext.text = BData.GetStrings("UI0100");
        textRoomSpecialModiListTitle.text = "- " + BData.GetStrings("UI0185") + " -";
        textRoomSpecialModiListNext.text = BData.GetStrings("UI0203");
        textRoomSpecialModiListSelect.text = BData.GetStrings("UI0207");
        textMonsterSpecialModiListTitle.text = "- " + BData.GetStrings("UI0219") + " -";
        textMonsterSpecialModiListNext.text = BData.GetStrings("UI0203");
        textMonsterSpecialModiListSelect.text = BData.GetStrings("UI0222");
        textBattleResultNext.text = BData.GetStrings("UI0100");
        textBattleRewardNext.text = BData.GetStrings("UI0206");
        textBattleRewardBack.text = BData.GetStrings("UI0203");
        textAutoBatch.text = BData.GetStrings("UI0209");
        textReBatch.text = BData.GetStrings("UI0208");
        textChoiceConfirm.text = BData.GetStrings("UI0101");
        textSkillCng.text = BData.GetStrings("UI0160");
        textAutoAtkDesc.text = BData.GetStrings("UI0259");
        txtMonsterComposeConfirm.text = BData.GetStrings("UI0101");
        txtMonsterComposeBack.text = BData.GetStrings("UI0100");
        textSkillCngBack.text = BData.GetStrings("UI0203");
        textSaveExchangeRoom.text = BData.GetStrings("UI0101");
        textExchangeRoom.text = BData.GetStrings("UI0304");
        textChoiceBack.text = BData.GetStrings("UI0203");
        textExchangeBack.text = BData.GetStrings("UI0203");
        textHeroUpgradeConfirm.text = BData.GetStrings("UI0101");
        textRoomUpgradeBack.text = BData.GetStrings("UI0203");
        textRoomUpgradeConfirm.text = BData.GetStrings("UI0101");
        textMonsterSaleBtn.text = BData.GetStrings("UI0329");
        textMonsterSaleBack.text = BData.GetStrings("UI0203");
        textFreeSelectAdd.text = BData.GetStrings("UI0332");
        textFreeSelectClose.text = BData.GetStrings("UI0333");

        // Chooses the longest of the six sort labels, keeping the first on ties because the test
        // is a strict less-than. Start later widens the sort button to this text, so the button
        // fits the widest label it can show.
        string sortText = string.Empty;
        List<string> listSortText = new List<string>();
        listSortText.Add(BData.GetStrings("UI0149"));
        listSortText.Add(BData.GetStrings("UI0150"));
        listSortText.Add(BData.GetStrings("UI0151"));
        listSortText.Add(BData.GetStrings("UI0173"));
        listSortText.Add(BData.GetStrings("UI0174"));
        listSortText.Add(BData.GetStrings("UI0175"));
        for (int i = 0; i < listSortText.Count; i++)
        {
            if (sortText == string.Empty)
                sortText = listSortText[i];
            else if (sortText.Length < listSortText[i].Length)
                sortText = listSortText[i];
        }
        btTextMonsterBatchSort.text = sortText;

        // Records the gold label's starting anchored position.
        vGoldTextPos = textGoldText.transform.GetComponent<RectTransform>().anchoredPosition;

        SetOptionValue();

        // The difficulty icon depends only on whether the current run is in challenge mode.
        if (GC.current.eBattleMode == CC.BattleMode.eChallenge)
            imgDifficultIcon.sprite = ResourceMgr.GetEtcSprite("challenge1");
        else
            imgDifficultIcon.sprite = ResourceMgr.GetEtcSprite("hard1");
    }
    /// <summary>
    /// Runs after Awake, once labels and options are set, and decides which UI state the page opens
    /// in.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Widens the sort label to fit the longest text chosen in Awake, then makes its background
        // 70 units wider than the label.
        btTextMonsterBatchSort.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, btTextMonsterBatchSort.preferredWidth);
        rtMonsterBachSortBG.sizeDelta = new Vector2(btTextMonsterBatchSort.rectTransform.sizeDelta.x + 70f, rtMonsterBachSortBG.sizeDelta.y);

        // Day and top bar are refreshed before any UI state opens, so every branch below starts
        // from current values.
        SetDay();
        RefreshTopBar();

        // A run that has not yet chosen a start option shows the action tree with the start-option
        // panel on top.
        if(GC.eDungeonUIType == CC.UIActionType.eStartOption)
        {
            actionTreeCanvas.InitActionTree();
            SettingUI(CC.UIActionType.eActionCardTree, true);
            SettingUI(CC.UIActionType.eStartOption, true);

            List<CC.StartOptionData> listInitOption = new List<CC.StartOptionData>();
            // Draws three start options with no repeats by redrawing any value already in the
            // list, so the random pool must hold at least three distinct options or this loop
            // never ends.
            for (int i = 0; i < 3; i++)
            {
                var newOption = BData.eRandomStartOption;
                while (listInitOption.Contains(newOption))
                    newOption = BData.eRandomStartOption;

                listInitOption.Add(newOption);
            }
            InitStartOptionEvnet(listInitOption);

            // Clears the boss-kill flag for the fresh run.
            GC.current.bBossKill = false;
        }
        else
        {
            if (GC.eDungeonUIType.Equals(CC.UIActionType.eActionCardTree))
                actionTreeCanvas.InitActionTree();

            // Restores the saved UI state when GC.bLoadDefence is set or no last action point was
            // saved; otherwise it reopens the saved action card using the two values stored in row
            // 0 of arrLastActionPoint.
            if (GC.bLoadDefence || GC.current.arrLastActionPoint == null)
            {
                // Opens the succession popup when carried-over rooms or monsters are waiting.
                if (GC.current.listSuccRoom.Count > 0 || GC.current.listSuccMonster.Count > 0)
                    AddPage("PopupSuccession");
                
                // Shows the starting-relic message once per new game: clearing bNewGame here keeps
                // later loads from repeating it.
                if(GC.bNewGame && GC.CheckBuyRebirthStoreItem(CC.ValueKey.eStartRelic))
                {
                    SetMsg(BData.GetStrings("UI0267"));
                    PlaySoundOneShot("PowerUp68_getReward");
                    GC.bNewGame = false;
                }

                SettingUI(GC.eDungeonUIType, true);
            }
            else
                LoadActionCard(GC.GetTaskCard(GC.current.arrLastActionPoint[0, 0], GC.current.arrLastActionPoint[0, 1]));
            // Set after both paths, so any later Start takes the first branch and restores the UI
            // state instead of reopening the saved card.
            GC.bLoadDefence = true;
        }
    }
    /// <summary>
    /// Per-frame input and battle loop. It returns at once unless this page has focus, and its
    /// battle part runs only while the battle UI is open and the demon-lord unit is alive.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!isFocusedMain) return;

        // Escape maps to a per-state action: a back step where the state has one, such as
        // rollback, skipping the card selector or leaving the store, and the option menu
        // otherwise.
        if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), "Escape")) && UIMgr.focused == this)
        {
            switch (GC.eDungeonUIType)
            {
                case CC.UIActionType.eNone:
                    RollbackUI();
                    break;
                case CC.UIActionType.eActionDealer:
                    StoreBuyEnd();
                    break;
                case CC.UIActionType.eActionCardTree:
                    // In the action tree, Escape rolls back only while the rollback button is
                    // shown.
                    if (topMenuRollbackButton.activeInHierarchy)
                        RollbackUI();
                    else
                        OnClickOptionMenu();
                    break;
                case CC.UIActionType.eBattle:
                    OnClickOptionMenu();
                    break;
                case CC.UIActionType.eBattleReward:
                    BackBattleReward();
                    break;
                case CC.UIActionType.eBattleResult:
                    ViewBattleResult();
                    break;
                case CC.UIActionType.eCardSelector:
                    if (goCardSkip.activeInHierarchy)
                        SkipCardSelect();
                    else
                        OnClickOptionMenu();
                    break;
                // Escape in monster placement calls SaveMonsterBatch with false.
                case CC.UIActionType.eMonsterSet:
                    SaveMonsterBatch(false);
                    break;
                case CC.UIActionType.eDungeonSet:
                    OnClickOptionMenu();
                    break;
                case CC.UIActionType.eTopbarViewCard:
                    OnClickMonsterListMenu();
                    break;
                // Returns to the dungeon card selector only when the skip button is visible.
                case CC.UIActionType.eViewCardList:
                    if (goPlayerCardListSkip.activeInHierarchy)
                        ReturnToDungeonCardSelector();
                    else
                        OnClickOptionMenu();
                    break;
                default:
                    OnClickOptionMenu();
                    break;
            }
        }

        // A click during the relic-get animation ends it early; the relic panel is hidden on that
        // click even when no coroutine is stored.
        if(bGetRelicAni && Input.GetMouseButtonDown(0))
        {
            // Only a running coroutine needs stopping and the lower UI restoring; bGetRelicAni is
            // cleared only on that path.
            if(crGetRelicAni != null)
            {
                StopCoroutine(crGetRelicAni);
                WaitAndSettingUIUnder(0f, 0f, 0f, 0f, true);
                bGetRelicAni = false;
            }
            itemGetRelic.gameObject.SetActive(false);
        }

        // All that follows runs only while in the battle state with the battle UI object active.
        if (!GC.eDungeonUIType.Equals(CC.UIActionType.eBattle) || !goUIBattle.activeSelf) return;

        // Spawning, mana refresh and auto attack stop once the demon-lord unit has died.
        if (MWUnit != null && MWUnit.isDead)
            return;

        // Spawns queued heroes until the index reaches the end of the queue that SetBattle filled.
        if(nCreateHeroListIdx < listTempCreateHero.Count)
        {
            // Time.deltaTime is scaled by Time.timeScale, so a faster fBattleSpeed shortens the
            // real-time gap between spawns.
            fTempHeroCreateTime += Time.deltaTime;
            // The wait is the base cycle times a random factor; with a 2-second cycle and a factor
            // of 0.4 the next hero comes after 0.8 seconds.
            if (fTempHeroCreateTime >= (fHeroCreateCycle * fHeroCreateRandFactor))
            {
                short nSID = listTempCreateHero[nCreateHeroListIdx];
                CreateHero(nSID);
                fTempHeroCreateTime = 0f;
                // A new factor between 0.4 and 1.6 is drawn after each spawn, so gaps vary around
                // the average cycle.
                fHeroCreateRandFactor = GC.GetRandom(0.4f, 1.6f);
            }
        }
         
        // Mana changes only set a flag; the display is refreshed here at most once per frame.
        if(bManaChanged)
        {
            RefreshMana();
            bManaChanged = false;
        }

        // One-shot request: replays the last clicked power once, then clears the flag.
        if(bAutoAtk)
        {
            OnActivePower(eLastClickPower);
            bAutoAtk = false;
        }
    }

    /// <summary>
    /// In battle with a live demon-lord unit the bar shows that unit's current HP; otherwise it
    /// shows the saved HP against the calculated max. The fill ratio becomes the bar's anchorMax.x,
    /// and it is 0 when either value is not above zero; for example 750/1000 gives 0.75.
    /// </summary>
    public void RefreshTopMWHP()
    {
        float temp = 0f;
        if (GC.eDungeonUIType == CC.UIActionType.eBattle && MWUnit != null)
        {
            textMawangHP.text = MWUnit.fCurrentHP.ToString("N0") + "/" + MWUnit.fFixMaxHP.ToString("N0");
            temp = MWUnit.fCurrentHP > 0 && MWUnit.fFixMaxHP > 0 ? MWUnit.fCurrentHP / MWUnit.fFixMaxHP : 0;
        }
        else
        {
            textMawangHP.text = GC.current.fMWHP.ToString("N0") + "/" + GC.statMW.fCalcHP.ToString("N0");
            temp = (float)GC.current.fMWHP > 0 && GC.statMW.fCalcHP > 0 ? (float)GC.current.fMWHP / GC.statMW.fCalcHP : 0;
        }
        rtMawngHP.anchorMax = new Vector2(temp, rtMawngHP.anchorMax.y);
    }

    /// <summary>
    /// GC.RefreshGlobalBonus runs first so the gold, HP and quest figures below use current
    /// bonuses.
    /// </summary>
    public void RefreshTopBar()
    {
        GC.RefreshGlobalBonus();
        textGoldText.text = GC.nGold.ToString("N0");
        CC.UnitData mawangInfo = BData.GetUnit(GC.current.dataMW.sID);
        imgMawangSym.sprite = mawangInfo.imgSymbol;
        textMawangName.text = BData.GetStrings(mawangInfo.strName);
        textMawangName.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textMawangName.preferredWidth);
        RefreshTopMWHP();
        txtRelicCnt.text = GC.current.dictRelic.Count.ToString("N0");

        // Counts quests that still have steps left and completes any whose progress check has
        // reached 1. A quest completed in this pass was already counted, so this refresh still
        // includes it.
        var listQuest = new List<CC.QuestData>(BData.dictQuest.Values);
        int nValidQuestCount = 0;

        for(int i=0; i< listQuest.Count; i++)
        {
            var nPlayerQuestStep = GC.GetPlayerQuestCompleteStep(listQuest[i].eType);

            if (nPlayerQuestStep >= listQuest[i].listMax.Count) continue;   // 퀘스트 완료
            nValidQuestCount++;

            if(GC.CheckQuest(listQuest[i]) >= 1.0f)
            {
                // 완료되었는데 완로상태를 갱신 안했을 뿐
                GC.CompleteQuest(listQuest[i]);
            }
        }

        textQuestCnt.text = nValidQuestCount.ToString("N0");
    }

    /// <summary>
    /// Rebuilds the battlefield from saved data in four passes: trim each room's placements to its
    /// capacity, clear and respawn all units, then apply adjacency room buffs. The buff pass must
    /// come after spawning because it reads the units standing next to each room.
    /// </summary>
    public void RefreshBatchMonster()
    {
        // Both lists are snapshots of the dictionaries, so the loops see a fixed order and count.
        var listArea = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
        var listPlayerMonster = new List<CC.PlayerMonsterData>(GC.current.dictMonster.Values);

        int limitCnt = 0;
        // Capacity pass: monsters assigned to an area beyond its room's nBatchMonster limit lose
        // their assignment (uBattleArea = 0). With a limit of 2 and three monsters placed there,
        // the third met in dictMonster's order is unassigned.
        for (int i = 0; i < listArea.Count; i++)
        {
            if (!listArea[i].isUsable) 
                continue;
            // Only areas with a room have a room object whose monster list can be cleared.
            if(!listArea[i].eRoomID.Equals(CC.RoomKey.eNone))    
                dictArea[listArea[i].uID].scRoom.listMonster.Clear();
            
            limitCnt = BData.GetRoom(listArea[i].eRoomID).nBatchMonster;
            for (int j = 0; j < listPlayerMonster.Count; j++)
            {
                if (listPlayerMonster[j].uBattleArea != listArea[i].uID) continue;
                if (limitCnt > 0)
                    limitCnt--;
                else
                    listPlayerMonster[j].uBattleArea = 0;
            }
        }

        // Every unit from the previous build is hidden and dropped; listAllUnit is empty until
        // units are created again.
        for(int i=0; i<listAllUnit.Count; i++)
        {
            listAllUnit[i].gameObject.SetActive(false);
        }
        listAllUnit.Clear();

        // The old demon-lord unit is hidden and its room's list cleared before a new one is
        // created, so two copies never stand in MWRoom.
        if (MWUnit != null)
        {
            MWUnit.gameObject.SetActive(false);
            MWRoom.listMonster.Clear();
        }

        // MWRoom must already be set; the demon-lord unit is always recreated from
        // GC.current.dataMW and its stats and buffs refreshed.
        MWUnit = MWRoom.CreateMonster(GC.current.dataMW);
        MWUnit.RefreshStat();
        RefreshMWBuff();

        int blockedCnt = 0;
        // Placement pass: only assigned monsters standing in fight rooms are spawned; assignments
        // to other room types stay saved but get no unit.
        for (int i = 0; i < listPlayerMonster.Count; i++)
        {
            if (listPlayerMonster[i].uBattleArea == 0) continue;

            Area area = dictArea[listPlayerMonster[i].uBattleArea];
            if (area.scRoom == null || !area.scRoom.eType.Equals(CC.RoomType.eFight))
                continue;

            var newUnit = area.scRoom.CreateMonster(listPlayerMonster[i]);
            // Applies hero upgrade cards to each new unit, and blockedCnt counts the units placed.
            SetHeroUpgradeCard(newUnit);
            blockedCnt++;

            // The thresholds build on each other: a grade-3 monster fails both the grade-2 and
            // grade-3 survival quests.
            if (listPlayerMonster[i].byGrade > 1)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster2);
            if (listPlayerMonster[i].byGrade > 2)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster3);
            if (listPlayerMonster[i].byGrade > 3)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster4);
            if (listPlayerMonster[i].byGrade > 4)
                GC.SetQuestFail(CC.QuestType.eSurvivalLeastGradeMonster5);
        }

        var listAllArea = new List<Area>(dictArea.Values);
        List<Unit> listTarget = new List<Unit>();
        // Adjacency pass: each support room gives its neighboring units a buff whose amount is its
        // fValue1 rounded to the nearest integer.
        for (int i = 0; i < listAllArea.Count; i++)
        {
            if (listAllArea[i].scRoom == null) continue;

            switch (listAllArea[i].scRoom.eRoom)
            {
                // Dark Veil grants eBlock to adjacent units.
                case CC.RoomKey.eDarkVeil:
                    listTarget = GetAdjacentUnit(listAllArea[i].uAreaUID, false);
                    for (int j = 0; j < listTarget.Count; j++)
                    {
                        listTarget[j].AddBuff(CC.BuffKey.eBlock, Mathf.RoundToInt(listAllArea[i].scRoom.fValue1));
                    }
                    break;
                // Tree of Life grants eAbsorb.
                case CC.RoomKey.eTreeofLife:
                    listTarget = GetAdjacentUnit(listAllArea[i].uAreaUID, false);
                    for (int j = 0; j < listTarget.Count; j++)
                    {
                        listTarget[j].AddBuff(CC.BuffKey.eAbsorb, Mathf.RoundToInt(listAllArea[i].scRoom.fValue1));
                    }
                    break;
                // Steel Shield and Iron Wall share a case and both grant eShield.
                case CC.RoomKey.eSteelShield:
                case CC.RoomKey.eIronWall:
                    listTarget = GetAdjacentUnit(listAllArea[i].uAreaUID, false);
                    for (int j = 0; j < listTarget.Count; j++)
                    {
                        listTarget[j].AddBuff(CC.BuffKey.eShield, Mathf.RoundToInt(listAllArea[i].scRoom.fValue1));
                    }
                    break;
            }
        }

        // The log keeps the highest number of units ever placed in one build.
        if (GC.GetLog(CC.LogKey.eBatchMonsterCnt) < blockedCnt)
            GC.SetLog(CC.LogKey.eBatchMonsterCnt, blockedCnt);

        // Completing the placement quest and refreshing the top bar come last, after the new
        // demon-lord unit's HP is set.
        GC.CompleteQuest(CC.QuestType.eMonsterBatch);

        RefreshTopBar();
    }

    /// <summary>
    /// Prepares one fight: resets the scores, rolls the gold reward, builds the hero spawn queue,
    /// computes hero health and attack, sets the spawn timing and, for boss battles, loads the
    /// goddess effects. Update then drains the queue.
    /// </summary>
    private void SetBattle()
    {
        GC.fHighestDmg = 0f;
        fHeroKillScore = 0f;
        fEliteKillScore = 0f;
        fBossKillScore = 0f;
        txtGoddess.text = string.Empty;

        // Boss-battle count capped at 14, used as the upper grade when picking the ordinary hero
        // pool.
        byte diffDiv = (byte)Mathf.Min(14, GC.nBossBattle);

        #region -- 용사 생성 및 보상 설정 --
        // Gold reward scales with boss battles cleared; at nBossBattle 2 the bounds passed are 16
        // and 35.
        nBattleGold = GC.GetRandom(14 + GC.nBossBattle, 25 + (GC.nBossBattle * 5));
        listTempCreateHero.Clear();
        List<CC.UnitData> listTempHero = new List<CC.UnitData>();

        CC.BossBattleData bossBattleData = null;
        // A boss battle queues the boss first and draws its minions from the boss data; any other
        // battle draws heroes of grade 0 up to diffDiv from BData.GetHeroByGrade.
        bool bBossTask = eBattleKind == CC.TaskKey.eBossBattle;
        CC.UnitData bossHero = null;
        if (bBossTask)
        {
            bossBattleData = BData.GetBossBattleData(GC.nBossBattle);
            bossHero = BData.GetUnit(bossBattleData.sBossID);
            // The boss uses up one notoriety point, so it takes the place of one random hero.
            nTempNotoriety--;
            listTempCreateHero.Add(bossHero.sID);

            // At the difficulty checked here the boss is queued twice.
            if (GC.CheckDifficult(14) && bossHero != null)
                listTempCreateHero.Add(bossHero.sID);

            var listTempMinions = new List<CC.UnitData>();
            for (int i = 0; i < bossBattleData.listMinionSID.Count; i++)
            {
                listTempMinions.Add(BData.GetUnit(bossBattleData.listMinionSID[i]));
            }

            listTempHero.AddRange(listTempMinions);
        }
        else
            listTempHero.AddRange(BData.GetHeroByGrade(0, diffDiv, eBattleKind == CC.TaskKey.eSpecialBattle));

        fHeroBonus = 1f;
        // Each notoriety point adds a random hero from the pool while the queue is below
        // nMaxHeroCreate, and adds 0.01 to fHeroBonus once it is full. With 12 points, a cap of 10
        // and an empty queue, the result is 10 heroes and a bonus of 1.02. The pool must be
        // non-empty whenever a hero is added.
        while (nTempNotoriety > 0)
        {
            if (listTempCreateHero.Count < nMaxHeroCreate)
            {
                CC.UnitData addItem = listTempHero[GC.GetRandom(0, listTempHero.Count)];
                listTempCreateHero.Add(addItem.sID);
            }
            else
                fHeroBonus += 0.01f;

            nTempNotoriety--;
        }

        // Hero health grows with difficulty, day and boss count, then is multiplied by the bonus.
        // For difficulty 0, day 10, boss count 0: 28 + 30*(1.5 + 0.12 + 1) = 106.6.
        GC.fHeroHealth = (28f + GC.nDifficult + (30f + GC.nDifficult) * ((nDay * 0.15f) + (nDay * nDay * 0.0012f) + ((GC.nBossBattle + 1) * (GC.nBossBattle + 2) * 0.5f))) * fHeroBonus;
        // Same inputs for attack: 8 + 0 + 2 + 0.8 = 10.8, times fHeroBonus.
        GC.fHeroAttack = (8f + (GC.nBossBattle * 2) + (nDay * 0.2f) + ((GC.nBossBattle + 1) * (GC.nBossBattle + 2) * 0.4f)) * fHeroBonus;

        // A boss battle marks queue position 0, where the boss sits; other battles pick a position
        // with GC.GetRandom(2, count).
        nBossIndex = bBossTask ? 0 : GC.GetRandom(2, listTempCreateHero.Count);
        // Spreads the queue over (30 + count) * fHeroCreateEndTimePer seconds of game time; with
        // 10 heroes and 0.5 that is 20 seconds, so an average cycle of 2 seconds.
        fHeroCreateCycle = ((30f + listTempCreateHero.Count) * fHeroCreateEndTimePer) / listTempCreateHero.Count;
        #endregion

        #region -- 여신 세팅 --
        // Goddess data is rebuilt for every battle, so a non-boss fight ends with none.
        listGoddess.Clear();
        dictGoddess.Clear();
        // Goddess effects apply only to boss battles started from the battle UI state.
        if (eBattleKind == CC.TaskKey.eBossBattle && GC.eDungeonUIType.Equals(CC.UIActionType.eBattle))
        {
            var listBuffData = new List<CC.BuffData>(BData.dictBuff.Values);
            var listGoddessType = bossBattleData.listGoddess;
            // listGoddess, listValue01 and listValue02 in the boss data are parallel lists read at
            // the same index; Dictionary.Add throws if one goddess type appears twice.
            for (int i = 0; i < listGoddessType.Count; i++)
            {
                CC.GoddessData data = new CC.GoddessData();
                data.eType = bossBattleData.listGoddess[i];
                data.fValue01 = bossBattleData.listValue01[i];
                data.fValue02 = bossBattleData.listValue02[i];
                dictGoddess.Add(data.eType, data);
                this.listGoddess.Add(data.eType);

                string replaceText = data.strDesc;
                // Each buff's placeholder in the description becomes its localized name in orange,
                // and the [V1], [V2] and [V1P] tokens become the two values, the last formatted as
                // a whole percent.
                for (int j = 0; j < listBuffData.Count; j++)
                {
                    replaceText = replaceText.Replace(listBuffData[j].strReplace, "<color='orange'>" + BData.GetStrings(listBuffData[j].strName) + "</color>")
                        .Replace("[V1]", data.fValue01.ToString()).Replace("[V2]", data.fValue02.ToString()).Replace("[V1P]", data.fValue01.ToString("P0"));
                }
                // Descriptions are joined with newlines, with none after the last one.
                txtGoddess.text += replaceText;
                if (i != listGoddessType.Count - 1) txtGoddess.text += "\n";
            }
		}
        #endregion
	}
}
