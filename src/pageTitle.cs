/*
 * Runs the title scene's main menu and the steps that set up a new game: Mawang and skin, battle
 * mode, succession and container picks, ban lists, difficulty and a final preview. A StateManager
 * holds the current step. OnNext and OnBack move through the steps, and SetPanel hides every panel
 * through ResetMenu before it shows the panel for the new step. Start copies the saved run's picks
 * and bans from GC.current into private working lists, and the panels change only those lists.
 * OnNewGame writes the lists back to GC.current before it loads the defence scene. Scroll rows
 * come from small pools that reuse an inactive item and clone the first item when every item is in
 * use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using UnityEngine.Purchasing;

/// <summary>
/// Awake assigns the live instance to the static obj field. Every later panel change goes through
/// SetPanel, driven by the step stored in StateMgr.
/// </summary>
public class pageTitle : UIMgr {
    /// <summary>
    /// Each value names one panel that SetPanel can show. InitState chooses which of these values
    /// become steps of the flow, and eMain is fixed at 0. The code converts StateMgr's stored state
    /// back to this enum with a cast wherever it reads it.
    /// </summary>
    public enum State
	{
		eMain = 0,
		eMonSucc,
        eRoomSucc,
        eMonContainer,
        eRoomContainer,
		eDifficult,
        eCharSelect,
        eMonsterBan,
        eBattlePreview,
        eSelectBattleMode,
        eBattleModeList,
        eChallengeBattlePreview,
        eUnlockMonsterBan,
        eRelicBan,
        eUnlockRelicBan,
        eRoomBan,
        eUnlockRoomBan,
    }
  	/// <summary>
  	/// Created in Awake and filled by InitState. Its nowState, nextState and backState decide every
  	/// panel change. When isInit is false, OnNext and OnBack rebuild it and redraw the current
  	/// panel instead of moving.
  	/// </summary>
  	private StateManager StateMgr;
	public static pageTitle obj;

    /// <summary>
    /// Index into listDiffData of the difficulty on screen. ChangeDiff clamps it to the list
    /// bounds, and RefreshDiff only raises negative values to 0.
    /// </summary>
    private int nTempDifficultIdx;
    /// <summary>
    /// The nLevel of the entry at nTempDifficultIdx. OnNewGame passes it to GC.SetStartData, and
    /// GC.GetDifficultExp uses it for the bonus text. It stays 0 until ChangeDiff runs.
    /// </summary>
    private int nTempDiff;

    public RectTransform rtTitle;
    public CanvasGroup cgTitle;
    public RectTransform rtBackground;
    public Text textVersion;

    public GameObject goGPGS;
    public GameObject goRestorePurchase;
    public Text textRestorePurchase;

    public Text textCloud;
    public Text textLeader;
    public Text textAhieve;

    public GameObject goSucc;
    public Text textSuccTitle;
    public Text textSuccCnt;

    public GameObject goSave;
    public Text textSaveTitle;
    public Text textSaveCnt;

    public GameObject goNext;
    public GameObject goBack;
    public Text textNext;
    public Text textBack;
    public Text textMiddle;

    /// <summary>
    /// Starts as eNone. OnCharSelect reopens this Mawang if listMWKey still contains it, and
    /// otherwise falls back to the first key. SelectMW then overwrites it.
    /// </summary>
    private CALMENO.MawangKey eSelectedMawang = CALMENO.MawangKey.eNone;
    /// <summary>
    /// Set to eNormal in Start. Only SelectNormalBattle and SelectChallengeBattle change it
    /// afterwards. OnNext reads it to reshape the steps after eSelectBattleMode.
    /// </summary>
    public CALMENO.BattleMode eSelectBattleMode = CALMENO.BattleMode.eNone;
    // Main Menu
    [Header("MainMenu")]
    public GameObject goMainMenu;
    public VerticalLayoutGroup vlgMainMenu;
    public CanvasGroup cgMainMenu;
    /// <summary>
    /// Start fills this with the main menu, character and difficulty panels, so ResetMenu can hide
    /// all three in one loop before it hides the other panels one by one.
    /// </summary>
    private List<GameObject> listMenu = new List<GameObject>();
    
    public GameObject goLanguage;
    public Text textNewGame;
    public Text textContinue;
    public Text textRetire;
    public Text textDictionary;
    public Text textOption;
    public Text textQuit;
    public Text textRebirthStore;
    
    // Diff
    [Header("Diff Select")]
    public GameObject goDiffSelect;
    public Text[] textDiffDescRight;
    public Text[] textDiffDescLeft;
    public GameObject goDiffSelectLeft;
    public GameObject goDiffSelectRight;
    public Button btnDiffSelectRight;
    public GameObject goDiffSelectLock;
    public Text textDiffTitle;
    public Text textDiffNum;
    public Image imgDiffThumb;
    public Text textDiffBonusEXP;

    /// <summary>
    /// Rebuilt in Start from BData.dictDifficult values, so its order is the dictionary's
    /// enumeration order. ChangeDiff steps through it by index, and RefreshDiff skips index 0 when
    /// it builds rows.
    /// </summary>
    public List<DifficultData> listDiffData;

    // Tutorial
    [Header("Tutorial")]
    public TutorialControl Tutorial;
    
    // MawangSelect
    [Header("MW Select")]
    public GameObject goMWSkinChangeRight;
    public GameObject goMWSkinChangeLeft;
    public List<UnitSkinKey> listMWSkin;
    public int nMWSkinIdx;
    /// <summary>
    /// The setter also shows the left arrow only when a previous skin exists and the right arrow
    /// only when a next one exists. For example, with 3 skins, index 0 shows just the right arrow
    /// and index 2 just the left. The setter does not clamp the value.
    /// </summary>
    public int nMWSkin {
        get
        {
            return nMWSkinIdx;
        }
        set{
            nMWSkinIdx = value;
            goMWSkinChangeLeft.SetActive(listMWSkin.Count > 0 && nMWSkinIdx - 1 >= 0);
            goMWSkinChangeRight.SetActive(listMWSkin.Count > 0 && nMWSkinIdx + 1 < listMWSkin.Count);
        }
    }
    
    public GameObject goCharSelect;
    public Text txtMWName; 
    public Text txtMWRebirthLv;
    public Animator aniMW;
    public Image imgMainMW;
    public GameObject goMainMWLock;
    public Text txtMainMWLock;

    /// <summary>
    /// Keys of BData.dictMawang, rebuilt on each OnCharSelect. RefreshMWListIcon lays out one icon
    /// per key in this order.
    /// </summary>
    List<MawangKey> listMWKey;
    int nSeleMWIdx;
    public VerticalLayoutGroup vMawangInfo;
    public ScrollRect srMWRebirthScroll;
    public List<ScrollItemMawang> listMWIcon;
    public List<GameObject> listMWRebirthCharItem;
    /// <summary>
    /// Pool getter: returns the first inactive icon, or clones element 0 under the same parent and
    /// adds the clone to the list. Callers deactivate every icon first, so the same items are
    /// reused on each refresh. Element 0 must exist in the inspector list.
    /// </summary>
    private ScrollItemMawang nextMWIcon
    {
        get
        {
            for (int i = 0; i < listMWIcon.Count; i++){if (listMWIcon[i].gameObject.activeSelf == false){return listMWIcon[i];}}
			GameObject go = GameObject.Instantiate(listMWIcon[0].gameObject);
			RectTransform rt = go.transform as RectTransform;
			go.transform.SetParent(listMWIcon[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listMWIcon[0].transform.localPosition;
            ScrollItemMawang item = go.GetComponent<ScrollItemMawang>();
			listMWIcon.Add(item);
			return item;
        }
    }
    /// <summary>
    /// Same pooling for the rebirth-level rows, which are plain GameObjects. A clone gets a
    /// 100-unit height, which SelectMW replaces with the text's preferred height plus 50.
    /// </summary>
    private GameObject nextMWRebirthChar
    {
        get
        {
            for (int i = 0; i < listMWRebirthCharItem.Count; i++){if (listMWRebirthCharItem[i].gameObject.activeSelf == false){return listMWRebirthCharItem[i];}}
			GameObject go = GameObject.Instantiate(listMWRebirthCharItem[0].gameObject);
			go.transform.SetParent(listMWRebirthCharItem[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listMWRebirthCharItem[0].transform.localPosition;
			RectTransform rt = go.transform as RectTransform;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
			listMWRebirthCharItem.Add(go);
			return go;
        }
    }
    public ScrollRect srPowerDesc;
    public Text textMWPowerDesc;
    public List<ScrollItemPower> listMWPowerItem;
    /// <summary>
    /// Same pooling for the power rows in the Mawang panel. SelectMW hides all rows before it takes
    /// fresh ones from here.
    /// </summary>
    private ScrollItemPower nextMWPower
    {
        get
        {
            for (int i = 0; i < listMWPowerItem.Count; i++){if (listMWPowerItem[i].gameObject.activeSelf == false){return listMWPowerItem[i];}}
			GameObject go = GameObject.Instantiate(listMWPowerItem[0].gameObject);
			RectTransform rt = go.transform as RectTransform;
			go.transform.SetParent(listMWPowerItem[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listMWPowerItem[0].transform.localPosition;
            ScrollItemPower item = go.GetComponent<ScrollItemPower>();
			listMWPowerItem.Add(item);
			return item;
        }
    }
    public Text textMWStat;
    public Text textMWStory;
        
    public Button btnSkinSale;
    public Text textSkinSalePrice;
  
    // RoomSuccession
    [Header("Room Succession")]
    public GameObject goRoomSucc;
    public GameObject goRoomSuccScrollPick;
    [HideInInspector]
    public ScrollItemSuccPlayerRoom itemSelectSuccRoom;
    public Text textSuccRoomTitle;
    [HideInInspector]
    public List<ScrollItemPlayerRoom> listOpenRoomItem;
    public List<ScrollItemSuccPlayerRoom> listRoomSucc;
    /// <summary>
    /// Same pooling for the room cards shared by the room succession and room container panels.
    /// </summary>
    private ScrollItemSuccPlayerRoom nextRoomSuccCard
    {
        get 
        {
            ScrollItemSuccPlayerRoom item = null;
            for (int i = 0; i < listRoomSucc.Count; i++){if (listRoomSucc[i].gameObject.activeSelf == false){return listRoomSucc[i];}}
			GameObject go = GameObject.Instantiate(listRoomSucc[0].gameObject);
			RectTransform rt = go.transform as RectTransform;
			go.transform.SetParent(listRoomSucc[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listRoomSucc[0].transform.localPosition;
            item = go.GetComponent<ScrollItemSuccPlayerRoom>();
            listRoomSucc.Add(item);
            return item;
        }
    }
    
    // MonsterSuccession
    [Header("Monster Succession")]
    public GameObject goMonSucc;
    public GameObject goMonsterSuccScrollPick;
    public Text textSuccMonTitle;
    [HideInInspector]
    public List<ScrollItemPlayerMonster> listOpenMonItem;
    public List<ScrollItemSuccPlayerMon> listMonsterSucc;
    /// <summary>
    /// Same pooling for the monster cards shared by the monster succession and monster container
    /// panels.
    /// </summary>
    private ScrollItemSuccPlayerMon nextSuccCard
    {
        get 
        {
            ScrollItemSuccPlayerMon item = null;
            for (int i = 0; i < listMonsterSucc.Count; i++){if (listMonsterSucc[i].gameObject.activeSelf == false){return listMonsterSucc[i];}}
			GameObject go = GameObject.Instantiate(listMonsterSucc[0].gameObject);
			RectTransform rt = go.transform as RectTransform;
			go.transform.SetParent(listMonsterSucc[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listMonsterSucc[0].transform.localPosition;
            item = go.GetComponent<ScrollItemSuccPlayerMon>();
            listMonsterSucc.Add(item);
            return item;
        }
    }

    // MonsterBan
    [Header("Item Ban")]
    List<short> listTempMonsterBan;
    /// <summary>
    /// These hold the candidate list last passed to each Refresh*Ban method. AddBanMonster redraws
    /// from them after a toggle, so the grid keeps the same filter and grade order.
    /// </summary>
    List<CALMENO.RelicKey> listTempRelicBan;
    List<CALMENO.RoomKey> listTempRoomBan;
    public GameObject goMonsterBan;
    public Text textMonsterBanTitle;
    public List<DicItem> listBanItemList;
    /// <summary>
    /// Same pooling for the ban grid. One set of DicItems serves the monster, relic and room ban
    /// panels, and each Refresh*Ban method deactivates all of them before it refills.
    /// </summary>
    public DicItem nextBanItem
    {
		get
        {
		    for (int i = 0; i < listBanItemList.Count; i++){if (listBanItemList[i].gameObject.activeSelf == false){return listBanItemList[i];}}
            GameObject go = GameObject.Instantiate(listBanItemList[0].gameObject);
            RectTransform rt = go.transform as RectTransform;
			rt.SetParent(listBanItemList[0].transform.parent, false);
			rt.localScale = Vector2.one;
   			rt.localPosition = listBanItemList[0].transform.localPosition;
            DicItem item = go.GetComponent<DicItem>();
            listBanItemList.Add(item);
            return item;
        }
    }
    
    public GameObject goBanDetail;
    public ScrollItemCard itemBanDetailCard;
    /// <summary>
    /// The entry open in the ban detail card. InitSelectBanItem sets the field matching the item's
    /// kind, OnUnSelectBanItem clears all three, and AddBanMonster reads the one for the current
    /// state.
    /// </summary>
    UnitData dataSelectBanMonster;
    RelicData dataSelectBanRelic;
    RoomData dataSelectBanRoom;
    public Text textCloseBanDetail;
    public Text textAddBanDetail;
    public Button btnAddBanDetail;
    /// <summary>
    /// Caps copied from GC when OnBanList opens the matching state. Only the three non-unlock ban
    /// lists enforce them.
    /// </summary>
    private int nMaxBanMonsterCnt;
    private int nMaxBanRelicCnt;
    private int nMaxBanRoomCnt;

    public Text textBanCntTitle;
    public Text textBanCnt;
    public GameObject goBanCnt;

    // Battle Preview
    [Header("Battle Preview")]
    public GameObject goBattlePreview;
    public GameObject goGameStart;
    public Text textGameStart;
    public List<ScrollItemBattlePreview> listBattlePreview;
    private ScrollItemBattlePreview nextBattlePreview
    {
		get
        {
		    for (int i = 0; i < listBattlePreview.Count; i++){if (listBattlePreview[i].gameObject.activeSelf == false){return listBattlePreview[i];}}
            GameObject go = GameObject.Instantiate(listBattlePreview[0].gameObject);
            RectTransform rt = go.transform as RectTransform;
			rt.SetParent(listBattlePreview[0].transform.parent, false);
			rt.localScale = Vector2.one;
   			rt.localPosition = listBattlePreview[0].transform.localPosition;
            ScrollItemBattlePreview item = go.GetComponent<ScrollItemBattlePreview>();
            listBattlePreview.Add(item);
            return item;
        }
    }
    public Text textBattlePreviewUserRebirth;
    public Text textBattlePreviewMWLv;
    public Text textBattlePreviewDifficult;
    public Text textBattlePreviewTitle;
    public Image imgBattlePreviewMWIcon;
    public Image imgBattlePreviewDiffIcon;

    // SelectBattle
    [Header("SelectBattleMode")]
    public GameObject goSelectBattleMode;
    public Text textNormalBattleName;
    public Text textNormalBattleDesc;

    public Text textChallengeBattleName;
    public Text textChallengeBattleDesc;

    public Image imgChallengeBattleFrame;
    public Image imgNormalBattleFrame;

    // BattleModeList
    [Header("BattleModeList")]
    public GameObject goBattleModeList;
    public GameObject goChallengeDiffInnerEasy;
    public GameObject goChallengeDiffInnerNormal;
    public GameObject goChallengeDiffInnerHard;

    public GameObject goChallengeDiffChkEasy;
    public GameObject goChallengeDiffChkNormal;
    public GameObject goChallengeDiffChkHard;

    public Text textNowChallengeName;
    public Text textNowChallengeDesc;
    public Image imgShowChallengeThumb;
    public Text textShowChallengeBtn;
    /// <summary>
    /// Filled in Start from BData.dictChallengeBattle values. nChallengeIdx selects the entry that
    /// InitBattleModeList shows.
    /// </summary>
    private List<ChallengeBattleData> listChallengeData;

    public GameObject goNextChallenge;
    public GameObject goBackChallenge;
    private int nChallengeIdx;

    // ChallengeBattlePreview
    [Header("Challenge Battle Preview")]
    public GameObject goChallengeBattlePreview;
    /// <summary>
    /// Stays eNone until SelectChallenge sets it. ViewChallengeDifficult returns early while it is
    /// eNone, and OnNewGame passes it to GC.SetStartData.
    /// </summary>
    ChallengeBattleKey eSelectChallengeKey;
    /// <summary>
    /// Challenge tier in the range 0 to 2. The code uses it to tint the preview strip and to index
    /// the challenge's listDifficult.
    /// </summary>
    int nSelectChallengeDiff;
    public Text textChallengeBattlePreviewTitle;
    public Text textSelectChallengeBattleName;
    public Image imgSelectChallengeBattleDiff;
    public Image imgSelectChallengeBattleThumb;
    public Text textChallengeBattlePreviewMWLv;
    public Image imgChallengeBattlePreviewMWIcon;
    public Text textChallengeBattlePreviewStatDiff;
    public Text textChallengeBattlePreviewStatDesc;

    float fTime;

    /// <summary>
    /// The order here matters. The player data load and the BData/GC refresh calls run before
    /// InitState, which reads GC.current unlock lists and the GC caps to decide which steps exist.
    /// The labels are filled afterwards from BData.GetStrings keys.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        obj = this;
        this.StateMgr = new StateManager();
        SaveManager.PlayerDataLoad();
        BData.ResetMWUnlockItem();
        GC.RefreshRebirthStoreFactor();
        this.InitState();

        textNewGame.text = BData.GetStrings("UI0116"); 
        textContinue.text = BData.GetStrings("UI0117"); 
        textRetire.text = BData.GetStrings("UI0142"); 
        textDictionary.text = BData.GetStrings("UI0118"); 
        textOption.text = BData.GetStrings("UI0119"); 
        textQuit.text = BData.GetStrings("UI0120"); 
        textRebirthStore.text = BData.GetStrings("UI0216"); 
        textSuccMonTitle.text = BData.GetStrings("UI0022");
        textSuccRoomTitle.text = BData.GetStrings("UI0261");
        textCloud.text = BData.GetStrings("UI0296");
        textLeader.text = BData.GetStrings("UI0297");
        textAhieve.text = BData.GetStrings("UI0047");
        textRestorePurchase.text = BData.GetStrings("UI0298");
        
        // PopupContainer
        textSuccTitle.text = BData.GetStrings("UI0313");
        textSaveTitle.text = BData.GetStrings("UI0309");
        textNext.text = BData.GetStrings("UI0161");
        textBack.text = BData.GetStrings("UI0203");
        
        // BanList
        textMonsterBanTitle.text = BData.GetStrings("UI0317");
        textCloseBanDetail.text = BData.GetStrings("UI0025");
        textAddBanDetail.text = BData.GetStrings("UI0318");
        textBanCntTitle.text = BData.GetStrings("UI0321");

        textGameStart.text = BData.GetStrings("UI0323");
        textBattlePreviewTitle.text = BData.GetStrings("UI0324");

        // Battle Mode
        textNormalBattleName.text = BData.GetStrings("UI0341");
        textNormalBattleDesc.text = BData.GetStrings("UI0343");

        textChallengeBattleName.text = BData.GetStrings("UI0342");
        textChallengeBattleDesc.text = BData.GetStrings("UI0344");

        textShowChallengeBtn.text = BData.GetStrings("UI0101");

        textChallengeBattlePreviewTitle.text = BData.GetStrings("UI0324");
        // 챌린지 예비값 설정
        eSelectChallengeKey = ChallengeBattleKey.eNone;

        // Resets the time scale. The title animations use unscaled time, but WaitForSeconds in
        // ShowTitle and ShowMainMenu counts scaled time and would stall at a scale of 0.
        Time.timeScale = 1f;

		// Offers Continue and Retire only for an active run with a Mawang that still has HP.
		// Otherwise it shows New Game and hides the other two.
		if (GC.current.bActive && GC.current.dataMW != null && GC.current.fMWHP > 0){
            this.textNewGame.gameObject.SetActive(false);
        }
        else{
            this.textContinue.gameObject.SetActive(false);
            this.textRetire.gameObject.SetActive(false);
        }
        // Requests 60 frames per second for the whole application, not just this scene.
        Application.targetFrameRate = 60;

        // Turning the object off and on again makes Unity run OnDisable and then OnEnable on its
        // components during Awake.
        goGPGS.SetActive(false);
        goGPGS.SetActive(true);
        // The restore-purchase button stays hidden. OnRestorePurchase has an empty body.
        goRestorePurchase.SetActive(false);

        textVersion.text = "Build 10100";
    }

    // Use this for initialization
    protected override void Start()
    {
        // Runs after every Awake. It starts the title and background coroutines, shows the panel
        // for StateMgr's current step, and then copies the saved run's picks and bans into the
        // working lists used by all panels.
        base.Start();

        PlayMusic("intro");
        StartCoroutine(this.ShowTitle());
        StartCoroutine(this.ScrollBackground());

        listMenu.Add(goMainMenu);
        listMenu.Add(goCharSelect);
        listMenu.Add(goDiffSelect);
        GC.listCardSelector.Clear();
        GC.listDungeonSetData.Clear();

        // InitState has already run in Awake, so nowState is valid here. At this point
        // listDiffData and the working lists are still empty.
        this.SetPanel((State)StateMgr.nowState);        
		BData.PlayerUnlockDataSetting();

        listDiffData = new List<DifficultData>(BData.dictDifficult.Values);
        SettingLanguage();

        // Container picks from the previous run start out selected, so the container panels open
        // with those items already marked.
        listSelectSaveMonsterData.AddRange(GC.current.listSaveMonster);
        listSelectSaveRoomData.AddRange(GC.current.listSaveRoom);

        listSelectBanMonster.AddRange(GC.current.listBanMonster);
        listSelectBanUnlockMonster.AddRange(GC.current.listBanUnlockMonster);
        listSelectBanRelic.AddRange(GC.current.listBanRelic);
        listSelectBanUnlockRelic.AddRange(GC.current.listBanUnlockRelic);
        listSelectBanRoom.AddRange(GC.current.listBanRoom);
        listSelectBanUnlockRoom.AddRange(GC.current.listBanUnlockRoom);

        // Strips every entry whose unit or room has a recipe from the four ban lists. The same
        // filter hides such entries in the ban grids, so they could never be unchecked there.
        // Candidates are gathered first and removed in a second loop so the list is not changed
        // while it is being indexed.
        List<short> tempMonsterList = new List<short>();
        for (int i = 0; i < listSelectBanMonster.Count; i++){
            if (BData.GetUnit(listSelectBanMonster[i]).listRecipe.Count > 0){tempMonsterList.Add(listSelectBanMonster[i]);}
        }
        for (int i = 0; i < tempMonsterList.Count; i++){
            if (listSelectBanMonster.Contains(tempMonsterList[i])){listSelectBanMonster.Remove(tempMonsterList[i]);}
        }
        tempMonsterList.Clear();
        for (int i = 0; i < listSelectBanUnlockMonster.Count; i++){
            if (BData.GetUnit(listSelectBanUnlockMonster[i]).listRecipe.Count > 0){tempMonsterList.Add(listSelectBanUnlockMonster[i]);}
        }
        for (int i = 0; i < tempMonsterList.Count; i++){
            if (listSelectBanUnlockMonster.Contains(tempMonsterList[i])){listSelectBanUnlockMonster.Remove(tempMonsterList[i]);}
        }
        List<CALMENO.RoomKey> tempRoomList = new List<CALMENO.RoomKey>();
        for (int i = 0; i < listSelectBanRoom.Count; i++){
            if (BData.GetRoom(listSelectBanRoom[i]).listRecipe.Count > 0){tempRoomList.Add(listSelectBanRoom[i]);}
        }
        for (int i = 0; i < tempRoomList.Count; i++){
            if (listSelectBanRoom.Contains(tempRoomList[i])){listSelectBanRoom.Remove(tempRoomList[i]);}
        }
        tempRoomList.Clear();
        for (int i = 0; i < listSelectBanUnlockRoom.Count; i++){
            if (BData.GetRoom(listSelectBanUnlockRoom[i]).listRecipe.Count > 0){tempRoomList.Add(listSelectBanUnlockRoom[i]);}
        }
        for (int i = 0; i < tempRoomList.Count; i++){
            if (listSelectBanUnlockRoom.Contains(tempRoomList[i])){listSelectBanUnlockRoom.Remove(tempRoomList[i]);}
        }
        
        // Builds the pool of succession candidates from every monster in GC.current.dictMonster.
        // Each entry's copy has its battle area, new exp, level, upgrade flag, level-up log and
        // equipment reset before it can be picked.
        listAllMonster = new List<PlayerMonsterData>();
        List<PlayerMonsterData> tempSuccList = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        for (int i = 0; i < tempSuccList.Count; i++)
        {
            PlayerMonsterData temp = tempSuccList[i].copy;
            temp.uBattleArea = 0;
            temp.nNewExp = 0;
            temp.nLevel = 0;
            temp.bUpgrade = false;
            temp.dictLevelUp.Clear(); 
            // 승계할때 모든 장비를 초기화할 경우
            temp.listEquipment.Clear();
            listAllMonster.Add(temp);
        }
        // Room candidates get the same treatment. Each copy has its new exp, level and upgrade
        // flag zeroed.
        listAllRoom = new List<PlayerAreaData>();
        List<PlayerAreaData> tempRoomList1 = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
        for (int i= 0; i < tempRoomList1.Count; i++)
        {
            PlayerAreaData temp = tempRoomList1[i].copy;
            temp.nNewExp = 0;
            temp.nLevel = 0;
            temp.bRoomUpgrade = false;
            listAllRoom.Add(temp);
        }

        // Saved container items join the candidate pools. This lets the grids show them, and their
        // membership in listSelectSave* marks them as container picks.
        listAllMonster.AddRange(listSelectSaveMonsterData);
        listAllRoom.AddRange(listSelectSaveRoomData);

        // Normal battle is preselected, and the frame sprites show that choice until
        // SelectChallengeBattle changes it.
        listChallengeData = new List<ChallengeBattleData>(BData.dictChallengeBattle.Values);
        Tutorial.CloseTutorial();
        eSelectBattleMode = BattleMode.eNormal;
        imgNormalBattleFrame.sprite = ResourceMgr.GetEtcSprite("card1_sel");
        imgChallengeBattleFrame.sprite = ResourceMgr.GetEtcSprite("card1");
    }
    // Update is called once per frame
    protected override void Update()
    {
        // Escape is handled only when this page has focus. Off the main step it acts like Back. On
        // the main step it opens a yes/no box tagged "Quit", whose answer is handled outside this
        // class.
        base.Update();
		if (Input.GetKeyDown(KeyCode.Escape) && focused == this){
			if ((State)this.StateMgr.nowState != State.eMain){
                OnBack();
            }
            else{
                GetMsg().SetYesNo("Quit", BData.GetStrings("UI0131"), false);
            }
            return;
        }
    }
    /// <summary>
    /// Hides every setup panel and the shared Next, Back, Start and middle-message widgets. Each
    /// SetPanel call starts from this blank state, so any panel that a step needs has to be shown
    /// again in SetPanel's switch or in the method it calls.
    /// </summary>
    public void ResetMenu()
    {
        for (int i = 0; i < listMenu.Count; i++){listMenu[i].SetActive(false);}
        goDiffSelect.SetActive(false);
        goCharSelect.SetActive(false);
        goMonSucc.SetActive(false);
        goRoomSucc.SetActive(false);
        goSucc.SetActive(false);
        goSave.SetActive(false);
        goMonsterBan.SetActive(false);
        goBanDetail.SetActive(false);
        goBanCnt.SetActive(false);
        goNext.SetActive(false);
        goBack.SetActive(false);
        goBattlePreview.SetActive(false);
        goGameStart.SetActive(false);
        textMiddle.gameObject.SetActive(false);

        goSelectBattleMode.SetActive(false);
        goBattleModeList.SetActive(false);
        goChallengeBattlePreview.SetActive(false);
        textQuit.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sways the background left and right forever. fTime grows by 0.05 per unscaled second, so the
    /// x offset 32·sin(fTime·π) completes one full swing every 40 seconds, between −32 and +32.
    /// </summary>
    private IEnumerator ScrollBackground()
    {
        this.rtBackground.anchoredPosition = Vector2.zero;
        float fTime = 0f;
        while (true){
            fTime += Time.unscaledDeltaTime * 0.05f;
            rtBackground.anchoredPosition = new Vector2(32 * Mathf.Sin(fTime * Mathf.PI), 0);
            yield return null;
        }
    }
    /// <summary>
    /// Fades and lifts the title once, after a 0.25 s wait. fTime reaches 1 after 2 unscaled
    /// seconds. The eased rate takes alpha from 0 to 1 and y from 100 to 200.
    /// </summary>
    private IEnumerator ShowTitle()
    {
        cgTitle.alpha = 0.0f;
        rtTitle.anchoredPosition = new Vector2(60, 88);
        yield return new WaitForSeconds(0.25f);
        float fTime = 0f;
        float fRate = 0f;
        while (true){
            fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime * 0.5f, 0, 1f);
            fRate = Easing.Exponential.Out(fTime);
            cgTitle.alpha = fRate;
            rtTitle.anchoredPosition = new Vector2(60f, 100 + 100 * fRate);
            if (fTime >= 1f){break;}
            yield return null;
        }
        yield break;
    }
    /// <summary>
    /// Slides the menu up by animating bottom padding from −2000 to 0 while alpha rises to 1. With
    /// a step of 0.75 per second, this takes about 1.33 seconds. The layout is rebuilt every frame
    /// so the padding change shows at once.
    /// </summary>
    private IEnumerator ShowMainMenu(float fDelay)
    {
        float fTime = 0f;
        float fRate = 0f;
        RectOffset rect = new RectOffset();
        rect.bottom = -2000;
        vlgMainMenu.padding = rect;
        if (fDelay > 0f){yield return new WaitForSeconds(fDelay);}
        RectTransform rt = vlgMainMenu.transform as RectTransform;
        while (true){
            fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime * 0.75f, 0, 1f);
            fRate = Easing.Exponential.Out(fTime);
            rect.bottom = Mathf.RoundToInt(-2000f + 2000 * fRate);
            vlgMainMenu.padding = rect;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
            cgMainMenu.alpha = fRate;
            if (fTime >= 1f){break;}
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// A zero delay marks a user click, so only then does it play the click sound. Any running
    /// slide-in is stopped before a new one starts, so two slides never fight over the padding.
    /// </summary>
    public void OnMainMenu(float fDelay = 0.0f)
    {
        goMainMenu.SetActive(true);
        goLanguage.SetActive(true);
        if (fDelay == 0.0f){
            PlaySoundOneShot("Pickup&Clicks114_btClick");
        }
        if (crMainMenu != null)StopCoroutine(crMainMenu);
        crMainMenu = StartCoroutine(this.ShowMainMenu(fDelay));
    }
    
    /// <summary>
    /// Handle of the running ShowMainMenu coroutine, kept so OnMainMenu can stop it.
    /// </summary>
    Coroutine crMainMenu;
    
    /// <summary>
    /// The skin shown for each Mawang during this visit to character select. OnCharSelect resets
    /// every entry to eDefSkinKey, and SelectSkin updates it. The battle previews read the icon of
    /// the selected entry from here.
    /// </summary>
    Dictionary<MawangKey, UnitSkinKey> dictMWSkin;

    /// <summary>
    /// Rebuilds the Mawang key list and default skins on every entry, so skin browsing does not
    /// carry over between visits. The icons are drawn before SelectMW because SelectMW tints the
    /// icons that already exist.
    /// </summary>
    public void OnCharSelect()
    {
        listMWKey = new List<MawangKey>(BData.dictMawang.Keys);
        dictMWSkin = new Dictionary<MawangKey, UnitSkinKey>();
        for (int i = 0; i < listMWKey.Count; i++){
            dictMWSkin.Add(listMWKey[i], BData.GetMawang(listMWKey[i]).eDefSkinKey);
        }
        RefreshMWListIcon();
        PlaySoundOneShot("Sword confirm");

        // Reopens the last selected Mawang if it is still a key, and otherwise opens the first
        // one.
        int nIdx = listMWKey.Contains(eSelectedMawang) ? listMWKey.IndexOf(eSelectedMawang) : 0;
        SelectMW(listMWKey[nIdx]);
        
        goLanguage.SetActive(false);
        goCharSelect.SetActive(true);
    }
    /// <summary>
    /// Redraws one icon per key in listMWKey. An icon is flagged locked when the Mawang's unit is
    /// missing from BData.listUnlockMawang, and it gets the skin currently stored in dictMWSkin.
    /// </summary>
    public void RefreshMWListIcon()
    {
        for (int i = 0; i < listMWIcon.Count; i++){listMWIcon[i].gameObject.SetActive(false);}
        for (int i = 0; i < listMWKey.Count; i++){
            nextMWIcon.InitItem(listMWKey[i], !BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(listMWKey[i]).sMonID)), dictMWSkin[listMWKey[i]]);
        }
    }
    public void RefreshMW()
    {
        SelectMW(eSelectedMawang);
    }
    /// <summary>
    /// Fills the whole Mawang panel for one key: icon highlight, skin list and starting skin, entry
    /// animation, rebirth level and rows, base stats, powers and story. SelectSkin, RefreshMW and
    /// the icon overload all come back here.
    /// </summary>
    public void SelectMW(MawangKey eKey)
    {
        // The chosen icon's background becomes fully transparent, and every other icon gets alpha
        // 0.5. The RGB values are kept.
        for (int i = 0; i < listMWIcon.Count; i++){
            if (listMWIcon[i].eKey == eKey){
                listMWIcon[i].imgBG.color = new Color(listMWIcon[i].imgBG.color.r
                                                        , listMWIcon[i].imgBG.color.g
                                                        , listMWIcon[i].imgBG.color.b, 0);
            }
            else{
                listMWIcon[i].imgBG.color = new Color(listMWIcon[i].imgBG.color.r
                                                        , listMWIcon[i].imgBG.color.g
                                                        , listMWIcon[i].imgBG.color.b, 0.5f);
            }
        }
        eSelectedMawang = eKey;
        UnitData unitData = BData.GetUnit(BData.GetMawang(eKey).sMonID);
        // The skin list joins the owned, preview and sale skins in that order. nMWSkin indexes
        // this joined list, and isPreviewSkin and isSaleSkin check membership in the source lists.
        listMWSkin = new List<UnitSkinKey>();
        listMWSkin.AddRange(BData.GetMawang(eKey).listSkin);
        listMWSkin.AddRange(BData.GetMawang(eKey).listPreviewSkin);
        listMWSkin.AddRange(BData.GetMawang(eKey).listSaleSkin);

        // Scans every unlocked skin and keeps the last one whose unit matches this Mawang's
        // sMonID. If none match, the skin already stored in dictMWSkin is used.
        UnitSkinKey eSkinKey = UnitSkinKey.eNone;
        for (int i = 0; i < GC.current.listUnlockUnitSkin.Count; i++){
            if (BData.GetUnitSkinData(GC.current.listUnlockUnitSkin[i]).sUnitIdx == BData.GetMawang(eKey).sMonID){
                eSkinKey = GC.current.listUnlockUnitSkin[i];
            }
        }
        if(eSkinKey == UnitSkinKey.eNone){eSkinKey = dictMWSkin[eKey];}
        // A skin that fails GC.IsSkinMatch for this Mawang is replaced by eNone before the index
        // lookup.
        if(!GC.IsSkinMatch(eSkinKey, eKey)){eSkinKey = UnitSkinKey.eNone;}
        // IndexOf yields the position in the joined list. SelectSkin(0) then applies that skin
        // without moving: it updates dictMWSkin, the animator, the name and the icons.
        nMWSkin = listMWSkin.IndexOf(eSkinKey);
        SelectSkin(0);
        
        // Restarts the drop-in animation so repeated selections do not stack coroutines on the
        // same transform.
        if (crMWShow != null)StopCoroutine(crMWShow);
        crMWShow = StartCoroutine(this.ShowMWChar());

        int nLv = (int)GC.GetMWRebirthData(eKey).nRebirthLv;
        // The progress fraction is exp over the need for the current level, and 0 when exp is 0.
        // At the max level it is forced to 1. For example, level 3 with 50 of 200 exp shows "Lv 4
        // (25 %)" in P0 format, because the display adds 1 to the level.
        float fExp = GC.GetMWRebirthData(eKey).nExp > 0 ? (float)GC.GetMWRebirthData(eKey).nExp / (float)GC.CalcNeedExpMawangRebirth(nLv) : 0;
        fExp = (nLv < GC.GetMawangMaxLevel(eKey)) ? fExp : 1;
        txtMWRebirthLv.text = "<color=white>" + BData.GetStrings("UI0123") + " " + (nLv + 1).ToString("N0") + "</color> (" + (fExp).ToString("P0")+ ")";
        
        // Scrolls the rebirth list to the current level. Level 0 gives 1, the top of the list, and
        // level 3 gives 1 − 3/15 = 0.8.
        srMWRebirthScroll.verticalNormalizedPosition = 1 - (((float)nLv) / 15f);
        RefreshMawangSelectImage();

        List<CALMENO.MWRebirthKey> listMWRebirthChar = new List<MWRebirthKey>();
        listMWRebirthChar.AddRange(BData.GetMWRebirthChar(eKey));
        for (int i = 0; i < listMWRebirthCharItem.Count; i++){listMWRebirthCharItem[i].SetActive(false);}
        // Builds rows for display levels 1 to 15, and index 0 is skipped. Row i reads
        // listMWRebirthChar[i − 1], so BData.GetMWRebirthChar must return at least 15 keys.
        for (int i = 0; i <= 15; i++)
        {
            if (i == 0){continue;}
            GameObject go = nextMWRebirthChar;
            go.SetActive(true);
            string strTemp = string.Empty;
            // Rows above 10 get an extra prefix from key UI0314.
            if (i > 10) {strTemp += "<" + BData.GetStrings("UI0314") + ">";}

            // Levels up to the display level (nLv + 1) show the level bar and a white label. The
            // current level uses a pink label, and later levels are greyed with the bar hidden.
            if (nLv + 1 >= i)
            {
                if (nLv + 1 == i){strTemp += "<color=\"#ff0078ff\">Lv." + i.ToString("N0") + "</color>";}
                else{strTemp += "<color=white>Lv." + i.ToString("N0") + "</color>";}

                go.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                go.transform.Find("LvBar").gameObject.SetActive(true);
            }
            else{
                strTemp += "<color=\"#6a6258ff\">Lv." + i.ToString("N0") + "</color>";
                go.GetComponent<Image>().color = new Color(0.06666667f, 0.05490196f, 0.05098039f, 0);
                go.transform.Find("LvBar").gameObject.SetActive(false);
            }
            string strRebirthName = "<color=orange>" + BData.GetMWRebirthChar(listMWRebirthChar[i - 1]).strName + "</color>";
            string strRebirthDesc = GC.GetMWRebirthDesc(listMWRebirthChar[i - 1]);
            Text textTemp = go.transform.Find("RebirthText").GetComponent<Text>();
            textTemp.text = strTemp + "\n" + strRebirthName + "\n" + strRebirthDesc;
            // Blank lines after the last row add space below it at the end of the scroll.
            if (i == 15){textTemp.text += "\n\n\n\n";}
            RectTransform rt = go.transform as RectTransform;
            // Each row is resized to fit its text plus 50 units, so the vertical layout spaces
            // rows by content.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textTemp.preferredHeight + 50);
            textTemp.rectTransform.offsetMax = new Vector2(-10, 0);
            textTemp.rectTransform.offsetMin = new Vector2(30, 0);
        }

		// The stat text lists the unit's base HP, ATK and DEF on separate lines.
		textMWStat.text = unitData.fHPBase + "\n" + unitData.fATKBase + "\n" + unitData.fDEFBase;
        for (int i = 0; i < listMWPowerItem.Count; i++){listMWPowerItem[i].gameObject.SetActive(false);}
        List<PowerKey> listMWPower = new List<PowerKey>();
        listMWPower.AddRange(BData.GetMawang(eKey).listPower);
		for (int i = 0; i < listMWPower.Count; i++)
        {
            ScrollItemPower item = nextMWPower;
            // A power is shown as locked while the Mawang's rebirth level is below that power's
            // nMinLevel.
            item.InitItem(listMWPower[i], (int)GC.GetMWRebirthData(eKey).nRebirthLv < BData.GetPower(listMWPower[i]).nMinLevel);
            // The first power row is drawn at 1.2 scale.
            if (i == 0){item.transform.localScale = new Vector2(1.2f, 1.2f);}
		}
        // Selects the first power without the attack animation. This needs the Mawang to have at
        // least one power.
        SelectMWPower(listMWPower[0], false);
        
        textMWStory.text = BData.GetMawang(eKey).strDesc;
    }
	/// <summary>
	/// Overload that takes the clicked icon and forwards its key.
	/// </summary>
	public void SelectMW(ScrollItemMawang item)
	{
		SelectMW(item.eKey);
	}
    /// <summary>
    /// Shows one power's description, followed by the name and description of every buff whose
    /// strReplace token appears in the power's raw strDesc. It then frames the chosen row white.
    /// bAni plays the Mawang's attack trigger, which only the click overload requests.
    /// </summary>
    public void SelectMWPower(PowerKey eKey, bool bAni)
    {
        // Resets the description scroll to the top before the text changes length.
        srPowerDesc.verticalNormalizedPosition = 1f;
        textMWPowerDesc.text = GC.GetPowerDesc(eKey, 10f, true);
        string strPowerScript = BData.GetPower(eKey).strDesc;
        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
        for (int i = 0; i < listBuff.Count; i++)
        {
            if (strPowerScript.Contains(listBuff[i].strReplace)){
                textMWPowerDesc.text += "\n\n<color=orange>" + listBuff[i].strName + "</color> : " + listBuff[i].strDesc;
            }
        }
        textMWPowerDesc.text += "\n\n\n";
        // Trailing blank lines pad the end, and the text height is fitted so the scroll rect can
        // reach all of it.
        textMWPowerDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textMWPowerDesc.preferredHeight);
        for (int i = 0; i < listMWPowerItem.Count; i++)
        {
            if (listMWPowerItem[i].gameObject.activeSelf)
            {
                if (listMWPowerItem[i].eKey == eKey){listMWPowerItem[i].imgFrame.color = Color.white;}
                else{listMWPowerItem[i].imgFrame.color = new Color(0.11764706f, 0.101960786f, 0.09803922f, 1f);}
            }
        }
        if (bAni){
            aniMW.SetTrigger("trigger_atk");
        }
    }
	public void SelectMWPower(ScrollItemPower item)
	{
		SelectMWPower(item.eKey, true);
	}

    #region BanList
    /// <summary>
    /// Builds the candidate list for whichever of the six ban states is current and hands it to the
    /// matching Refresh method. The plain lists only offer unlocked items found in the player's
    /// logs, while the unlock lists offer every unlocked key. All lists are sorted by ascending
    /// grade.
    /// </summary>
    public void OnBanList()
    {
        goMonsterBan.SetActive(true);
        List<CALMENO.RoomKey> targetList = new List<CALMENO.RoomKey>();
        List<CALMENO.RelicKey> targetRelicList = new List<CALMENO.RelicKey>();
        List<short> targetMonsterList = new List<short>();
		switch ((pageTitle.State)StateMgr.nowState)
        {            
            case pageTitle.State.eMonsterBan:
                // The plain monster ban shows the counter and takes non-locked monsters that
                // appear in GC.current.listLogUnit.
                nMaxBanMonsterCnt = GC.nMaxBanMonster;
                goBanCnt.SetActive(true);
                List<short> monbanList = new List<short>();
                List<UnitData> monList = new List<UnitData>(BData.dictUnit.Values);
                for (int i = 0; i < monList.Count; i++){
                    if (!monList[i].isMonster){continue;}
                    if (monList[i].bLock)continue;
                    if (GC.current.listLogUnit.Contains(monList[i].sID) == false){continue;}
                    monbanList.Add(monList[i].sID);
                }
                monbanList.Sort((x, y) => BData.GetUnit(x).byGrade.CompareTo(BData.GetUnit(y).byGrade));
                RefreshMonsterBan(monbanList);
                break;
            case pageTitle.State.eUnlockMonsterBan:
                // The unlock monster ban hides the counter. AddBanMonster applies no cap to this
                // list.
                nMaxBanMonsterCnt = GC.nMaxBanMonster;
                goBanCnt.SetActive(false);
                targetMonsterList.Clear();
                targetMonsterList.AddRange(GC.current.listUnlockUnit);
                targetMonsterList.Sort((x, y) => BData.GetUnit(x).byGrade.CompareTo(BData.GetUnit(y).byGrade));
                RefreshMonsterBan(targetMonsterList);
                break;      
            case pageTitle.State.eRelicBan:
                nMaxBanRelicCnt = GC.nMaxBanRelic;
                goBanCnt.SetActive(true);
                List<CALMENO.RelicKey> relicbanList = new List<CALMENO.RelicKey>();
                List<RelicData> relicList = new List<RelicData>(BData.dictRelic.Values);
                for (int i = 0; i < relicList.Count; i++){
                    // The plain relic ban takes non-locked relics present in
                    // GC.current.listLogRelic.
                    if (relicList[i].bLock) continue;
                    if (GC.current.listLogRelic.Contains(relicList[i].eKey)){relicbanList.Add(relicList[i].eKey);}
                }
                relicbanList.Sort((x, y) => BData.GetRelic(x).byGrade.CompareTo(BData.GetRelic(y).byGrade));
                RefreshRelicBan(relicbanList);
                break;
            case pageTitle.State.eUnlockRelicBan:
                nMaxBanRelicCnt = GC.nMaxBanRelic;
                goBanCnt.SetActive(false);
                targetRelicList.Clear();
                targetRelicList.AddRange(GC.current.listUnlockRelic);
                targetRelicList.Sort((x, y) => BData.GetRelic(x).byGrade.CompareTo(BData.GetRelic(y).byGrade));
                RefreshRelicBan(targetRelicList);
                break;
            case pageTitle.State.eRoomBan:
                nMaxBanRoomCnt = GC.nMaxBanRoom;
                goBanCnt.SetActive(true);
                List<CALMENO.RoomKey> roombanList = new List<CALMENO.RoomKey>();

                List<RoomData> roomList = new List<RoomData>(BData.dictRoomKind.Values);
                for (int i = 0; i < roomList.Count; i++){
                    // The plain room ban also drops eNone and shrine rooms, and keeps non-locked
                    // rooms present in GC.current.listLogRoom.
                    if (roomList[i].eRoomKey == RoomKey.eNone){continue;}
                    if (roomList[i].eRoomType == RoomType.eShrine) continue;
                    if (GC.current.listLogRoom.Contains(roomList[i].eRoomKey) &&
                        roomList[i].bLock == false){roombanList.Add(roomList[i].eRoomKey);}
                }
                roombanList.Sort((x, y) => BData.GetRoom(x).byGrade.CompareTo(BData.GetRoom(y).byGrade));
                RefreshRoomBan(roombanList);
                break;
            case pageTitle.State.eUnlockRoomBan:
                nMaxBanRoomCnt = GC.nMaxBanRoom;
                goBanCnt.SetActive(false);
                targetList.Clear();
                targetList.AddRange(GC.current.listUnlockRoom);
                targetList.Sort((x, y) => BData.GetRoom(x).byGrade.CompareTo(BData.GetRoom(y).byGrade));
                RefreshRoomBan(targetList);
                break;
        }    
    }
	/// <summary>
	/// Redraws the room ban grid from the given keys and stores them for later redraws. It skips
	/// rooms that have a recipe. Items already in the list for the current state are marked with
	/// IsBan. A null or empty list leaves the grid empty.
	/// </summary>
	public void RefreshRoomBan(List<CALMENO.RoomKey> list)
	{
        // The counter reads from the plain room ban list. In the unlock state, goBanCnt is hidden
        // anyway.
        textBanCnt.text = listSelectBanRoom.Count.ToString("N0") + "/" + nMaxBanRoomCnt.ToString("N0");
		this.listTempRoomBan = list;

		for (int i = 0; i < listBanItemList.Count; i++){listBanItemList[i].gameObject.SetActive(false);}
		if (this.listTempRoomBan == null || listTempRoomBan.Count == 0){return;}

		for (int i = 0; i < listTempRoomBan.Count; i++){
			if (listTempRoomBan[i] == RoomKey.eNone || listTempRoomBan[i] == RoomKey.eNone){continue;}
            if (BData.GetRoom(listTempRoomBan[i]).listRecipe.Count > 0){continue;}
			DicItem item = nextBanItem;
			item.InitRoom(DicKinds.eRoom, BData.GetRoom(listTempRoomBan[i]),false);
            if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eRoomBan &&
                 listSelectBanRoom.Contains(listTempRoomBan[i])){item.IsBan();}
            else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockRoomBan &&
                     listSelectBanUnlockRoom.Contains(listTempRoomBan[i])){item.IsBan();}
		}
	}
	/// <summary>
	/// Relic version of the same redraw. Unlike the monster and room versions, it does not filter
	/// by recipe.
	/// </summary>
	public void RefreshRelicBan(List<CALMENO.RelicKey> list)
	{
        textBanCnt.text = listSelectBanRelic.Count.ToString("N0") + "/" + nMaxBanRelicCnt.ToString("N0");
		this.listTempRelicBan = list;

		for (int i = 0; i < listBanItemList.Count; i++) { listBanItemList[i].gameObject.SetActive(false); }
		if (listTempRelicBan == null || listTempRelicBan.Count == 0){return;}

		for (int i = 0; i < listTempRelicBan.Count; i++){
			DicItem item = nextBanItem;
			item.InitRelic(DicKinds.eRelic, BData.GetRelic(listTempRelicBan[i]), false);
            if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eRelicBan &&
                 listSelectBanRelic.Contains(listTempRelicBan[i])){item.IsBan();}
            else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockRelicBan &&
                     listSelectBanUnlockRelic.Contains(listTempRelicBan[i])){item.IsBan();}
		}
	}
	/// <summary>
	/// Monster version of the same redraw. Recipe units are skipped, so they never appear as ban
	/// candidates.
	/// </summary>
	public void RefreshMonsterBan(List<short> list)
	{
        textBanCnt.text = listSelectBanMonster.Count.ToString("N0") + "/" + nMaxBanMonsterCnt.ToString("N0");
		this.listTempMonsterBan = list;

		for (int i = 0; i < listBanItemList.Count; i++) { listBanItemList[i].gameObject.SetActive(false); }
		if (listTempMonsterBan == null || listTempMonsterBan.Count == 0){return;}

		for (int i = 0; i < listTempMonsterBan.Count; i++){
            if (BData.GetUnit(listTempMonsterBan[i]).listRecipe.Count > 0){continue;}
			DicItem item = nextBanItem;
			item.InitMonster(DicKinds.eMonster, BData.GetUnit(listTempMonsterBan[i]), false);
            if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eMonsterBan &&
                 listSelectBanMonster.Contains(listTempMonsterBan[i])){item.IsBan();}
            else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockMonsterBan &&
                     listSelectBanUnlockMonster.Contains(listTempMonsterBan[i])){item.IsBan();}
		}
	}
	/// <summary>
	/// Fills the detail card for a clicked ban item. It sets the toggle button text and whether it
	/// can be pressed, then shows a tooltip built from the item's keys.
	/// </summary>
	public void InitSelectBanItem(DicItem item)
	{
		if (item.DicKind == DicKinds.eMonster){
            UnitData data = item.unitData;
			if (data == null){OnUnSelectBanItem();}
            // In the capped lists, removing an item is always possible, but adding one is only
            // possible while the list is below its cap. For example, with a cap of 3 and 3 already
            // banned, the add button is disabled. The unlock lists leave the button enabled either
            // way.
            if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eMonsterBan){
                if (listSelectBanMonster.Contains(data.sID)){
				    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0320");
				}else{
                    btnAddBanDetail.interactable = nMaxBanMonsterCnt > listSelectBanMonster.Count ? true : false;
                    textAddBanDetail.text = BData.GetStrings("UI0318");
                }
            }
            else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockMonsterBan)
            {
                if (listSelectBanUnlockMonster.Contains(data.sID)){
				    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0320");
				}else{
                    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0318");
                }
            }
			itemBanDetailCard.InitUintCardForDic(data, 1f);
            itemBanDetailCard.isClick = true;

            // The tooltip target string joins a "SkillKey" token for each starting skill, with
            // commas between them.
            string strTarget = string.Empty;
            for (int i = 0; i < data.listStartSkill.Count; i++){
                strTarget += "SkillKey" + data.listStartSkill[i] + ",";
            }
            GC.SetTooltip(strTarget, itemBanDetailCard.rtTransform, goMonsterBan.transform as RectTransform);
            dataSelectBanMonster = data;
        }
        else if (item.DicKind == DicKinds.eRelic)
        {
            RelicData data = item.relicData;
			if (data == null){OnUnSelectBanItem();}
            if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eRelicBan){
                if (listSelectBanRelic.Contains(data.eKey)){
				    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0320");
				}else{
                    btnAddBanDetail.interactable = nMaxBanRelicCnt > listSelectBanRelic.Count ? true : false;
                    textAddBanDetail.text = BData.GetStrings("UI0318");
                }
            }
            else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockRelicBan)
            {
                if (listSelectBanUnlockRelic.Contains(data.eKey)){
				    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0320");
				}else{
                    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0318");
                }
            }
			itemBanDetailCard.InitRelicCardForDic(data.eKey);
            itemBanDetailCard.isClick = true;
            // Relics use a single "RelicKey" token and rooms a bracketed "Room" token.
            // GC.SetTooltip places the tooltip against the card inside the ban panel.
            string strTarget = "RelicKey" + data.eKey.ToString();
            GC.SetTooltip(strTarget, itemBanDetailCard.rtTransform, goMonsterBan.transform as RectTransform);
            dataSelectBanRelic = data;
        }
        else if (item.DicKind == DicKinds.eRoom)
        {
            RoomData data = item.roomData;
			if (data == null){OnUnSelectBanItem();}
            if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eRoomBan){
                if (listSelectBanRoom.Contains(data.eRoomKey)){
				    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0320");
                }else{
                    btnAddBanDetail.interactable = nMaxBanRoomCnt > listSelectBanRoom.Count ? true : false;
                    textAddBanDetail.text = BData.GetStrings("UI0318");
                }
            }
            else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockRoomBan)
            {
                if (listSelectBanUnlockRoom.Contains(data.eRoomKey)){
				    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0320");
                }else{
                    btnAddBanDetail.interactable = true;
                    textAddBanDetail.text = BData.GetStrings("UI0318");
                }
            }
            itemBanDetailCard.InitRoomCardForDic(data.eRoomKey, 1);
            itemBanDetailCard.isClick = true;
            string strTarget = "[Room" + data.eRoomKey + "]";
            GC.SetTooltip(strTarget, itemBanDetailCard.rtTransform, goMonsterBan.transform as RectTransform);
            dataSelectBanRoom = data;
        }
	}
    /// <summary>
    /// Closes the detail card and clears every selection, so AddBanMonster has nothing to act on
    /// until another item is clicked.
    /// </summary>
    public void OnUnSelectBanItem()
	{
		goBanDetail.SetActive(false);
        dataSelectBanMonster = null;
        dataSelectBanRelic = null;
        dataSelectBanRoom = null;
	}
    /// <summary>
    /// Despite its name, it toggles whichever monster, relic or room entry is open in the detail
    /// card, in the list for the current ban state. It then redraws the grid from the stored
    /// candidates and closes the card.
    /// </summary>
    public void AddBanMonster()
    {
        if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eMonsterBan){
            if (dataSelectBanMonster == null)
            {
                OnUnSelectBanItem();
                return;
            }
            if (!listSelectBanMonster.Contains(dataSelectBanMonster.sID))        
            {
                // At the cap, only a message is shown and the card stays open. Removing an entry
                // is never blocked.
                if (nMaxBanMonsterCnt <= listSelectBanMonster.Count){
                    UIMgr.SetMsg(BData.GetStrings("UI0319"), true, false);
                    return;
                }
                listSelectBanMonster.Add(dataSelectBanMonster.sID);
            }
            else
            {
                listSelectBanMonster.Remove(dataSelectBanMonster.sID);
            }
            RefreshMonsterBan(listTempMonsterBan);
            OnUnSelectBanItem();
        }
        else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockMonsterBan){
            if (dataSelectBanMonster == null)
            {
                OnUnSelectBanItem();
                return;
            }
            // Unlock ban lists toggle with no count limit.
            if (!listSelectBanUnlockMonster.Contains(dataSelectBanMonster.sID))        
            {
                listSelectBanUnlockMonster.Add(dataSelectBanMonster.sID);
            }
            else
            {
                listSelectBanUnlockMonster.Remove(dataSelectBanMonster.sID);
            }
            RefreshMonsterBan(listTempMonsterBan);
            OnUnSelectBanItem();
        }
        else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eRelicBan){
            if (dataSelectBanRelic == null)
            {
                OnUnSelectBanItem();
                return;
            }
            if (!listSelectBanRelic.Contains(dataSelectBanRelic.eKey))        
            {
                if (nMaxBanRelicCnt <= listSelectBanRelic.Count){
                    UIMgr.SetMsg(BData.GetStrings("UI0319"), true, false);
                    return;
                }
                listSelectBanRelic.Add(dataSelectBanRelic.eKey);
            }
            else
            {
                listSelectBanRelic.Remove(dataSelectBanRelic.eKey);
            }
            RefreshRelicBan(listTempRelicBan);
            OnUnSelectBanItem();
        }
        else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockRelicBan){
            if (dataSelectBanRelic == null)
            {
                OnUnSelectBanItem();
                return;
            }
            if (!listSelectBanUnlockRelic.Contains(dataSelectBanRelic.eKey))        
            {
                listSelectBanUnlockRelic.Add(dataSelectBanRelic.eKey);
            }
            else
            {
                listSelectBanUnlockRelic.Remove(dataSelectBanRelic.eKey);
            }
            RefreshRelicBan(listTempRelicBan);
            OnUnSelectBanItem();
        }
        else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eRoomBan){
            if (dataSelectBanRoom == null)
            {
                OnUnSelectBanItem();
                return;
            }
            if (!listSelectBanRoom.Contains(dataSelectBanRoom.eRoomKey))        
            {
                if (nMaxBanRoomCnt <= listSelectBanRoom.Count){
                    UIMgr.SetMsg(BData.GetStrings("UI0319"), true, false);
                    return;
                }
                listSelectBanRoom.Add(dataSelectBanRoom.eRoomKey);
            }
            else
            {
                listSelectBanRoom.Remove(dataSelectBanRoom.eRoomKey);
            }
            RefreshRoomBan(listTempRoomBan);
            OnUnSelectBanItem();
        }
        else if ((pageTitle.State)StateMgr.nowState == pageTitle.State.eUnlockRoomBan){
            if (dataSelectBanRoom == null)
            {
                OnUnSelectBanItem();
                return;
            }
            if (!listSelectBanUnlockRoom.Contains(dataSelectBanRoom.eRoomKey))        
            {
                listSelectBanUnlockRoom.Add(dataSelectBanRoom.eRoomKey);
            }
            else
            {
                listSelectBanUnlockRoom.Remove(dataSelectBanRoom.eRoomKey);
            }
            RefreshRoomBan(listTempRoomBan);
            OnUnSelectBanItem();
        }
    }
    #endregion
    #region Difficulty
    /// <summary>
    /// Shows the difficulty panel with its state from the last visit, since nTempDifficultIdx and
    /// nTempDiff persist between visits.
    /// </summary>
    public void OnDiffSelect()
    {
        goDiffSelect.SetActive(true);
        RefreshDiff();
    }
    /// <summary>
    /// Handle of the running ShowMWChar coroutine, kept so SelectMW can restart it.
    /// </summary>
    Coroutine crMWShow;
    /// <summary>
    /// Drops the Mawang sprite from y 230 to y 140 in about a third of a second, with fTime rising
    /// 3 per unscaled second.
    /// </summary>
    private IEnumerator ShowMWChar()
    {
        RectTransform rt = aniMW.transform as RectTransform;
        rt.anchoredPosition = new Vector2(-420, 230);

        float fTime = 0f;
        float fRate = 0f;
        while (fTime < 1f){
            fTime += Time.unscaledDeltaTime * 3f;
            fRate = Easing.Back.Out(fTime);
            rt.anchoredPosition = new Vector2(-420, 230 - 90 * fRate);
            yield return null;
        }
        // fTime is not clamped, so the last frame can pass the end of the curve. This final
        // assignment pins the sprite exactly at 140.
        rt.anchoredPosition = new Vector2(-420, 140);
        yield break;
    }
    /// <summary>
    /// Moves the selection by nVal and clamps it to the list. For example, with 20 entries at index
    /// 19, +1 stays at 19. The chosen entry's nLevel becomes the working difficulty.
    /// </summary>
    public void ChangeDiff(int nVal)
    {
        nTempDifficultIdx += nVal;
        if (nTempDifficultIdx < 0)nTempDifficultIdx = 0;
        else if (nTempDifficultIdx > listDiffData.Count - 1) nTempDifficultIdx = listDiffData.Count - 1;
        nTempDiff = listDiffData[nTempDifficultIdx].nLevel;
        RefreshDiff();
    }
    /// <summary>
    /// Redraws the difficulty panel for the current entry: the milestone rows of the same type, the
    /// title, the number, the bonus text, the thumbnail and the arrows.
    /// </summary>
    private void RefreshDiff()
    {
        if (nTempDifficultIdx < 0)nTempDifficultIdx = 0;
        if (nTempDiff < 0)nTempDiff = 0;

        // Clears every row before filling. The Right array must be at least as long as the Left
        // array.
        for (int i = 0; i < textDiffDescLeft.Length; i++)
        {
            textDiffDescRight[i].text = string.Empty;
            textDiffDescLeft[i].text = string.Empty;
        }
        string strRight = "\n";
        string strLeft = "\n";
        int nTempIdx = 0;
        // Entry 0 is never a row, and only entries of the current entry's type are listed. Each
        // listed entry takes the next row, so the arrays need as many slots as the largest type
        // has entries.
        for (int i = 0; i < listDiffData.Count; i++)
        {
            if (i == 0){continue;}
            if (listDiffData[i].eType != listDiffData[nTempDifficultIdx].eType){continue;}
            // Rows at or below the working level are white, and higher ones are dark red.
            if (listDiffData[i].nLevel <= nTempDiff)
            {
                textDiffDescRight[nTempIdx].text = "<color='white'>";
                textDiffDescLeft[nTempIdx].text = "<color='white'>";
            }
            else{
                textDiffDescRight[nTempIdx].text = "<color='#7A0000'>";
                textDiffDescLeft[nTempIdx].text = "<color='#7A0000'>";
            }
            textDiffDescRight[nTempIdx].text += listDiffData[i].strDesc + "</color>\n";
            if (listDiffData[nTempDifficultIdx].eType == DifficultType.eNormal){
                textDiffDescLeft[nTempIdx].text += listDiffData[i].nLevel.ToString("N0") + ".</color>\n";
            }
            else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eHard){
                textDiffDescLeft[nTempIdx].text += listDiffData[i].nLevel.ToString("N0") + ".</color>\n";
            }
            else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eOrdeal){
                // Ordeal rows and the ordeal number display nLevel minus 10. For example, level 13
                // shows as 3.
                textDiffDescLeft[nTempIdx].text += (listDiffData[i].nLevel - 10).ToString("N0") + ".</color>\n";
            }
            nTempIdx++;
        }
        if (listDiffData[nTempDifficultIdx].eType == DifficultType.eNormal){
            textDiffTitle.text = BData.GetStrings("UI0191");
        }
        else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eHard){
            textDiffTitle.text = BData.GetStrings("UI0192");
        }
        else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eOrdeal){
            textDiffTitle.text = BData.GetStrings("UI0305");
        }
        if (listDiffData[nTempDifficultIdx].eType == DifficultType.eNormal){
            textDiffNum.text = listDiffData[nTempDifficultIdx].nLevel.ToString("N0");
        }
        else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eHard){
            textDiffNum.text = (listDiffData[nTempDifficultIdx].nLevel).ToString("N0");
        }
        else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eOrdeal){
            textDiffNum.text = (listDiffData[nTempDifficultIdx].nLevel - 10).ToString("N0");
        }
        // The bonus text uses GC.GetDifficultExp for the working level, formatted as a P0
        // percentage.
        textDiffBonusEXP.text = "(" + BData.GetStrings("UI0019") + " " + BData.GetStrings("UI0059") + " " + GC.GetDifficultExp(nTempDiff).ToString("P0") + ")";

        if (listDiffData[nTempDifficultIdx].eType == DifficultType.eNormal){
            imgDiffThumb.sprite = ResourceMgr.GetEtcSprite("level_0");
        }else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eHard){
            imgDiffThumb.sprite = ResourceMgr.GetEtcSprite("level_1");
        }else if (listDiffData[nTempDifficultIdx].eType == DifficultType.eOrdeal){
            imgDiffThumb.sprite = ResourceMgr.GetEtcSprite("level_2");
        }

		// The left arrow is hidden at the first entry.
		goDiffSelectLeft.SetActive(nTempDifficultIdx > 0);
        // The right arrow is usable only while GC.nClearDiff is above the working level. Otherwise
        // the lock overlay appears, and WarnDiffLock covers taps on it.
        btnDiffSelectRight.interactable = nTempDifficultIdx < listDiffData.Count && GC.nClearDiff > nTempDiff;
        goDiffSelectLock.SetActive(!btnDiffSelectRight.interactable);
    }
    public void WarnDiffLock()
    {
        UIMgr.SetMsg(BData.GetStrings("UI0194"), true, false);
    }
    #endregion

    #region NewGame_Continue_Retire
    /// <summary>
    /// Commits the setup to GC.current and starts the run. It clears the stored succession,
    /// container and ban lists, copies in the working selections, passes the battle mode, Mawang,
    /// difficulty, skin and challenge to GC.SetStartData, and loads the defence scene.
    /// </summary>
    public void OnNewGame()
    {
        GC.current.listSuccRoom.Clear();            // 기존 정보를 리셋한다.
        GC.current.listSuccMonster.Clear();         // 기존 정보를 리셋한다.
        GC.current.listSaveRoom.Clear();
        GC.current.listSaveMonster.Clear();
        GC.current.listBanMonster.Clear();          // 기존 정보를 리셋한다.
        GC.current.listBanRelic.Clear();            // 기존 정보를 리셋한다.
        GC.current.listBanUnlockMonster.Clear();    // 기존 정보를 리셋한다.
        GC.current.listBanUnlockRelic.Clear();      // 기존 정보를 리셋한다.
        GC.current.listBanUnlockRoom.Clear();       // 기존 정보를 리셋한다.
        GC.current.listBanRoom.Clear();             // 기존 정보를 리셋한다.

        // A recipe monster is added to succession only once per sID. The second entry with the
        // same sID is skipped, while non-recipe monsters are all added.
        List<short> tempMonList = new List<short>();
        for (int i = 0; i < listSelectMonsterData.Count; i++)
        {
            if (BData.GetUnit(listSelectMonsterData[i].sID).listRecipe.Count > 0){
                if(tempMonList.Contains(listSelectMonsterData[i].sID)){continue;}
                tempMonList.Add(listSelectMonsterData[i].sID);
            }
            GC.current.listSuccMonster.Add(listSelectMonsterData[i]);
        }
        // Room picks get new exp, level and upgrade flag zeroed again on the picked objects
        // themselves before they are stored.
        for (int i = 0; i < listSelectRoomData.Count; i++)
        {
            PlayerAreaData temp = listSelectRoomData[i];
            temp.nNewExp = 0;
            temp.nLevel = 0;
            temp.bRoomUpgrade = false;
            GC.current.listSuccRoom.Add(temp);
        }
        for (int i = 0; i < listSelectSaveMonsterData.Count; i++)
        {
            GC.current.listSaveMonster.Add(listSelectSaveMonsterData[i]);
        }
        for (int i = 0; i < listSelectSaveRoomData.Count; i++)
        {
            GC.current.listSaveRoom.Add(listSelectSaveRoomData[i]);
        }

        GC.current.listBanMonster.AddRange(listSelectBanMonster);
        GC.current.listBanUnlockMonster.AddRange(listSelectBanUnlockMonster);
        GC.current.listBanRelic.AddRange(listSelectBanRelic);
        GC.current.listBanUnlockRelic.AddRange(listSelectBanUnlockRelic);
        GC.current.listBanRoom.AddRange(listSelectBanRoom);
        GC.current.listBanUnlockRoom.AddRange(listSelectBanUnlockRoom);

        // The skin passed in is the one at nMWSkin in the current Mawang's joined skin list.
        GC.SetStartData(eSelectBattleMode ,eSelectedMawang, nTempDiff, listMWSkin[nMWSkin]
                                                , eSelectChallengeKey, nSelectChallengeDiff);
        PlaySoundOneShot("Sword confirm");
		GC.eBattleType = TaskKey.eNone;
		// The first dungeon UI depends on GC.isBossKilled: eStartOption when it is set,
		// eActionCardTree when it is not.
		if (GC.isBossKilled)
        {
            GC.eDungeonUIType = UIActionType.eStartOption;
		}
        else
        {
            GC.eDungeonUIType = UIActionType.eActionCardTree;
		}
        GC.bNewGame = true;
        GC.eLastPower = PowerKey.eNone;
        GC.bLoadDefence = false;

        // 현재 보관서, 안개 패시브 계산 
        GC.RefreshAbsent();
        GC.RefreshRebirthStoreFactor();
		// The achievement check for the chosen Mawang runs right after the scene change is
		// requested.
		UIMgr.ChangeScene("2_Defence", 1f, 2f, Color.black);
        GPGSMgr.single.CheckAchievementMawang(eSelectedMawang);
		return;
    }
    /// <summary>
    /// Resumes the saved run in the defence scene without touching the working lists.
    /// </summary>
    public void OnContinuingGame()
    {
        GC.RefreshMWRebirth();
        PlaySoundOneShot("Sword confirm");
		GC.eDungeonUIType = UIActionType.eActionCardTree;
		GC.bNewGame = false;
        GC.bLoadDefence = false;

        // 삭제 될 예정인 괴물 스킨 관련.. 혹시 리턴타운으로 돈말 경우 처리..
        List<PlayerMonsterData> listPlayerMonsterData = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        // Clears the skin on every monster except the unit that belongs to the current run's
        // Mawang, which keeps its skin.
        for (int i = 0; i < listPlayerMonsterData.Count; i++)
        {
            if (BData.GetUnit(listPlayerMonsterData[i].sID).eUnitType == UnitType.eMawang)
            {
                if (BData.GetMawang(GC.current.eMawang).sMonID != listPlayerMonsterData[i].sID)
                {
                    listPlayerMonsterData[i].eSkinKey = UnitSkinKey.eNone;
                }
            }else{
                listPlayerMonsterData[i].eSkinKey = UnitSkinKey.eNone;
            }
        }

        // 현재 보관서, 안개 패시브 계산
        GC.RefreshAbsent();
        GC.RefreshRebirthStoreFactor();
        GC.RefreshBookDesc();
        UIMgr.ChangeScene("2_Defence", 1f, 2f, Color.black);
    }
    public void OnOption()
    {
        PlaySoundOneShot("Pickup&Clicks114_btClick");
        AddPage("PopupOption");
    }
    public void OnQuit()
    {
        PlaySoundOneShot("Pickup&Clicks114_btClick");
        Application.Quit();
    }
    public void OnDictionary()
    {
        PlaySoundOneShot("Pickup&Clicks114_btClick");
        AddPage("PopupDic");
    }
    public void OnShowAchievement()
	{
		GPGSMgr.single.ShowAchievement();
    }
    public void OnShowLeaderboard()
	{
		GPGSMgr.single.ShowLeaderboard();
    }
    /// <summary>
    /// Opens a yes/no box tagged "Retire". The answer is handled outside this class.
    /// </summary>
    public void OnRetire()
    {
        PlaySoundOneShot("Pickup&Clicks114_btClick");
        GetMsg().SetYesNo("Retire", BData.GetStrings("UI0143"), false);
    }

	/// <summary>
	/// Saves the language index, reloads BData strings, and reloads the title scene so Awake fills
	/// every label again in the new language.
	/// </summary>
	public void OnLanguage(int nLan)
    {
        GC.option.nLanguage = nLan;
        SaveManager.OptionDataSave();
        BData.ReloadString();
        UIMgr.ChangeScene("1_Title", 1f, 2f, Color.black);
    }
    public void OnShowDavilShop()
    {
        AddPage("PopupRebirthStore");
    }
    public void OnShowCloudData()
    {
        AddPage("PopupCloudData");
	}
    public void OnRestorePurchase()
    {

    }
    #endregion

    /// <summary>
    /// Working copies of the six ban lists. Start fills them from GC.current, the ban panels edit
    /// them, and OnNewGame writes them back.
    /// </summary>
    private List<CALMENO.RelicKey> listSelectBanRelic = new List<CALMENO.RelicKey>();
    private List<CALMENO.RelicKey> listSelectBanUnlockRelic = new List<CALMENO.RelicKey>();
    private List<CALMENO.RoomKey> listSelectBanRoom = new List<CALMENO.RoomKey>();
    private List<CALMENO.RoomKey> listSelectBanUnlockRoom = new List<CALMENO.RoomKey>();
    private List<short> listSelectBanMonster = new List<short>();
    private List<short> listSelectBanUnlockMonster = new List<short>();

    // SuccMonster
    [HideInInspector]
    private List<PlayerAreaData> listSelectRoomData = new List<PlayerAreaData>();
    /// <summary>
    /// Container picks for rooms. Start seeds it from GC.current.listSaveRoom, and a room cannot be
    /// in this list and in listSelectRoomData at the same time.
    /// </summary>
    [HideInInspector]
    private List<PlayerAreaData> listSelectSaveRoomData = new List<PlayerAreaData>();
    /// <summary>
    /// Every room a panel can offer: reset copies of the blueprints plus the saved container rooms.
    /// </summary>
    [HideInInspector]
    private List<PlayerAreaData> listAllRoom = new List<PlayerAreaData>();
    /// <summary>
    /// Succession picks for monsters. It and the room succession list stay empty at start and are
    /// cleared by OnNext in challenge mode.
    /// </summary>
    [HideInInspector]
    private List<PlayerMonsterData> listSelectMonsterData = new List<PlayerMonsterData>();
    /// <summary>
    /// Container picks for monsters, seeded from GC.current.listSaveMonster.
    /// </summary>
    [HideInInspector]
    private List<PlayerMonsterData> listSelectSaveMonsterData = new List<PlayerMonsterData>();
    /// <summary>
    /// Every monster a panel can offer: reset copies of the player's monsters plus the saved
    /// container monsters.
    /// </summary>
    [HideInInspector]
    private List<PlayerMonsterData> listAllMonster = new List<PlayerMonsterData>();
    /// <summary>
    /// These four entry points only show the shared monster or room panel and call the matching
    /// refresh. bBack is not read.
    /// </summary>
    public void InitSuccession(bool bBack = false) 
    {
        goMonSucc.SetActive(true);
        RefreshMonSuccession();
    }
    public void InitMonContainer(bool bBack = false)
	{
        goMonSucc.SetActive(true);
        RefreshMonContainer();
   	}
    public void InitRoomContainer(bool bBack = false) 
    {
        goRoomSucc.SetActive(true);
        RefreshRoomContainer();
    }
    public void InitRoomSuccession(bool bBack = false)
    {
        goRoomSucc.SetActive(true);
        RefreshRoomSuccession();
    }
    /// <summary>
    /// Redraws the monster panel as the succession list. Cards are sorted by descending grade, and
    /// only cards already picked for succession are drawn as clicked.
    /// </summary>
    public void RefreshMonSuccession()
    {
        textSuccMonTitle.text = BData.GetStrings("UI0022");
        goSucc.SetActive(true);
        goMonsterSuccScrollPick.SetActive(true);
        for (int i = 0; i < listMonsterSucc.Count; i++){ listMonsterSucc[i].gameObject.SetActive(false); listMonsterSucc[i].itemCard.isClick = false;}
        // In challenge mode, the picker is hidden, the middle message is shown and the counter
        // reads 0 of the cap. OnNext later clears any succession picks.
        if (eSelectBattleMode == BattleMode.eChallenge)
        {
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0350");
            textSuccCnt.text = 0 + "/" + GC.nMaxSuccessionMon.ToString("N0");

            goMonsterSuccScrollPick.SetActive(false);
            return;
        }
        // The empty message appears when there are no candidates, but the loop still runs and
        // simply draws nothing.
        if (listAllMonster.Count == 0){
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0335");
        }
        
        List<PlayerMonsterData> tempData = new List<PlayerMonsterData>();
        tempData.AddRange(listAllMonster);
        // Sorts a copy by descending byGrade, so listAllMonster keeps its original order.
        tempData.Sort((x, y) =>
        {
            if (x.byGrade > y.byGrade)
                return -1;
            else if (x.byGrade < y.byGrade)
                return 1;
            return 0;
        });
        
        for (int i = 0; i < tempData.Count; i++)
        {
            // 선택된 정보가 없으면 0, 승계 리스트에 있으면 1, 보관함 리스트에 있으면 2
            int nSelctIdx = 0;
            if (listSelectMonsterData.Contains(tempData[i]))nSelctIdx = 1;
            else if (listSelectSaveMonsterData.Contains(tempData[i]))nSelctIdx = 2;
            
            ScrollItemSuccPlayerMon item = nextSuccCard;
            item.InitItem(tempData[i], nSelctIdx);
            if (nSelctIdx == 1){item.itemCard.isClick = true;}
        }
        textSuccCnt.text = listSelectMonsterData.Count + "/" + GC.nMaxSuccessionMon.ToString("N0");
    }
    /// <summary>
    /// Same panel as succession, drawn in container mode. It has no challenge branch, so containers
    /// can still be filled in challenge mode. Only cards already in the container list are drawn as
    /// clicked.
    /// </summary>
    public void RefreshMonContainer()
    {
        textSuccMonTitle.text = BData.GetStrings("UI0325");
        goSave.SetActive(true);
        goMonsterSuccScrollPick.SetActive(true);
        if (listAllMonster.Count == 0){
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0335");
        }
        for (int i = 0; i < listMonsterSucc.Count; i++){listMonsterSucc[i].gameObject.SetActive(false); listMonsterSucc[i].itemCard.isClick = false;}
        List<PlayerMonsterData> tempData = new List<PlayerMonsterData>();
        tempData.AddRange(listAllMonster);
        tempData.Sort((x, y) =>
        {
            if (x.byGrade > y.byGrade)
                return -1;
            else if (x.byGrade < y.byGrade)
                return 1;
            return 0;
        });

        for (int i = 0; i < tempData.Count; i++)
        {
            // 선택된 정보가 없으면 0, 승계 리스트에 있으면 1, 보관함 리스트에 있으면 2
            int nSelctIdx = 0;
            if (listSelectMonsterData.Contains(tempData[i]))nSelctIdx = 1;
            else if (listSelectSaveMonsterData.Contains(tempData[i]))nSelctIdx = 2;
            
            ScrollItemSuccPlayerMon item = nextSuccCard;
            item.InitItem(tempData[i], nSelctIdx);
            if (nSelctIdx == 2){item.itemCard.isClick = true;}
        }

        // The container counter compares against GC.nMaxMonsterContainer.
        textSaveCnt.text = listSelectSaveMonsterData.Count + "/" + GC.nMaxMonsterContainer.ToString("N0");
    }
    /// <summary>
    /// Redraws the room panel as the succession list. eNone and shrine rooms are dropped, and the
    /// rest are sorted by the descending byGrade of their BData room entry.
    /// </summary>
    public void RefreshRoomSuccession()
    {
        textSuccRoomTitle.text = BData.GetStrings("UI0261");
        goSucc.SetActive(true);
        goRoomSuccScrollPick.SetActive(true);
        for (int i = 0; i < listRoomSucc.Count; i++){listRoomSucc[i].gameObject.SetActive(false); listRoomSucc[i].itemCard.isClick = false;}
        if (eSelectBattleMode == BattleMode.eChallenge)
        {
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0350");
            textSuccCnt.text = 0 + "/" + GC.nMaxSuccessionRoom.ToString("N0");

            goRoomSuccScrollPick.SetActive(false);
            return;
        }
        if (listAllRoom.Count == 0){
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0336");
        }
        List<PlayerAreaData> tempData = new List<PlayerAreaData>();
        for (int i = 0; i < listAllRoom.Count; i++)
        {
            if (listAllRoom[i].eRoomID == RoomKey.eNone || listAllRoom[i].eRoomID == RoomKey.eNone)continue;
            if (BData.GetRoom(listAllRoom[i].eRoomID).eRoomType == RoomType.eShrine) continue;
            tempData.Add(listAllRoom[i]);
        }
        // The sort reads grade from BData per comparison rather than from the player data.
        tempData.Sort((x, y) =>
        {
            int rtA = BData.GetRoom(x.eRoomID).byGrade;
            int rtB = BData.GetRoom(y.eRoomID).byGrade;
            if (rtA > rtB)
                return -1;
            else if (rtA < rtB)
                return 1;
            return 0;
        });
        for (int i = 0; i < tempData.Count; i++)
        {
            // 선택된 정보가 없으면 0, 승계 리스트에 있으면 1, 보관함 리스트에 있으면 2
            int nSelctIdx = 0;
            if (listSelectRoomData.Contains(tempData[i]))nSelctIdx = 1;
            else if (listSelectSaveRoomData.Contains(tempData[i]))nSelctIdx = 2;
            
            ScrollItemSuccPlayerRoom item = nextRoomSuccCard;
            item.InitItem(tempData[i], nSelctIdx);
            if (nSelctIdx == 1){item.itemCard.isClick = true;}
        }
        textSuccCnt.text = listSelectRoomData.Count + "/" + GC.nMaxSuccessionRoom.ToString("N0");
    }
    /// <summary>
    /// Room container version. It uses the same filter and sort, marks container picks as clicked,
    /// and has no challenge branch.
    /// </summary>
    public void RefreshRoomContainer()
    {
        textSuccRoomTitle.text = BData.GetStrings("UI0326");
        goSave.SetActive(true);
        goRoomSuccScrollPick.SetActive(true);
        if (listAllRoom.Count == 0){
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0336");
        }
        for (int i = 0; i < listRoomSucc.Count; i++){listRoomSucc[i].gameObject.SetActive(false); listRoomSucc[i].itemCard.isClick = false;}

        List<PlayerAreaData> tempData = new List<PlayerAreaData>();
        for (int i = 0; i < listAllRoom.Count; i++)
        {
            if (listAllRoom[i].eRoomID == RoomKey.eNone || listAllRoom[i].eRoomID == RoomKey.eNone)continue;
            if (BData.GetRoom(listAllRoom[i].eRoomID).eRoomType == RoomType.eShrine) continue;
            tempData.Add(listAllRoom[i]);
        }
        tempData.Sort((x, y) =>
        {
            int rtA = BData.GetRoom(x.eRoomID).byGrade;
            int rtB = BData.GetRoom(y.eRoomID).byGrade;
            if (rtA > rtB)
                return -1;
            else if (rtA < rtB)
                return 1;
            return 0;
        });

        for (int i = 0; i < tempData.Count; i++)
        {
            // 선택된 정보가 없으면 0, 승계 리스트에 있으면 1, 보관함 리스트에 있으면 2
            int nSelctIdx = 0;
            if (listSelectRoomData.Contains(tempData[i]))nSelctIdx = 1;
            else if (listSelectSaveRoomData.Contains(tempData[i]))nSelctIdx = 2;
            
            ScrollItemSuccPlayerRoom item = nextRoomSuccCard;
            item.InitItem(tempData[i], nSelctIdx);
            if (nSelctIdx == 2){item.itemCard.isClick = true;}
        }

        textSaveCnt.text = listSelectSaveRoomData.Count + "/" + GC.nMaxRoomContainer.ToString("N0");
    }
    /// <summary>
    /// The card waiting for an answer to the CancelSaveMon yes/no box. It is set only while that
    /// box is open.
    /// </summary>
    [HideInInspector]
    public ScrollItemSuccPlayerMon itemTempSuccMon;
    /// <summary>
    /// Toggles a monster card in the list for the current step, succession or container. A monster
    /// can sit in only one of the two lists. Moving it across asks for confirmation first unless
    /// bSkip is true, in which case it is taken out of the other list silently. The card's state
    /// and both counters are then redrawn.
    /// </summary>
    public void SelectSuccMon(ScrollItemSuccPlayerMon item, bool bSkip = false)
    {
        if (item == null) return;
        // Clears the pending card up front, so only a call that opens a new yes/no box leaves one
        // stored.
        itemTempSuccMon = null;
        bool bSel = false;
        if (StateMgr.nowState.Equals(pageTitle.State.eMonSucc))
        {
            if (listSelectMonsterData.Contains(item.data))
            {
                listSelectMonsterData.Remove(item.data);
            }
            else 
            {                
                // The cap is checked only when adding. With a cap of 2 and 2 picked, a third pick
                // just shows the message.
                if (listSelectMonsterData.Count >= GC.nMaxSuccessionMon)
                {
                    UIMgr.SetMsg(BData.GetStrings("UI0218"), true, false);
                    return;
                }
                // A recipe monster cannot be picked twice under the same sID, even when the two
                // entries are different objects.
                if (BData.GetUnit(item.data.sID).listRecipe.Count > 0)
                {
                    for (int i = 0; i < listSelectMonsterData.Count; i++)
                    {
                        if (item.data.sID == listSelectMonsterData[i].sID)
                        {
                            UIMgr.SetMsg(BData.GetStrings("UI0367"), true, false);
                            return;
                        }
                    }
                }
                // If the monster is already in the container list, the call either moves it
                // (bSkip) or stores the card and asks before anything changes.
                if (listSelectSaveMonsterData.Contains(item.data))
                {
                    if (bSkip){
                        listSelectSaveMonsterData.Remove(item.data);
                    }
                    else{
                        itemTempSuccMon = item;
                        UIMgr.SetYesOrNo("CancelSaveMon", BData.GetStrings("UI0338"), false);
                        return;
                    }                
                }
                PlaySoundOneShot("DropBones01_selectCard");
				listSelectMonsterData.Add(item.data);
            }
            // True when the card ended up in the list being edited, which decides whether it is
            // drawn as clicked.
            bSel = listSelectMonsterData.Contains(item.data);
        }
        else if (StateMgr.nowState.Equals(pageTitle.State.eMonContainer))
        {
            // Container mode mirrors succession, with the container cap and no recipe check.
            if (listSelectSaveMonsterData.Contains(item.data))
            {
                listSelectSaveMonsterData.Remove(item.data);
            }
            else 
            {                
                if (listSelectSaveMonsterData.Count >= GC.nMaxMonsterContainer)
                {
                    UIMgr.SetMsg(BData.GetStrings("UI0312"), true, false);
                    return;
                }
                if (listSelectMonsterData.Contains(item.data))
                {
                    if (bSkip){
                        listSelectMonsterData.Remove(item.data);
                    }
                    else{
                        itemTempSuccMon = item;
                        UIMgr.SetYesOrNo("CancelSaveMon", BData.GetStrings("UI0337"), false);
                        return;
                    }
                }
                PlaySoundOneShot("DropBones01_selectCard");
				listSelectSaveMonsterData.Add(item.data);
            }
            bSel = listSelectSaveMonsterData.Contains(item.data);
        }
        // 선택된 정보가 없으면 0, 승계 리스트에 있으면 1, 보관함 리스트에 있으면 2
        int nSelectIdx = 0;
        if (listSelectMonsterData.Contains(item.data))nSelectIdx = 1;
        else if (listSelectSaveMonsterData.Contains(item.data))nSelectIdx = 2;

        // After any change, the card's state is 1 for succession, 2 for container, and 0
        // otherwise.
        item.SetState(nSelectIdx);
        item.itemCard.isClick = bSel;
        textSuccCnt.text = listSelectMonsterData.Count + "/" + GC.nMaxSuccessionMon.ToString("N0");
        textSaveCnt.text = listSelectSaveMonsterData.Count + "/" + GC.nMaxMonsterContainer.ToString("N0");
    }
    /// <summary>
    /// One-argument form that checks for null and always asks before moving a card between lists.
    /// </summary>
    public void SelectSuccMon(ScrollItemSuccPlayerMon item)
    {
        if (item == null) return;
        SelectSuccMon(item, false);
    }
    /// <summary>
    /// The room card waiting for an answer to the CancelSaveRoom yes/no box.
    /// </summary>
    [HideInInspector]
    public ScrollItemSuccPlayerRoom itemTempSuccRoom;
    /// <summary>
    /// Room version of SelectSuccMon, with the same list exclusivity, confirmation and caps. It has
    /// no duplicate-recipe check.
    /// </summary>
    public void SelectSuccRoom(ScrollItemSuccPlayerRoom item, bool bSkip = false)
    {   
        if (item == null) return;
        itemTempSuccRoom = null;
        bool bSel = false;
        if (StateMgr.nowState.Equals(pageTitle.State.eRoomSucc))
        {
            if (listSelectRoomData.Contains(item.data))
            {
                listSelectRoomData.Remove(item.data);
            }
            else
            {
                if (listSelectRoomData.Count >= GC.nMaxSuccessionRoom)
                {
                    UIMgr.SetMsg(BData.GetStrings("UI0260"), true, false);
                    return;
                }
                if (listSelectSaveRoomData.Contains(item.data))
                {
                    if (bSkip){
                        listSelectSaveRoomData.Remove(item.data);
                    }
                    else{
                        itemTempSuccRoom = item;
                        UIMgr.SetYesOrNo("CancelSaveRoom", BData.GetStrings("UI0338"), false);
                        return;
                    }                
                }
                PlaySoundOneShot("DropBones01_selectCard");
				listSelectRoomData.Add(item.data);
            }
            bSel = listSelectRoomData.Contains(item.data);
        }
        else if (StateMgr.nowState.Equals(pageTitle.State.eRoomContainer))
        {
            if (listSelectSaveRoomData.Contains(item.data))
            {
                listSelectSaveRoomData.Remove(item.data);
            }
            else
            {
                if (listSelectSaveRoomData.Count >= GC.nMaxRoomContainer)
                {
                    UIMgr.SetMsg(BData.GetStrings("UI0312"), true, false);
                    return;
                }
                if (listSelectRoomData.Contains(item.data))
                {
                    if (bSkip){
                        listSelectRoomData.Remove(item.data);
                    }
                    else{
                        itemTempSuccRoom = item;
                        UIMgr.SetYesOrNo("CancelSaveRoom", BData.GetStrings("UI0337"), false);
                        return;
                    }
                }
                PlaySoundOneShot("DropBones01_selectCard");
				listSelectSaveRoomData.Add(item.data);
            }
            bSel = listSelectSaveRoomData.Contains(item.data);
        }
        // 선택된 정보가 없으면 0, 승계 리스트에 있으면 1, 보관함 리스트에 있으면 2
        int nSelectIdx = 0;
        if (listSelectRoomData.Contains(item.data))nSelectIdx = 1;
        else if (listSelectSaveRoomData.Contains(item.data))nSelectIdx = 2;

        item.SetState(nSelectIdx);
        item.itemCard.isClick = bSel;
        textSuccCnt.text = listSelectRoomData.Count + "/" + GC.nMaxSuccessionRoom.ToString("N0");
        textSaveCnt.text = listSelectSaveRoomData.Count + "/" + GC.nMaxRoomContainer.ToString("N0");
    }
    /// <summary>
    /// One-argument form that always asks before moving a room between lists.
    /// </summary>
    public void SelectSuccRoom(ScrollItemSuccPlayerRoom item)
    {
        if (item == null) return;
        SelectSuccRoom(item, false);
    }


    #region Language
    /// <summary>
    /// The language picker on the main menu. The button position and the row tints follow
    /// isShowLanguageList and the saved language index.
    /// </summary>
    [Header("Language")]
    public Button LanguageButton;
    public GameObject goLanguageList;
    public Image[] ImagelanguageList;

    public Color LanguageListDefaultColor;
    public Color LanguageListSelectColor;
    /// <summary>
    /// Starts hidden, and each button press flips it.
    /// </summary>
    bool isShowLanguageList = false;

    public void OnclickLanuageButton()
    {
        isShowLanguageList = !isShowLanguageList;
        SettingLanguage();
    }
    /// <summary>
    /// Shows or hides the list and moves the button to y 65 when open or y −135 when closed. The
    /// row whose index equals GC.option.nLanguage gets the select colour, and every other row gets
    /// the default.
    /// </summary>
    void SettingLanguage()
    {
        if(isShowLanguageList)
        {//언어 목록 보이기            
            goLanguageList.SetActive(true);
            LanguageButton.transform.localPosition = new Vector2(10,65);
        }
        else
        {//언어 보이지 않기
            goLanguageList.SetActive(false);
            LanguageButton.transform.localPosition = new Vector2(10,-135);
        }

        for (int i = 0; i < ImagelanguageList.Length; i++)
        {
            if(i == GC.option.nLanguage)
            {                
                ImagelanguageList[i].color = LanguageListSelectColor;
            }
            else
            {
                ImagelanguageList[i].color = LanguageListDefaultColor;
            }
        }
    }

    #endregion
    #region Skin

    /// <summary>
    /// True when the selected Mawang's unit is in BData.listUnlockMawang. OnNext blocks leaving
    /// character select without it.
    /// </summary>
    private bool isUnlockedChar {
        get { return BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(eSelectedMawang).sMonID)); }
    }
    /// <summary>
    /// A skin counts as owned if it is the Mawang's default skin or appears in
    /// GC.current.listUnlockUnitSkin.
    /// </summary>
    private bool isUnlockedSkin {
        get {
            UnitSkinData skin = BData.GetUnitSkinData(listMWSkin[nMWSkin]);
            MawangData mawang = BData.GetMawang(eSelectedMawang);
            return mawang.eDefSkinKey == skin.eKey || GC.current.listUnlockUnitSkin.Contains(skin.eKey);
        }
    }
    /// <summary>
    /// These read the source lists behind the joined skin list to tell preview and sale skins
    /// apart.
    /// </summary>
    private bool isPreviewSkin {
        get { return BData.GetMawang(eSelectedMawang).listPreviewSkin.Contains(listMWSkin[nMWSkin]); }
    }
    private bool isSaleSkin {
        get { return BData.GetMawang(eSelectedMawang).listSaleSkin.Contains(listMWSkin[nMWSkin]); }
    }

    /// <summary>
    /// Moves the skin index by nVal (−1, 0 or +1 from the arrows) and applies the new skin. It
    /// records the skin in dictMWSkin, loads the "&lt;controller&gt;_UI" animator, shows the skin
    /// name, and redraws the lock state and icons. It does not clamp, and relies on the arrows the
    /// setter hides at the ends.
    /// </summary>
    public void SelectSkin(int nVal)
    {
        nMWSkin += nVal;
        dictMWSkin[eSelectedMawang] = listMWSkin[nMWSkin];
        UnitSkinData skinData = BData.GetUnitSkinData(listMWSkin[nMWSkin]);
        aniMW.runtimeAnimatorController = ResourceMgr.GetUnitController(skinData.strController + "_UI");
        txtMWName.text = skinData.strName;
        RefreshMawangSelectImage();
        RefreshMWListIcon();
    }

    /// <summary>
    /// Shows the Mawang at full colour when both the Mawang and the skin are owned. Otherwise it
    /// greys the image and picks one of three overlays: a buy button for sale skins, or a lock with
    /// text for preview skins and for anything else.
    /// </summary>
    public void RefreshMawangSelectImage()
    {
        bool bUnlockChar = isUnlockedChar;
        bool bUnlockSkin = isUnlockedSkin;
        if (bUnlockChar && bUnlockSkin)
        {
            imgMainMW.color = Color.white;
            goMainMWLock.gameObject.SetActive(false);
            btnSkinSale.gameObject.SetActive(false);
        }
        else
        {
            imgMainMW.color = new Color(0.5f, 0.5f, 0.5f, 1);
            // A sale skin shows the buy button while the skin is not yet unlocked. The button is
            // pressable only when GC.uMaseog covers the price, and the lock overlay stays hidden.
            if(isSaleSkin)
            {
                btnSkinSale.gameObject.SetActive(GC.current.listUnlockUnitSkin.Contains(listMWSkin[nMWSkin]) == false);
                int priceSkin = BData.GetSkinPrice(listMWSkin[nMWSkin]);
                textSkinSalePrice.text = BData.GetSkinPrice(listMWSkin[nMWSkin]).ToString();
                btnSkinSale.interactable = GC.uMaseog >= priceSkin;
                goMainMWLock.gameObject.SetActive(false);
            }
            else if(isPreviewSkin)
            {
                btnSkinSale.gameObject.SetActive(false);
                goMainMWLock.gameObject.SetActive(true);
                txtMainMWLock.text = BData.GetStrings("UI0197");
            }
            else
            {
                btnSkinSale.gameObject.SetActive(false);
                goMainMWLock.gameObject.SetActive(true);
                txtMainMWLock.text = BData.GetStrings("UI0265");
            }
        }
    }

    #endregion

    /// <summary>
    /// Opens the detail card for a clicked ban item. The card's own button is disabled so clicks on
    /// it do nothing while it is open.
    /// </summary>
    public void OnSelectBanItem(DicItem item)
    {
        goBanDetail.SetActive(true);
        itemBanDetailCard.btnCard.enabled = false;
        InitSelectBanItem(item);
    }

    /// <summary>
    /// Fills the normal-battle preview: rebirth progress, the Mawang and its skin icon, the
    /// difficulty, and one summary row per category whose cap is above 0.
    /// </summary>
    public void InitBattlePreview()
    {
        goBattlePreview.SetActive(true);
        for (int i = 0; i < listBattlePreview.Count; i++){ listBattlePreview[i].gameObject.SetActive(false);}

        // 제수행 포인트
        float fUserRebirthExp = (float)GC.nUserRebirthExp / (float)GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv);
        textBattlePreviewUserRebirth.text = BData.GetStrings("UI0019") + "Lv." + (GC.nUserRebirthLv + 1) + " (" + fUserRebirthExp.ToString("P0") + ")";

        // 마왕, 마왕 레벨 정보
        textBattlePreviewMWLv.text = BData.GetMawang(eSelectedMawang).strName + "\nLv." + (GC.nRebirthLv + 1);
        imgBattlePreviewMWIcon.sprite = BData.GetUnitSkinData(dictMWSkin[eSelectedMawang]).imgIcon;

        // 전투 선택 난이도
        if (BData.GetDifficultData(nTempDiff).eType == DifficultType.eNormal){
            // Normal shows only the title, hard adds the level, and ordeal adds the level minus
            // 10, each with its thumbnail.
            textBattlePreviewDifficult.text = BData.GetStrings("UI0191");
            imgBattlePreviewDiffIcon.sprite = ResourceMgr.GetEtcSprite("level_0");
        }
        else if (BData.GetDifficultData(nTempDiff).eType == DifficultType.eHard){
            textBattlePreviewDifficult.text = BData.GetStrings("UI0192") + " " + (nTempDiff).ToString("N0");
            imgBattlePreviewDiffIcon.sprite = ResourceMgr.GetEtcSprite("level_1");
        }
        else if (BData.GetDifficultData(nTempDiff).eType == DifficultType.eOrdeal){
            textBattlePreviewDifficult.text = BData.GetStrings("UI0305") + " " + (nTempDiff - 10).ToString("N0");
            imgBattlePreviewDiffIcon.sprite = ResourceMgr.GetEtcSprite("level_2");
        }

        textBattlePreviewDifficult.text += "\n(" + BData.GetStrings("UI0019") + " " + BData.GetStrings("UI0059") + " " + GC.GetDifficultExp(nTempDiff).ToString("P0") + ")";
        // Each row comes from the pool. For example, with a monster succession cap of 2 and a room
        // cap of 0, the "Succ" row still appears because one of the two caps is above 0.
        if (GC.nMaxSuccessionMon > 0 || GC.nMaxSuccessionRoom > 0){ ScrollItemBattlePreview item = nextBattlePreview; item.Init("Succ", GC.nMaxSuccessionMon, listSelectMonsterData, GC.nMaxSuccessionRoom, listSelectRoomData, 0, new List<CALMENO.RelicKey>()); }
        if (GC.nMaxMonsterContainer > 0 || GC.nMaxRoomContainer > 0){ScrollItemBattlePreview item = nextBattlePreview; item.Init("Container", GC.nMaxMonsterContainer, listSelectSaveMonsterData, GC.nMaxRoomContainer, listSelectSaveRoomData, 0, new List<CALMENO.RelicKey>()); }
        if (GC.nMaxBanMonster > 0 || GC.nMaxBanRelic > 0 || GC.nMaxBanRoom > 0){ScrollItemBattlePreview item = nextBattlePreview; item.Init("Ban", GC.nMaxBanMonster, listSelectBanMonster, GC.nMaxBanRoom, listSelectBanRoom, GC.nMaxBanRelic, listSelectBanRelic);}
    }
    /// <summary>
    /// Advances the flow after checking the current step. If StateMgr is not set up, it rebuilds it
    /// and redraws the current step instead of moving. Some steps block, reshape the flow or start
    /// the game rather than moving to nextState.
    /// </summary>
    public void OnNext(bool bSkip = false)
    {
        if (StateMgr.isInit == false) { InitState(); SetPanel((State)StateMgr.nowState); return; }
        // Entering challenge mode with succession picks clears them and tells the player. The step
        // still advances.
        if ((State)StateMgr.nowState == State.eRoomSucc && eSelectBattleMode == BattleMode.eChallenge)
        {
            if (listSelectRoomData.Count > 0)
            {
                UIMgr.SetMsg(BData.GetStrings("UI0352"), true, false);
                listSelectRoomData.Clear();
            }
        }
        if ((State)StateMgr.nowState == State.eMonSucc && eSelectBattleMode == BattleMode.eChallenge)
        {
            if (listSelectMonsterData.Count > 0)
            {
                UIMgr.SetMsg(BData.GetStrings("UI0351"), true, false);
                listSelectMonsterData.Clear();
            }
        }
        // 선택된 전투타입이 없을 시 다음 버튼 비활성화
        if ((State)StateMgr.nowState == State.eSelectBattleMode)
        {
            // Leaving battle-mode selection reshapes the steps. Normal adds difficulty and battle
            // preview and drops the challenge steps. Challenge does the reverse and adds
            // eBattleModeList with eSelectBattleMode as a second argument.
            if (eSelectBattleMode == BattleMode.eNone) { return; }
            if (eSelectBattleMode == BattleMode.eNormal){
                StateMgr.RemoveState(State.eBattleModeList);
                StateMgr.RemoveState(State.eChallengeBattlePreview);
                StateMgr.AddState(State.eDifficult);
                StateMgr.AddState(State.eBattlePreview);
            }else if (eSelectBattleMode == BattleMode.eChallenge){
                StateMgr.RemoveState(State.eDifficult);
                StateMgr.RemoveState(State.eBattlePreview);
                StateMgr.AddState(State.eBattleModeList, State.eSelectBattleMode);
                StateMgr.AddState(State.eChallengeBattlePreview);
            }
        }
        // Character select needs both the Mawang and the skin owned. A locked Mawang with an owned
        // skin gets a message, and the other blocked cases return without one.
        if ((State)StateMgr.nowState == State.eCharSelect){
            if(isUnlockedChar == false)
            {
                if (isUnlockedSkin){UIMgr.SetMsg(BData.GetStrings("UI0366"), true, false);}
                return;
            }
            if(isUnlockedSkin == false){return;}            
        }

        // Difficulty also refuses to advance without an unlocked Mawang.
        if ((State)StateMgr.nowState == State.eDifficult){
            if(eSelectedMawang == CALMENO.MawangKey.eNone){return;}
            if (eSelectedMawang != MawangKey.eNone && BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(eSelectedMawang).sMonID)) == false){return;}
        }

        // Normal preview starts the game at once only when every category is full or has no cap.
        // For example, with a monster succession cap of 3 and 1 picked, it opens
        // PopupBattleConfirm with ("SuccMon", 3, 1) and a line for every other unfilled category.
        if ((State)StateMgr.nowState == State.eBattlePreview)
        {
            bool bCheck = false;
            int nMaxSuccMon = GC.nMaxSuccessionMon, nMaxSuccRoom = GC.nMaxSuccessionRoom;
            int nMaxConMon = GC.nMaxMonsterContainer, nMaxConRoom = GC.nMaxRoomContainer;
            int nMaxBanMon = GC.nMaxBanMonster, nMaxBanRel = GC.nMaxBanRelic, nMaxBanRom = GC.nMaxBanRoom;
            // The succession and container checks also need candidates. With no monsters or rooms,
            // those unfilled caps do not trigger the confirm popup.
            if(listAllMonster.Count > 0 && nMaxSuccMon > 0 && nMaxSuccMon > listSelectMonsterData.Count){bCheck = true;}
            else if(listAllRoom.Count > 0 && nMaxSuccRoom > 0 && nMaxSuccRoom > listSelectRoomData.Count){bCheck = true;}
            else if(listAllMonster.Count > 0 && nMaxConMon > 0 && nMaxConMon > listSelectSaveMonsterData.Count){bCheck = true;}
            else if(listAllRoom.Count > 0 &&nMaxConRoom > 0 && nMaxConRoom > listSelectSaveRoomData.Count){bCheck = true;}
            else if(nMaxBanMon > 0 && nMaxBanMon > listSelectBanMonster.Count){bCheck = true;}
            else if(nMaxBanRel > 0 && nMaxBanRel > listSelectBanRelic.Count){bCheck = true;}
            else if(nMaxBanRom > 0 && nMaxBanRom > listSelectBanRoom.Count){bCheck = true;}
            
            if (bCheck)
            {
                PopupBattleConfirm pBattleConfirm = UIMgr.AddPage("PopupBattleConfirm") as PopupBattleConfirm;
                if(nMaxSuccMon > 0 && nMaxSuccMon > listSelectMonsterData.Count){pBattleConfirm.Init("SuccMon", nMaxSuccMon, listSelectMonsterData.Count);}
                if(nMaxSuccRoom > 0 && nMaxSuccRoom > listSelectRoomData.Count){pBattleConfirm.Init("SuccRoom", nMaxSuccRoom, listSelectRoomData.Count);}
                if(nMaxConMon > 0 && nMaxConMon > listSelectSaveMonsterData.Count){pBattleConfirm.Init("MonContainer", nMaxConMon, listSelectSaveMonsterData.Count);}
                if(nMaxConRoom > 0 && nMaxConRoom > listSelectSaveRoomData.Count){pBattleConfirm.Init("RoomContainer", nMaxConRoom, listSelectSaveRoomData.Count);}
                if(nMaxBanMon > 0 && nMaxBanMon > listSelectBanMonster.Count){pBattleConfirm.Init("MonsterBan", nMaxBanMon, listSelectBanMonster.Count);}
                if(nMaxBanRel > 0 && nMaxBanRel > listSelectBanRelic.Count){pBattleConfirm.Init("RelicBan", nMaxBanRel, listSelectBanRelic.Count);}
                if(nMaxBanRom > 0 && nMaxBanRom > listSelectBanRoom.Count){pBattleConfirm.Init("RoomBan", nMaxBanRom, listSelectBanRoom.Count);}
            }
            else{OnNewGame();}
            return;
        }
        // Challenge preview checks only the containers and the monster ban, which are its only
        // categories.
        if ((State)StateMgr.nowState == State.eChallengeBattlePreview)
        {
            bool bCheck = false;
            int nMaxConMon = GC.nMaxMonsterContainer, nMaxConRoom = GC.nMaxRoomContainer;
            int nMaxBanMon = GC.nMaxBanMonster;
            if(listAllMonster.Count > 0 && nMaxConMon > 0 && nMaxConMon > listSelectSaveMonsterData.Count){bCheck = true;}
            else if(listAllRoom.Count > 0 && nMaxConRoom > 0 && nMaxConRoom > listSelectSaveRoomData.Count){bCheck = true;}
            else if(nMaxBanMon > 0 && nMaxBanMon > listSelectBanMonster.Count){bCheck = true;}
            
            if (bCheck)
            {
                PopupBattleConfirm pBattleConfirm = UIMgr.AddPage("PopupBattleConfirm") as PopupBattleConfirm;
                if(nMaxConMon > 0 && nMaxConMon > listSelectSaveMonsterData.Count){pBattleConfirm.Init("MonContainer", nMaxConMon, listSelectSaveMonsterData.Count);}
                if(nMaxConRoom > 0 && nMaxConRoom > listSelectSaveRoomData.Count){pBattleConfirm.Init("RoomContainer", nMaxConRoom, listSelectSaveRoomData.Count);}
                if(nMaxBanMon > 0 && nMaxBanMon > listSelectBanMonster.Count){pBattleConfirm.Init("MonsterBan", nMaxBanMon, listSelectBanMonster.Count);}
            }
            else{OnNewGame();}
            return;
        }
        // Any other step simply moves to StateMgr's next step.
        SetPanel((State)StateMgr.nextState);
    }
    /// <summary>
    /// Moves to StateMgr's back step, or rebuilds and redraws when it is not set up.
    /// </summary>
    public void OnBack()
    {
        if (StateMgr.isInit == false) { InitState(); SetPanel((State)StateMgr.nowState); return; }
        SetPanel((State)StateMgr.backState);
    }
    /// <summary>
    /// Decides which steps exist. Main, character select and battle mode are always present.
    /// Succession, container and plain ban steps appear only when their GC cap is above 0, and
    /// unlock ban steps only when there are unlocked items to ban. Difficulty and battle preview
    /// come last.
    /// </summary>
    public void InitState()
    {
        // Unit and room counts leave out recipe entries, matching the filter that hides them from
        // the unlock ban grids. If every unlocked unit has a recipe, eUnlockMonsterBan is left
        // out.
        int nUnlockMonCnt = GC.current.listUnlockUnit.Count;
		for (int i = 0; i < GC.current.listUnlockUnit.Count; i++)
        {
			if (BData.GetUnit(GC.current.listUnlockUnit[i]).listRecipe.Count > 0){nUnlockMonCnt--;}
		}
        int nUnlockRoomCnt = GC.current.listUnlockRoom.Count;
        for (int i = 0; i < GC.current.listUnlockRoom.Count; i++)
        {
			if (BData.GetRoom(GC.current.listUnlockRoom[i]).listRecipe.Count > 0){nUnlockRoomCnt--;}
		}
        
        List<State> listActiveState = new List<State>();
        listActiveState.Add(State.eMain);
        listActiveState.Add(State.eCharSelect);
        listActiveState.Add(State.eSelectBattleMode);
        if(GC.nMaxSuccessionMon > 0){listActiveState.Add(State.eMonSucc);}
        if(GC.nMaxMonsterContainer > 0){listActiveState.Add(State.eMonContainer);}
        if(GC.nMaxSuccessionRoom > 0){listActiveState.Add(State.eRoomSucc);}
        if(GC.nMaxRoomContainer > 0){listActiveState.Add(State.eRoomContainer);}
        if(GC.nMaxBanMonster > 0){listActiveState.Add(State.eMonsterBan);}
        if(nUnlockMonCnt > 0){listActiveState.Add(State.eUnlockMonsterBan);}
        if(GC.nMaxBanRelic > 0){listActiveState.Add(State.eRelicBan);}
        if(GC.current.listUnlockRelic.Count > 0){listActiveState.Add(State.eUnlockRelicBan);}
        if(GC.nMaxBanRoom > 0){listActiveState.Add(State.eRoomBan);}
        if(nUnlockRoomCnt > 0){listActiveState.Add(State.eUnlockRoomBan);}
        listActiveState.Add(State.eDifficult);
        listActiveState.Add(State.eBattlePreview);
        StateMgr.Init(listActiveState);
    }
    public void SetPanel(State state)
    {
        // Every step starts from a blank screen and the scroll sound. Most cases then show Back
        // and Next before calling the panel's fill method. Preview steps show Start instead of
        // Next.
        this.ResetMenu();
        PlaySoundOneShot("DropScroll02");
        switch (state)
        {
            case State.eMain:
                this.OnMainMenu();
                break;
            case State.eCharSelect:
                goBack.SetActive(true);
                goNext.SetActive(true);
                OnCharSelect();
                break;
            case State.eDifficult:
				this.goBack.SetActive(true);
                this.goNext.SetActive(true);
				this.OnDiffSelect();
                break;
            // All six ban steps share one panel. OnBanList picks the data from the current state.
            case State.eMonsterBan:
            case State.eUnlockMonsterBan:
            case State.eRelicBan:
            case State.eUnlockRelicBan:
            case State.eRoomBan:
            case State.eUnlockRoomBan:
                goBack.SetActive(true);
                goNext.SetActive(true);
                this.OnBanList();
                break;
            case State.eMonSucc:
                this.goBack.SetActive(true);
                goNext.SetActive(true);
                InitSuccession();
                break;
            case State.eRoomSucc:
                this.goBack.SetActive(true);
                goNext.SetActive(true);
                InitRoomSuccession();
                break;
            case State.eBattlePreview:
                goBack.SetActive(true);
                goGameStart.SetActive(true);
                InitBattlePreview();
                break;
            case State.eMonContainer:
                this.goBack.SetActive(true);
                goNext.SetActive(true);
                InitMonContainer();
                break;
            case State.eRoomContainer:
                this.goBack.SetActive(true);
                goNext.SetActive(true);
                InitRoomContainer();
                break;
            case State.eSelectBattleMode:
                goBack.SetActive(true);
                goNext.SetActive(true);
                goSelectBattleMode.SetActive(true);
                // The battle-mode tutorial is shown once per device, tracked by the
                // TutorialBattleMode PlayerPrefs flag.
                if (PlayerPrefs.GetInt("TutorialBattleMode", 0) == 0){
                    ShowTutorialBattleMode();
                    PlayerPrefs.SetInt("TutorialBattleMode", 1);
                }
                break;
            // The challenge list has no Next button. Choosing a challenge moves on through
            // SelectChallenge.
            case State.eBattleModeList:
                goBack.SetActive(true);
                InitBattleModeList(listChallengeData[nChallengeIdx]);
                break;
            case State.eChallengeBattlePreview:
                goBack.SetActive(true);
                goGameStart.SetActive(true);
                InitChallengeBattlePreview();
                break;
        }
    }
    /// <summary>
    /// Fills the challenge preview from the chosen challenge and tier: the Mawang and its skin
    /// icon, the challenge name and thumbnail, a tier tint, and the rule texts sized to fit.
    /// </summary>
    public void InitChallengeBattlePreview()
    {
        goChallengeBattlePreview.SetActive(true);
        textChallengeBattlePreviewMWLv.text = BData.GetMawang(eSelectedMawang).strName + "\nLv." + (GC.nRebirthLv + 1);
        imgChallengeBattlePreviewMWIcon.sprite = BData.GetUnitSkinData(dictMWSkin[eSelectedMawang]).imgIcon;
        ChallengeBattleData cData = BData.GetChallengeBattle(eSelectChallengeKey);
        textSelectChallengeBattleName.text = cData.strName;
        imgSelectChallengeBattleThumb.sprite = cData.thumb;

        // Tiers 0, 1 and 2 each have a tint. Any other value keeps the previous colour.
        if (nSelectChallengeDiff == 0)
        {
            imgSelectChallengeBattleDiff.color = new Color(1f / 255f, 153f / 255f, 70f / 255f, 1f);
        }
        else if (nSelectChallengeDiff == 1)
        {
            imgSelectChallengeBattleDiff.color = new Color(255f / 255f, 174f / 255f, 0f / 255f, 1f);
        }
        else if (nSelectChallengeDiff == 2)
        {
            imgSelectChallengeBattleDiff.color = new Color(255f / 255f, 0f / 255f, 36f / 255f, 1f);
        }

        // The tier text is widened to its preferred width, and the rule text is heightened to its
        // preferred height, so neither is clipped.
        textChallengeBattlePreviewStatDiff.text = GC.GetChallengeBattleDiffiDesc(cData.eKey, nSelectChallengeDiff);
		textChallengeBattlePreviewStatDiff.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textChallengeBattlePreviewStatDiff.preferredWidth);

        string strChallengeBattleRule = GC.GetChallengeBattleDesc(cData.eKey, nSelectChallengeDiff, true, true, true);
        textChallengeBattlePreviewStatDesc.text = strChallengeBattleRule;
        textChallengeBattlePreviewStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeBattlePreviewStatDesc.preferredHeight);
    }
    /// <summary>
    /// Shows one challenge: the arrows at the list ends, its thumbnail, name and description for
    /// the current tier, and a check plus inner mark for each tier GC.CheckChallengeBattleClear
    /// reports as cleared.
    /// </summary>
    public void InitBattleModeList(ChallengeBattleData data)
    {
        goBattleModeList.SetActive(true);

        // The next arrow is visible only before the last entry, and the back arrow only after the
        // first. With 4 challenges at index 3, only back is shown.
        goNextChallenge.SetActive((listChallengeData.Count - 1) >nChallengeIdx);
        goBackChallenge.SetActive(0 < nChallengeIdx);

        PlayerChallengeBattle cBattleData = GC.GetPlayerChallengeBattle(data.eKey);

        // 현재 보여줄 챌린지의 정보 세팅(icon, name, desc)
        imgShowChallengeThumb.sprite = data.thumb;
        textNowChallengeName.text = data.strName;
        string cBattleDescPreview = GC.GetChallengeBattleDesc(data.eKey, nSelectChallengeDiff, true, true, false);
        textNowChallengeDesc.text = cBattleDescPreview;

        goChallengeDiffChkEasy.SetActive(GC.CheckChallengeBattleClear(cBattleData, 0));
        goChallengeDiffChkNormal.SetActive(GC.CheckChallengeBattleClear(cBattleData, 1));
        goChallengeDiffChkHard.SetActive(GC.CheckChallengeBattleClear(cBattleData, 2));

        goChallengeDiffInnerEasy.SetActive(GC.CheckChallengeBattleClear(cBattleData, 0));
        goChallengeDiffInnerNormal.SetActive(GC.CheckChallengeBattleClear(cBattleData, 1));
        goChallengeDiffInnerHard.SetActive(GC.CheckChallengeBattleClear(cBattleData, 2));
    }
    public void NextChallenge()
    {
        if (nChallengeIdx >= listChallengeData.Count) { nChallengeIdx = listChallengeData.Count - 1; }
        else { nChallengeIdx += 1; }
        InitBattleModeList(listChallengeData[nChallengeIdx]);
    }
    public void BackChallenge()
    {
        if (nChallengeIdx < 0) { nChallengeIdx = 0; }
        else { nChallengeIdx -= 1; }
        InitBattleModeList(listChallengeData[nChallengeIdx]);
    }
    /// <summary>
    /// Jump straight to a step from a preview's edit buttons. StateMgr is moved to that step first
    /// so Next and Back continue from there.
    /// </summary>
    public void OnEditMW() { OnEdit(State.eCharSelect); }
    public void OnEditDifficult() { OnEdit(State.eDifficult); }
    public void OnEdit(State state)
    {
        this.StateMgr.SetState(state);
        this.SetPanel(state);
    }
    // Challenge
    public void SelectNormalBattle()
    {
        // Picks normal mode and swaps the frame sprites to show it. The flow itself is reshaped
        // only when OnNext leaves this step.
        eSelectBattleMode = BattleMode.eNormal;
        imgNormalBattleFrame.sprite = ResourceMgr.GetEtcSprite("card1_sel");
        imgChallengeBattleFrame.sprite = ResourceMgr.GetEtcSprite("card1");
        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
    }
    public void SelectChallengeBattle()
    {
        // Challenge mode is refused with a message until GC.nClearDiff reaches 10.
        if(GC.nClearDiff < 10){
            UIMgr.SetMsg(BData.GetStrings("UI0363"), true, false);
            return;
        }
        eSelectBattleMode = BattleMode.eChallenge;
        imgNormalBattleFrame.sprite = ResourceMgr.GetEtcSprite("card1");
        imgChallengeBattleFrame.sprite = ResourceMgr.GetEtcSprite("card1_sel");
        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
    }
    /// <summary>
    /// Placeholder choice that only shows a message.
    /// </summary>
    public void SelectUnknownBattle()
    {
        UIMgr.SetMsg(BData.GetStrings("UI0072"), true, false);
    }
    /// <summary>
    /// Opens the challenge popup at the lowest tier not yet cleared. If tiers 0 and 1 are cleared
    /// but 2 is not, it opens at 2, and it also opens at 2 when all three are cleared.
    /// </summary>
    public void ViewChallengeBattle()
    {
        if (!GC.CheckChallengeBattleClear(listChallengeData[nChallengeIdx].eKey, 0)){
            nSelectChallengeDiff = 0;
        }else if (!GC.CheckChallengeBattleClear(listChallengeData[nChallengeIdx].eKey, 1)){
            nSelectChallengeDiff = 1;
        }else if (!GC.CheckChallengeBattleClear(listChallengeData[nChallengeIdx].eKey, 2)){
            nSelectChallengeDiff = 2;
        }else{
            nSelectChallengeDiff = 2;
        }
        PopupChallengeBattle pChallenge = UIMgr.AddPage("PopupChallengeBattle") as PopupChallengeBattle;
        pChallenge.InitSelectChallenge(listChallengeData[nChallengeIdx].eKey, nSelectChallengeDiff);
    }
    /// <summary>
    /// Stores the chosen challenge and tier, then advances as if Next were pressed.
    /// </summary>
    public void SelectChallenge(CALMENO.ChallengeBattleKey eKey, int nDiff)
    {
        eSelectChallengeKey = eKey;
        nSelectChallengeDiff = nDiff;
        // OnNext runs its step checks against the current state, which is the challenge list when
        // the choice comes from there.
        OnNext(false);
    }
    public void OnEditChallenge()
    {
        OnEdit(State.eBattleModeList);
    }
    /// <summary>
    /// Opens the difficulty popup for the chosen challenge's tier entry. It does nothing before a
    /// challenge is chosen.
    /// </summary>
    public void ViewChallengeDifficult()
    {
        if (eSelectChallengeKey == ChallengeBattleKey.eNone) { return; }
        PopupDifficult pDiff = UIMgr.AddPage("PopupDifficult") as PopupDifficult;
        pDiff.Init(BData.GetChallengeBattle(eSelectChallengeKey).listDifficult[nSelectChallengeDiff], false);
    }
    public void ShowTutorialBattleMode()
    {
        Tutorial.ShowTutorial(CALMENO.TutorialKinds.eBattleMode);
    }

    #region PopupSkin
    /// <summary>
    /// Does nothing when GC.uMaseog is below the skin's price. Otherwise it opens a "BuySkin"
    /// yes/no box whose text has [V1] replaced by the price, [V2] by the skin name and [V3] by
    /// GC.GetReturnMaseogCost of the store item.
    /// </summary>
    public void OnBuySkin()
    {
        if (GC.uMaseog < BData.GetSkinPrice(listMWSkin[nMWSkin]))
            return;

        UIMgr.SetYesOrNo("BuySkin",
            BData.GetStrings("UI0368")
            .Replace("[V1]", BData.GetSkinPrice(listMWSkin[nMWSkin]).ToString("N0"))
            .Replace("[V2]", BData.GetUnitSkinData(listMWSkin[nMWSkin]).strName)
            .Replace("[V3]", GC.GetReturnMaseogCost(BData.GetRebirthStoreSkinIitem(listMWSkin[nMWSkin])).ToString("N0")), false);
    }
    /// <summary>
    /// Buys the skin at the current index. The skin panel is not redrawn here.
    /// </summary>
    public void RealBuySkin()
    {
        GC.BuyUnitSkin(listMWSkin[nMWSkin]);
    }
    #endregion
}
