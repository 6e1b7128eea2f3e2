/*
 * Binds tuning and shop UI controls (scroll bars, toggles, labels, sprites) to the current car's
 * Drivetrain, Axles, MobileCarController and CarDynamics components, and saves some choices to
 * PlayerPrefs under keys that end in Values.CurrentCarIndex. updateReference caches those
 * components from Values.car, then initilize copies the car's values into the bars and toggles.
 * The slider and toggle callbacks go the other way: they scale a bar value from 0 to 1 into a gear
 * ratio, suspension travel, spring rate or camber and refresh the label. Item selection keeps
 * state in SelectedItem across calls to Check and BuyItem, and purchase flags use keys of the form
 * "itemId_carIndex".
 */
using UnityEngine;

public class MenuControl : MonoBehaviour {
	/// <summary>
	/// SetBars fills bars 0–6 from gearRatios[i + 2] and bar 8 from the final drive ratio, and
	/// deactivates bar 7.
	/// </summary>
	public GameObject[] gears;
	/// <summary>
	/// initilize replaces this array, and SetBars then fills it with each bar's "Percent" child, so
	/// any Inspector assignment is lost and index 7 stays null.
	/// </summary>
	public GameObject[] labels;//value labels for gears
	/// <summary>
	/// Indices 0–5 are front/rear travel, front/rear stiffness and front/rear camber; index 6 is
	/// steering sensitivity.
	/// </summary>
	public GameObject[] sBars;
	public GameObject[] sLabels;//value labels for suspensions

	private GameObject car;
	private Drivetrain dr;
	private MobileCarController MB;
	/// <summary>
	/// These three drive toggles are shown or hidden according to the unlock string saved under
	/// "TDR" plus the car index.
	/// </summary>
	public GameObject awd;
	public GameObject rwd;
	public GameObject fwd;
	public GameObject TCS;
	public GameObject ABS;
	public GameObject ESP;
	private CarDynamics carDynamics;
	private Axles axles;
	/// <summary>
	/// Hidden while HideElements isolates a single suspension bar, and shown again by ShowAll.
	/// </summary>
	public GameObject Forhide;
	private SetText ST;
	public GameObject CarCharac;
	// suspention
	public GameObject[] tunning_menu;
	public GameObject shadow;
	public GameObject prev_shadow;
	public GameObject[] labels3;

	//Buy
	public GameObject buyButton;
	/// <summary>
	/// The last item chosen in Check whose name parses to a nonzero id; BuyItem acts on it.
	/// </summary>
	public GameObject SelectedItem;
	public GameObject[] moneyLabel;

	//Item scrolls
	public GameObject engines;
	public GameObject tranmissions;
	public GameObject other;

	/// <summary>
	/// Gear ratio scale, so a full bar gives 5.0 and a bar at 0.5 gives 2.50.
	/// </summary>
	private float coff = 5.0f;
	/// <summary>
	/// Travel scale, so a full bar gives 0.3.
	/// </summary>
	private float coff_suspention=0.3f;
	void Start()
	{
		initilize();

	}

	/// <summary>
	/// dr, ST, carDynamics, axles and MB stay null until this runs with a car set, so it must run
	/// before any setter below is called.
	/// </summary>
	public void updateReference()
	{
		car = Values.car;
		if (car)
		{
			dr = car.GetComponent<Drivetrain> ();
			ST = CarCharac.GetComponent<SetText>();
			carDynamics = Values.car.GetComponent<CarDynamics> ();
			axles = Values.car.GetComponent<Axles> ();
			MB = Values.car.GetComponent<MobileCarController> ();
		}
		if (car)
		{
			initilize ();
		}
	}

	/// <summary>
	/// Every child of the three item containers must carry an isBought component, or GetComponent
	/// returns null and the call throws.
	/// </summary>
	public void updateAlliTemes()
	{

		foreach (Transform child in engines.transform) {
			child.GetComponent<isBought>().updateStat();
		}		
		foreach (Transform child in tranmissions.transform) {
			child.GetComponent<isBought>().updateStat();
		}		
		foreach (Transform child in other.transform) {
			child.GetComponent<isBought>().updateStat();
		}
	}

	/// <summary>
	/// With "TAWD" all three toggles show, and the first one switched on (AWD, then RWD, then FWD)
	/// is applied through SetTransmission and saved under "DW". If none is on, the current
	/// transmission is kept. The other unlock states force RWD or FWD without calling
	/// SetTransmission or saving.
	/// </summary>
	public void SetDrivingWheel() {		
		if(PlayerPrefs.GetString("TDR"+Values.CurrentCarIndex)=="TAWD")
		{
			awd.SetActive(true);
			rwd.SetActive(true);
			fwd.SetActive(true);
			bool awd_ = awd.GetComponent<UIToggle>().value;
			bool rwd_ = rwd.GetComponent<UIToggle>().value;
			bool fwd_ = fwd.GetComponent<UIToggle>().value;
			if (awd_) {dr.transmission = Drivetrain.Transmissions.AWD;}
			else if (rwd_) {dr.transmission = Drivetrain.Transmissions.RWD;}
			else if (fwd_) {dr.transmission = Drivetrain.Transmissions.FWD;}
			dr.SetTransmission(dr.transmission);	
			PlayerPrefs.SetString("DW"+Values.CurrentCarIndex,dr.transmission.ToString());
			PlayerPrefs.SetString("TDR"+Values.CurrentCarIndex,"TAWD");
		}
		else if(PlayerPrefs.GetString("TDR"+Values.CurrentCarIndex)=="TRWD")
		{
			dr.transmission = Drivetrain.Transmissions.RWD;
			awd.SetActive(false);
			rwd.SetActive(true);
			fwd.SetActive(false);			
		}
		else
		{
			dr.transmission = Drivetrain.Transmissions.FWD;
			awd.SetActive(false);
			rwd.SetActive(false);
			fwd.SetActive(true);			
		}
	}

	/// <summary>
	/// Copies the three toggles into MB and saves each one as 1 or 0 under its name plus the car
	/// index.
	/// </summary>
	public void UpdateTogle()
	{
		bool ABS_ = ABS.GetComponent<UIToggle>().value;
		bool TCS_ = TCS.GetComponent<UIToggle>().value;
		bool ESP_ = ESP.GetComponent<UIToggle>().value;
		MB.ABS = ABS_;
		MB.ESP = ESP_;
		MB.TCS = TCS_;
		
		int ABS__ = 0;int TCS__ = 0;int ESP__ = 0;
		if (MB.ABS) {ABS__ = 1;}
		else {ABS__ = 0;}
		if (MB.ESP) {ESP__ = 1;}
		else {ESP__ = 0;}
		if (MB.TCS) {TCS__ = 1;}
		else {TCS__ = 0;}	

		PlayerPrefs.SetInt("TCS"+Values.CurrentCarIndex,TCS__);
		PlayerPrefs.SetInt("ABS"+Values.CurrentCarIndex,ABS__);
		PlayerPrefs.SetInt("ESP"+Values.CurrentCarIndex,ESP__);

	}

	void Update () {
	}

	public void SetSuspensionTravelFront()
	{
		// The extra 0.02 is added only when the current travel is exactly 0; for example, a bar at
		// 0.5 gives 0.15, or 0.17 if the travel was 0.
		if (axles.frontAxle.suspensionTravel == 0)
		{
				axles.frontAxle.suspensionTravel = sBars[0].GetComponent<UIScrollBar>().value * coff_suspention +0.02f;
		}
		else {
				axles.frontAxle.suspensionTravel = sBars[0].GetComponent<UIScrollBar>().value * coff_suspention;			
		}

		sLabels[0].GetComponent<UILabel>().text =axles.frontAxle.suspensionTravel.ToString("F2");
		// Pushes the changed axle values to the wheels; without this call the new travel would not
		// take effect.
		carDynamics.SetWheelsParams ();
	}
	public void SetSWsensetivity()
	{
		//SW
		Values.SWsensitivity = 800.0f - sBars[6].GetComponent<UIScrollBar>().value * 700 +100.0f;
	}

	public void SetSuspensionTravelRear()
	{
		if (axles.rearAxle.suspensionTravel == 0)
		{
				axles.rearAxle.suspensionTravel = sBars[1].GetComponent<UIScrollBar>().value * coff_suspention +0.02f;
		}
		else {
				axles.rearAxle.suspensionTravel = sBars[1].GetComponent<UIScrollBar>().value * coff_suspention;			
		}
		

		sLabels[1].GetComponent<UILabel>().text =axles.rearAxle.suspensionTravel.ToString("F2");
		carDynamics.SetWheelsParams ();
	}

	public void SetSuspensionStiffnessFront()
	{
		// A bar at 0.5 gives 40000, which matches the default in ResetDefaultSuspention.
		axles.frontAxle.suspensionRate = sBars[2].GetComponent<UIScrollBar>().value * 80000;
		sLabels[2].GetComponent<UILabel>().text =axles.frontAxle.suspensionRate.ToString("F0");
		carDynamics.SetWheelsParams ();
	}

	public void SetSuspensionStiffnessRear()
	{
		axles.rearAxle.suspensionRate = sBars[3].GetComponent<UIScrollBar>().value * 80000;
		sLabels[3].GetComponent<UILabel>().text = axles.rearAxle.suspensionRate.ToString("F0");
		carDynamics.SetWheelsParams ();

	}

	public void SetSuspensionInclineFront()
	{
		// Camber is stored as a negative value and shown as positive; a bar at 0.2 stores −3 and
		// displays 3.00.
		axles.frontAxle.camber = -sBars[4].GetComponent<UIScrollBar>().value * 15;
		sLabels[4].GetComponent<UILabel>().text = (-axles.frontAxle.camber).ToString("F2");
		carDynamics.SetWheelsParams ();

	}

	public void SetSuspensionInclineRear()
	{
		axles.rearAxle.camber = -sBars[5].GetComponent<UIScrollBar>().value * 15;
		sLabels[5].GetComponent<UILabel>().text = (-axles.rearAxle.camber).ToString("F2");
		carDynamics.SetWheelsParams ();

	}

	public void SetGearFinal()
	{
		// A bar at 0.4 gives a final drive ratio of 3.60.
		dr.finalDriveRatio = gears [8].GetComponent<UIScrollBar>().value * 9;
		labels[8].GetComponent<UILabel>().text = dr.finalDriveRatio.ToString("F2");

		}
		
	public void SetGear1()
	{
		// Gear bar n writes gearRatios[n + 1], so the first gear bar maps to index 2; a bar at
		// 0.532 gives 2.66.
		dr.gearRatios [2] = gears[0].GetComponent<UIScrollBar>().value * coff;
		labels[0].GetComponent<UILabel>().text = dr.gearRatios [2].ToString("F2");
	}

	public void SetGear2()
	{
		dr.gearRatios [3] = gears[1].GetComponent<UIScrollBar>().value * coff;
		labels[1].GetComponent<UILabel>().text = dr.gearRatios [3].ToString("F2");
		
	}

	public void SetGear3()
	{
		dr.gearRatios [4] = gears[2].GetComponent<UIScrollBar>().value * coff;
		labels[2].GetComponent<UILabel>().text = dr.gearRatios [4].ToString("F2");
		
	}

	public void SetGear4()
	{
		dr.gearRatios [5] = gears[3].GetComponent<UIScrollBar>().value * coff;
		labels[3].GetComponent<UILabel>().text = dr.gearRatios [5].ToString("F2");
		
	}

	public void SetGear5()
	{
		dr.gearRatios [6] = gears[4].GetComponent<UIScrollBar>().value * coff;
		labels[4].GetComponent<UILabel>().text = dr.gearRatios [6].ToString("F2");
		
	}

	public void SetGear6()
	{
		dr.gearRatios [7] = gears[5].GetComponent<UIScrollBar>().value * coff;
		labels[5].GetComponent<UILabel>().text = dr.gearRatios [7].ToString("F2");
	}

	public void SetGear7()
	{
		dr.gearRatios [8] = gears[6].GetComponent<UIScrollBar>().value * coff;
		labels[6].GetComponent<UILabel>().text = dr.gearRatios [8].ToString("F2");
		
	}

	public void SetGear8()
	{
		dr.gearRatios [9] = gears[7].GetComponent<UIScrollBar>().value * coff;
		labels[7].GetComponent<UILabel>().text = dr.gearRatios [9].ToString("F2");
		
	}

	/// <summary>
	/// SetBars must run after the labels array is reallocated, because it fills the new array.
	/// </summary>
	public void initilize()
	{
		labels = new GameObject[9];
		SetBars ();
		setSuspentionBars ();
		ShowAll ();
		SetTogle ();
	}
	public void SetTogle()
	{
		if (Values.car)
		{
			ABS.GetComponent<UIToggle>().value = MB.ABS;
			TCS.GetComponent<UIToggle>().value = MB.TCS;
			ESP.GetComponent<UIToggle>().value = MB.ESP;
			
			// Compared below against the enum member names.
			string driveType = dr.transmission.ToString();

			if(PlayerPrefs.GetString("TDR"+Values.CurrentCarIndex)=="TAWD")
			{
				awd.SetActive(true);
				rwd.SetActive(true);
				fwd.SetActive(true);
				// Only the toggle that matches is set to true here; the others keep their previous
				// values.
				if (driveType == "RWD") { rwd.GetComponent<UIToggle>().value=true;}
				else if (driveType == "AWD") { awd.GetComponent<UIToggle>().value=true; }
				else if (driveType == "FWD") { fwd.GetComponent<UIToggle>().value=true; }
			}
			else if(PlayerPrefs.GetString("TDR"+Values.CurrentCarIndex)=="TRWD")
			{
				dr.transmission = Drivetrain.Transmissions.RWD;
				awd.SetActive(false);
				rwd.SetActive(true);
				fwd.SetActive(false);
				rwd.GetComponent<UIToggle>().value=true;
			}
			else
			{
				dr.transmission = Drivetrain.Transmissions.FWD;
				awd.SetActive(false);
				rwd.SetActive(false);
				fwd.SetActive(true);
				fwd.GetComponent<UIToggle>().value=true;
			}
		}
	}

	public void setSuspentionBars()
	{
		if (Values.car)
		{
			// These are the inverses of the setter scalings, so each bar lands where its setter
			// would reproduce the current value.
			sBars[0].GetComponent<UIScrollBar>().value = axles.frontAxle.suspensionTravel /coff_suspention;
			sLabels[0].GetComponent<UILabel>().text = axles.frontAxle.suspensionTravel .ToString("F2");
			
			sBars[1].GetComponent<UIScrollBar>().value = axles.rearAxle.suspensionTravel /coff_suspention;
			sLabels[1].GetComponent<UILabel>().text = axles.rearAxle.suspensionTravel .ToString("F2");
			
			sBars[2].GetComponent<UIScrollBar>().value = axles.frontAxle.suspensionRate / 80000;
			sLabels[2].GetComponent<UILabel>().text = axles.frontAxle.suspensionRate .ToString("F2");
			
			sBars[3].GetComponent<UIScrollBar>().value = axles.rearAxle.suspensionRate / 80000;
			sLabels[3].GetComponent<UILabel>().text = axles.rearAxle.suspensionRate .ToString("F2");
			
			sBars[4].GetComponent<UIScrollBar>().value = -axles.frontAxle.camber / 15;
			sLabels[4].GetComponent<UILabel>().text = Mathf.Abs (axles.frontAxle.camber).ToString("F2");
			
			sBars[5].GetComponent<UIScrollBar>().value = -axles.rearAxle.camber / 15;
			sLabels[5].GetComponent<UILabel>().text = Mathf.Abs (axles.rearAxle.camber).ToString("F2");
			carDynamics.SetWheelsParams ();
		} 
	}


	private void SetBars()
	{
		if (Values.car) {

			int i;
			// The number of gear bars read from gearRatios, which means bars 0 to 6.
			int gear_s = 7;
			for (i = 0; i < 9; i++) {


				if (i < gear_s) {
					gears [i].GetComponent<UIScrollBar> ().value = dr.gearRatios [i + 2] / coff;
					labels [i] = gears [i].gameObject.transform.FindChild ("Percent").gameObject;
				} else if (i == 8) {
					gears [i].GetComponent<UIScrollBar> ().value = dr.finalDriveRatio / 9;
					labels [i] = gears [i].gameObject.transform.FindChild ("Percent").gameObject;
				} else {
					// With nine iterations, this branch is reached only when i is 7.
					gears [i].SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// The comparison is by reference, so for i = 6 (the steering bar) all six suspension bars are
	/// hidden while sBars[6] stays visible.
	/// </summary>
	public void HideElements(int i)
	{
		Forhide.SetActive (false);

		for (int k=0;k<6;k++)
		{
			if (sBars[k]!=sBars[i])
				{
					sBars[k].SetActive(false);
				}
		}
	}
	public void ShowAll()
	{
		Forhide.SetActive (true);
		for (int k=0;k<6;k++)
		{
			sBars[k].SetActive(true);
		}
	}

	public void Hide0()
	{
		HideElements (0);
	}
	public void Hide1()
	{
		HideElements (1);
	}
	public void Hide2()
	{
		HideElements (2);
	}
	public void Hide3()
	{
		HideElements (3);
	}
	public void Hide4()
	{
		HideElements (4);
	}
	public void Hide5()
	{
		HideElements (5);
	}

	public void Hide6()
	{
		HideElements (6);
	}



	//item select
	public void Check(GameObject parent)
	{
		// Item names must parse as integers, because Int32.Parse throws a FormatException
		// otherwise. Id 0 still gets highlighted but never changes the button text or becomes
		// SelectedItem.
		int selected = 0;
		int current = System.Int32.Parse( parent.name);

		// set color
		if (SelectedItem)
		{selected = System.Int32.Parse( SelectedItem.name);}
		
		parent.GetComponent<UISprite>().enabled = true;
		parent.GetComponent<UISprite> ().color = Color.yellow;
		buyButton.SetActive (true);
		
		if(current != 0)
		{
			if (isBought(current) )
			{
				buyButton.transform.FindChild ("buy label").GetComponent<UILabel>().text = "SET";
			}
			else
			{
				buyButton.transform.FindChild ("buy label").GetComponent<UILabel>().text = "BUY";
			}
		}
		
		// The previous selection goes back to green if it was bought; otherwise its sprite is
		// switched off.
		if(SelectedItem && parent != SelectedItem)
		{
			if(!isBought(selected))
			{
				SelectedItem.GetComponent<UISprite>().enabled = false;
			}
			else
			{
				SelectedItem.GetComponent<UISprite> ().color = Color.green;
			}
		}
		
		if( current != 0 && SelectedItem != parent)
		{
			SelectedItem = parent;
		}		
		
		// ST must already be cached by updateReference.
		ST.update_label (parent);
	}

	/// <summary>
	/// Works on SelectedItem rather than the argument, and writes the same key that isBought reads.
	/// </summary>
	public void BuyItem(GameObject item)
	{
		SelectedItem.GetComponent<UISprite> ().color = Color.green;
		SelectedItem.transform.FindChild ("price").GetComponent<UILabel> ().text = string.Empty;
		SelectedItem.GetComponent<UISprite>().enabled = true;
		int current = System.Int32.Parse( SelectedItem.name);
		PlayerPrefs.SetInt (current + "_" + Values.CurrentCarIndex, 1);
		buyButton.transform.FindChild ("buy label").GetComponent<UILabel>().text = "SET";
	}


	/// <summary>
	/// Resets gears 1–6 (indices 2–7) and refreshes the bars; indices 8 and 9 and the final drive
	/// ratio are left unchanged.
	/// </summary>
	public void ResetDefault()
	{
		dr.gearRatios [2]  = 2.66f;
		dr.gearRatios [3]  = 1.91f;
		dr.gearRatios [4]  = 1.39f;
		dr.gearRatios [5]  = 1.05f;
		dr.gearRatios [6]  = 0.800f;
		dr.gearRatios [7]  = 0.6300f;
		SetBars ();
	}

	public bool isBought(int i)
	{
		// GetInt returns 0 for a missing key, so an item that was never bought reads as false.
		if (PlayerPrefs.GetInt ("" + i + "_" + Values.CurrentCarIndex) == 1) {
						return true;
				}
				return false;
	}

	public void ResetItmesToNotBought(int currentCarIndex)
	{

		// Clears the purchase flags for item ids 1 to 25.
		for (int i = 1; i < 26 ; i++) 
		{
			PlayerPrefs.SetInt (""+ i + "_" + currentCarIndex, 0);
		}
	}






	public void ResetDefaultSuspention()
	{
		// After initilize, a travel of 0.22 puts its bar at about 0.733.
		axles.frontAxle.suspensionTravel = 0.22f;
		axles.rearAxle.suspensionTravel = 0.22f;
		axles.frontAxle.suspensionRate = 40000;
		axles.rearAxle.suspensionRate = 40000;
		axles.rearAxle.camber = 0;
		axles.frontAxle.camber = 0;
		initilize ();
		carDynamics.SetWheelsParams ();
	}

	public void show_menu_suspention(GameObject obj)
	{
		// The object's name is parsed as an index into tunning_menu, and labels3 must be at least
		// as long as tunning_menu.
		int selected = int.Parse( obj.name);
		int index = 0;
		ST.setAllZero ();
		foreach (GameObject menu in tunning_menu) {
			// Matched by reference, so the selected panel turns green and is shown while every
			// other panel turns white and is hidden.
			if (tunning_menu[selected] == menu) {
				tunning_menu[selected].SetActive (true);
				labels3 [index].GetComponent<UIButton>().defaultColor = Color.green;
				
			} else {
				menu.SetActive (false);
				labels3[index].GetComponent<UIButton>().defaultColor = Color.white;
				
			}
			index++;
		}
	}
}
