/*
 * Holds one room's battle-time values: its identity, level, an upgrade flag, float bonuses kept in
 * Obscured wrapper types, and buff keys paired with buff values. Every field is marked
 * NonSerialized. The copy property gives callers a separate instance they can change without
 * touching this one.
 */
namespace CALMENO
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;

    public class BattleAreaData
    {
        [NonSerialized]
        public long uID;
        [NonSerialized]
        public RoomKey eRoomID;
        [NonSerialized]
        public ObscuredBool bUpgrade = false;
        [NonSerialized]
        public int nLevel;
        [NonSerialized]
        public ObscuredFloat fHitDmgToRage = 0f;
        [NonSerialized]
        public ObscuredFloat fAtkDmgToArmor = 0f;
        [NonSerialized]
        public ObscuredFloat fTrapDmgBonus = 0f;
        [NonSerialized]
        public ObscuredFloat fBurnBonus = 0f;
        [NonSerialized]
        public ObscuredFloat fShockBonus = 0f;
        [NonSerialized]
        public ObscuredFloat fPoisonBonus = 0f;
        [NonSerialized]
        public ObscuredFloat fSlowBonus = 0f;
        [NonSerialized]
        public ObscuredFloat fMonsterAtkBonus = 0f;
        [NonSerialized]
        public ObscuredFloat fMonsterDefBonus = 0f;
        [NonSerialized]
        public ObscuredFloat fValue1 = 0f;
        [NonSerialized]
        public ObscuredFloat fValue2 = 0f;
        [NonSerialized]
        public ObscuredFloat fDamage = 0f;
        /// <summary>
        /// Both buff arrays start empty, not null, so copy and loops over them work on a fresh
        /// instance.
        /// </summary>
        [NonSerialized]
        public BuffKey[] arrBuffKey = new BuffKey[0];
        [NonSerialized]
        public int[] arrBuffValue = new int[0];

        /// <summary>
        /// Each read builds a new instance. Scalar fields are assigned one by one, and both buff
        /// arrays are reallocated, so the copy shares no array with this instance.
        /// </summary>
        public BattleAreaData copy
        {
            get
            {
                var data = new BattleAreaData();
                data.uID = this.uID;
                data.eRoomID = this.eRoomID;
                data.bUpgrade = this.bUpgrade;
                data.nLevel = this.nLevel;
                data.fHitDmgToRage = this.fHitDmgToRage;
                data.fAtkDmgToArmor = this.fAtkDmgToArmor;
                data.fTrapDmgBonus = this.fTrapDmgBonus;
                data.fBurnBonus = this.fBurnBonus;
                data.fShockBonus = this.fShockBonus;
                data.fPoisonBonus = this.fPoisonBonus;
                data.fSlowBonus = this.fSlowBonus;
                data.fMonsterAtkBonus = this.fMonsterAtkBonus;
                data.fMonsterDefBonus = this.fMonsterDefBonus;
                data.fValue1 = this.fValue1;
                data.fValue2 = this.fValue2;
                data.fDamage = this.fDamage;

                data.arrBuffKey = new BuffKey[this.arrBuffKey.Length];
                data.arrBuffValue = new int[this.arrBuffValue.Length];
                // The arrays are parallel: arrBuffValue[i] belongs to arrBuffKey[i]. The loop runs
                // to arrBuffKey.Length for both, so the value array is expected to have the same
                // length.
                for(var i = 0; i < this.arrBuffKey.Length; ++i)
                {
                    data.arrBuffKey[i] = this.arrBuffKey[i];
                    data.arrBuffValue[i] = this.arrBuffValue[i];
                }

                return data;
            }
        }
    }
}
