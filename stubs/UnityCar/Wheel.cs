// Stand-in for the car-physics package (UnityCar): a wheel (its GameObject is the wheel's model). CarDynamics
// turns its rotation (degrees) and sets isSkidmarkOnline while it skids; SetWheelsParams copies its axle's settings.
using UnityEngine;

public class Wheel : MonoBehaviour
{
	public float radius = 0.34f;
	public float rotation;
	public bool isSkidmarkOnline;
	public float suspensionTravel, suspensionRate, camber, forwardGripFactor = 1f, sidewaysGripFactor = 1f;
}
