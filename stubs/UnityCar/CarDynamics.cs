// Stand-in for the car-physics package (UnityCar): the car's dynamics. SetController picks the input controller;
// each physics step the enabled controller's input moves the car through its Rigidbody: drive force from the
// Drivetrain limited by the driven axles' grip, brakes, handbrake, air drag (Cx) and rolling resistance slow it,
// steering turns it (bicycle model, limited by sideways grip) and the velocity follows the car's forward direction.
using System;
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
	const float g = 9.81f, grip = 1.3f, rolling = 0.015f, airDensity = 1.225f, frontalArea = 2.2f, wheelbase = 2.6f, maxSteerAngle = 35f;

	// Enables the controller whose type name starts with the word ("mobile", "mouse", "axis"), disables the others.
	public void SetController(string controller)
	{
		foreach (CarController c in GetComponents<CarController>())
			c.enabled = c.GetType().Name.StartsWith(controller, StringComparison.OrdinalIgnoreCase);
	}

	// Hands each axle's settings to its wheels.
	public void SetWheelsParams()
	{
		Axles axles = GetComponent<Axles>();
		if (!axles) return;
		axles.frontAxle.SetWheels();
		axles.rearAxle.SetWheels();
	}

	static Vector3 Flat(Vector3 v)
	{
		v.y = 0f;
		return v.normalized;
	}

	internal void Move(CarController c)
	{
		Rigidbody body = GetComponent<Rigidbody>();
		Axles axles = GetComponent<Axles>();
		Drivetrain d = c.drivetrain;
		if (!body || body.isKinematic || !axles || !d) return;
		Axle front = axles.frontAxle, rear = axles.rearAxle;
		float dt = Time.fixedDeltaTime, m = Mathf.Max(body.mass, 1f);
		Vector3 velocity = body.velocity;
		float v = Vector3.Dot(velocity, Flat(transform.forward));
		float throttle = Mathf.Clamp01(c.throttleInput), brake = Mathf.Clamp01(c.brakeInput), handbrake = Mathf.Clamp01(c.handbrakeInput);
		if (d.automatic && d.autoReverse && handbrake <= 0f) {
			// Braking at a standstill selects reverse, throttle selects first again; in reverse the pedals swap.
			if (d.gear != 0 && brake > 0f && throttle <= 0f && v < 0.5f) d.gear = 0;
			else if (d.gear == 0 && throttle > 0f && v > -0.5f) d.gear = 2;
			if (d.gear == 0) {
				float t = throttle;
				throttle = brake;
				brake = t;
			}
		}
		d.SetTransmission(d.transmission);
		Wheel wheel = front.driveShare > rear.driveShare ? front.leftWheel : rear.leftWheel;
		float radius = wheel && wheel.radius > 0f ? wheel.radius : 0.34f;
		float engineBrake;
		float drive = d.Step(throttle, c.clutchInput, v, radius, dt, out engineBrake);

		// Traction: the driven axles' share of the weight (more on the rear under power) times their grip; a spinning
		// wheel grips less unless TCS holds it at the limit.
		float traction = grip * m * g * ((front.driveShare > 0f ? 0.4f * front.forwardGripFactor : 0f) + (rear.driveShare > 0f ? 0.6f * rear.forwardGripFactor : 0f));
		bool spin = Mathf.Abs(drive) > traction && !c.TCS;
		drive = Mathf.Clamp(drive, -traction, traction) * (spin ? 0.9f : 1f);
		// Brakes on four wheels up to the grip (more weight on the front); without ABS the wheels lock and slide.
		float stopGrip = grip * m * g * (0.6f * front.forwardGripFactor + 0.4f * rear.forwardGripFactor);
		float braking = brake * 2f * (front.brakeFrictionTorque + rear.brakeFrictionTorque) / radius;
		bool locked = braking > stopGrip && !c.ABS;
		braking = Mathf.Min(braking, stopGrip) * (locked ? 0.85f : 1f) + handbrake * 0.35f * grip * m * g * rear.forwardGripFactor;
		AerodynamicResistance aero = GetComponent<AerodynamicResistance>();
		float drag = (aero ? 0.5f * airDensity * aero.Cx * frontalArea * v * v : 0f) + rolling * m * g;
		v += drive / m * dt;
		float slow = (braking + drag + engineBrake) / m * dt;
		v = Mathf.Abs(v) <= slow ? 0f : v - Mathf.Sign(v) * slow;

		// Steering: less lock at speed, yaw rate v * tan(angle) / wheelbase up to what the sideways grip holds.
		float speed = Mathf.Abs(v);
		float angle = c.steering * maxSteerAngle / (1f + speed / 25f) * Mathf.Deg2Rad;
		float yaw = v * Mathf.Tan(angle) / wheelbase;
		float yawLimit = grip * g * 0.5f * (front.sidewaysGripFactor + rear.sidewaysGripFactor) / Mathf.Max(speed, 1f);
		bool slide = Mathf.Abs(yaw) > yawLimit;
		yaw = Mathf.Clamp(yaw, -yawLimit, yawLimit);
		transform.rotation = Quaternion.Euler(0f, yaw * Mathf.Rad2Deg * dt, 0f) * transform.rotation;
		body.velocity = Flat(transform.forward) * v + Vector3.up * velocity.y;
		d.velo = v;

		if (!d.onLineCar) {
			front.Roll(v / radius * Mathf.Rad2Deg * dt);
			rear.Roll(v / radius * Mathf.Rad2Deg * dt);
		}
		if (!d.checkingSkids) {
			bool moving = speed > 1f;
			front.Skid(slide || (locked && moving) || (spin && front.driveShare > 0f && throttle > 0f));
			rear.Skid(slide || (locked && moving) || (handbrake > 0f && moving) || (spin && rear.driveShare > 0f && throttle > 0f));
		}
	}
}
