/*
 * Records for eggs, events and action store entries. Display text and sprites are fetched on each
 * read through BData.GetStrings and ResourceMgr.
 */
using UnityEngine;


namespace CALMENO
{
    public class EggData
    {
        public short sID;
        public string strSprite;

        /// <summary>
        /// These keys are fixed, so every egg shows the same name and description whatever its sID.
        /// </summary>
        public string strName { get { return BData.GetStrings("UI0204"); } }
        public string strDesc { get { return BData.GetStrings("UI0205"); } }
    }

    public class EventData
    {
        public EventKey eKey;
        public EventKey eStartKey;
        public bool bRepeat;

        /// <summary>
        /// Each event holds three branches, suffixed 01 to 03, and each branch has its own text,
        /// condition strings, command strings and sub-event keys.
        /// </summary>
        public string strDist01;
        public string[] arrCon01;
        public string[] arrCmd01;
        public EventKey[] arrSubDist01;

        public string strDist02;
        public string[] arrCon02;
        public string[] arrCmd02;
        public EventKey[] arrSubDist02;

        public string strDist03;
        public string[] arrCon03;
        public string[] arrCmd03;
        public EventKey[] arrSubDist03;

        public string strMsg { get { return BData.GetStrings("EVENT_" + eKey); } }
        public Sprite sprite { get { return ResourceMgr.GetEventSprite(eStartKey.ToString()); } }
    }

    public class ActionStoreData
    {
        public ActionStoreKey eKey;
        public int nPrice;
        public int nInc;
    }
}
