/*
 * Holds the saved state of one placed room: its grid cell, room kind, level, experience, upgrade
 * flag and disuse counter. The stat getters pass the room kind and an effective level to lookups
 * on GC. nNewExp folds pending experience into the long total when it is read.
 */
namespace CALMENO
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using UnityEngine;

    [Serializable]
    public class PlayerAreaData
    {
        public bool bRoomUpgrade;
        public int nGridX;
        public int nGridY;
        public int nDisuseTimes;
        public long uID = -1;
        public RoomKey eRoomID = RoomKey.eNone;
        public ObscuredInt nLevel = 0;
        public ObscuredInt nExp = 0;
        public ObscuredLong lExp = 0;

        /// <summary>
        /// Grid cells are 90.4 units apart, and X runs leftward from 229.5. nGridX 2 gives 48.7,
        /// and nGridY -1 gives -90.4.
        /// </summary>
        public float fAreaPositionX => 229.5f - 90.4f * nGridX;
        public float fAreaPositionY => 90.4f * nGridY;
        public bool isUsable { get { return nDisuseTimes <= 0; } }
        public bool isUpgraded { get { return bRoomUpgrade; } }

        /// <summary>
        /// An upgraded room is looked up two levels higher, so nLevel 3 with bRoomUpgrade reads
        /// level 5.
        /// </summary>
        public float fValue1 { get { return global::GC.GetRoomValue1(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public float fValue2 { get { return global::GC.GetRoomValue2(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public float fDamage { get { return global::GC.GetRoomDamage(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public BuffKey[] arrBuffKey { get { return global::GC.GetRoomBuffKey(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }
        public int[] arrBuffValue { get { return global::GC.GetRoomBuffValue(eRoomID, nLevel + (bRoomUpgrade ? 2 : 0)); } }

        /// <summary>
        /// Builds a new instance field by field on every read, so changing the result leaves this
        /// one as it was.
        /// </summary>
        public PlayerAreaData copy {
            get {
                PlayerAreaData data = new PlayerAreaData();
                data.uID = uID;
                data.eRoomID = eRoomID;
                data.bRoomUpgrade = bRoomUpgrade;
                data.nLevel = nLevel;
                data.nExp = nExp;
                data.lExp = lExp;
                data.nGridX = nGridX;
                data.nGridY = nGridY;
                data.nDisuseTimes = nDisuseTimes;
                return data;
            }
        }

        public long nNewExp
        {
            set { lExp = value; }
            // Reading has a side effect: nExp is added into lExp and cleared, so a second read
            // returns the same total. The setter replaces lExp and leaves nExp untouched.
            get { 
                lExp += nExp;
                nExp = 0;
                return lExp;
            }
        }
    }
}
