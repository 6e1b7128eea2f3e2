/*
 * Produces AI driving inputs for a car each time the CarController base calls GetInput. The car
 * follows a waypoint array: it may switch lanes between two CreatTraffic arrays, tracks the
 * nearest waypoint, and steers toward a point a little further along. Racing cars take throttle
 * and brake from a three-value state field, and other cars hold a randomly chosen cruising speed.
 * Trigger contacts change state, flags in Values, and the waypoint index of drifter cars.
 */
using UnityEngine;

public class MouseCarController : CarController {
	public float angleBetween1;
	public float angleBetween_mini;
	public string body_name;
	public GameObject isMenu;
	public GameObject firtly;
	public Transform target_1;
	public Transform target_2;
	public Transform target_3;
	public Transform target_4;
	public Transform mini;
	public GameObject menu;

	public bool isComp;
	public int random_velocity;
	public int line;

	public bool brake2;
	public bool scan; 
	public float timer; 
	public float timer2;
	public bool start_timer2;
	public GameObject car_for_distance;
	public float velo2;
	public bool is_path_folow;

	public GameObject p;
	public Vector3 [] targets;
	public int current_tar_index;
	public int row_to_follow; 
	public int sign; 
	public float angle1;
	public int current_row; 
	public bool change_row;
	public string clutchAxis = "Clutch";
	public string shiftUpButton = "ShiftUp";
	public string shiftDownButton = "ShiftDown";
	public string startEngineButton = "StartEngine";

	public CreatTraffic CT;
	public bool isRacingCar;
	public bool RaceStart;
	public int row;
	public int state = 1;
	public bool ready = false;
	public bool isDrifterCar;
	public float handbrakeAngle = 60f;
	public float handbrakeVelo = 6f;
	

	/// <summary>
	/// Every output starts neutral and targetGear keeps the current gear, so only the branches
	/// below that assign an input change it.
	/// </summary>
	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float 
	                                 handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		startEngineInput = false;
		throttleInput = 0;
		brakeInput = 0;
		handbrakeInput=0;
		steerInput = 0;
		clutchInput = 0;
		targetGear = drivetrain.gear;

		// In Values.state 1 only a car in row 2 moves to targets4; in state 4 the car toggles
		// between targets4 (row 1) and targets3 (row 2). The flag clears only when a switch
		// happens.
		if (change_row) {
			if (Values.state == 1 && current_row == 2) {
				targets = CT.targets4;
				change_row = false;
				current_row = 1;
			}
			if (Values.state == 4) {
				if (current_row == 2) {
					targets = CT.targets4;
					change_row = false;
					current_row = 1;
				}
				else if (current_row == 1) {
					targets = CT.targets3;
					change_row = false;
					current_row = 2;
				}
			}
		}

		// Wrapping keeps the index-1 and index+1 reads below inside the array; with 10 waypoints
		// an index above 7 becomes 1.
		if (!isDrifterCar) {
			if (current_tar_index > targets.Length-3) 
				current_tar_index=1;
			if (current_tar_index <= 0) 
				current_tar_index=targets.Length-2;
		}

		if (current_tar_index < targets.Length - 2 && !isDrifterCar) {
			float Dist_current = Vector2.Distance(new Vector2 (transform.position.x, transform.position.z), new Vector2 (targets [current_tar_index].x, targets [current_tar_index].z));
			float Dist_back = Vector2.Distance(new Vector2 (transform.position.x, transform.position.z), new Vector2 (targets [current_tar_index-1].x, targets [current_tar_index-1].z));
			float Dist_ahead = Vector2.Distance(new Vector2 (transform.position.x, transform.position.z), new Vector2 (targets [current_tar_index+1].x, targets [current_tar_index+1].z));
			// Distances are measured in the XZ plane, ignoring height, and the index steps toward
			// the nearer neighbour; if the current waypoint ties for nearest, the index stays.
			float min = Mathf.Min(Dist_current, Dist_back, Dist_ahead);
			if (min == Dist_back){
				current_tar_index--;}
			if (min == Dist_ahead){
				current_tar_index++;}
			if (targets.Length == current_tar_index + sign) 
				current_tar_index=1;

			int lookahead;
			lookahead = 1;
			// Racing cars aim three waypoints ahead: with 10 waypoints, index 7 and sign 1, the
			// clamp gives min(3, 2) = 2, so the target is targets[9].
			if	(isRacingCar) 
				lookahead = 3;
			// The waypoint steered to stays on the path near either end.
			lookahead = Mathf.Min (lookahead, sign > 0 ? targets.Length - 1 - current_tar_index : current_tar_index);
			Vector3 localTarget;
			if (sign > 0)
				localTarget = transform.InverseTransformPoint(new Vector3(targets[current_tar_index+sign*lookahead].x,
			                                                         targets[current_tar_index+sign*lookahead].y,
			                                                         targets[current_tar_index+sign*lookahead].z));
			else
				localTarget = transform.InverseTransformPoint(new Vector3(targets[current_tar_index+sign*lookahead].x,
			                                                         targets[current_tar_index+sign*lookahead].y,
			                                                         targets[current_tar_index+sign*lookahead].z));
		
			// Atan2 of the local x and z gives the signed heading error in degrees, positive to
			// the right; a target at local (1, 0, 1) gives 45.
			angleBetween1 = Mathf.Atan2 (localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		}

		if (isDrifterCar) {
			Vector3 localTarget;
				// Drifters aim straight at the current waypoint, whose index changes only in
				// OnTriggerEnter.
				localTarget = transform.InverseTransformPoint(targets[current_tar_index]);
			angleBetween1 = Mathf.Atan2 (localTarget.x, localTarget.z) * Mathf.Rad2Deg;

			// The handbrake goes on in a sharp turn at speed, by default above 6 with more than 60
			// degrees of error.
			if (drivetrain.velo > handbrakeVelo && Mathf.Abs(angleBetween1) > handbrakeAngle)
				handbrakeInput=1f;
			
		}
		if (random_velocity == 0) {
			// Random.Range on ints excludes the maximum, so the cruising speed is 10 to 14; it is
			// chosen only once, while still zero.
			random_velocity = Random.Range (10, 15);
			if (isDrifterCar)
				random_velocity = 15;
		}
		if (isRacingCar) {
			// State 3 drives flat out, state 2 creeps at 0.3 throttle with speed clamped to 5, and
			// state 1 holds brake and clutch on a manual gearbox, revving only once Values.start
			// is set.
			if (state == 3){
				drivetrain.automatic=true;
				throttleInput=1f;
			}
			if (state == 2) {
				brakeInput=0f;
					throttleInput=0.3f;
				if(drivetrain.automatic==false)
					drivetrain.automatic=true;
				GetComponent<Rigidbody>().velocity=Vector3.ClampMagnitude(GetComponent<Rigidbody>().velocity, 5f);
			}
			if (state == 1) {
				brakeInput=1f;
				if (Values.start == true)
				throttleInput=1f;
				else
					throttleInput=0f;
				clutchInput=1f;
				drivetrain.automatic=false;
				drivetrain.autoReverse=false;
			}
		} 
		else {
			// Throttle falls linearly with speed: a target of 12 and speed 6 give 0.5; above the
			// target it goes negative and full brake is applied.
			throttleInput = 1f - drivetrain.velo / random_velocity;
			if (drivetrain.velo > random_velocity)
				brakeInput = 1f;
		}

		// Steering saturates at 60 degrees of error, so 30 degrees gives 0.5.
		steerInput = Mathf.Clamp (angleBetween1 / 60, -1, 1);
	}


	void OnTriggerEnter(Collider other){
		// The stop and finish checks run only when Values.menuIndex is not -1; ready keeps the
		// stop from firing twice, and the player's car (Values.car) ignores it.
		if (Values.menuIndex!=-1){
				
		if (other.name == "stop" && !ready && !Values.RaceStarted && Values.car!=gameObject) {
			state=1;
			ready=true;
			GetComponent<Rigidbody>().velocity=Vector3.zero;
		}
		if (other.name == "Finish" && gameObject==Values.car2){
			state=1;
			Values.car2Finished=true;
			}
		}
		// Drifter markers are handled whatever the menu index is.
		if (isDrifterCar) {
			if (other.name=="t1")
				current_tar_index=2;
			else
			if (other.name=="t2")
				current_tar_index=3;
			else
			if (other.name=="t3")
				current_tar_index=4;
			else
			if (other.name=="t4")
				current_tar_index=1;
			else
				return;
			
			// Drifter markers resolve to 1, 2, 3 and 0 after this decrement; other triggers leave
			// the index alone.
			current_tar_index--;
		}
	}
}
