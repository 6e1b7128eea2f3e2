using UnityEngine;
using UnityEngine.Advertisements;

/* Video ads: one is shown before each race until "no ads" is bought (Purchaser, MainController.setValues)*/
public class AdsControl : MonoBehaviour
{
	public bool isShowAds = true; //false once ads are removed
	public GameObject WathAndGetButton; //the rewarded video button, hidden once ads are removed

	public void showAds ()
	{
		if (isShowAds && Advertisement.IsReady ())
			Advertisement.Show ();
	}
}
