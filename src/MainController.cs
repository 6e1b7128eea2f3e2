using System;
using UnityEngine;
	/*This Main controller is controller of GUI and Pre Race,it is sort of mangerment controller, other controllers
	 * providing services to main controller*/
	public class MainController : MonoBehaviour
	{
		public GameObject terrain; //terrain
		public GameObject car; //to store car
		public AdsControl adsControl; //to show video adds

		private MobileCarController MB; //car controller, to set values, or move in pre race
		public Drivetrain D; //driver controller, to set values, or move in pre race
		public CreatTraffic CT; //Car traffic controller, to preload car and set values 
		public CarCameras CC; //CC is camera controller
		public SellCars SC; //to set the values of cars and prices
		public mapControl mapC; //mapController
		public Racing racing; //racing controller
		public Camera c; //only for editor

		public SetCar setcar; //to set the values of cars
		public CarCamerasController CCC; //to switch between the cameras
		private SetText setText; //to set the values of GUI
		public ChatControll chatControll; //Chat Controller for Online Game
		public MenuControl menuContral; //to control the Gui, menus and so on
		public MultiPlayer multiPlayer; // a networking controller
		public OnLineRaceMenu onLineRaceMenu; // a networking controller
		public UISlider CarInterierSliderbar; //slider bar for setting Color of interior 
		public UILabel CarInterierLabel; //Label for the color of interior
		// GUI elements
		public GUILayer guis; //main camera 

		//MenuesObjects
		public GameObject mainMenu; //mainMenu
		public GameObject endMenu; //endMenu
		public GameObject[]parts; //terrain Parts
		public GameObject level_label; //label of level
		public GameObject end_label; //label for end of testride
		public GameObject pause_menu; //pause menu
		public GameObject RacingMenu; //open racing menu
		public GameObject start_button_label; //label at pre racing screen
		public UIScrollBar camDistanceScroll; //scroll var for setting the distance of rendering
		public UIScrollBar TransparencyBar; //scroll bar for setting the transparency of buttons

		//HUD
		public GameObject RacingCounter; //counter of racing	
		public GameObject SettingMenu; //setting menu
		public GameObject Toggle_steering_wheel; //wheel menu item
		public GameObject Toggle_steering_tilt; //tilt menu item
		public GameObject CollorPicker; //collor picker
		public GameObject object_to_hide; //to hide the confuse of childs
		public GameObject SetWheelButton; //Button wheel at Setting Menu
		public GameObject SetTiltButton; //Button tilt at Setting Menu
		public GameObject SetAnalogButton; //Button analog at Setting Menu
		public GameObject SetArowButton; //Button arrow at Setting Menu
		public GameObject LQ_button; //Button low quality at Setting Menu
		public GameObject NQ_button; //Button normal quality at Setting Menu
		public GameObject HQ_button; //Button high quality at Setting Menu
		public GameObject Repair_button; //Button Repair all at Setting Menu

		//Help Variables
		public GameObject[] GObj; //hepl gameOBJECT variable
		public GameObject birds;//bird view
		public GameObject arcader; // for showing or hiding of arcader option
		public Transform[] partsTransforms; //Array of parts where the cars could be spawned in free drive
		public Transform[] spawinPoints;//array of spawing points
		public int spawnInt; //counting index of spawing
		public UIScrollBar racingScrollBar; //on the progress bar on Racing menu item
		public UIToggle dashBoardHide; // show and hide the dashboard
		public UIToggle imageEffect; //show and hide the ambient occlusion

		public GameObject ToRoadRacing; //cross to the roaracing3
		private Rigidbody RB;//rigid body of the main car

		private bool startTimer;
		//for transparency
		public GameObject[] menues; //gui of all menu items
		public GameObject[] buttons; //buttons of all menu item
		public GameObject RemoveAdsButton; //to remove ads on setting option

		public int menuIndex; //to record the menu item when we changing them
		public int PrevMenuIndex; //the last menuIndex
		public GameObject CarCharacteristicsMenu; //the main car characteristics gui
		public GameObject Scene; //to show and hide the scene(3d model of car) in GUI 
		public GameObject GarageElements; //to show and hide the fake garage objects

		public Vector3 preRaceCamPos; //place of pre race camera
		public Vector3[] mainMenuCarPos;//cycle of main menu car positions
		public GameObject[] mainMenuCarPosGO;//for editor to initialize the mainMenuCarPos
		public Vector3 mainMenuCamPos;//camera position on main menu

		public GameObject PreRaceCarCharakteristics;
		//Shifter
		public GameObject UpDown; // the gui of shifter
		public GameObject GearTrace; //the gui of trace

		public GameObject ShifterGUI; //the global object of shifter

		public GameObject Message; //a label to show a message

		public GameObject[] MoneyLabel; //to display money in various menus
		public GameObject RacingLabels; //a list of labels, the first one stands for real player
		public Transform toLookOnSpawn; //the end transform of free drive to look
		public GameObject overAllProgress;//overall progress bar on racing menu


		public bool isDelateAll; // if the player want to reset all his data to initial state
		public bool faceMoney; // to set faceMoney for a player


		//Functions

		private bool up_down_damp = true; //damp of up downjumps of car in main camera
		
		
		private bool onStarts = true; //it is servie variable, to record if the main car placed on some ramp or not
	

		/**
		 * Intitializing
		 * 
		 * */
		private void Start ()
		{
			UpdateReference ();
			inititial ();
			setValues ();
		}

		public void InitilizeMenuCarPos ()
		{
			for (int i = 0; i < mainMenuCarPosGO.Length; i++) {
				mainMenuCarPos [i] = mainMenuCarPosGO [i].transform.position;
				mainMenuCarPosGO [i].gameObject.SetActive (false);
			}
		}

		public void UpdateReference ()
		{
			car = Values.car;
			Values.setCar = setcar;
			CarCharacteristicsMenu.GetComponent<SetText> ().Label_set ();
			GetComponent<DashBoard> ().CarChanged = true;
			CT.updateReference ();

			/** for some reason there is no car yet
			 * */
			if (Values.car) {
				/*we will reffer all main scripts of the car*/
				MB = car.GetComponent<MobileCarController> ();
				D = car.GetComponent<Drivetrain> ();
				RB = Values.car.GetComponent<Rigidbody> ();
				/*setting the driver Transform for the Camera*/
				/**for example to have its camera has gyroscopic moves depending on a character*/
				Transform Driver = Values.car.gameObject.transform;
				Transform[] trs = Values.car.gameObject.GetComponentsInChildren<Transform> ();
				for (int i = 0; i < trs.Length; i++) {
					// A child tagged or named Fixed_Camera_Driver_View becomes the driver-view
					// anchor; the last match wins, and the car root is the fallback.
					if (trs [i].gameObject.tag == "Fixed_Camera_Driver_View" || trs [i].gameObject.name == "Fixed_Camera_Driver_View") {
						Driver = trs [i];
					}
				}
				/*and then we reffering to the CarCameraController*/
				CCC.SetCamera (2, Driver, false);
			}
		}
		/* Set the string for the message box
		 * */
		public void SetMessage (float MessageTime, Color c, int Fsize, bool effect, int effectSpeed)
		{
			// MessageShowed is a gate: when it is false, messages are ignored. hideMessage sets it
			// back to true.
			if (Values.MessageShowed) {
				UILabel label = Message.GetComponent<UILabel> ();
				if (effect) {
					if (Message.GetComponent<TypewriterEffect> ()) {
						// An old typewriter effect is replaced so that the animation restarts on
						// the new text.
						Destroy (Message.GetComponent<TypewriterEffect> ());
					}
					TypewriterEffect type = Message.AddComponent<TypewriterEffect> ();
					type.charsPerSecond = effectSpeed;
				}
				label.fontSize = Fsize;
				label.color = c;
				label.text = Values.StringMessage;
				Message.SetActive (true);
				// The previous hide timer is cancelled; with MessageTime 0 or less the message
				// stays until it is hidden.
				CancelInvoke ("hideMessage");
				if (MessageTime > 0 && Values.MessageShowed) {
					Invoke ("hideMessage", MessageTime);
				}
			}
		}

		/* to hide the showed message on the screen
		 * */
		public void hideMessage ()
		{
			Message.SetActive (false);
			Values.MessageShowed = true;
		}
		/**intialize GUI and Game screen */
		void inititial ()
		{
			// -2 marks that no previous menu exists on the first switch.
			PrevMenuIndex = -2;
			InitilizeMenuCarPos ();
			if(Values.car){
				// Without a car the player starts in the shop.
				showMenu2(0);
			}else{
				ShowCarSell();
			}
		}

		/**service function, to set the positions of sky camera(bird) according to position of Object,
		 * e.g when the player choose the race to start, then it create the race car,
		 * 
		 * so to show the circle of the race, we need bird above in the position of the race.
		 * */
		void setBirdPosition ()
		{
			if (Values.menuIndex == -1) {
				Vector3 temp = spawinPoints [0].position;
				temp.y = temp.y + 5;
				birds.transform.position = temp;
			} else if (Values.menuIndex == 10) {
				if (Values.PlaceToRace == 3) {
					// Race place 3 has no start line of its own and shares start line 2.
					birds.transform.position = racing.startLines [2].transform.position; //it is a double
				} else {
					birds.transform.position = racing.startLines [Values.PlaceToRace].transform.position;
				}
				Vector3 temp = birds.transform.position;
				temp.y = temp.y + 10;
				birds.transform.position = temp;
			}
		}
		/**this function will open all Pre Race items and so on.
		 * it will set values that needed to the players
		 * It has an input refference to parent for some reason
		 * in fact, all avaible cars ordered thay some their index position didn't change
		 * e.g index = -1 will be maximum powerfull car in free drive,
		 * index = 0 , index = 1, index = 2 will have some order in racing,
		 * it means that racing car must be order by speciale order
		 * in setCar we have a list of all cars and values  CarOrdered[]
		 * in setcar.cars[] not all game cars.
		 * 
		 * */
		public void RaceButton (GameObject parent2)
		{
			// raceIndex becomes -1 for free-drive races, which skip both the money check and the
			// power check.
			int raceIndex = 0;
			if (Values.choosedRacing == -1) {
				raceIndex = -1;
			}
			if (parent2 != null) {
				// The race item's GameObject name must parse as an integer race index; a name that
				// is not an integer throws.
				raceIndex = int.Parse (parent2.transform.name);
				Values.choosedRacing = raceIndex;
				if (raceIndex == -1) {
					// For index -1 the opponent is the car stored under the player's current car
					// slot in CarOrder.
					int Cindex = PlayerPrefs.GetInt ("OIndex" + Values.CurrentCarIndex);
					Values.ChoosedRaceCar2 = setcar.CarOrder [Cindex];
					//there are multi places where the values of money has been set;
					//refference read
					//sorry it is more in 1000 times than usual rewards
					//but there is a gameplay, if the player loose, he should sell that car and
					//buy less powerfull car to win and so on. it is good strategy to earn money.
					//it depends how you balance
					Values.MoneyIfWin = 1000;
					Values.MoneyIfLose = 0;
				} else {
					//there are multi places where the values of money has been set;
					Values.MoneyIfWin = (raceIndex + 1) * 500; //the money, if win the race
					Values.MoneyIfLose = ((raceIndex + 1) * 500) / 2; //the money, if lose, to log
					Values.ChoosedRaceCar2 = setcar.CarOrder [raceIndex]; //to decide which car will be cry
				}
				Values.SetPlaceToRace (raceIndex);//set on which terrain; so we differ different terrains in racing
			}



			// begin creating the player car

			setcar.setCarValues (Values.ChoosedRaceCar2, null);
			//after we decided all these values of which car to buy, it is time to check if the player has enough money
			float hpAdvantage = Values.car.GetComponent<Drivetrain> ().maxPower - Values.hp;
			if (Values.money >= Values.MoneyIfLose || raceIndex == -1) {
				if (hpAdvantage < 50 || Values.hp > 400 || raceIndex == -1) {
					// Road racing (place 1) goes through the loading screen so that terrain parts
					// can be loaded first.
					if (Values.PlaceToRace == (int)Values.placeIndex.usTwo) {
						/**road racing need to loading a terrain,
						 * terrain was divided to four parts, the main part is always loaded in road racing,
						 * when the player stops somewhere else the part where he stops loads and unloaded parts
						 * which is unnecessary
						 * it is productivity purpose	
						 * */
						Values.pauseIndex = 0;
						pauseToShowLoading ();
					} else {
						RaceSetup ();
					}
					
				}//end if checking power of car
					/**otherwise wE need INform the player about the Error
					 * */
				else {
					// OkButtonIndex 5 is the power error and 3 is the money error; okButton sends
					// both to the race list (menu 9).
					Values.OkButtonIndex = 5;
					NotEnoughMoney ();
				}
			}//end if checking if player has enough money
				/**if the player doesn't have enough money, it should be inform
				 * */
			else {
				Values.OkButtonIndex = 3;
				NotEnoughMoney ();
			}

		}
		/**
		 * it is not pause, pause in content of blur(looks awful), so next level racing
		 * show another level with the car, afte 1 sec the race can begin
		 * */
		public void pauseToShowLoading ()
		{
			showMenu2 (21);// show level 
			// pauseIndex picks what runs after the one-second loading screen: 0 sets up a race, 1
			// loads free drive.
			if (Values.pauseIndex == 0) {
				Invoke ("RaceSetup", 1.0f);
			} else if (Values.pauseIndex == 1) {
				Invoke ("LoadFreeDrive", 1.0f);
			}
		}
		/**this function will prepare a racing car for racing
		 * it will load Terrain Section if it needs,spawn a car, 
		 * set its specification in terms of proformance
		 * reset the center of mass if it needs
		 * etc
		 * */
		public void RaceSetup ()
		{
			/**the chosen race index is saved for the racing menu scroll bar
			 * */
			PlayerPrefs.SetInt ("racingScrollBarValue", Values.choosedRacing);
			// Camera 5 is the default, and raceMode 4 overrides it with camera 1.
			CCC.SetCamera (5, Values.car.transform, false);
			if (Values.raceMode==4) {
				CCC.SetCamera (1, Values.car.transform, false);
			}
			/**just in case there something not works, 
			 * we can clanse all car items, so it saves space and time
			 * */
			setcar.DestroyCars ();
			showMenu2 (10);//show the pre race menu
			setBirdPosition (); //setbird position
			Values.camFollowCar = false; // bird showed bird camera then main camera follows nothing

			/*now it is time to preload and racing set up except position*/
			racing.StartRacing (Values.ChoosedRaceCar2);//it creates a car for race
			mapC.setCar2Texture (Values.car2); // set a car image for second car


			/**now it is time to set up of position of camera car, it needs only one variable for all cars*/
			Vector3 preCamePos3 = Vector3.zero;
			// The pre-race camera sits 2 units above the midpoint of two target points chosen for
			// each race place, then looks at the midpoint between both cars.
			if (Values.PlaceToRace == (int)Values.placeIndex.usOne) {
				preCamePos3 = (CT.targets2_racing [5] + CT.targets3_racing [5]) / 2;
				preCamePos3.y = preCamePos3.y + 2;
			} else if (Values.PlaceToRace == (int)Values.placeIndex.usTwo) {
				preCamePos3 = (CT.targets2_racing2 [11] + CT.targets3_racing2 [11]) / 2;
				preCamePos3.y = preCamePos3.y + 2;
			} else if (Values.PlaceToRace == (int)Values.placeIndex.usThree || Values.PlaceToRace == 3) {
				preCamePos3 = (CT.targetsMiddle2 [3] + CT.targetsMiddle3 [3]) / 2;
				preCamePos3.y = preCamePos3.y + 2;
			}
			transform.position = preCamePos3;
			transform.LookAt ((Values.car2.transform.position + Values.car.transform.position) / 2);
			Vector3 preVector = transform.eulerAngles;
			if (Values.PlaceToRace == (int)Values.placeIndex.usTwo) {
				loadingParts.loadTerrain ();//load the terrain, but here we have condition wich part to load
				preVector.z = -8.0f;
			}
			transform.eulerAngles = preVector;
			
			MB.Enabled = true; //sometimes we can disable traffic car
			Values.fieldOfView = 14;//set field of view is important,when car is wider it needs wider fieldOfView
			Values.DampFieldOfView = true;//it is modern feature - smoothly change of fieldOfView	
			PreRaceCarCharakteristics.SetActive (true);
			
			int s = Values.LeftRightPos; // the order is defined by race place index
	
			// In online modes the left/right slot is swapped, since the opponent's view is
			// mirrored; -2 is single player.
			if (Values.raceMode != -2) { /// -2 is default value, when the fixation is not set
				if (s == 0)
					s = 1;
				else {
					s = 0;
				}
			}
			PreRaceCarCharakteristics.GetComponent<SetText>().Label_set2(s);
			Values.car.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			PreSetCarSettings ();//for example Arcader, ClutchTorq, IdleThrotthel
			setShifter ();
			adsControl.showAds ();
		}
		//it sets the shifter in pre racing mode
		public void setShifter ()
		{
			MobileCarController c = Values.car.GetComponent<MobileCarController> ();
			if (c.isManual) {
				UpDown.SetActive (false);
				c.trace.enabled = true;
				c.shifter.enabled = true;
				// 0.72 offsets the manual shifter to the left in the pre-race layout; free drive
				// and raceMode 4 reset it to 0 below.
				MB.offsetX = .72f;//24 degrees for left shift for green shifter
				c.shifter.transform.position = GearTrace.transform.position;
			} else {
				UpDown.SetActive (true);
				c.trace.enabled = false;
				c.shifter.enabled = false;
			}
			if (menuIndex == -1 || Values.raceMode==4) {//if you in free drive and if you in racing
				c.offsetX = 0;
				if (!c.isManual) {
					ShifterGUI.transform.position = new Vector3 (.93f, .56f, 0);
				}
				UpDown.transform.localPosition = new Vector3 (.29f, 0, 0);
				GearTrace.transform.localPosition = new Vector3 (-50.43f, 19.91f, -.786f);
				if (c.isManual){
					c.shifter.transform.position = GearTrace.transform.position;
				}
			} else {
				if (!c.isManual) {
					ShifterGUI.transform.position = new Vector3 (.058f, .56f, 0);
				}
				GearTrace.transform.localPosition = new Vector3 (-50.67f, 19.91f, -.786f);
				UpDown.transform.localPosition = new Vector3 (0, 0, 0);
			}
		}

		/**pre start racing mmove the car forward to the start
		 * it could be in multiplayer or singleplayer;
		 * in single player we don't need to wait when the someone is ready
		 * in multiplayer we need, so we set the value stateOfMultiRaceCar2 , default=0, !=0 mean
		 * the player is not ready, so it will recall it self, else it will start moving car
		 * 
		 * */
		public void PreStartRacing ()
		{
			racing.resetValue ();
			if (Values.raceMode == -2) {
				GObj [0].SetActive (true);
				GObj [1].SetActive (false);
				ShowCarCharBeforeRace ();
			} else {
				// Online: state 1 means the opponent is ready. Until then the ready flag is sent
				// again and this method re-invokes itself every 0.5 s.
				if (Values.stateOfMultiRaceCar2 == 1) {
					multiPlayer.sendValue (0, 1);
					ShowCarCharBeforeRace ();
					chatControll.ShowPartiallyChat ();
				} else {
					multiPlayer.sendValue (0, 1);
					Invoke ("PreStartRacing", .5f);
					GObj [0].SetActive (false);
					GObj [1].SetActive (true);
				}
			}
		}
	/**	when we preparing for start race, before that race we show the main features of car, such as chart of gear
	 * 
	 * */

		public void ShowCarCharBeforeRace ()
		{
			Values.isLerpPos = true;
			Values.StringMessage = "Move Slowly to the START line";
			if (Values.car.GetComponent<MobileCarController> ().isManual) {
				Values.StringMessage = "Hold and Move the Red shifter to the 1st gear";
			}
			SetMessage (10.0f, Color.yellow, 40, true, 80);
			Values.camFollowCar = true;
			if(Values.raceMode == -2) {
				Values.car2.GetComponent<MouseCarController> ().isRacingCar = true;
				Values.car2.GetComponent<MouseCarController> ().state=2;
			}
			// Both cars are put in gear index 2 and the player's velocity is zeroed before the
			// roll to the start line.
			Values.car.GetComponent<Drivetrain> ().gear = 2;
			Values.car2.GetComponent<Drivetrain> ().gear = 2;
			Values.car.GetComponent<MobileCarController> ().state = 2;
			Values.car.GetComponent<MobileCarController> ().isComp = true;
			Values.car.GetComponent<MobileCarController> ().ResetSteeringWheelAngles ();
			RB.velocity = Vector3.zero;
			CC.yawAngle = 0;
			Values.fieldOfView = 60;
			Values.DampFieldOfView = true;
			CC.SetAlpha (1);//there are three cameras, the first one for approaching car, and the two differnet views of car
			CT.DestroyTrafficCar ();
			CT.car_number = 0;
			CC.target = Values.car.transform;
			GetComponent<GUILayer> ().enabled = true;
			PreRaceCarCharakteristics.SetActive (false);
	
			GetComponent<CarCameras> ().SetAlpha (1);
			Values.show_dash = true;
		}
	/**	 pre setting for the player car: arcade assist, clutch torque, idle throttle and engine friction,
	 * and the shift up rpm of a powerful opponent car
	 * */
		void PreSetCarSettings ()
		{
			// Arcade assist defaults to on (1) when no preference has been saved.
			int arcaderOn = PlayerPrefs.GetInt ("Arcader", 1);
			if (arcaderOn == 1) {
				Values.car.GetComponent<Arcader> ().enabled = true;
			} else {
				Values.car.GetComponent<Arcader> ().enabled = false;
			}
	
			Drivetrain D = Values.car.GetComponent<Drivetrain> ();
			D.CalcClutchTorque ();
			D.CalcIdleThrottle (); //in pre setting 
			//soundcontroller
			Values.car.GetComponent<SoundController> ().isOnlineCar = false;
			/**the car should be more conservative for the most of cars*/
			/**perfomance = D.power-2*I*rpm;
			 * I - engineFrictionFactor,
			 * */
			if (D.transmission == Drivetrain.Transmissions.AWD) {
				D.engineFrictionFactor = .15f;
			} else {
				D.engineFrictionFactor = .1f;
			}
			/**an opponent car with more than 600 hp shifts up at 7500 rpm
			 */
			if (Values.car2) {
				Drivetrain Cs = Values.car2.GetComponent<Drivetrain> ();
				if (Cs.maxPower > 600) {
					Cs.shiftUpRPM = 7500;
				}
			}
		}

		/**this function will restart racing.
		 * but before we clear all values to default value.
		 * Values.start=false;
		 * */
		public void RestartRace ()
		{
			// RestartRace calls RaceButton with null so the previously chosen race and cars are
			// reused; the entry fee is checked first.
			if (Values.money >= Values.MoneyIfLose) {
				GObj [0].SetActive (true);
				GObj [1].SetActive (false);
				RaceButton (null);
				PreStartRacing ();
				Values.start = false;
			} else {
				Values.OkButtonIndex = 6;
				NotEnoughMoney ();
			}
		}
	/**
	 * the function begins from here 
	 * usualy it is good to create all gui items in the start of the game
	 * to save the resources; then when they are needed it just shows the gui
	 * */
		public void CarUpgrade ()
		{
			showMenu2 (1);
		}

		public void ShowSettingMenu ()
		{
			showMenu2 (2);
			if (PrevMenuIndex == 12)
				set_time_and_volume (0);
		}

		public void CarSettingMenu ()
		{
			showMenu2 (3); 
		}

		public void GearBoxSettings ()
		{
			showMenu2 (4);
			GetComponent<MenuControl> ().SetTogle ();
		}

		public void SuspentionSettings ()
		{
			showMenu2 (5);
		}

		public void TuningMenu ()
		{
			showMenu2 ((int)Values.menuIndexEn.tuning);
		}
	/*
	 * if the player has not enough money for something, it need to inform him about it*/
		public void NotEnoughMoney ()
		{
			UILabel label = menues [7].transform.FindChild ("label").GetComponent<UILabel> ();
			label.text = Values.OkWindowString (); 
			showMenu2 (7);
		}
		/**the Ok button which depends on the index it call different functions
		 * */
		public void okButton ()
		{
			if (Values.OkButtonIndex == 0) {
				TuningMenu ();
			} else if (Values.OkButtonIndex == 1 || Values.OkButtonIndex == 2) {
				showMenu2 (8);
			} else if (Values.OkButtonIndex == 3 || Values.OkButtonIndex == 5 || Values.OkButtonIndex == 6) {
				showMenu2 (9);
				// After a failed restart (index 6) the player's car is rebuilt before returning to
				// the race list.
				if (Values.OkButtonIndex == 6)
					setcar.ChangeCar (Values.CurrentCarIndex);
			} else if (Values.OkButtonIndex == 4) {
				showMenu2 ((int)Values.menuIndexEn.tuning);
			} else if (Values.OkButtonIndex == 7 || Values.OkButtonIndex == 9) {
				OpenRaceMultiMenu ();
			} else if (Values.OkButtonIndex == (int)Values.okbuttonEn.notSaveAndQuit) {
				MultiPlayer ();
			}
		}

		public void ShowCarSell ()
		{
			showMenu2 (8);
			SC.Initialize ();
		}

		public void OpenPurchasMenuWindow ()
		{
			showMenu2 (23);
		}
	/* opens the menu to choose between single player and multiplayer racing
	 * */
		public void RaceMenu ()
		{
			Values.RaceOrFreeDrive = 0;
			showMenu2 (16);
		}
		/*
		 * multiplayer free drive 
		 * */
		public void loadMultiFreeDrive ()
		{
			LoadFreeDrive ();
			Values.raceMode = 0;
			CT.car_number = 0;
			CT.DestroyTrafficCar ();
			
		}
		/**it is multiplayer connecting
		 * OK index go this method
		 * It calls OnLingRace menu item which contains all multiplayer features*/
		public void MultiPlayer ()
		{
			// Online play needs a player name; without one, menu 18 is shown instead.
			if (Values.PlayerName != string.Empty) {
				if (Values.RaceOrFreeDrive == 0) {
					Values.StartConnect = false;
					showMenu2 ((int)Values.menuIndexEn.onlineRaceMenu);
					GetComponent<OnLineRaceMenu> ().initilizeMultiPlayerMenu ();
				}
				if (Values.RaceOrFreeDrive == 1) {
					showMenu2 ((int)Values.menuIndexEn.loadingInGame);
					Values.loading_state = 0;//for progress bar to show state of connection
					multiPlayer.UpdateBar ();
					
					Values.raceMode = 0;
					Values.isVisibleRoom = true;
					Values.isInvitationGame = false;
					Values.StartConnect = true;

					multiPlayer.StartMultiPlayer ();
				}
			} else {
				showMenu2 (18);
			}
		}

		/**if some mode has been terminated we need to wait when it ends all its operation with the car
		 * waiting car destroy to have arc of 0.1sec for that
		 * */
		public void backFromPreRace ()
		{
			if (Values.raceMode == -2) {
				MainMenuOpen ();
				SinglePlayer ();
				Values.fieldOfView = 60;
				Values.DampFieldOfView = true;
			} else {
				OpenRaceMultiMenu ();
			}
		}
		/**set cars as values, one car for current player
		 * change color as it is necessary. fill car, car, car2 in Value.cs
		 * */
		void SetPlayersCarsAndColor ()
		{
			setcar.CreatePlayerCars ();
			setcar.afterStart ();
			setcar.ChangeCar (Values.CurrentCarIndex);
		}
		/*
		 * openning multiplayer menu item, 
		 * */
		public void OpenRaceMultiMenu ()
		{
			// The player's networked car is dropped with the room and then recreated locally by
			// SetPlayersCarsAndColor.
			if (PhotonNetwork.connected && PhotonNetwork.inRoom) {
				PhotonNetwork.LeaveRoom ();
				Destroy (Values.car);
				Values.car = null;
				Values.cars [Values.CurrentCarIndex] = null;
			}
			Values.fieldOfView = 60;
			Values.DampFieldOfView = true;
			if (Values.car2)
				Destroy (Values.car2);
			//set main color of the player; to send it to other players via PhotonNetwork
			GetComponent<OnLineRaceMenu> ().initilizeMultiPlayerMenu ();
			if (PrevMenuIndex == 20 && Values.car) {
				Destroy (Values.car);
				Values.car = null;
			}
			SetPlayersCarsAndColor ();
			MultiPlayer ();
			if (Values.raceMode == 0)
				MainMenuOpen ();
			print (Values.car);
		}
		/**show Pre race  menu item, but firstly could load game Terrain for racing when specified
		 * */
		public void SinglePlayer ()
		{
			if (Values.RaceOrFreeDrive == 0) {
				Values.raceMode = -2;
				racing.ResetLights ();
				showMenu2 (9);
			}
			if (Values.RaceOrFreeDrive == 1) {
				Values.pauseIndex = 1;
				pauseToShowLoading ();
			}
		}
		/**show free drive menu item
		 * Values.RaceOrFreeDrive=0 means free drive, others mean free Ride
		 * though they are exactly the same, main controller doesn't differ it
		 * at some places, only main menu features are different, like:show race menu or free ride menu
		 * 
		 * */
		public void FreeDrive ()
		{
			Values.raceMode = -1;
			Values.RaceOrFreeDrive = 1;
			showMenu2 (16);
		}
	/*Just a dirty implementation of finishing of race, this method is called from racing controller
	 * and usualy load menu*/
		public void Resume ()
		{
			if (!Values.car2 || Values.raceMode == 0) {
				showMenu2 (-1);
				PreRaceCarCharakteristics.SetActive (false);
				Values.showSteeringWheel = true;
				chatControll.ShowPartiallyChat ();
			} else {
				showMenu2 (10);
			}
			GetComponent<GUILayer> ().enabled = true;
			Values.show_dash = true;
		}
	/*	at the end of race we ned to our score and amount of money;
	 * gui of menu item is a bit more animated, for showing the value of progress bar*/
		public void FinishMenu ()
		{
			
			if (Values.raceMode == -2) {
				showMenu2 (11);
			} else {
				showMenu2 (20);
				multiPlayer.CheckPlayerNumber ();
			}
			chatControll.ShowPartiallyChat ();
			
			GetComponent<GUILayer> ().enabled = false;
		}

		public void Pause ()
		{
			showMenu2 (12);
			set_time_and_volume (0);
			PreRaceCarCharakteristics.SetActive (false);
			GetComponent<GUILayer> ().enabled = false;
		}

		public void ExteriorMenu ()
		{
			showMenu2 (13);
		}

		public void LoadFreeDrive ()
		{
			multiPlayer.negotiotions [9].SetActive (false);
			multiPlayer.negotiotions [10].SetActive (false);
			Values.pauseIndex = 1;
			Values.isInCity = true;
			CT.Pointer.gameObject.SetActive (false);
			if (Values.raceMode == -1)
				showMenu2 (-1);
			// 340 is the starting traffic target index in the city path targets3.
			CT.current_tar_index = 340;
			Values.level_done = false;
			CT.current_target = CT.targets3;
			CT.setTargets (0);
			Values.car.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			PreSetCarSettings ();
			if (!Application.isEditor) {
				Values.car.transform.GetComponent<CarDynamics> ().SetController ("mobile");
			} else {
				Values.car.transform.GetComponent<CarDynamics> ().SetController ("axis");
				Values.car.transform.GetComponent<Drivetrain> ().automatic = true;
			}
			CCC.SetCamera (1, Values.car.transform, false);
			setShifter ();
			MobileCarController c = Values.car.GetComponent<MobileCarController> ();
			c.isComp = false;
			c.stop = false;
			c.Enabled = true;
			c.state = 3;
			spawnInt = 0;
			//the car should be outside of fixed city let go to the road
			if (Values.raceMode == -1) {
				SpawnCar ();
				GetComponent<GUILayer> ().enabled = true;
			}
			setcar.DestroyCars ();
			Values.car.GetComponent<Drivetrain> ().gear = 2;
			CT.car_number = 2;
			CT.pre_load_car ();
			GetComponent<Camera> ().fieldOfView = 60;
			setBirdPosition ();
			if (c.ESP || c.TCS) {
				if (Values.raceMode == -1) {
					Values.StringMessage = "Disable TCS and ESP on Gearbox setting for Drifting";
					SetMessage (8.0f, Color.green, 30, true, 100);
				}
			}
		}

		public void SpawnCar ()
		{
			// The spawn index wraps to 0 at the end of the array. If every point is occupied, this
			// recursion never ends.
			if (spawnInt >= spawinPoints.Length)
				spawnInt = 0;
			bool result = loadingParts.isEmpty (spawinPoints [spawnInt].position, new Vector3 (3.0f, 2f, 6.0f));
			if (result) {
				Values.car.transform.position = spawinPoints [spawnInt].position;
				Values.car.transform.LookAt (toLookOnSpawn);
			} else {
				spawnInt++;
				SpawnCar ();
			}
		}

		public void MainMenu ()
		{
			inititial ();
			setcar.ChangeCar (Values.CurrentCarIndex);
		}
	/** this method first destroys main car second wait 0.1 sec and create a new one with refreshed feature
	 * wait 0.1 sec - to wait when the car has been destroyed in editor it is quick
	 * but in build version the have a latancy. 0.1 fix the latancy
	 * */
		public void WaitForDestroyCar ()
		{
			// Polls every 0.1 s until the destroyed car reference reads as null; menus 17 and 19
			// skip the wait.
			if (!Values.car || menuIndex == (int)Values.menuIndexEn.onlineRaceMenu || menuIndex == (int)Values.menuIndexEn.loadingInGame) {
				
				int index = Values.CurrentCarIndex;
				print (Values.car);
	
				setcar.CreatePlayerCars (); 
				setcar.afterStart ();
				setcar.ChangeCar (index);
	
				showMenu2 (0);
			} else {
				Invoke ("WaitForDestroyCar", 0.1f);
			}
		}

		public void MainMenuOpen ()
		{
			Values.StartConnect = false;
			Time.timeScale = 1;
			// The car slot is cleared here so that WaitForDestroyCar can recreate the car.
			Destroy (Values.car);
			Values.car = null;
			Values.cars [Values.CurrentCarIndex] = null;
			WaitForDestroyCar ();
		}

		/*
		 * this methon hide the buttons of some menues according to the position of car,
		 * if the the is available only one car, the game if free, so player need to wait someone enters
		 * */
		void HideButtons ()
		{
		
			int carCount = 0;
			foreach (GameObject go in Values.cars) {
				
				if (go) {
					carCount++;
					
				}
			}
			int i = 0;
			foreach (GameObject butt in buttons) {
				// With at most one car owned, the first three buttons are hidden. Below, button 2
				// returns if half the car's price plus money exceeds 15000.
				if (carCount == 1 || carCount == 0) {
					if (i < 3) {
						butt.SetActive (false);
					}
				} else {
					butt.SetActive (true);
				}
				i++;
			}
			int Cindex = PlayerPrefs.GetInt ("OIndex" + Values.CurrentCarIndex);
			Values.price = Values.carPrice (Cindex);
			// Resale value is half the price rounded, for example a price of 20001 gives 10001
			// (the division type depends on Values.price).
			float leftOver = Mathf.Round (Values.price / 2);
			if (leftOver + Values.money > 15000)
				buttons [2].SetActive (true);
		}


		public void OpenCOGSetting ()
		{
			setcar.setCogIcon ();
			CC.yAngle = 2;
			CC.xAngle = 270;
			showMenu2 (22);
			c.fieldOfView = 40;
		}
	
		/**the car should be cleaned from destroying parts */
		void setCar ()
		{
			MB.smoothInput = false;
			MB.isComp = false;
			MB.stop = false;
			MB.Enabled = true;
			D.automatic = true;
			D.autoClutch = true;
			D.canStall = false;
			D.gear = 1;
			D.autoReverse = true;
			MB.onstart = true;
			Values.destroyAllCars = true;
			D.rpm = 1000;
			car.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			car.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
			if (!Application.isEditor) {
				car.transform.GetComponent<CarDynamics> ().SetController ("mobile");
			} else {
				car.transform.GetComponent<CarDynamics> ().SetController ("axis");
				car.transform.GetComponent<Drivetrain> ().automatic = true;
			}
		}

		private void set_time_and_volume (float i)
		{
			Time.timeScale = i;
			AudioListener.volume = i;
		}

		//BackEvent for different menu items does different
		public void Back ()
		{

			if (menuIndex == 1) {
				showMenu2 (0);
			} else if (menuIndex == 4 || menuIndex == 5) {
				setcar.SaveCarValues ();
				showMenu2 (3);
			} else if (menuIndex == 3) {
				showMenu2 (1);
			} else if (menuIndex == (int)Values.menuIndexEn.tuning) {
				showMenu2 (1);
			} else if (menuIndex == 10) {
				showMenu2 (9);
				removeRaceCar ();
			} else if (menuIndex == 9) {
				setcar.ChangeCar (Values.CurrentCarIndex);
				showMenu2 (0);
	
			} else if (menuIndex == 11 || menuIndex == 20) {
				CancelInvoke ("InstantiateTrafficCar2");
				onStarts = true;
				int carIndex = Values.CurrentCarIndex;
				setcar.CreatePlayerCars ();
				setcar.ChangeCar (carIndex);
				removeRaceCar ();
				showMenu2 (9);
			} else if (menuIndex == 12) {
				int carIndex = Values.CurrentCarIndex;
				setcar.CreatePlayerCars ();
				setcar.ChangeCar (carIndex);
				removeRaceCar ();
				showMenu2 (9);
				hideMessage ();
	
			} else if (menuIndex == 8) {
				CT.DestroyTrafficCar ();
				SC.ClearAll ();
				showMenu2 (0);
			} else if (menuIndex == 13) {
				setcar.SaveColors ();
				showMenu2 (PrevMenuIndex);
			} else if (menuIndex == 2) {
				PlayerPrefs.SetFloat ("SWsensitivity", Values.SWsensitivity);
				SetBarCameraDistacne ();
				SetTransparencyBar ();
				showMenu2 (PrevMenuIndex);
				print (Values.AlphaOnRealesed);
				// menuIndex was just reset by showMenu2, so this checks whether the restored menu
				// is pause, and if so keeps the game frozen.
				if (menuIndex == 12)
					set_time_and_volume (0);
			} else if (menuIndex == -1) {
				CT.DestroyTrafficCar ();
				showMenu2 (PrevMenuIndex);
			} else if (menuIndex == 22) {
				setcar.SaveCogs ();
				showMenu2 (PrevMenuIndex);
			} else { //if we clicked back, the old menu item will appear
				showMenu2 (PrevMenuIndex);
			}
		}

		public void UpdateRacingLabel ()
		{
			foreach (Transform t in RacingLabels.transform) {
				t.GetComponent<RaceMenuItem> ().setRaceItem ();
				
				
			}
			int doneNum = 0;
			// The loop runs to CarOrder.Length inclusive, so it reads one key past the last race
			// index.
			for (int j = 0; j <= setcar.CarOrder.Length; j++) {
				int doneInt = PlayerPrefs.GetInt ("RacingItemDone" + j, 0); //if done=1 else 0
				if (doneInt == 1)
					doneNum++;
			}
			overAllProgress.GetComponent<UILabel> ().text = doneNum + "/" + setcar.CarOrder.Length + " is done";
			if (doneNum == setcar.CarOrder.Length)
				overAllProgress.GetComponent<UILabel> ().text = "Perfect! All done!";
		}

	/**	 it hides all menu items except one which must be showed
	 * */
		private void SetActiveFalseEachMenu (int i)
		{
			// Index -1 hides every menu and shows the steering wheel; any other index shows only
			// menues[i]. Menu 8 is shown without the fade-in.
			foreach (GameObject m in menues) {
				if (i != -1) {
					if (m == menues [i]) {
						if(i!=8){
							// The fade restarts from alpha 0 so a menu reopened mid-tween does not
							// flash at full opacity.
							if(m.GetComponent<TweenAlpha>()){
								m.GetComponent<TweenAlpha>().ResetToBeginning();
								if(m.GetComponent<UISprite>()){
									m.GetComponent<UISprite>().alpha=0;
								}
								m.GetComponent<TweenAlpha>().from=0;
								m.GetComponent<TweenAlpha>().to=1;
								m.GetComponent<TweenAlpha>().duration=.5f;
								m.GetComponent<TweenAlpha>().Play(true);
							}
						}
						m.SetActive (true);
						Values.showSteeringWheel = false;
					} else {
						m.SetActive (false);
					}
				}else {
					Values.showSteeringWheel = true;
					m.SetActive (false);
				}
			}
		}
		/**	for some Menu items there are some combination of actions like time,volume and so on
		 * this method reflect such individual menuItems
		 * is it bad? no,
		 * is it good? yes,
		 * is it quick? yes,
		 * is it reliable?  yes
		 * */
		void ParticilarCases (int i)
		{
			// Online modes (raceMode >= 0) run at 0.8 time scale and volume; offline modes run at
			// 1. This also undoes the pause set by Pause().
			if (Values.raceMode >= 0)
				set_time_and_volume (.8f);
			else
				set_time_and_volume (1f);
			
			
			if (i == 0 || i == 1 || i == 3 || i == (int)Values.menuIndexEn.tuning || i == 12 || i == 15) {
				CarCharacteristicsMenu.SetActive (true);
				CarCharacteristicsMenu.GetComponent<SetText> ().Label_set ();
			} else {
				CarCharacteristicsMenu.SetActive (false);
			}
			// outOfGarage is true for menus 8, 10, 11, 20, -1, 12, for 7 when OkButtonIndex is 1, 2,
			// 6, 7 or 9, and for 14 when yes_noIndex is 2; every other menu is garage mode.
			bool outOfGarage =
				i == 8 || i == 10 || i == 11 || i == 20 || i == -1 || i == 12 || (i == 7 && (Values.OkButtonIndex == 1 || Values.OkButtonIndex == 2 || Values.OkButtonIndex == 6 || Values.OkButtonIndex == 7 || Values.OkButtonIndex == 9)) || (i == 14 && Values.yes_noIndex == 2);
			// Out of the garage the far clip plane comes from the view-distance setting and the
			// car is released from garage mode.
			if (outOfGarage) {
				Values.CarOnGarage = false;
				Values.MoveByTouch = false;
				GetComponent<Camera> ().farClipPlane = Values.distance_to_show;
			} else {
				// Garage mode clips the view at 40, clears traffic and destroys car2, except when
				// the settings menu (2) opens during a race while car2 exists.
				if (!Values.car2 || i != 2) {
					GetComponent<Camera> ().farClipPlane = 40;
					Values.CarOnGarage = true;
					CT.DestroyTrafficCar ();
					CT.car_number = 0;
					Values.camFollowCar = true;
					Values.MoveByTouch = true;
					// The car is stopped only if the pause menu was not the previous menu, so a
					// paused race keeps its state.
					if (Values.car && PrevMenuIndex != 12) {
						MB.state = 1;
						RB.velocity = Vector3.zero;
					}
					if (Values.car2) {
						// Money is settled only when a single-player race is left from the pause
						// menu straight to the main menu, before car2 is destroyed.
						if (PrevMenuIndex == 12 && i == 0 && Values.raceMode == -2) {
							
							racing.UpdateMoney (false);
							
						}
						Destroy (Values.car2);
					}
				}
			}
			if (i == 8) {
				Values.MoveByTouch = true;
				Values.camFollowCar = false;
				CT.car_number = 0;
				CT.pre_load_car ();
				CT.setTargets (0);
				CT.current_tar_index = 325;
			}
			if (Values.OkButtonIndex == 1 || Values.OkButtonIndex == 2) {
				if (menuIndex == 7)
					Values.camFollowCar = false;
			}
			
			guis.enabled = false; //hide any GUI
			if (i == 5) { //if it is suspention menu for updating valies of suspention
				menuContral.updateReference ();
			}
			if (i == 4 || i == 5 || i == (int)Values.menuIndexEn.tuning || i == 9 || i == 2 || i == 22 || i == (int)Values.menuIndexEn.onlineRaceMenu) {
				Values.IgnoreTouch = false;
			} else {
				Values.IgnoreTouch = true;
			}
			
			if (i == 14) {
				menues [14].transform.FindChild ("yes_no_label").GetComponent<UILabel> ().text = Values.yes_noText;
			}
			if (i == 0) {
				HideButtons (); //hide some menu items on Car Setting Menu
				if (PrevMenuIndex != -1)
					hideMessage ();
			}
			if (i == 1 && Values.car) {
				int index = PlayerPrefs.GetInt ("OIndex" + Values.CurrentCarIndex, 0);
				if (PlayerPrefs.GetInt ("CarInterierShow" + setcar.CarOrder [index], 0) == 0) {
					setcar.DownloadInterier.SetActive (Values.car.GetComponent<MultiPlayerPosControl> ().isReadyInterior);
				} else {
					setcar.DownloadInterier.SetActive (false);
				}
			}
			if (i == (int)Values.menuIndexEn.tuning) {
				menuContral.updateAlliTemes (); // updating tunning Scene Menu
			}
			if (i == 9) {
				UpdateRacingLabel ();
				hideMessage ();
				GObj [0].SetActive (true);
				GObj [1].SetActive (false);
			}
			// Leaving free drive (-1) for any menu but pause levels the car by zeroing its pitch
			// and roll.
			if (PrevMenuIndex == -1 && menuIndex != 12) {
				Vector3 temp = Values.car.transform.eulerAngles;
				temp.x = 0;
				temp.z = 0;
				Values.car.transform.eulerAngles = temp;
			}
			if (i != 15 && i != 10 && i != 11 && i != 20) {
				chatControll.HideAllChat ();
			}
			if (i == -1) {
				Values.show_dash = true;
				menues [15].SetActive (true);
			} else {
				// Drift cars stay alive only while the pause or settings menus are open.
				if (i != 12 && i != 2) {
					if (Values.DriftCar1)
						Destroy (Values.DriftCar1);
					if (Values.DriftCar2)
						Destroy (Values.DriftCar2);
				}
				menues [15].SetActive (false);
			}
			setcar.GUIset (i);
			if (i == 2) {
				// Maps sensitivity into the scrollbar, for example SWsensitivity 100 gives 700/700
				// = 1 and 800 gives 0, so the bar runs in the opposite direction.
				menuContral.sBars [6].GetComponent<UIScrollBar> ().value = 800f / 700 - Values.SWsensitivity / 700;
				SetBarCameraDistacne ();
				SetTransparencyBar ();
				if (Values.car) {
					arcader.GetComponent<UIToggle> ().value = Values.car.GetComponent<Arcader> ().enabled;
				}
			}
			if (i == 20) {
				onLineRaceMenu.InitlizeLabelsOfFriends ();
			}
			if (i == 10) {
				ToRoadRacing.SetActive (false);
				setcar.isFollowOneRowToggle.transform.gameObject.SetActive (false);
			}
		}
	/**	 Basically any Mene item switching is passed via this method,
	 * save the menu index, set show_dash false, hide all menu items except needed one
	 * and then for particular cases more alteration
	 * 
	 * */
		public void showMenu2 (int i)
		{
			
			// Runs on every menu switch so that assets freed by destroyed cars are released.
			Resources.UnloadUnusedAssets ();
			// PrevMenuIndex must be saved before menuIndex is overwritten; Back and
			// ParticilarCases rely on the previous index.
			PrevMenuIndex = menuIndex;
			menuIndex = i;
			Values.menuIndex = i;
			
			Values.show_dash = false;
			// Menu visibility must be set before ParticilarCases, which reads menuIndex and
			// PrevMenuIndex and may reactivate menues[15].
			SetActiveFalseEachMenu (i); //set active false besides menu[i]
			
			ParticilarCases (i);
	
			
		}

		public void YES_NO_Menu (GameObject parent)
		{
			// The button's GameObject name must be the integer dialog index.
			Values.yes_noIndex = int.Parse (parent.name);
			if (Values.yes_noIndex == 0) {
				int Cindex = PlayerPrefs.GetInt ("OIndex" + Values.CurrentCarIndex);
				Values.price = Values.carPrice (Cindex);
				float leftOver = Mathf.Round (Values.price / 2);
				Values.yes_noText = "This car will be sold for $" + leftOver;
			} else if (Values.yes_noIndex == 1) {
				Values.yes_noText = "The Car will be set to initial state and tunings will be discarded";
			}
			showMenu2 (14);
		}
		/**	 Btn yes will attach to the rear menu if using yes_noIndex which was set by YESNOMenu
		 * 
		 * */
		public void YES_Button ()
		{
			
			if (Values.yes_noIndex == 0) {
				// Selling credits half the price computed in YES_Net_Menu; if no car remains, the
				// shop opens.
				Values.UpdateMoney (Values.price / 2);
				setcar.SellCar ();
				showMenu2 (0);
				if (Values.car == null)
					ShowCarSell ();
				
			} else if (Values.yes_noIndex == 1) {
				setcar.ResetToStock ();
				showMenu2 ((int)Values.menuIndexEn.tuning);
			} else if (Values.yes_noIndex == 2) {
				multiPlayer.sendValueStr (6, "AcceptInvitation", Values.carToInvite);
				showMenu2 (-1);
				multiPlayer.openNegotiotion ();
			} else if (Values.yes_noIndex == 3) {
				setcar.LoadInterier ();
				setcar.DownloadInterier.SetActive (false);
				Values.car.GetComponent<MultiPlayerPosControl> ().isReadyInterior = false;
				showMenu2 (1);
			}
		}
		/**	Btn no will attach to the rear menu if using yes_noIndex which was set by YESNOMenu
		 * 
		 * */
		public void Cancel_Button ()
		{
			if (Values.yes_noIndex == 0) {
				showMenu2 (0);
			} else if (Values.yes_noIndex == 1) {
				showMenu2 ((int)Values.menuIndexEn.tuning);
			} else if (Values.yes_noIndex == 2) {
				multiPlayer.sendValueStr (6, "RejectInvitation", Values.carToInvite);
				showMenu2 (-1);
				multiPlayer.CancelInviting ();
			} else if (Values.yes_noIndex == 3) {
				showMenu2 (1);
			}
		}
		/**	When Car2 has been destroyed(to save memory) the we need to clean the variables which were made up
		 * for the racing
		 * */
		public void removeRaceCar ()
		{
			if (Values.car2)
				Destroy (Values.car2);
			Values.start = false;
			Values.carFinished = false;
			Values.car2Finished = false;
			MB.ready = false;
			MB.state = 3;
		}

		/**	 set all default value - run Once
		 * 
		 * */
		private void setValues ()
		{
			// A stored 0 means ads were removed; the default of 1 keeps ads on.
			int noAds = PlayerPrefs.GetInt("Aa23",1);
			if (noAds == 0) {
				adsControl.isShowAds = false;
				RemoveAdsButton.SetActive (false);
				adsControl.WathAndGetButton.SetActive (false);
			}
			else{
				adsControl.isShowAds = true;
			}
			
			// Static Values must point to this controller before Values.SetValues runs.
			Values.mainController = GetComponent<MainController> (); //connecting to Values
			Values.carsOnlineNow = new GameObject[Values.MaxPlayers];
			Values.texturesForMap = new Texture2D[Values.MaxPlayers];
			Values.SetValues ();
			dashBoardHide.value = Values.HideDashBoard;
			// Saved race index over race count, clamped to 0..1. For example, index 3 of 10 races
			// gives 0.3. A saved -1 (free drive) clamps to 0.
			float rS=(float)PlayerPrefs.GetInt ("racingScrollBarValue", 0)/setcar.CarOrder.Length;
			rS=Mathf.Clamp(rS,0,1);
			racingScrollBar.value = rS;
			loadingParts.partPosition = partsTransforms;//set array of start position for road racing, so load terrain part
			Values.AlphaOnRealesed = PlayerPrefs.GetFloat ("ButtonTransparency", Values.AlphaOnRealesed);
			GetComponent<Camera> ().farClipPlane = PlayerPrefs.GetFloat ("FarClip", Values.distance_to_show);
			TransparencyBar.value = Values.AlphaOnRealesed;
			
			if (Values.quality == 0) { //setup low quality
				SetQualityLow ();
			}else
			if (Values.quality == 1) { //setup normal quality
				SetQualityNormal ();
			}else
			if (Values.quality == 2) { //setup high quality
				SetQualityHigh ();
			}

			if (Values.steering == 0) {
				//steering wheel
				SetWheelButton.GetComponent<UIToggle> ().startsActive = true;
				SetTiltButton.GetComponent<UIToggle> ().startsActive = false;
				SetAnalogButton.GetComponent<UIToggle> ().startsActive = false;
				SetArowButton.GetComponent<UIToggle>().startsActive=false;
			} else if (Values.steering == 1) {//steering tilt
				SetWheelButton.GetComponent<UIToggle> ().startsActive = false;
				SetTiltButton.GetComponent<UIToggle> ().startsActive = true;
				SetAnalogButton.GetComponent<UIToggle> ().startsActive = false;
				SetArowButton.GetComponent<UIToggle>().startsActive=false;
			} else if (Values.steering == 2) {//analog
				SetWheelButton.GetComponent<UIToggle> ().startsActive = false;
				SetTiltButton.GetComponent<UIToggle> ().startsActive = false;
				SetAnalogButton.GetComponent<UIToggle> ().startsActive = true;
				SetArowButton.GetComponent<UIToggle>().startsActive=false;
			} else if (Values.steering == 3) {//arrows
				SetWheelButton.GetComponent<UIToggle> ().startsActive = false;
				SetTiltButton.GetComponent<UIToggle> ().startsActive = false;
				SetAnalogButton.GetComponent<UIToggle> ().startsActive = false;
				SetArowButton.GetComponent<UIToggle>().startsActive=true;
			}
	
			if (Values.car) {
				PreSetCarSettings ();
			}
			// Runs after Values.SetValues, so the stored data is wiped only after this session's
			// values have been loaded.
			if (isDelateAll) {
				PlayerPrefs.DeleteAll ();
			}
			if (faceMoney) {
				Values.UpdateMoney (10000000);
			}



		}
	/**	 showing chat window which was hided by attraction
	 * */
		public void show_object ()
		{
			object_to_hide.SetActive (true);
		}
	/** steering by the steering wheel
	 * 
	 * */
		public void SetSteeringWheel ()
		{
		
			PlayerPrefs.SetInt ("steering", 0);
			Values.steering = 0;
		}
	/** steering by tilt
	 * */
		public void SetSteeringTilt ()
		{
			
			PlayerPrefs.SetInt ("steering", 1);
			Values.steering = 1;
		}
		/** analog steering
		 * */
		public void SetSteeringAnalog ()
		{
			
			PlayerPrefs.SetInt ("steering", 2);
			Values.steering = 2;
		}
		/** attached to the arrow GUI item

		 * */
		public void SetSteeringArow ()
		{

			PlayerPrefs.SetInt ("steering", 3);
			Values.steering = 3;
		}


		/** Low graphic resolution
		 *  to save the amount of resources we can create a lot of free space, so
		 *  we can decrease the wegiht of the scenes
		 * */
		public void SetQualityLow ()
		{
			PlayerPrefs.SetInt ("quality", 0);
			Values.quality = -1;
			
			// Values.quality is set to -1 here (while 0 is saved), so the engine quality level is
			// 1. Normal uses level 2 and High uses level 3.
			QualitySettings.SetQualityLevel (Values.quality + 2);
			Values.distance_to_show = 20;
			RenderSettings.fog = true;
			
			// Fog ends 5 units and starts 10 units short of the view distance, for example 15 and
			// 10 for distance 20.
			RenderSettings.fogEndDistance = Values.distance_to_show - 5;
			RenderSettings.fogStartDistance = Values.distance_to_show - 10;
			float widthLow = Values.ScreenWidth * (7.0f / 10.0f);
			float heightLow = Values.ScreenHeight * (7.0f / 10.0f);
			// Low quality renders at 70 percent of screen size, for example 1920x1080 becomes
			// 1344x756.
			Screen.SetResolution ((int)widthLow, (int)heightLow, true);
			camDistanceScroll.value = Values.distance_to_show / 250;
			LQ_button.GetComponent<UIToggle> ().startsActive = true;
			NQ_button.GetComponent<UIToggle> ().startsActive = false;
			HQ_button.GetComponent<UIToggle> ().startsActive = false;
			
			GetComponent<DashBoard> ().updateValues ((int)widthLow, (int)heightLow);
			// The map is rescaled 0.2 s after the resolution change, once the new size has been
			// applied.
			Invoke ("scaleInvoke", 0.2f);
			SetBarCameraDistacne ();
			SetTransparencyBar ();
		}

		/** Normal graphic resolution
		 *  to save the amount of resources we can create a lot of free space, so
		 *  we can decrease the wegiht of the scenes
		 * */
		public void SetQualityNormal ()
		{
			PlayerPrefs.SetInt ("quality", 1);
			Values.quality = 0;
			
			QualitySettings.SetQualityLevel (Values.quality + 2);
			Values.distance_to_show = 40;
			RenderSettings.fog = true;
			float width = Values.ScreenWidth * (9.0f / 10.0f);
			float height = Values.ScreenHeight * (9.0f / 10.0f);
			Screen.SetResolution ((int)width, (int)height, true);
			RenderSettings.fogEndDistance = Values.distance_to_show - 5;
			RenderSettings.fogStartDistance = Values.distance_to_show - 10;
			
			
			camDistanceScroll.value = Values.distance_to_show / 250;
			LQ_button.GetComponent<UIToggle> ().startsActive = false;
			NQ_button.GetComponent<UIToggle> ().startsActive = true;
			HQ_button.GetComponent<UIToggle> ().startsActive = false;
			Invoke ("scaleInvoke", 0.2f);
			GetComponent<DashBoard> ().updateValues ((int)width, (int)height);
			SetBarCameraDistacne ();
			SetTransparencyBar ();
		}
	/**	call map controller for refreshing resolution
		 * */
	void scaleInvoke ()
		{
			mapC.scaleValues ();
		}
		public void SetArceder ()
		{
			if (Values.car) {
				if (Values.car.GetComponent<Arcader> ().enabled) {
					
					Values.car.GetComponent<Arcader> ().enabled = false;
					PlayerPrefs.SetInt ("Arcader", 0);
				} else {
					
					Values.car.GetComponent<Arcader> ().enabled = true;
					PlayerPrefs.SetInt ("Arcader", 1);
				}
			
				arcader.GetComponent<UIToggle> ().value = Values.car.GetComponent<Arcader> ().enabled;
			}
		}
		public void HideDashBoard ()
		{
			Values.HideDashBoard = dashBoardHide.value;
			if (Values.HideDashBoard) {
				PlayerPrefs.SetInt ("HideDash", 1);
			} else {
				PlayerPrefs.SetInt ("HideDash", 0);
			}
		}
		/** High quality
		 * 
		 * */
		public void SetQualityHigh ()
		{
			PlayerPrefs.SetInt ("quality", 2);
			Values.quality = 2;
			float width = Values.ScreenWidth * (7.0f / 10.0f);
			float height = Values.ScreenHeight * (7.0f / 10.0f);
			// High quality uses full resolution on screens under 1700 wide, and 70 percent on
			// wider ones.
			if (Values.ScreenWidth < 1700) {
				width = Values.ScreenWidth;
				height = Values.ScreenHeight;
			}
			Screen.SetResolution ((int)width, (int)height, true);
			QualitySettings.SetQualityLevel (Values.quality + 1);
			Values.distance_to_show = 40;
			RenderSettings.fog = true;
			QualitySettings.shadowDistance = 50;
			
			RenderSettings.fogEndDistance = Values.distance_to_show - 5;
			RenderSettings.fogStartDistance = Values.distance_to_show - 10;
	
			camDistanceScroll.value = Values.distance_to_show / 250;
			
			LQ_button.GetComponent<UIToggle> ().startsActive = false;
			NQ_button.GetComponent<UIToggle> ().startsActive = false;
			HQ_button.GetComponent<UIToggle> ().startsActive = true;
			GetComponent<DashBoard> ().updateValues ((int)width, (int)height);
			Invoke ("scaleInvoke", 0.2f);
			SetBarCameraDistacne ();
			SetTransparencyBar ();
		}

		public void SetBarCameraDistacne ()
		{
			Camera c = GetComponent<Camera> ();
			// The scrollbar maps to a far clip of 70 to 320, for example 0.5 gives 195. Fog here
			// starts 15 short, unlike the 10 used by the quality presets.
			c.farClipPlane = 70 + camDistanceScroll.value * 250;
			PlayerPrefs.SetFloat ("FarClip", c.farClipPlane);
			Values.distance_to_show = c.farClipPlane;
			RenderSettings.fogEndDistance = Values.distance_to_show - 5;
			RenderSettings.fogStartDistance = Values.distance_to_show - 15;
		}

		public void OnCameraBarChanged ()
		{
			// Preview only: the value is not saved until SetBarCameraDistacne runs on Back.
			Camera c = GetComponent<Camera> ();
			c.farClipPlane = 70 + camDistanceScroll.value * 250;
		}

		public void OnTransparencyBarChanged ()
		{
			Values.AlphaOnRealesed = TransparencyBar.value;
		}

		public void setImageEffect ()
		{
			GetComponent<UnityStandardAssets.CinematicEffects.AmbientOcclusion> ().enabled = imageEffect.value;
		}

		public void SetTransparencyBar ()
		{
			TransparencyBar.value = Values.AlphaOnRealesed;
			PlayerPrefs.SetFloat ("ButtonTransparency", Values.AlphaOnRealesed);
		}

		public void UpdateCar ()
		{
			UpdateReference ();
		}
	}
