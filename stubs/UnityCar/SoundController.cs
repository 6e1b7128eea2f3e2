// Stand-in for the car-physics package (UnityCar): the car's engine sound; there is no audio, it holds its settings.
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public bool isOnlineCar;
}
