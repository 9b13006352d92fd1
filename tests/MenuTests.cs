/*
 * Checks first launch, the showroom, car buying, levels and the rating prompt from the menu. Go
 * steps right through the car carousel, which wraps after eleven slots. Slot 0 is car 61, slot 1
 * is car 63, slot 2 is car 20 and slot 3 is car 62, and the last slot is an empty new-car slot.
 * Play reads whether the play button can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player.Host;

namespace Tests
{
    public class MenuTests : GameRun
    {
        static void Go(int n) { while (n-- > 0) Do("UI_MENU.btnRight"); }

        static bool Play => Find("UI_MENU.btnPlay").GetComponent<Button>().interactable;

        [Fact]
        public void FirstLaunchRunsOnce()
        {
            // A fresh run gets a generated nickname, owns car 61, has its graphics setting saved
            // and can play.
            Assert.Matches(@"^Driver\d{1,5}$", Statistics.NickNameGet());
            Assert.True(CARS.CarGet(61) && PlayerPrefs.HasKey("parameter_graphics") && Play);
            // The starting cash and coins must not be granted again on a second launch.
            Restart();
            Assert.Contains("txtCash: 10,000", Screen());
            Assert.Contains("txtCoins: 100\n", Screen());
        }

        [Fact]
        public void ShowroomShowsLockedCarsAndTheNewCarSlot()
        {
            Go(1);
            Do("UI_MENU.btnCustomization");
            string s = Screen();
            // One step right shows car 63, locked at 5,000 cash; opening customization on a locked
            // car does nothing, and play stays disabled.
            Assert.Contains("Cars: 2_63(Clone)", s);
            Assert.Contains("txtPriceCash: 5,000", s);
            Assert.DoesNotContain("pnlCustomization", s);
            Assert.False(Play);
            Assert.Equal(61, CARS.SelectedID);
            // Eight more steps reach slot 9, priced at 400 coins; the next step is the empty slot
            // and the one after wraps to car 61.
            Go(8);
            Assert.Contains("txtPriceCoins: 400", Screen());
            Go(1);
            Assert.Contains("Cars: \n", Screen());
            Go(1);
            Assert.Contains("Cars: 1_61", Screen());
        }

        [Fact]
        public void BuyingChargesOrOpensTheMarket()
        {
            // Leaves 4,000 cash, below car 63's price of 5,000, so buying it opens the market.
            Currency.Subtract(new Points(CURRENCY.CASH, 6000));
            Go(1);
            Do("UI_MENU.btnBuy");
            Assert.Contains("UI_MARKET.pnlMarket", Screen());
            Do("UI_MARKET.btnClose");
            Go(2);
            Do("UI_MENU.btnBuy");
            // Right after buying, the coin text still starts with 9; a second later it shows 50,
            // so car 62 cost 50 of the 100 coins while the cash stays at 4,000.
            Assert.Contains("txtCoins: 9", Screen());
            Do("wait 1");
            Assert.Contains("txtCoins: 50\n", Screen());
            Assert.Contains("txtCash: 4,000", Screen());
            Assert.True(CARS.CarGet(62) && CARS.SelectedID == 62 && !CARS.CarGet(63));
            // One step left is car 20, locked behind level 2.
            Do("UI_MENU.btnLeft");
            Assert.Contains("txtBuy: LEVEL 2", Screen());
            Do("UI_MENU.btnBuy");
            Assert.Equal("level_restricted", Find("UI_MENU.animatorLevelRestricted").GetComponent<Animator>().playedState);
            Assert.False(CARS.CarGet(20));
        }

        [Fact]
        public void LevelIsExperienceOverTheLimit()
        {
            // With 1,999 experience the menu still shows level 1 with 999 on the bar; one more
            // point gives level 2 with the bar at 0.
            Currency.Add(new Points(CURRENCY.EXP, 1999));
            Restart();
            Go(2);
            Assert.Contains("txtLevel:   1", Screen());
            Assert.Equal(999, UI_MENU.main.barExp.value);
            Assert.Contains("txtBuy: LEVEL 2", Screen());
            Currency.Add(new Points(CURRENCY.EXP, 1));
            Restart();
            Go(2);
            Do("UI_MENU.btnBuy");
            Do("wait 1");
            Assert.Contains("txtLevel:   2", Screen());
            Assert.Equal(0, UI_MENU.main.barExp.value);
            // Car 20 takes all of the 10,000 starting cash.
            Assert.Contains("txtCash: 0", Screen());
            Assert.True(CARS.CarGet(20));
        }

        [Fact]
        public void RatingPromptEveryFifthGame()
        {
            Assert.DoesNotContain("pnlRate", Screen());
            // Five counted games make the next launch show the prompt; after rating, a sixth game
            // doesn't bring it back.
            for (int i = 0; i < 5; i++)
                Statistics.GamesSet();
            Restart();
            Assert.Contains("RateSystem.pnlRate", Screen());
            Do("RateSystem.btnRate");
            Do("wait 1");
            Assert.Equal("market://details?id=com.derby.game", Application.OpenedUrls[^1]);
            Assert.DoesNotContain("pnlRate", Screen());
            Statistics.GamesSet();
            Restart();
            Assert.DoesNotContain("pnlRate", Screen());
        }
    }
}
