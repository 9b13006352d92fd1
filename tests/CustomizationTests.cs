/*
 * Drives the car customization screen through player commands and checks which looks are charged,
 * which are only previewed and reverted, and which are kept across a restart of the same saved
 * game. The constructor opens the screen right after the base class has started a fresh game. C
 * prefixes each command with the customization screen's name, M reads the material of one car
 * part, and Look turns every renderer of the car into one comparable string.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CustomizationTests : GameRun
    {
        public CustomizationTests() => Do("UI_MENU.btnCustomization");

        static void C(params string[] lines)
        {
            foreach (string l in lines)
                Do("UI_CUSTOMIZATION." + l);
        }

        /// <summary>
        /// Takes a child path under the car manager, such as "Wheels/FL", and returns that
        /// renderer's material; a part that isn't found makes Find return null, and the call then
        /// throws.
        /// </summary>
        static Material M(string part) => UI_MENU.CarManager.transform.Find(part).GetComponent<Renderer>().material;

        /// <summary>
        /// Includes inactive renderers and each one's active flag, so hiding or showing a part also
        /// changes the snapshot; a null texture adds nothing to its entry.
        /// </summary>
        static string Look() => string.Join(",", UI_MENU.CarManager.GetComponentsInChildren<Renderer>(true).Select(r => r.material.color + r.material.mainTexture?.name + r.gameObject.activeSelf));

        [Fact]
        public void BoughtLookIsChargedAndKeptAfterRestart()
        {
            // Body paint costs 500 cash here, since the balance drops from the starting 10,000 to
            // 9,500.
            C("btnPaint", "btnPaintBody", "colorPickerPaintBody #00FF00", "pricePaintBody/PanelPrice.btnBuy");
            Assert.Equal(9500, Currency.Get(CURRENCY.CASH));
            // Carbon is only selected, not bought, so it shows while previewing but must be gone
            // after the restart.
            C("btnPaintBodyToPaint", "btnPaintHood", "btnPaintHoodCarbon");
            Assert.Equal("Carbon", M("Hood").mainTexture.name);
            // These four purchases take the cash from 9,500 to 7,800 and the coins from 100 to 85.
            C("btnPaintHoodToPaint", "btnPaintShadow", "colorPickerPaintShadow #0000FF", "sliderShadowBrigntness 0.5", "pricePaintShadow/PanelPrice.btnBuy",
                "btnPaintShadowToPaint", "btnPaintToCustomization", "btnRims", "scrollRims 2", "priceRims/PanelPrice.btnBuy", "btnRimsToCustomization",
                "btnVinyls", "scrollVinyls 1", "colorPickerVinyls #FF0000", "sliderVinylsAlpha 0.5", "priceVinyls/PanelPrice.btnBuy", "btnVinylsToCustomization",
                "btnTint", "colorPickerTint #0000FF", "sliderTint 0.8", "priceTint/PanelPrice.btnBuy");
            Assert.Equal(7800, Currency.Get(CURRENCY.CASH));
            Assert.Equal(85, Currency.Get(CURRENCY.COINS));
            Restart();
            Assert.Equal(Color.green, CARS.BodyColorGet(UI_MENU.CarID));
            Assert.Equal(Color.green, M("Body").color);
            Assert.Equal(Color.green, M("Hood").color);
            Assert.Null(M("Hood").mainTexture);
            // The blue underglow is scaled by the brightness slider, so 0.5 times full blue gives
            // (0, 0, 0.5).
            Assert.Equal(new Color(0, 0, 0.5f), M("Underglow").color);
            Assert.Equal("Rims_Racing", M("Wheels/FL").mainTexture.name);
            Assert.Equal("1", M("Vinyl").mainTexture.name);
            // The vinyl slider sets the alpha, so red at 0.5 reads (1, 0, 0, 0.5); the tint keeps
            // blue in the same way, with the slider's 0.8 as its alpha.
            Assert.Equal(new Color(1, 0, 0, 0.5f), M("Vinyl").color);
            Assert.Equal(new Color(0, 0, 1, 0.8f), M("Windows").color);
        }

        [Fact]
        public void BackWithoutBuyingRestoresTheBoughtLookAndSavesNothingElse()
        {
            // The body is bought in green and then previewed in blue before the page is left.
            C("btnPaint", "btnPaintBody", "colorPickerPaintBody #00FF00", "pricePaintBody/PanelPrice.btnBuy", "colorPickerPaintBody #0000FF", "btnPaintBodyToPaint");
            string look = Look();
            // Leaving the body page has already put the bought green back in place of the blue
            // preview.
            Assert.Contains(Color.green + "", look);
            C("btnPaintRims", "colorPickerPaintRims #FF0000", "btnPaintRimsToPaint", "btnPaintCaliper", "colorPickerPaintCaliper #FF0000", "btnPaintCaliperToPaint",
                "btnPaintShadow", "sliderShadowBrigntness 0.3", "btnPaintShadowToPaint", "btnPaintHood", "btnPaintHoodCustom", "colorPickerPaintHood #FF0000",
                "btnPaintHoodToPaint", "btnPaintToCustomization", "btnRims", "scrollRims 1", "btnRimsToCustomization",
                "btnVinyls", "scrollVinyls 2", "colorPickerVinyls #FF0000", "btnVinylsToCustomization", "btnTint", "sliderTint 1", "btnTintToCustomization");
            // None of these previews was bought, so every part is back as it was and the cash
            // stays at 9,500.
            Assert.Equal(look, Look());
            Assert.Equal(9500, Currency.Get(CURRENCY.CASH));
            Restart();
            Assert.Equal(look, Look());
        }

        [Fact]
        public void PurchaseWithoutMoneyOpensTheMarketAndSavesNothing()
        {
            // Takes the starting 100 coins down to zero, so the coin-priced racing rims can't be
            // paid for.
            Currency.Subtract(new Points(CURRENCY.COINS, 100));
            C("btnRims", "scrollRims 2", "priceRims/PanelPrice.btnBuy");
            Assert.Contains("UI_MARKET.pnlMarket", Screen());
            Assert.False(CARS.RimsIs(UI_MENU.CarID));
            C("btnRimsToCustomization");
            // Going back discards the unpaid preview and puts the stock rims back on.
            Assert.Equal("Rims_Stock", M("Wheels/FL").mainTexture.name);
        }
    }
}
