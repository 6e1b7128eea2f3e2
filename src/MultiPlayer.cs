/*
 * Runs the online side of the game on Photon: it connects, finds or creates a room, swaps the
 * local car for a networked copy, and waits for the opponent's car data. StartMultiPlayer begins
 * the connection, and the Photon callbacks then pick the room path from Values.raceMode and the
 * invitation flags. Race rooms are polled by WaitOponent and then WaitCarProperties until
 * LoadMultiRace starts the race. Free-drive players can invite another car to a negotiated race,
 * and an agreed choice sends both players back through the lobby into a private two-player room.
 * Most shared state lives in static Values fields, and all messages go through RPCs on the local
 * car's PhotonView.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class MultiPlayer: Photon.PunBehaviour {


	public GameObject UISliderBar;
	public GameObject LoadingLabel;
	public Vector3 pos_to_create ;
	/// <summary>
	/// Replay panel: 0 and 1 mark the local yes and no, 2 and 3 mark the opponent's yes and no, 4
	/// is shown before submitting and 5 is the status label.
	/// </summary>
	public GameObject[]toggles;
	public bool isSearching;
	private ChatControll chatControll;
	/// <summary>
	/// Negotiation panel: 0-2 and 12 are the local choice markers, 3-5 and 13 are the opponent's, 6
	/// and 7 are the name and power labels, 8 is the panel, 11 is the stake label, and 9 and 10
	/// switch between the invite button and searching mode.
	/// </summary>
	public GameObject[] negotiotions;
	/// <summary>
	/// While true, Update compares both negotiation choices every frame to detect agreement or a
	/// decline.
	/// </summary>
	public bool isNegotiationg;
	private bool isNegotiatedRace; //the room was joined for a negotiated race, whose stake is already agreed
	public GameObject[] plrs;
	private MainController mainController ;
	private CreatTraffic CT;
	private SetCar setCar;
	/// <summary>
	/// Cycles 0-3 so the race search label gains one more dot on each UpdateBar call.
	/// </summary>
	private int dotCounter;
	private Racing racing;
	private Material carMaterial;
	private Material wheelMaterial;
	private Color reflectColor;
	private HSController hsControll;
	/// <summary>
	/// NGUI colour markup placed around label text; end_color closes the last colour tag.
	/// </summary>
	private string white = "[ffffff]";
	private string green = "[99ff00]";
	private string end_color = "[-]";
	private string red = "[ff0000]";
	private string orange = "[F4FA58]";
	public UILabel isPlayerLeftLabel;

	/// <summary>
	/// Must run before any callback here, because it caches the sibling components that the other
	/// methods use. When Photon is already connected, no lobby callback will come, so OnJoinedLobby
	/// is called directly.
	/// </summary>
	public void StartMultiPlayer ()
	{
		PhotonNetwork.BackgroundTimeout = 120F;
		mainController = GetComponent<MainController>();
		CT = GetComponent<CreatTraffic> ();
		setCar = GetComponent<SetCar>();
		racing = GetComponent<Racing> ();
		hsControll = GetComponent<HSController> ();
		chatControll = GetComponent<ChatControll> ();
		if(!PhotonNetwork.connected)
		{
			PhotonNetwork.ConnectUsingSettings (Values.VersionToConnect);
			Values.loading_state = 1;
			print ("connecting");
		}
		else
		{
			OnJoinedLobby();
			Values.loading_state = 2;
		}
		Values.StartConnect = true;

		UpdateBar ();
		setPlayerProperties ();
		print ("State: " + Values.loading_state);
	}

	/// <summary>
	/// Maps raceMode 0-3 to "C0"-"C3". Any other mode gives an empty string.
	/// </summary>
	public string SearchFilter()
	{
		string output = string.Empty;
		if (Values.raceMode == 0) {
			output = "C0";
		} else if (Values.raceMode == 1) {
			output = "C1";
		} else if (Values.raceMode == 2) {
			output = "C2";
		} else if (Values.raceMode == 3) {
			output = "C3";
		}
		return output;
	}
	
	public override void OnConnectedToPhoton ()
	{
		print ("on OnConnectedToPhoton");

		Values.loading_state = 2;
		UpdateBar ();
		print ("State: " + Values.loading_state);
	}

	/// <summary>
	/// A join gives Photon the name as it stands. A created room holds Values.MaxPlayers in free
	/// drive (raceMode 0) and two players in every other mode.
	/// </summary>
	public void JoinOrCreateRoom(bool isJoin, string RoomName, bool isVisibleRoom)
	{
		Values.loading_state = 3;
		UpdateBar ();
		if (isJoin) 
		{
			PhotonNetwork.JoinRoom(RoomName);
		} else
		{
			Values.loading_state = 4;
			UpdateBar ();
			RoomOptions options = new RoomOptions();
			options.IsVisible = isVisibleRoom;
			if (Values.raceMode == 0) {
				options.maxPlayers = (byte)Values.MaxPlayers;
			}else {
				options.maxPlayers = 2; //in online race and negotiation only two players
			}
			PhotonNetwork.CreateRoom(RoomName, options, null);
		}
	}

	public override void OnJoinedLobby ()
	{
		// Stops any WaitOponent or WaitCarProperties polling left from an earlier room, so
		// returning to the lobby does not start a race from stale data.
		CancelInvoke ("WaitOponent");
		CancelInvoke ("WaitCarProperties");
		if (Values.StartConnect && !Values.isInvitationGame) {
			Values.loading_state = 3;
			UpdateBar ();
			Values.LeftRightPos = 0;
			int maxPl = 2;
			if (Values.raceMode == 0) {
				print ("going to free drive");
				if (Values.isVisibleRoom) 
				{
					if(Values.isJoinFriendsFreeDrive)
					{
						PhotonNetwork.JoinRoom(Values.RoomNameToJoin);
						Values.isJoinFriendsFreeDrive = false;
					}
					else{
						print ("join random multifree");
						maxPl = Values.MaxPlayers;
						PhotonNetwork.JoinRandomRoom(null, (byte)maxPl);
					}
				} else 
				{
					print ("create multi for friend");
					// A hidden free-drive room is named after the player with "_0_0" added, so
					// that a friend can join it by name.
					JoinOrCreateRoom (false, Values.PlayerName + "_0_0", false);
				}
			} else 
			{
				print ("going to race");
				if(Values.isCreatingRace)
				{
					// Creating a race skips the random join and builds the room at once through
					// the same method used when a random join fails.
					OnPhotonRandomJoinFailed();
				}else{
					print ("try TouchPhase join " + Values.RoomNameToJoin);
					PhotonNetwork.JoinRoom (Values.RoomNameToJoin);
				}
			}
		}

		// The invitation path is chosen after NegotiationSucseed sets isInvitationGame. The
		// inviting side creates the agreed room and the other side keeps polling until it appears,
		// and the two take opposite LeftRightPos values.
		if (Values.isInvitationGame) {
			Values.loading_state = 3;
			UpdateBar ();
			if (Values.isMasterInvitation) {
				print ("created invitation with name " + Values.RandomRoomToInvite);
				PhotonNetwork.CreateRoom (Values.RandomRoomToInvite);
				Values.LeftRightPos = 0;
			} else {
				ConnectToInvitedRoom ();
				Values.LeftRightPos = 1;
			}
		}
	}

	/// <summary>
	/// Creates a room named player_power_mode; for example, player "Ann" with maxPower 300 in
	/// raceMode 2 gives "Ann_300_2". The creator takes LeftRightPos 1, which overrides the 0 set in
	/// OnJoinedLobby.
	/// </summary>
	void OnPhotonRandomJoinFailed ()
	{
		print ("failed to join");
		Values.LeftRightPos = 1;
		Values.loading_state = 4;
		UpdateBar ();
		RoomOptions options = new RoomOptions();
		options.IsVisible = Values.isVisibleRoom;
		if (Values.raceMode == 0) {
			options.maxPlayers = (byte)Values.MaxPlayers;
		}else {
			options.maxPlayers = 2; //in online race and negotiation only two players
		}
		Drivetrain dt = Values.car.GetComponent<Drivetrain> ();
		string name = Values.PlayerName + "_" + dt.maxPower + "_" + Values.raceMode;
		print ("Creating room " + name);
		PhotonNetwork.CreateRoom(name, options, null);
	}

	public void onInvitationReceived()
	{
		// YES_NO_Menu receives a temporary object named "2", which is destroyed as soon as the
		// call returns.
		GameObject obj = new GameObject ();
		obj.name = "2";
		mainController.YES_NO_Menu (obj);
		Destroy (obj);
	}

	/// <summary>
	/// Leaving the room and rejoining the lobby makes OnJoinedLobby take the invitation branch. Own
	/// choices 0-2 become raceMode 1-3, and choice 12 (stored as 3) becomes raceMode 4. The car
	/// colours are saved here because OnJoinedRoom replaces the car.
	/// </summary>
	void NegotiationSucseed()
	{
		mainController.showMenu2 ((int)Values.menuIndexEn.loadingInGame);
		Values.loading_state = 1;
		UpdateBar ();
		getCarColorBeforeDestroy ();
		PhotonNetwork.LeaveRoom ();
		PhotonNetwork.JoinLobby ();
		Values.isInvitationGame = true;
		Values.raceMode = Values.StateOfNegotiotionOwn+1;
		Show_hide_wheel_dash (false);
	}

	public void openNegotiotion()
	{
		setToggleNeg2 (-1);
		Drivetrain otherDrivetrain = Values.InvitedCar.GetComponent<Drivetrain> ();
		string OthersName = Values.InvitedCar.GetComponent<PhotonView> ().owner.name;
		Drivetrain ownDrivetrain = Values.car.GetComponent<Drivetrain> ();
		negotiotions [6].GetComponent<UILabel> ().text = Values.PlayerName+"\n"+(int)ownDrivetrain.maxPower+"HP";
		negotiotions [7].GetComponent<UILabel> ().text = OthersName+"\n"+otherDrivetrain.maxPower+"HP";
		// GetPowerOfCar leaves its result in Values.MoneyIfWin, so that value is read after each
		// call. For example, 1000 for the other car and 600 for this one give a win of 800 and a
		// loss of 400 (integer division).
		Values.GetPowerOfCar(Values.InvitedCar);
		int otherWin = Values.MoneyIfWin;
		Values.GetPowerOfCar(Values.car);
		int ownWin = Values.MoneyIfWin;
		Values.MoneyIfWin = (otherWin + ownWin)/2;
		Values.MoneyIfLose = Values.MoneyIfWin / 2;
		negotiotions [11].GetComponent<UILabel> ().text = green+"+$" + Values.MoneyIfWin + "\n"+end_color+red+"-$" + Values.MoneyIfLose+end_color;

		Values.StateOfNegotiotionOwn = -1;
		Values.StateOfNegotiotionCar2 = -1;
		negotiotions [8].SetActive (true);
		chatControll.HideAllChat ();
		isNegotiationg = true;
		Show_hide_wheel_dash (false);
		// Stops the 10-second timeout scheduled by InventationJustSend, because the other player
		// answered.
		CancelInvoke ("CancelInviting");

	}

	/// <summary>
	/// Indices 0-2 and 12 set the local choice and send it as variable 6, with 12 sent as 10 and
	/// stored as 3. Indices 3-5 and 13 only record the opponent's choice, as i-3, with 13 stored as
	/// 3.
	/// </summary>
	public void setToggleNeg2 (int i)
	{
		if (i >= 0 && i < 3 || i == 12) {
			negotiotions [0].SetActive (false);
			negotiotions [1].SetActive (false);
			negotiotions [2].SetActive (false);
			negotiotions [12].SetActive (false);
			if (i != -1) {
				negotiotions [i].SetActive (true);
			}
			if (i != 12) {
				Values.StateOfNegotiotionOwn = i;
				sendValue (6, i);
			} else {
				Values.StateOfNegotiotionOwn = 3;
				sendValue (6, 10);
			}
		} else {
			negotiotions [3].SetActive (false);
			negotiotions [4].SetActive (false);
			negotiotions [5].SetActive (false);
			negotiotions [13].SetActive (false);
			if (i != -1) {
				negotiotions [i].SetActive (true);
			}
			if (i != 13) {
				Values.StateOfNegotiotionCar2 = i - 3;
			} else {
				Values.StateOfNegotiotionCar2 = 3;
			}
		}
		if (i == -1) {
			negotiotions [0].SetActive (false);
			negotiotions [1].SetActive (false);
			negotiotions [2].SetActive (false);

			negotiotions [3].SetActive (false);
			negotiotions [4].SetActive (false);
			negotiotions [5].SetActive (false);

			negotiotions [12].SetActive (false);
			negotiotions [13].SetActive (false);
		}
	}

	public void CancelNeg()
	{
		setToggleNeg2 (-1);
		if (isNegotiationg) {
			// -2 is sent only while a negotiation is running. Update treats an opponent value of
			// -2 as a decline.
			sendValue (6, -2);
		}
		Values.StateOfNegotiotionOwn = -1;
		Values.StateOfNegotiotionCar2 = -1;
		negotiotions [8].SetActive (false);

		chatControll = GetComponent<ChatControll> ();
		if (chatControll) {
			chatControll.ShowPartiallyChat ();
		}
		isNegotiationg = false;
		Show_hide_wheel_dash (true);
		CancelInviting ();
	}

	public void SetToggleNeg(GameObject parent)
	{
		// The clicked object's name must be a whole number used as a negotiation index, or
		// int.Parse throws.
		int i = int.Parse (parent.name);
		setToggleNeg2 (i);
	}

	/// <summary>
	/// Retries once a second until the invited room appears in the lobby room list. There is no
	/// limit on the number of tries.
	/// </summary>
	public void ConnectToInvitedRoom()
	{
		if (checkRoomisExist ()) {
			PhotonNetwork.JoinRoom (Values.RandomRoomToInvite);
		} else {
			Invoke ("ConnectToInvitedRoom",1F);
		}
	}

	public bool checkRoomisExist()
	{
		RoomInfo [] rooms = PhotonNetwork.GetRoomList ();
		print (Values.RandomRoomToInvite);
		for (int i = 0; i < rooms.Length; i++) {
			print (rooms [i].name);
			if (Values.RandomRoomToInvite.Equals (rooms [i].name)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only works in free drive. It turns on isSearching so that Update takes the next tap or click
	/// on a car as the invitation target.
	/// </summary>
	public void Inviting()
	{
		if (Values.raceMode == 0) {
			isSearching = true;
			negotiotions [9].SetActive (false);
			negotiotions [10].SetActive (true);
			chatControll.HideAllChat ();
			Show_hide_wheel_dash (false);
		}
	}

	public void Show_hide_wheel_dash(bool input)
	{
		// Also sets the GUILayer on the main camera, which hides or shows the on-screen steering
		// wheel and dashboard as a group.
		Camera.main.GetComponent<GUILayer> ().enabled = input;
		Values.showSteeringWheel = input;
		Values.show_dash = input;
	}

	public void CancelInviting()
	{
		if (Values.raceMode == 0) {
			isSearching = false;
			negotiotions [9].SetActive (true);
			negotiotions [10].SetActive (false);
			isNegotiationg = false;
			CancelInvoke ("CancelInviting");
			if (chatControll) {
				chatControll.ShowPartiallyChat ();
			}
			Show_hide_wheel_dash (true);

		}
	}
	/// <summary>
	/// If openNegotiotion does not cancel it first, CancelInviting runs after 10 seconds and ends
	/// the wait for an answer.
	/// </summary>
	public void InventationJustSend()
	{
		isSearching = false;
		negotiotions [9].SetActive (false);
		negotiotions [10].SetActive (false);
		Invoke ("CancelInviting", 10F);
		isNegotiationg = true;
		Show_hide_wheel_dash (true);

		Values.StringMessage = "Invitation has been sent, wait for response";
		mainController.SetMessage (5F, Color.green, 35, false, 50);
		chatControll.ShowPartiallyChat ();
	}

	// Update is called once per frame
	void Update () {
		// A touch is checked before the mouse. Only a hit object tagged "Car" other than the local
		// car counts, and its owner's name is sent as the invitation target.
		if (isSearching) {
			if (Input.touchCount > 0) {
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay (Input.touches [0].position);

				if (Physics.Raycast (ray, out hit)) {

					GameObject recipient = hit.transform.gameObject;
					if (recipient.tag == "Car" && recipient != Values.car) {
						Debug.Log ("You selected the " + recipient.name);
						string name = recipient.GetComponent<PhotonView> ().owner.name;
						sendValueStr (6, "Invitation", name);
						InventationJustSend ();
					}


				}
			}
			else if (Input.GetMouseButtonDown (0)) {
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

				if (Physics.Raycast (ray, out hit)) {

					GameObject recipient = hit.transform.gameObject;
					if (recipient.tag == "Car" && recipient != Values.car) {
						Debug.Log ("You selected the " + recipient.name);
						string name = recipient.GetComponent<PhotonView> ().owner.name;
						sendValueStr (6, "Invitation", name);
						InventationJustSend ();
					}


				}
			}
		}

		if (isNegotiationg) {
			// The check that the opponent's value is not -1 stops two unset choices from counting
			// as agreement. isNegotiationg is cleared before CancelNeg so that no decline (-2) is
			// sent after a success.
			if (Values.StateOfNegotiotionCar2 != -1 && Values.StateOfNegotiotionCar2 == Values.StateOfNegotiotionOwn) {
				NegotiationSucseed ();
				isNegotiationg = false;
				CancelNeg ();
			}
			if (Values.StateOfNegotiotionCar2 == -2) {
				isNegotiationg = false;
				Values.StringMessage = "Invitation was declined...";
				mainController.SetMessage (5F, Color.green, 35, true, 50);
				CancelNeg ();
			}
		}
		TreeControll ();
	}

	void OnJoinedRoom ()
	{
		int id = 0;
		// Read before MultiRaceRestarted clears isInvitationGame below, so WaitCarProperties can
		// still tell that the stake was already agreed.
		isNegotiatedRace = Values.isInvitationGame;
		if (Values.isInvitationGame) {
			if (Values.isMasterInvitation) {
				if (Values.car) {
					setCar.toAfterStart ();
				}
				PhotonNetwork.room.maxPlayers = 2;
				PhotonNetwork.room.name = Values.RandomRoomToInvite;
			}
			if (!Values.car) {
				id = PlayerPrefs.GetInt ("OIndex"+ Values.CurrentCarIndex, 0);
				Values.car = setCar.initilize (setCar.CarOrder [id], false);
			}
		} else 
		{
			getCarColorBeforeDestroy ();
			hsControll.SetPlayerCurrentRoom(PhotonNetwork.room.name);
		}

		// raceMode -2 is treated as raceMode 1.
		if (Values.raceMode == -2) {
			Values.raceMode = 1;
		}
		MultiRaceRestarted ();
		Values.stateOfMultiRaceCar2 = 0;
		Values.isReadyMultRaceCar2 = false;
		Camera.main.farClipPlane = 80;
		// The local car is hidden, replaced by a network instance spawned from its name, and then
		// destroyed, so the prefab name must match Values.car.name.
		Values.car.SetActive (false);
		GameObject old = Values.car;

		GameObject go = PhotonNetwork.Instantiate(Values.car.name, Values.car.transform.position, Values.car.transform.rotation, 0);

		Values.car = go;
		Values.cars[Values.CurrentCarIndex] = go;
		Destroy (old);
		if (Values.raceMode > 0) {
			negotiotions [9].SetActive (false);
			negotiotions [10].SetActive (false);
			// raceMode 1-3 map to PlaceToRace 0-2. raceMode 4 (choice 12 from negotiation) uses
			// the usThree place.
			Values.PlaceToRace = -1 + Values.raceMode;
			if (Values.raceMode == 4) {
				Values.PlaceToRace = (int)Values.placeIndex.usThree;
			}
			racing.SetToPosCarToRace ();
		}
		Values.car.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		Values.car.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		Camera.main.GetComponent<MainController> ().UpdateReference ();
		id = PlayerPrefs.GetInt ("OIndex"+ Values.CurrentCarIndex, 0);
		Values.car = Values.setCar.initilize (Values.setCar.CarOrder [id], true);
		Values.mainController.UpdateReference ();
		Values.car.GetComponent<MultiPlayerPosControl> ().start = true;
		Values.car.GetComponent<Drivetrain> ().gear = 2;
		// On devices the car uses the mobile controller. In the editor it uses axis input with an
		// automatic gearbox.
		if (!Application.isEditor) {
			Values.car.transform.GetComponent<CarDynamics> ().SetController("mobile");
			Values.car.transform.GetComponent<MobileCarController> ().Enabled = true;
		} else {
			Values.car.transform.GetComponent<CarDynamics> ().SetController("axis");
			Values.car.transform.GetComponent<Drivetrain> ().automatic = true;
		}
		// Free drive goes straight to state 5 and loads. Races stay at state 4 and poll for an
		// opponent every half second.
		if (Values.raceMode == 0) {
			Values.loading_state = 5;
			UpdateBar ();
			LoadMultiFree ();
		} else {
			Values.loading_state = 4;
			UpdateBar ();
			UpdateBar ();
			Invoke ("WaitOponent", 0.5F);
		}

		if (Values.raceMode == 3 || Values.raceMode == 0) {
			racing.loadRaceToPlace3 (true);
		} else {
			racing.loadRaceToPlace3 (false);
		}
		// carMaterial, wheelMaterial and reflectColor come from getCarColorBeforeDestroy. That must
		// have run before this point, or these fields are null.
		Values.car.GetComponent<BrakeLights> ().CarMaterial.color = carMaterial.color;
		Values.car.GetComponent<BrakeLights>().WheelMaterial.color = wheelMaterial.color;
		Values.car.GetComponent<BrakeLights>().CarMaterial.SetColor ("_ReflectColor", reflectColor);
		setCar.SetWheelScale(Values.car);

		plrs = Values.carsOnlineNow;

		Drivetrain drivetrain = Values.car.GetComponent<Drivetrain>();
		// Scales engine output by the ratio of current to original maximum power before the idle
		// throttle and clutch torque are recalculated.
		drivetrain.externalMultiplier = drivetrain.maxPower/drivetrain.originalMaxPower;
		drivetrain.CalcIdleThrottle();
		drivetrain.CalcClutchTorque();
		
	}

	/// <summary>
	/// Resets both replay answers to 2 (no), shows the two "no" markers, clears the invitation and
	/// negotiation flags, and shows the submit control while hiding the status label.
	/// </summary>
	public void MultiRaceRestarted()
	{
		Values.ReplayStateCar2 = 2;
		Values.ReplayStateOwn = 2;
		Values.isInvitationGame = false;
		Values.isMasterInvitation = false;

		Values.StateOfNegotiotionOwn = -1;
		Values.StateOfNegotiotionCar2= -1;
		isNegotiationg = false;

		toggles [1].GetComponent<UISprite> ().enabled = true;
		toggles [3].GetComponent<UISprite> ().enabled = true;

		toggles [0].GetComponent<UISprite> ().enabled = false;
		toggles [2].GetComponent<UISprite> ().enabled = false;

		toggles [0].SetActive (true);
		toggles [1].SetActive (true);
		toggles [2].SetActive (true);
		toggles [3].SetActive (true);
		toggles [4].SetActive (true);
		toggles [5].SetActive (false);

		chatControll.HideAllChat ();

	}

	public void showPlayerNumbers()
	{
		if (Values.raceMode == 0) {
			// Subtracts one so the local player is not counted.
			Values.StringMessage = "Online Players:" + (PhotonNetwork.room.playerCount - 1);
			mainController.SetMessage (2F, Color.yellow, 40, true, 30);
		}
	}

	/// <summary>
	/// When connected, the main menu is left to OnDisconnectedFromPhoton; otherwise it opens at
	/// once.
	/// </summary>
	public void ExitFromTheRoom()
	{
		if (PhotonNetwork.connected) {
			PhotonNetwork.Disconnect ();
		} else {
			Values.mainController.MainMenuOpen();
		}
	}

	public void setPlayerProperties()
	{
		PhotonNetwork.player.name = Values.PlayerName;
	}

	public void UpdateBar()
	{
		// Six states fill the bar, so state 3 gives 0.5. Every call also hides the steering wheel
		// and dashboard.
		UISliderBar.GetComponent<UISlider> ().value = Values.loading_state/6F;
		Show_hide_wheel_dash (false);
		string str = string.Empty;
		if (!Values.isInvitationGame) {
			if (Values.raceMode == 0) {
				if (Values.loading_state == 1) {
					str = "Connecting to the server...";
				} else if (Values.loading_state == 2) {
					str = "Searching for game...";
				} else if (Values.loading_state == 3) {
					str = "Joining the game...";
				} else if (Values.loading_state == 4) {
					str = "Joining the game...";
				} else if (Values.loading_state == 6) {
					str = string.Empty;
				}
			} else 
			{
				string dots = string.Empty;
				dotCounter++;
				// Together with the increment above, this makes the dot count run 1, 2, 3, 0 and
				// then repeat.
				if (dotCounter > 3) {
					dotCounter = 0;
				}
				for (int i = 0; i < dotCounter; i++) {
					dots += ".";
				}
				if (Values.loading_state == 1)
				{
					str = "Connecting to the server...";
				} else if (Values.loading_state == 2)
				{
					str = "Connecting to the server...";
				} else if (Values.loading_state == 3) {
					str = "Searching for player..";
				} else if (Values.loading_state == 4) {
					str = "Searching for player";
					str += dots;

				} else if (Values.loading_state == 5) {
					str = "Retrieving Car data...";
				}
			}
		}
		else
		{
			if (Values.loading_state == 1)
			{
				str = "Connecting to the server...";
			} else if (Values.loading_state == 2)
			{
				str = "Waiting player...";
			} else if (Values.loading_state == 3) {
				str = "Waiting player...";
			} else if (Values.loading_state == 4) {
				str = "Waiting player...";
			} else if (Values.loading_state == 6) {
				str = string.Empty;
			}
		}
		LoadingLabel.GetComponent<UILabel> ().text = str;
	}
	public void OnDisconnectedFromPhoton()
	{
		if (mainController) {
			// Only these menus return to the main menu with a message; on other menus a disconnect
			// shows nothing.
			if(Values.menuIndex == 10 || Values.menuIndex == 15 || Values.menuIndex == 12 || Values.menuIndex == -1)
			{
				Values.StringMessage = "You are disconnected from the server";
				mainController.SetMessage(4F, Color.red, 40, true, 100);
				print (Values.StringMessage+ "  " + Values.menuIndex);
				mainController.MainMenuOpen();
			}
		}
	}

	public void LoadMultiFree()
	{
		GetComponent<OnLineRaceMenu> ().SetFristStartTrue ();
		mainController.loadMultiFreeDrive ();
		// The car is kinematic and still until SendCarProp runs two seconds later and, on a
		// suitable menu, makes it movable again.
		Values.car.GetComponent<Rigidbody> ().isKinematic = true;
		Values.car.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		Values.car.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
		Invoke ("SendCarProp", 2);
		CancelInviting ();
		Values.show_dash = false;
		GetComponent<GUILayer> ().enabled = false;
		Values.showSteeringWheel = false;
		chatControll.ShowPartiallyChat ();
	}

	public void LoadMultiRace()
	{
		Invoke ("CheckPlayerNumber",1F);
		MultiRaceRestarted ();
		mainController.GObj [0].SetActive (true);
		mainController.GObj [1].SetActive (false);
		Values.PlaceToRace = -1 + Values.raceMode;
		racing.SetToPosCarToRace ();
		mainController.RaceSetup ();
		CancelInviting ();
	}

	void WaitOponent()
	{
		int playerCount = PhotonNetwork.room.playerCount;
		print ("waiting " + playerCount + "  "+ Values.car2);
		print (Values.car2 + " car2 is");
		if (!Values.car2) {
			print ("car2 is null");
		}
		// Waits for both a second player in the room and that player's car object, then moves on
		// to the car-data exchange.
		if (playerCount > 1 && Values.car2 != null) {
			Invoke ("WaitCarProperties", 0.5F);
			SendCarProp ();
		} else {
			Invoke ("WaitOponent", 0.4F);
			UpdateBar ();
		}
	}

	public void SendCarProp()
	{

		// In free drive, if the current menu is not one of the listed indices, this spawns the car
		// and shows the driving UI. The car data below is sent every time.
		if (Values.raceMode == 0 &&Values.menuIndex != 0 && Values.menuIndex != -1 && Values.menuIndex != 12 && Values.menuIndex != 2) {
			mainController.showMenu2 (-1);
			mainController.setShifter ();
			mainController.SpawnCar ();
			Values.show_dash = true;
			Values.car.GetComponent<Rigidbody> ().isKinematic = false;
			GetComponent<GUILayer> ().enabled = true;
			Values.showSteeringWheel = true;
			showPlayerNumbers ();
			chatControll.ShowPartiallyChat ();
		}
		// Each part of the car setup is sent under its own variable number: 1 body, 8 wheels, 2
		// body colour, 3 wheel colour, 4 suspension, 9 player id.
		sendValueStr (1, setCar.SetStrToSend (), Values.PlayerName);
		sendValueStr (8, setCar.SetStrToSendCarWheelToSet(), Values.PlayerName);
		sendValueStr (2, setCar.SetStrToSendCarColor (), Values.PlayerName);
		sendValueStr (3, setCar.SetStrToSendCarWheelColor (), Values.PlayerName);
		sendValueStr (4, setCar.SetStrToSendCarSuspention (), Values.PlayerName);
		sendValueStr (9, Values.PlayerID.ToString(), Values.PlayerName);
	}

	public void OnPhotonPlayerConnected(PhotonPlayer newPlayer){
		
		if (Values.raceMode == 0 && Values.menuIndex != (int)Values.menuIndexEn.loadingInGame) {
			Values.StringMessage = "Player '" + newPlayer.name + "' has joined!";
			mainController.SetMessage (4F, Color.yellow, 40, false, 50);
			// Sends this car's data again so that the new player can build it.
			SendCarProp();
		}
	}
	public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer){
		if (Values.raceMode == 0) {
			Resources.UnloadUnusedAssets ();
		} else {
			if (Values.menuIndex == 20) {
				Values.StartConnect = false;
			}
		}
	}

	void WaitCarProperties()
	{
		// Sends the car data again on every half-second retry until the opponent's data arrives.
		// The room is then hidden so no one else can join the race.
		if (Values.isCarPropertyReceived) {
			LoadMultiRace ();
			Values.isCarPropertyReceived = false;
			PhotonNetwork.room.visible = false;
			// For a random race the win equals the opponent car's power value and the loss is half
			// of this car's. For example, 800 and 600 give +800 and -300.
			if (!isNegotiatedRace) {
				Values.MoneyIfWin = Values.GetPowerOfCar (Values.car2);

				Values.MoneyIfLose = Values.GetPowerOfCar (Values.car) / 2;
			}
			hsControll.SetPlayerCurrentRoom("-");
			Values.mainController.CC.SetAlpha (1);
			print ("car properties received");
		} else {
			SendCarProp();
			Invoke ("WaitCarProperties",0.5F);
			Values.loading_state = 5;
			UpdateBar ();
			print ("wating car properties");
		}
	}

	public void Back()
	{
		PhotonNetwork.Disconnect ();
		Values.mainController.Back ();
	}

	public void sendValue (int variable , int value)
	{

		// Both senders route the RPC through the local car's PhotonView to all other players, so
		// Values.car must already exist and have a PhotonView.
		PhotonView pw = PhotonView.Get(Values.car.GetComponent<PhotonView>());
		pw.RPC("SendValue", PhotonTargets.Others, new object[] { variable , value });
	}

	public void sendValueStr (int variable , string str, string name)
	{

		PhotonView pw = PhotonView.Get(Values.car.GetComponent<PhotonView>());
		pw.RPC("SendValueStr", PhotonTargets.Others, new object[] { variable , str , name });
	}

	/// <summary>
	/// Keeps the body and wheel materials and the reflect colour of the current car so OnJoinedRoom
	/// can paint its replacement.
	/// </summary>
	void getCarColorBeforeDestroy()
	{
		carMaterial = Values.car.GetComponent<BrakeLights>().CarMaterial;
		wheelMaterial = Values.car.GetComponent<BrakeLights>().WheelMaterial;
		reflectColor = Values.car.GetComponent<BrakeLights>().CarMaterial.GetColor ("_ReflectColor");

	}

	public void CheckPlayerNumber()
	{
		// Checks again every two seconds before the race starts or while on menu 20. The check
		// ends once the room has fewer than two players.
		if (PhotonNetwork.inRoom) {
			if (!Values.RaceStarted || Values.menuIndex == 20) {
				if (PhotonNetwork.room.playerCount < 2) {
					PlayerLeft ();
				} else {
					Invoke("CheckPlayerNumber",2F);
					if (Values.menuIndex == 20) {
						isPlayerLeftLabel.text = Values.PlayerNameMultiCar2 + " is here";
						isPlayerLeftLabel.color = Color.green;
					}
				}
			}
		}
	}

	public void PlayerLeft()
	{
		// On menu 20 a departed opponent counts as a submitted "no" for replay. On any other menu
		// it shows a dialog and disconnects.
		if (Values.menuIndex == 20) {
			isPlayerLeftLabel.color = Color.red;
			isPlayerLeftLabel.text = Values.PlayerNameMultiCar2 + " left";
			Values.ReplayStateCar2 = 4;
			SubmitionReceived ();
		} else {
			Values.OkButtonIndex = 7;
			mainController.NotEnoughMoney ();
			PhotonNetwork.Disconnect ();
		}
	}

	public void replayYes ()
	{
		// Variable 2 carries replay answers: 1 yes, 2 no, 3 submitted yes, 4 submitted no.
		sendValue (2, 1);
		Values.ReplayStateOwn = 1;
		toggles [0].GetComponent<UISprite> ().enabled = true;
		toggles [1].GetComponent<UISprite> ().enabled = false;
	}
	public void replayNo ()
	{
		sendValue (2, 2);
		Values.ReplayStateOwn = 2;
		toggles [0].GetComponent<UISprite> ().enabled = false;
		toggles [1].GetComponent<UISprite> ().enabled = true;
	}

	/// <summary>
	/// Applies the opponent's submitted answer. A submitted "no" also clears StartConnect and shows
	/// "NO!".
	/// </summary>
	public void SubmitionReceived()
	{
		if (Values.ReplayStateCar2 == 3) {
			toggles [2].GetComponent<UISprite> ().enabled = true;
			toggles [3].GetComponent<UISprite> ().enabled = false;
		}
		if (Values.ReplayStateCar2 == 4) {
			toggles [2].GetComponent<UISprite> ().enabled = false;
			toggles [3].GetComponent<UISprite> ().enabled = true;
			toggles [5].GetComponent<UILabel> ().text = "NO!";
			toggles [4].SetActive (false);
			toggles [5].SetActive (true);
			Values.StartConnect = false;
		}
	}
	public void setYes()
	{
		// Opponent choices are shown only until the local player submits.
		if(Values.ReplayStateOwn != 3 && Values.ReplayStateOwn != 4)
		{
			toggles [2].GetComponent<UISprite> ().enabled = true;
			toggles [3].GetComponent<UISprite> ().enabled = false;
			Values.ReplayStateCar2 = 1;
		}
	}
	public void setNO()
	{
		if(Values.ReplayStateOwn != 3 && Values.ReplayStateOwn != 4)
		{
			toggles [2].GetComponent<UISprite> ().enabled = false;
			toggles [3].GetComponent<UISprite> ().enabled = true;
			Values.ReplayStateCar2 = 2;
		}
	}

	public void Submit()
	{
		if(Values.ReplayStateOwn == 1)
		{
			// A replay is allowed only if the player can afford the loss stake. Otherwise a dialog
			// with OkButtonIndex 9 is shown.
			if (Values.MoneyIfLose <= Values.money) {
				toggles [0].GetComponent<UISprite> ().enabled = true;
				toggles [1].GetComponent<UISprite> ().enabled = false;
				Values.ReplayStateOwn = 3;
				sendValue (2, 3);
				if (Values.ReplayStateCar2 != 4) {
					toggles [5].GetComponent<UILabel> ().text = "Waiting...";
					Invoke ("WaitRestart", 0.5F);
				} else {
					toggles [5].GetComponent<UILabel> ().text = "NO!";
				}
				toggles [4].SetActive (false);
				toggles [5].SetActive (true);
			}else{
				Values.OkButtonIndex = 9;
				mainController.NotEnoughMoney();
			}
		}
		// This runs after the yes branch, but that branch has already changed the state to 3, so a
		// single Submit never takes both branches.
		if(Values.ReplayStateOwn == 2)
		{
			toggles [1].GetComponent<UISprite> ().enabled = true;
			toggles [0].GetComponent<UISprite> ().enabled = false;
			Values.ReplayStateOwn = 4;
			sendValue (2, 4);
			Invoke ("OpenMultiMenu", 0.5F);
		}

	}

	public void TreeControll()
	{
		// Only the master client starts the tree states, and only once, then tells the others with
		// variable 3.
		if (PhotonNetwork.isMasterClient && !Values.isStartedTreeStates) {
			
			racing.TreeControllFreeDrive ();
			sendValue (3, 1);
			Values.isStartedTreeStates = true;
		}
	}

	public void OpenMultiMenu()
	{
		mainController.OpenRaceMultiMenu ();
	}
	public void WaitRestart()
	{
		// Polls until both sides submitted yes. Lerping is turned off while the race is reloaded.
		if (Values.ReplayStateOwn == 3 && Values.ReplayStateCar2 == 3) {
			Values.isLerpPos = false;
			LoadMultiRace ();
			mainController.PreStartRacing();
			Values.isLerpPos = true;
		} else {
			Invoke ("WaitRestart", 0.5F);
		}
	}
}
