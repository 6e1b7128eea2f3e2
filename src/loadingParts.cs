using UnityEngine;

/* The terrain is cut into parts (MainController.parts); the main part (0) is always loaded, of the
 * others only the one nearest the car*/
public static class loadingParts
{
	public static Transform[] partPosition; //where each part of MainController.parts lies

	public static void loadTerrain ()
	{
		GameObject[] parts = Values.mainController.parts;
		Vector3 p = Values.car.transform.position;
		int nearest = 0;
		float best = float.MaxValue;
		for (int i = 0; i < parts.Length && i < partPosition.Length; i++) {
			float d = Vector3.Distance (p, partPosition [i].position);
			if (d < best) {
				best = d;
				nearest = i;
			}
		}
		for (int i = 0; i < parts.Length; i++) {
			parts [i].SetActive (i == 0 || i == nearest);
		}
	}

	//true when no collider is in the box
	public static bool isEmpty (Vector3 position, Vector3 halfSize)
	{
		return !Physics.CheckBox (position, halfSize);
	}
}
