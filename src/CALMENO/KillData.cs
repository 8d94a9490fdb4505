/*
 * Records a kill by short ID, level and room type; all fields are NonSerialized.
 */
namespace CALMENO
{
    using System;

    public class KillData
    {
        [NonSerialized]
        public short sID;
        [NonSerialized]
        public int nLv;
        [NonSerialized]
        public RoomKey eRoomType;
    }
}
