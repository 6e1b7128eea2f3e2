/*
 * Turns touches, device tilt and on-screen GUI controls into the driving inputs returned by the
 * overridden GetInput, and reacts to named race triggers. GetInput starts every output at neutral.
 * For an enabled car it picks a steering source by Values.steering, tests each touch against the
 * GUITexture buttons, resolves the target gear and then applies the overrides for the current
 * state value. OnGUI runs on its own schedule: it draws and updates the rotating steering wheel,
 * the manual shifter knob and the analog knob. It leaves its results in steeringWheelsteerAngle,
 * gear_to_set and analog_x_pos, which GetInput reads on its next call. OnTriggerEnter changes
 * state, shows messages or leaves the session when the player's car enters stop, finish, water,
 * bridge-end or garage triggers.
 */
using UnityEngine;
using System;

public class MobileCarController : CarController {

	/// <summary>
	/// Serializable so each button's texture and alpha pair can be set in the Unity inspector; the
	/// alpha defaults come from Values.
	/// </summary>
	[Serializable]
	public class TouchButton
	{
		public GUITexture texture;
		public float alphaButtonDown = Values.AlhaOnPressed;
		public float alphaButtonReleased = Values.AlphaOnRealesed;
	}

	public TouchButton throttleButton;
	public TouchButton brakeButton;
	public TouchButton clutchButton;
	public TouchButton handbrakeButton;
	public TouchButton camera;
	public TouchButton starter;
	public int carID = 0;
	public TouchButton horn;
	public TouchButton headLight;
	public TouchButton pauseButton;
	public TouchButton repairButton;
	public TouchButton GearUp;
	public TouchButton GearDown;
	/// <summary>
	/// GearUp is honoured while the current gear is below maxGear + 1, so with 6 the last allowed
	/// step is from 6 to 7.
	/// </summary>
	public int maxGear = 6;
	/// <summary>
	/// Row index for follow-one-row mode: Left raises it up to 4, Right lowers it down to 1, and
	/// each change is passed to SetCar.RowToDrive.
	/// </summary>
	public int currentRow = 0;
	public TouchButton Left;
	public TouchButton Right;
	public TouchButton AutoManualShifting;

	public Texture2D steeringWheelTexture;
	/// <summary>
	/// Limit in degrees, applied in both directions, for the on-screen wheel's accumulated angle.
	/// </summary>
	public float steeringWheelMaximumSteerAngle = 270f;
	public GameObject menu;
	public bool isComp = false;
	/// <summary>
	/// Accumulated wheel rotation in degrees, written by SteeringWheelControlling and read by
	/// GetInput (negated and divided by Values.SWsensitivity) and by OnGUI to rotate the texture.
	/// </summary>
	public float steeringWheelsteerAngle;
	 public float steeringWheelGuiScale = 256f;
	 public Vector2 steeringWheelPivotPos = Vector2.zero;
	 /// <summary>
	 /// Overwritten every reset step with drivetrain.velo * 20, so the inspector value is not what
	 /// drives the return to centre.
	 /// </summary>
	 public float steeringWheelResetPosSpeed = 200f;
	 private bool steeringWheelIsTouching = false;
	 /// <summary>
	 /// fingerId of the touch that grabbed the wheel; -1 until a touch begins inside the wheel
	 /// rect.
	 /// </summary>
	 private int touchId = -1;
	 private Rect steeringWheelTextureRect;
	 private Vector2 steeringWheelWheelCenter;
	 public float steeringWheelOldAngle;
	 private Vector2 touchPos;

	 public bool isManual = false;
	 private float analog_pos = 0.5f; 
	 
	/// <summary>
	/// World point the car steers toward when isComp is set.
	/// </summary>
	public Vector3 toFollow;
	public GUITexture texture_menu;
	private float rectX, rectY;

	private int touchCount;

	public GUITexture shifter;
	public GUITexture analog;
	public GUITexture trace;
	public bool isTouching = false;
	/// <summary>
	/// fingerId of the touch currently holding the shifter knob; only meaningful while isTouching
	/// is true.
	/// </summary>
	public int 	i_shift = 0;

	/// <summary>
	/// Same pairing as isTouching and i_shift, but for the analog steering knob.
	/// </summary>
	public bool isTouchin2 = false;
	public int 	i_shif2 = 0;


	public float move_x, move_y;
	public bool is_clutch = false;
	public bool prev_clutch;

	/// <summary>
	/// Gear chosen from the shifter knob position; in manual mode GetInput passes it to set_gear on
	/// every call.
	/// </summary>
	public int gear_to_set = 0;
	public bool updated_gear = false,onstart = true;
	private bool is_alpha1 = true;
	public int i_for_clutch;

	private bool clutch_released = false;
	public float v;
	private float v1, v2, v3, v4;
	bool b;
	private bool clutch_pressed = false;

	public bool stop;

	public float angle;

	public GUITexture starter_texture;
	[SerializeField]private MainController mainC;
	/// <summary>
	/// Drives the overrides at the end of GetInput: 1 holds the car with brake and handbrake, 2
	/// caps speed at 5, 3 uses the player's auto-shifting setting.
	/// </summary>
	public int state = 0;
	/// <summary>
	/// While true, the next enabled GetInput call copies Values.mainController into mainC; the
	/// trigger and button handlers use mainC afterwards.
	/// </summary>
	[SerializeField]private bool initilize = true;
	public bool ready = false;

	/// <summary>
	/// Gates all player input in GetInput and all drawing and knob tracking in OnGUI.
	/// </summary>
	public bool Enabled = false;
	/// <summary>
	/// Shifts every shifter zone and knob position left by this fraction of screen width.
	/// </summary>
	public float offsetX;
	/// <summary>
	/// Local x of the analog knob, copied in OnGUI and turned into steering in GetInput when
	/// Values.steering is 2.
	/// </summary>
	public float analog_x_pos;





	public bool onLineCar = false;
	/// <summary>
	/// 0 for none, 1 for horn, 2 for headlight; cleared at the start of each GetInput call. The
	/// headlight test runs after the horn test, so touching both gives 2.
	/// </summary>
	public int HornOrHeadLights = 0;
	private MultiPlayerPosControl mppc;
	/// <summary>
	/// Set only by a Began touch on the gear buttons and cleared on every enabled call; ResetAlpha
	/// reads them to decide which gear button to dim.
	/// </summary>
	private bool gearUp, gearDown;
	public int idForOnlineCarsArray;
	/// <summary>
	/// -1, 0 or 1 from the Left and Right buttons, cleared before each touch scan and smoothed into
	/// steerInput2 for keyboard steering.
	/// </summary>
	public float LeftRightInput;
	// Interface
	protected override void GetInput (out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear) {

		///##########################Variebles#Init#########################################

		clutchInput = 0f;
		// Every output starts neutral and targetGear keeps the current gear, so a car that is
		// neither online nor enabled reports no input.
		startEngineInput = false;
		throttleInput = 0f;
		brakeInput = 0f;
		handbrakeInput = 0f;
		targetGear = drivetrain.gear;
		steerInput = 0;
		HornOrHeadLights = 0;
		// Online cars take steering and horn or light state from their MultiPlayerPosControl,
		// looked up once and cached; if Enabled is also set, the code below overwrites steerInput.
		if (onLineCar) {
			if (!mppc) {
			mppc= GetComponent<MultiPlayerPosControl>();
			}
			if (mppc) {
				steerInput = mppc.steering ;
				HornOrHeadLights = mppc.HornOrHeadLights;
			}
				
		}
		///#############################Controling#one#player#################################
		if (Enabled) {
			if (initilize) {
				mainC = Values.mainController;
				initilize = false;

			}
			// clutch_pressed only stays set while the shifter knob is held.
			if (!isTouching) {
				clutch_pressed = false;

			}
			throttleInput = 0;
			brakeInput = 0;
			handbrakeInput = 0;
			gearUp = false;
			gearDown = false;
			//##########################################Computer#########################################################	
			if (isComp) {
				// Signed angle in degrees to the target in the car's local frame; 40 degrees or
				// more gives full lock. A target at local x 1, z 1 is 45 degrees, 1.125, clamped
				// to 1.
				Vector3 localDirection = transform.InverseTransformPoint (toFollow);
				angle = Mathf.Atan2 (localDirection.x, localDirection.z) * Mathf.Rad2Deg;
				steerInput = Mathf.Clamp (angle / 40f, -1f, 1f);
			} else {
				//##########################################COMPUTER#END#####################################################
				if (Values.steering == 0) {  // Wheel
					// A wheel angle of -90 with SWsensitivity 180 gives steerInput 0.5; the sign
					// is flipped relative to the wheel angle.
					steerInput = Mathf.Clamp (-steeringWheelsteerAngle / Values.SWsensitivity, -1f, 1f);

				} else if (Values.steering == 1) { // Device
					steerInput = Mathf.Clamp (Input.acceleration.x, -1f, 1f);

				} else if (Values.steering == 2) { // Analog

					// x times |x²| is a cubic curve that keeps the sign, so small knob moves steer
					// gently. With x 0.3 and sensitivity 100: 0.027 * 1000 / 100 = 0.27.
					steerInput = Mathf.Clamp (analog_x_pos * Mathf.Abs (analog_x_pos * analog_x_pos) * 1000 / Values.SWsensitivity, -1f, 1.0f);

				} else { // Keyboard
					// The smoothing time grows with speed, so steering reacts more slowly at
					// speed: at velo 50 it is 0.8 s. With no key held it drops to 0.1 s, so the
					// steering recentres quickly.
					float speedratio = 0.3f + (drivetrain.velo / 100);
					if (LeftRightInput == 0) {
						speedratio = 0.1f;
					}
					steerInput2 = Mathf.SmoothDamp (steerInput2, LeftRightInput, ref v4, speedratio);
					steerInput = steerInput2;
				}
			}

				//Gui Meny Mobile

				///##########################TOUCH#CONTROLLER###########################################

				if (Values.menuIndex == 10 || Values.menuIndex == -1) {

					// Each touch is tested against every button. Buttons checked with "not Ended"
					// act for as long as they are held, while those checked with Began fire once
					// per tap.
					touchCount = Input.touchCount;
					LeftRightInput = 0;
					for (int i = 0; i < touchCount; i++) {
						Touch t = Input.GetTouch (i);

						// No throttle while the car is in the garage, and state 2 limits it to
						// 0.3.
						if (t.phase != TouchPhase.Ended && throttleButton != null && throttleButton.texture != null && throttleButton.texture.HitTest (t.position) && !Values.CarOnGarage) {
							if (state == 2) {
								throttleInput = 0.3f;
							} else {
								throttleInput = 1;
							
							}
							Color c = throttleButton.texture.color;
							c.a = Values.AlhaOnPressed;
							throttleButton.texture.color = c;
						}

						if (t.phase != TouchPhase.Ended && brakeButton != null && brakeButton.texture != null && brakeButton.texture.HitTest (t.position)) {
							brakeInput = 1;
							Color c = brakeButton.texture.color;
							c.a = Values.AlhaOnPressed;
							brakeButton.texture.color = c;
						}

						// The clutch sets clutch_pressed for this call but changes no alpha, and
						// ResetAlpha does not touch it.
						if (t.phase != TouchPhase.Ended && clutchButton != null && clutchButton.texture != null && clutchButton.texture.HitTest (t.position)) {
							clutchInput = 1;
							clutch_pressed = true;
						}
						if (t.phase != TouchPhase.Ended && handbrakeButton != null && handbrakeButton.texture != null && handbrakeButton.texture.HitTest (t.position)) {
							handbrakeInput = 1;
							Color c1 = handbrakeButton.texture.color;
							c1.a = Values.AlhaOnPressed;
							handbrakeButton.texture.color = c1;
						}





						// Cycles the camera index, wrapping 6 to 0. In menuIndex -1, index 5 is
						// skipped to 0, and in menuIndex 10, index 2 is skipped to 3. For example,
						// in menu 10 a tap from 1 lands on 3.
						if (t.phase == TouchPhase.Began && camera != null && camera.texture != null && camera.texture.HitTest (t.position)) {
							if (Values.menuIndex == -1 || Values.menuIndex == 10) {

								CarCamerasController cameraChange = UnityEngine.Camera.main.GetComponent<CarCamerasController> ();

								cameraChange.i++;

								if (cameraChange.i == 6)
									cameraChange.i = 0;
	
								if (Values.menuIndex == -1 && cameraChange.i == 5)
									cameraChange.i = 0;

								if (Values.menuIndex == 10 && cameraChange.i == 2)
									cameraChange.i = 3;

								cameraChange.SetCamera (cameraChange.i, Values.car.transform, false);
								Color c = camera.texture.color;
								c.a = Values.AlhaOnPressed;
								camera.texture.color = c;
							}
						}
						// Toggles auto-shifting through SetCar, only outside manual mode and only
						// when raceMode is -1 or 0.
						if (t.phase == TouchPhase.Began && AutoManualShifting != null && AutoManualShifting.texture != null && AutoManualShifting.texture.HitTest (t.position) && !isManual) {
							if (Values.raceMode == -1 || Values.raceMode == 0) {
								UnityEngine.Camera.main.GetComponent<SetCar> ().AutoShiftingSetting (!Values.AutoShifting);
								Color c = AutoManualShifting.texture.color;
								c.a = Values.AlhaOnPressed;
								AutoManualShifting.texture.color = c;
							}
						}

						if (t.phase != TouchPhase.Ended && horn != null && horn.texture != null && horn.texture.HitTest (t.position)) {
							HornOrHeadLights = 1;
							Color c = horn.texture.color;
							c.a = Values.AlhaOnPressed;
							horn.texture.color = c;
						}

						if (t.phase != TouchPhase.Ended && headLight != null && headLight.texture != null && headLight.texture.HitTest (t.position)) {
							HornOrHeadLights = 2;
							Color c = headLight.texture.color;
							c.a = Values.AlhaOnPressed;
							headLight.texture.color = c;
						}
						// Pauses only in the listed menu and race combinations, and only while
						// mainC.guis is enabled.
						if (t.phase == TouchPhase.Began && pauseButton != null && pauseButton.texture != null && pauseButton.texture.HitTest (t.position)) {
							if ((Values.menuIndex == 10 && Values.raceMode == -2) || (Values.menuIndex == -1 || (Values.menuIndex == 10 && Values.raceMode > 0 && !Values.RaceStarted))) {
								if (mainC.guis.enabled)
									mainC.Pause (); 

							}
						}
							
						if (t.phase == TouchPhase.Began && repairButton != null && repairButton.texture != null && repairButton.texture.HitTest (t.position)) {
							UnityEngine.Camera.main.GetComponent<SetCar> ().toRoad ();
						
						}
						// Gear buttons work only when auto-shifting is off. Past the top gear the
						// tap shows a message instead of shifting.
						if (t.phase == TouchPhase.Began && GearUp != null && GearUp.texture != null && GearUp.texture.HitTest (t.position) && !Values.AutoShifting) {
							if (drivetrain.gear < maxGear + 1)
															gearUp = true;
							else {
								Values.StringMessage="It is the last gear...";
								mainC.SetMessage (3, Color.green, 40, true, 100);
															}
							
							Color c = GearUp.texture.color;
							c.a = Values.AlhaOnPressed;
							GearUp.texture.color = c;
						}

						// Stepping down from gear 1 to 0 is cancelled in menuIndex 10, with a
						// message that calls that gear reverse.
						if (t.phase == TouchPhase.Began && GearDown != null && GearDown.texture != null && GearDown.texture.HitTest (t.position) && !Values.AutoShifting) {
							if (drivetrain.gear > 0)
								gearDown = true;
							if (Values.menuIndex == 10 && drivetrain.gear == 1) {
															
								Values.StringMessage="You do not need the reverse gear now...";
								gearDown = false;
								mainC.SetMessage (7, Color.green, 40, true, 100);
							}
							
														

							Color c = GearDown.texture.color;
							c.a = Values.AlhaOnPressed;

						
														 GearDown.texture.color = c;
						}

						// && binds tighter than ||. Held touches count in every case except
						// raceMode 4 with follow-one-row on, where only Began counts, so one tap
						// moves exactly one row.
						if (t.phase != TouchPhase.Ended && Values.raceMode != 4 || t.phase == TouchPhase.Began && Values.raceMode == 4 || t.phase != TouchPhase.Ended && !Values.isFollowOneRow) {
							if (Left != null && Left.texture != null && Left.texture.HitTest (t.position)) {

								// Without follow-one-row the button steers; with it, the button
								// changes lanes through SetCar.RowToDrive.
								if (!Values.isFollowOneRow)
									LeftRightInput = -1;
								else {
									currentRow++;
									if (currentRow > 4)
										currentRow = 4;
									UnityEngine.Camera.main.GetComponent<SetCar> ().RowToDrive (currentRow);
								}
							}
						}
						if (t.phase != TouchPhase.Ended && Values.raceMode != 4 || t.phase == TouchPhase.Began && Values.raceMode == 4 || t.phase != TouchPhase.Ended && !Values.isFollowOneRow) {
							if (Right != null && Right.texture != null && Right.texture.HitTest (t.position)) {
								if (!Values.isFollowOneRow)
									LeftRightInput = 1;
								else {
									currentRow--;
									if (currentRow < 1)
										currentRow = 1;
									UnityEngine.Camera.main.GetComponent<SetCar> ().RowToDrive (currentRow);
								}
							}
						}
					}
				} // GUI TOUCH END
			
			/// <summary>
			/// ////////////////////////////////auto#or#manual#shiting#////////////////
			/// </summary>
			targetGear = drivetrain.gear;
				// A button step applies only if exactly one of up or down was tapped this call;
				// both together cancel out.
				if (!isManual) {
					if (gearUp && !gearDown)
						targetGear = targetGear + 1;
					else if (gearDown && !gearUp)
						targetGear = targetGear - 1;
				}



				// In manual mode the knob's gear is the target. Otherwise the stepped gear is
				// written straight into the drivetrain.
				if (isManual) {
					targetGear = gear_to_set;
				} else {
					drivetrain.gear = targetGear;

				}


				// set_gear has no effect while the drivetrain is automatic.
				if (isManual) {
					set_gear(gear_to_set);
				}
				// Runs after the scan so that buttons not active this call return to the released
				// alpha.
				ResetAlpha ();
			// These state overrides run after touch input, so they win over the player. In state
			// 2, velocity is clamped to magnitude 5, and brake and clutch are forced once
			// drivetrain.velo exceeds 5.
			if (state == 3)
				drivetrain.automatic = Values.AutoShifting;
			else if (state == 2) {
					drivetrain.automatic = true;
					GetComponent<Rigidbody> ().velocity = Vector3.ClampMagnitude (GetComponent<Rigidbody> ().velocity, 5);
					if (drivetrain.velo > 5) {
						brakeInput = 1;
						clutchInput = 1f;
					}
				} else if (state == 1) {
					brakeInput = 1;
					handbrakeInput = 1;
					drivetrain.automatic = true;
					drivetrain.autoReverse = false;
					if (Values.start)
							clutchInput = 1;

				}
				// state is changed only after this call's overrides, so the new value takes effect
				// on the next call. When both conditions hold, menuIndex -1 wins with 3.
				if (Values.CarOnGarage)
					state = 1;
				
				if (Values.menuIndex == -1)
					state = 3;
				
		}
	}
	/// <summary>
	/// Throttle, brake, handbrake and gear buttons are dimmed only when inactive (input below
	/// Mathf.Epsilon or no gear tap). Horn, headlight, auto/manual and camera are set back to the
	/// released alpha every time.
	/// </summary>
	void ResetAlpha()
	{
		if (throttleButton != null && throttleButton.texture != null)
		{
			if(throttleInput<Mathf.Epsilon){
				Color c = throttleButton.texture.color;
				c.a = Values.AlphaOnRealesed;
				throttleButton.texture.color = c;
			}
		}
		if (horn != null && horn.texture != null)
		{
			Color c = horn.texture.color;
			c.a = Values.AlphaOnRealesed;
			horn.texture.color = c;
		}
		if (headLight != null && headLight.texture != null)
		{
			Color c = headLight.texture.color;
			c.a = Values.AlphaOnRealesed;
			headLight.texture.color = c;
		}
		if (AutoManualShifting != null && AutoManualShifting.texture != null)
		{
			Color c = AutoManualShifting.texture.color;
			c.a = Values.AlphaOnRealesed;
			AutoManualShifting.texture.color = c;
		}
		if (brakeButton != null && brakeButton.texture != null)
		{
			if(brakeInput<Mathf.Epsilon){
				Color c = brakeButton.texture.color;
				c.a = Values.AlphaOnRealesed;
				brakeButton.texture.color = c;
			}
		}
		if (handbrakeButton != null && handbrakeButton.texture != null)
		{
			if(handbrakeInput<Mathf.Epsilon){
				Color c = handbrakeButton.texture.color;
				c.a = Values.AlphaOnRealesed;
				handbrakeButton.texture.color = c;
			}
		}
		if (GearUp != null && GearUp.texture != null)
		{
			if(!gearUp){
				Color c = GearUp.texture.color;
				c.a = Values.AlphaOnRealesed;
				GearUp.texture.color = c;
			}
		}
		if (GearDown != null && GearDown.texture != null)
		{
			if(!gearDown){
				Color c = GearDown.texture.color;
				c.a = Values.AlphaOnRealesed;
				GearDown.texture.color = c;
			}
		}
		if (camera != null && camera.texture != null)
		{
			Color c = camera.texture.color;
			c.a = Values.AlphaOnRealesed;
			camera.texture.color = c;
		}
		
	}
	/// <summary>
	/// Maps a rect laid out for an 800x600 reference onto the current screen and also leaves its
	/// position in rectX and rectY. For example, x 400 on a 1600-wide screen becomes 800.
	/// </summary>
	private Rect ResizeGUI(Rect _rect) {
		float FilScaleX = _rect.width / 800;
		float rectWidth = FilScaleX * Screen.width;
		float rectFilScaleY = _rect.height / 600;
		float rectHeight = rectFilScaleY * Screen.height;
		rectX = (_rect.x / 800) * Screen.width;
		rectY = (_rect.y / 600) * Screen.height;
		return new Rect(rectX, rectY, rectWidth, rectHeight);
	}
	/// <summary>
	/// The wheel centre's y is flipped because GUI rects count y from the top, while touch
	/// positions count from the bottom. GearUp and GearDown must be assigned before this runs.
	/// </summary>
	void Awake()
	{
		isComp = false;
		steeringWheelIsTouching = false;
		steeringWheelTextureRect = ResizeGUI (new Rect (steeringWheelGuiScale - scale_widht (160), Screen.height - steeringWheelGuiScale - scale_height (130), steeringWheelGuiScale, steeringWheelGuiScale));
		steeringWheelWheelCenter = new Vector2(steeringWheelTextureRect.x + (steeringWheelTextureRect.width * 0.5f), Screen.height - steeringWheelTextureRect.y - (steeringWheelTextureRect.height * 0.5f));
		steeringWheelsteerAngle = 0f;
		GearUp.alphaButtonReleased = 0.8f;
		GearUp.alphaButtonDown = 0.1f;
		GearDown.alphaButtonReleased = 0.8f;
		GearDown.alphaButtonDown = 0.1f;
	}
	/// <summary>
	/// Smoothed keyboard steering carried between GetInput calls; v4 holds its SmoothDamp velocity.
	/// </summary>
	private float steerInput2 = 0f;
	
	/// <summary>
	/// Called from OnGUI. While a touch holds the wheel, the wheel follows that finger by fingerId.
	/// Otherwise it watches for a new touch inside the wheel rect and eases the wheel back to zero.
	/// </summary>
	void SteeringWheelControlling() {
		if (steeringWheelIsTouching) {
			// some touch started in TouchZone
			for (int i = 0; i < Input.touches.Length; i++) {
				if (Input.touches[i].fingerId == touchId) {
					touchPos = Input.touches[i].position;
					// Lifting or cancelling the finger releases the wheel; the position read in
					// this call is still applied once.
					if (Input.touches[i].phase == TouchPhase.Canceled || Input.touches[i].phase == TouchPhase.Ended) {
						steeringWheelIsTouching = false;
					}
				}
			}
			
			// wheel logic
			float touchAngle = Vector2.Angle(Vector2.up, touchPos - steeringWheelWheelCenter);
			// Vector2.Angle is unsigned (0 to 180), so which side of the centre the touch is on
			// decides the sign. Touches within 20 pixels of the centre are ignored, because the
			// angle jumps there.
			if (Vector2.Distance(touchPos, steeringWheelWheelCenter) > 20f) {
				if (touchPos.x > steeringWheelWheelCenter.x) {
					steeringWheelsteerAngle -= (touchAngle - steeringWheelOldAngle);
				} else {
					steeringWheelsteerAngle += (touchAngle - steeringWheelOldAngle);
				}
			}
			
			
			// clamp angle
			if (steeringWheelsteerAngle > steeringWheelMaximumSteerAngle) {
				steeringWheelsteerAngle = steeringWheelMaximumSteerAngle;
			} else if (steeringWheelsteerAngle < -steeringWheelMaximumSteerAngle) {
				steeringWheelsteerAngle = -steeringWheelMaximumSteerAngle;
			}
			steeringWheelOldAngle = angle;
		} else {
			// no touch in TouchZone yet ...
			foreach (Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Began) {
					// ...so check for start of touch in TouchZone
					if (steeringWheelTextureRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
						steeringWheelIsTouching = true;
						steeringWheelOldAngle = Vector2.Angle (Vector2.up, touch.position - steeringWheelWheelCenter);
						touchId = touch.fingerId;
					}
				}
			}
			
			// reset steeringWheel to 0 position when no touch happening
			if (!Mathf.Approximately(0, steeringWheelsteerAngle)) {
				steeringWheelResetPosSpeed = drivetrain.velo* 20;
				float deltaResetSteerAngle = steeringWheelResetPosSpeed * Time.deltaTime;
				if (Mathf.Abs (deltaResetSteerAngle) > Mathf.Abs (steeringWheelsteerAngle)) {
					steeringWheelsteerAngle = 0f;
				} else if (steeringWheelsteerAngle > 0f) {
					steeringWheelsteerAngle -= deltaResetSteerAngle;
				} else {
					steeringWheelsteerAngle += deltaResetSteerAngle;
				}
			}
		}
	}
	
	/// <summary>
	/// Centres the wheel, for example when the car is reset.
	/// </summary>
	public void ResetSteeringWheelAngles()
	{
		steeringWheelOldAngle = 0;
		steeringWheelsteerAngle = 0;
	}
	/// <summary>
	/// Draws and updates the steering wheel, then tracks the shifter and analog knobs, and finally
	/// snaps the shifter to the drivetrain's real gear when it is released.
	/// </summary>
	private void OnGUI() {
		if (Enabled) {

			if (Values.showSteeringWheel) {
				if (Values.steering == 0) {

					if (!Values.isFollowOneRow || Values.raceMode != 4) {



						// The wheel size is recomputed from screen width on every call: 320 on a
						// 1366-wide reference.
						steeringWheelGuiScale = scale_widht (320);
						if (texture_menu != null) {
							texture_menu.pixelInset = new Rect (0, 0, scale_widht (120), scale_widht (65));
						}
						steeringWheelTextureRect = new Rect (steeringWheelGuiScale - scale_widht (200), Screen.height - steeringWheelGuiScale - scale_height (180), steeringWheelGuiScale, steeringWheelGuiScale);

						steeringWheelWheelCenter = new Vector2 (steeringWheelTextureRect.x + (steeringWheelTextureRect.width * 0.5f), Screen.height - steeringWheelTextureRect.y - (steeringWheelTextureRect.height * 0.5f));
						// The rotation is confined to the wheel texture by saving and restoring
						// GUI.matrix, so later GUI drawing is not rotated.
						Matrix4x4 svMat = GUI.matrix;
						GUIUtility.RotateAroundPivot (-steeringWheelsteerAngle, steeringWheelTextureRect.center + steeringWheelPivotPos);
						GUI.DrawTexture (steeringWheelTextureRect, steeringWheelTexture);
						GUI.matrix = svMat;
						SteeringWheelControlling ();

					}
				}
			}
			touchCount = Input.touchCount;
	
			for (int i = 0; i < touchCount; i++) {

				Touch t = Input.GetTouch (i);
				// Once a touch grabs the shifter it keeps control, even outside the shifter area.
				// It is tracked by its finger id, like the analog knob.
				if ((t.phase != TouchPhase.Ended && shifter != null && shifter.HitTest (t.position)) || (isTouching && t.fingerId == i_shift)) {
					if (isManual) {	
						move_x = Input.GetTouch (i).position.x / Screen.width;
						move_y = Input.GetTouch (i).position.y / Screen.height;
						i_shift = t.fingerId;
						isTouching = true;


						// The knob is first clamped into the gate area, then its position is
						// matched to gear zones in fractions of screen size.
						if (move_x > 0.99f - offsetX)
							move_x = 0.99f - offsetX;
						if (move_x < 0.782f - offsetX)
							move_x = 0.782f - offsetX;
						if (move_y > 0.66f)
							move_y = 0.66f;
						if (move_y < 0.48f)
							move_y = 0.48f; 
						// The neutral band between y 0.56 and 0.6 selects gear 1.
						if (move_y < 0.6f && move_y > 0.56f)
							gear_to_set = 1;

						// Columns from left to right hold gears 2/3, 4/5 and 6/7, with the upper
						// half (y > 0.6) giving the even gear. The right-most lower slot gives 0,
						// or 1 in menuIndex 10. With offsetX 0, x 0.85 and y 0.65 gives gear 4.
						// Outside a column the knob is held at y 0.582, so it can only slide along
						// the neutral row.
						if ((move_x > 0.74f - offsetX && move_x < 0.8f - offsetX) || (move_x > 0.83f - offsetX && move_x < 0.87f - offsetX) || (move_x > 0.9f - offsetX && move_x < 0.925f - offsetX) || (move_x > 0.955f - offsetX && move_x < 0.99f - offsetX && move_y < 0.582f)) {							
							if (((move_x > 0.74f - offsetX) && (move_x < 0.8f - offsetX))) {
								if ((move_y > 0.6f)) {
									gear_to_set = 2;
									updated_gear = false;
								}
								if ((move_y < 0.56f)) {
									gear_to_set = 3;
									updated_gear = false;
								}
							}


							if ((move_x > 0.83f - offsetX) && (move_x < 0.87f - offsetX)) {
								if (move_y > 0.6f) {
									gear_to_set = 4;
									updated_gear = false;
								}
								if ((move_y < 0.56f)) {
									gear_to_set = 5;
									updated_gear = false;
								}
							}
							if ((move_x > 0.9f - offsetX) && (move_x < 0.925f - offsetX)) {
								if (move_y > 0.6f) {
									gear_to_set = 6;
									updated_gear = false;
								}
								if ((move_y < 0.56f)) {
									gear_to_set = 7;
									updated_gear = false;
								}
							}

							if ((move_x > 0.955f - offsetX) && (move_x < 0.99f - offsetX)  && (move_y < 0.56f )) {
								if (Values.menuIndex != 10)
									gear_to_set = 0;
								else
									gear_to_set = 1;
								updated_gear = false;
							}
							// onstart places the knob in the middle column on first use.
							if (onstart) {
								move_x = 0.84f - offsetX;
								onstart = false;
							}
							Vector2 shifterPos = new Vector2 (move_x, move_y);
							shifter.transform.position = shifterPos;
						} else {
							if (onstart) {
								move_x = 0.84f - offsetX;
								move_y = 0.58f;
								onstart = false;
							}
							Vector2 shifterPos = new Vector2 (move_x, 0.582f);
							shifter.transform.position = shifterPos;
						}
					
					}
				}
				// The shifter is released when its own finger ends or is cancelled, or when no
				// touches remain.
				if (((t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) && t.fingerId == i_shift) || touchCount == 0) {
					isTouching = false;
					clutch_pressed = false;
				}
			}
			//######################ANALOG#TOUCH#############################################
			for (int i = 0; i < touchCount; i++) {
				Touch t = Input.GetTouch (i);
				if ((t.phase != TouchPhase.Ended && analog != null && analog.HitTest (t.position)) || (isTouchin2 && t.fingerId == i_shif2)) {
					float touchX = Input.GetTouch (i).position.x / Screen.width;


					isTouchin2 = true;
					i_shif2 = t.fingerId;
					Vector3 position = new Vector2 (touchX, Values.analog_y_pos);
					analog.transform.position = position;
					analog_x_pos = analog.transform.localPosition.x;
					Vector3 localPos = analog.transform.localPosition;
					localPos.x = Mathf.Clamp (localPos.x , -0.3f,0.3f);
					analog.transform.localPosition =localPos;

				}
				if ((t.phase == TouchPhase.Ended && t.fingerId == i_shif2) || touchCount == 0) {
					isTouchin2 = false;
				}
			}
			// When released, the knob moves a fraction deltaTime * 4 of the remaining distance
			// toward centre each call; at 0.02 s that is 8%.
			if (!isTouchin2) {
				Vector3 localPos = analog.transform.localPosition;
				localPos.x = Mathf.Lerp(localPos.x,0,Time.deltaTime*4);
				analog.transform.localPosition = localPos;
				analog_x_pos = analog.transform.localPosition.x;
			}

			if (touchCount == 0 && isTouchin2)
				isTouchin2 = false;
				
				if(!isTouching && move_y < 0.6f && move_y > 0.56f)
					gear_to_set = 1;
				//CHECK GEAR AND SET POS
				if(!isTouching && (!(move_y < 0.6f && move_y > 0.56f)) && isManual){


						int gear= GetComponent<Drivetrain>().gear ;
						if(gear == 0 ) {
							move_x = 0.96f - offsetX;
							move_y = 0.48f;
						}
						if(gear == 1 ) {
							
						}
						if(gear == 2 ) {
							move_x = 0.78f - offsetX;
							move_y = 0.66f;
						}
						if(gear == 3 ) {
							move_x = 0.78f - offsetX;
							move_y = 0.48f;
						}
						if(gear == 4 ) {
							move_x = 0.842f- offsetX;
							move_y = 0.66f;
						}
						if(gear == 5 ) {
							move_x = 0.842f- offsetX;
							move_y = 0.48f;
						}
						if(gear == 6 ) {
							move_x = 0.9f - offsetX;
							move_y = 0.66f;
						}
						if(gear == 7 ) {
							move_x = 0.9f - offsetX;
							move_y = 0.48f;
						}
						if (onstart) {
							move_x = 0.84f - offsetX;
							move_y = 0.58f;
							onstart = false;
						}
						Vector2 shifterPos = new Vector2 (move_x, move_y);
						shifter.transform.position = shifterPos;					

						if (move_y < 0.6f && move_y > 0.56f)
							gear_to_set = 1;
					


						// The shifter trace fades toward alpha 0.1 while idle and back toward 1
						// otherwise; v and v1 hold the two SmoothDamp velocities.
						if (trace.color.a > 0.1f) {
							Color traceColor = trace.color;
							traceColor.a=Mathf.SmoothDamp(traceColor.a , 0.1f,ref v,1f);
							trace.color = traceColor;
						}
				}
				else {


					if(trace.color.a < 1){
						Color traceColor = trace.color;
						traceColor.a=Mathf.SmoothDamp(traceColor.a , 1f,ref v1,2f);

						trace.color = traceColor;
					}
				}
				
				if (onstart) {
					move_x = 0.84f - offsetX;
					move_y = 0.58f;
					onstart = false;
				}
				
			}
		}

	/// <summary>
	/// The stop trigger works only outside menuIndex -1, before the race starts and for the
	/// player's car. It freezes the car, sets state 1 and sets ready so it runs only once. Outside
	/// raceMode -2 it sends SendValue to the other players through Photon.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if(Values.menuIndex != -1){
		if (other.name == "stop" && !ready && !Values.RaceStarted && Values.car == gameObject) {
			state = 1;
			ready = true;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;

						
			if(Values.raceMode != -2){
							
				PhotonView photonView = PhotonView.Get (this);
				photonView.RPC ("SendValue",PhotonTargets.Others,1,1);
						
			}					
			
		} 

		// Finishing holds the car with state 1 and halves its speed. It also ends the race flag,
		// except in raceMode -2.
		if ( other.name == "Finish" && gameObject == Values.car) {
			state = 1;
			Values.carFinished = true;
			Vector3 velo = GetComponent<Rigidbody> (). velocity;
			GetComponent<Rigidbody> (). velocity = velo / 2f;
						
			if(Values.raceMode != -2){
							
							
				Values.RaceStarted = false;
						
			}
			
			
			}


		} //if
			
		

		//########Collisiots#with#Trigers############################################




		 if (other.name == "water" && Values.car == gameObject) {

					// Falling into water shows a message, disconnects from Photon through
					// mainC.multiPlayer and opens the main menu.
					Values.StringMessage="After the shower...";
					mainC.SetMessage (4, Color.green, 30, true, 40);
			mainC.multiPlayer.OnDisconnectedFromPhoton();
					mainC.MainMenuOpen();
				}
				// The bridge end has no player-car check: any car entering it is turned 180
				// degrees in yaw and stopped.
				if (other.name == "BrigeEnd") {
					Values.StringMessage="This world ends here...";
					mainC.SetMessage (4, Color.green, 30, true, 40);
					Vector3 euler = gameObject.transform.eulerAngles;
					euler.y+=180;
					transform.eulerAngles = euler;
					transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
				}
		// Reaching the garage in menuIndex -1 returns to the main menu and disconnects from
		// Photon.
		if (Values.menuIndex == -1 && other.name == "garage" && Values.car == gameObject) {
			Values.StringMessage="Welcome home...";
			mainC.SetMessage (4, Color.green, 30, true, 40);
			mainC.MainMenuOpen();
			PhotonNetwork.Disconnect();

		}
			}
		
		
		
//	#######Methods#for#screen#scaling#################
	int scale_widht (int input)
	{  
		// The arithmetic is integer, so it truncates. A width of 1920 with input 320 gives
		// 614400 / 1366 = 449.
		return Screen.width * input / 1366;
	}
	/// <summary>
	/// Same truncating scheme against a 730-pixel reference height: 1080 * 180 / 730 = 266.
	/// </summary>
	int scale_height (int input)
	{  
		return Screen.height * input / 730;
	}
	/// <summary>
	/// Applies the knob's gear only when the drivetrain is not automatic, writing it through the
	/// Drivetrain component only when it differs.
	/// </summary>
	void set_gear (int need_gear)
	{
		if (!drivetrain.automatic) {
			updated_gear = true;
			if (need_gear != drivetrain.gear)
				GetComponent<Drivetrain>().gear = need_gear;

		}
	}
	void OnCollisionEnter(Collision collInfo) {
	}

}
