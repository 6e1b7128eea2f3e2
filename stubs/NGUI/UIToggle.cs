// Stand-in for NGUI 3's UIToggle: until its Start, value is startsActive; at Start the value becomes startsActive.
// A toggle of a group(group != 0) turned on turns the other active toggles of its group off.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool startsActive;
	public int group;
	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (mStarted) mIsActive = value; else startsActive = value;
			if (value && group != 0)
				foreach (UIToggle t in FindObjectsOfType<UIToggle>())
					if (t != this && t.group == group) t.value = false;
		}
	}

	void Start()
	{
		mIsActive = startsActive;
		mStarted = true;
	}
}
