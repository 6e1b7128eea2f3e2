// Stand-in for the car-physics package (UnityCar): the base of the car's input controllers. Each physics step the
// enabled controller's GetInput is read into its fields and handed to the car's CarDynamics, which moves the car.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	public Drivetrain drivetrain;
	public float steering;
	public float throttleInput, brakeInput, handbrakeInput, clutchInput;
	public bool smoothInput = true;
	public float steerTime = 0.2f, steerReleaseTime = 0.1f;
	public bool ABS, TCS, ESP;
	public float TCSMinVelocity = 20f, TCSThreshold = 0f;

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);

	void Start()
	{
		if (!drivetrain) drivetrain = GetComponent<Drivetrain>();
	}

	void FixedUpdate()
	{
		if (!drivetrain) drivetrain = GetComponent<Drivetrain>();
		float steerInput;
		bool startEngine;
		int targetGear;
		GetInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngine, out targetGear);
		if (!drivetrain.automatic) drivetrain.gear = targetGear;
		steerInput = Mathf.Clamp(steerInput, -1f, 1f);
		if (smoothInput) {
			// Turning in takes steerTime for full lock, letting go takes steerReleaseTime.
			float time = Mathf.Abs(steerInput) < Mathf.Abs(steering) ? steerReleaseTime : steerTime;
			steering = time > 0f ? Mathf.MoveTowards(steering, steerInput, Time.fixedDeltaTime / time) : steerInput;
		} else {
			steering = steerInput;
		}
		CarDynamics dynamics = GetComponent<CarDynamics>();
		if (dynamics) dynamics.Move(this);
	}
}
