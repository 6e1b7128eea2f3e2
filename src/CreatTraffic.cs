using System.Collections.Generic;
using UnityEngine;

/* Waypoints and traffic: holds the lanes of the tracks (filled in the scene), moves the player's
 * waypoint along current_target as the car passes them, sets the point the player's car steers to
 * (isComp) a few waypoints ahead, and creates the traffic cars of the city*/
public class CreatTraffic : MonoBehaviour
{
	public Vector3[] targets2_racing; //race place 0, lane 1
	public Vector3[] targets3_racing; //race place 0, lane 2
	public Vector3[] targets2_racing2; //race place 1, lane 1
	public Vector3[] targets3_racing2; //race place 1, lane 2
	public Vector3[] targetsMiddle2; //race places 2 and 3, lane 1
	public Vector3[] targetsMiddle3; //race places 2 and 3, lane 2
	public Vector3[] targets3; //city traffic, row 2
	public Vector3[] targets4; //city traffic, row 1
	public Vector3[] current_target; //the lane the player's car follows
	public int current_tar_index; //the player's waypoint on current_target
	public int car_number; //how many traffic cars pre_load_car creates
	public Transform Pointer; //marks the point the player's car steers to
	const int lookAhead = 3; //the player's car steers to the waypoint this far ahead
	const int carGap = 15; //waypoints between two traffic cars

	private MobileCarController MB; //the player's car
	private List<GameObject> trafficCars = new List<GameObject> ();

	public void updateReference ()
	{
		MB = null;
		if (Values.car)
			MB = Values.car.GetComponent<MobileCarController> ();
	}

	void Update ()
	{
		if (!Values.car || current_target == null || current_target.Length < 2)
			return;
		if (!MB || MB.gameObject != Values.car)
			updateReference ();
		// the player's waypoint is the first one the car has not passed yet
		Vector3 p = Values.car.transform.position;
		setTargets (0);
		while (current_tar_index > 0 && !passed (p, current_tar_index - 1))
			setTargets (-1);
		while (current_tar_index < current_target.Length - 1 && passed (p, current_tar_index))
			setTargets (1);
	}

	//the car is beyond waypoint i in the direction of the next one
	bool passed (Vector3 p, int i)
	{
		Vector3 dir = current_target [i + 1] - current_target [i];
		Vector3 off = p - current_target [i];
		return dir.x * off.x + dir.z * off.z > 0;
	}

	/* moves the player's waypoint by step (kept on current_target) and sets the point to steer to
	 * lookAhead waypoints further; past the end of the lane it goes on in the lane's last direction*/
	public void setTargets (int step)
	{
		if (current_target == null || current_target.Length < 2)
			return;
		int last = current_target.Length - 1;
		current_tar_index += step;
		if (current_tar_index > last)
			current_tar_index = last;
		if (current_tar_index < 0)
			current_tar_index = 0;
		int i = current_tar_index + lookAhead;
		Vector3 ahead;
		if (i <= last) {
			ahead = current_target [i];
		} else {
			ahead = current_target [last] + (current_target [last] - current_target [last - 1]) * (i - last);
		}
		if (MB)
			MB.toFollow = ahead;
		if (Pointer)
			Pointer.position = ahead;
	}

	/* creates car_number traffic cars ahead of the player's car, every carGap waypoints, on the
	 * city rows in turn (targets3, targets4)*/
	public void pre_load_car ()
	{
		if (!Values.car || targets3 == null || targets3.Length < 4)
			return;
		// the waypoint of the city nearest the car
		int start = 0;
		float best = float.MaxValue;
		for (int i = 0; i < targets3.Length; i++) {
			float d = (targets3 [i] - Values.car.transform.position).sqrMagnitude;
			if (d < best) {
				best = d;
				start = i;
			}
		}
		for (int k = 0; k < car_number; k++) {
			Vector3[] lane = targets3;
			if (k % 2 == 1 && targets4 != null && targets4.Length >= 4)
				lane = targets4;
			// the city is a loop: MouseCarController drives waypoints 1 .. Length-3
			int index = 1 + (start + carGap * (k + 1) - 1) % (lane.Length - 3);
			CreateCar (lane, index);
		}
	}

	/* a traffic car (a random model of the catalogue) at waypoint index of lane, driven along it by
	 * MouseCarController; none when the place is taken or the index is off the lane*/
	public GameObject CreateCar (Vector3[] lane, int index)
	{
		if (lane == null || index < 1 || index > lane.Length - 3)
			return null;
		if (!loadingParts.isEmpty (lane [index], new Vector3 (1.5f, 1f, 3f)))
			return null;
		SetCar SC = GetComponent<SetCar> ();
		int model = SC.CarOrder [Random.Range (0, SC.CarOrder.Length)];
		GameObject car = Instantiate (Resources.Load ("car" + model, typeof(GameObject)), lane [index], Quaternion.identity) as GameObject;
		car.transform.LookAt (lane [index + 1]);
		MouseCarController mc = car.GetComponent<MouseCarController> ();
		mc.CT = this;
		mc.targets = lane;
		mc.current_tar_index = index;
		mc.sign = 1;
		mc.isRacingCar = false;
		mc.current_row = 2;
		if (lane == targets4)
			mc.current_row = 1;
		car.GetComponent<CarDynamics> ().SetController ("mouse");
		Drivetrain d = car.GetComponent<Drivetrain> ();
		d.automatic = true;
		d.gear = 2;
		trafficCars.Add (car);
		return car;
	}

	public void DestroyTrafficCar ()
	{
		foreach (GameObject car in trafficCars) {
			if (car)
				Destroy (car);
		}
		trafficCars.Clear ();
	}
}
