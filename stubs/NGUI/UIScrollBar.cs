// Stand-in for NGUI 3's UIScrollBar: a slider(value 0..1).
using UnityEngine;

public class UIScrollBar : UISlider
{
}
