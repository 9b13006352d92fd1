/*
 * Plays matches against five bots and checks the countdown, the HUD, damage and kill credit,
 * pausing, lives, results and rewards. Play opens the bot mode from the menu, runs an optional
 * action while the arena loads, then waits. Hits sends hit commands. The helpers read the running
 * GameInit, where the local player is pool index 5 and the bots are indexes 0 to 4. Out counts the
 * cars gone from the six-car target list.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Player.Host;

namespace Tests
{
    public class MatchTests : GameRun
    {
        static GameInit G => GameInit.main;
        static InfoPlayer P(int i) => PlayersPool.Players[i].player;
        /// <summary>
        /// This is 0 while all six cars are still in G.targets, and each car removed from the list
        /// adds one.
        /// </summary>
        static int Out => 6 - G.targets.Count;
        static Transform Cam => RCCCarCamera.instance.transform;
        /// <summary>
        /// Picks the target closest to the camera, used to see whether the finish camera has moved
        /// on to another car.
        /// </summary>
        static GameObject Near() => G.targets.OrderBy(t => Vector3.Distance(t.transform.position, Cam.position)).First();
        static Color Rank(int i) => Find("UI_RANK " + i + "/UI_RANK.imgBG").GetComponent<UnityEngine.UI.Image>().color;

        static void Play(Action set = null, float wait = 7)
        {
            Do("UI_MENU.btnPlay");
            Do("UI_MENU.btnModesAI");
            // The action runs before the wait, so settings set here apply to the match that is
            // loading.
            set?.Invoke();
            Do("wait " + wait);
        }

        static void Hits(params string[] hits)
        {
            foreach (string h in hits)
                Do("hit " + h);
        }

        [Fact]
        public void AiMatchStartsWithBotsAndCountdown()
        {
            int ads = MobileAds.Shown.GetValueOrDefault("interstitial");
            CARS.BodyColorSet(CARS.SelectedID, Color.green);
            // The default wait of 7 s is cut to 2 s, so the loading window and the countdown can
            // be checked while they run.
            Play(() => Assert.True(Find("LOADING.window").activeSelf), 2);
            Assert.Contains("CountDownMain: " + G.arenaManager.ArenaName, Screen());
            // Five distinct names show that each bot got its own car.
            Assert.Equal(5, G.targets.Take(5).Select(t => t.name).Distinct().Count());
            Assert.Equal(G.enemyColors, PlayersPool.Players.Take(5).Select(p => p.player.Color));
            Assert.Equal(Statistics.NickNameGet(), P(5).name);
            Assert.Equal(Color.green, PlayersPool.Players[5].vehicle.bodyColor);
            Assert.Equal(6, Find("Radar.pnlTargets").transform.childCount);
            // At 3.5 s later the countdown is on 1 and every car is still held kinematic; one more
            // second reaches FIGHT and frees the player's car.
            Do("wait 3.5");
            Assert.Contains("CountDownMain: 1", Screen());
            Assert.True(G.targetsRigidbody.All(r => r.isKinematic));
            Do("wait 1");
            Assert.Contains("CountDownMain: FIGHT", Screen());
            Assert.False(G.playerRigid.isKinematic);
            Assert.True(Find("Music Track").GetComponent<AudioSource>().isPlaying);
            // Exactly one more interstitial was shown than before the match.
            Assert.Equal(ads + 1, MobileAds.Shown["interstitial"]);
        }

        [Fact]
        public void HudShowsDashboardMarkersAndHitTimer()
        {
            // Shortens the hit timer to 5 s before the match starts.
            Play(() => Game.Settings.TimerHit = 5);
            Do("UI_GAME.btnHUDGas 1");
            Do("wait 2");
            string s = Screen();
            Assert.DoesNotContain("Speed: 0\n", s);
            Assert.Contains("Gear: 2", s);
            Assert.Contains("Health: 100%", s);
            Assert.Contains("CountDownCar: 3", s);
            // One marker arrow shows for each of the five bots.
            Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<CAR_UI>().Count(c => c.transform.Find("Arrow").gameObject.activeSelf));
            Do("wait 2.5");
            Assert.Equal(0, P(0).Lives);
        }

        [Fact]
        public void ContactCreditsDamageAndKill()
        {
            // By the first test's timings FIGHT comes about 6.5 s after loading starts, so the
            // first hit is sent during the countdown and the later hits after it.
            Play(null, 3);
            Hits("0 1 30");
            Do("wait 4");
            Hits("0 1 30", "player 0 90");
            Assert.Equal((70, 1, 120, 0), (P(5).damage, P(5).Kills, P(0).damage, P(0).Kills));
            // One car is out, and its radar marker is gone, leaving five of the six.
            Assert.Equal((1, 5), (Out, Find("Radar.pnlTargets").transform.childCount));
            Assert.Contains("Health: 10%", Screen());
        }

        [Fact]
        public void PauseSettingsRestartAndMenu()
        {
            Play();
            Hits("0 1 10");
            Do("UI_GAME.btnPause");
            // Pausing stops time and shows one banner; resuming restores full time and hides the
            // banner.
            Assert.Equal((0f, 1), (Time.timeScale, MobileAds.VisibleBanners));
            Assert.Contains("UI_GAME.pnlPause", Screen());
            Do("UI_GAME.btnSettings");
            Do("UI_GAME_SETTINGS.sliderDistance 9");
            Do("wait 2");
            // The camera distance set in the paused settings applies at once, and the 9 is also
            // saved for the selected car, where it survives the match restart.
            Assert.True(Vector3.Distance(Cam.position, G.playerTransform.position) > 9);
            Do("UI_GAME_SETTINGS.btnBack");
            Do("UI_GAME.btnResume");
            Assert.Equal((1f, 0), (Time.timeScale, MobileAds.VisibleBanners));
            Do("UI_GAME.btnRestart");
            Do("wait 8");
            // Restarting the match resets the bot's damage.
            Assert.Equal(0, P(0).damage);
            Assert.Equal(9, CARS.Camera.DistanceGet(CARS.SelectedID));
            Do("UI_GAME.btnPause");
            Do("UI_GAME.btnMenu");
            Do("wait 5");
            // Choosing Menu from the pause panel returns to the menu scene once it has loaded.
            Assert.Equal(Game.SCENE_STATE.MENU, Game.SceneState);
        }

        [Fact]
        public void ResultsAfterTheLastBotWithBonus()
        {
            Play();
            Hits("0 1 50", "player 0 50", "2 3 100", "4 1 100");
            // The finish screen isn't up 2.9 s after the last bot goes out, but it must be by 3.1
            // s.
            Do("wait 2.9");
            Assert.False(UI_GAME_FINISH.IsFinished);
            Do("wait 0.2");
            string s = Screen();
            Assert.Contains("pnlStandings", s);
            // Each score line starts with "UI_RANK.txtScores: ", which is 19 characters, so
            // l[19..] leaves only the number, and the scores are joined in screen order.
            Assert.Equal("150,100,100,100,50,50", string.Join(",", s.Split('\n').Where(l => l.StartsWith("UI_RANK.txtScores")).Select(l => l[19..])));
            Assert.Contains("TRAINING", s);
            Assert.Equal(Color.black, Rank(6));
            Do("UI_GAME_FINISH.btnVideoReward");
            // Skips the first nine characters of the reward text to read the bonus amount.
            int bonus = int.Parse(Find("UI_GAME_FINISH.txtRewardEarned").GetComponent<TMPro.TextMeshProUGUI>().text[9..]);
            Do("UI_GAME_FINISH.btnAccept");
            Do("wait 5");
            // Currency rewards aren't switched on in this match, so the cash grows by the video
            // bonus alone.
            Assert.Equal(10000 + bonus, Currency.Get(CURRENCY.CASH));
        }

        [Fact]
        public void LivesBringCarsBackUntilOut()
        {
            // With two lives each, a car that loses one comes back instead of leaving the match.
            Play(() => Game.Settings.Lives = 2);
            var car = G.playerController;
            Hits("player 0 100");
            Assert.Equal((1, 1, 0), (P(0).Lives, P(5).Lives, Out));
            // The player's car is replaced by a new controller and put back on its start position,
            // index 5.
            Assert.NotEqual(car, G.playerController);
            Assert.Equal(G.startPositions[5].position, G.playerTransform.position);
            Assert.Contains("Lives: x1", Screen());
            Hits("player 0 100");
            Assert.Equal(2, Out);
            Do("wait 3.1");
            Assert.True(UI_GAME_FINISH.IsFinished);
        }

        [Fact]
        public void RankingRewardsAndCameraCycle()
        {
            // Turns on currency and statistics rewards for this match.
            Play(() => Game.Settings.Currency = Game.Settings.Statistics = true);
            Hits("1 0 50", "player 0 50", "player 2 50");
            Do("wait 3.1");
            string s = Screen();
            // The results layout puts three spaces between each label and its value.
            foreach (string t in new[] { "Position:   2", "Cash:   200", "Coins:   2", "Expirience:   33" })
                Assert.Contains("txtMain" + t, s);
            Assert.Equal(Color.black, Rank(2));
            Do("UI_GAME_FINISH.btnCameraView");
            Do("wait 3");
            Do("UI_GAME_FINISH.btnCameraMode");
            Do("UI_GAME_FINISH.btnCameraRight");
            Do("UI_GAME_FINISH.btnCameraMode");
            Do("wait 1");
            var seen = Near();
            Do("wait 5");
            // After 5 s the nearest target is a different car, so the cycling finish camera has
            // moved on.
            Assert.NotEqual(seen, Near());
            Do("UI_GAME_FINISH.btnAccept");
            Do("wait 5");
            // The starting 10,000 cash and 100 coins plus the 200 cash and 2 coins earned, with
            // one game counted.
            Assert.Equal((10200, 102, 1), (Currency.Get(CURRENCY.CASH), Currency.Get(CURRENCY.COINS), Statistics.GamesGet()));
        }
    }
}
