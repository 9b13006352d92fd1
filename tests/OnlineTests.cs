/*
 * Runs online searches and matches against the Photon stub, using commands that join, drop or
 * remove remote players and replay their RPCs. Search opens a mode from the menu and waits 3 s for
 * the room. Join adds one remote player for each character of its argument. RemoteClientsStart
 * sends, message by message, what each remote client sends while starting. A room fills at six
 * players, the local master plus five remote ones; it then closes and the master loads the match.
 */
using ExitGames.Client.Photon;
using UnityEngine;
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

        /// <summary>What each remote client's GameInit sends in turn: ready, spawn, initiated, customization, loaded.</summary>
        static void RemoteClientsStart(string names)
        {
            // Each message goes to every client before the next message starts, so all clients
            // report ready before any of them spawns. {1} is the pool index i + 1 and {0} is i +
            // 2, so client "a" (i = 0) sends "PlayerReady remote-user-2", then "SpawnOnNetwork 63
            // 1 2001", and so on.
            foreach (string message in new[] { "PlayerReady remote-user-{0}", "SpawnOnNetwork 63 {1} {0}001", "Initiated {1}", "SyncVinyl {1} 1A4DCCFF 0 1A4DCCFF 2 FFFFFFFF 000000FF 0.5 1 BFBFBFFF 333333FF 120 0.5", "Loaded {1}" })
                for (int i = 0; i < names.Length; i++)
                    Do("rpc " + names[i] + " " + string.Format(message, i + 2, i + 1));
        }

        [Fact]
        public void FullRoomPlaysTheMatchThroughTheRemoteClientsMessages()
        {
            Search("Classic");
            Join("abcde");
            // Gives the master 1.5 s to start the match before the remote clients report in.
            Do("wait 1.5");
            RemoteClientsStart("abcde");
            Do("wait 1");
            string s = Screen();
            // Once every client has loaded, the loading window is gone and the arena countdown
            // runs.
            Assert.DoesNotContain("LOADING.window", s);
            Assert.Contains("CountDownMain: ARENA", s);
            Assert.Contains("NickName: e", s);
            Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<CAR_UI>().Count(c => c.transform.Find("Arrow").gameObject.activeSelf));
            // Remote player "a" sits at pool index 1, and the local player is at index 5.
            Assert.Equal((6, "a", 2, 1), (PlayersPool.Players.Count, PlayersPool.Players[1].player.name, PlayersPool.Players[1].vehicle.vinyl, PlayersPool.Players[5].vehicle.rims));
            Do("wait 5");
            var a = Player.Host.Car("1");
            // A target 3 units across and 4 ahead is 5 units away; after 0.1 s car a is between 1
            // and 4 units from it, so it moves toward the sent state without reaching it, while
            // the steering angle is applied in full.
            Vector3 to = a.transform.position + new Vector3(3, 0, 4);
            Do(FormattableString.Invariant($"state a {to.x} {to.y} {to.z} 90 15"), "wait 0.1");
            Assert.InRange(Vector3.Distance(a.transform.position, to), 1f, 4f);
            Assert.Equal(15f, a.FrontLeftWheelCollider.steerAngle);
            Do("leave a");
            // A player who leaves has no lives left.
            Assert.Equal(0, PlayersPool.Players[1].player.Lives);
            Do("hit player 2 45", "hit player 3 45", "hit 2 1 100", "hit 3 1 100", "hit 4 1 100", "hit 5 1 100", "wait 3.5");
            Assert.True(UI_GAME_FINISH.IsFinished);
            Do("UI_GAME_FINISH.btnAccept", "UI_GAME_FINISH.btnAccept", "wait 5");
            Assert.True(CORE.InMenu);
            // The player's two 45-point hits count 90 damage in the statistics, and the cash and
            // coins end above the starting 10,000 and 100.
            Assert.Equal((10045, 102, 7), (Currency.Get(CURRENCY.CASH), Currency.Get(CURRENCY.COINS), Currency.Get(CURRENCY.EXP)));
            Assert.Equal((1, 90), (Statistics.GamesGet(), Statistics.DamageGet()));
        }

        [Fact]
        public void MultiplayerManagerButtonsStartAndCancelTheSearch()
        {
            var manager = new GameObject("UIMultiplayerManager");
            manager.AddComponent<UIMultiplayerManager>();
            // The manager is built by hand here instead of through the menu, and the mode is set
            // before the search starts.
            Player.Placeholders.Fill(manager);
            Game.Set(GameMode.CLASSIC);
            Do("wait 0.1", "UIMultiplayerManager.buttonQuickMatchSearch", "wait 3");
            Assert.True(inRoom);
            Do("UIMultiplayerManager.buttonCancelSearch");
            Assert.False(connected);
        }

        [Fact]
        public void ClassicSearchWaitsInItsRoomUntilPlayCancels()
        {
            string s = Search("Classic");
            // The first searcher creates the room and so is its master, alone out of six.
            Assert.True(isMasterClient);
            Assert.Contains("txtPlayers: 1 / 6", s);
            Assert.Contains("textTimeLoading: 0:02", s);
            // Pressing play again cancels the search, disconnects and leaves the menu idle.
            Do("UI_MENU.btnPlay");
            Do("wait 1");
            Assert.False(connected || UI_MENU.IsPlaying);
            Assert.DoesNotContain("Loading", Screen());
        }

        [Fact]
        public void FullRoomIsClosedAndItsMasterLoadsTheMatch()
        {
            // The first search is cancelled, so the match is loaded from a second room.
            Search("Classic");
            Do("UI_MENU.btnPlay");
            Search("Classic");
            // Reads the arena picked for this room before it fills; the loaded match must use the
            // same one.
            string arena = Game.Settings.ArenaID;
            Join("abcde");
            // The sixth player closes the room.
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
            // Only the master counts as ready, since no remote client has sent PlayerReady.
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
            // Deathmatch presets three lives and Survive a 30 s hit timer, and each stores its
            // mode in the room property "m".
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
            // With b gone the count drops from five to four, the master and three remote players;
            // two more joins bring it to six, and only the sixth closes the room.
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
            // With every remote player gone, the master is alone and ends up disconnected in the
            // menu.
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
            // After the player-cap refusal and a drop, the search keeps running; it stays
            // disconnected at 4.5 s and is back in a room by 5.5 s.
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
            // Runs once with the fake menu start and once with the fake game start; both flags are
            // cleared after the join, so later starts run normally.
            foreach (bool menu in new[] { true, false })
            {
                DelegatesMenu.fakeStartMenu = menu;
                DelegatesMenu.fakeStartGame = !menu;
                Search("Classic");
                Join("abcde");
                Do("wait 1.5");
                DelegatesMenu.fakeStartMenu = DelegatesMenu.fakeStartGame = false;
                Assert.False(connected);
                // The connection drops either way, but only the fake menu start is already back in
                // the menu here; 2 s later both runs are.
                Assert.Equal(menu, CORE.InMenu);
                Do("wait 2");
                Assert.True(CORE.InMenu && !UI_MENU.IsPlaying);
            }
        }
    }
}
