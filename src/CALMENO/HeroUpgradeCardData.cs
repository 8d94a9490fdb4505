/*
 * Static data for one hero upgrade card: its value, bonus, buff and icon keys, user unit type,
 * invoke type and command.
 */
namespace CALMENO
{
    using System;

    public class HeroUpgradeCardData
    {
        [NonSerialized]
        public HeroUpgradeKey eKey;
        [NonSerialized]
        public float fValue;
        [NonSerialized]
        public int nBonus;
        [NonSerialized]
        public BuffKey eBuffkey;
        [NonSerialized]
        public BuffKey eBuffIcon;
        [NonSerialized]
        public UnitType eUserType;
        [NonSerialized]
        public BuffInvoke eInvokeType;
        [NonSerialized]
        public HeroUpgradeCmd eCmd;
        public string strName => BData.GetStrings("HEROUPG_" + this.eKey.ToString());

        /// <summary>
        /// The description is keyed by eCmd, not eKey, so cards with the same command share one
        /// description.
        /// </summary>
        public string strDesc => BData.GetStrings("HEROUPGDSC_" + this.eCmd.ToString());
    }
}
