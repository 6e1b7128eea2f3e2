// Stand-in for NGUI 3's UIProgressBar: holds a value clamped to 0..1(1 at first, like NGUI). Nothing is drawn.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float fill = 1f;

	public float value
	{
		get { return fill; }
		set { fill = Mathf.Clamp01(value); }
	}
}
