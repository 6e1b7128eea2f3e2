/*
 * Drives a text label in a car upgrade shop and race screen. It prints the current car's stats,
 * previews what a chosen upgrade would change, applies and saves a purchase, and reports race
 * results. update_label is called twice per purchase. The first call gets an item object whose
 * name is its number; it fills the pending *Input fields and price and remembers the item. The
 * second call gets an object named 0; it checks money and the OIndex rule, writes the pending
 * values into the car's components, saves them in PlayerPrefs keyed by Values.CurrentCarIndex, and
 * charges the player. Installed items are kept as per-car isSet flags, which SetItem writes and
 * IsSetItem reads back so gains and prices depend on what is already fitted.
 */
using UnityEngine;

public class SetText : MonoBehaviour {
	
	UILabel Label;
	/// <summary>
	/// Formatted stat values for the current car, filled by Label_set and Label_set2 and then
	/// joined into the label text.
	/// </summary>
	string hp, hpRev, mass, torque, torqueRev, Cd, maxRpm, DrivingWheel, gears, FrontGrip, RearGrip,shiftTime;
	
	/// <summary>
	/// Pending changes of the previewed item. Zero means leave this stat alone, so every apply step
	/// below is guarded by a non-zero test, and setAllZero clears the values between items.
	/// </summary>
	float hpInput = 0f, torqueInput = 0f, massInput = 0f, EngineMassInput = 0f;
	float IsManualInput  = 0f , FGInput = 0f , RGInput = 0f;
	float gearsInput = 0f, CdInput = 0f, shiftTimeInput = 0f;
	float maxRpmInput = 0f, maxTorqueRPMInput = 0f , maxPowerRpmInptut = 0f;
	float price = 0f,engineMass = 0f,brakeInput = 0f;

	/// <summary>
	/// Front brake torque as text, set only by Label_set, so the preview's Brake line shows
	/// whatever value Label_set last read.
	/// </summary>
	string brake = null;
	/// <summary>
	/// Drive layout code from a gearbox item (TRWD, TFWD or TAWD). It is read only when gearsInput
	/// is non-zero, which only gearbox items set.
	/// </summary>
	string TDR;
	private Drivetrain drivetrain;
	private Rigidbody rigidbody;
	private Axles axles;
	private MainController MainC;
	private MenuControl MenuC;
	private SetCar setCar;
	/// <summary>
	/// Item number remembered by the last preview call of update_label; the confirm call (name 0)
	/// buys this item, so a preview must come first.
	/// </summary>
	int itemIndex ;
	
	/// <summary>
	/// Colour tags wrapped around each text piece; end_color closes the latest colour.
	/// </summary>
	string white = "[ffffff]";
	string green = "[99ff00]";
	string end_color = "[-]";
	string red = "[ff0000]";
	string orange = "[F4FA58]";
	// Use this for initialization

	void Start () {
		// Shared references come from the static Values holder; MenuControl is looked up on the
		// main camera.
		setCar = Values.setCar;
		MainC = Values.mainController;
		MenuC = Camera.main.GetComponent<MenuControl>();

	}
	
	/// <summary>
	/// Re-reads components from Values.car on each call, so the label follows whichever car is
	/// current; with no car the old references stay.
	/// </summary>
	void initialize(){
		if(Values.car) {
		Label= GetComponent<UILabel>();
		rigidbody = Values.car.GetComponent<Rigidbody>();
		drivetrain = Values.car.GetComponent<Drivetrain>();
		axles = Values.car.GetComponent<Axles>();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Rebuilds the stats label from the live components of the current car. TURBO reads YES when
	/// any of items 16, 17 or 28 is flagged as installed for this car.
	/// </summary>
	public void Label_set (){
		initialize();
		string TURBO;
		if(IsSetItem(16) || IsSetItem(17) || IsSetItem(28)){TURBO = "YES";}
		else {TURBO = "NO";}

			if(Values.car) {
			// The int cast truncates, e.g. 275.9 shows as 275.
			hp = ((int)drivetrain.maxPower).ToString();
			hpRev = drivetrain.maxPowerRPM.ToString();
			mass = rigidbody.mass.ToString ();
			torque = ((int)drivetrain.maxTorque).ToString();
			torqueRev = drivetrain.maxTorqueRPM.ToString();
			Cd = Values.car.GetComponent<AerodynamicResistance>().Cx.ToString();
			maxRpm = drivetrain.maxRPM.ToString();
			// The transmission enum name is shown as is, e.g. AWD.
			DrivingWheel = drivetrain.transmission.ToString();
			brake = axles.frontAxle.brakeFrictionTorque.ToString();
			gears = Values.car.GetComponent<MobileCarController>().maxGear.ToString();
			FrontGrip = axles.frontAxle.forwardGripFactor.ToString();
			RearGrip = axles.rearAxle.forwardGripFactor.ToString();
			shiftTime = drivetrain.shiftTime.ToString();
			// Gearbox mode comes from the controller's isManual flag and is appended in green
			// after the gear count.
			string gearboxMode = " (AUTO)";
				if (Values.car.GetComponent<MobileCarController>().isManual) {
					gearboxMode = " (Manual)";}
				gearboxMode = green+ gearboxMode + end_color;
		Label.text = white + "HP:" + end_color 
				+ orange + hp +"hp(" +hpRev +")" + end_color
				+white + " \nTorque: " + end_color
				+ orange + torque +"Nm(" +torqueRev +")" + end_color
				+white + " \nMax RPM: " + end_color
				+ orange + maxRpm+"rpm" + end_color 
				+white + " \nMass: " + end_color 
				+ orange + mass +"kg" + end_color
				+ white + " \nFront Grip: " + end_color
				+ orange + FrontGrip + end_color
				+ white + " \nRear Grip: " + end_color
						+ orange + RearGrip + end_color
						+ white + " \nGears: " + end_color 
				+ orange + gears + end_color + gearboxMode
				+ white + " \nCd: " + end_color 
						+ orange + Cd + end_color
						+ white + " \nDriving Wheel: " + end_color
						+ orange + DrivingWheel + end_color
						+ white + " \nBrake: " + end_color
						+ orange + brake + end_color
						+ white + " \nShift Time: " + end_color
						+ orange + shiftTime + "s" + end_color
						+ white + " \nTURBO: " + end_color 
						+ orange +TURBO+ end_color;
		}
	}
	
	/// <summary>
	/// Builds a two-column comparison of the current car and Values.car2, with the stat name in the
	/// middle. When i is 1, car2's values go on the left; any other i puts the current car on the
	/// left.
	/// </summary>
	public void Label_set2(int i){
		Drivetrain drivetrain2 = Values.car2.GetComponent<Drivetrain>();
		initialize();
			hp = ((int)drivetrain.maxPower).ToString();
			string hp2= ((int)drivetrain2.maxPower).ToString();
			hpRev = drivetrain.maxPowerRPM.ToString();
			string hpRev2= drivetrain2.maxPowerRPM.ToString();
			mass = rigidbody.mass.ToString ();
			string mass2 = Values.car2.GetComponent<Rigidbody>().mass.ToString ();
			torque = ((int)drivetrain.maxTorque).ToString();
			string torque2 =drivetrain2.maxTorque.ToString();
			torqueRev = drivetrain.maxTorqueRPM.ToString();
			string torqueRev2 = drivetrain2.maxTorqueRPM.ToString();
			Cd = Values.car.GetComponent<AerodynamicResistance>().Cx.ToString();
			string Cd2 = Values.car2.GetComponent<AerodynamicResistance>().Cx.ToString();
			maxRpm = drivetrain.maxRPM.ToString();
			string maxRpm2 = drivetrain2.maxRPM.ToString();
			DrivingWheel = drivetrain.transmission.ToString();
			string DrivingWheel2 = drivetrain2.transmission.ToString();
			gears = Values.car.GetComponent<MobileCarController>().maxGear.ToString();
			// Car2's gear count is its gear ratio array length minus two, e.g. 8 ratios show 6,
			// while the current car uses maxGear.
			string gears2 = (drivetrain2.gearRatios.Length-2).ToString();
			FrontGrip = axles.frontAxle.forwardGripFactor.ToString();
			RearGrip = axles.rearAxle.forwardGripFactor.ToString();
			string FrontGrip2 = Values.car2.GetComponent<Axles>().frontAxle.forwardGripFactor.ToString();
			string RearGrip2 = Values.car2.GetComponent<Axles>().rearAxle.forwardGripFactor.ToString();
			shiftTime = drivetrain.shiftTime.ToString();
			string shiftTime2 = drivetrain2.shiftTime.ToString();
			string namesHeader =  string.Empty;
			// Outside raceMode -2, i is flipped before use (0 becomes 1, anything else 0) and a
			// line of both player names is prepended, ordered like the columns.
			if(Values.raceMode != -2){
				if(i ==0)
					i = 1;
				else
					i = 0;
				if(i ==1)
					namesHeader = orange + Values.PlayerNameMultiCar2 + end_color +green+ " Player " +end_color +orange+ Values.PlayerName + end_color +"\n";
				else
					namesHeader = orange + Values.PlayerName + end_color +green+ " Player " +end_color +orange+ Values.PlayerNameMultiCar2 + end_color +"\n";
		}
		
		
		
		if(i ==1){
			Label.text = namesHeader
			+ orange+ hp2 +"("
				+hpRev2 +")"+ end_color + green + " HP "+ end_color +orange
				+  hp+"(" +hpRev +")" + end_color+"\n"
				+ orange + torque2 +"("
				+torqueRev2 +")"+ green +" Torque "+ end_color+orange + torque +"(" +torqueRev +")" + end_color+"\n"
				+ orange + maxRpm2+green + "   Max RPM   " + end_color +orange+ maxRpm+ end_color+"\n"
				+ orange + mass2+ green +"   Mass   "+ end_color + orange+ mass +"kg" + end_color+"\n"
				+ orange + FrontGrip2+green+"   Front Grip   "+ end_color + orange + FrontGrip + end_color+"\n"
				+ orange + RearGrip2+green+"   Rear Grip   "+ end_color +orange+ RearGrip + end_color+"\n"
				+ orange + gears2+ green+"   Gears   "+ end_color + orange + gears + end_color+"\n"
						+ orange + Cd2+ green+"   Cd   " + end_color+ orange + Cd + end_color+"\n"
						+ orange + DrivingWheel2+green+"   Driving Wheel   "+ end_color+orange+ DrivingWheel + end_color+"\n"
						+ orange + shiftTime2+green+"   Shift Time  "+ end_color +orange+ shiftTime+"s" + end_color;
		}
		else{
			Label.text = namesHeader
				+ orange+  hp+"(" +hpRev +")" + end_color +green + " HP "+ end_color + orange+  hp2 +"(" +hpRev2 +")"  + end_color+"\n"
				+ orange + torque +"(" +torqueRev +")"+green +" Torque "+ end_color+ orange + torque2 +"(" +torqueRev2 +")" + end_color+"\n"
				+ orange + maxRpm +green + "   Max RPM   " + end_color +orange+ maxRpm2 + end_color+"\n"
				+ orange + mass +green +"   Mass   "+ end_color
						+ orange+ mass2 + end_color+"\n"
				+ orange + FrontGrip +green+"   Front Grip   " +end_color+ orange + FrontGrip2 + end_color+"\n"
					+ orange + RearGrip +green+"   Rear Grip   " +end_color+orange+ RearGrip2 + end_color+"\n"
					+ orange + gears + green+"   Gears   "+ end_color+ orange + gears2 + end_color+"\n"
						+ orange + Cd+ green+"   Cd   " +end_color+ orange + Cd2 + end_color+"\n"
						+ orange + DrivingWheel+green+"   Driving Wheel   "+ end_color +orange+ DrivingWheel2  + end_color+"\n"
							+ orange +shiftTime+"s" +green+"   Shift Time  "+ end_color + orange+ shiftTime2 +"s" + end_color;
		}
	}
	
	/// <summary>
	/// Takes a shop button whose name parses as an int; int.Parse throws otherwise. A non-zero name
	/// previews that item: inputs are reset, filled from the table below and shown against current
	/// values. Name 0 applies the item remembered in the itemIndex field.
	/// </summary>
	public void update_label(GameObject parent){
		// This local shadows the field; the field is written only in the preview branch.
		int itemIndex = int.Parse(parent.name);
		if(itemIndex !=0)
			setAllZero();
		
		// Items 1 to 9 are engines with absolute values: power, peak torque and peak power RPMs,
		// torque, max RPM, price and engine mass.
		if(itemIndex == 1){
			hpInput=150f;maxTorqueRPMInput= 4100f; torqueInput=220f;maxPowerRpmInptut= 5900; maxRpmInput = 8000f; price = 5000f;EngineMassInput = 140f;}
		else if(itemIndex == 2) {
			hpInput=190f;maxTorqueRPMInput= 4100f; torqueInput=300f;maxPowerRpmInptut= 5900; maxRpmInput = 8000f;price = 10000f; EngineMassInput = 150f;}
		else if(itemIndex == 3) {
			hpInput=240f;maxTorqueRPMInput= 4500f; torqueInput=310f;maxPowerRpmInptut= 6800; maxRpmInput = 8000f; price = 15000f; EngineMassInput = 170f;}
		else if(itemIndex == 4) {
			hpInput=280f;maxTorqueRPMInput= 4700f; torqueInput=350f;maxPowerRpmInptut= 6300; maxRpmInput = 8000f;price = 25000f; EngineMassInput = 180f;}
		else if(itemIndex == 5) {
			hpInput=360f;maxTorqueRPMInput= 3400f; torqueInput=500f;maxPowerRpmInptut= 6300; maxRpmInput = 8000f; price = 40000f; EngineMassInput = 225f;}
		else if(itemIndex == 6) {
			hpInput=415f;maxTorqueRPMInput= 4000f; torqueInput=430f;maxPowerRpmInptut= 7000; maxRpmInput = 8000f;price = 50000f; EngineMassInput = 220f;}
		else if(itemIndex == 7) {
			hpInput=500f;maxTorqueRPMInput= 5600f; torqueInput=620f;maxPowerRpmInptut= 7000; maxRpmInput = 8000f; price = 60000f;EngineMassInput = 330f;}
		else if(itemIndex == 8) {
			hpInput=580f;maxTorqueRPMInput= 5000f; torqueInput=680f;maxPowerRpmInptut= 7000; maxRpmInput = 8000f; price = 80000f;EngineMassInput = 350f;}
		else if(itemIndex == 9) {
			hpInput=612f;maxTorqueRPMInput= 3500f; torqueInput=1000f;maxPowerRpmInptut= 7000; maxRpmInput = 8000f;price = 100000f; EngineMassInput = 280f;}
		
		
		else if(itemIndex == 10) {
			// Items 10 to 15 are gearboxes: gear count, manual (1) or automatic (0), shift time
			// and drive layout.
			gearsInput = 5; IsManualInput = 1f; shiftTimeInput = 0; TDR = "TRWD"; price = 3000f;}
		else if(itemIndex == 11) {
			gearsInput = 6; IsManualInput = 1f; shiftTimeInput = 0; TDR = "TRWD"; price = 4000f;}
		else if(itemIndex == 12) {
			gearsInput = 6; IsManualInput = 0f; shiftTimeInput = 0; TDR = "TFWD"; price = 5000f;}
		else if(itemIndex == 13) {
			gearsInput = 7; IsManualInput = 0f; shiftTimeInput = 0.15f;TDR = "TAWD";  price = 7000f;}
		else if(itemIndex == 14) {
			gearsInput = 7; IsManualInput = 0f; shiftTimeInput = 0.10f;TDR = "TAWD";  price = 10000f;}
		else if(itemIndex == 15) {
			gearsInput = 6; IsManualInput = 1f; shiftTimeInput = 0; TDR = "TAWD"; price = 5000f;}
		
		

		else if(itemIndex == 16) {
			// Item 16, one of the three TURBO items. If it is already fitted, power, torque and
			// price stay zero from setAllZero, so confirming leaves power, torque and money
			// unchanged. Otherwise the gain of another fitted TURBO item is divided out first,
			// then +10% power and +20% torque are added.
			if(IsSetItem(16)) {hpInput = 0f;torqueInput = 0f;}
			else{
				price = 3000f;  
			if(IsSetItem(17)){
				// Undo item 17's +20%/+30%, e.g. 300 hp / 1.2 = 250, +10% = 275; 390 Nm / 1.3 =
				// 300, +20% = 360.
				float hp = drivetrain.maxPower /1.2f;
				float torque = drivetrain.maxTorque /1.3f;
				hpInput = Mathf.Round((hp*10f/100f)+hp);
				torqueInput = Mathf.Round((torque*20/100f)+torque);
			}
			else if(IsSetItem(28)){
				// Undo item 28's +30%/+40% the same way.
				float hp = drivetrain.maxPower /1.3f;
				float torque = drivetrain.maxTorque /1.4f;
				hpInput = Mathf.Round((hp*10f/100f)+hp);
				torqueInput = Mathf.Round((torque*20/100f)+torque);
			}
			else{
				// With no TURBO item fitted the gain applies to the current values and is not
				// rounded.
				hpInput = (drivetrain.maxPower*10f/100f) + drivetrain.maxPower;
				torqueInput = (drivetrain.maxTorque*20f/100f) + drivetrain.maxTorque;}
			}
		
		}
		else if(itemIndex == 17) {
			// Item 17 uses the same scheme with +20% power and +30% torque, first dividing out
			// item 16 (1.1, 1.2) or item 28 (1.3, 1.4).
			if(IsSetItem(17)) {hpInput = 0f;torqueInput = 0f;}
			else{
				price = 6000f;
				if(IsSetItem(16)){
					float hp = drivetrain.maxPower /1.1f;
					float torque = drivetrain.maxTorque /1.2f;
					hpInput = Mathf.Round((hp*20f/100f)+hp);
					torqueInput = Mathf.Round((torque*30/100f)+torque);
				}
				else if(IsSetItem(28)){
					float hp = drivetrain.maxPower /1.3f;
					float torque = drivetrain.maxTorque /1.4f;
					hpInput = Mathf.Round((hp*20f/100f)+hp);
					torqueInput = Mathf.Round((torque*30/100f)+torque);
				}
				else{
					hpInput = (drivetrain.maxPower*20f/100f) + drivetrain.maxPower;
					torqueInput = (drivetrain.maxTorque*30f/100f) + drivetrain.maxTorque;}
		
			}
		}
		else if(itemIndex == 18){price = 3000f;FGInput = 1.2f;}
		
		else if(itemIndex == 19){price = 3000f;RGInput = 1.2f;}
		
		else if(itemIndex == 20){RGInput = 1.2f;FGInput = 1.2f; price = 6000f;}
		
		else if(itemIndex == 21){ FGInput = 1.5f ; price = 5000f;}
		
		else if(itemIndex == 22){ RGInput = 1.5f ; price = 5000f;}
		
		else if(itemIndex == 23){ RGInput = 1.5f ; FGInput = 1.5f; price = 10000f;}
		
		
		else if(itemIndex == 24){
			// Item 24 adds 3% power and 7% torque to current values, e.g. 200 hp becomes 206;
			// re-selecting it once fitted gives no change.
			if(IsSetItem(24)) {hpInput = 0f;torqueInput = 0f;}
			else{
		price = 1500f;
		float hp =drivetrain.maxPower ;
		float torque = drivetrain.maxTorque ;
		hpInput = Mathf.Round((hp*3/100f)+hp);
		torqueInput = Mathf.Round((torque*7/100f)+torque);
			}
		}
		else if(itemIndex == 25){
			// Item 25 adds 5% power and 10% torque scaled by level, which depends on the fitted
			// TURBO item: 1.2 for 16, 1.3 for 17, 1.4 for 28. E.g. with item 16 and 300 hp:
			// 1.2*300*5/100 = 18, giving 318.
			if(IsSetItem(25)) {hpInput = 0f;torqueInput = 0f;}
			else{
		price = 4000f;
				float level = 1f;
				if(IsSetItem(16)){level = 1.2f;}
				else if(IsSetItem(17)){level = 1.3f;}
				else if(IsSetItem(28)){level = 1.4f;}
				float hp =drivetrain.maxPower ;
				float torque = drivetrain.maxTorque ;
				hpInput = Mathf.Round((level*hp*5/100f)+hp);
				torqueInput = Mathf.Round((level*torque*10/100f)+torque);
			}
		}
		else if(itemIndex == 26){price = 5000f;brakeInput = 3000;}
		
		else if(itemIndex == 27){
			// Item 27 adds 5% power and torque times level 1.04, 1.1 or 1.12 for items 16, 17 or
			// 28, else 1.
			if(IsSetItem(27)) {hpInput = 0f;torqueInput = 0f;}
			else{
				price = 5000f;
				float level = 1;
				if(IsSetItem(16)){level = 1.04f;}
				else if(IsSetItem(17)){level = 1.1f;}
				else if(IsSetItem(28)){level = 1.12f;}
			float hp =drivetrain.maxPower ;
			float torque = drivetrain.maxTorque ;
			hpInput = Mathf.Round((level*hp*5/100f)+hp);
			torqueInput = Mathf.Round((level*torque*5/100f)+torque);

			}
		}
		else if(itemIndex == 28){
			// Item 28 adds 30% power and 40% torque, first dividing out the gain of item 16 or 17.
			if(IsSetItem(28)) {hpInput = 0f;torqueInput = 0f;}
			else{
				price = 50000f;
				if(IsSetItem(16)){
					float hp = drivetrain.maxPower /1.1f;
					float torque = drivetrain.maxTorque /1.2f;
					hpInput = Mathf.Round((hp*30f/100f)+hp);
					torqueInput = Mathf.Round((torque*40/100f)+torque);
				}
				else if(IsSetItem(17)){
					float hp = drivetrain.maxPower /1.2f;
					float torque = drivetrain.maxTorque /1.3f;
					hpInput = Mathf.Round((hp*30f/100f)+hp);
					torqueInput = Mathf.Round((torque*40/100f)+torque);
				}
				else{
					hpInput = (drivetrain.maxPower*30f/100f) + drivetrain.maxPower;
					torqueInput = (drivetrain.maxTorque*40f/100f) + drivetrain.maxTorque;}
			}
		}
		
		

		
		
		
		
			
	// Confirm path: goes on when the price is affordable or MenuControl reports the item as
	// already bought, then applies the OIndex rule.
	if(itemIndex ==0) {
			if(price <= Values.money || MenuC.isBought(this.itemIndex)){
			// OIndex is read per car from PlayerPrefs.
			int Oindex = PlayerPrefs.GetInt("OIndex"+Values.CurrentCarIndex);
			// Items 7 to 9 pass only when OIndex is above 11. Other items always pass.
			if((Oindex <= 11 && this.itemIndex !=7 && this.itemIndex !=8 && this.itemIndex !=9) 
				|| Oindex >11){ 
				
				
				// Power is capped at 1600 and torque at 2000 before being written and saved under
				// keys ending in the car index.
				if(hpInput !=0f){
					if(hpInput > 1600f) hpInput = 1600f;
					drivetrain.maxPower = hpInput;
					PlayerPrefs.SetFloat("maxPower"+Values.CurrentCarIndex,drivetrain.maxPower);
				}
				if(torqueInput !=0f){
					if(torqueInput > 2000f) torqueInput = 2000f;
					drivetrain.maxTorque = torqueInput;
					PlayerPrefs.SetFloat("maxTorque"+Values.CurrentCarIndex,drivetrain.maxTorque);
				}
				if(maxPowerRpmInptut !=0f){drivetrain.maxPowerRPM = maxPowerRpmInptut;
					PlayerPrefs.SetFloat("maxPowerRPM"+Values.CurrentCarIndex,drivetrain.maxPowerRPM);
				}
				if(maxTorqueRPMInput !=0f){drivetrain.maxTorqueRPM = maxTorqueRPMInput;
					PlayerPrefs.SetFloat("maxTorqueRPM"+Values.CurrentCarIndex,drivetrain.maxTorqueRPM);
				}
				
				
				
				// A grip change also calls setCar.SetWheelScale on the car after saving.
				if(FGInput !=0f){ axles.frontAxle.forwardGripFactor = FGInput;PlayerPrefs.SetFloat("FforwardGripFactor"+Values.CurrentCarIndex,FGInput);setCar.SetWheelScale(Values.car);}
				if(RGInput !=0f){ axles.rearAxle.forwardGripFactor = RGInput; PlayerPrefs.SetFloat("GforwardGripFactor"+Values.CurrentCarIndex,RGInput);setCar.SetWheelScale(Values.car);}
				
				// Body mass shifts by the new engine's mass minus the old one, e.g. 1400 kg with a
				// 150 kg engine replaced by 225 kg gives 1475 kg. The preview fills
				// EngineMassInput with the current engine mass for non-engine items, so they
				// arrive here with a zero difference and only re-save both masses.
				if(EngineMassInput !=0f){
					Values.car.GetComponent<Rigidbody>().mass =Values.car.GetComponent<Rigidbody>().mass + (EngineMassInput - drivetrain.EngineMass);
					drivetrain.EngineMass = EngineMassInput;
					PlayerPrefs.SetFloat("CarMass"+Values.CurrentCarIndex,Values.car.GetComponent<Rigidbody>().mass);
					PlayerPrefs.SetFloat("EngineMass"+Values.CurrentCarIndex,drivetrain.EngineMass);
				}
				// Brake torque goes to the front axle.
				if(brakeInput != 0f){
					axles.frontAxle.brakeFrictionTorque =brakeInput;
					PlayerPrefs.SetFloat("brake"+Values.CurrentCarIndex,brakeInput);
				}
				
				
				//MIN MAX_VALUES
				Mathf.Clamp(drivetrain.maxPowerRPM,(drivetrain.maxTorqueRPM + (drivetrain.maxTorqueRPM * 0.25f)),drivetrain.maxRPM);
				Mathf.Clamp(drivetrain.maxTorqueRPM,500f,(drivetrain.maxPowerRPM - (drivetrain.maxPowerRPM * 0.25f)));
				Mathf.Clamp(drivetrain.maxPower,10f,drivetrain.maxTorque);
				Mathf.Clamp(drivetrain.maxTorque,drivetrain.maxPower, (drivetrain.maxPower * 8f));

				// Gearbox items only: apply and save drive layout, manual flag, gear count and
				// shift time; only AWD also writes the DW key.
				if(gearsInput !=0f){
					if(TDR != string.Empty){
						PlayerPrefs.SetString("TDR"+Values.CurrentCarIndex,TDR);
						if(TDR == "TAWD") {
							drivetrain.transmission = Drivetrain.Transmissions.AWD;
							PlayerPrefs.SetString("DW"+Values.CurrentCarIndex,"AWD");
						}
						else if(TDR == "TRWD") drivetrain.transmission = Drivetrain.Transmissions.RWD;
						else drivetrain.transmission = Drivetrain.Transmissions.FWD;
					}
					PlayerPrefs.SetInt("IsManual"+Values.CurrentCarIndex, (int)IsManualInput);
					if(IsManualInput == 1f){Values.car.GetComponent<MobileCarController>().isManual = true;}
					else {Values.car.GetComponent<MobileCarController>().isManual = false;}
					Values.car.GetComponent<MobileCarController>().maxGear = (int)gearsInput;
					PlayerPrefs.SetInt("MaxGear"+Values.CurrentCarIndex, (int)gearsInput);
					PlayerPrefs.SetFloat("ShiftTime"+Values.CurrentCarIndex,shiftTimeInput);
					drivetrain.shiftTime =shiftTimeInput;
				}
				// After the values are written: record the installed flag and reapply the
				// transmission. externalMultiplier becomes the new power over the original power
				// (e.g. 330 / 300 = 1.1). Then the drivetrain's derived values are recomputed and
				// the stats label is refreshed.
				SetItem(this.itemIndex);
				drivetrain.SetTransmission(drivetrain.transmission);
				drivetrain.externalMultiplier = drivetrain.maxPower/drivetrain.originalMaxPower;
				drivetrain.CalcIdleThrottle();
				
				drivetrain.CalcClutchTorque();
				drivetrain.CalcValues(1f, false);
				Label_set();
				
				if(!MenuC.isBought(this.itemIndex))	//only when bought first time
					Values.UpdateMoney(-price);
				// MenuControl records the purchase for this button, then the pending inputs are
				// cleared.
				MenuC.BuyItem(parent);
				
				setAllZero();
			}
			else {
				// OkButtonIndex selects the message NotEnoughMoney shows: 0 here for lack of
				// money, 4 below for the OIndex rule.
				Values.OkButtonIndex = 0;
				MainC.NotEnoughMoney();
			}
		}
			else {
				
				Values.OkButtonIndex = 4;
				MainC.NotEnoughMoney();
			}
	}
		else {
			// Preview path: remember the item so the confirm call knows what to buy.
			this.itemIndex = itemIndex;
			
			float hp = drivetrain.maxPower;
			float hpRev = drivetrain.maxPowerRPM;
			float maxRpm = drivetrain.maxRPM;
			// Mass without the engine, so the preview can put the new engine's mass in its place.
			float mass = rigidbody.mass - drivetrain.EngineMass;
			float torque = drivetrain.maxTorque;
			float torqueRev = drivetrain.maxTorqueRPM;
			float Cd = Values.car.GetComponent<AerodynamicResistance>().Cx;
			DrivingWheel = drivetrain.transmission.ToString();
			int gears = Values.car.GetComponent<MobileCarController>().maxGear;
			float FrontGrip = axles.frontAxle.forwardGripFactor;
			float RearGrip = axles.rearAxle.forwardGripFactor;
			float shiftTime = drivetrain.shiftTime;
			float brakeTorque = axles.frontAxle.brakeFrictionTorque; 
			// With no engine chosen this makes the mass change zero; the next preview's setAllZero
			// clears it again.
			if(EngineMassInput == 0f) EngineMassInput = drivetrain.EngineMass;
			// Each chooseColor call shows the signed change from the current to the pending value,
			// or an empty colour pair when that input is zero.
			string c_hp = chooseColor (hpInput,hp);
			string c_torque = chooseColor (torqueInput,torque);
			string c_maxRpm = chooseColor (maxRpmInput,maxRpm);
			// E.g. a 1250 kg body with a 225 kg engine replacing a 150 kg one compares 1325 with
			// 1250 and shows (+75).
			string c_mass = chooseColor (mass+(EngineMassInput- drivetrain.EngineMass),mass);
			string c_FrontGrip = chooseColor (FGInput,FrontGrip);
			string c_brake = chooseColor ( brakeInput,brakeTorque);
			string c_RearGrip = chooseColor (RGInput,RearGrip);
			// A gearbox item previews its own mode; any other item shows the car's.
			string gearboxMode = " (AUTO)"; if(gearsInput != 0f ? IsManualInput == 1f : Values.car.GetComponent<MobileCarController>().isManual){gearboxMode = " (Manual)";}
			// The mode text follows the gear count's change column.
			string c_gears = chooseColor (gearsInput,gears) + green + " "+ gearboxMode +end_color;  
			string c_Cd = chooseColor (CdInput,Cd);
			string c_shiftTime = chooseColor (shiftTimeInput,shiftTime);
			
			// to update live prints
			Label.text = white + "HP:" + end_color
				+ orange +hp+"hp " + end_color + c_hp 
					+ white + "\nTorque:" + end_color 
					+ orange + torque + "Nm " + end_color + c_torque 
					+ white + "\nMaxRPM: " + end_color
					+ orange + maxRpm +"   " + end_color + c_maxRpm
				+ white + " \nMass: " + end_color 
					+ orange + (mass+ drivetrain.EngineMass) + "kg" + end_color + c_mass
					+ white + " \nFront Grip: " + end_color
					+ orange + FrontGrip + end_color
					+c_FrontGrip
			     	+ white + " \nRear Grip: " + end_color 
					+ orange + RearGrip + end_color + c_RearGrip
				+ white + " \nGears: " + end_color 
			     	+ orange + gears + end_color + c_gears 
			     	+ white + " \nCd: " + end_color 
			     	+ orange + Cd + end_color + c_Cd 
			     	+ white + " \nDriving Wheel: " + end_color 
					+ orange + DrivingWheel + end_color
					+ white + " \nBrake: " + end_color 
					+ orange + brake + end_color + c_brake
					+ white + " \nShift Time: " + end_color 
			     	+ orange + shiftTime + "s" + end_color + c_shiftTime; 
					
		}
		
		
	}
	
	/// <summary>
	/// Resets each pending input and the price to zero, the no-change value; TDR and IsManualInput
	/// are not touched.
	/// </summary>
	public void setAllZero(){
		hpInput = 0f;
		torqueInput = 0f;
		massInput = 0f;
		FGInput = 0f;
		RGInput = 0f;
		gearsInput = 0f;
		CdInput = 0f;
		shiftTimeInput = 0f;
		maxRpmInput = 0f;
		maxTorqueRPMInput = 0f;
		maxPowerRpmInptut = 0f;
		price = 0f;
		EngineMassInput = 0f;
		brakeInput = 0f;
	}
	
	/// <summary>
	/// Returns the coloured change text for one stat. When input is zero it returns nothing
	/// visible; otherwise it shows input minus org in brackets, red when lower and green when equal
	/// or higher. E.g. 190 against 150 gives green (+40), 140 against 150 gives red (-10), and
	/// equal values give only the tags.
	/// </summary>
	private string chooseColor(float input, float org){
		string color = string.Empty;
		if(input !=0f){
		float value = input - org;
		string value_str = string.Empty;
				if(value <0){ value_str = "("+value.ToString()+")" + end_color;}
				else if(value >0) {value_str = "(+"+ value.ToString()+ ")"+ end_color;}
				else {value_str = end_color;}

			if(org > input)	color = red + value_str;
			else color =  green +value_str; 
		}
		else{
			color = orange + end_color;
		}
		return color;
	}

	/// <summary>
	/// Writes the race result into this object's UILabel; a positive timeDiff means the player
	/// finished first.
	/// </summary>
	public void ShowResult(float car1FinisthTime,float car2FinisthTime, float timeTo100,float timeTo500,float maxSpeed1, bool updateResalt, float timeTo200){ 
		float timeDiff = 0f;
		print("car1 f time  "+car1FinisthTime + "   car2 time f "+ car2FinisthTime);
		// Against another player (raceMode not -2), the gap is to Values.TimeMultiRaceCarFinish,
		// and a zero there counts as a gap of 1, a win. Against car2, the gap is car2's time minus
		// the player's, or zero if car2 has not finished, which also counts as a win.
		if(Values.raceMode != -2){
			timeDiff = Values.TimeMultiRaceCarFinish - car1FinisthTime;
			if(Values.TimeMultiRaceCarFinish == 0f){timeDiff = 1f;}
		}
		else{
			timeDiff = car2FinisthTime - car1FinisthTime;
			if(!Values.car2Finished)
				timeDiff = 0f;
		}
		print(timeDiff);
		// A first display swaps any TypewriterEffect for a new one at 500 characters per second so
		// the text is typed out; updates with updateResalt true leave the effect alone.
		if(!updateResalt){
			if(GetComponent<TypewriterEffect>())
				Destroy(GetComponent<TypewriterEffect>());
			gameObject.AddComponent<TypewriterEffect>().charsPerSecond = 500;
		}
		
		string result = string.Empty;
		bool won = false;
		string dtime = string.Empty;
		// E.g. player 12.30 s and car2 12.85 s give +0.55 and #1. "F" prints fixed-point with the
		// culture's default decimals, and a zero gap shows no bracket.
		if(timeDiff >0f) { dtime = orange + "(" + end_color+green+"+"
			+ timeDiff.ToString("F") + end_color+orange+ ")"+ end_color;won = true;}
		else if(timeDiff <0f){ dtime = red + "(" + timeDiff.ToString("F") + ")" + end_color; won = false;}
		else if(timeDiff == 0f){
			dtime = string.Empty; won = true;}

		string moneyLose_win = string.Empty;
		if(won){
			result = green + "#1" + end_color;
			// C0 formats the money as currency with no decimals in the current culture.
			moneyLose_win = green + "+ " + Values.MoneyIfWin.ToString("C0") + end_color;
		}
		else{
			result = red + "#2" + end_color;
			moneyLose_win = red +"- "+ Values.MoneyIfLose.ToString("C0") +end_color;
		}
		string time200 = string.Empty;
		// The 100-200 km/h line appears only when that time was measured (above zero); in
		// multiplayer it sits beside the other car's time.
		if(timeTo200 > 0f){
			if(Values.raceMode == -2)
				time200 = white+"\n(100-200)km/h: " + end_color + orange+ timeTo200.ToString("F") + "s" + end_color;
			else
				time200 = "\n" + orange + timeTo200.ToString("F") + end_color + white + " (100-200)km/h " + end_color
					+ orange + Values.MultiRaceCar200km.ToString("F") + end_color;
		}
		if(Values.raceMode == -2){
		GetComponent<UILabel>().text = moneyLose_win + "\n"+result+white+"\n Time: "+ end_color + orange+ car1FinisthTime.ToString("F")  +dtime+ "s" + end_color +white+ "\n(0-500)m: "+ end_color + orange+ timeTo500.ToString("F") + "s" + end_color + white+ "\n(0-100)km/h: " + end_color +orange + timeTo100.ToString("F")+ "s" + end_color + time200 + white+"\nMax Speed: " +end_color +orange+ ((int)maxSpeed1).ToString() + "km/h"+ end_color; 
		}
		else GetComponent<UILabel>().text = moneyLose_win + "\n"+result + orange +"\n"+ Values.PlayerName + end_color
									+ white + " VS "+ end_color +orange + Values.PlayerNameMultiCar2+
							  end_color+"\n"+ orange + car1FinisthTime.ToString("F") + end_color + white +" Time(s) "+end_color
									+ orange + Values.TimeMultiRaceCarFinish.ToString("F") +end_color+"\n"
									+ orange + timeTo500.ToString("F") + "s" + end_color+white+" (0-500)m "+end_color
									+ orange + Values.MultiRaceCar500km.ToString("F") +"s" + end_color+"\n"
                                                                        + orange + timeTo100.ToString("F") + end_color +white+" (0-100)km/h "+end_color 
									+ orange+ Values.MultiRaceCar100km.ToString("F")+end_color
									+ time200 + "\n"
									+ orange + (int)maxSpeed1 + end_color + white + " Max Speed(km/h) "+end_color
									+ orange + (int)Values.MultiRaceCarMaxSpeed +end_color;
	
	}

	/// <summary>
	/// Clears the installed flags of items 16, 17, 24, 25, 27 and 28 for the current car under two
	/// key forms. One is the isSet key; the other is the item number, an underscore and the car
	/// index. SetItem calls it when an engine is bought, so these add-ons do not carry over.
	/// </summary>
	public void newEngine(){
		PlayerPrefs.SetInt("isSet"+16+"Car"+Values.CurrentCarIndex,0);		
		PlayerPrefs.SetInt("isSet"+17+"Car"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt("isSet"+24+"Car"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt("isSet"+25+"Car"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt("isSet"+27+"Car"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt("isSet"+28+"Car"+Values.CurrentCarIndex,0);

		PlayerPrefs.SetInt(string.Empty+16+"_"+Values.CurrentCarIndex,0);	
		PlayerPrefs.SetInt(string.Empty+17+"_"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt(string.Empty+28+"_"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt(string.Empty+27+"_"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt(string.Empty+24+"_"+Values.CurrentCarIndex,0);
		PlayerPrefs.SetInt(string.Empty+25+"_"+Values.CurrentCarIndex,0);
	}

	/// <summary>
	/// Records an installed item for the current car. Items 1-9, 10-15 and 18-23 are exclusive
	/// groups: the chosen one gets 1 and the rest of its group 0. Items 16, 17 and 28 are exclusive
	/// as well and refresh MenuControl's items afterwards. Items 24 to 27 are set alone and are
	/// cleared only by newEngine, and any other number writes nothing.
	/// </summary>
	void SetItem(int itemIndex){
		if(itemIndex > 0 && itemIndex < 10){
			newEngine();
			for(int i = 1; i <= 9 ; i ++){
				if(itemIndex == i){
					PlayerPrefs.SetInt("isSet" + i + "Car" + Values.CurrentCarIndex, 1);
				}
				else
					PlayerPrefs.SetInt("isSet" + i + "Car" + Values.CurrentCarIndex, 0);
			}
				
		}
		else if(itemIndex > 9 && itemIndex <16){
			for(int i = 10; i <= 15 ;i++){
				if(itemIndex == i){
					PlayerPrefs.SetInt("isSet" + i + "Car" + Values.CurrentCarIndex, 1);
				}
				else
					PlayerPrefs.SetInt("isSet" + i + "Car" + Values.CurrentCarIndex, 0);
			}
		} 
		else if(itemIndex >17 && itemIndex < 24){
			for(int i = 18; i <= 23 ;i++){
				if(itemIndex == i){
					PlayerPrefs.SetInt("isSet" + i + "Car" + Values.CurrentCarIndex, 1);}
				else
					PlayerPrefs.SetInt("isSet" + i + "Car" + Values.CurrentCarIndex, 0);
			}
		}
		else if(itemIndex == 16 || itemIndex == 17 || itemIndex == 28){
			 
			if(itemIndex == 16){
				PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 1);
				PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
				PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
			}
			else if(itemIndex == 17){
				PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 1);
				PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
				PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 0);
			}
			else if(itemIndex == 28){
				PlayerPrefs.SetInt("isSet" + 17 + "Car" + Values.CurrentCarIndex, 0);
				PlayerPrefs.SetInt("isSet" + 16 + "Car" + Values.CurrentCarIndex, 0);
				PlayerPrefs.SetInt("isSet" + 28 + "Car" + Values.CurrentCarIndex, 1);
			}
			
			MenuC.updateAlliTemes();
		}
		else if(itemIndex == 24){
			PlayerPrefs.SetInt("isSet" + 24 + "Car" + Values.CurrentCarIndex, 1);
		}
		else if(itemIndex == 25){
			PlayerPrefs.SetInt("isSet" + 25 + "Car" + Values.CurrentCarIndex, 1);
		}
		else if(itemIndex == 26){
			PlayerPrefs.SetInt("isSet" + 26 + "Car" + Values.CurrentCarIndex, 1);
		}
		else if(itemIndex == 27){
			PlayerPrefs.SetInt("isSet" + 27 + "Car" + Values.CurrentCarIndex, 1);
		}
	}
	
	/// <summary>
	/// Reads an item's installed flag for the current car; a missing key counts as not installed.
	/// </summary>
	public bool IsSetItem(int itemIndex){ 
		int IsSet = PlayerPrefs.GetInt("isSet"+itemIndex+"Car"+Values.CurrentCarIndex,0);
		if(IsSet == 1){return true;}
		return false;
	}
}
