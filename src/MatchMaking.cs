/*
 * Runs Photon matchmaking for a single match. StartGame picks a random arena and either starts
 * offline at once or connects to Photon. From there the Photon callbacks drive each step: master
 * connection, lobby, room list update, then joining or creating a room tagged with the game mode.
 * Each room event runs CheckPlayers, and the master client starts the match for everyone by RPC
 * once the room is full. A max-CCU disconnect schedules a fresh StartGame after a real-time delay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

using Newtonsoft.Json;
using System;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Photon dispatches callbacks such as OnJoinedRoom by method name to MonoBehaviours, so these
/// private handlers are invoked without explicit subscription.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class MatchMaking : MonoBehaviour
{
    public enum RandomSearch { AUTO, MANUAL }
    public enum RoomTask { CREATE, JOIN }

    /// <summary>
    /// Holds AUTO, the enum's first value, unless assigned; AUTO uses JoinRandomRoom, and MANUAL
    /// scans the lobby's room list itself.
    /// </summary>
    MatchMaking.RandomSearch randomSearch;
    static MatchMaking _main = null;
    public static MatchMaking main
    {
        get { return _main; }
    }
    [SerializeField] PhotonView photonView;

    private void Awake()
    {
        // The UnityEngine.Object bool conversion treats a destroyed instance as null, so a
        // replacement can register after the old one is gone; extra copies remove only this
        // component, not their GameObject.
        if (_main == false)
            _main = this;
        else
        {
            Destroy(this);
            return;
        }
    }

    /// <summary>
    /// The bundle identifier and app version are concatenated with no separator and passed as
    /// Photon's game version, which keeps clients with different builds apart.
    /// </summary>
    static string GameVersion
    {
        get { return Application.identifier + Application.version; }
    }
    public static void StartGame()
    {
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to
        // Count-1 can be drawn; online clients later overwrite this with the host's choice.
        Game.Settings.ArenaID = CONTENT.ARENAS[UnityEngine.Random.Range(0, CONTENT.ARENAS.Count)];

        switch (Game.Settings.Server)
        {
            case ServerMode.OFFLAIN:
                // Offline skips Photon entirely and calls the match start locally, not through an
                // RPC.
                MatchMaking.main.StartMatch(Game.Settings.ArenaID);
                break;
            case ServerMode.RANDOM:
                ConnectToPhoton();
                break;
            case ServerMode.CUSTOM_CREATE:
                ConnectToPhoton();
                break;
            case ServerMode.CUSTOM_SEARCH:
                ConnectToPhoton();
                break;
        }
    }
    public static void StopGame()
    {
        if (Game.IsOnline)
            PhotonNetwork.Disconnect();
    }

    //ПОИСК МАТЧА
    //1й ШАГ - подключиться к Фотону (серверу)
    static void ConnectToPhoton()
    {
        Debug.Log("1.CONNECT TO PHOTON");

        RegisterPlayer();

        if (Game.Settings.CloudRegion == CloudRegionCode.none)
        {
            PhotonNetwork.ConnectToBestCloudServer(GameVersion);
        }
        else
            PhotonNetwork.ConnectToRegion(Game.Settings.CloudRegion, GameVersion);
    }
    static void RegisterPlayer()
    {
        Debug.Log("1.1.REGISTER PLAYER");

        // With hasAuthSystem false, AuthValues is left as is.
        if (!hasAuthSystem)
            return;

        PhotonNetwork.AuthValues = new AuthenticationValues { UserId = "AUTH_ID" };
        PhotonNetwork.AuthValues.AddAuthParameter("NickName", PhotonNetwork.playerName);
    }
    //2й ШАГ - присоединиться в лобби
    static void JoinLobby()
    {
        Debug.Log("2.JOIN LOBBY");

        // The nickname is set before joining the lobby so other players see it once in a room.
        PhotonNetwork.player.NickName = Statistics.NickNameGet();
        PhotonNetwork.JoinLobby();
    }
    //3й ШАГ - присоединиться комнате
    static void JoinRoom()
    {
        Debug.Log("3.JOIN ROOM");

        UpdateFriendsInfo();

        // Room list updates keep arriving, and this guard stops each update from starting another
        // join while already in a room.
        if (!PhotonNetwork.inRoom)
        {
            switch (Game.Settings.Server)
            {
                case ServerMode.RANDOM:
                    if (MatchMaking.main.randomSearch == RandomSearch.AUTO)
                        JoinOrCraeteRandomRoom(RoomTask.JOIN);
                    
                    else if (MatchMaking.main.randomSearch == RandomSearch.MANUAL)
                        JoinOrCreateRoom();
                    break;
                case ServerMode.CUSTOM_CREATE:
                    break;
                case ServerMode.CUSTOM_SEARCH:
                    break;
            }
        }
    }
    static void UpdateFriendsInfo()
    {
        Debug.Log("3.0.1.UPDATE FRIENDS INFO");

        // Split with no arguments splits on whitespace, so this requests a single ID, "userid";
        // results arrive in OnUpdatedFriendList.
        PhotonNetwork.FindFriends("userid".Split());
    }

    //подключиться к рандомной комнате
    static void JoinOrCraeteRandomRoom(RoomTask task)
    {
        Debug.Log("3.1.CONNECT OR CREATE RANDOM ROOM");

        // Key "m" is also listed in LobbyProperties, which is what lets JoinRandomRoom and the
        // manual scan filter rooms by mode.
        var hash = new Hashtable { { "m", (int)Game.Mode } };

        switch(task)
        {
            case RoomTask.JOIN:
                Debug.Log("3.1.1.JOIN TO RANDOM ROOM");
                // Convert.ToByte throws OverflowException for MaxPlayers outside 0 to 255; a
                // failed match ends in OnPhotonRandomJoinFailed, which creates the room instead.
                PhotonNetwork.JoinRandomRoom(hash, System.Convert.ToByte(Game.Settings.MaxPlayers));
                break;
            case RoomTask.CREATE:
                Debug.Log("3.1.2.CREATE RANDOM ROOM");
                MatchMaking.CreateRoom(null, Game.Settings.MaxPlayers, LobbyProperties, hash);
                break;
        }
    }
    static void JoinOrCreateRoom()
    {
        Debug.Log("3.2.CONNECT OR CREATE ROOM");

        var hash = new Hashtable { { "m", (int)Game.Mode } };

        var list = PhotonNetwork.GetRoomList();
        foreach (var room in list)
        {
            if (!room.IsOpen)
                continue;

            // A room is joined only if it is open, has the same mode, has the same capacity and
            // has a free slot. For example, an open room of the same mode with 3 of 4 players is
            // taken, while one with 4 of 4 is skipped. The first room passing every check wins.
            if ((int)room.CustomProperties[LobbyProperties[0]] != (int)hash[LobbyProperties[0]])
                continue;

            if (room.MaxPlayers != System.Convert.ToByte(Game.Settings.MaxPlayers))
                continue;

            if (room.PlayerCount >= room.MaxPlayers)
                continue;

            JoinRoom(room.Name, null);
            return;
        }
        // Reached only when no listed room qualified.
        MatchMaking.CreateRoom(null, Game.Settings.MaxPlayers, LobbyProperties, hash);
    }

    //Создать комнату
    static void CreateRoom(string name, int count, string[] lobbyProps = null, Hashtable props = null, bool isPrivat = false)
    {
        Debug.Log($"-.CREATE ROOM");

        // A null name lets the server pick one. CleanupCacheOnLeave false keeps a leaving player's
        // buffered events in the room.
        RoomOptions options = new RoomOptions()
        {
            MaxPlayers = System.Convert.ToByte(count),
            PublishUserId = true,
            IsVisible = !isPrivat,
            CleanupCacheOnLeave = false,
            CustomRoomPropertiesForLobby = lobbyProps,
            CustomRoomProperties = props
        };
            
        PhotonNetwork.CreateRoom(name, options, TypedLobby.Default);
    }
    //Присоединиться к комнате
    static void JoinRoom(string RoomName, string[] expectedUsers = null)
    {
        Debug.Log($"-.JOIN ROOM");

        PhotonNetwork.JoinRoom(RoomName, expectedUsers);
    }

    //проверяем кол-во игроков в комнате
    void CheckPlayers()
    {
        Debug.Log($"4.CHECK PLAYERS. Players {PhotonNetwork.playerList.Length}/{PhotonNetwork.room.MaxPlayers} in {PhotonNetwork.room.Name}");

        // MaxPlayers is passed for both the second and third arguments.
        UI_MENU.SetPlayersLoaded(PhotonNetwork.playerList.Length, PhotonNetwork.room.MaxPlayers, PhotonNetwork.room.MaxPlayers);

        // Only the master client can start the match, and only on an exact count, e.g. 4 of 4.
        // Because this also runs on player disconnects, a room that drops to 3 of 4 just waits
        // again.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length == PhotonNetwork.room.MaxPlayers)
            StartMatchByHost();
    }

    void StartMatchByHost()
    {
        Debug.Log("4.1.MATCH STARTED BY HOST");

        // The room is closed first so no one joins after the start has been sent.
        PhotonNetwork.room.IsOpen = false;
        // PhotonTargets.All includes the host, and the host's ArenaID replaces each client's own
        // random pick, so all clients load the same arena.
        photonView.RPC("StartMatch", PhotonTargets.All, Game.Settings.ArenaID);
    }
    [PunRPC]
    void StartMatch(string arenaID)
    {
        Debug.Log("4.2.MATCH STARTED BY HOST");

        // When fakeStartMenu is set, the player leaves Photon instead of loading the game.
        if(DelegatesMenu.fakeStartMenu)
        {
            PhotonNetwork.Disconnect();
            return;
        }

        Game.Settings.ArenaID = arenaID;

        UI_MENU.SetPlayersLoaded(Game.Settings.MaxPlayers, Game.Settings.MaxPlayers, Game.Settings.MaxPlayers);
        // Offline, all three counts are MaxPlayers. Online, they are 1, the current player count
        // and the room capacity.
        LOADING.SetPlayersLoaded(Game.Settings.Server == ServerMode.OFFLAIN ? Game.Settings.MaxPlayers : 1, Game.Settings.Server == ServerMode.OFFLAIN ? Game.Settings.MaxPlayers : PhotonNetwork.playerList.Length, Game.Settings.Server == ServerMode.OFFLAIN ? Game.Settings.MaxPlayers : PhotonNetwork.room.MaxPlayers);
        // The steps are chained: show the loading screen, then load the game resources, then load
        // the scene. Online play goes through PhotonNetwork.LoadLevel, while offline uses a plain
        // async scene load.
        LOADING.Show(() => ASSETBUNDLES.main.LoadGameResources(() =>
        {
            if(Game.Settings.Server == ServerMode.OFFLAIN)
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Game");
            else
            {
                PhotonNetwork.LoadLevel("Game");
                AnalyticsAssistant.LogEvent("match", "find_time", UI_MENU.GetLoadingTime());
            }
        }), 1.0f);
    }

    //основные методы фотона
    void OnConnectedToPhoton()
    {
        Debug.Log("C.ON CONNECTED TO PHOTON");
    }
    void OnFailedToConnectToPhoton()
    {       
        Debug.Log("C.ON FAILED TO CONNECT TO PHOTON");

        // The message is shown only while OnlineStatus.IsConnected reports true.
        if (OnlineStatus.IsConnected)
            MESSAGE.Show(new MESSAGE.MessageContainer { textMessage = "Failed to connect to server.\nCheck your internet connection." });
    }
    
    /// <summary>
    /// Set by OnReachedMaxCCU and cleared when the delayed restart begins. It makes the next
    /// disconnect schedule a retry instead of resetting the menu.
    /// </summary>
    bool reachedMaxCCU = false;
    void OnDisconnectedFromPhoton()
    {
        if(reachedMaxCCU)
        {
            RestartDelayed();
            return;
        }

        // A normal disconnect while in the menu returns the menu UI to its not-running state.
        if(CORE.InMenu)
            UI_MENU.main.RunGame(false);

        Debug.Log("C.ON DISCONNECTED FROM PHOTON");
    }
    void OnConnectedToMaster()
    {
        Debug.Log("C.ON CONNECTED TO MASTER");

        JoinLobby();
    }
    public static void OnReachedMaxCCU(OperationResponse operationResponse)
    {
        if (main == null)
            return;

        // Any return code other than MaxCcuReached is ignored, as is a call made before an
        // instance registered.
        if (operationResponse.ReturnCode != ErrorCode.MaxCcuReached)
            return;

        Debug.LogError(string.Format("Authentication failed: '{0}' Code: {1}", operationResponse.DebugMessage, operationResponse.ReturnCode));
        AnalyticsAssistant.LogEvent("ReachedMaxCCU");

        main.reachedMaxCCU = true;
    }


    Coroutine coroutineRestart;
    IEnumerator RestartNumerator(UnityEngine.Events.UnityAction call, float delay)
    {
        // The flag is cleared before waiting, so a disconnect during the delay takes the normal
        // menu path.
        reachedMaxCCU = false;

        // Real-time waiting is unaffected by Time.timeScale. RestartDelayed passes 5 seconds.
        yield return new WaitForSecondsRealtime(delay);
        call();
    }
    void RestartDelayed()
    {
        // A pending restart is stopped first, so at most one delayed StartGame is queued.
        if(coroutineRestart != null)
            StopCoroutine(coroutineRestart);
        coroutineRestart = StartCoroutine(RestartNumerator(StartGame, 5));
    }

    void OnJoinedLobby()
    {
        Debug.Log("L.ON JOINED LOBBY");
    }
    void OnReceivedRoomListUpdate()
    {
        Debug.Log("L.ON RECEIVED ROOM LIST UPDATE");

        // Each room list update retries step 3.
        JoinRoom();
    }

    static bool hasAuthSystem = false;
    static string[] LobbyProperties = new string[] { "m" };
    void OnCreatedRoom()
    {
        Debug.Log("R.ON CREATED ROOM");

        CheckPlayers();
    }

    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("R.ON PHOTON CREATE ROOM FAILED");
    }
    void OnJoinedRoom()
    {
        Debug.Log("R.ON JOINED ROOM");

        CheckPlayers();
    }

    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        switch (Game.Settings.Server)
        {
            case ServerMode.RANDOM:
                // In MANUAL mode a failed join, for instance a room filled meanwhile, rescans the
                // list and may create a room instead.
                if (MatchMaking.main.randomSearch == RandomSearch.MANUAL)
                    JoinOrCreateRoom();
                break;
            case ServerMode.CUSTOM_CREATE:
                break;
            case ServerMode.CUSTOM_SEARCH:
                break;
        }

        string lastError = string.Empty;
        // Index 0 holds the error code and index 1 the server message, which is used for every
        // code except GameDoesNotExist.
        int code = System.Convert.ToInt32(codeAndMsg[0]);
        switch (code)
        {
            case ErrorCode.GameDoesNotExist:
                lastError = "Room does not exist.";
                break;
            default:
                lastError = codeAndMsg[1].ToString();
                break;
        }

        Debug.Log("R.ON PHOTON JOIN ROOM FAILED. Error " + code + ": " + lastError);
    }
    void OnPhotonRandomJoinFailed()
    {
        Debug.Log("R.ON PHOTON RANDOM JOIN FAILED");

        // No random room matched mode and capacity, so a room with those properties is created.
        JoinOrCraeteRandomRoom(RoomTask.CREATE);
    }
    public void OnUpdatedFriendList()
    {
        Debug.Log("R.ON UPDATED FRIENDS LIST");

        foreach (FriendInfo info in PhotonNetwork.Friends)
            Debug.Log("Friend info\nname: " + info.UserId + "\nnetwork status: " + (info.IsOnline ? "online" : "offline") + "\ngame status: " + (info.IsInRoom ? "In Game" : "In Menu") + "\nroom name:" + info.Room);
    }


    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("R.ON PHOTON PLAYER CONNECTED");

        // Each arrival re-runs the count, and one may complete the room and trigger the start.
        CheckPlayers();
    }
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("R.ON PHOTON PLAYER DISCONNECTED");

        CheckPlayers();
    }
}
