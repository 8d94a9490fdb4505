/*
 * Holds the saved state of a run: day count, task tree, HP and mana, owned monsters and rooms,
 * unlocks, bans, logs and challenge settings. Many counters use the Anti-Cheat Toolkit's obscured
 * types, which keep the values encoded in memory while they behave like plain numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    [Serializable]
    public class SaveData
    {
        public ObscuredString strVersion = string.Empty;
        public bool bActive;
        public bool bBossKill;
        /// <summary>
        /// Starts at 0; ActionTreeCanvas compares it with the day needed to clear the current
        /// challenge.
        /// </summary>
        public ObscuredInt nDay = 0;
        public MawangKey eMawang;

        public Dictionary<MawangKey, PlayerRebirthData> dictRebirth = new Dictionary<MawangKey, PlayerRebirthData>();

        public PlayerMonsterData dataMW;
        /// <summary>
        /// Indexed [column, row]: ActionTreeCanvas reads GetLength(0) as the column count and
        /// GetLength(1) as the row count, and treats TaskKey.eUnDeploy as an empty slot.
        /// </summary>
        public TaskKey[,] eTaskTree;
        public int[,] arrLastActionPoint;
        public ObscuredFloat fMWHP = 0f;
        public ObscuredFloat fMana = 0f;
        public ObscuredFloat fMaxMana = 0f;

        public Dictionary<long, PlayerMonsterData> dictMonster = new Dictionary<long, PlayerMonsterData>();
        /// <summary>
        /// Room placements; entries whose eRoomID is eNone or eEmpty hold no built room, and the
        /// earthquake event in ActionTreeCanvas skips them.
        /// </summary>
        public Dictionary<long, PlayerAreaData> dictAreaBlueprint = new Dictionary<long, PlayerAreaData>();
        public Dictionary<long, PlayerHeroUpgradeData> dictHeroUpgrade = new Dictionary<long, PlayerHeroUpgradeData>();
        public Dictionary<ChallengeBattleKey, PlayerChallengeBattle> dictChallenge = new Dictionary<ChallengeBattleKey, PlayerChallengeBattle>();
        public Dictionary<QuestType, ObscuredInt> dictQuest = new Dictionary<QuestType, ObscuredInt>();
        public List<QuestType> listQuestFail = new List<QuestType>();
        public Dictionary<SkillKey, ObscuredInt> dictMWSkill = new Dictionary<SkillKey, ObscuredInt>();
        public List<EventKey> listEvent = new List<EventKey>();
        public List<LevelUpKey> listLevelUp = new List<LevelUpKey>();
        public List<SkillKey> listNextSkill = new List<SkillKey>();
        public Dictionary<RelicKey, ObscuredInt> dictRelic = new Dictionary<RelicKey, ObscuredInt>();
        public Dictionary<BuffKey, ObscuredInt> dictMWStat = new Dictionary<BuffKey, ObscuredInt>();
        public List<int[,]> listTaskTreePoint = new List<int[,]>();
        public List<RoomKey> listUnlockRoom = new List<RoomKey>();
        public List<RelicKey> listUnlockRelic = new List<RelicKey>();
        public List<short> listUnlockUnit = new List<short>();
        public List<UnitSkinKey> listUnlockUnitSkin = new List<UnitSkinKey>();
        public List<SkillKey> listUnlockSkill = new List<SkillKey>();
        public List<short> listUnlockEquip = new List<short>();

        /// <summary>
        /// Loose per-key values, split by type so that each is held in the matching obscured type.
        /// </summary>
        public Dictionary<ValueKey, ObscuredBool> dictBoolValues = new Dictionary<ValueKey, ObscuredBool>();
        public Dictionary<ValueKey, ObscuredInt> dictIntValues = new Dictionary<ValueKey, ObscuredInt>();
        public Dictionary<ValueKey, ObscuredLong> dictLongValues = new Dictionary<ValueKey, ObscuredLong>();
        public Dictionary<ValueKey, ObscuredFloat> dictFloatValues = new Dictionary<ValueKey, ObscuredFloat>();
        public Dictionary<ValueKey, ObscuredDouble> dictDoubleValues = new Dictionary<ValueKey, ObscuredDouble>();

        public Dictionary<LogKey, ObscuredInt> dictLog = new Dictionary<LogKey, ObscuredInt>();
        public List<RoomKey> listLogRoom = new List<RoomKey>();
        public List<RelicKey> listLogRelic = new List<RelicKey>();
        public List<short> listLogUnit = new List<short>();
        public List<short> listLogHero = new List<short>();
        public List<short> listLogEquipment = new List<short>();

        public bool bFinishMonsterCompose;
        public List<PlayerMonsterData> listSuccMonster = new List<PlayerMonsterData>();
        public List<PlayerAreaData> listSuccRoom = new List<PlayerAreaData>();
        public List<PlayerMonsterData> listSaveMonster = new List<PlayerMonsterData>();
        public List<PlayerAreaData> listSaveRoom = new List<PlayerAreaData>();

        public Dictionary<ValueKey, PlayerRebirthStoreData> dictRebirthStore = new Dictionary<ValueKey, PlayerRebirthStoreData>();
        public Dictionary<ShopID, ObscuredInt> dictShop = new Dictionary<ShopID, ObscuredInt>();

        /// <summary>
        /// Both default to eNone, so a new save has no last action store item or event.
        /// </summary>
        public ActionStoreKey eLastActionStoreItem = ActionStoreKey.eNone;
        
        public EventKey eLastActionEventKey = EventKey.eNone;

        public List<short> listBanMonster = new List<short>();
        public List<short> listBanUnlockMonster = new List<short>();
        public List<RelicKey> listBanRelic = new List<RelicKey>();
        public List<RelicKey> listBanUnlockRelic = new List<RelicKey>();
        public List<RoomKey> listBanRoom = new List<RoomKey>();
        public List<RoomKey> listBanUnlockRoom = new List<RoomKey>();

        public BattleMode eBattleMode;
        /// <summary>
        /// eNone and -1 mean no challenge is set. ActionTreeCanvas reads both only when eBattleMode
        /// is eChallenge, and PopupChallengeClear labels difficulties 0 to 2.
        /// </summary>
        public ChallengeBattleKey eChallengeBatteKey = ChallengeBattleKey.eNone;
        public int nChallengeBattleDiff = -1;

        public Dictionary<BookKey, PlayerBookData> dictBook = new Dictionary<BookKey, PlayerBookData>();
    }
}
