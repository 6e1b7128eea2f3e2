// Stand-in for the car-physics package (UnityCar): the arcade driving assist, a behaviour the game switches on or off.
using UnityEngine;

public class Arcader : MonoBehaviour
{
}
