// Stand-in for NGUI 3's UIToggle: until its Start, value is startsActive; at Start the value becomes startsActive.
// A toggle of a group(group != 0) turned on turns the other active toggles of its group off.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool startsActive;
	public int group;
	bool ticked;
	bool begun;

	public bool value
	{
		get { return begun ? ticked : startsActive; }
		set
		{
			if (begun) ticked = value; else startsActive = value;
			if (value && group != 0)
				foreach (UIToggle t in FindObjectsOfType<UIToggle>())
					if (t != this && t.group == group) t.value = false;
		}
	}

	void Start()
	{
		ticked = startsActive;
		begun = true;
	}
}
