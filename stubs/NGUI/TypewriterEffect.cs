// Stand-in for NGUI 3's TypewriterEffect: holds its speed; the label's text is shown whole(nothing is drawn).
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
}
