// Stand-in for the car-physics package (UnityCar): the dashboard (speed, rpm, gear); nothing is drawn, it holds
// whether the car changed and the screen size it is laid out for.
using UnityEngine;

public class DashBoard : MonoBehaviour
{
	public bool CarChanged;
	int width, height;

	public void updateValues(int width, int height)
	{
		this.width = width;
		this.height = height;
	}
}
