/*
 * Describes one book from static data: its key, clear counts, lock state, grade, read limits, the
 * book read before it, and buff keys with values. All fields are NonSerialized. The name and
 * description come from BData.GetStrings, using the stored keys with a prefix added.
 */
namespace CALMENO
{
    using System;
    using UnityEngine;

    public class BookData
    {
        [NonSerialized]
        public BookKey eKey;
        [NonSerialized]
        public int nClear;
        [NonSerialized]
        public int nClearInc;
        [NonSerialized]
        public bool bLock;
        [NonSerialized]
        public int nMaxRead;
        [NonSerialized]
        public byte byGrade;
        [NonSerialized]
        public int nTotalReadCnt;
        [NonSerialized]
        public int nVolume;
        [NonSerialized]
        public BookKey ePreRead;
        [NonSerialized]
        public string strNameKey;
        [NonSerialized]
        public string strDescKey;
        [NonSerialized]
        public BuffKey[] arrBuffKey;
        [NonSerialized]
        public int[] arrBuffVal;
        [NonSerialized]
        public float fValue;

        public string strName => BData.GetStrings("BOOK_" + this.strNameKey);

        public string strDesc => BData.GetStrings("BOOKDSC_" + this.strDescKey);

        /// <summary>
        /// The icon is chosen by grade; for example, byGrade 2 loads the etc sprite "Book2".
        /// </summary>
        public Sprite icon => ResourceMgr.GetEtcSprite("Book" + this.byGrade);
    }
}
