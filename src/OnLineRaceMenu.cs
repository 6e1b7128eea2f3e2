/*
 * Runs the online race lobby. It fills the lobby labels from saved best times and race stats, and
 * while that menu is open it polls Photon every five seconds to rebuild a list of joinable
 * two-player races. It starts creating or joining a race only if the player's money covers
 * Values.MoneyIfLose. It also keeps a friend list of MaxPlayer slots, held in Values.FriendId and
 * Values.FrinedName and mirrored in PlayerPrefs keys "Fid"+i and "Fname"+i, where id 0 marks a
 * free slot. Adding an opponent as a friend needs a yes from both players, tracked by two flags.
 */
using UnityEngine;
using CoupledWheelDrive;

public class OnLineRaceMenu : MonoBehaviour
{
    public GameObject[] inputGO;
    public GameObject[] sprites;
    public GameObject YesNoS;
    public GameObject DoneLabel;
    private MultiPlayer multiPlayer;
    MainController mainController;

    public UIToggle ForFriendsOnlyRace;
    public UIToggle ForFriendsOnlyFreeDrive;
    public Transform parentOfRaces;
    public GameObject PrefabForList;

    public GameObject PrefabForFriendListOption;

    public Transform parentOfFriends;
    public GameObject PrefabForListFriend;

    public UIScrollBar sBar;

    public HSController hsController;


    public UISprite[] spritesFriend;

    bool isAddFriendOwn = false;
    bool isAddFriendOther = false;
    public bool isAddedtoFriend = false;

    public string OponentPlayerName;
    public int OponentPlayerId;

    public UIPanel panel;

    public UIPanel panelRaces;

    bool isCheckedMoney = false;
    public UILabel AddFriendResult;

    public int MaxPlayer = 30;

    string white = "[ffffff]";
    string green = "[99ff00]"; //name
    string end_color = "[-]";
    string red = "[ff0000]";
    string orange = "[F4FA58]";

    public bool firstOpen = true;

    /// <summary>
    /// Registers this component in Values.onLineRaceMenu during Awake, so other scripts such as
    /// RaceData can reach it through Values.
    /// </summary>
    void Awake() {
        Values.onLineRaceMenu = this.GetComponent<OnLineRaceMenu>();
    }

    /// <summary>
    /// Caches sibling components on this GameObject and loads saved friends. GetFriendList
    /// allocates the arrays that every friend method here indexes.
    /// </summary>
    void Start()
    {
        multiPlayer = GetComponent<MultiPlayer>();
        mainController = GetComponent<MainController>();
        hsController = GetComponent<HSController>();
        GetFriendList();
    }

    /// <summary>
    /// Called when the menu opens: fills the labels, then resets the race-mode selection to the
    /// first sprite.
    /// </summary>
    public void initilizeMultiPlayerMenu()
    {
        SetValuesOfMenu();
        SetFristStartTrue();
    }





    /// <summary>
    /// Connects to Photon if needed, then writes each label found through its
    /// Values.textInOnLineRaceGO index. It also starts the player-count poll, clears the player's
    /// current room through hsController, redraws the friend rows and clears the join-friend and
    /// invitation flags.
    /// </summary>
    public void SetValuesOfMenu()
    {
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings(Values.VersionToConnect);
        }


        // A stored best of 0 is what PlayerPrefs.GetFloat returns when no time was saved, so it is
        // shown as "-" instead of "0.0s".
        string best100Text = PlayerPrefs.GetFloat("best0_100").ToString("F1") + "s";
        if (PlayerPrefs.GetFloat("best0_100") == 0)
            best100Text = "-";
        inputGO[(int)Values.textInOnLineRaceGO.best100].GetComponent<UILabel>().text = best100Text;


        string best200Text = PlayerPrefs.GetFloat("best100_200").ToString("F1") + "s";
        if (PlayerPrefs.GetFloat("best100_200") == 0)
            best200Text = "-";
        inputGO[(int)Values.textInOnLineRaceGO.best200].GetComponent<UILabel>().text = best200Text;

        inputGO[(int)Values.textInOnLineRaceGO.rwl_str].GetComponent<UILabel>().text = "Race:" + Values.OnlineRaceCount + " Won:" + Values.OnlineRaceWin + " Lost:" + Values.OnlineRaceLose;

        // The win ratio is computed only when races exist, which avoids division by zero. For
        // example, 3 wins in 4 races set the bar to 0.75, and the label shows that value formatted
        // with "P1" as a percentage with one decimal.
        if (Values.OnlineRaceCount != 0)
        {
            inputGO[(int)Values.textInOnLineRaceGO.rwl_progress].GetComponent<UIProgressBar>().value = (float)Values.OnlineRaceWin / Values.OnlineRaceCount;
            inputGO[(int)Values.textInOnLineRaceGO.percent_str].GetComponent<UILabel>().text = inputGO[(int)Values.textInOnLineRaceGO.rwl_progress].GetComponent<UIProgressBar>().value.ToString("P1");
        }
        else
        {
            inputGO[(int)Values.textInOnLineRaceGO.rwl_progress].GetComponent<UIProgressBar>().value = 0;
        }
      


        inputGO[(int)Values.textInOnLineRaceGO.mony_str].GetComponent<UILabel>().text = "$" + Values.money;


        inputGO[(int)Values.textInOnLineRaceGO.player_name].GetComponent<UILabel>().text = Values.PlayerName;

        // Starts the polling loop after one second; checkPlayerCount reschedules itself from then
        // on.
        Invoke("checkPlayerCount", 1);

        if (Values.car)
            Values.GetPowerOfCar(Values.car);


        hsController.SetPlayerCurrentRoom("-");

        updateFriendList();
        Values.isJoinFriendsFreeDrive = false;
        Values.isInvitationGame = false;
        hsController.CheckMoneyToRecieve();
    }

    /// <summary>
    /// While the online race menu is the current menu, this updates the online player count, queues
    /// itself again five seconds later and rebuilds the race list. Once the menu index changes, the
    /// next call neither updates nor reschedules, so the loop stops until SetValuesOfMenu runs
    /// again.
    /// </summary>
    void checkPlayerCount()
    {
        if (Values.menuIndex == (int)Values.menuIndexEn.onlineRaceMenu)
        {
            inputGO[(int)Values.textInOnLineRaceGO.onlinePlayers].GetComponent<UILabel>().text = PhotonNetwork.countOfPlayers.ToString();
            Invoke("checkPlayerCount", 5);
            GetRaceToJoin();
        }
    }
    /// <summary>
    /// setSprite reads the index from the object's name, so a temporary GameObject named "0" is
    /// passed to select mode 1, then destroyed.
    /// </summary>
    public void SetFristStartTrue()
    {
        firstOpen = true;
        GameObject g1 = new GameObject();
        g1.name = 0 + "";
        setSprite(g1);
        Destroy(g1);
    }

    public void CreateRacing()
    {
        // A room is created visible only when the friends-only toggle is off.
        Values.isVisibleRoom = !ForFriendsOnlyRace.value;

        Values.isCreatingRace = true;
        stratMultiPlayerRacing();
    }

    /// <summary>
    /// Joins when the named room is listed with a free seat, when joining a friend's free drive, or
    /// when Values.isVisibleRoom is false. Otherwise it does nothing.
    /// </summary>
    public void JoinRacing()
    {
        if (isRoomExistAndHavePlace(Values.RoomNameToJoin, Values.raceMode) || Values.isJoinFriendsFreeDrive || (!Values.isVisibleRoom))
        {
            Values.isCreatingRace = false;
            stratMultiPlayerRacing();
        }
    }

    /// <summary>
    /// Free drive is race mode 0. Values.isCreatingRace is not set here, so it keeps its last
    /// value.
    /// </summary>
    public void CreateMultiFree()
    {
        Values.raceMode = 0;
        Values.isVisibleRoom = !ForFriendsOnlyFreeDrive.value;

        stratMultiPlayerRacing();
    }

    /// <summary>
    /// Shared gate for creating and joining. Play starts only if Values.MoneyIfLose does not exceed
    /// Values.money. In that case it resets the loading state, shows the loading menu and starts
    /// multiplayer. Otherwise the OK button is set to notSaveAndQuit and the not-enough-money
    /// dialog is shown.
    /// </summary>
    public void stratMultiPlayerRacing()
    {
        Values.GetPowerOfCar(Values.car);
 
        if (Values.MoneyIfLose <= Values.money)
        {
            Values.StartConnect = true;
            Values.loading_state = 0;
            multiPlayer.UpdateBar();
            mainController.showMenu2((int)Values.menuIndexEn.loadingInGame);
            multiPlayer.StartMultiPlayer();
        }
        else
        {
            Values.OkButtonIndex = (int)Values.okbuttonEn.notSaveAndQuit;
            mainController.NotEnoughMoney();
        }
    }

    /// <summary>
    /// Looks up a room by exact name in Photon's room list. Mode 0 accepts a room with fewer than
    /// Values.MaxPlayers players; any other mode accepts one with fewer than 2. A name match
    /// without room returns false at once, and no match also returns false.
    /// </summary>
    public bool isRoomExistAndHavePlace(string RoomToCheck, int RaceMode)
    {
        RoomInfo[] RoomList = PhotonNetwork.GetRoomList();

        foreach (RoomInfo r in RoomList)
        {
            if (r.name == RoomToCheck)
            {
                if (RaceMode == 0)
                {
                    if (r.playerCount < Values.MaxPlayers)
                    {
                        return true;
                    }
                }
                else
                {
                    if (r.playerCount < 2)
                        return true;
                }
                return false;
            }
        }
        return false;
    }



    /// <summary>
    /// Rebuilds the join list from scratch: it destroys the old rows, then adds a row for each room
    /// whose name has an underscore and which holds exactly 1 of 2 players. Rows are stacked 130
    /// units apart from y 420, so row 0 sits at 420 and row 1 at 290. Each row's RaceData stores
    /// the raw room name for re-parsing when the row is picked.
    /// </summary>
    public void GetRaceToJoin()
    {
        print("Try to get rooms " + PhotonNetwork.GetRoomList().Length);

        int k = 0;

        foreach (Transform child in parentOfRaces)
        {
            Destroy(child.gameObject);
        }

        RoomInfo[] RoomList = PhotonNetwork.GetRoomList();

        foreach (RoomInfo r in RoomList)
        {
            if (isSearchingRace(r.name))
            {
                if (r.playerCount == 1 && r.maxPlayers == 2)
                {
                    string roomLabel = DecodeRoomName(r.name);
                    print(roomLabel);

                    GameObject listRoomGO = Instantiate(PrefabForList, Vector3.zero, Quaternion.identity) as GameObject;

                    listRoomGO.transform.parent = parentOfRaces;
                    listRoomGO.transform.localScale = new Vector3(1, 1, 1);
                    listRoomGO.transform.localPosition = new Vector3(31, k * -130 + 420, 15);
                    listRoomGO.GetComponent<RaceData>().RoomName = r.name;

                    listRoomGO.transform.FindChild("label").GetComponent<UILabel>().text = roomLabel;

                    k++;
                }
            }
        }
        // Refreshes the panel after rows were removed and added.
        panelRaces.Refresh();
    }


    /// <summary>
    /// Builds a label from an underscore-separated room name. Part 0 is copied as is. Part 1
    /// follows on a new line in the green color, with "HP/" after it. Part 2 is a mode number: 1
    /// gives 500m, 2 gives 1000m, 3 gives 2000m, 4 gives Traffic and any other number gives
    /// nothing. Parts from 3 on are dropped, so "Racer_300_2_x" yields "Racer", a newline, then
    /// "300HP/1000m" colored. int.Parse throws if part 2 is not a number.
    /// </summary>
    private string DecodeRoomName(string ToSeperate)
    {
        string[] Seperated = ToSeperate.Split('_');
        string roomText = string.Empty;

        for (int i = 0; i < Seperated.Length; i++)
        {
            print(Seperated[i]);
            if (i == 0)
            {
                roomText += Seperated[i];
            }
            else if (i == 1)
            {
                roomText += green + "\n" + Seperated[i] + "HP/";
            }
            else if (i == 2)
            {
                int RaceMode = int.Parse(Seperated[i]);
                string RaceModeStr = string.Empty;

                if (RaceMode == 1)
                {
                    RaceModeStr = "500m";
                }
                else if (RaceMode == 2)
                {
                    RaceModeStr = "1000m";
                }
                else if (RaceMode == 3)
                {
                    RaceModeStr = "2000m";
                }
                else if (RaceMode == 4)
                {
                    RaceModeStr = "Traffic";
                }

                roomText += RaceModeStr + end_color;
            }
            else if (i == 3)
            {
                continue;
            }
        }
        return roomText;
    }
    /// <summary>
    /// Needs at least three parts; throws otherwise or if part 2 is not an integer.
    /// </summary>
    private int DecodeRaceMode(string ToSeperate)
    {
        string[] Seperated = ToSeperate.Split('_');
        return int.Parse(Seperated[2]);
    }

    /// <summary>
    /// A name counts as a race room as soon as it splits into more than one part, that is, it holds
    /// at least one underscore.
    /// </summary>
    private bool isSearchingRace(string str)
    {
        string[] Seperated = str.Split('_');

        if (Seperated.Length > 1)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Takes a button whose name is its index, enables only the sprite at that position and sets
    /// raceMode to index + 1, so button "0" selects mode 1 (500m in DecodeRoomName). int.Parse
    /// throws if the name is not an integer.
    /// </summary>
    public void setSprite(GameObject i)
    {
        firstOpen = false;
        int index = int.Parse(i.name);
        int c = 0;
        foreach (GameObject g in sprites)
        {
            if (c == index)
            {
                g.GetComponent<UISprite>().enabled = true;
            }
            else
            {
                g.GetComponent<UISprite>().enabled = false;
            }
            c++;
        }
        Values.raceMode = (index + 1);
    }

    /// <summary>
    /// On quit, with a non-zero player id, this clears the server-side current room and posts the
    /// latest times and win/loss counts under the lower-cased, trimmed player name.
    /// </summary>
    void OnApplicationQuit()
    {
        if (Values.PlayerID != 0)
        {
            hsController.SetPlayerCurrentRoom("-");
            hsController.PostScores(Values.PlayerName.ToLower().Trim(),
         Values.toPostTime100,
         Values.toPostTime200,
         Values.toPostTime500,
         Values.toPostMaxSpeed, Values.OnlineRaceWin,
         Values.OnlineRaceLose, Values.OnlineRaceCount);
        }
    }

    void OnApplicationPause(bool isPause)
    {

    }

    /// <summary>
    /// The option popup is moved up to the parent of parentOfFriends and hidden first, so the
    /// destroy loop below does not remove it. Then one row is added per non-zero id, 110 units
    /// apart. The row counter k counts only filled slots, so empty slots leave no gaps.
    /// </summary>
    public void updateFriendList()
    {
        PrefabForFriendListOption.transform.parent = parentOfFriends.transform.parent;
        PrefabForFriendListOption.SetActive(false);
        foreach (Transform child in parentOfFriends.transform)
        {
            Destroy(child.gameObject);
        }

        int k = 0;

        for (int i = 0; i < Values.FriendId.Length; i++)
        {
            if (Values.FriendId[i] != 0)
            {
                print("not zero i");
                GameObject friendRowGO = Instantiate(PrefabForListFriend, Vector3.zero, Quaternion.identity) as GameObject;

                friendRowGO.transform.parent = parentOfFriends;
                friendRowGO.transform.localScale = new Vector3(1, 1, 1);
                friendRowGO.transform.localPosition = new Vector3(40, k * -110, 0);

                friendRowGO.transform.GetComponent<FriendItem>().id = Values.FriendId[i];
                friendRowGO.transform.GetComponent<FriendItem>().name = Values.FrinedName[i];

                friendRowGO.transform.FindChild("label").GetComponent<UILabel>().text = Values.FrinedName[i];


                k++;
            }
        }
    }

    /// <summary>
    /// Prepares the friend prompt for the current opponent. Both answers are reset to no, which
    /// also sends a "no" to the other player. It then checks whether the opponent is already a
    /// friend and shows either the yes/no buttons or the done label.
    /// </summary>
    public void InitlizeLabelsOfFriends()
    {
        SetNoOwn();
        SetNoOther();
        checkCurrentCar(OponentPlayerId);

        AddFriendResult.text = "Done!";
        if (!isAddedtoFriend)
        {
            YesNoS.SetActive(true);
            DoneLabel.SetActive(false);
        }
        else
        {
            YesNoS.SetActive(false);
            DoneLabel.SetActive(true);
        }

    }

    public void AddToFriendList()
    {
        YesNoS.SetActive(false);
        DoneLabel.SetActive(true);
        Add2Friend(OponentPlayerId, OponentPlayerName);
    }

    /// <summary>
    /// The local player's yes is shown on sprites 0 and 1 and sent to the other player. If the
    /// other side already said yes, the friend is added. SetYesOther mirrors this, so whichever yes
    /// comes second triggers AddToFriendList.
    /// </summary>
    public void SetYesOwn()
    {
        spritesFriend[0].enabled = true;
        spritesFriend[1].enabled = false;
        multiPlayer.sendValue((int)socketValues.friend,(int)socketValues.yesfriend);
        isAddFriendOwn = true;
        if (isAddFriendOther)
            AddToFriendList();
    }

    public void SetNoOwn()
    {
        spritesFriend[0].enabled = false;
        spritesFriend[1].enabled = true;
        multiPlayer.sendValue((int)socketValues.friend, (int)socketValues.nofriend);
        isAddFriendOwn = false;
    }

    /// <summary>
    /// Records the other player's yes on sprites 2 and 3. Unlike SetYesOwn, it sends nothing.
    /// </summary>
    public void SetYesOther()
    {
        spritesFriend[2].enabled = true;
        spritesFriend[3].enabled = false;
        isAddFriendOther = true;
        if (isAddFriendOwn)
            AddToFriendList();
    }

    public void SetNoOther()
    {
        spritesFriend[2].enabled = false;
        spritesFriend[3].enabled = true;
        isAddFriendOther = false;
    }




    /// <summary>
    /// Allocates MaxPlayer slots (30 by default) and fills them from PlayerPrefs. A missing key
    /// gives id 0 and an empty name, which is a free slot.
    /// </summary>
    void GetFriendList()
    {
        Values.FriendId = new int[MaxPlayer];
        Values.FrinedName = new string[MaxPlayer];
        for (int i = 0; i < MaxPlayer; i++)
        {
            Values.FriendId[i] = PlayerPrefs.GetInt("Fid" + i, 0);
            Values.FrinedName[i] = PlayerPrefs.GetString("Fname" + i, string.Empty);
            print(Values.FrinedName[i]);
        }
    }

    public void checkCurrentCar(int idCheck)
    {
        isAddedtoFriend = false;
        if (isHaveFriend(idCheck))
        {
            isAddedtoFriend = true;
        }
    }

    public bool isHaveFriend(int idCheck)
    {
        print("checking id" + idCheck);
        for (int i = 0; i < Values.FriendId.Length; i++)
        {

            if (Values.FriendId[i] == idCheck)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Stores the friend in the first slot with id 0, both in memory and in PlayerPrefs. An id
    /// already present changes nothing, not even the result label. With no free slot, the label
    /// reports a full list.
    /// </summary>
    public void Add2Friend(int idToAdd, string name)
    {

        bool isFound = false;
        if (!isHaveFriend(idToAdd))
        {
            for (int i = 0; i < Values.FriendId.Length; i++)
            {

                if (Values.FriendId[i] == 0)
                {
                    PlayerPrefs.SetInt("Fid" + i, idToAdd);
                    PlayerPrefs.SetString("Fname" + i, name);
                    Values.FriendId[i] = idToAdd;
                    Values.FrinedName[i] = name;
                    print("added friend " + name);
                    isFound = true;
                    AddFriendResult.text = "Done!";
                    break;
                }
            }
            if (!isFound)
            {
                AddFriendResult.text = "Friend list is full";
            }
        }
    }


    /// <summary>
    /// Frees the first slot holding this id, in memory and in PlayerPrefs. The shown rows are not
    /// rebuilt here; updateFriendList does that.
    /// </summary>
    public void DeleteFriend(int idToDelete)
    {
        for (int i = 0; i < Values.FriendId.Length; i++)
        {

            if (Values.FriendId[i] == idToDelete)
            {
                PlayerPrefs.DeleteKey("Fid" + i);
                PlayerPrefs.DeleteKey("Fname" + i);
                Values.FriendId[i] = 0;
                Values.FrinedName[i] = string.Empty;
                print("deleted friend " + idToDelete);
                break;
            }
        }
    }
}
