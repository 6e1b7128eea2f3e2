// Stand-in for NGUI 3's UISlider: a progress bar the player drags.
using UnityEngine;

public class UISlider : UIProgressBar
{
}
