// Key holder for Google Play receipt validation (CrossPlatformValidator in Purchaser.ProcessPurchase).
// The real file is generated with the store's public key, which this project doesn't ship: it holds
// no key, so receipt validation keeps refusing.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
