/*
 * Named integer codes; eNone is -1, so default(ActionStoreKey) is eEgg (0), not eNone.
 */
namespace CALMENO
{
    public enum ActionStoreKey
    {
        eNone = -1,
        eEgg,
        eMonCompose,
        eMWCompose,
        eBuildPack,
        eRoomModi,
        eMonModi,
        eMonSale
    }
}
