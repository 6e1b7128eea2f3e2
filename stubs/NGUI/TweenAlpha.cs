// Stand-in for NGUI 3's TweenAlpha(a UITweener): fades the widget on its object from `from` to `to`
// over `duration` seconds of unscaled time, then disables itself. Nothing is drawn.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	float mFactor;
	bool mForward = true;

	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		Sample();
	}

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	void Update()
	{
		float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		Sample();
		if (mFactor == (mForward ? 1f : 0f))
			enabled = false;
	}

	void Sample()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
			w.alpha = Mathf.Lerp(from, to, mFactor);
	}
}
