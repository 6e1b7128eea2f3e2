// Stand-in for NGUI 3's TweenAlpha(a UITweener): fades the widget on its object from `from` to `to`
// over `duration` seconds of unscaled time, then disables itself. Nothing is drawn.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	float progress;
	bool forward = true;

	public void ResetToBeginning()
	{
		progress = forward ? 0f : 1f;
		Sample();
	}

	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	void Update()
	{
		float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
		progress = Mathf.Clamp01(progress + (forward ? step : -step));
		Sample();
		if (progress == (forward ? 1f : 0f))
			enabled = false;
	}

	void Sample()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
			w.alpha = Mathf.Lerp(from, to, progress);
	}
}
