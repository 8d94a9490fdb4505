/*
 * One difficulty level's type and values. The description is looked up by level, so level 3 reads
 * "DIFFDSC_3".
 */
namespace CALMENO
{
    using System;

    public class DifficultData
    {
        [NonSerialized]
        public int nLevel;
        [NonSerialized]
        public DifficultType eType;
        [NonSerialized]
        public float fValue;
        [NonSerialized]
        public float fExp;
        public string strDesc => BData.GetStrings("DIFFDSC_" + this.nLevel.ToString());
    }
}
