// Stand-in for the car-physics package (UnityCar): the engine and gearbox. A torque curve through maxTorque at
// maxTorqueRPM and maxPower (hp) at maxPowerRPM, engine friction, a clutch, gear ratios (0 reverse, 1 neutral,
// 2 first...) times the final drive, and an automatic box that shifts on rpm; CarDynamics turns the result into motion.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	public enum Transmissions { RWD, FWD, AWD }

	public float maxPower = 150f, maxPowerRPM = 5500f, maxTorque = 200f, maxTorqueRPM = 4000f, maxRPM = 7000f;
	public float[] gearRatios = { -2.66f, 0f, 2.66f, 1.91f, 1.39f, 1.05f, 0.8f, 0.63f, 0f };
	public float finalDriveRatio = 4.1f;
	public Transmissions transmission = Transmissions.RWD;
	public int gear = 1;
	public float rpm = 1000f, velo;
	public bool automatic = true, autoClutch = true, autoReverse, canStall;
	public float shiftUpRPM = 6500f, shiftTime = 0.3f, engineFrictionFactor = 0.1f;
	public float externalMultiplier = 1f, originalMaxPower, EngineMass;
	public bool onLineCar;
	public Collider col;

	const float idleRPM = 900f, rpmPerRadS = 9.5493f, wattsPerHp = 745.7f, efficiency = 0.9f;
	float idleThrottle, clutchMaxTorque, shiftTimer;
	int lastGear = 1;
	internal bool checkingSkids;

	void Awake()
	{
		if (!col) col = GetComponent<Collider>();
		if (originalMaxPower <= 0f) originalMaxPower = maxPower;
	}

	void Start()
	{
		CalcValues(1f, false);
	}

	// Scales the engine by factor (setDefaults keeps the result as the stock power) and recomputes what follows from it.
	public void CalcValues(float factor, bool setDefaults)
	{
		maxPower *= factor;
		maxTorque *= factor;
		if (setDefaults || originalMaxPower <= 0f) originalMaxPower = maxPower;
		CalcIdleThrottle();
		CalcClutchTorque();
	}

	// The throttle that just holds idle against the engine's friction.
	public void CalcIdleThrottle()
	{
		float t = Torque(idleRPM);
		idleThrottle = t > 0f ? Mathf.Clamp01(Friction(idleRPM, 0f) / t) : 0f;
	}

	// The clutch holds half again the engine's peak torque.
	public void CalcClutchTorque()
	{
		clutchMaxTorque = 1.5f * Mathf.Max(maxTorque, PowerTorque());
	}

	public void SetTransmission(Transmissions t)
	{
		transmission = t;
		Axles axles = GetComponent<Axles>();
		if (!axles) return;
		axles.frontAxle.driveShare = t == Transmissions.RWD ? 0f : t == Transmissions.FWD ? 1f : 0.5f;
		axles.rearAxle.driveShare = 1f - axles.frontAxle.driveShare;
	}

	// An online car's skid flags come from the network from now on.
	public void startCheckSkiping()
	{
		checkingSkids = true;
	}

	float PowerTorque()
	{
		return maxPower * wattsPerHp / Mathf.Max(maxPowerRPM / rpmPerRadS, 1f);
	}

	static float Part(float from, float to, float x)
	{
		return to > from ? Mathf.Clamp01((x - from) / (to - from)) : 1f;
	}

	// Full-throttle torque (Nm) at r rpm: half of maxTorque at 0 rpm up to maxTorque, on to the torque that gives
	// maxPower at maxPowerRPM, falling by a quarter towards maxRPM.
	internal float Torque(float r)
	{
		float tp = PowerTorque(), t;
		if (r <= maxTorqueRPM) t = Mathf.Lerp(0.5f * maxTorque, maxTorque, Part(0f, maxTorqueRPM, r));
		else if (r <= maxPowerRPM) t = Mathf.Lerp(maxTorque, tp, Part(maxTorqueRPM, maxPowerRPM, r));
		else t = Mathf.Lerp(tp, 0.75f * tp, Part(maxPowerRPM, maxRPM, r));
		return t;
	}

	// The engine's own friction at r rpm, three times as much with the throttle closed (pumping losses).
	float Friction(float r, float open)
	{
		return engineFrictionFactor * maxTorque * r / Mathf.Max(maxRPM, 1f) * (3f - 2f * open);
	}

	float Ratio(int g)
	{
		if (g == 1 || gearRatios == null || g >= gearRatios.Length) return 0f;
		return (g == 0 ? -Mathf.Abs(gearRatios[0]) : gearRatios[g]) * finalDriveRatio;
	}

	// One physics step of the engine and gearbox at forward speed v (m/s) on wheels of the given radius: shifts,
	// sets rpm and returns the drive force along the car (N, negative in reverse); brakeForce gets the engine braking.
	internal float Step(float throttle, float clutch, float v, float radius, float dt, out float brakeForce)
	{
		int top = gearRatios.Length - 1;
		while (top > 2 && gearRatios[top] == 0f) top--;
		gear = Mathf.Clamp(gear, 0, gearRatios.Length - 1);
		float wheelRpm = v / radius * rpmPerRadS;
		if (automatic) {
			if (gear == 1 && throttle > 0f) gear = 2;
			float shiftAt = Mathf.Min(shiftUpRPM, maxRPM);
			if (shiftTimer <= 0f && gear >= 2 && gear < top && wheelRpm * Ratio(gear) >= shiftAt) gear++;
			else if (shiftTimer <= 0f && gear > 2 && wheelRpm * Ratio(gear - 1) < 0.75f * shiftAt) gear--;
		}
		if (gear != lastGear) shiftTimer = shiftTime;
		lastGear = gear;
		shiftTimer -= dt;

		float ratio = Ratio(gear);
		float engaged = ratio == 0f || shiftTimer > 0f ? 0f : 1f - Mathf.Clamp01(clutch);
		float open = Mathf.Max(throttle, idleThrottle);
		brakeForce = 0f;
		if (engaged <= 0f) {
			// Clutch open: the engine revs freely with the throttle, or falls to the next gear's rpm while shifting.
			float target = shiftTimer > 0f && ratio != 0f ? Mathf.Max(wheelRpm * ratio, idleRPM) : Mathf.Lerp(idleRPM, maxRPM, throttle);
			rpm = Mathf.MoveTowards(rpm, target, 10000f * dt);
			return 0f;
		}
		float coupledRpm = wheelRpm * ratio;
		// Pulling away, the clutch slips and the engine holds the rpm the throttle gives.
		rpm = Mathf.Max(coupledRpm, Mathf.Abs(v) < 10f ? Mathf.Lerp(idleRPM, maxTorqueRPM, throttle) : idleRPM);
		float torqueToForce = Mathf.Abs(ratio) / radius * engaged;
		float force = 0f;
		if (rpm >= maxRPM) rpm = maxRPM;
		else force = Mathf.Min(open * Torque(rpm), clutchMaxTorque) * torqueToForce * efficiency;
		force = Mathf.Min(force, maxPower * wattsPerHp / Mathf.Max(Mathf.Abs(v), 1f));
		// What the engine's friction takes; more than the engine gives means engine braking.
		force -= Friction(rpm, open) * torqueToForce;
		brakeForce = Mathf.Max(-force, 0f);
		force = Mathf.Max(force, 0f);
		return ratio < 0f ? -force : force;
	}
}
