/*
 * Declares the static state of the partial GC class: the current save and options, the dungeon and
 * battle setup in progress, global combat modifiers and lookup tables. Because these fields are
 * static, every user of GC shares them. They keep their values across scene loads until code
 * resets them.
 */
using System.Collections.Generic;
using UnityEngine;

using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GC : MonoBehaviour
{
    public static Dictionary<ValueKey, ObscuredFloat> dictRebirthStoreFactor = new Dictionary<ValueKey, ObscuredFloat>();
    public static List<RelicKey> listAbsentRelic = new List<RelicKey>();
    public static List<EventKey> listAbsentEvent = new List<EventKey>();
    public static List<short> listAbsentMonster = new List<short>();
    public static List<RoomKey> listAbsentRoom = new List<RoomKey>();

    /// <summary>
    /// Dungeon bounds are held as plain numbers: X with a maximum of 5, and Y spanning -2 to 2.
    /// </summary>
    protected static int nMaxDungeonX = 5;
    protected static int nMaxDungeonY = 2;
    protected static int nMinDungeonY = -2;
    protected static int[] arrRoomCount = new int[4];

    /// <summary>
    /// These start as fresh default objects, so they are non-null from the first access.
    /// </summary>
    public static SaveData current = new SaveData();
    public static SaveOption option = new SaveOption();
    public static TaskKey eBattleType = TaskKey.eNone;
    public static UIActionType eDungeonUIType = UIActionType.eActionCardTree;
    public static List<short> listStore = new List<short>();
    public static List<ItemType> listBattleReward = new List<ItemType>();
    public static List<string> listCardSelector = new List<string>();
    public static List<PlayerAreaData> listDungeonSetData = new List<PlayerAreaData>();
    public static bool bDungeonSetToMonSet = false;
    public static int nRefreshStoreCnt = 0;
    public static PlayerEquipmentData dataTempEquipment = null;
    public static bool bNewGame = false;
    public static bool bBossClear = false;

    /// <summary>
    /// Global modifiers, most of which start at 1. fUnitBonusHP starts at 0, fDazeEffect at 2 and
    /// fBetrayReverseChance at 0.1, so resetting them to a single common value would change these
    /// defaults.
    /// </summary>
    public static ObscuredFloat fTrapBonusDmgRate = 1;
    public static ObscuredFloat fTrapBonusDmg = 1;
    public static ObscuredFloat fSlowTrapBonusDmg = 1;
    public static ObscuredFloat fUnitBonusHP = 0;
    public static ObscuredFloat fUnitBonusHPRate = 1;
    public static ObscuredFloat fUnitBonusAtk = 1;
    public static ObscuredFloat fUnitBonusAtkRate = 1;
    public static ObscuredFloat fUnitBonusDef = 1;
    public static ObscuredFloat fUnitBonusDefRate = 1;
    public static ObscuredFloat fUnitBonusSpd = 1;
    public static ObscuredFloat fHeroBonusSpd = 1;
    public static ObscuredFloat fMonGiantBonusAtk = 1;
    public static ObscuredFloat fPoisonDmgInc = 1;
    public static ObscuredFloat fShockBonusDmg = 1;
    public static ObscuredFloat fRechargeManaSpd = 1;
    public static ObscuredFloat fHeroReduceHP = 1;
    public static ObscuredFloat fHeroReduceAtk = 1;
    public static ObscuredFloat fDazeEffect = 2;
    public static ObscuredFloat fBetrayReverseChance = 0.1f;

    /// <summary>
    /// Both dictionaries are keyed by a long ID, and dictAdjacentArea maps each key to a list of
    /// other long IDs.
    /// </summary>
    public static Dictionary<long, BattleAreaData> dictBattleArea = new Dictionary<long, BattleAreaData>();
    public static Dictionary<long, List<long>> dictAdjacentArea = new Dictionary<long, List<long>>();
    public static bool bLoadDefence = false;

    public static float fHighestDmg = 0;

    /// <summary>
    /// Readonly constants: nLvMaseog is 10 and nMaxRebirthLv is 3000, fixed for the whole run.
    /// </summary>
    public static readonly int nLvMaseog = 10;

    public static readonly ObscuredInt nMaxRebirthLv = 3000;

    /// <summary>
    /// strUpg wraps the [TEXT] token in a Unity rich-text color tag so it renders green. strNoUpg
    /// is the same token without color.
    /// </summary>
    private static string strUpg = "<color='#00ff00'>[TEXT]</color>";
    private static string strNoUpg = "[TEXT]";

    public static ObscuredFloat fHeroHealth = 0;
    public static ObscuredFloat fHeroAttack = 0;

    public static List<MWRebirthKey> listMWRebirth = new List<MWRebirthKey>();

    private static Dictionary<BookKey, string> dictBookDesc = new Dictionary<BookKey, string>();

}
