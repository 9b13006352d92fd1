/*
 * Checks the repeating interstitials, analytics events and the new-version message against the ad
 * and analytics stubs and a local HTTP listener.
 */
using System.Net;
using System.Net.Sockets;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using Player;
using Xunit;

namespace Tests
{
    public class ServicesTests : GameRun
    {
        static int Shown => MobileAds.Shown.GetValueOrDefault("interstitial");

        [Fact]
        public void MenuInterstitialRepeatsWithTheConsentButNotWhileSearching()
        {
            int n = Shown;
            Do("UI_MENU.btnProfile");
            Do("UI_PROFILE.toggleNonPersonilizedAds on");
            Do("UI_PROFILE.btnClose");
            // Interstitials repeat every 60 s in the menu: 61 s adds one, 60 more add a second,
            // and 130 s of searching adds none.
            Do("wait 61");
            Assert.Equal(n + 1, Shown);
            // The non-personalized toggle sends npa set to "1" with the ad request and logs the
            // change.
            Assert.Equal("1", MobileAds.LastRequest.Extras["npa"]);
            Assert.Contains("npa_admob {changed_to_npa=1}", FirebaseAnalytics.Logged);
            Do("wait 60");
            Assert.Equal(n + 2, Shown);
            Do("UI_MENU.btnPlay");
            Do("UI_MENU.btnModesClassic");
            Do("wait 130");
            Assert.Equal(n + 2, Shown);
        }

        [Fact]
        public void BuyingACarReachesAnalytics()
        {
            Do("UI_MENU.btnRight");
            Do("UI_MENU.btnBuy");
            // Buying car 63 logs a buy_car event with that car's id.
            Assert.Equal("buy_car {" + UI_MENU.CarInfo.id + "=1}", FirebaseAnalytics.Logged.Last());
        }

        [Theory]
        [InlineData("1.1", true)]
        [InlineData("1.0", false)]
        [InlineData(null, false)]
        public void OnlyANewerLiveVersionShowsTheMessage(string live, bool shown)
        {
            // Binding port 0 gets a free port from the system, which is released again so the
            // HttpListener can take it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            using var http = new HttpListener();
            // With null nothing listens on the port, so the version request fails and no message
            // appears.
            if (live != null)
            {
                http.Prefixes.Add(url);
                http.Start();
                // Answers only the first request, writing the live version as the response body.
                http.GetContextAsync().ContinueWith(t =>
                {
                    t.Result.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(live));
                    t.Result.Response.Close();
                });
            }
            Scenes.VersionUrl = url + "version";
            Restart();
            Assert.Equal(shown, Screen().Contains("NEW VERSION"));
        }
    }
}
