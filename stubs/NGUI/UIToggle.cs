// Stand-in for NGUI 3's UIToggle: until its Start, value is startsActive; at Start the value becomes startsActive.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool startsActive;
	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (mStarted) mIsActive = value; else startsActive = value; }
	}

	void Start()
	{
		mIsActive = startsActive;
		mStarted = true;
	}
}
