/*
 * Power record with targeting, minimum level, cost, damage factors, buffs, and sound and effect
 * names. Its name key, description key and sprite name all derive from eID.
 */
using UnityEngine;

namespace CALMENO
{
    public class PowerData
    {
        public PowerKey eID;
        public string strReplace;
        public TargetFindType eTarget;
        public int nMinLevel;
        public int nCost;
        public float fDmg;
        public float fAtk;
        public float fValue01;
        public float fValue02;
        public float fValue03;
        public BuffKey[] arrBuffKey;
        public int[] arrBuffValue;
        public string strSound;
        public string strEffect;
        public short sUserID;

        public string strName { get { return BData.GetStrings("POWER_" + eID); } }
        public string strDesc { get { return BData.GetStrings("PWRDSC_" + eID); } }
        /// <summary>
        /// The sprite is looked up by the enum member's name, so renaming a PowerKey member changes
        /// which asset it needs.
        /// </summary>
        public Sprite sprite { get { return ResourceMgr.GetPowerSprite(eID.ToString()); } }
    }
}
