// Stand-in for NGUI 3's UIWidget: the base of labels and sprites, holding their tint and alpha. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color tint = Color.white;

	public Color color
	{
		get { return tint; }
		set { tint = value; }
	}

	public float alpha
	{
		get { return tint.a; }
		set { tint.a = value; }
	}
}
