// The rebirth store: maseog packs, skins, real-money packs (the store stand-in answers unpaid) and restore.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Play.Do fails the test on any "refused" output, so the steps that are expected to be refused
/// call GameHost.Command directly and assert on its text. Maseog follows the rebirth level at 10
/// per level, so each test sets the level to give itself a budget.
/// </summary>
public class StoreTests
{
    // 환생 레벨마다 마석 10개: 그 레벨까지 온 플레이어의 저장 상태
    static void ToTitleWithRebirthLv(int nLv)
    {
        Play.ToTitle();
        // The level is set after the title is reached, because Play.Start replaces GC.current; for
        // example, 15 gives the 150 maseog asserted below.
        GC.nUserRebirthLv = nLv;
    }

    static void OpenForbiddenTab()
    {
        // Opening the forbidden category asks for confirmation first, and ClickYes accepts it.
        Play.Do("call pageTitle.OnShowDavilShop", "call PopupRebirthStore.SelectCategoryForbidden Category1", "call PopupMsg.ClickYes");
    }

    [Fact]
    public void MaseogPackTakesItsCostOffersThreeCardsAndUnlocksThePickedOne()
    {
        ToTitleWithRebirthLv(15);
        Play.Do("call pageTitle.OnShowDavilShop", "call PopupRebirthStore.ShowPackDetail ScrollItemMaseogStore", "call PopupRebirthStore.SelectCategoryUnlock DetailCategory3");
        Assert.Contains("txtName: ROOM_eBetray", GameHost.Screen());
        Play.Do("call PopupRebirthStore.OnDetailClose");
        Assert.Contains("textMaseog: 150", GameHost.Screen());

        // Buying the pack takes 100 of the 150 maseog, which is why 50 is expected to remain
        // afterwards.
        Play.Do("call ScrollItemMaseogStore.OnClick", "call PopupRebirthStore.ItemBuy");
        PopupRebirthStore store = PopupRebirthStore.single;
        Assert.Equal(3, store.listSelectCard.Count(c => c.gameObject.activeSelf));
        // The first offered card is recorded so that its buy count can be checked after the unlock
        // is saved.
        ValueKey ePicked = store.listSelectCard[0].data.eKey;
        Play.Do("call ScrollItemRebirthStore.OnClick", "call PopupRebirthStore.SaveUnlockCard");

        Assert.Equal(1, GC.GetRebirthStoreTotalBuyCnt(ePicked));
        Assert.Equal(1, (int)GC.current.dictRebirthStore[ValueKey.eRebirthPack1].nBuyCnt);
        Assert.Equal(50, GC.uMaseog);
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        // Finishing the unlock is expected to write the cloud save file as well.
        Assert.True(File.Exists(Path.Combine(Play.strSaveDir, "cloud", "GameData.sav")));
    }

    [Fact]
    public void MaseogStoreRefusesWhenShortAndNeverOffersAnItemAtItsMax()
    {
        // 마석 90: 100짜리 묶음은 살 수 없다
        ToTitleWithRebirthLv(9);
        Play.Do("call pageTitle.OnShowDavilShop", "call ScrollItemMaseogStore.OnClick");
        // With 90 maseog, the 100 maseog pack leaves its buy button disabled, so no card choice
        // opens and no purchase is recorded.
        Assert.Contains("refused: btnBuy is not interactable", GameHost.Command("call PopupRebirthStore.ItemBuy"));
        Assert.False(PopupRebirthStore.single.goUnlockCardSelect.activeSelf);
        Assert.False(GC.current.dictRebirthStore.ContainsKey(ValueKey.eRebirthPack1));

        // 묶음에서 eUnit26 말고는 모두 한도까지 산 플레이어: 고를 카드는 eUnit26 하나뿐
        Play.ToTitle();
        RebirthStorePackData pack = BData.GetRebirthStorePackData(ValueKey.eRebirthPack1);
        PlayerRebirthStoreData data = new PlayerRebirthStoreData { eKey = ValueKey.eRebirthPack1 };
        // Distinct removes repeated keys in the pack's list, so each item other than eUnit26 is
        // set to its own nMax once, and nBuyCnt becomes the sum of those counts.
        foreach (ValueKey eKey in pack.listDetail.Distinct().Where(k => k != ValueKey.eUnit26))
        {
            data.dictDetail[eKey] = BData.GetRebirthStore(eKey).nMax;
        }
        data.nBuyCnt = data.dictDetail.Values.Sum();
        GC.current.dictRebirthStore[ValueKey.eRebirthPack1] = data;
        // The level is chosen so that level times nLvMaseog equals the price of nBuyCnt + 1 packs,
        // which covers the buys already recorded plus one more. For example, with 20 buys, a cost
        // of 100 and 10 maseog per level, the level is 2100 / 10 = 210.
        GC.nUserRebirthLv = (data.nBuyCnt + 1) * pack.nCost / GC.nLvMaseog;
        Play.Do("call pageTitle.OnShowDavilShop", "call ScrollItemMaseogStore.OnClick", "call PopupRebirthStore.ItemBuy");
        // Items already at their limit must not be offered, so eUnit26 is the only active card.
        Assert.Equal(new[] { ValueKey.eUnit26 }, PopupRebirthStore.single.listSelectCard.Where(c => c.gameObject.activeSelf).Select(c => c.data.eKey));
    }

    [Fact]
    public void SkinIsBoughtWithMaseogAndUnlocksWithItsDummyTwin()
    {
        // 마석 40: 50짜리 옷은 묻지도 않는다
        ToTitleWithRebirthLv(4);
        Play.Do("call pageTitle.OnNext");
        // SelectSkin is called three times to step to the skin that costs 50, which 40 maseog
        // cannot pay for.
        Play.Do("call pageTitle.SelectMW " + Play.Item<ScrollItemMawang>(m => m.eKey == MawangKey.eMWTest), "call pageTitle.SelectSkin 1", "call pageTitle.SelectSkin 1",
            "call pageTitle.SelectSkin 1");
        Assert.Contains("refused: btnSkinSale is not interactable", GameHost.Command("call pageTitle.OnBuySkin"));

        // 마석이 모이면 옷을 다시 볼 때 살 수 있다
        GC.nUserRebirthLv = 5;
        // Stepping back and forward again shows the skin anew, so its sale button reflects the new
        // 50 maseog budget.
        Play.Do("call pageTitle.SelectSkin -1", "call pageTitle.SelectSkin 1", "call pageTitle.OnBuySkin");
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Play.Do("call PopupMsg.ClickYes");

        Assert.Contains(UnitSkinKey.eLilithKor, GC.current.listUnlockUnitSkin);
        Assert.Equal(1, GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSkinLilithKor));
        // Both the skin and its dummy entry count one purchase each, yet only 50 maseog is spent
        // in total, leaving 0.
        Assert.Equal(1, GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSkinLilithKorDummy));
        Assert.Equal(0, GC.uMaseog);
    }

    [Fact]
    public void RealMoneyPackReachesTheStoreWhichAnswersUnpaidAndAPaidReceiptIsRefused()
    {
        Play.ToTitle();
        OpenForbiddenTab();
        Assert.Contains("textName: SHOP_eOriMawangPack", GameHost.Screen());

        // The store answers that nothing was paid, so the log shows the request and then
        // OnPurchaseFailed, and no shop entry is added.
        string strLog = Play.Log("call ScrollItemMaseogStore.OnClick", "call PopupRebirthStore.ItemBuy", "call PopupRebirthStore.RealBuy");
        Assert.Contains("Purchasing product asychronously: 'originalmawangpackage'", strLog);
        Assert.Contains("OnPurchaseFailed", strLog);
        Assert.Empty(GC.current.dictShop);

        // This flag is static, so it is reset in finally. A paid answer with a receipt that does
        // not validate must still grant nothing.
        StoreStandIn.bAnswerPaid = true;
        try
        {
            strLog = Play.Log("call PopupRebirthStore.ItemBuy", "call PopupRebirthStore.RealBuy");
        }
        finally
        {
            StoreStandIn.bAnswerPaid = false;
        }
        Assert.Contains("Invalid receipt, not unlocking content", strLog);
        Assert.Empty(GC.current.dictShop);
        // The pack's eMWStartLv must not be counted as bought either.
        Assert.Equal(0, GC.GetRebirthStoreTotalBuyCnt(ValueKey.eMWStartLv));
    }

    [Fact]
    public void PackWithAnItemAtItsMaxAsksFirstAndTheVipFlagStopsTheBuy()
    {
        // eMWStartLv(한도 3)를 마석으로 세 번 산 플레이어
        Play.ToTitle();
        PlayerRebirthStoreData data = new PlayerRebirthStoreData { eKey = ValueKey.eRebirthPack1, nBuyCnt = 3 };
        // Three buys of eMWStartLv reach its limit of 3, so buying a pack that contains it first
        // asks for confirmation.
        data.dictDetail[ValueKey.eMWStartLv] = 3;
        GC.current.dictRebirthStore[ValueKey.eRebirthPack1] = data;
        GC.nUserRebirthLv = 30;
        // With VIP set, accepting that confirmation is expected to stop before any purchase
        // request reaches the store.
        ObscuredPrefs.SetBool("VIP", true);
        OpenForbiddenTab();

        Play.Do("call ScrollItemMaseogStore.OnClick", "call PopupRebirthStore.ItemBuy", "call PopupRebirthStore.RealBuy");
        Assert.Contains("[PopupMsg]", GameHost.Screen());
        Assert.DoesNotContain("Purchasing product", Play.Log("call PopupMsg.ClickYes"));

        ObscuredPrefs.SetBool("VIP", false);
        Play.Do("call PopupRebirthStore.RealBuy");
        // Once the flag is cleared, the same path reaches the store, which answers unpaid.
        Assert.Contains("OnPurchaseFailed", Play.Log("call PopupMsg.ClickYes"));
    }

    // 복원 단추(goRestorePurchase)는 코드가 끈다: 그 일은 Purchaser 를 바로 부른다
    [Fact]
    public void RestoreIsRefusedUntilInitialisedAndRestoresNothingOnApple()
    {
        Play.ToTitle();
        FieldInfo field = typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static);
        object controller = field.GetValue(null);
        // Nulling the static controller through reflection makes Purchaser act as if it were not
        // initialised; finally puts the real controller back for the calls below.
        field.SetValue(null, null);
        try
        {
            Assert.Contains("RestorePurchases FAIL. Not initialized.", Play.Log(Purchaser.single.RestorePurchases));
        }
        finally
        {
            field.SetValue(null, controller);
        }

        // The host reports Android, where restoring is not supported.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Play.Log(Purchaser.single.RestorePurchases));

        // The platform is static, so it is set back to Android in finally. On this platform the
        // restore goes ahead but should deliver no purchases.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            string strLog = Play.Log(Purchaser.single.RestorePurchases);
            Assert.Contains("RestorePurchases continuing: True", strLog);
            Assert.DoesNotContain("ProcessPurchase", strLog);
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
    }
}
