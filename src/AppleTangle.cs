// Key holder for App Store receipt validation (CrossPlatformValidator in Purchaser.ProcessPurchase).
// The real file is generated with the store's root certificate, which this project doesn't ship: it
// holds no key, so receipt validation keeps refusing.
namespace UnityEngine.Purchasing.Security
{
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
