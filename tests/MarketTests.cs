using Player;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class MarketTests : GameRun
    {
        static int Cash => Currency.Get(CURRENCY.CASH);

        static void D(params string[] lines) => Array.ForEach(lines, l => Do(l));

        static void Drag(string item) => Host.Find(item).GetComponentInChildren<OnDragButtonInScroll>().OnBeginDrag(new PointerEventData());

        [Fact]
        public void MarketListsGoodsAndCreditsOnlyPaidPurchases()
        {
            D("UI_MENU.btnMarket");
            Assert.Contains("txtName: 10,000 CASH\nGoodsInfo.txtValue: 10,000\nGoodsInfo.txtPrice: $0.99", Screen());
            D("cash_10000/GoodsInfo.btnPurchase", "wait 1");
            Assert.Contains("PURCHASE FAILED", Screen());
            Assert.Equal(10000, Cash);
            UnityPurchasing.SetNextPurchasePaid();
            D("cash_50000/GoodsInfo.btnPurchase", "wait 1");
            Assert.Equal(60000, Cash);
        }

        [Fact]
        public void BuyingACarWithoutTheMoneyOpensTheMarket()
        {
            Currency.Credit(new Points(CURRENCY.CASH, 6000));
            D("UI_MENU.btnRight", "UI_MENU.btnBuy");
            Assert.Contains("UI_MARKET.pnlMarket", Screen());
        }

        [Fact]
        public void RemovingTheAdsIsKeptAndHidesThePanel()
        {
            D("UI_MENU.btnSettings", "wait 1");
            Assert.Contains("RemoveAdsPrice: $0.99", Screen());
            UnityPurchasing.SetNextPurchasePaid();
            D("UI_SETTINGS.btnRemoveAds", "wait 1");
            Assert.Null(AdmobAd.banner);
            for (int i = 0; i < 2; i++, Restart())
                Assert.False(AdmobAd.IsAds || AdmobAd.interstitial != null || Host.Find("UI_SETTINGS.pnlRemoveAds").activeSelf);
        }

        [Fact]
        public void ATapEndingADragBuysAndPicksNothing()
        {
            D("UI_MENU.btnMarket");
            UnityPurchasing.SetNextPurchasePaid();
            Drag("cash_10000");
            D("cash_10000/GoodsInfo.btnPurchase", "wait 1", "UI_MARKET.btnClose", "UI_MENU.btnProfile", "wait 1", "UI_PROFILE.btnAvatarShow");
            Assert.Equal(10000, Cash);
            Drag("Avatar3");
            D("Avatar3/AvatarItem.btnAccept");
            Assert.Equal(0, Statistics.AvatarGet());
        }
    }
}
