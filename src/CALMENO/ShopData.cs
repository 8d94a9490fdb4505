/*
 * Shop entry whose name and description are looked up from eID with the SHOP_ and SHOPDSC_
 * prefixes.
 */
namespace CALMENO
{
    using System;

    public class ShopData
    {
        [NonSerialized]
        public ShopID eID;
        public string strName => BData.GetStrings("SHOP_" + this.eID.ToString());

        public string strDesc => BData.GetStrings("SHOPDSC_" + this.eID.ToString());
    }
}
