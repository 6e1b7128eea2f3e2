// Stand-in for the car-physics package (UnityCar): the car's drag coefficient, read by CarDynamics for the air drag.
using UnityEngine;

public class AerodynamicResistance : MonoBehaviour
{
	public float Cx = 0.32f;
}
