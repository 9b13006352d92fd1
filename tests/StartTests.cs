/*
 * Checks that a started game shows the menu listing one starting car, 10,000 cash and 100 coins,
 * with the loading window hidden.
 */
using Xunit;

namespace Tests
{
    public class StartTests : GameRun
    {
        [Fact]
        public void StartReachesTheMenuWithTheStartingCarAndWelcomeSums()
        {
            string screen = Screen();
            Assert.Contains("Cars: 1_61(Clone)", screen);
            Assert.Contains("UI_MENU.txtCash: 10,000", screen);
            Assert.Contains("UI_MENU.txtCoins: 100", screen);
            // The loading window must still be found, yet be inactive.
            Assert.False(Player.Host.Find("LOADING.window").activeSelf);
        }
    }
}
