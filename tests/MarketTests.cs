/*
 * Checks the in-app market and ad removal against the purchasing stub. A purchase credits only
 * when SetNextPurchasePaid was called first. A tap that ends a scroll drag must neither buy goods
 * nor pick an avatar. Drag starts a drag on an item's scroll button, so the next tap counts as the
 * end of that drag.
 */
using Player;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class MarketTests : GameRun
    {
        static int Cash => Currency.Get(CURRENCY.CASH);

        static void Drag(string item) => Host.Find(item).GetComponentInChildren<OnDragButtonInScroll>().OnBeginDrag(new PointerEventData());

        [Fact]
        public void MarketListsGoodsAndCreditsOnlyPaidPurchases()
        {
            Do("UI_MENU.btnMarket");
            Assert.Contains("txtName: 10,000 CASH\nGoodsInfo.txtValue: 10,000\nGoodsInfo.txtPrice: $0.99", Screen());
            // No paid flag was set, so this purchase fails and the cash stays at 10,000.
            Do("cash_10000/GoodsInfo.btnPurchase", "wait 1");
            Assert.Contains("PURCHASE FAILED", Screen());
            Assert.Equal(10000, Cash);
            UnityPurchasing.SetNextPurchasePaid();
            Do("cash_50000/GoodsInfo.btnPurchase", "wait 1");
            // The starting 10,000 cash plus the 50,000 pack gives 60,000.
            Assert.Equal(60000, Cash);
        }

        [Fact]
        public void RemovingTheAdsIsKeptAndHidesThePanel()
        {
            Do("UI_MENU.btnSettings", "wait 1");
            Assert.Contains("RemoveAdsPrice: $0.99", Screen());
            UnityPurchasing.SetNextPurchasePaid();
            Do("UI_SETTINGS.btnRemoveAds", "wait 1");
            Assert.Null(AdmobAd.banner);
            // Checks the current run and then the run after one restart; the restart that follows
            // the second pass isn't checked.
            for (int i = 0; i < 2; i++, Restart())
                Assert.False(AdmobAd.IsAds || AdmobAd.interstitial != null || Host.Find("UI_SETTINGS.pnlRemoveAds").activeSelf);
        }

        [Fact]
        public void ATapEndingADragBuysAndPicksNothing()
        {
            Do("UI_MENU.btnMarket");
            UnityPurchasing.SetNextPurchasePaid();
            Drag("cash_10000");
            // The paid flag is still set, yet the cash stays at 10,000 because the tap ended the
            // drag.
            Do("cash_10000/GoodsInfo.btnPurchase", "wait 1", "UI_MARKET.btnClose", "UI_MENU.btnProfile", "wait 1", "UI_PROFILE.btnAvatarShow");
            Assert.Equal(10000, Cash);
            Drag("Avatar3");
            Do("Avatar3/AvatarItem.btnAccept");
            Assert.Equal(0, Statistics.AvatarGet());
        }
    }
}
