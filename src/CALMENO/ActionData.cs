/*
 * Describes one action by key, type and rate. On every read it builds the display name, the
 * description and the icon by adding a prefix to the key's enum name.
 */
using UnityEngine;

namespace CALMENO {
    public class ActionData {
        public TaskKey eKey;
        public TaskType eType;
        public int nRate;

        public string strName {
            get {
                return BData.GetStrings("ACTION_" + eKey.ToString());
            }
        }

        public string strDesc {
            get {
                return BData.GetStrings("ACTDSC_" + eKey.ToString());
            }
        }

        public Sprite sprite {
            get {
                // A missing icon returns null, through GetEtcSprite.
                return ResourceMgr.GetEtcSprite("Action_" + eKey.ToString());
            }
        }
    }
}
