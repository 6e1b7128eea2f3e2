// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements) as AdsControl calls it: no ad service is rebuilt;
// an ad is always ready, showing one displays nothing and only counts it so that a test can see it was requested.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		// Not in the SDK: how many ads were shown since the last reset.
		public static int shownCount { get; private set; }

		public static bool IsReady ()
		{
			return true;
		}

		public static void Show ()
		{
			shownCount++;
		}

		internal static void ResetStub ()
		{
			shownCount = 0;
		}
	}
}
