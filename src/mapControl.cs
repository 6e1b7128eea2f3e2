using UnityEngine;

/* The map of the HUD: the map picture in a corner of the screen with an icon for the player's car,
 * the opponent and the other online cars*/
public class mapControl : MonoBehaviour
{
	public Texture2D mapTexture; //the map picture
	public Texture2D carTexture; //icon of the player's car
	public Texture2D car2Texture; //icon of the opponent, in its colour (setCar2Texture)
	public Rect worldRect; //the part of the world (x, z) the map shows
	public float mapSize = 0.3f; //side of the map as a part of the screen height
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

	void OnGUI ()
	{
		if (Values.menuIndex != -1 && Values.menuIndex != 10)
			return;
		if (mapTexture)
			GUI.DrawTexture (mapRect, mapTexture);
		drawIcon (Values.car, carTexture);
		drawIcon (Values.car2, car2Texture);
		if (Values.carsOnlineNow != null) {
			for (int i = 0; i < Values.carsOnlineNow.Length; i++)
				drawIcon (Values.carsOnlineNow [i], Values.texturesForMap [i]);
		}
	}

	//the icon at the car's place on the map
	void drawIcon (GameObject car, Texture2D icon)
	{
		if (!car || !icon || worldRect.width == 0 || worldRect.height == 0)
			return;
		Vector3 p = car.transform.position;
		float x = mapRect.x + (p.x - worldRect.x) / worldRect.width * mapRect.width;
		float y = mapRect.y + mapRect.height - (p.z - worldRect.y) / worldRect.height * mapRect.height;
		GUI.DrawTexture (new Rect (x - 4, y - 4, 8, 8), icon);
	}
}
