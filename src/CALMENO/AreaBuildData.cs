/*
 * Serializable build record that pairs an area ID and three short area indices with a map from
 * short keys to RoomKey.
 */
namespace CALMENO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class AreaBuildData
    {
        public char cAreaID;
        public short sAreaIdxBefore;
        public short sAreaIdxAfter;
        public short sAreaIdxBuild;
        public Dictionary<short, RoomKey> dictRoomType = new Dictionary<short, RoomKey>();
    }
}
