// Stand-in for NGUI 3's UIPanel: Refresh would rebuild its draw calls; nothing is drawn here.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public void Refresh()
	{
	}
}
