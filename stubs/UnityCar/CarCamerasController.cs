// Stand-in for the car-physics package (UnityCar): switches the camera view (index i) and points the CarCameras on
// the same object at the target; the camera starts behind the target, and view 1, the chase view, keeps it there.
using UnityEngine;

public class CarCamerasController : MonoBehaviour
{
	public int i;

	public void SetCamera(int index, Transform target, bool fixedView)
	{
		i = index;
		CarCameras cameras = GetComponent<CarCameras>();
		if (cameras) cameras.target = target;
		Behind(target);
	}

	void LateUpdate()
	{
		if (i == 1)
			Behind(GetComponent<CarCameras>().target);
	}

	void Behind(Transform target)
	{
		if (!target) return;
		transform.position = target.position - target.forward * 6f + Vector3.up * 2f;
		transform.LookAt(target);
	}
}
