/*
 * Switches the main menu between its sub-screens and mirrors multiplayer state in the lobby
 * buttons. Each screen method plays a click, activates this object and turns the competing panels
 * off. SinglePlayer and Multiplayer first compare the parsed build version with the server's
 * values and may show an update prompt instead. The room and friends lists are filled from pooled
 * prefabs through PlayerJoin, Disconnected, Connected and ShowFriendsList(List), and only the
 * master client is shown the start button and private toggle.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class UI_Menu : MonoBehaviour
{
    [SerializeField] private GameObject mainMenu;
    [SerializeField] private GameObject hideFriendsList;
    [SerializeField] private GameObject singleMenu;
    [SerializeField] private GameObject multiplayerMenu;
    [SerializeField] private GameObject characterCreation;
    [SerializeField] private UI_CharacterCreate uicharacterCreation;
    [SerializeField] private GameObject characterSelect;
    [SerializeField] private GameObject readyScreen;

    [SerializeField] private GameObject playerListPrefab;
    [SerializeField] private GameObject friendListPrefab;

    [SerializeField] private Transform multiplayerRoomList;
    [SerializeField] private GameObject friendsContainer;
    [SerializeField] private Transform friendsList;

    [SerializeField] private GameObject addFriendPanel;
    [SerializeField] private TextMeshProUGUI showFriendsText;
    [SerializeField] private GameObject joinFriendButton;
    [SerializeField] private GameObject createPrivateButton;
    [SerializeField] private GameObject findGameButton;
    [SerializeField] private GameObject disconnectButton;
    [SerializeField] private GameObject startGameButton;
    [SerializeField] private GameObject addFriendButton;
    [SerializeField] private TextMeshProUGUI uid;

    [SerializeField] private GameObject readyContinue;
    [SerializeField] private GameObject readySingle;
    [SerializeField] private GameObject readyMulti;
    [SerializeField] private TextMeshProUGUI modeText;
    [SerializeField] private GameObject modeToggle;
    [SerializeField] private GameObject privateToggle;

    [SerializeField] private GameObject refreshFriends;
    [SerializeField] private GameObject clearList;

    [SerializeField] private GameObject customMultiplayer;

    float myV;

    /// <summary>
    /// Sets the starting layout: the main menu is visible, and every sub-screen, the friends UI,
    /// the start and disconnect buttons and the toggles are hidden.
    /// </summary>
    void Awake()
    {
        // The build version string must parse as a float (dotted, whatever the device's locale); the
        // parse throws otherwise, and the result is compared with server version values.
        myV = float.Parse(Definitions.BuildVersion, System.Globalization.CultureInfo.InvariantCulture);

        mainMenu.SetActive(true);

        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);
        characterSelect.SetActive(false);
        readyScreen.SetActive(false);
        startGameButton.SetActive(false);

        friendsContainer.SetActive(false);

        joinFriendButton.SetActive(true);
        findGameButton.SetActive(true);
        createPrivateButton.SetActive(true);
        disconnectButton.SetActive(false);

        addFriendButton.SetActive(false);

        hideFriendsList.SetActive(false);

        privateToggle.SetActive(false);
        refreshFriends.SetActive(false);
        clearList.SetActive(false);

        customMultiplayer.SetActive(false);

        modeToggle.SetActive(false);
    }

    void Start()
    {
        // Done in Start rather than Awake, after every Awake has run, and shows
        // GameController.instance.uid with the "UID: " prefix.
        SetUID(GameController.instance.uid);
    }

    public void MainMenu()
    {
        GameController.instance.sound.PlayClick();

        gameObject.SetActive(true);

        mainMenu.SetActive(true);

        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);
        characterSelect.SetActive(false);
        readyScreen.SetActive(false);
        customMultiplayer.SetActive(false);
        // Going back to the main menu also lets the ad promo check for a menu ad.
        GameController.instance.adPromo.CheckForMenuAd();
    }

    public void LeaveRoom()
    {
        GameController.instance.sound.PlayClick();
        PhotonNetwork.LeaveRoom();
    }

    public void Disconnect()
    {
        GameController.instance.sound.PlayClick();
        GameController.instance.networkManager.Disconnect();
        HideFriendsList();
    }

    public void SinglePlayer()
    {
        // Without a hero the menu returns to the main screen, logs a failure and saves a true flag
        // under the potential-hack path instead of starting a game.
        if (GameController.instance.hero == null)
        {
            MainMenu();
            MyAnalytics.LogFail("nullHeroSinglePlayer " + GameController.fingHacker, "Fail");
            ES2.Save(true, Definitions.m_potentialHackPath + "&tag=SinglePlayer");
            return;
        }
        // Precedence reads this as (NEEDUPDATE and a newer server build) or a newer MANVER: with
        // myV 1.2 and MANVER 1.3 the prompt shows even when NEEDUPDATE is false, but a newer
        // SERVERBUILDVER alone also needs NEEDUPDATE.
        if (ServerCheck.NEEDUPDATE && ServerCheck.SERVERBUILDVER > myV || ServerCheck.MANVER > myV)
        {
            GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Please update to the latest version to play."), GameController.instance.UpdateNow, GameController.instance.lang.Translate("Update"), null, GameController.instance.lang.Translate("Cancel"));
            return;
        }
        GameController.instance.sound.PlayClick();

        gameObject.SetActive(true);

        // The network manager switches to single-player before the menu panels are hidden.
        GameController.instance.networkManager.Singleplayer();
        mainMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);
        characterSelect.SetActive(false);
        readyScreen.SetActive(false);
        customMultiplayer.SetActive(false);
    }

    public void ShowCustomMultiplayer()
    {
        GameController.instance.sound.PlayClick();

        customMultiplayer.SetActive(true);
    }

    public void CustomMultiplayer(string server)
    {
        // Stores the region under PUN's best-region key before connecting, so the connection uses
        // the chosen server.
        PlayerPrefs.SetString("PUNCloudBestRegion", server);
        Multiplayer();
    }

    public void Multiplayer()
    {
        customMultiplayer.SetActive(false);
        GameController.instance.sound.PlayClick();
        // Until the server check has finished, only a waiting message appears; here, unlike
        // SinglePlayer, a newer server build blocks play even when NEEDUPDATE is false.
        if (!ServerCheck.UPDATED || Definitions.FakeFuck())
        {
            GameController.instance.hud.message.Show("Waiting for connection.", true);
            return;
        }
        if (ServerCheck.SERVERBUILDVER > myV || ServerCheck.MANVER > myV)
        {
            GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Please update to the latest version to play online."), GameController.instance.UpdateNow, GameController.instance.lang.Translate("Update"), null, GameController.instance.lang.Translate("Cancel"));
            return;
        }

        gameObject.SetActive(true);

        GameController.instance.networkManager.Multiplayer();

        mainMenu.SetActive(false);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(true);
        characterCreation.SetActive(false);
        characterSelect.SetActive(false);
        readyScreen.SetActive(false);
    }

    public void CreateCharacter(string savePath)
    {
        GameController.instance.sound.PlayClick();

        characterSelect.SetActive(false);

        gameObject.SetActive(true);

        mainMenu.SetActive(false);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(true);
        readyScreen.SetActive(false);

        // Passes the save path to the character creation component for that screen to use.
        uicharacterCreation.savePath = savePath;
    }

    public void CharacterSelect()
    {
        GameController.instance.sound.PlayClick();

        characterSelect.SetActive(true);

        gameObject.SetActive(true);

        mainMenu.SetActive(false);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);
        readyScreen.SetActive(false);
        customMultiplayer.SetActive(false);
    }

    public void ReadyScreen()
    {
        GameController.instance.sound.PlayClick();

        readyScreen.SetActive(true);
        characterSelect.SetActive(false);

        gameObject.SetActive(true);

        mainMenu.SetActive(false);
        singleMenu.SetActive(false);
        multiplayerMenu.SetActive(false);
        characterCreation.SetActive(false);

        // A saved zone index other than -1 offers only Continue; without one, the player picks
        // single or multiplayer.
        if (GameController.instance.CheckSavedZone() != -1)
        {
            readyContinue.SetActive(true);
            readyMulti.SetActive(false);
            readySingle.SetActive(false);
        }
        else
        {
            readyContinue.SetActive(false);
            readyMulti.SetActive(true);
            readySingle.SetActive(true);
        }
    }

    public void JoinFriendGame()
    {
        // The button acts as a toggle: an open list closes; otherwise old rows go back to the pool
        // and a new friends lookup is requested.
        if (friendsContainer.activeInHierarchy)
        {
            HideFriendsList();
        }
        else
        {
            for (int i = 0; i < friendsList.childCount; i++)
            {
                FastPoolManager.GetPool(friendListPrefab).FastDestroy(friendsList.GetChild(i).gameObject);
            }
            GameController.instance.networkManager.FindFriends();
        }
    }

    public void ClearFriendsList()
    {
        // Returns each friend row to the pool it was taken from.
        for (int i = 0; i < friendsList.childCount; i++)
        {
            FastPoolManager.GetPool(friendListPrefab).FastDestroy(friendsList.GetChild(i).gameObject);
        }
    }

    public void ShowFriendsList(List<FriendInfo> friends)
    {
        GameController.instance.sound.PlayClick();
        // A null or empty result still opens the friends view, just with no rows.
        if (friends == null || friends.Count == 0)
        {

            ShowFriendsList();
        }
        else
        {
            for (int i = 0; i < friendsList.childCount; i++)
            {
                FastPoolManager.GetPool(friendListPrefab).FastDestroy(friendsList.GetChild(i).gameObject);
            }

            for (int i = 0; i < friends.Count; i++)
            {
                GameObject prefab = FastPoolManager.GetPool(friendListPrefab).FastInstantiate();
                prefab.transform.SetParent(friendsList, false);
                // Each row gets the friend's name, online state, room and the local nickname
                // stored for that name.
                prefab.GetComponent<UI_FriendListItem>().Init(friends[i].Name, friends[i].IsOnline, friends[i].Room, GameController.instance.friends.Nickname(friends[i].Name));
            }

            ShowFriendsList();
        }
    }

    public void HideFriendsListButton()
    {
        hideFriendsList.SetActive(false);
    }

    /// <summary>
    /// Reverses ShowFriendsList: create, find, join and the main menu come back, and the list and
    /// its add, refresh, clear and hide controls go away.
    /// </summary>
    public void HideFriendsList()
    {
        createPrivateButton.SetActive(true);
        findGameButton.SetActive(true);
        friendsContainer.SetActive(false);
        startGameButton.SetActive(false);
        privateToggle.SetActive(false);
        addFriendButton.SetActive(false);

        refreshFriends.SetActive(false);
        clearList.SetActive(false);
        hideFriendsList.SetActive(false);

        mainMenu.SetActive(true);
        joinFriendButton.SetActive(true);
    }

    public void ShowFriendsList()
    {
        // Swaps the lobby buttons for the friends controls and hides the main menu, but does not
        // touch the rows already in the list.
        createPrivateButton.SetActive(false);
        findGameButton.SetActive(false);
        friendsContainer.SetActive(true);
        startGameButton.SetActive(false);
        privateToggle.SetActive(false);
        addFriendButton.SetActive(true);

        refreshFriends.SetActive(true);
        clearList.SetActive(true);
        hideFriendsList.SetActive(true);

        mainMenu.SetActive(false);
        joinFriendButton.SetActive(false);

    }

    public void ShowAddFriend()
    {
        addFriendPanel.SetActive(true);
    }

    public void HideAddFriend()
    {
        addFriendPanel.SetActive(false);
    }

    public void LookForGame()
    {
        GameController.instance.sound.PlayClick();

        GameController.instance.networkManager.FindGame();
    }

    public void CreatePrivate()
    {
        GameController.instance.sound.PlayClick();

        GameController.instance.networkManager.CreatePrivateRoom();
    }

    public void PlayerJoin(PhotonPlayer player)
    {
        // Rows are added only while the room list is visible; a player with no race property gets
        // race 0, and every join marks the menu as connected.
        if (multiplayerRoomList.gameObject.activeInHierarchy)
        {
            GameObject prefab = FastPoolManager.GetPool(playerListPrefab).FastInstantiate();
            prefab.transform.SetParent(multiplayerRoomList, false);

            int race = player.customProperties["race"] == null ? 0 : (int)player.customProperties["race"];
            prefab.GetComponent<UI_RoomListItem>().Init(player.name, player.userId, race, player.isLocal);
            Connected(true);
        }
    }

    public void StartGame()
    {
        GameController.instance.networkManager.StartingGame();
    }

    public void Disconnected(string uid)
    {
        // Removes every row whose uid matches, then reads isMasterClient again so the host
        // controls follow whoever is master now.
        if (multiplayerRoomList.childCount > 0)
        {
            for (int i = 0; i < multiplayerRoomList.childCount; i++)
            {
                if (multiplayerRoomList.GetChild(i).GetComponent<UI_RoomListItem>().uid == uid)
                {
                    FastPoolManager.GetPool(playerListPrefab).FastDestroy(multiplayerRoomList.GetChild(i).gameObject);
                }
            }
            if (PhotonNetwork.isMasterClient)
            {
                startGameButton.SetActive(true);
                privateToggle.SetActive(true);
            }
            else
            {
                startGameButton.SetActive(false);
                privateToggle.SetActive(false);
            }
        }
    }

    public void Connected(bool connected)
    {
        // Disconnecting returns every room row to the pool.
        if (!connected)
        {
            for (int i = 0; i < multiplayerRoomList.childCount; i++)
            {
                FastPoolManager.GetPool(playerListPrefab).FastDestroy(multiplayerRoomList.GetChild(i).gameObject);
            }
        }
        // Even for the master client, the start button and private toggle appear only while
        // connected.
        if (
        PhotonNetwork.isMasterClient)
        {
            startGameButton.SetActive(connected);
            privateToggle.SetActive(connected);
        }
        else
        {
            startGameButton.SetActive(false);
            privateToggle.SetActive(false);
        }

        // Join, create and find are offered only when disconnected, and disconnect only when
        // connected.
        joinFriendButton.SetActive(!connected);
        createPrivateButton.SetActive(!connected);
        findGameButton.SetActive(!connected);
        disconnectButton.SetActive(connected);

        // Connecting closes the friends UI; disconnecting does not reopen it.
        if (connected)
        {
            friendsContainer.SetActive(false);
            addFriendButton.SetActive(false);

            refreshFriends.SetActive(false);
            clearList.SetActive(false);
        }
    }

    public void SetUID(string uid)
    {
        this.uid.text = "UID: " + uid;
    }
}
