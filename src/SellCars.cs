/*
 * Runs a car showroom in which the cars of SC.CarOrder are shown one at a time on five stands that
 * repeat along the list, with only the current car and its neighbours instantiated. Start must run
 * before Initialize, since it allocates carsForSell and indexes and spawns the stand props.
 * Initialize reopens at the saved car, NextCar and PreviousCar slide the three-car window, and
 * SetTable fills the 3D stats label and Values.price. LateUpdate, while Values.menuIndex is 8,
 * eases the camera toward the current car and turns it; BuyCar moves the shown car into the first
 * empty slot of Values.cars.
 */
using UnityEngine;

public class SellCars : MonoBehaviour {
	public GameObject[] carsForSell;
	public Vector3 camPos;
	public Vector3[] posToCreate;
	public Vector3[] posToText;
	public int CarsNumber;
	private int currentCarIndexToShow;
	private int indexPosToCreate;
	/// <summary>
	/// Maps each car index to the stand (0 to 4) it is placed on, which is also its index into
	/// posToCreate and posToText.
	/// </summary>
	private int[] indexes;
	public Quaternion target;
	/// <summary>
	/// Camera position target, set to the midpoint between the current car and the camera spot.
	/// </summary>
	public Vector3 poitToFolllow; 
	public int speed=3;
	public GameObject text3d;
	private SetCar SC;
	private MainController mainControll;
	private CarCameras cc;
	public UILabel labelCarChar;
	/// <summary>
	/// Car yaw plus camera xAngle, captured when a drag starts; zero means no drag has been
	/// captured yet.
	/// </summary>
	public float diff;
	private string nl="\n";
	
	

	// Use this for initialization
	void Start () {

	
		text3d.SetActive(false);
		cc= GetComponent<CarCameras>();
		SC= GetComponent<SetCar>();		
		mainControll=GetComponent<MainController>();
		carsForSell=new GameObject[CarsNumber];
		indexes=new int[CarsNumber];
		int standIndex=0;
		
		// Stands cycle every five cars: with CarsNumber 7, indexes becomes 0,1,2,3,4,0,1.
		for (int i=0;i<CarsNumber;i++)
		{
			indexes[i]=standIndex;
			
			
			standIndex++;
			if (standIndex>4){standIndex=0;} 
		}
		
		
		
		
		// One prop per stand, so posToCreate needs at least five entries.
		for (int i=0;i<5;i++)
		{
			GameObject barrel = Instantiate(Resources.Load("round", typeof(GameObject))) as GameObject;
			barrel.transform.position=posToCreate[i];
		
		}
		
	}
	
	/// <summary>
	/// Destroys every showroom car that is currently spawned; slots outside the window are already
	/// null.
	/// </summary>
	public void ClearAll()
	{
		for (int i=0;i<CarsNumber;i++)
		{
			if (carsForSell[i]!=null)
			{
				Destroy(carsForSell[i]);
			}
		}
	}
	
	
	
	
	void LateUpdate()
	{
		if (Values.menuIndex==8)
		{
			
			
			if (carsForSell[currentCarIndexToShow]!=null)
			{
				// Each frame the camera turns and moves a fraction of the way, scaled by speed and
				// frame time, so it eases toward the car instead of snapping.
				target = Quaternion.LookRotation(carsForSell[currentCarIndexToShow].transform.position - transform.position); 
				this.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * speed); 
				this.transform.position= Vector3.Slerp(transform.position, poitToFolllow, speed*Time.deltaTime); 
				text3d.transform.LookAt(this.gameObject.transform);
				
				if (Input.touchCount==0)   
				{
					// Resetting diff to 0 lets the next touch record a fresh offset below.
					diff=0;
					Transform tr=carsForSell[currentCarIndexToShow].transform;
					// With no touch the car turns slowly about its vertical axis by lerping toward
					// its yaw plus one degree.
					tr.eulerAngles =Vector3.Lerp(tr.eulerAngles,new Vector3(0,tr.eulerAngles.y+1,0) ,25*Time.deltaTime);
					
				}
			}
			
			
	   		// While a drag is active, the car's yaw follows the camera drag angle from where the
			// drag began.
	   		if (Input.touchCount>0 && cc.isbegan)
			{
				
				Vector3 eAng= carsForSell[currentCarIndexToShow].transform.eulerAngles;
				
				// Example: xAngle 10 and yaw 90 give diff 100; when the drag moves xAngle to 30,
				// the yaw becomes 70.
				if (diff==0)
				{
					diff=cc.xAngle+eAng.y;	
				}	
				
				eAng.y=diff-cc.xAngle;
				carsForSell[currentCarIndexToShow].transform.eulerAngles=eAng;
				
						
			}
			
				
		}
	}
	
	public void Initialize()
	{	
		// Reopens on the car last bought here, defaulting to the first car.
		int lastCarIndexToShow= PlayerPrefs.GetInt("lastCarSellCar",0); 
		
		currentCarIndexToShow=lastCarIndexToShow;
		hideButtons();
		// On the last car, buttons[4] is shown even though hideButtons ran before the cars exist.
		if (lastCarIndexToShow+1==CarsNumber)
		{	
			mainControll.buttons[4].SetActive(true);
		}
		
		
		
		
		this.transform.position=camPos;
		if (lastCarIndexToShow==0)
		{
			// At the first car only it and the next one are spawned; stands 0 and 1 match
			// indexes[0] and indexes[1].
			carsForSell[0] = Instantiate(Resources.Load(SC.CarOrder[0].ToString(), typeof(GameObject))) as GameObject;		
			carsForSell[1]= Instantiate(Resources.Load(SC.CarOrder[1].ToString(), typeof(GameObject))) as GameObject;	
			carsForSell[0].transform.position = posToCreate[0];
			carsForSell[1].transform.position = posToCreate[1];
			transform.LookAt(posToCreate[0]); 
			currentCarIndexToShow=0;		
			indexPosToCreate=0;
		}
		else if (lastCarIndexToShow==CarsNumber-1)
		{
			carsForSell[lastCarIndexToShow-1] = Instantiate(Resources.Load(SC.CarOrder[lastCarIndexToShow-1].ToString(), typeof(GameObject))) as GameObject;
			carsForSell[lastCarIndexToShow] = Instantiate(Resources.Load(SC.CarOrder[lastCarIndexToShow].ToString(), typeof(GameObject))) as GameObject;	
			carsForSell[lastCarIndexToShow-1].transform.position = posToCreate[indexes[lastCarIndexToShow-1]];
			carsForSell[lastCarIndexToShow].transform.position = posToCreate[indexes[lastCarIndexToShow]];
			transform.LookAt(posToCreate[indexes[lastCarIndexToShow]]); 
			currentCarIndexToShow=lastCarIndexToShow;				
			
		}
		else
		{	
			carsForSell[lastCarIndexToShow-1] = Instantiate(Resources.Load(SC.CarOrder[lastCarIndexToShow-1].ToString(), typeof(GameObject))) as GameObject;
			carsForSell[lastCarIndexToShow] = Instantiate(Resources.Load(SC.CarOrder[lastCarIndexToShow].ToString(), typeof(GameObject))) as GameObject;	
			carsForSell[lastCarIndexToShow+1] = Instantiate(Resources.Load(SC.CarOrder[lastCarIndexToShow+1].ToString(), typeof(GameObject))) as GameObject;			
			carsForSell[lastCarIndexToShow-1].transform.position = posToCreate[indexes[lastCarIndexToShow-1]];
			carsForSell[lastCarIndexToShow].transform.position = posToCreate[indexes[lastCarIndexToShow]];
			carsForSell[lastCarIndexToShow+1].transform.position = posToCreate[indexes[lastCarIndexToShow+1]];
			transform.LookAt(posToCreate[indexes[lastCarIndexToShow]]); 			
			currentCarIndexToShow=lastCarIndexToShow;			
		}
		
		// The camera was moved to camPos above, so this midpoint is between the car and camPos.
		poitToFolllow=(carsForSell[lastCarIndexToShow].transform.position+transform.position)/2;
		
	
		text3d.SetActive(true);
		
		SetTable(lastCarIndexToShow);		 
	}
	
	public void NextCar()
	{
		// At the last car nothing changes except the button refresh below.
		if (currentCarIndexToShow+1<=CarsNumber-1)
		{		
			currentCarIndexToShow=currentCarIndexToShow+1;
		
			// Spawns the car ahead with a random yaw if missing and drops the car two behind,
			// keeping at most current, previous and next alive.
			if (currentCarIndexToShow>0 && currentCarIndexToShow+1!=CarsNumber)
			{
				if (carsForSell[currentCarIndexToShow+1]==null)
				{
					Vector3 position=posToCreate[indexes[currentCarIndexToShow+1]];
									
					Vector3 rotation= new Vector3(0,Random.Range(0,360),0);						
					carsForSell[currentCarIndexToShow+1]=Instantiate(Resources.Load(""+SC.CarOrder[currentCarIndexToShow+1],typeof(GameObject)),position, Quaternion.Euler(rotation)) as GameObject;				
									
				}
				if (currentCarIndexToShow>1){
					Destroy(carsForSell[currentCarIndexToShow-2]);
				}
			}
			
			// Reaching the last car has no car ahead to spawn, so only the car two behind is
			// destroyed.
			if (currentCarIndexToShow+1==CarsNumber) 
			{
				
				Destroy(carsForSell[currentCarIndexToShow-2] );
				
			}
		poitToFolllow=(carsForSell[currentCarIndexToShow].transform.position+camPos)/2;
		SetTable(currentCarIndexToShow);
		}
		
			
		hideButtons();
	}
	
	public void hideButtons()
	{
		
		// Only buttons[4] is hidden on the first car; buttons[3] keeps its previous state.
		if (currentCarIndexToShow==0) 
		{
			mainControll.buttons[4].SetActive(false);	
		}
		else if (currentCarIndexToShow==CarsNumber-1) 
		{
			mainControll.buttons[3].SetActive(false);
			mainControll.buttons[4].SetActive(true);
		}
		else
		{	mainControll.buttons[3].SetActive(true);
			mainControll.buttons[4].SetActive(true);
		}
		
		if (Values.car) 
		{
			mainControll.buttons[5].SetActive(true);
		}
		else
		{
			mainControll.buttons[5].SetActive(false);	
		}
		
		// With CarsNumber 1, index 0 is both first and last: the first branch hides buttons[4] and
		// this check shows it again.
		if (CarsNumber==currentCarIndexToShow+1)
		{
			mainControll.buttons[4].SetActive(true);	
		}
		
	}
	
	public void  PreviousCar ()
	{
		if (currentCarIndexToShow!=0)
		{
			currentCarIndexToShow=currentCarIndexToShow-1;
		
			// The Unity object test skips slots that are empty or already destroyed.
			if (currentCarIndexToShow+2<CarsNumber  &&  carsForSell[currentCarIndexToShow+2])
			{
				Destroy(carsForSell[currentCarIndexToShow+2]);
				indexPosToCreate=indexPosToCreate-1;
			}
			// Respawns the car behind the new current one if it was destroyed while moving
			// forward.
			if (currentCarIndexToShow!=0 && carsForSell[currentCarIndexToShow-1]==null)
			{
				
				Vector3 position=posToCreate[indexes[currentCarIndexToShow-1]];
									
				Vector3 rotation= new Vector3(0,Random.Range(0,360),0);						
				carsForSell[currentCarIndexToShow-1]=Instantiate(Resources.Load(""+SC.CarOrder[currentCarIndexToShow-1],typeof(GameObject)),position, Quaternion.Euler(rotation)) as GameObject;			
			}
			
			poitToFolllow=(carsForSell[currentCarIndexToShow].transform.position+camPos)/2;
			SetTable(currentCarIndexToShow);
		}
		hideButtons();
	}
	
	public void SetTable(int i) 
	{
		
		// The label sits at the text position of the car's stand, so it follows the five-stand
		// cycle.
		text3d.transform.position= posToText[indexes[i]];
		
		
		// Loads the car's stats into Values, which the label string below reads.
		SC.setCarValues(SC.CarOrder[i],null);
		
		// BuyCar compares against this price, so it is the price of the car last passed to
		// SetTable.
		Values.price=Values.carPrice(i);
		
		string manualAuto="Manual";
		if (!Values.isManual){manualAuto="Auto";}
		// "C0" formats the price as currency with no decimals, following the current culture.
		text3d.GetComponent<TextMesh>().text= Values.price.ToString("C0")+nl+ Values.hp+"hp"+nl+Values.torque+"Nm"+nl+"Gears:"+ Values.maxGear+nl+Values.drivingWheel+nl+manualAuto+nl+"Mass:"+Values.mass+nl+"Cd:"+Values.Cd+nl+"Turbo:"+Values.hasTurbo;
		
		
	}
	
	public void BuyCar()
	{
		
		if (Values.price<=Values.money)
		{
			if (isFreeSpace())		
			{
				mainControll.CT.car_number=0;
				int shopIndex=currentCarIndexToShow;
				// Saved so Initialize reopens the showroom on this car.
				PlayerPrefs.SetInt ("lastCarSellCar",shopIndex);
				
				int carIndex=0;
			
				Vector3[] carPositions=mainControll.mainMenuCarPos;
				
				// Occupied slots are moved to their main menu spots and counted until the first
				// empty slot, which receives the new car; slots after it are not moved because of
				// the break.
				foreach (GameObject ob in Values.cars)
				{
					if (ob==null){
						
						int carsAdded= PlayerPrefs.GetInt("CarNumbers",1);
						PlayerPrefs.SetInt("CarNumbers",carsAdded+1);
						
						Values.menuIndex=0;
						Values.CurrentCarIndex= carIndex;
											
						SC.ClearCarValues(carIndex);
						
						
							
						PlayerPrefs.SetInt("OIndex" +carIndex, shopIndex);
							
						Values.cars[carIndex]=SC.initilize(SC.CarOrder[shopIndex],false);
							
						
						if (Values.hasTurbo==1)
						{
							// The turbo type picks which of the two flags is set: hasTurbo 1 on
							// slot 2 stores isSet16Car2=1 and isSet17Car2=0.
							PlayerPrefs.SetInt("isSet"+16+"Car"+Values.CurrentCarIndex,1);
							PlayerPrefs.SetInt("isSet"+17+"Car"+Values.CurrentCarIndex,0);
							
							
						}
						else if (Values.hasTurbo==2)
						{
							PlayerPrefs.SetInt("isSet"+16+"Car"+Values.CurrentCarIndex,0);
							PlayerPrefs.SetInt("isSet"+17+"Car"+Values.CurrentCarIndex,1);
						}
						
						Values.car.transform.position=carPositions[carIndex];
						
						
							
						
						
						SC.SaveColors();
						
						
						Values.car.transform.LookAt( mainControll.mainMenuCamPos);	
						
						// Integer Random.Range excludes the upper bound, so the extra yaw is from
						// -30 to 29 degrees.
						int ang=Random.Range(-30,30);
						
						Values.price=Values.carPrice(shopIndex);
						
						Values.UpdateMoney(-Values.price);
						
						Vector3 tempang=Values.car.transform.eulerAngles;
						tempang.y=tempang.y+ang;
						Values.car.transform.eulerAngles=tempang;
						
						SC.saveTransmission(Values.cars[carIndex]);
						SC.SaveCarValues();
						
						mainControll.UpdateReference();
						mainControll.PrevMenuIndex=8;
						mainControll.Back(); 
						
						break;
					}
				else
				{	
					
						ob.transform.position=carPositions[carIndex];
						
						carIndex++;
				}
				
				
				}
				
				// carIndex still holds the new slot because the loop broke before incrementing it.
				SC.ChangeCar(carIndex);  
				
			}
			else
			{
				// The same dialog is used for a full garage, told apart by OkButtonIndex 2, and
				// the showroom stays at menu 8.
				Values.OkButtonIndex = 2;
				mainControll.NotEnoughMoney();
				mainControll.menuIndex=8;		
		
			}
		}
		else
		{
			// OkButtonIndex 1 marks the lack-of-money case for the shared dialog.
			Values.OkButtonIndex = 1;
			mainControll.NotEnoughMoney();
					
		}
		hideButtons();
		
	}
	
	/// <summary>
	/// True as soon as any slot is null; an empty Values.cars returns false.
	/// </summary>
	public bool isFreeSpace()
	{		
		foreach (GameObject ob in Values.cars)
		{			
			if (ob==null){return true;}
		}		
		return false;		
		
	}
	
	
	
	
	
}
