/*
 * Groups rooms into four kinds numbered 0 to 3, with eNone at -1.
 */
namespace CALMENO
{
    public enum RoomType
    {
        eNone = -1,
        eFight,
        eTrap,
        eFunction,
        eShrine// 제단
    }
}
