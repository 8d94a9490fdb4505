/*
 * Two read modes with explicit values 0 and 1; an unset field is ReadCacheOrNetwork.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }
}
