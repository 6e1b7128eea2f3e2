// Stand-in for NGUI 3's UIButton: holds the colour of its normal state. Nothing is drawn.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color defaultColor { get; set; } = Color.white;
}
