// Stand-in for the car-physics package (UnityCar): the car's lights, holding the body and wheel materials the game
// paints and the body object that carries the body's MeshRenderer; nothing is rendered.
using UnityEngine;

public class BrakeLights : MonoBehaviour
{
	public Material CarMaterial, WheelMaterial;
	public GameObject body;
}
