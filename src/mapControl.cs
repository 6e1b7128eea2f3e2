using UnityEngine;

/* The map of the HUD in a corner of the screen, with the opponent's icon in its colour*/
public class mapControl : MonoBehaviour
{
	public Texture2D car2Texture; //icon of the opponent, in its colour (setCar2Texture)
	const float mapSize = 0.3f; //side of the map as a part of the screen height
	public Rect mapRect; //where the map is drawn on the screen (scaleValues)

	void Start ()
	{
		scaleValues ();
	}

	//the opponent's icon in the colour of its body
	public void setCar2Texture (GameObject car2)
	{
		Color c = car2.GetComponent<BrakeLights> ().body.GetComponent<MeshRenderer> ().material.color;
		car2Texture = new Texture2D (1, 1);
		car2Texture.SetPixel (0, 0, c);
		car2Texture.Apply ();
	}

	//the map in the top right corner, its side a part of the screen height
	public void scaleValues ()
	{
		float side = Screen.height * mapSize;
		mapRect = new Rect (Screen.width - side, 0, side, side);
	}
}
