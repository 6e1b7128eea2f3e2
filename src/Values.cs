/*
 * Keeps the game's global state in static fields that controllers read and write directly, with a
 * few helpers over them. SetValues must run once the screen is known and mainController is
 * assigned: it pulls saved settings and records from PlayerPrefs and ends with UpdateMoney(0),
 * which writes money back and paints it on every money label. Outside SetValues, UpdateMoney is
 * the only method here that changes money, and it saves the new sum at once. The other helpers are
 * independent lookups that read setCar, OkButtonIndex, a car's Drivetrain, or the online-car
 * arrays, which must be filled in before they are used.
 */
using UnityEngine;

/*Shared state of the game: every controller reads and writes these fields,
 * and the player's progress is loaded from and saved to PlayerPrefs here*/
public static class Values
{
	/// <summary>
	/// These enums name some of the values that the int fields menuIndex, OkButtonIndex and
	/// PlaceToRace hold; SetPlaceToRace casts placeIndex to int before storing it.
	/// </summary>
	public enum menuIndexEn { tuning = 6, loadingInGame = 17, onlineRaceMenu = 19 }
	public enum okbuttonEn { notSaveAndQuit = 8 }
	public enum placeIndex { usOne = 0, usTwo = 1, usThree = 2 } // 500 m, 1000 m, 2000 m strips
	public enum textInOnLineRaceGO { best100, best200, rwl_str, rwl_progress, percent_str, mony_str, player_name, onlinePlayers }

	//controllers
	public static MainController mainController;
	public static SetCar setCar;
	public static OnLineRaceMenu onLineRaceMenu;

	//cars
	public static GameObject car; //the player's current car
	public static GameObject car2; //the opponent
	public static GameObject[] cars = new GameObject[4]; //garage slots
	public static int CurrentCarIndex;
	public static GameObject DriftCar1;
	public static GameObject DriftCar2;
	public static GameObject InvitedCar;
	public static GameObject[] carsOnlineNow;
	public static Texture2D[] texturesForMap;
	public static int wheelToSet = 1;
	public static bool destroyAllCars;
	public static bool DestroyAllTrafficCars;

	//figures of a catalogue car for display (SetCar.setCarValues)
	public static float hp;
	public static float torque;
	public static int maxGear;
	public static Drivetrain.Transmissions drivingWheel;
	public static bool isManual;
	public static float mass;
	public static float Cd;
	public static int hasTurbo;
	public static float price;

	//money and progress
	public static int money;
	public static int MoneyIfWin;
	public static int MoneyIfLose;
	public static int OnlineRaceWin;
	public static int OnlineRaceCount;
	public static int OnlineRaceLose;
	public static float toPostTime100;
	public static float toPostTime200;
	public static float toPostTime500;
	public static float toPostMaxSpeed;

	//settings
	public static int steering;
	public static int quality = 1;
	public static float SWsensitivity = 250;
	public static bool HideDashBoard;
	public static bool AutoShifting = true;
	public static float AlhaOnPressed = 1f;
	public static float AlphaOnRealesed = 0.5f;
	public static float distance_to_show = 40;
	public static int ScreenWidth;
	public static int ScreenHeight;
	public static float analog_y_pos = 0.12f;

	//menus and messages
	public static int menuIndex;
	public static int pauseIndex;
	public static int OkButtonIndex;
	public static int yes_noIndex;
	public static string yes_noText = string.Empty;
	public static string StringMessage = string.Empty;
	public static bool MessageShowed = true; //gate: while false, SetMessage ignores messages
	public static bool show_dash;
	public static bool showSteeringWheel;
	public static bool CarOnGarage;
	public static bool MoveByTouch;
	public static bool IgnoreTouch;
	public static bool camFollowCar;
	public static float fieldOfView = 60;
	public static bool DampFieldOfView;
	public static bool isInCity;
	public static bool level_done;
	public static int state;

	//racing
	public static int raceMode = -2; //-2 single race, -1 free drive, 0 online free drive, 1..4 online races
	public static int RaceOrFreeDrive;
	public static int choosedRacing;
	public static int ChoosedRaceCar2;
	public static int PlaceToRace;
	public static int LeftRightPos;
	public static bool start;
	public static bool RaceStarted;
	public static bool carFinished;
	public static bool car2Finished;
	public static bool WaitingForCar2;
	public static bool isFollowOneRow;

	//online
	public static string VersionToConnect = "1.0";
	public static int MaxPlayers = 10;
	public static string PlayerName = string.Empty;
	public static int PlayerID;
	public static string PlayerNameMultiCar2 = string.Empty;
	public static bool StartConnect;
	public static int loading_state;
	public static bool isVisibleRoom = true;
	public static bool isCreatingRace;
	public static bool isInvitationGame;
	public static bool isMasterInvitation;
	public static bool isJoinFriendsFreeDrive;
	public static string RoomNameToJoin = string.Empty;
	public static string RandomRoomToInvite = string.Empty;
	public static string carToInvite = string.Empty;
	public static int StateOfNegotiotionOwn = -1;
	public static int StateOfNegotiotionCar2 = -1;
	public static int ReplayStateOwn;
	public static int ReplayStateCar2;
	public static int stateOfMultiRaceCar2;
	public static bool isReadyMultRaceCar2;
	public static bool isCarPropertyReceived;
	public static bool isReceivedFinishValueMulti;
	public static bool isLastRaceRecorded;
	public static bool isStartedTreeStates;
	public static bool isLerpPos = true;
	public static float TimeMultiRaceCarFinish;
	public static float MultiRaceCar100km;
	public static float MultiRaceCar200km;
	public static float MultiRaceCar500km;
	public static float MultiRaceCarMaxSpeed;
	public static int[] FriendId;
	public static string[] FrinedName;

	private static string[] okTexts = {
		"This item can not be set on this car",
		"You do not have enough money to buy this car",
		"Your garage is full, sell a car first",
		"You do not have enough money for this race",
		"You do not have enough money to buy this item",
		"Your car is too powerful for this race",
		"You do not have enough money to restart the race",
		"Your opponent has left the race",
		"You do not have enough money for an online race",
		"You do not have enough money for a rematch"
	};

	/**loads what the player has saved; the new player starts with enough money for the cheapest car*/
	public static void SetValues ()
	{
		// Screen size is read only on the first call, while ScreenWidth is still 0, so later calls
		// keep the first values even if the screen changes.
		if (ScreenWidth == 0) {
			ScreenWidth = Screen.width;
			ScreenHeight = Screen.height;
		}
		// Each read falls back to its default when the key was never saved: a new player gets
		// 10000 money, the first garage slot and quality 1.
		money = PlayerPrefs.GetInt ("money", 10000);
		CurrentCarIndex = PlayerPrefs.GetInt ("CurrentCarIndex", 0);
		steering = PlayerPrefs.GetInt ("steering", 0);
		quality = PlayerPrefs.GetInt ("quality", 1);
		// The default here is the field's current value, so without a saved key the sensitivity
		// stays at 250 unless code changed it before this call.
		SWsensitivity = PlayerPrefs.GetFloat ("SWsensitivity", SWsensitivity);
		HideDashBoard = PlayerPrefs.GetInt ("HideDash", 0) == 1;
		// Booleans are stored as ints, where only 1 means true; AutoShifting defaults to on and
		// HideDashBoard to off.
		AutoShifting = PlayerPrefs.GetInt ("AutoShifting", 1) == 1;
		PlayerName = PlayerPrefs.GetString ("PlayerName", string.Empty);
		PlayerID = PlayerPrefs.GetInt ("PlayerID", 0);
		OnlineRaceWin = PlayerPrefs.GetInt ("OnlineRaceWin", 0);
		OnlineRaceCount = PlayerPrefs.GetInt ("OnlineRaceCount", 0);
		OnlineRaceLose = PlayerPrefs.GetInt ("OnlineRaceLose", 0);
		toPostTime100 = PlayerPrefs.GetFloat ("best0_100", 0);
		toPostTime200 = PlayerPrefs.GetFloat ("best100_200", 0);
		toPostTime500 = PlayerPrefs.GetFloat ("best500m", 0);
		toPostMaxSpeed = PlayerPrefs.GetFloat ("bestSpeed", 0);
		// Adding 0 leaves money unchanged but writes it back to PlayerPrefs and refreshes the
		// labels, which is why mainController must already be assigned here.
		UpdateMoney (0);
	}

	/// <summary>
	/// amount is truncated toward zero before it is added, so 2.9 adds 2 and -2.9 subtracts 2.
	/// Every call saves the new total and rewrites each label in mainController.MoneyLabel as "$"
	/// plus the sum; for example, 10000 minus 2500 shows $7500.
	/// </summary>
	public static void UpdateMoney (float amount)
	{
		money += (int)amount;
		PlayerPrefs.SetInt ("money", money);
		foreach (GameObject label in mainController.MoneyLabel) {
			label.GetComponent<UILabel> ().text = "$" + money;
		}
	}

	/**price of the car at this index of the shop (SetCar.CarOrder)*/
	public static float carPrice (int shopIndex)
	{
		// The shop index is first mapped through setCar.CarOrder to a catalogue index, so shop
		// position and catalogue order may differ; setCar must be assigned.
		return SetCar.catalogue [setCar.CarOrder [shopIndex]].price;
	}

	/**the strip of a race: races go round 500 m, 1000 m, 2000 m; -1 (own model) runs on 500 m*/
	public static void SetPlaceToRace (int raceIndex)
	{
		// Indices cycle through the three strips: race 0 gives 0 (500 m), race 4 gives 4 % 3 = 1
		// (1000 m) and race 5 gives 2 (2000 m); any negative index gives 500 m.
		if (raceIndex < 0) {
			PlaceToRace = (int)placeIndex.usOne;
		} else {
			PlaceToRace = raceIndex % 3;
		}
	}

	public static string OkWindowString ()
	{
		// OkButtonIndex must lie in 0..9, the range of the ten texts above; any other value throws
		// IndexOutOfRangeException.
		return okTexts [OkButtonIndex];
	}

	/**online stakes: the win is twice the car's power, the loss half of it*/
	public static int GetPowerOfCar (GameObject car)
	{
		// The cast applies to maxPower alone, before the doubling: a power of 150 gives 300 to win
		// and 300 / 2 = 150 to lose. Both stakes are stored in the static fields as a side effect,
		// and the win amount is returned.
		MoneyIfWin = (int)car.GetComponent<Drivetrain> ().maxPower * 2;
		MoneyIfLose = MoneyIfWin / 2;
		return MoneyIfWin;
	}

	public static void addOnlinePlayer (GameObject go)
	{
		// Takes the first slot that is empty, that Unity's null check reports as destroyed, or
		// that already holds go, and gives that slot's index to the car's MobileCarController.
		// With no such slot the car is left out and its index is not set; carsOnlineNow must be
		// allocated before the first call.
		for (int i = 0; i < carsOnlineNow.Length; i++) {
			if (carsOnlineNow [i] == null || carsOnlineNow [i] == go) {
				carsOnlineNow [i] = go;
				go.GetComponent<MobileCarController> ().idForOnlineCarsArray = i;
				return;
			}
		}
	}

	/**map icon of an online car, filled with its colour*/
	public static void CopyAndSetColor (int id, Color color)
	{
		// An 8x8 texture filled with one colour; Apply uploads the SetPixel changes.
		// texturesForMap must already be sized so that id is a valid index.
		Texture2D icon = new Texture2D (8, 8);
		for (int x = 0; x < icon.width; x++) {
			for (int y = 0; y < icon.height; y++) {
				icon.SetPixel (x, y, color);
			}
		}
		icon.Apply ();
		texturesForMap [id] = icon;
	}
}
