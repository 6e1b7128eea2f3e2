// Stand-in for the car-physics package (UnityCar): switches the camera view (index i) and points the CarCameras on
// the same object at the target; view 1, the chase view, keeps the camera behind the target.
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

	void LateUpdate()
	{
		Transform target = GetComponent<CarCameras>().target;
		if (i == 1 && target)
		{
			transform.position = target.position - target.forward * 6f + Vector3.up * 2f;
			transform.LookAt(target);
		}
	}
}
