/*
 * Serializable per-player record of an ID, culture points, a unit ID and a base unit level.
 */
namespace CALMENO
{
    using System;

    [Serializable]
    public class CulturePlayerData
    {
        public long uID;
        public int nCulturePoint;
        public short sUnitsId;
        public int nUnitBaseLevel;
    }
}
