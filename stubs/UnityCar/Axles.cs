// Stand-in for the car-physics package (UnityCar): the car's two axles, each with its suspension, grip and brake
// settings and its left and right Wheel.
using System;
using UnityEngine;

public class Axles : MonoBehaviour
{
	public Axle frontAxle = new Axle();
	public Axle rearAxle = new Axle();
}

[Serializable]
public class Axle
{
	public Wheel leftWheel, rightWheel;
	public float suspensionTravel = 0.2f, suspensionRate = 40000f, camber;
	public float forwardGripFactor = 1f, sidewaysGripFactor = 1f, brakeFrictionTorque = 1500f;
	internal float driveShare;

	internal void SetWheels()
	{
		foreach (Wheel w in new[] { leftWheel, rightWheel }) {
			if (!w) continue;
			w.suspensionTravel = suspensionTravel;
			w.suspensionRate = suspensionRate;
			w.camber = camber;
			w.forwardGripFactor = forwardGripFactor;
			w.sidewaysGripFactor = sidewaysGripFactor;
		}
	}

	internal void Roll(float degrees)
	{
		if (leftWheel) leftWheel.rotation = (leftWheel.rotation + degrees) % 360f;
		if (rightWheel) rightWheel.rotation = (rightWheel.rotation + degrees) % 360f;
	}

	internal void Skid(bool skid)
	{
		if (leftWheel) leftWheel.isSkidmarkOnline = skid;
		if (rightWheel) rightWheel.isSkidmarkOnline = skid;
	}
}
