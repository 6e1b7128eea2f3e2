// Stand-in for the car-physics package (UnityCar): the car cameras' settings (target, orbit angles, touch drag,
// overlay alpha); nothing is rendered, the values are held.
using UnityEngine;

public class CarCameras : MonoBehaviour
{
	public Transform target;
	public float xAngle, yAngle, yawAngle;
	public bool isbegan;
	float alpha = 1f;

	public void SetAlpha(float alpha)
	{
		this.alpha = alpha;
	}
}
