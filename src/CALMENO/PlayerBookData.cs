/*
 * Serializable reading progress for one book: a capped total read count and the number of
 * completed read rounds.
 */
namespace CALMENO
{
    using System;

    [Serializable]
    public class PlayerBookData
    {
        public BookKey eKey;
        private int nTotalReadCntVal;
        public int nReadClearCnt;

        public int nTotalReadCnt
        {
            get
            {
                return this.nTotalReadCntVal;
            }
            // The setter clamps to the book's nTotalReadCnt from BData, so a larger value is
            // stored as that limit. There is no lower bound.
            set
            {
                int num = BData.GetBook(this.eKey).nTotalReadCnt;
                if (value > num)
                {
                    value = num;
                }
                this.nTotalReadCntVal = value;
            }
        }

        /// <summary>
        /// Reads within the current round: the total minus each finished round's maximum. For
        /// example, a total of 25 with two rounds capped at 10 gives 5.
        /// </summary>
        public int nReadCnt
        {
            get
            {
                if (this.nReadClearCnt < 1)
                {
                    return this.nTotalReadCnt;
                }
                int nTotalReadCnt = this.nTotalReadCnt;
                for (int i = 0; i < this.nReadClearCnt; i++)
                {
                    nTotalReadCnt -= BData.GetMaxBookReadCnt(this.eKey, i);
                }
                return nTotalReadCnt;
            }
        }

        public bool isAllRead => (BData.GetBook(this.eKey).nMaxRead == this.nReadClearCnt);
    }
}
