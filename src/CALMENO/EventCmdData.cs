/*
 * Pairs an EventCmd value with a message string; both fields are NonSerialized.
 */
namespace CALMENO
{
    using System;

    public class EventCmdData
    {
        [NonSerialized]
        public EventCmd eCmdKey;
        [NonSerialized]
        public string strMsg;
    }
}
