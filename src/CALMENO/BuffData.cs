/*
 * Buff record whose name and description come from BData.GetStrings, keyed by eID's enum name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CALMENO
{
    public class BuffData
    {
        public BuffKey eID;
        public string strReplace;

        public string strName { get { return BData.GetStrings("BUFF_" + eID); } }
        public string strDesc { get { return BData.GetStrings("BUFDSC_" + eID); } }

        public Sprite icon {
            get {
                // Brackets are stripped first, so "[abc]" looks up "abc". A null strReplace
                // throws.
                return ResourceMgr.GetBuffIcon(strReplace.Replace("[", string.Empty).Replace("]",string.Empty));
            }
        }
    }
}
