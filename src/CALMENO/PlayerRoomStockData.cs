/*
 * Serializable per-room-type unlock flag, stock limit, current stock and level.
 */
namespace CALMENO
{
    using System;

    [Serializable]
    public class PlayerRoomStockData
    {
        public bool bUnlock;
        public int nStockMax;
        public int nStockNow;
        public int nRoomTypeLevel;
    }
}
