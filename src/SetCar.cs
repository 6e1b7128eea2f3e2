using UnityEngine;

/*The car catalogue and the player's garage: builds the cars from the catalogue and the saved tuning of
 * their garage slot, saves what the player changes, and sends the car's figures to the other player*/
public class SetCar : MonoBehaviour
{
	/**stock figures of one model*/
	public class CarData
	{
		public float price, maxPower, maxPowerRPM, maxTorque, maxTorqueRPM, maxRPM, finalDrive, mass, Cd, shiftTime;
		public float[] gears; //forward gear ratios, first gear first
		public Drivetrain.Transmissions drive;
		public bool manual;
		public int turbo; //0 none, 1 turbo (item 16), 2 twin turbo (item 17)

		public CarData (float price, float maxPower, float maxPowerRPM, float maxTorque, float maxTorqueRPM, float maxRPM,
			float[] gears, float finalDrive, Drivetrain.Transmissions drive, bool manual, float mass, float Cd, int turbo, float shiftTime)
		{
			this.price = price;
			this.maxPower = maxPower;
			this.maxPowerRPM = maxPowerRPM;
			this.maxTorque = maxTorque;
			this.maxTorqueRPM = maxTorqueRPM;
			this.maxRPM = maxRPM;
			this.gears = gears;
			this.finalDrive = finalDrive;
			this.drive = drive;
			this.manual = manual;
			this.mass = mass;
			this.Cd = Cd;
			this.turbo = turbo;
			this.shiftTime = shiftTime;
		}
	}

	const Drivetrain.Transmissions RWD = Drivetrain.Transmissions.RWD;
	const Drivetrain.Transmissions FWD = Drivetrain.Transmissions.FWD;
	const Drivetrain.Transmissions AWD = Drivetrain.Transmissions.AWD;
	static float[] five = { 3.5f, 2.1f, 1.4f, 1.05f, 0.85f };
	static float[] six = { 3.3f, 2.1f, 1.5f, 1.15f, 0.92f, 0.76f };
	static float[] seven = { 3.2f, 2.2f, 1.6f, 1.25f, 1f, 0.84f, 0.7f };

	/**the catalogue, indexed by model number: price, hp at rpm, torque at rpm, max rpm, gears, final drive, drive,
	 * manual, mass, Cd, turbo, shift time*/
	public static CarData[] catalogue = {
		new CarData (8000, 110, 5800, 150, 4000, 6500, five, 4.1f, FWD, false, 1050, 0.34f, 0, 0.5f),
		new CarData (12000, 130, 6000, 170, 4200, 6800, five, 4.0f, FWD, true, 1080, 0.33f, 0, 0.45f),
		new CarData (16000, 150, 6000, 200, 4000, 6800, five, 3.9f, RWD, false, 1150, 0.33f, 0, 0.4f),
		new CarData (22000, 180, 6200, 240, 4200, 7000, six, 3.9f, RWD, true, 1200, 0.32f, 1, 0.4f),
		new CarData (28000, 210, 6300, 280, 4300, 7000, six, 3.8f, FWD, false, 1250, 0.32f, 1, 0.35f),
		new CarData (36000, 250, 6500, 320, 4500, 7200, six, 3.7f, RWD, false, 1300, 0.31f, 0, 0.35f),
		new CarData (45000, 290, 6500, 370, 4500, 7200, six, 3.6f, AWD, false, 1380, 0.31f, 1, 0.3f),
		new CarData (55000, 330, 6800, 410, 4800, 7500, six, 3.6f, RWD, true, 1400, 0.3f, 0, 0.3f),
		new CarData (70000, 380, 6800, 460, 4800, 7500, six, 3.5f, AWD, false, 1450, 0.3f, 2, 0.25f),
		new CarData (90000, 430, 7000, 520, 5000, 7800, seven, 3.5f, RWD, false, 1500, 0.29f, 1, 0.2f),
		new CarData (120000, 500, 7200, 580, 5200, 8000, seven, 3.4f, AWD, false, 1550, 0.29f, 2, 0.2f),
		new CarData (160000, 580, 7400, 650, 5400, 8200, seven, 3.4f, RWD, true, 1500, 0.28f, 2, 0.15f),
		new CarData (220000, 680, 7600, 750, 5600, 8500, seven, 3.3f, AWD, false, 1600, 0.27f, 2, 0.12f)
	};

	public int[] CarOrder = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }; //model numbers in shop and race order

	public GameObject DownloadInterier; //button offering the interior of the current model
	public UIToggle isFollowOneRowToggle; //road race: the car keeps its row by itself
	public UIScrollBar cogBar; //centre of gravity along the car: 0 front, 1 rear

	private MainController mainController;
	private MenuControl menuControl;
	private CreatTraffic CT;

	/**the garage is built before MainController starts: it opens the garage when a car is there*/
	void Awake ()
	{
		Values.setCar = this;
		mainController = GetComponent<MainController> ();
		menuControl = GetComponent<MenuControl> ();
		CT = GetComponent<CreatTraffic> ();
		mainController.InitilizeMenuCarPos ();
		CreatePlayerCars ();
		int slot = PlayerPrefs.GetInt ("CurrentCarIndex", 0);
		for (int i = 0; i < Values.cars.Length && !Values.cars [slot]; i++) {
			slot = i;
		}
		Values.CurrentCarIndex = slot;
		Values.car = Values.cars [slot];
		if (Values.car) {
			PlayerPrefs.SetInt ("CurrentCarIndex", slot);
			menuControl.updateReference ();
		}
	}

	/**with no car fills Values with the model's figures for display; with a car gives the car the model's stock
	 * figures; model -1 gives it the player's model with the tuning saved for the current slot*/
	public void setCarValues (int model, GameObject car = null)
	{
		if (model == -1) {
			setCarValues (CarOrder [PlayerPrefs.GetInt ("OIndex" + Values.CurrentCarIndex, 0)], car);
			LoadCarValues (car, Values.CurrentCarIndex);
			return;
		}
		CarData c = catalogue [model];
		if (car == null) {
			Values.hp = c.maxPower;
			Values.torque = c.maxTorque;
			Values.maxGear = c.gears.Length;
			Values.drivingWheel = c.drive;
			Values.isManual = c.manual;
			Values.mass = c.mass;
			Values.Cd = c.Cd;
			Values.hasTurbo = c.turbo;
			return;
		}
		Drivetrain dr = car.GetComponent<Drivetrain> ();
		dr.maxPower = c.maxPower;
		dr.originalMaxPower = c.maxPower;
		dr.maxPowerRPM = c.maxPowerRPM;
		dr.maxTorque = c.maxTorque;
		dr.maxTorqueRPM = c.maxTorqueRPM;
		dr.maxRPM = c.maxRPM;
		dr.gearRatios = new float[c.gears.Length + 2];
		dr.gearRatios [0] = -3.2f;
		c.gears.CopyTo (dr.gearRatios, 2);
		dr.finalDriveRatio = c.finalDrive;
		dr.shiftTime = c.shiftTime;
		dr.EngineMass = 100 + c.maxPower / 4;
		dr.externalMultiplier = 1;
		Rigidbody rb = car.GetComponent<Rigidbody> ();
		rb.mass = c.mass;
		Vector3 cog = rb.centerOfMass;
		cog.z = 0;
		rb.centerOfMass = cog;
		car.GetComponent<AerodynamicResistance> ().Cx = c.Cd;
		Axles axles = car.GetComponent<Axles> ();
		SetStockAxle (axles.frontAxle);
		SetStockAxle (axles.rearAxle);
		MobileCarController mb = car.GetComponent<MobileCarController> ();
		mb.maxGear = c.gears.Length;
		mb.isManual = c.manual;
		dr.SetTransmission (c.drive);
		dr.CalcIdleThrottle ();
		dr.CalcClutchTorque ();
		car.GetComponent<CarDynamics> ().SetWheelsParams ();
	}

	void SetStockAxle (Axle a)
	{
		a.suspensionTravel = 0.22f;
		a.suspensionRate = 40000;
		a.camber = 0;
		a.forwardGripFactor = 1;
		a.sidewaysGripFactor = 1;
		a.brakeFrictionTorque = 1500;
	}

	/**the player's car of the current slot: a new "car"+model, or with useCurrent the networked Values.car,
	 * with the slot's saved tuning and colours*/
	public GameObject initilize (int model, bool useCurrent)
	{
		GameObject car = null;
		if (useCurrent) {
			car = Values.car;
		}
		Values.car = Build (model, Values.CurrentCarIndex, car);
		return Values.car;
	}

	GameObject Build (int model, int slot, GameObject car)
	{
		if (car == null) {
			car = Instantiate (Resources.Load ("car" + model, typeof(GameObject))) as GameObject;
			// PhotonNetwork.Instantiate finds the prefab again by this name
			car.name = "car" + model;
		}
		// own materials, so that painting this car leaves the other cars of its model as they are
		BrakeLights bl = car.GetComponent<BrakeLights> ();
		bl.CarMaterial = CopyMaterial (bl.CarMaterial);
		bl.body.GetComponent<MeshRenderer> ().material = bl.CarMaterial;
		bl.WheelMaterial = CopyMaterial (bl.WheelMaterial);
		setCarValues (model, car);
		// room for the 8 gears of the gearbox menu; unused gears stay 0
		System.Array.Resize (ref car.GetComponent<Drivetrain> ().gearRatios, 10);
		LoadCarValues (car, slot);
		bl.CarMaterial.color = LoadColor ("CarColor" + slot, bl.CarMaterial.color);
		bl.CarMaterial.SetColor ("_ReflectColor", LoadColor ("ReflectColor" + slot, bl.CarMaterial.GetColor ("_ReflectColor")));
		bl.WheelMaterial.color = LoadColor ("WheelColor" + slot, bl.WheelMaterial.color);
		return car;
	}

	Material CopyMaterial (Material m)
	{
		Material copy = new Material (m.shader);
		copy.CopyPropertiesFromMaterial (m);
		return copy;
	}

	/**what the tuning shop, the gearbox, suspension, paint and centre of gravity menus saved for the slot*/
	void LoadCarValues (GameObject car, int slot)
	{
		Drivetrain dr = car.GetComponent<Drivetrain> ();
		MobileCarController mb = car.GetComponent<MobileCarController> ();
		Axles axles = car.GetComponent<Axles> ();
		Rigidbody rb = car.GetComponent<Rigidbody> ();
		dr.maxPower = PlayerPrefs.GetFloat ("maxPower" + slot, dr.maxPower);
		dr.maxTorque = PlayerPrefs.GetFloat ("maxTorque" + slot, dr.maxTorque);
		dr.maxPowerRPM = PlayerPrefs.GetFloat ("maxPowerRPM" + slot, dr.maxPowerRPM);
		dr.maxTorqueRPM = PlayerPrefs.GetFloat ("maxTorqueRPM" + slot, dr.maxTorqueRPM);
		dr.shiftTime = PlayerPrefs.GetFloat ("ShiftTime" + slot, dr.shiftTime);
		dr.EngineMass = PlayerPrefs.GetFloat ("EngineMass" + slot, dr.EngineMass);
		rb.mass = PlayerPrefs.GetFloat ("CarMass" + slot, rb.mass);
		// as MenuControl reads them: TAWD lets the player choose (DW), TRWD is rear drive, any other front drive
		string tdr = PlayerPrefs.GetString ("TDR" + slot, string.Empty);
		if (tdr == "TAWD") {
			dr.transmission = (Drivetrain.Transmissions)System.Enum.Parse (typeof(Drivetrain.Transmissions), PlayerPrefs.GetString ("DW" + slot, "AWD"));
		} else if (tdr == "TRWD") {
			dr.transmission = Drivetrain.Transmissions.RWD;
		} else if (tdr != string.Empty) {
			dr.transmission = Drivetrain.Transmissions.FWD;
		}
		mb.isManual = PlayerPrefs.GetInt ("IsManual" + slot, mb.isManual ? 1 : 0) == 1;
		mb.maxGear = PlayerPrefs.GetInt ("MaxGear" + slot, mb.maxGear);
		mb.TCS = PlayerPrefs.GetInt ("TCS" + slot, mb.TCS ? 1 : 0) == 1;
		mb.ABS = PlayerPrefs.GetInt ("ABS" + slot, mb.ABS ? 1 : 0) == 1;
		mb.ESP = PlayerPrefs.GetInt ("ESP" + slot, mb.ESP ? 1 : 0) == 1;
		for (int i = 2; i < dr.gearRatios.Length; i++) {
			dr.gearRatios [i] = PlayerPrefs.GetFloat ("Gear" + i + "Car" + slot, dr.gearRatios [i]);
		}
		dr.finalDriveRatio = PlayerPrefs.GetFloat ("FinalDrive" + slot, dr.finalDriveRatio);
		axles.frontAxle.forwardGripFactor = PlayerPrefs.GetFloat ("FforwardGripFactor" + slot, axles.frontAxle.forwardGripFactor);
		axles.rearAxle.forwardGripFactor = PlayerPrefs.GetFloat ("GforwardGripFactor" + slot, axles.rearAxle.forwardGripFactor);
		axles.frontAxle.brakeFrictionTorque = PlayerPrefs.GetFloat ("brake" + slot, axles.frontAxle.brakeFrictionTorque);
		axles.frontAxle.suspensionTravel = PlayerPrefs.GetFloat ("FsuspensionTravel" + slot, axles.frontAxle.suspensionTravel);
		axles.rearAxle.suspensionTravel = PlayerPrefs.GetFloat ("RsuspensionTravel" + slot, axles.rearAxle.suspensionTravel);
		axles.frontAxle.suspensionRate = PlayerPrefs.GetFloat ("FsuspensionRate" + slot, axles.frontAxle.suspensionRate);
		axles.rearAxle.suspensionRate = PlayerPrefs.GetFloat ("RsuspensionRate" + slot, axles.rearAxle.suspensionRate);
		axles.frontAxle.camber = PlayerPrefs.GetFloat ("Fcamber" + slot, axles.frontAxle.camber);
		axles.rearAxle.camber = PlayerPrefs.GetFloat ("Rcamber" + slot, axles.rearAxle.camber);
		Vector3 cog = rb.centerOfMass;
		cog.z = PlayerPrefs.GetFloat ("Cog" + slot, cog.z);
		rb.centerOfMass = cog;
		dr.SetTransmission (dr.transmission);
		dr.externalMultiplier = dr.maxPower / dr.originalMaxPower;
		dr.CalcIdleThrottle ();
		dr.CalcClutchTorque ();
		car.GetComponent<CarDynamics> ().SetWheelsParams ();
		SetWheelScale (car);
	}

	/**colours are kept as "r?g?b?a", the form they are sent in*/
	string ColorToString (Color c)
	{
		return c.r + "?" + c.g + "?" + c.b + "?" + c.a;
	}

	Color LoadColor (string key, Color color)
	{
		if (PlayerPrefs.HasKey (key)) {
			string[] v = PlayerPrefs.GetString (key).Split ('?');
			color = new Color (float.Parse (v [0]), float.Parse (v [1]), float.Parse (v [2]), float.Parse (v [3]));
		}
		return color;
	}

	/**every occupied garage slot (it has an OIndex) that has no car gets its car*/
	public void CreatePlayerCars ()
	{
		for (int slot = 0; slot < Values.cars.Length; slot++) {
			if (!Values.cars [slot] && PlayerPrefs.HasKey ("OIndex" + slot)) {
				Values.cars [slot] = Build (CarOrder [PlayerPrefs.GetInt ("OIndex" + slot)], slot, null);
				ToGarage (slot);
			}
		}
	}

	/**puts every garage car on its place*/
	public void afterStart ()
	{
		for (int slot = 0; slot < Values.cars.Length; slot++) {
			if (Values.cars [slot]) {
				ToGarage (slot);
			}
		}
	}

	/**the player's car as after start: standing still in neutral*/
	public void toAfterStart ()
	{
		Rigidbody rb = Values.car.GetComponent<Rigidbody> ();
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		Values.car.GetComponent<Drivetrain> ().gear = 1;
		Values.car.GetComponent<MobileCarController> ().state = 1;
	}

	void ToGarage (int slot)
	{
		Transform t = Values.cars [slot].transform;
		Vector3 pos = mainController.mainMenuCarPos [slot];
		if (Vector3.Distance (t.position, pos) > 0.1f) {
			t.position = pos;
			Vector3 look = mainController.mainMenuCamPos;
			look.y = pos.y;
			t.LookAt (look);
		}
		Rigidbody rb = Values.cars [slot].GetComponent<Rigidbody> ();
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
	}

	/**makes the car of that slot the current one; an empty slot passes on to the next car in the same direction,
	 * so the garage buttons can ask for CurrentCarIndex + 1 or - 1*/
	public void ChangeCar (int slot)
	{
		int n = Values.cars.Length;
		int step = slot < Values.CurrentCarIndex ? -1 : 1;
		slot = (slot % n + n) % n;
		for (int i = 0; i < n && !Values.cars [slot]; i++) {
			slot = ((slot + step) % n + n) % n;
		}
		if (!Values.cars [slot]) {
			return;
		}
		Values.CurrentCarIndex = slot;
		PlayerPrefs.SetInt ("CurrentCarIndex", slot);
		Values.car = Values.cars [slot];
		ToGarage (slot);
		mainController.UpdateReference ();
		menuControl.updateReference ();
	}

	/**removes the garage cars other than Values.car*/
	public void DestroyCars ()
	{
		for (int slot = 0; slot < Values.cars.Length; slot++) {
			if (Values.cars [slot] && Values.cars [slot] != Values.car) {
				Destroy (Values.cars [slot]);
				Values.cars [slot] = null;
			}
		}
	}

	/**empties the current slot; another owned car becomes current*/
	public void SellCar ()
	{
		int slot = Values.CurrentCarIndex;
		ClearCarValues (slot);
		PlayerPrefs.DeleteKey ("OIndex" + slot);
		PlayerPrefs.SetInt ("CarNumbers", PlayerPrefs.GetInt ("CarNumbers", 1) - 1);
		Destroy (Values.cars [slot]);
		Values.cars [slot] = null;
		Values.car = null;
		for (int i = 0; i < Values.cars.Length; i++) {
			if (Values.cars [i]) {
				ChangeCar (i);
				return;
			}
		}
	}

	/**the current car back to its catalogue figures, its tuning and bought items gone*/
	public void ResetToStock ()
	{
		int slot = Values.CurrentCarIndex;
		int model = CarOrder [PlayerPrefs.GetInt ("OIndex" + slot, 0)];
		ClearCarValues (slot);
		// the stock turbo, as BuyCar marks it
		if (catalogue [model].turbo > 0) {
			PlayerPrefs.SetInt ("isSet" + 16 + "Car" + slot, catalogue [model].turbo == 1 ? 1 : 0);
			PlayerPrefs.SetInt ("isSet" + 17 + "Car" + slot, catalogue [model].turbo == 2 ? 1 : 0);
		}
		Build (model, slot, Values.car);
		saveTransmission (Values.car);
		SaveCarValues ();
		SaveColors ();
		mainController.UpdateReference ();
		menuControl.updateReference ();
	}

	/**forgets everything saved for the car of a slot (its OIndex stays)*/
	public void ClearCarValues (int slot)
	{
		string[] keys = { "maxPower", "maxTorque", "maxPowerRPM", "maxTorqueRPM", "FforwardGripFactor", "GforwardGripFactor",
			"CarMass", "EngineMass", "brake", "TDR", "DW", "IsManual", "MaxGear", "ShiftTime", "TCS", "ABS", "ESP", "FinalDrive",
			"FsuspensionTravel", "RsuspensionTravel", "FsuspensionRate", "RsuspensionRate", "Fcamber", "Rcamber", "Cog",
			"CarColor", "ReflectColor", "WheelColor"
		};
		foreach (string key in keys) {
			PlayerPrefs.DeleteKey (key + slot);
		}
		for (int i = 2; i < 10; i++) {
			PlayerPrefs.DeleteKey ("Gear" + i + "Car" + slot);
		}
		for (int i = 1; i <= 28; i++) {
			PlayerPrefs.DeleteKey ("isSet" + i + "Car" + slot);
			PlayerPrefs.DeleteKey (i + "_" + slot);
		}
	}

	/**engine and gearbox of the car, for the current slot*/
	public void saveTransmission (GameObject car)
	{
		int slot = Values.CurrentCarIndex;
		Drivetrain dr = car.GetComponent<Drivetrain> ();
		MobileCarController mb = car.GetComponent<MobileCarController> ();
		PlayerPrefs.SetFloat ("maxPower" + slot, dr.maxPower);
		PlayerPrefs.SetFloat ("maxTorque" + slot, dr.maxTorque);
		PlayerPrefs.SetFloat ("maxPowerRPM" + slot, dr.maxPowerRPM);
		PlayerPrefs.SetFloat ("maxTorqueRPM" + slot, dr.maxTorqueRPM);
		PlayerPrefs.SetString ("TDR" + slot, "T" + dr.transmission);
		PlayerPrefs.SetString ("DW" + slot, dr.transmission.ToString ());
		PlayerPrefs.SetInt ("IsManual" + slot, mb.isManual ? 1 : 0);
		PlayerPrefs.SetInt ("MaxGear" + slot, mb.maxGear);
		PlayerPrefs.SetFloat ("ShiftTime" + slot, dr.shiftTime);
	}

	/**gear ratios, final drive, suspension, drive and aids of the current car*/
	public void SaveCarValues ()
	{
		int slot = Values.CurrentCarIndex;
		Drivetrain dr = Values.car.GetComponent<Drivetrain> ();
		MobileCarController mb = Values.car.GetComponent<MobileCarController> ();
		Axles axles = Values.car.GetComponent<Axles> ();
		for (int i = 2; i < dr.gearRatios.Length; i++) {
			PlayerPrefs.SetFloat ("Gear" + i + "Car" + slot, dr.gearRatios [i]);
		}
		PlayerPrefs.SetFloat ("FinalDrive" + slot, dr.finalDriveRatio);
		PlayerPrefs.SetFloat ("FsuspensionTravel" + slot, axles.frontAxle.suspensionTravel);
		PlayerPrefs.SetFloat ("RsuspensionTravel" + slot, axles.rearAxle.suspensionTravel);
		PlayerPrefs.SetFloat ("FsuspensionRate" + slot, axles.frontAxle.suspensionRate);
		PlayerPrefs.SetFloat ("RsuspensionRate" + slot, axles.rearAxle.suspensionRate);
		PlayerPrefs.SetFloat ("Fcamber" + slot, axles.frontAxle.camber);
		PlayerPrefs.SetFloat ("Rcamber" + slot, axles.rearAxle.camber);
		PlayerPrefs.SetString ("DW" + slot, dr.transmission.ToString ());
		PlayerPrefs.SetInt ("TCS" + slot, mb.TCS ? 1 : 0);
		PlayerPrefs.SetInt ("ABS" + slot, mb.ABS ? 1 : 0);
		PlayerPrefs.SetInt ("ESP" + slot, mb.ESP ? 1 : 0);
	}

	public void SaveColors ()
	{
		int slot = Values.CurrentCarIndex;
		BrakeLights bl = Values.car.GetComponent<BrakeLights> ();
		PlayerPrefs.SetString ("CarColor" + slot, ColorToString (bl.CarMaterial.color));
		PlayerPrefs.SetString ("ReflectColor" + slot, ColorToString (bl.CarMaterial.GetColor ("_ReflectColor")));
		PlayerPrefs.SetString ("WheelColor" + slot, ColorToString (bl.WheelMaterial.color));
	}

	/**the centre of gravity from cogBar: half a metre either way of the middle of the car*/
	public void SaveCogs ()
	{
		Rigidbody rb = Values.car.GetComponent<Rigidbody> ();
		Vector3 cog = rb.centerOfMass;
		cog.z = 0.5f - cogBar.value;
		rb.centerOfMass = cog;
		PlayerPrefs.SetFloat ("Cog" + Values.CurrentCarIndex, cog.z);
	}

	public void setCogIcon ()
	{
		cogBar.value = 0.5f - Values.car.GetComponent<Rigidbody> ().centerOfMass.z;
	}

	/**the interior of the current model is kept as downloaded*/
	public void LoadInterier ()
	{
		int model = CarOrder [PlayerPrefs.GetInt ("OIndex" + Values.CurrentCarIndex, 0)];
		PlayerPrefs.SetInt ("CarInterierShow" + model, 1);
	}

	/**called on every menu change: the interior button belongs to the upgrade menu, and the garage shows every car*/
	public void GUIset (int menu)
	{
		if (menu != 1) {
			DownloadInterier.SetActive (false);
		}
		if (menu == 0) {
			CreatePlayerCars ();
		}
	}

	public void SetFollowOneRow ()
	{
		Values.isFollowOneRow = isFollowOneRowToggle.value;
		MobileCarController mb = Values.car.GetComponent<MobileCarController> ();
		mb.isComp = Values.isFollowOneRow;
		if (Values.isFollowOneRow) {
			RowToDrive (mb.currentRow);
		}
	}

	/**road race rows 1..4, left to right: the traffic lanes outside, the race lanes inside*/
	public void RowToDrive (int row)
	{
		Vector3[][] rows = { CT.targets4, CT.targetsMiddle3, CT.targetsMiddle2, CT.targets3 };
		CT.current_target = rows [row - 1];
		CT.current_tar_index = Nearest (CT.current_target, Values.car.transform.position);
	}

	int Nearest (Vector3[] points, Vector3 pos)
	{
		int nearest = 0;
		for (int i = 1; i < points.Length; i++) {
			if (Vector3.Distance (points [i], pos) < Vector3.Distance (points [nearest], pos)) {
				nearest = i;
			}
		}
		return nearest;
	}

	/**repair: the car back on the nearest point of its road, upright, facing along the road, stopped*/
	public void toRoad ()
	{
		Vector3[] road = CT.current_target;
		int i = Nearest (road, Values.car.transform.position);
		Vector3 along = i + 1 < road.Length ? road [i + 1] - road [i] : road [i] - road [i - 1];
		along.y = 0;
		Values.car.transform.position = road [i];
		Values.car.transform.rotation = Quaternion.LookRotation (along);
		Rigidbody rb = Values.car.GetComponent<Rigidbody> ();
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		CT.current_tar_index = i;
	}

	public void AutoShiftingSetting (bool auto)
	{
		Values.AutoShifting = auto;
		PlayerPrefs.SetInt ("AutoShifting", auto ? 1 : 0);
		Values.car.GetComponent<Drivetrain> ().automatic = auto;
	}

	/**another car (the rival or an online player) has its engine sound played as another car's*/
	public void SetSounds (GameObject car, int model)
	{
		car.GetComponent<SoundController> ().isOnlineCar = true;
	}

	/**puts rim "wheel"+Values.wheelToSet on the four wheels; 0, or a rim that is not there, keeps the model's wheels*/
	public void SetWheel (GameObject car)
	{
		GameObject rim = Resources.Load ("wheel" + Values.wheelToSet, typeof(GameObject)) as GameObject;
		if (rim == null) {
			return;
		}
		foreach (Wheel w in car.GetComponentsInChildren<Wheel> ()) {
			Transform old = w.transform.FindChild ("rim");
			if (old) {
				Destroy (old.gameObject);
			}
			GameObject r = Instantiate (rim, w.transform.position, w.transform.rotation) as GameObject;
			r.name = "rim";
			r.transform.parent = w.transform;
		}
	}

	/**tyres as wide as their grip*/
	public void SetWheelScale (GameObject car)
	{
		Axles axles = car.GetComponent<Axles> ();
		foreach (Axle a in new Axle[] { axles.frontAxle, axles.rearAxle }) {
			foreach (Wheel w in new Wheel[] { a.leftWheel, a.rightWheel }) {
				Vector3 s = w.transform.localScale;
				s.x = a.forwardGripFactor;
				w.transform.localScale = s;
			}
		}
	}

	/**a car that comes into a race starts with clean tyres: no skid marks*/
	public void CreateSkid (GameObject car)
	{
		foreach (Wheel w in car.GetComponentsInChildren<Wheel> ()) {
			w.isSkidmarkOnline = false;
		}
	}

	/**the player's car as MultiPlayerPosControl.sepertaeCarProperties reads it*/
	public string SetStrToSend ()
	{
		Drivetrain dr = Values.car.GetComponent<Drivetrain> ();
		Axles axles = Values.car.GetComponent<Axles> ();
		return dr.maxPower + "?" + dr.maxPowerRPM + "?" + Values.car.GetComponent<Rigidbody> ().mass + "?" + dr.maxTorque
			+ "?" + dr.maxTorqueRPM + "?" + Values.car.GetComponent<AerodynamicResistance> ().Cx + "?" + dr.maxRPM
			+ "?" + dr.transmission + "?" + dr.gear + "?" + axles.frontAxle.forwardGripFactor + "?" + axles.rearAxle.forwardGripFactor;
	}

	/**the player's rim: the player's cars keep their model's wheels*/
	public string SetStrToSendCarWheelToSet ()
	{
		return "0";
	}

	/**body colour then reflection colour, as sepertaeCarColor reads them*/
	public string SetStrToSendCarColor ()
	{
		Material m = Values.car.GetComponent<BrakeLights> ().CarMaterial;
		return ColorToString (m.color) + "?" + ColorToString (m.GetColor ("_ReflectColor"));
	}

	public string SetStrToSendCarWheelColor ()
	{
		return ColorToString (Values.car.GetComponent<BrakeLights> ().WheelMaterial.color);
	}

	/**travel, rate and camber front and rear, then the grips, as sepertaeCarSuspention reads them*/
	public string SetStrToSendCarSuspention ()
	{
		Axles axles = Values.car.GetComponent<Axles> ();
		Axle f = axles.frontAxle;
		Axle r = axles.rearAxle;
		return f.suspensionTravel + "?" + r.suspensionTravel + "?" + f.suspensionRate + "?" + r.suspensionRate + "?" + f.camber
			+ "?" + r.camber + "?" + f.forwardGripFactor + "?" + r.forwardGripFactor;
	}
}
