/*
 * Serializable rebirth level and experience, held in Obscured wrapper types.
 */
namespace CALMENO
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;

    [Serializable]
    public class PlayerRebirthData
    {
        public ObscuredInt nRebirthLv = 0;
        public ObscuredInt nRebirthExp = 0;

        public ObscuredLong nNewExp = 0;
        /// <summary>
        /// Reading this property moves pending nRebirthExp into nNewExp, sets nRebirthExp to zero
        /// and raises a negative sum to 0. For example, 100 plus 20 reads as 120, and the next read
        /// stays 120.
        /// </summary>
        public long nExp
        {
            get
            {
                this.nNewExp = nNewExp + this.nRebirthExp;
                this.nRebirthExp = 0;

                if(this.nNewExp < 0)
                {
                    this.nNewExp = 0;
                }
                return this.nNewExp;
            }
            set
            {
                this.nNewExp = value;
            }
        }
    }
}
