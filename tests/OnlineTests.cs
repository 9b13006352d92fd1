using ExitGames.Client.Photon;
using Xunit;
using static PhotonNetwork;

namespace Tests
{
    public class OnlineTests : GameRun
    {
        static string Search(string mode)
        {
            Do("UI_MENU.btnPlay");
            Do("UI_MENU.btnModes" + mode);
            Do("wait 3");
            return Screen();
        }

        static void Join(string names)
        {
            foreach (char n in names)
                Do("join " + n);
        }

        [Fact]
        public void ClassicSearchWaitsInItsRoomUntilPlayCancels()
        {
            string s = Search("Classic");
            Assert.True(isMasterClient);
            Assert.Contains("txtPlayers: 1 / 6", s);
            Assert.Contains("textTimeLoading: 0:02", s);
            Do("UI_MENU.btnPlay");
            Do("wait 1");
            Assert.False(connected || UI_MENU.IsPlaying);
            Assert.DoesNotContain("Loading", Screen());
        }

        [Fact]
        public void FullRoomIsClosedAndItsMasterLoadsTheMatch()
        {
            Search("Classic");
            Do("UI_MENU.btnPlay");
            Search("Classic");
            string arena = Game.Settings.ArenaID;
            Join("abcde");
            Assert.False(room.IsOpen);
            Do("wait 2");
            Assert.True(CORE.InGame);
            Assert.Equal(arena, Game.Settings.ArenaID);
            Assert.Contains("LOADING.window", Screen());
        }

        [Fact]
        public void DropWhileTheMatchWaitsForReadyCallsShowsTheMessageInTheMenu()
        {
            Search("Classic");
            Join("abcde");
            Do("wait 1.5");
            Assert.Equal(1, GameInit.main.PlayersReady);
            Assert.Contains("txtPlayers: 1 / 6", Screen());
            // The message comes only from the next 5 s ready call, if it falls before the menu loads.
            Do("wait 4");
            Do("drop");
            Do("wait 2");
            Assert.True(CORE.InMenu);
            Assert.Contains("DISCONNECTED", Screen());
        }

        [Fact]
        public void DeathmatchAndSurviveSearchWithTheirPresets()
        {
            Search("Deathmatch");
            Assert.Equal(3, Game.Settings.Lives);
            Assert.Equal((int)GameMode.DEATHMATCH, room.CustomProperties["m"]);
            Do("UI_MENU.btnPlay");
            Assert.Contains("1 / 6", Search("Survive"));
            Assert.Equal(30f, Game.Settings.TimerHit);
            Assert.Equal((int)GameMode.SURVIVE, room.CustomProperties["m"]);
        }

        [Fact]
        public void LeaversAreCountedAndOnlyAFullRoomStarts()
        {
            Search("Classic");
            Join("abcd");
            Do("leave b");
            Assert.Contains("txtPlayers: 4 / 6", Screen());
            Join("b");
            Assert.True(room.IsOpen);
            Join("e");
            Assert.False(room.IsOpen);
        }

        [Fact]
        public void MasterLeftAloneInTheMatchDisconnectsToTheMenu()
        {
            Search("Classic");
            Join("abcde");
            Do("wait 1.5");
            foreach (char n in "abcde")
                Do("leave " + n);
            Do("wait 6");
            Assert.True(CORE.InMenu);
            Assert.False(connected);
        }

        [Fact]
        public void RefusalForThePlayerCapRetriesAfterFiveSeconds()
        {
            Search("Classic");
            MatchMaking.OnReachedMaxCCU(new OperationResponse { ReturnCode = ErrorCode.MaxCcuReached });
            Do("drop");
            Assert.True(UI_MENU.IsPlaying);
            Do("wait 4.5");
            Assert.False(connected);
            Do("wait 1");
            Assert.True(inRoom);
        }

        [Fact]
        public void FakeStartsDropTheConnectionBackToTheMenu()
        {
            foreach (bool menu in new[] { true, false })
            {
                DelegatesMenu.fakeStartMenu = menu;
                DelegatesMenu.fakeStartGame = !menu;
                Search("Classic");
                Join("abcde");
                Do("wait 1.5");
                DelegatesMenu.fakeStartMenu = DelegatesMenu.fakeStartGame = false;
                Assert.False(connected);
                Assert.Equal(menu, CORE.InMenu);
                Do("wait 2");
                Assert.True(CORE.InMenu && !UI_MENU.IsPlaying);
            }
        }
    }
}
