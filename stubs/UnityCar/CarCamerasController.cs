// Stand-in for the car-physics package (UnityCar): switches the camera view (index i) and points the CarCameras on
// the same object at the target.
using UnityEngine;

public class CarCamerasController : MonoBehaviour
{
	public int i;

	public void SetCamera(int index, Transform target, bool fixedView)
	{
		i = index;
		CarCameras cameras = GetComponent<CarCameras>();
		if (cameras) cameras.target = target;
	}
}
