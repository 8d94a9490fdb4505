/*
 * Converts spreadsheet-style table assets into static lookup dictionaries and derived lists, then
 * serves them through static getters and weighted random pickers. The first instance's Awake runs
 * LoadData, which turns each asset's rows into typed records keyed by enum or id, parsing comma-
 * and slash-separated cells and sentinel text such as "eNone", "None" and "-". After every table
 * is in place it sets bLoaded, rebuilds the unlock and lock lists from each record's lock flag,
 * merges in the unlocks found in GC.current, and updates one room record from store factors. All
 * state is static and shared, so every getter assumes LoadData has completed and that the
 * requested key exists.
 */
using UnityEngine;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// Only one instance keeps its GameObject: once bLoaded is set, any later instance destroys its own
/// object in Awake. The tables live in static fields, so they stay filled after the component that
/// loaded them is gone.
/// </summary>
public class BData : MonoBehaviour 
{
    /// <summary>
    /// Points at the instance whose Awake performed the load; instances destroyed in Awake return
    /// before reaching the assignment, so they never replace it.
    /// </summary>
    public static BData single;

    /// <summary>
    /// LoadData reads only sheets[0] of each of these table assets, except _strings, where every
    /// sheet is read.
    /// </summary>
    public DataBlueprint    _blueprint;
    public DataUnit         _unit;
    public DataSkill        _skill;
    public DataBuff         _buff;
    public DataStrings      _strings;
    /// <summary>
    /// Static copy of the strings asset, taken in LoadData, so that the static ReloadString can
    /// rebuild dictString without an instance.
    /// </summary>
    private static DataStrings _stringXls;

    public DataRoomKind     _roomkind;
    public DataQuest        _quest;
    public DataGoddess      _goddess;
    public DataRebirthStore _rebirthstore;
    public DataAction       _action;
    public DataRelic        _relic;
    public DataEgg          _egg;
    public DataEvent        _event;
    public DataLevelUp      _levelup;
    public DataPower        _power;
    public DataMawang       _mawang;
    public DataStartOption  _startoption;
    public DataEquipment    _equipment;
    public DataMWRebirthChar _mwrebirthchar;
    public DataBossBattle   _bossbattle;
    public DataActionStore  _actionstore;
    public DataDifficult    _difficult;
    public DataRebirthStorePack _rebirthstorepack;
    public DataUnitSkin     _unitskin;
    public DataHeroUpgradeCard _heroupgradecard;
    public DataChallengeBattle _challengebattle;
    public DataBook         _book;

    /// <summary>
    /// Every dictionary is filled with Add, so each table's key column must be unique: a repeated
    /// key makes Add throw ArgumentException and stops LoadData before the later tables are loaded.
    /// </summary>
    public static Dictionary<string, BlueprintData>         dictBlueprint       = new Dictionary<string, BlueprintData>();
    public static Dictionary<short, UnitData>               dictUnit            = new Dictionary<short, UnitData>();
    public static Dictionary<SkillKey, SkillData>           dictSkill           = new Dictionary<SkillKey, SkillData>();
    public static Dictionary<BuffKey, BuffData>             dictBuff            = new Dictionary<BuffKey, BuffData>();
    /// <summary>
    /// Each value holds five texts in fixed order Kor, Jpn, Eng, zhCN, zhTW; GetStrings picks one
    /// of them by index.
    /// </summary>
    public static Dictionary<string, List<string>>          dictString          = new Dictionary<string, List<string>>();

    public static Dictionary<RoomKey, RoomData>             dictRoomKind        = new Dictionary<RoomKey, RoomData>();
    public static Dictionary<QuestType, QuestData>          dictQuest           = new Dictionary<QuestType, QuestData>();
    public static Dictionary<GoddessType, GoddessData>      dictGoddress        = new Dictionary<GoddessType, GoddessData>();
    public static Dictionary<ValueKey, RebirthStoreData>    dictRebirthStore    = new Dictionary<ValueKey, RebirthStoreData>();
    public static Dictionary<TaskKey, ActionData>           dictAction          = new Dictionary<TaskKey, ActionData>();
    public static Dictionary<RelicKey, RelicData>           dictRelic           = new Dictionary<RelicKey, RelicData>();
    public static Dictionary<short, EggData>                dictEgg             = new Dictionary<short, EggData>();
    public static Dictionary<EventKey, EventData>           dictEvent           = new Dictionary<EventKey, EventData>();
    public static Dictionary<ActionStoreKey, ActionStoreData> dictActionStore   = new Dictionary<ActionStoreKey, ActionStoreData>();
    public static Dictionary<LevelUpKey, LevelUpData>       dictLevelUp         = new Dictionary<LevelUpKey, LevelUpData>();

    public static Dictionary<PowerKey, PowerData>           dictPower           = new Dictionary<PowerKey, PowerData>();
    public static Dictionary<MawangKey, MawangData>         dictMawang          = new Dictionary<MawangKey, MawangData>();
    public static Dictionary<EventKey, StartOptionData>     dictStartOption     = new Dictionary<EventKey, StartOptionData>();
    public static Dictionary<short, EquipmentData>          dictEquipment       = new Dictionary<short, EquipmentData>();
    public static Dictionary<MWRebirthKey, MWRebirthCharData> dictMWRebirthChar = new Dictionary<MWRebirthKey, MWRebirthCharData>();
    /// <summary>
    /// Unlike most tables, boss battles are keyed by the row's Cnt number and difficulties by their
    /// Level number, not by an enum.
    /// </summary>
    public static Dictionary<int, BossBattleData>           dictBossBattle      = new Dictionary<int, BossBattleData>();
    public static Dictionary<int, DifficultData>            dictDifficult       = new Dictionary<int, DifficultData>();
    public static Dictionary<ValueKey, RebirthStorePackData>dictRebirthStorePack = new Dictionary<ValueKey, RebirthStorePackData>();
    public static Dictionary<UnitSkinKey, UnitSkinData>     dictUnitSkin        = new Dictionary<UnitSkinKey, UnitSkinData>();
    public static Dictionary<HeroUpgradeKey, HeroUpgradeCardData> dictHeroUpgrade = new Dictionary<HeroUpgradeKey, HeroUpgradeCardData>();
    public static Dictionary<ChallengeBattleKey, ChallengeBattleData> dictChallengeBattle = new Dictionary<ChallengeBattleKey, ChallengeBattleData>();
    public static Dictionary<BookKey, BookData>             dictBook            = new Dictionary<BookKey, BookData>();


    /// <summary>
    /// listBuff and listDebuff are fixed sets written at the end of LoadData, while listTurnBuff
    /// comes from each buff row's Turnbase flag; IsBuff, IsDebuff and IsTurnbaseBuff only test
    /// membership in these lists.
    /// </summary>
    public static List<BuffKey>             listBuff                    = new List<BuffKey>();
    public static List<BuffKey>             listDebuff                  = new List<BuffKey>();
    public static List<BuffKey>             listTurnBuff                = new List<BuffKey>();
    /// <summary>
    /// Holds every unit of the four hero types whether locked or not; ResetMWUnlockItem clears and
    /// refills it.
    /// </summary>
    public static List<UnitData>            listHero                    = new List<UnitData>();
    /// <summary>
    /// Keys of events whose StartEvent column names the event itself; GetRandomEvent draws only
    /// from these.
    /// </summary>
    public static List<EventKey>            listEventStart              = new List<EventKey>();
    /// <summary>
    /// Skills flagged learnable whose lock flag is off, filled while the skill rows load.
    /// </summary>
    public static List<SkillKey>            listLearableSkill           = new List<SkillKey>();

    /// <summary>
    /// The unlock and lock lists below are cleared and rebuilt by ResetMWUnlockItem from the
    /// records' lock flags and then extended by PlayerUnlockDataSetting with the unlocks listed in
    /// GC.current.
    /// </summary>
    public static List<RoomData>            listUnlockRoom              = new List<RoomData>();
    public static List<RoomData>            listUnlockModiRoom          = new List<RoomData>();
    public static List<RoomData>            listUnlockShrine            = new List<RoomData>();
    public static List<RelicData>           listUnlockRelic             = new List<RelicData>();
    public static List<UnitData>            listUnlockMonster           = new List<UnitData>();
    public static List<UnitData>            listUnlockModiMonster       = new List<UnitData>();
    public static List<EquipmentData>       listUnlockEquipment         = new List<EquipmentData>();
    public static List<EquipmentData>       listUnlockRareEquip         = new List<EquipmentData>();
    public static List<UnitData>            listUnlockMawang            = new List<UnitData>();
    public static List<SkillData>           listUnlockSkill             = new List<SkillData>();
    public static List<RelicData>           listLockRelic               = new List<RelicData>();
    public static List<RoomData>            listLockRoom                = new List<RoomData>();
    public static List<UnitData>            listLockMonster             = new List<UnitData>();
    public static List<BookData>            listUnlockBook              = new List<BookData>();

    /// <summary>
    /// Unlocked books that can be started now: not yet present in GC.current.dictBook and with any
    /// prerequisite already present; rebuilt by RefreshAbleBook.
    /// </summary>
    public static List<BookData>            listAbleBook                = new List<BookData>();

    /// <summary>
    /// Sum of Rate over actions of type eNormal other than eBossBattle, accumulated while the
    /// action rows load.
    /// </summary>
    public static int nActionTotalRate  = 0;
    public static int nStoreTotalRate   = 0;
    /// <summary>
    /// Static, so it survives the loading object; both Awake and LoadData check it so a second
    /// instance never reloads or re-adds rows.
    /// </summary>
    public static bool bLoaded          = false;

    /// <summary>
    /// Weights per grade index for GetRandomGrade and GetRandomRoomGrade: grade 0 weighs 100 and
    /// grade 4 weighs 1. Grades passed to those methods index these arrays directly, so they must
    /// lie between 0 and 4.
    /// </summary>
    public static int[] aryGradeRate    = { 100, 35, 10, 3, 1 };
    public static int[] aryRoomGradeRate = { 100, 35, 10, 3, 1 };

    /// <summary>
    /// A second instance arriving after the load destroys its own GameObject and returns before
    /// touching single, leaving the loaded data as it is.
    /// </summary>
    public void Awake()
    {
        if (bLoaded)
        {
            Destroy(gameObject);
            return;
        }

        single = this;

        LoadData();
    }

    /// <summary>
    /// Tables load one after another in a fixed order, and everything after the rows depends on it:
    /// challenge battles must be in dictChallengeBattle before PlayerUnlockDataSetting reads their
    /// rewards, and rooms must be loaded before RefreshGameData reads eDarkRoad. An unknown enum
    /// name makes Enum.Parse throw ArgumentException and a malformed number makes int.Parse or
    /// float.Parse throw FormatException; the exception leaves the later tables empty and bLoaded
    /// false.
    /// </summary>
    void LoadData()
    {
        if (bLoaded)
            return;

        // Scratch array reused by every table below for splitting a cell; arrKeyValue plays the
        // same role for "key,value" pairs.
        string[] arr;

		DataBlueprint.Param param_blueprint;
		BlueprintData data_blueprint;
		
		// Blueprint rows map directly, with Idx as the string key used by GetBlueprint.
		for (int i = 0; i < _blueprint.sheets[0].list.Count; i++)
		{
			param_blueprint = _blueprint.sheets[0].list[i];
            data_blueprint = new BlueprintData();
            data_blueprint.strID = param_blueprint.Idx;
            data_blueprint.strName = param_blueprint.Name;
            data_blueprint.strDesc = param_blueprint.Desc;
            dictBlueprint.Add(data_blueprint.strID, data_blueprint);
		}

		DataUnit.Param combat;
		UnitData com;
		
		for (int i = 0; i < _unit.sheets[0].list.Count; i++)
		{
			combat = _unit.sheets[0].list[i];
			com = new UnitData();
			// Idx is narrowed to short and becomes the key that GetUnit and the recipe lists use.
			com.sID         = (short)combat.Idx;
			com.bLock       = combat.Lock;
            com.bShowDic    = combat.ShowDic;
			// UnitType, Type and Race cells must hold exact enum member names for Enum.Parse.
			com.eUnitType   = (UnitType)System.Enum.Parse(typeof(UnitType), combat.UnitType);
			com.eElement    = (Element)System.Enum.Parse(typeof(Element), combat.Type);
            com.eRace       = (Race)System.Enum.Parse(typeof(Race), combat.Race);
            com.byGrade     = (byte)combat.Grade;
            com.byShowGrade = (byte)combat.ShowGrade;

			com.fHPBase     = combat.HPBase;
			com.fHPGrow     = combat.HPGrow;
			com.fATKBase    = combat.AtkBase;
			com.fATKGrow    = combat.AtkGrow;
			com.fDEFBase    = combat.DefBase;
			com.fDEFGrow    = combat.DefGrow;
			com.strController= combat.Controller;
			// One Sprite base name yields three asset names by suffix: a Sprite of "Abc" gives
			// "Abc_idle01", "Abc_damage" and "Abc_icon".
			com.strSprite   = combat.Sprite + "_idle01";
			com.strSpriteDead = combat.Sprite + "_damage";
			com.strIcon     = combat.Sprite + "_icon";
			com.listStartSkill = new List<SkillKey>();

			// Exactly "eNone" means no starting skills; anything else is a comma list of SkillKey
			// names, added in the order written, so a cell naming two skills gives a list of two
			// keys.
			if(combat.StartSkill != "eNone")
			{
				arr = combat.StartSkill.Split(',');
				
				for (int j = 0; j < arr.Length; j++)
				{
					com.listStartSkill.Add((SkillKey)System.Enum.Parse(typeof(SkillKey), arr[j]));
				}
			}

            com.listRecipe = new List<short>();
            // "-" means no recipe. Empty pieces are skipped, so a trailing comma is harmless:
            // "3,5," gives unit ids 3 and 5. A non-empty recipe later sorts an unlocked monster
            // into listUnlockModiMonster.
            if (!combat.Recipe.Equals("-"))
            {
                string[] recipe = combat.Recipe.Split(',');
                for (int j = 0; j < recipe.Length; j++)
                {
                    if (recipe[j].Length <= 0)
                        continue;

                    com.listRecipe.Add(short.Parse(recipe[j]));
                }
            }

			dictUnit.Add(com.sID, com);
		}

        // Recreated before the buff rows are read, so it holds only the buffs flagged Turnbase in
        // this load.
        listTurnBuff = new List<BuffKey>();
		

		DataBuff.Param param_buff;
		BuffData data_buff;
		for (int i = 0; i < _buff.sheets[0].list.Count; i++)
		{
			param_buff      = _buff.sheets[0].list[i];
			data_buff       = new BuffData();
			data_buff.eID   = (BuffKey)System.Enum.Parse(typeof(BuffKey), param_buff.ID);
            // Replace is copied as text; nothing in this class reads it.
            data_buff.strReplace = param_buff.Replace;

            if (param_buff.Turnbase)
                listTurnBuff.Add(data_buff.eID);

			dictBuff.Add(data_buff.eID, data_buff);
		}


		DataSkill.Param param_skill;
		SkillData data_skill;

		string[] arrKeyValue;
		
		for (int i = 0; i < _skill.sheets[0].list.Count; i++)
		{
			param_skill             = _skill.sheets[0].list[i];
			data_skill              = new SkillData();
			// The Index cell is the SkillKey name that becomes this skill's dictionary key.
			data_skill.eID          = (SkillKey)System.Enum.Parse(typeof(SkillKey), param_skill.Index);
			data_skill.eUnit        = (UnitType)System.Enum.Parse(typeof(UnitType), param_skill.User);
			data_skill.eType        = (SkillType)System.Enum.Parse(typeof(SkillType), param_skill.Type);
			data_skill.eTarget      = (TargetFindType)System.Enum.Parse(typeof(TargetFindType), param_skill.Target);
			data_skill.bLearnable   = param_skill.Learn;
            data_skill.fValue01     = param_skill.Value01;
            data_skill.fValue02     = param_skill.Value02;
            data_skill.fDamage      = param_skill.Damage;
            data_skill.fHeal        = param_skill.Heal;
            data_skill.fAtkFac      = param_skill.AtkFac;
            data_skill.fV1LvFac     = param_skill.V1LvFac;
			// Repeat values of 0 or below are raised to 1, so every skill repeats at least once: a
			// Repeat of 0 gives nRepeat 1, a Repeat of 3 stays 3.
			data_skill.nRepeat      = Mathf.Max(1, param_skill.Repeat);
            data_skill.nGrade       = param_skill.Grade;
            data_skill.nCharge      = param_skill.Charge;
            data_skill.fBuffLvFac   = param_skill.BLvFac;
            data_skill.fSBLvFac     = param_skill.SBLvFac;
            data_skill.bLock        = param_skill.Lock;
            // The literal text "None" becomes an empty string for both sound and effect, so
            // callers test for emptiness rather than for that word.
            data_skill.strSound     = (param_skill.Sound == "None") ? string.Empty : param_skill.Sound;
            data_skill.strEffect    = (param_skill.Effect == "None") ? string.Empty : param_skill.Effect;
			

			// BuffID holds slash-separated "key,value" pairs: two pairs give arrBuffKey and
			// arrBuffValue of length 2 whose entries share an index. Any cell containing "eNone"
			// anywhere gives empty arrays instead of null, so readers can loop without a null
			// check.
			if(!param_skill.BuffID.Contains("eNone"))
			{
                arr = param_skill.BuffID.Split('/');
				data_skill.arrBuffKey = new BuffKey[arr.Length];
				data_skill.arrBuffValue = new int[arr.Length];

				for(int j = 0;j < arr.Length;j++)
				{
					// Each pair needs a comma; a pair without one has no arrKeyValue[1] and the
					// indexing throws IndexOutOfRangeException.
					arrKeyValue = arr[j].Split(',');
					data_skill.arrBuffKey[j] = (BuffKey)System.Enum.Parse(typeof(BuffKey), arrKeyValue[0]);
					data_skill.arrBuffValue[j] = int.Parse(arrKeyValue[1]);
				}
			}
			else
			{
				data_skill.arrBuffKey = new BuffKey[0];
				data_skill.arrBuffValue = new int[0];
			}

            // StartBuffID uses the same pair format and the same empty-array fallback as BuffID.
            if (!param_skill.StartBuffID.Contains("eNone"))
            {
                arr = param_skill.StartBuffID.Split('/');
                data_skill.arrStartBuffKey = new BuffKey[arr.Length];
                data_skill.arrStartBuffValue = new int[arr.Length];

                for (int j = 0; j < arr.Length; j++)
                {
                    arrKeyValue = arr[j].Split(',');
                    data_skill.arrStartBuffKey[j] = (BuffKey)System.Enum.Parse(typeof(BuffKey), arrKeyValue[0]);
                    data_skill.arrStartBuffValue[j] = int.Parse(arrKeyValue[1]);
                }
            }
            else
            {
                data_skill.arrStartBuffKey = new BuffKey[0];
                data_skill.arrStartBuffValue = new int[0];
            }

			dictSkill.Add(data_skill.eID, data_skill);

            // A skill must be both learnable and unlocked in the table to enter listLearableSkill;
            // unlocks added later from GC.current do not reach this list.
            if (data_skill.bLearnable && !data_skill.bLock)
                listLearableSkill.Add(data_skill.eID);
		}


        // Kept so ReloadString can repeat this pass after the language or text changes.
        _stringXls = _strings;

        DataStrings.Param param_string;
		List<string> list_string;
		// Every sheet is read here, unlike the other tables. Sheet 0 IDs are stored as they are,
		// while IDs on later sheets get the sheet name and an underscore in front: ID "Title" on a
		// sheet named "Menu" is stored as "Menu_Title", and GetStrings must be called with that
		// full key.
		for (int i = 0; i < _strings.sheets.Count; ++i)
		{
			for(int j = 0; j < _strings.sheets[i].list.Count; ++j )
			{
				param_string = _strings.sheets[i].list[j];

				list_string = new List<string>();
				// Cells store line breaks as a backslash followed by n; Replace turns each such
				// pair into a real newline character.
				list_string.Add(param_string.Kor.Replace("\\n", "\n"));
				list_string.Add(param_string.Jpn.Replace("\\n", "\n"));
				list_string.Add(param_string.Eng.Replace("\\n", "\n"));
                list_string.Add(param_string.zhCN.Replace("\\n", "\n"));
                list_string.Add(param_string.zhTW.Replace("\\n", "\n"));

                if (i == 0)
                {
                    if (dictString.ContainsKey(param_string.ID))
                        Debug.Log(param_string.ID + " 이미 있음");

                    dictString.Add(param_string.ID, list_string);
                }
                else
                {
                    if (dictString.ContainsKey(_strings.sheets[i].name + "_" + param_string.ID))
                        Debug.Log(_strings.sheets[i].name + "_" + param_string.ID + " 이미 있음");

                    dictString.Add(_strings.sheets[i].name + "_" + param_string.ID, list_string);
                }
			}
		}


        // Room rows become RoomData keyed by RoomKey; ResetMWUnlockItem later sorts them by type,
        // lock flag and recipe.
        DataRoomKind.Param param_roomkind;
        RoomData data_roomkind;

        for (int i = 0; i < _roomkind.sheets[0].list.Count; ++i)
        {
            param_roomkind = _roomkind.sheets[0].list[i];
            data_roomkind = new RoomData();
            data_roomkind.eRoomKey = (RoomKey)System.Enum.Parse(typeof(RoomKey), param_roomkind.Key);
            data_roomkind.eRoomType = (RoomType)System.Enum.Parse(typeof(RoomType), param_roomkind.Type);
            // The Special column names the MawangKey this room belongs to.
            data_roomkind.eMawang = (MawangKey)System.Enum.Parse(typeof(MawangKey), param_roomkind.Special);
            data_roomkind.bLock = param_roomkind.Lock;
            data_roomkind.bShowDic = param_roomkind.ShowDic;
            data_roomkind.nBatchHero = param_roomkind.BatchH;
            data_roomkind.nBatchMonster = param_roomkind.BatchM;
            data_roomkind.nExp = param_roomkind.Exp;
            data_roomkind.nMaxLevel = param_roomkind.MaxLevel;
            data_roomkind.fValue01 = param_roomkind.Value1;
            data_roomkind.fGrow01 = param_roomkind.Grow1;
            data_roomkind.fValue02 = param_roomkind.Value2;
            data_roomkind.fGrow02 = param_roomkind.Grow2;
            data_roomkind.fDamage = param_roomkind.Damage;
            data_roomkind.fDamageGrow = param_roomkind.DmgUp;
            data_roomkind.fDamageBonus = param_roomkind.BonusFac;
            data_roomkind.strSound = (param_roomkind.Sound == "None") ? string.Empty : param_roomkind.Sound;
            data_roomkind.strEffect = (param_roomkind.Effect == "None") ? string.Empty : param_roomkind.Effect;
            data_roomkind.byGrade = (byte)param_roomkind.Grade;
            data_roomkind.eBuffTarget = (TargetFindType)System.Enum.Parse(typeof(TargetFindType), param_roomkind.BuffTarget);

            // Both trap flags start false and turn true only through a positive eSlow or eShock
            // value in BuffBase.
            data_roomkind.bSlowTrap = false;
            data_roomkind.bShockTrap = false;

            // BuffBase uses the slash-separated "key,value" format: a cell with eSlow at value 2
            // sets bSlowTrap, while eSlow at 0 leaves it false. Because of the else-if, one pair
            // sets at most one flag, but two separate pairs can set both.
            if (!param_roomkind.BuffBase.Contains("eNone"))
            {
                arr = param_roomkind.BuffBase.Split('/');
                data_roomkind.arrBuffKey = new BuffKey[arr.Length];
                data_roomkind.arrBuffValue = new int[arr.Length];

                for (int j = 0; j < arr.Length; ++j)
                {
                    arrKeyValue = arr[j].Split(',');
                    data_roomkind.arrBuffKey[j] = (BuffKey)System.Enum.Parse(typeof(BuffKey), arrKeyValue[0]);
                    data_roomkind.arrBuffValue[j] = int.Parse(arrKeyValue[1]);

                    if (data_roomkind.arrBuffKey[j] == BuffKey.eSlow && data_roomkind.arrBuffValue[j] > 0)
                        data_roomkind.bSlowTrap = true;
                    else if (data_roomkind.arrBuffKey[j] == BuffKey.eShock && data_roomkind.arrBuffValue[j] > 0)
                        data_roomkind.bShockTrap = true;
                }                
            }
            else
            {
                data_roomkind.arrBuffKey = new BuffKey[0];
                data_roomkind.arrBuffValue = new int[0];
            }

            // arrBuffGrow always has the same length as arrBuffKey, so growth entry j belongs to
            // buff j. "0" leaves every growth at zero; otherwise values fill slots from the front,
            // so "1,2" sets the first two. BuffUpg must not list more values than BuffBase has
            // pairs, or the assignment runs past the array.
            data_roomkind.arrBuffGrow = new int[data_roomkind.arrBuffKey.Length];
            if (!param_roomkind.BuffUpg.Equals("0"))
            {
                arr = param_roomkind.BuffUpg.Split(',');
                for (int j = 0; j < arr.Length; ++j)
                     data_roomkind.arrBuffGrow[j] = int.Parse(arr[j]);
            }


            // "-" means no recipe; otherwise the cell is a comma list of RoomKey names. A room
            // with any recipe entry is routed to the modified-room lists instead of
            // listUnlockRoom.
            data_roomkind.listRecipe = new List<RoomKey>();
            if (!param_roomkind.Recipe.Equals("-"))
            {
                string[] recipe = param_roomkind.Recipe.Split(',');
                for (int j = 0; j < recipe.Length; j++)
                    data_roomkind.listRecipe.Add((RoomKey)System.Enum.Parse(typeof(RoomKey), recipe[j]));
            }

            dictRoomKind.Add(data_roomkind.eRoomKey, data_roomkind);
        }



		DataQuest.Param param_quest;
		QuestData data_quest;
		for (int i = 0; i < _quest.sheets[0].list.Count; ++i)
		{
			param_quest                 = _quest.sheets[0].list[i];
			data_quest                  = new QuestData();
			// Quests are keyed by their Type, so each QuestType appears at most once.
			data_quest.eType            = (QuestType)System.Enum.Parse(typeof(QuestType), param_quest.Type);
			data_quest.eCategory        = (QuestCategory)System.Enum.Parse(typeof(QuestCategory), param_quest.Category);
            data_quest.nDifficult       = param_quest.Difficult;
            data_quest.listMax          = new List<int>();
            data_quest.listReward       = new List<int>();

            // Max and Reward have no sentinel and are parsed as integers unconditionally: "1,2,3"
            // gives listMax [1, 2, 3]. An empty cell would make int.Parse throw.
            string[] arrMax = param_quest.Max.Split(',');
            string[] arrReward = param_quest.Reward.Split(',');

            for(int j = 0; j < arrMax.Length;++j)
            {
                data_quest.listMax.Add(int.Parse(arrMax[j]));
            }

            for (int j = 0; j < arrReward.Length; ++j)
            {
                data_quest.listReward.Add(int.Parse(arrReward[j]));
            }

			dictQuest.Add(data_quest.eType, data_quest);
		}


		DataGoddess.Param param_goddress;
		GoddessData data_goddess;
		for (int i = 0; i < _goddess.sheets[0].list.Count; ++i)
		{
			param_goddress      = _goddess.sheets[0].list[i];
			data_goddess        = new GoddessData();
			// Each goddess row supplies two raw values under its GoddessType key.
			data_goddess.eType  = (GoddessType)System.Enum.Parse(typeof(GoddessType), param_goddress.Type);
            data_goddess.fValue01 = param_goddress.Value01;
            data_goddess.fValue02 = param_goddress.Value02;

			dictGoddress.Add(data_goddess.eType, data_goddess);
		}


        DataRebirthStore.Param store;
        RebirthStoreData tore;
        for (int i = 0; i < _rebirthstore.sheets[0].list.Count; ++i)
        {
            store = _rebirthstore.sheets[0].list[i];
            tore = new RebirthStoreData();
            tore.eKey = (ValueKey)System.Enum.Parse(typeof(ValueKey), store.Key);
            tore.eCategory = (RebirthStoreCategory)System.Enum.Parse(typeof(RebirthStoreCategory), store.Category);
            // SubCategory drives PlayerUnlockDataSetting: eUnlockMW items use fValue as a unit id,
            // and eWakeMW and eUnlockSkin items use strValue as a UnitSkinKey name.
            tore.eSubCategory = (RebirthStoreCategory)System.Enum.Parse(typeof(RebirthStoreCategory), store.SubCategory);
            tore.nMax = store.Max;
            tore.nRate = store.Rate;
            tore.fValue = store.Value;
            tore.strValue = store.StrValue;
            dictRebirthStore.Add(tore.eKey, tore);
        }


        DataAction.Param action;
        ActionData diction;
        for (int i = 0; i < _action.sheets[0].list.Count; ++i)
        {
            action = _action.sheets[0].list[i];
            diction = new ActionData();
            diction.eKey = (TaskKey)System.Enum.Parse(typeof(TaskKey), action.Key);
            diction.eType = (TaskType)System.Enum.Parse(typeof(TaskType), action.Type);
            diction.nRate = action.Rate;

            // Every action enters dictAction, but only eNormal actions other than eBossBattle add
            // to nActionTotalRate: rates 10 and 20 on normal rows plus 5 on another type give 30.
            dictAction.Add(diction.eKey, diction);

            if (diction.eKey == TaskKey.eBossBattle || diction.eType != TaskType.eNormal)
                continue;

            nActionTotalRate += diction.nRate;
        }

        DataRelic.Param relic;
        RelicData rron;
        for (int i = 0; i < _relic.sheets[0].list.Count; ++i)
        {
            relic = _relic.sheets[0].list[i];
            rron = new RelicData();
            rron.eKey = (RelicKey)System.Enum.Parse(typeof(RelicKey), relic.Key);
            rron.fValue01 = relic.Value01;
            rron.fV1Lv = relic.V1LV;
            rron.fValue02 = relic.Value02;
            rron.fV2Lv = relic.V2LV;
            // An eMawang of eNone marks a relic usable with any mawang; GetUnlockRelicByGrade
            // filters on this.
            rron.eMawang = (MawangKey)System.Enum.Parse(typeof(MawangKey), relic.Special);
            rron.byGrade = (byte)relic.Grade;
            rron.bRepaet = relic.Repeat;
            rron.bLock = relic.Lock;
            rron.bShowDic = relic.ShowDic;

            dictRelic.Add(rron.eKey, rron);
        }


        DataEgg.Param egg;
        EggData gge;

        for (int i = 0; i < _egg.sheets[0].list.Count; ++i)
        {
            egg = _egg.sheets[0].list[i];
            gge = new EggData();
            // Egg ids are narrowed to short for their dictionary key.
            gge.sID = (short)egg.Idx;            
            gge.strSprite = egg.Sprite;

            dictEgg.Add(gge.sID, gge);
        }


        DataEvent.Param eventParam;
        EventData data_eventParam;
        for (int i = 0; i < _event.sheets[0].list.Count; ++i)
        {
            eventParam = _event.sheets[0].list[i];
            data_eventParam = new EventData();
            data_eventParam.eKey = (EventKey)System.Enum.Parse(typeof(EventKey), eventParam.Key);
            data_eventParam.eStartKey = (EventKey)System.Enum.Parse(typeof(EventKey), eventParam.StartEvent);
            data_eventParam.bRepeat = eventParam.Repeat;
            data_eventParam.strDist01 = eventParam.Dist01;
            data_eventParam.strDist02 = eventParam.Dist02;
            data_eventParam.strDist03 = eventParam.Dist03;

            // "-" leaves the command array null rather than empty, so readers of arrCmd01 to
            // arrCmd03 have to handle null.
            if (!eventParam.Cmd01.Equals("-"))
                data_eventParam.arrCmd01 = eventParam.Cmd01.Split('/');

            if (!eventParam.Cmd02.Equals("-"))
                data_eventParam.arrCmd02 = eventParam.Cmd02.Split('/');

            if (!eventParam.Cmd03.Equals("-"))
                data_eventParam.arrCmd03 = eventParam.Cmd03.Split('/');

            // Each sub-destination array has two slots defaulting to eNone; a cell naming one key
            // fills only slot 0, and a cell with more than two slash-separated keys runs past the
            // array.
            data_eventParam.arrSubDist01 = new EventKey[]{ EventKey.eNone, EventKey.eNone };
            data_eventParam.arrSubDist02 = new EventKey[]{ EventKey.eNone, EventKey.eNone };
            data_eventParam.arrSubDist03 = new EventKey[]{ EventKey.eNone, EventKey.eNone };

            arr = eventParam.SubDIst01.Split('/');
            for (int j = 0; j < arr.Length; j++)
                data_eventParam.arrSubDist01[j] = (EventKey)System.Enum.Parse(typeof(EventKey), arr[j]);

            arr = eventParam.SubDist02.Split('/');
            for (int j = 0; j < arr.Length; j++)
                data_eventParam.arrSubDist02[j] = (EventKey)System.Enum.Parse(typeof(EventKey), arr[j]);

            arr = eventParam.SubDist03.Split('/');
            for (int j = 0; j < arr.Length; j++)
                data_eventParam.arrSubDist03[j] = (EventKey)System.Enum.Parse(typeof(EventKey), arr[j]);

            dictEvent.Add(data_eventParam.eKey, data_eventParam);
            // An event whose StartEvent equals its own key begins a chain and becomes eligible for
            // GetRandomEvent.
            if (data_eventParam.eKey == data_eventParam.eStartKey)
                listEventStart.Add(data_eventParam.eKey);
        }

        DataLevelUp.Param levelup;
        LevelUpData ada;
        for (int i = 0; i < _levelup.sheets[0].list.Count; ++i)
        {
            levelup = _levelup.sheets[0].list[i];
            ada = new LevelUpData();
            ada.eID = (LevelUpKey)System.Enum.Parse(typeof(LevelUpKey), levelup.Idx);
            ada.fValue = levelup.Value;
            ada.nCost = levelup.Cost;
            ada.nRate = levelup.Rate;

            dictLevelUp.Add(ada.eID, ada);
        }

        DataMawang.Param mw;
        MawangData mwdata;
        for (int i = 0; i < _mawang.sheets[0].list.Count; ++i)
        {
            mw = _mawang.sheets[0].list[i];
            mwdata = new MawangData();
            mwdata.eID = (MawangKey)System.Enum.Parse(typeof(MawangKey), mw.Idx);
            mwdata.eDefSkinKey = (UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), mw.DefSkin);
            mwdata.listSkin = new List<UnitSkinKey>();
            // AvbSkin and SaleSkin have no sentinel check, so a cell of "eNone" adds
            // UnitSkinKey.eNone as an entry instead of leaving the list empty; PreviewSkin and
            // Power treat exactly "eNone" as an empty list.
            arr = mw.AvbSkin.Split(',');
            for (int j = 0; j < arr.Length; ++j)
                mwdata.listSkin.Add((UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), arr[j]));

            mwdata.listPreviewSkin = new List<UnitSkinKey>();
            if(mw.PreviewSkin != "eNone")
            {
                arr = mw.PreviewSkin.Split(',');
                for (int j = 0; j < arr.Length; ++j)
                    mwdata.listPreviewSkin.Add((UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), arr[j]));
            }

            // MonID is narrowed to short to match the unit dictionary's key type.
            mwdata.sMonID = (short)mw.MonID;
            mwdata.listPower = new List<PowerKey>();
            if (mw.Power != "eNone")
            {
                arr = mw.Power.Split(',');
                for (int j = 0; j < arr.Length; ++j)
                    mwdata.listPower.Add((PowerKey)System.Enum.Parse(typeof(PowerKey), arr[j]));
            }

            mwdata.listSaleSkin = new List<UnitSkinKey>();
            arr = mw.SaleSkin.Split(',');
            for (int j = 0; j < arr.Length; ++j)
                mwdata.listSaleSkin.Add((UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), arr[j]));

            dictMawang.Add(mwdata.eID, mwdata);
        }

        DataPower.Param power;
        PowerData deri;
        for (int i = 0; i < _power.sheets[0].list.Count; ++i)
        {
            power = _power.sheets[0].list[i];
            deri = new PowerData();
            deri.eID = (PowerKey)System.Enum.Parse(typeof(PowerKey), power.ID);
            // The Type column is parsed as a TargetFindType, not as a separate power type enum.
            deri.eTarget = (TargetFindType)System.Enum.Parse(typeof(TargetFindType), power.Type);
            deri.strReplace = power.Replace;
            deri.fValue01 = power.V1;
            deri.fValue02 = power.V2;
            deri.fValue03 = power.V3;
            deri.fDmg = power.Dmg;
            deri.fAtk = power.ATK;
            deri.nMinLevel = power.MinLv;
            deri.nCost = power.Cost;
            deri.strSound = (power.Sound == "None") ? string.Empty : power.Sound;
            deri.strEffect = (power.Effect == "None") ? string.Empty : power.Effect;

            // Buff uses the same slash-separated "key,value" pairs and empty-array fallback as
            // skill buffs.
            if (!power.Buff.Contains("eNone"))
            {
                arr = power.Buff.Split('/');
                deri.arrBuffKey = new BuffKey[arr.Length];
                deri.arrBuffValue = new int[arr.Length];

                for (int j = 0; j < arr.Length; j++)
                {
                    arrKeyValue = arr[j].Split(',');
                    deri.arrBuffKey[j] = (BuffKey)System.Enum.Parse(typeof(BuffKey), arrKeyValue[0]);
                    deri.arrBuffValue[j] = int.Parse(arrKeyValue[1]);
                }
            }
            else
            {
                deri.arrBuffKey = new BuffKey[0];
                deri.arrBuffValue = new int[0];
            }

            // The User column is stored as a short unit id.
            deri.sUserID = (short)power.User;            

            dictPower.Add(deri.eID, deri);
        }

        DataStartOption.Param option;
        StartOptionData ple;

        for (int i = 0; i < _startoption.sheets[0].list.Count; ++i)
        {
            option = _startoption.sheets[0].list[i];
            ple = new StartOptionData();
            ple.eKey = (EventKey)System.Enum.Parse(typeof(EventKey), option.Key);

            // Same rules as event rows: "-" leaves arrCmd null and arrSubDist has two slots
            // defaulting to eNone.
            if (!option.Cmd.Equals("-"))
                ple.arrCmd = option.Cmd.Split('/');

            ple.arrSubDist = new EventKey[] { EventKey.eNone, EventKey.eNone };

            arr = option.SubDist.Split('/');
            for (int j = 0; j < arr.Length; j++)
                ple.arrSubDist[j] = (EventKey)System.Enum.Parse(typeof(EventKey), arr[j]);

            dictStartOption.Add(ple.eKey, ple);
        }

        DataEquipment.Param equip;
        EquipmentData tude;

        for (int i = 0; i < _equipment.sheets[0].list.Count; ++i)
        {
            equip = _equipment.sheets[0].list[i];
            tude = new EquipmentData();
            // The Id column becomes the short key used by GetEquipment and the player's equipment
            // unlock list.
            tude.sID = (short)equip.Id;
            tude.bLock = equip.Lock;
            tude.bShowDic = equip.ShowDic;

            tude.nHP = equip.HP;
            tude.nAttack = equip.Attack;
            tude.nDefence = equip.Defence;

            tude.strIcon = equip.Icon;

            tude.byGrade = (byte)equip.Grade;

            // "Random" sets bRandomSkill and adds nothing, "-" leaves listSkill as EquipmentData
            // built it, and any other value is a comma list of SkillKey names appended in order.
            if (!equip.Skill.Equals("Random") && !equip.Skill.Equals("-"))
            {
                string[] skills = equip.Skill.Split(',');
                for (int j = 0; j < skills.Length; j++)
                    tude.listSkill.Add((SkillKey)System.Enum.Parse(typeof(SkillKey), skills[j]));
            }
            else if(equip.Skill.Equals("Random"))
                tude.bRandomSkill = true;

            dictEquipment.Add(tude.sID, tude);
        }

        

        DataMWRebirthChar.Param mwc;
        MWRebirthCharData tharData;

        for (int i = 0; i < _mwrebirthchar.sheets[0].list.Count; ++i)
        {
            mwc = _mwrebirthchar.sheets[0].list[i];
            tharData = new MWRebirthCharData();
            // MWRebirthChar rows are keyed by their own index key but also carry a MawangKey,
            // which GetMWRebirthChar(MawangKey) uses to collect all rows of one mawang.
            tharData.eID = (MWRebirthKey)System.Enum.Parse(typeof(MWRebirthKey), mwc.Index);
            tharData.eMawang = (MawangKey)System.Enum.Parse(typeof(MawangKey), mwc.Mawang);
            tharData.nLv = mwc.Lv;
            tharData.fValue01 = mwc.Value;
            tharData.fValue02 = mwc.V2;
            dictMWRebirthChar.Add(tharData.eID, tharData);
        }

        DataBossBattle.Param bb;
        BossBattleData ossData;

        for (int i = 0; i < _bossbattle.sheets[0].list.Count; ++i)
        {
            bb = _bossbattle.sheets[0].list[i];
            ossData = new BossBattleData();
            // Keyed by the Cnt column, which GetBossBattleData takes as its argument.
            ossData.nBBCount = bb.Cnt;
            ossData.sBossID = (short)bb.Boss;
            ossData.listMinionSID = new List<short>();
            // Only the Hero column feeds listMinionSID, so each boss battle starts with exactly
            // one entry there.
            ossData.listMinionSID.Add((short)bb.Hero);
            ossData.listGoddess = new List<GoddessType>();
            ossData.listValue01 = new List<float>();
            ossData.listValue02 = new List<float>();

            // GoddessKeys holds slash-separated triples "type,v1,v2": one triple with values 1.5
            // and 2 adds one goddess plus 1.5 and 2 at the same index of the three parallel lists.
            // A triple missing a value makes the indexing throw.
            string[] keys = bb.GoddessKeys.Split('/');
            for(int j = 0; j < keys.Length; ++j)
            {
                string[] keyValues = keys[j].Split(',');
                ossData.listGoddess.Add((GoddessType)System.Enum.Parse(typeof(GoddessType), keyValues[0]));
                ossData.listValue01.Add(float.Parse(keyValues[1]));
                ossData.listValue02.Add(float.Parse(keyValues[2]));
            }
                        
            dictBossBattle.Add(ossData.nBBCount, ossData);
        }

        DataActionStore.Param as_param;
        ActionStoreData as_data;
        for (int i = 0; i < _actionstore.sheets[0].list.Count; ++i)
        {
            as_param = _actionstore.sheets[0].list[i];
            as_data = new ActionStoreData();
            as_data.eKey = (ActionStoreKey)System.Enum.Parse(typeof(ActionStoreKey), as_param.key);
            as_data.nPrice = as_param.price;
            as_data.nInc = as_param.inc;

            dictActionStore.Add(as_data.eKey, as_data);
        }

        DataDifficult.Param diff;
        DifficultData iff;
        for (int i = 0; i < _difficult.sheets[0].list.Count; ++i)
        {
            diff = _difficult.sheets[0].list[i];
            iff = new DifficultData();
            // Difficulties are keyed by Level alone, so two rows with the same level clash even
            // when their DiffType differs.
            iff.eType = (DifficultType)System.Enum.Parse(typeof(DifficultType), diff.DiffType);
            iff.nLevel = diff.Level;
            iff.fValue = diff.Value;
            iff.fExp = diff.Exp;

            dictDifficult.Add(iff.nLevel, iff);
        }


        DataRebirthStorePack.Param pack;
        RebirthStorePackData rack;

        for (int i = 0; i < _rebirthstorepack.sheets[0].list.Count; ++i)
        {
            pack = _rebirthstorepack.sheets[0].list[i];
            rack = new RebirthStorePackData();
            rack.eKey = (ValueKey)System.Enum.Parse(typeof(ValueKey), pack.Key);
            rack.bLock = pack.Lock;
            rack.nCost = pack.Cost;
            rack.nGrowCost = pack.CostGrow;
            rack.eCategory = (RebirthStoreCategory)System.Enum.Parse(typeof(RebirthStoreCategory), pack.Category);
            rack.listDetail = new List<ValueKey>();

            // Detail lists the ValueKeys contained in the pack; GetRebirthPackOfItem and the skin
            // price lookup search these lists.
            string[] keys = pack.Detail.Split(',');
            for (int j = 0; j < keys.Length; ++j)
            {                
                rack.listDetail.Add((ValueKey)System.Enum.Parse(typeof(ValueKey), keys[j]));
            }

            dictRebirthStorePack.Add(rack.eKey, rack);

        }

        DataUnitSkin.Param ski;
        UnitSkinData kin;
        for (int i = 0; i < _unitskin.sheets[0].list.Count; ++i)
        {
            ski = _unitskin.sheets[0].list[i];
            kin = new UnitSkinData();
            kin.eKey = (UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), ski.Key);
            kin.eType = (UnitSkinType)System.Enum.Parse(typeof(UnitSkinType), ski.Type);
            kin.strController = ski.Controller;
            kin.strSprite = ski.Sprite;
            // UnitIdx ties the skin to a unit id; GetUnitWakeSkin searches on it.
            kin.sUnitIdx = (short)ski.UnitIdx;

            dictUnitSkin.Add(kin.eKey, kin);
        }

        DataHeroUpgradeCard.Param hu;
        HeroUpgradeCardData hu_d;

        for (int i = 0; i < _heroupgradecard.sheets[0].list.Count; ++i)
        {
            hu = _heroupgradecard.sheets[0].list[i];
            hu_d = new HeroUpgradeCardData();
            hu_d.eKey = (HeroUpgradeKey)System.Enum.Parse(typeof(HeroUpgradeKey), hu.Key);
            hu_d.fValue = hu.Value;
            hu_d.nBonus = hu.Bonus;
            hu_d.eBuffkey = (BuffKey)System.Enum.Parse(typeof(BuffKey), hu.Buff);
            hu_d.eBuffIcon = (BuffKey)System.Enum.Parse(typeof(BuffKey), hu.Icon);
            hu_d.eUserType = (UnitType)System.Enum.Parse(typeof(UnitType), hu.User);
            hu_d.eInvokeType = (BuffInvoke)System.Enum.Parse(typeof(BuffInvoke), hu.Invoke);
            hu_d.eCmd = (HeroUpgradeCmd)System.Enum.Parse(typeof(HeroUpgradeCmd), hu.String);
            dictHeroUpgrade.Add(hu_d.eKey, hu_d);
        }

        DataChallengeBattle.Param ChalParam;
        ChallengeBattleData chalData;

        for (int i = 0; i < _challengebattle.sheets[0].list.Count; ++i)
        {
            ChalParam = _challengebattle.sheets[0].list[i];
            chalData = new ChallengeBattleData();
            chalData.eKey = (ChallengeBattleKey)System.Enum.Parse(typeof(ChallengeBattleKey), ChalParam.Key);
            chalData.nClear = ChalParam.Clear;
            chalData.fExpBonus = ChalParam.ExpBonus;
            chalData.listDifficult = new List<int>();

            // Difficult has no sentinel and must be a comma list of integers.
            string[] diff11 = ChalParam.Difficult.Split(',');
            for (int j = 0; j < diff11.Length; ++j)
                chalData.listDifficult.Add(int.Parse(diff11[j]));

            chalData.listReward = new List<string>();
            chalData.listRewardType = new List<ItemType>();
            chalData.listRewardCnt = new List<int>();
            // The three reward cells are added in order easy, normal, hard, so index 0, 1 and 2 of
            // listReward, listRewardType and listRewardCnt describe the same difficulty. Each cell
            // is "type,value" with the value kept as text; PlayerUnlockDataSetting parses indexes
            // 1 and 2 of eCareMawang as unit ids.
            string[] reward1 = ChalParam.RewardEasy.Split(',');
            chalData.listRewardType.Add((ItemType)System.Enum.Parse(typeof(ItemType), reward1[0]));
            chalData.listReward.Add(reward1[1]);
            chalData.listRewardCnt.Add(ChalParam.RewardEasyCnt);

            reward1 = ChalParam.RewardNormal.Split(',');
            chalData.listRewardType.Add((ItemType)System.Enum.Parse(typeof(ItemType), reward1[0]));
            chalData.listReward.Add(reward1[1]);
            chalData.listRewardCnt.Add(ChalParam.RewardNormalCnt);

            reward1 = ChalParam.RewardHard.Split(',');
            chalData.listRewardType.Add((ItemType)System.Enum.Parse(typeof(ItemType), reward1[0]));
            chalData.listReward.Add(reward1[1]);
            chalData.listRewardCnt.Add(ChalParam.RewardHardCnt);

            dictChallengeBattle.Add(chalData.eKey, chalData);
        }

        DataBook.Param book;
        BookData ok;
        for (int i = 0; i < _book.sheets[0].list.Count; ++i)
        {
            book = _book.sheets[0].list[i];
            ok = new BookData();
            ok.eKey = (BookKey)System.Enum.Parse(typeof(BookKey), book.Key);
            ok.fValue = book.V1;

            // Book buffs use the slash-separated "key,value" format with the empty-array fallback,
            // stored in arrBuffKey and arrBuffVal.
            if (!book.Buff.Contains("eNone"))
            {
                arr = book.Buff.Split('/');
                ok.arrBuffKey = new BuffKey[arr.Length];
                ok.arrBuffVal = new int[arr.Length];

                for (int j = 0; j < arr.Length; j++)
                {
                    arrKeyValue = arr[j].Split(',');
                    ok.arrBuffKey[j] = (BuffKey)System.Enum.Parse(typeof(BuffKey), arrKeyValue[0]);
                    ok.arrBuffVal[j] = int.Parse(arrKeyValue[1]);
                }
            }
            else
            {
                ok.arrBuffKey = new BuffKey[0];
                ok.arrBuffVal = new int[0];                
            }
                        
            ok.nClear = book.Clear;
            ok.bLock = book.Lock;
            ok.nClearInc = book.ClearInc;
            ok.nMaxRead = book.MaxRead;
            ok.byGrade = (byte)book.Garde;            
            ok.nVolume = book.Volume;

            // "-" means no prerequisite book; RefreshAbleBook treats eNone as always satisfied.
            if (book.PreRead.Equals("-"))
                ok.ePreRead = BookKey.eNone;
            else
                ok.ePreRead = (BookKey)System.Enum.Parse(typeof(BookKey), book.PreRead);

            ok.strNameKey = book.NameKey;
            ok.strDescKey = book.DescKey;
            ok.nTotalReadCnt = 0;

            // Sums the requirement of every read, where read j needs nClear + nClearInc * j:
            // nClear 5, nClearInc 2 and nMaxRead 3 give 5 + 7 + 9 = 21. An nMaxRead of 0 or below
            // leaves the total at 0.
            for (int j = 0; j < ok.nMaxRead; j++)
                ok.nTotalReadCnt += ok.nClear + (ok.nClearInc * j);

            dictBook.Add(ok.eKey, ok);
        }

        // Fixed set of debuff keys written in code rather than read from the buff table; IsDebuff
        // tests against it.
        listDebuff = new List<BuffKey>();
        listDebuff.Add(BuffKey.eBurn);
        listDebuff.Add(BuffKey.eSlow);
        listDebuff.Add(BuffKey.eConfuse);
        listDebuff.Add(BuffKey.eStun);
        listDebuff.Add(BuffKey.eVulnerable);
        listDebuff.Add(BuffKey.eWeak);
        listDebuff.Add(BuffKey.eFeeble);
        listDebuff.Add(BuffKey.eShock);
        listDebuff.Add(BuffKey.ePoison);
        listDebuff.Add(BuffKey.eFear);
        listDebuff.Add(BuffKey.eEntangle);
        listDebuff.Add(BuffKey.eCorpsebomb);
        listDebuff.Add(BuffKey.eCharm);
        listDebuff.Add(BuffKey.eBlind);
        listDebuff.Add(BuffKey.eDaze);
        listDebuff.Add(BuffKey.eCurse);

        // Fixed set of beneficial buff keys used by IsBuff; a key in neither list is neither buff
        // nor debuff to these checks.
        listBuff = new List<BuffKey>();
        listBuff.Add(BuffKey.eAttack);
        listBuff.Add(BuffKey.eDefence);
        listBuff.Add(BuffKey.eHP);
        listBuff.Add(BuffKey.eArmor);
        listBuff.Add(BuffKey.eRage);
        listBuff.Add(BuffKey.eVamp);
        listBuff.Add(BuffKey.eHaste);
        listBuff.Add(BuffKey.eFocus);
        listBuff.Add(BuffKey.eBlock);
        listBuff.Add(BuffKey.eShield);
        listBuff.Add(BuffKey.eEvade);
        listBuff.Add(BuffKey.eRegen);
        listBuff.Add(BuffKey.eImmune);
        listBuff.Add(BuffKey.eTaunt);
        listBuff.Add(BuffKey.eThorns);
        listBuff.Add(BuffKey.eUndead);
        listBuff.Add(BuffKey.eAbsorb);
        listBuff.Add(BuffKey.eHide);

        // Set once every table is in place; the unlock lists and the dark road room update that
        // follow read the finished dictionaries.
        bLoaded = true;

        ResetMWUnlockItem();
        RefreshGameData();
    }

    /// <summary>
    /// These getters index their dictionary directly, so an unknown key throws KeyNotFoundException
    /// instead of returning null.
    /// </summary>
    public static QuestData GetQuest(QuestType eType)
    {
        return dictQuest[eType];     
    }

    public static BlueprintData GetBlueprint(string strID)
    {
        return dictBlueprint[strID];
    }

    public static UnitData GetUnit(short sID)
    {
        return dictUnit[sID];
    }

    public static SkillData GetSkill(SkillKey eID)
    {
        return dictSkill[eID];
    }

    public static RoomData GetRoom(RoomKey eType)
    {
        return dictRoomKind[eType];
    }

    /// <summary>
    /// An unknown ID returns the ID itself, so missing text shows its key. The language index from
    /// GC.option.nLanguage selects one of the stored texts, and an index at or beyond the list's
    /// count falls back to entry 0: with five entries, index 5 returns the Kor text.
    /// </summary>
    public static string GetStrings(string strID)
    {
        if(!dictString.ContainsKey(strID))
        {
            return strID;
        }

        if (dictString[strID].Count <= GC.option.nLanguage)
            return dictString[strID][0];

        return dictString[strID][GC.option.nLanguage];
    }

    public static bool IsTurnbaseBuff(BuffKey eID) { return listTurnBuff.Contains(eID); }
    public static bool IsDebuff(BuffKey eID) { return listDebuff.Contains(eID); }
    public static bool IsBuff(BuffKey eID) { return listBuff.Contains(eID); }

    public static GoddessData GetGoddess(GoddessType eType) { return dictGoddress[eType]; }

    public static RebirthStoreData GetRebirthStore(ValueKey eKey)   { return dictRebirthStore[eKey]; }

    public static ActionData GetAction(TaskKey eKey) { return dictAction[eKey]; }

    public static EggData GetEgg(short sID) { return dictEgg[sID]; }

    /// <summary>
    /// Filters the unlocked plain monsters by byShowGrade, not byGrade, with both bounds inclusive:
    /// min 1 and max 2 keep show grades 1 and 2. Units whose id is in GC.listAbsentMonster are
    /// skipped. Recipe monsters live in listUnlockModiMonster and never appear here.
    /// </summary>
    public static List<UnitData> GetMonsterByGrade(byte byGradeMin, byte byGradeMax)
    {
        List<UnitData> list = new List<UnitData>();

        for (int i = 0; i < listUnlockMonster.Count; ++i)
        {
            if (GC.listAbsentMonster.Contains(listUnlockMonster[i].sID))
                continue;

            if (listUnlockMonster[i].byShowGrade < byGradeMin)
                continue;

            if (listUnlockMonster[i].byShowGrade > byGradeMax)
                continue;

            list.Add(listUnlockMonster[i]);
        }

        return list;
    }

    /// <summary>
    /// With bSpecial the upper bound is raised by 5 and eHeroGeneral units are dropped; without it
    /// eHeroSpecial units are dropped. For min 2 and max 3, a special call accepts show grades 2 to
    /// 8. eHero and eHeroLegend units pass the type test either way.
    /// </summary>
    public static List<UnitData> GetHeroByGrade(byte byGradeMin, byte byGradeMax, bool bSpecial)
    {
        if (bSpecial)
            byGradeMax += 5;

        List<UnitData> list = new List<UnitData>();

        for (int i = 0; i < listHero.Count; ++i)
        {
            if (listHero[i].byShowGrade < byGradeMin)
                continue;

            if (listHero[i].byShowGrade > byGradeMax)
                continue;

            if (bSpecial && listHero[i].eUnitType == UnitType.eHeroGeneral)
                continue;

            if (!bSpecial && listHero[i].eUnitType == UnitType.eHeroSpecial)
                continue;

            list.Add(listHero[i]);
        }

        return list;
    }


    public static BuffData GetBuff(BuffKey eID)
    {
        return dictBuff[eID];
    }

    public static RelicData GetRelic(RelicKey eKey)
    {
        return dictRelic[eKey];
    }

    public static EventData GetEvent(EventKey eKey)
    {
        return dictEvent[eKey];
    }

    public static StartOptionData GetStartOption(EventKey eKey)
    {
        return dictStartOption[eKey];
    }

    /// <summary>
    /// Works on a copy so listEventStart keeps every start event; each key in GC.listAbsentEvent is
    /// removed before the draw from GC.GetRandom.
    /// </summary>
    public static EventData GetRandomEvent()
    {
        List<EventKey> list = new List<EventKey>();
        list.AddRange(listEventStart);

        for (int i = 0; i < GC.listAbsentEvent.Count; i++)
        {
            if (list.Contains(GC.listAbsentEvent[i]))
                list.Remove(GC.listAbsentEvent[i]);
        }

        return GetEvent(list[GC.GetRandom(0, list.Count)]);
    }

    /// <summary>
    /// Keeps unlocked relics of exactly the given grade that are not in GC.listAbsentRelic; a relic
    /// tied to a mawang is kept only when it matches GC.current.eMawang.
    /// </summary>
    public static List<RelicData> GetUnlockRelicByGrade(byte byGrade)
    {
        List<RelicData> list = new List<RelicData>();

        for (int i=0;i < listUnlockRelic.Count; ++i)
        {
            if (GC.listAbsentRelic.Contains(listUnlockRelic[i].eKey))
                continue;

            if (listUnlockRelic[i].byGrade != byGrade)
                continue;

            if (listUnlockRelic[i].eMawang != MawangKey.eNone && listUnlockRelic[i].eMawang != GC.current.eMawang)
                continue;
            list.Add(listUnlockRelic[i]);
        }

        return list;
    }

    /// <summary>
    /// The key is "COMMAND_" followed by the enum member name, so an EventCmd named eX looks up
    /// "COMMAND_eX" and falls back to that key text when missing.
    /// </summary>
    public static string GetEventCmdMsg(EventCmd eCmd)
    {
        return GetStrings("COMMAND_" + eCmd.ToString());
    }

    /// <summary>
    /// Shrine requests search listUnlockShrine and every other type searches listUnlockRoom only,
    /// so unlocked recipe rooms in listUnlockModiRoom are never returned.
    /// </summary>
    public static List<RoomData> GetUnlockRoomByType(RoomType eType)
    {
        List<RoomData> list = new List<RoomData>();
        List<RoomData> listSearch = null;

        if (eType == RoomType.eShrine)
            listSearch = listUnlockShrine;
        else
            listSearch = listUnlockRoom;

        for (int i = 0; i < listSearch.Count; ++i)
        {
            if (listSearch[i].eRoomType == eType)
                list.Add(listSearch[i]);
        }

        return list;
    }

    public static LevelUpData GetLevelUp(LevelUpKey eID)
    {
        return dictLevelUp[eID];    
    }

    /// <summary>
    /// Exact grade match over unlocked plain rooms, skipping keys in GC.listAbsentRoom.
    /// </summary>
    public static List<RoomData> GetRoomByGrade(byte byGrade)
    {
        List<RoomData> list = new List<RoomData>();

        for (int i = 0; i < listUnlockRoom.Count; ++i)
        {
            if (listUnlockRoom[i].byGrade != byGrade)
                continue;

            if (GC.listAbsentRoom.Contains(listUnlockRoom[i].eRoomKey))
                continue;

            list.Add(listUnlockRoom[i]);
        }

        return list;
    }

    /// <summary>
    /// Copies the list to an array and uses the array overload, so both forms pick the same way.
    /// </summary>
    public static byte GetRandomRoomGrade(List<int> listGrade)
    {
        int[] gradeArray = new int[listGrade.Count];
        for (int i = 0; i < listGrade.Count; ++i)
            gradeArray[i] = listGrade[i];

        return GetRandomRoomGrade(gradeArray);
    }

    /// <summary>
    /// Weighted pick: each grade in arrGrade contributes its aryRoomGradeRate weight. For {0, 1,
    /// 2}, nMax is 100 + 35 + 10 = 145 and the ranges are [0,100), [100,135) and [135,145); a draw
    /// of 120 misses the first and returns grade 1. A draw at or above nMax returns the last grade,
    /// and a grade listed twice counts its weight twice.
    /// </summary>
    public static byte GetRandomRoomGrade(int[] arrGrade)
    {
        int nMax = 0;
        for (int i = 0; i < arrGrade.Length ; ++i)
            nMax += aryRoomGradeRate[arrGrade[i]];

        int nRand = GC.GetRandom(0, nMax);

        int nLoop = 0;

        if (nRand >= nMax)
            return (byte)arrGrade[arrGrade.Length - 1];

        for (int i = 0; i < arrGrade.Length; ++i)
        {
            if (nLoop <= nRand && nRand < nLoop + aryRoomGradeRate[arrGrade[i]])
            {                
                return (byte)arrGrade[i];
            }

            nLoop += aryRoomGradeRate[arrGrade[i]];
        }

        return (byte)arrGrade[0];
    }

    /// <summary>
    /// Same weighted pick as GetRandomRoomGrade but over aryGradeRate; the two weight arrays are
    /// separate fields, so changing one does not affect the other picker.
    /// </summary>
    public static byte GetRandomGrade(int[] arrGrade)
    {
        int nMax = 0;
        for (int i = 0; i < arrGrade.Length; ++i)
            nMax += aryGradeRate[arrGrade[i]];

        int nRand = GC.GetRandom(0, nMax);

        int nLoop = 0;

        if (nRand >= nMax)
            return (byte)arrGrade[arrGrade.Length - 1];

        for (int i = 0; i < arrGrade.Length; ++i)
        {
            if (nLoop <= nRand && nRand < nLoop + aryGradeRate[arrGrade[i]])
            {                
                return (byte)arrGrade[i];
            }

            nLoop += aryGradeRate[arrGrade[i]];
        }

        return (byte)arrGrade[0];
    }


    public static MawangData GetMawang(MawangKey eID)
    {
        return dictMawang[eID]; 
    }

    public static PowerData GetPower(PowerKey eID)
    {
        return dictPower[eID];      
    }

    /// <summary>
    /// Builds a fresh list of every start option, removes eStartOption11 while
    /// GC.isPlayingChallenge reports ePoorTenant and eStartOption6 for eCareMawang, then redraws
    /// for as long as the eStartOptionEnd entry comes up.
    /// </summary>
    public static StartOptionData eRandomStartOption
    {
        get
        {
            List<StartOptionData> list = new List<StartOptionData>(dictStartOption.Values);

            if (GC.isPlayingChallenge(ChallengeBattleKey.ePoorTenant) && list.Contains(GetStartOption(EventKey.eStartOption11)))
                list.Remove(GetStartOption(EventKey.eStartOption11));

            if (GC.isPlayingChallenge(ChallengeBattleKey.eCareMawang) && list.Contains(GetStartOption(EventKey.eStartOption6)))
                list.Remove(GetStartOption(EventKey.eStartOption6));

            StartOptionData ple = list[GC.GetRandom(0, list.Count)];

            while(ple.eKey.Equals(EventKey.eStartOptionEnd))
                ple = list[GC.GetRandom(0, list.Count)];

            return ple;
        }
    }

    /// <summary>
    /// Clears every derived list, rebuilds them from the table lock flags, then applies the
    /// player's unlocks; clearing first means repeated calls do not stack entries.
    /// </summary>
    public static void ResetMWUnlockItem()
    {
        listUnlockRoom.Clear();
        listUnlockModiRoom.Clear();

        listUnlockRelic.Clear();

        listUnlockShrine.Clear();
        listUnlockMonster.Clear();
        listUnlockModiMonster.Clear();

        listUnlockEquipment.Clear();
        listUnlockRareEquip.Clear();

        listUnlockMawang.Clear();
        listUnlockSkill.Clear();

        listUnlockBook.Clear();


        listLockRelic.Clear();
        listLockRoom.Clear();
        listLockMonster.Clear();

        listHero.Clear();

        List<RoomData> rooms = new List<RoomData>(dictRoomKind.Values);
        for (int i = 0; i < rooms.Count; ++i)
        {
            RoomData data = rooms[i];

            // Rooms keyed eNone or with underlying value 0 are placeholders and go into no list.
            if (data.eRoomKey == RoomKey.eNone || (int)data.eRoomKey == 0)
                continue;

            // Locked shrines and locked recipe rooms are put in no list, so listLockRoom and
            // dataRandomLockRoom only offer plain rooms.
            if (data.eRoomType == RoomType.eShrine)
            {
                if (!data.bLock)
                    listUnlockShrine.Add(data);
            }
            else
            {
                if (data.listRecipe.Count > 0 )
                {
                    if (!data.bLock)
                        listUnlockModiRoom.Add(data);
                }
                else
                {
                    if (!data.bLock)
                        listUnlockRoom.Add(data);
                    else
                        listLockRoom.Add(data);
                }
            }
        }

        List<RelicData> relics = new List<RelicData>(dictRelic.Values);        
        for (int i = 0; i < relics.Count; ++i)
        {
            if (!relics[i].bLock)
                listUnlockRelic.Add(relics[i]);
            else
                listLockRelic.Add(relics[i]);
        }

        List<UnitData> units = new List<UnitData>(dictUnit.Values);
        for (int i = 0; i < units.Count; ++i)
        {
            UnitData data = units[i];

            // Mawang units are listed only when unlocked, heroes always, and monster types are
            // split by lock flag and then by recipe; locked recipe monsters also go to
            // listLockMonster.
            if (data.eUnitType.Equals(UnitType.eMawang))
            {
                if (!data.bLock)
                    listUnlockMawang.Add(data);
            }
            else if (data.eUnitType.Equals(UnitType.eHero) || data.eUnitType.Equals(UnitType.eHeroGeneral) || data.eUnitType.Equals(UnitType.eHeroSpecial) || data.eUnitType.Equals(UnitType.eHeroLegend))
                listHero.Add(data);
            else if (data.eUnitType.Equals(UnitType.eMonster) || data.eUnitType.Equals(UnitType.eMonGirl) || data.eUnitType.Equals(UnitType.eMonGeneral))
            {
                if (!data.bLock)
                {
                    if (data.listRecipe.Count > 0)
                        listUnlockModiMonster.Add(data);
                    else
                        listUnlockMonster.Add(data);
                }
                else
                    listLockMonster.Add(data);
            }
        }

        List<EquipmentData> equips = new List<EquipmentData>(dictEquipment.Values);
        for (int i = 0; i < equips.Count; ++i)
        {
            if (!equips[i].bLock)
            {
                // Grade 3 and above counts as rare; locked equipment is put in no list here and
                // can only arrive through the player's unlocks.
                if (equips[i].byGrade >= 3)
                    listUnlockRareEquip.Add(equips[i]);
                else
                    listUnlockEquipment.Add(equips[i]);
            }
        }

        List<SkillData> skills = new List<SkillData>(dictSkill.Values);
        for (int i = 0; i < skills.Count; ++i)
        {
            if (!skills[i].bLock)
                listUnlockSkill.Add(skills[i]);
        }

        List<BookData> books = new List<BookData>(dictBook.Values);
        for (int i = 0; i < books.Count; ++i)
        {
            if (!books[i].bLock)
                listUnlockBook.Add(books[i]);
        }
    
        // Runs after the base lists are built so the player's unlocks can add to them and take
        // entries out of the lock lists.
        PlayerUnlockDataSetting();
    }

    /// <summary>
    /// Each GC.current unlock list is skipped when null. Player rooms and units are routed by
    /// recipe the same way as table entries and removed from their lock list; player equipment is
    /// split by grade 3 like table equipment.
    /// </summary>
    public static void PlayerUnlockDataSetting()
    {
        if(GC.current.listUnlockRoom != null)
        {
            for (int i = 0; i < GC.current.listUnlockRoom.Count; ++i)
            {
                RoomData data = GetRoom(GC.current.listUnlockRoom[i]);

                if (data.listRecipe.Count > 0)
                {
                    listUnlockModiRoom.Add(data);
                }
                else
                {
                    listUnlockRoom.Add(data);
                }

                listLockRoom.Remove(data);
            }
        }

        if (GC.current.listUnlockRelic != null)
        {
            for (int i = 0; i < GC.current.listUnlockRelic.Count; ++i)
            {
                RelicData data = GetRelic(GC.current.listUnlockRelic[i]);
                listUnlockRelic.Add(data);
                listLockRelic.Remove(data);
            }
        }

        if (GC.current.listUnlockUnit != null)
        {
            for (int i = 0; i < GC.current.listUnlockUnit.Count; ++i)
            {
                UnitData data = GetUnit(GC.current.listUnlockUnit[i]);


                if (data.listRecipe.Count > 0)
                    listUnlockModiMonster.Add(data);
                else
                    listUnlockMonster.Add(data);

                listLockMonster.Remove(data);
            }
        }

        // Bought eUnlockMW items add the unit whose id is the item's fValue truncated to short;
        // bought eWakeMW and eUnlockSkin items parse strValue as a UnitSkinKey and add it to
        // GC.current.listUnlockUnitSkin only when absent.
        List<RebirthStoreData> tore = new List<RebirthStoreData>(dictRebirthStore.Values);

        for (int i = 0; i < tore.Count; ++i)
        {
            if (tore[i].eSubCategory == RebirthStoreCategory.eUnlockMW)
            {
                if (GC.CheckBuyRebirthStoreItem(tore[i].eKey))
                {
                    listUnlockMawang.Add(GetUnit((short)tore[i].fValue));
                }
            }
            else if(tore[i].eSubCategory == RebirthStoreCategory.eWakeMW || tore[i].eSubCategory == RebirthStoreCategory.eUnlockSkin)
            {
                if (GC.CheckBuyRebirthStoreItem(tore[i].eKey))
                {
                    UnitSkinKey strSkinKey = (UnitSkinKey)System.Enum.Parse(typeof(UnitSkinKey), tore[i].strValue);
                    if (!GC.current.listUnlockUnitSkin.Contains(strSkinKey))
                        GC.current.listUnlockUnitSkin.Add(strSkinKey);

                }
            }
        }

        // listReward index 1 is the normal-difficulty reward value and index 2 the hard one, both
        // parsed as unit ids; the first grants that unit as a mawang and the second grants that
        // unit's wake skin when GetUnitWakeSkin finds one.
        if (GC.CheckChallengeBattleClear(ChallengeBattleKey.eCareMawang, 1))
        {
            listUnlockMawang.Add(GetUnit(short.Parse(GetChallengeBattle(ChallengeBattleKey.eCareMawang).listReward[1])));
        }
        if(GC.CheckChallengeBattleClear(ChallengeBattleKey.eCareMawang, 2))
        {
            UnitSkinKey sugoi = GetUnitWakeSkin(short.Parse(GetChallengeBattle(ChallengeBattleKey.eCareMawang).listReward[2]));
            if (!GC.current.listUnlockUnitSkin.Contains(sugoi))
                GC.current.listUnlockUnitSkin.Add(sugoi);
        }

        if(GC.current.listUnlockEquip != null)
        {
            for (int i = 0; i < GC.current.listUnlockEquip.Count; ++i)
            {
                EquipmentData data = GetEquipment(GC.current.listUnlockEquip[i]);

                if (data.byGrade >= 3)
                    listUnlockRareEquip.Add(data);
                else
                    listUnlockEquipment.Add(data);
            }
        }
        

        if (GC.current.listUnlockSkill != null)
        {
            for (int i = 0; i < GC.current.listUnlockSkill.Count; i++)
            {
                SkillData data = GetSkill(GC.current.listUnlockSkill[i]);
                listUnlockSkill.Add(data);
            }
        }

        // Runs last because it reads listUnlockBook, which is complete only at this point.
        RefreshAbleBook();
    }

    /// <summary>
    /// A book already in GC.current.dictBook is skipped; otherwise it is available when it has no
    /// prerequisite or its prerequisite key is present. When GC.current.dictBook is null, only
    /// books without a prerequisite are listed.
    /// </summary>
    public static void RefreshAbleBook()
    {
        listAbleBook.Clear();
        for (int i = 0; i < listUnlockBook.Count; ++i)
        {
            if (GC.current.dictBook != null && GC.current.dictBook.ContainsKey(listUnlockBook[i].eKey))
                continue;

            if (listUnlockBook[i].ePreRead == BookKey.eNone || (GC.current.dictBook != null && GC.current.dictBook.ContainsKey(listUnlockBook[i].ePreRead)))
                listAbleBook.Add(listUnlockBook[i]);
        }
    }

    public static EquipmentData GetEquipment(short sID)
    {
        return dictEquipment[sID];  
    }

    public static MWRebirthCharData GetMWRebirthChar(MWRebirthKey eID)
    {
        return dictMWRebirthChar[eID];  
    }

    public static BossBattleData GetBossBattleData(int nCount)
    {
        return dictBossBattle[nCount];
    }

    public static ActionStoreData GetActionStoreData(ActionStoreKey eKey)
    {
        return dictActionStore[eKey];
    }

    public static DifficultData GetDifficultData(int nLevel)
    {
        return dictDifficult[nLevel];
    }

    /// <summary>
    /// Returns keys of unlocked skills whose eUnit is eAll and that are not in listWithout; skills
    /// bound to any specific unit type are never returned.
    /// </summary>
    public static List<SkillKey> GetSkillByUnitType(List<SkillKey> listWithout)
    {
        List<SkillKey> list = new List<SkillKey>();

        List<SkillData> listSkill = new List<SkillData>();
        listSkill.AddRange(listUnlockSkill);

        for (int i = 0; i < listSkill.Count; i++)
        {
            if (listWithout.Contains(listSkill[i].eID))
                continue;

            if (listSkill[i].eUnit != UnitType.eAll)
                continue;

            list.Add(listSkill[i].eID);
        }

        return list;
    }

    /// <summary>
    /// Random locked plain room, or null when there are none.
    /// </summary>
    public static RoomData dataRandomLockRoom
    {
        get
        {
            if (listLockRoom.Count == 0)
                return null;
            return listLockRoom[GC.GetRandom(0, listLockRoom.Count)];
        }
    }

    /// <summary>
    /// Random locked relic, or null when none remain.
    /// </summary>
    public static RelicData dataRandomLockRelic
    {
        get
        {            
            if (listLockRelic.Count == 0)
                return null;
            return listLockRelic[GC.GetRandom(0, listLockRelic.Count)];
        }
    }

    /// <summary>
    /// Random locked monster, including recipe monsters, or null when none remain.
    /// </summary>
    public static UnitData dataRandomLockUnit
    {
        get
        {            
            if (listLockMonster.Count == 0)
                return null;

            return listLockMonster[GC.GetRandom(0, listLockMonster.Count)];
        }
    }

    /// <summary>
    /// Every room with a recipe, whatever its lock flag, built fresh on each read.
    /// </summary>
    public static List<RoomData> listSpeialModiRoom
    {
        get
        {
            List<RoomData> list = new List<RoomData>();
            List<RoomData> listRoom = new List<RoomData>(dictRoomKind.Values);

            for (int i = 0; i < listRoom.Count;++i)
            {
                if (listRoom[i].listRecipe.Count > 0)
                    list.Add(listRoom[i]);
            }

            return list;
        }
    }

    /// <summary>
    /// Every unit with a recipe that is not in listHero, whatever its lock flag; relies on listHero
    /// already being filled by ResetMWUnlockItem.
    /// </summary>
    public static List<UnitData> listSpecialModiMonster
    {
        get
        {
            List<UnitData> list = new List<UnitData>();
            List<UnitData> listUnit = new List<UnitData>(dictUnit.Values);

            for (int i = 0; i < listUnit.Count; ++i)
            {
                if (listHero.Contains(listUnit[i]))
                    continue;

                if (listUnit[i].listRecipe.Count > 0)
                    list.Add(listUnit[i]);
            }

            return list;
        }
    }

    /// <summary>
    /// Repeats the string pass of LoadData from _stringXls, so it needs LoadData to have run first;
    /// the dictionary is cleared so the Add calls do not collide with the previous entries.
    /// </summary>
    public static void ReloadString()
    {
        dictString.Clear();
        for (int i = 0; i < _stringXls.sheets.Count; ++i)
        {
            for (int j = 0; j < _stringXls.sheets[i].list.Count; ++j)
            {
                DataStrings.Param param_string = _stringXls.sheets[i].list[j];

                List<string> list_string = new List<string>();
                list_string.Add(param_string.Kor.Replace("\\n", "\n"));
                list_string.Add(param_string.Jpn.Replace("\\n", "\n"));
                list_string.Add(param_string.Eng.Replace("\\n", "\n"));
                list_string.Add(param_string.zhCN.Replace("\\n", "\n"));
                list_string.Add(param_string.zhTW.Replace("\\n", "\n"));

                if (i == 0)
                    dictString.Add(param_string.ID, list_string);
                else
                    dictString.Add(_stringXls.sheets[i].name + "_" + param_string.ID, list_string);
            }
        }
    }

    /// <summary>
    /// Sets the eDarkRoad room's nBatchMonster to the sum of two store factors truncated toward
    /// zero, so 2 and 1.5 give 3, then stores the record back under its key.
    /// </summary>
    public static void RefreshGameData()
    {
        RoomData data = GetRoom(RoomKey.eDarkRoad);
        data.nBatchMonster = (int)(GC.GetRebirthStoreFactor(ValueKey.eMWSecurity) + GC.GetRebirthStoreFactor(ValueKey.eMWSecurity2));

        dictRoomKind[RoomKey.eDarkRoad] = data;
    }

    public static RebirthStorePackData GetRebirthStorePackData(ValueKey eKey)
    {
        return dictRebirthStorePack[eKey];
    }

    /// <summary>
    /// Combines rare and regular unlocked equipment and keeps only the exact grade, so the result
    /// holds rare items first.
    /// </summary>
    public static List<EquipmentData> GetUnlockEquipmentByGrade(byte byGrade)
    {
        List<EquipmentData> follow = new List<EquipmentData>();
        follow.AddRange(listUnlockRareEquip);
        follow.AddRange(listUnlockEquipment);

        List<EquipmentData> list = new List<EquipmentData>();
        for (int i = 0; i < follow.Count; ++i)
        {
            if (follow[i].byGrade == byGrade)
                list.Add(follow[i]);        
        }
        return list;
    }

    /// <summary>
    /// Linear scan over all packs by category; the result is a new list each call.
    /// </summary>
    public static List<RebirthStorePackData> GetRebirthStorePackByCategory(RebirthStoreCategory eKey)
    {
        List<RebirthStorePackData> data = new List<RebirthStorePackData>(dictRebirthStorePack.Values);
        List<RebirthStorePackData> list = new List<RebirthStorePackData>();

        for(int i = 0; i < data.Count; ++i)
        {
            if (data[i].eCategory == eKey)
                list.Add(data[i]);
        }

        return list;
    }

    public static UnitSkinData GetUnitSkinData(UnitSkinKey eKey)
    {
        return dictUnitSkin[eKey];
    }

    public static HeroUpgradeCardData GetHeroUpgradeData(HeroUpgradeKey eKey)
    {
        return dictHeroUpgrade[eKey];
    }

    /// <summary>
    /// Collects the keys of every rebirth character row belonging to the given mawang, in
    /// dictionary enumeration order.
    /// </summary>
    public static List<MWRebirthKey> GetMWRebirthChar(MawangKey eKey)
    {
        List<MWRebirthCharData> data = new List<MWRebirthCharData>();
        data.AddRange(dictMWRebirthChar.Values);

        List<MWRebirthKey> list = new List<MWRebirthKey>();

        for(int i = 0; i < data.Count; ++i)
        {
            if (data[i].eMawang == eKey)
                list.Add(data[i].eID);
        }

        return list; 
    }

    public static ChallengeBattleData GetChallengeBattle(ChallengeBattleKey eKey)
    {
        return dictChallengeBattle[eKey];
    }

    /// <summary>
    /// Returns the first eWake skin whose UnitIdx matches the unit id, in dictionary enumeration
    /// order, or eNone when the unit has none.
    /// </summary>
    public static UnitSkinKey GetUnitWakeSkin(short sID)
    {
        List<UnitSkinData> list = new List<UnitSkinData>(dictUnitSkin.Values);

        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].sUnitIdx == sID && list[i].eType == UnitSkinType.eWake)
                return list[i].eKey;
        }

        return UnitSkinKey.eNone;
    }

    /// <summary>
    /// Matches a store item's strValue against the skin key's enum member name, returning the first
    /// hit or eNone.
    /// </summary>
    public static ValueKey GetRebirthStoreSkinIitem(UnitSkinKey eKey)
    {
        List<RebirthStoreData> list = new List<RebirthStoreData>(dictRebirthStore.Values);

        for(int i = 0; i < list.Count; ++i)
        {
            if (list[i].strValue == eKey.ToString())
                return list[i].eKey;
        }

        return ValueKey.eNone;
    }

    /// <summary>
    /// Adds the pack cost of the skin's store item and of its paired item named with "Dummy"
    /// appended: an item named eX also prices eXDummy. That name must exist in ValueKey, or
    /// Enum.Parse throws.
    /// </summary>
    public static int GetSkinPrice(UnitSkinKey eKey)
    {
        ValueKey eCart = GetRebirthStoreSkinIitem(eKey);
        ValueKey eDummy = (ValueKey)System.Enum.Parse(typeof(ValueKey), eCart.ToString() + "Dummy");

        return GetItemCostInRebirthStoreMaseogPack(eCart) + GetItemCostInRebirthStoreMaseogPack(eDummy);
    }

    /// <summary>
    /// eNone and items that belong to no pack both cost 0.
    /// </summary>
    public static int GetItemCostInRebirthStoreMaseogPack(ValueKey eKey)
    {
        if (eKey == ValueKey.eNone)
            return 0;
        RebirthStorePackData data = GetRebirthPackOfItem(eKey);
        return (data != null) ? data.nCost : 0;
    }

    /// <summary>
    /// Returns the first pack whose Detail list contains the key, or null when no pack lists it.
    /// </summary>
    public static RebirthStorePackData GetRebirthPackOfItem(ValueKey eKey)
    {
        List<RebirthStorePackData> list = new List<RebirthStorePackData>(dictRebirthStorePack.Values);

        for(int i = 0; i < list.Count; ++i)
        {
            if (list[i].listDetail.Contains(eKey))
                return list[i];
        }

        return null;
    }

    public static BookData GetBook(BookKey eKey)
    {
        return dictBook[eKey];
    }

    /// <summary>
    /// Requirement of the next read after nNowClearRead completed reads, using the same formula as
    /// nTotalReadCnt: nClear 5, nClearInc 2 and two reads done give 5 + 2 * 2 = 9, the third term
    /// of that sum.
    /// </summary>
    public static int GetMaxBookReadCnt(BookKey eKey, int nNowClearRead)
    {
        return GetBook(eKey).nClear + (GetBook(eKey).nClearInc * nNowClearRead);
    }
}
