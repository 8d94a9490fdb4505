/*
 * Serializable player settings: language, sound, display toggles, an auto attack flag and the last
 * power used. Defaults include full volume and 0.1 for fRecoverStanHP.
 */
namespace CALMENO
{
    using System;

    [Serializable]
    public class SaveOption
    {
        public int nLanguage;
        public bool bMute;
        public float fBgmVolume = 1f;
        public float fEffectVolume = 1f;
        public bool bAutoMWAtk;
        public bool bGentleman;
        public float fRecoverStanHP = 0.1f;
        public bool bShowDmageText = true;
        public bool bShowPowerDesc = true;
        public bool bShowBuffText = true;
        public bool bShowEffect = true;
        public PowerKey eLastPower = PowerKey.eNone;

        /// <summary>
        /// Auto attack depends on owning the eAutoPower rebirth store item. Without it, the getter
        /// returns false whatever is stored, and the setter stores false.
        /// </summary>
        public bool isAutoMWAtk
        {
            get
            {
                return (!global::GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower) ? false : this.bAutoMWAtk);
            }
            set
            {
                if (global::GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower))
                {
                    this.bAutoMWAtk = value;
                }
                else
                {
                    this.bAutoMWAtk = false;
                }
            }
        }
    }
}
