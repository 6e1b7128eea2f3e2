using UnityEngine;

/* A tuning item of the tuning shop, its object's name is the item number: bought for the current
 * car it shows green without price, else its price and no highlight*/
public class isBought : MonoBehaviour
{
	// the price SetText.update_label charges for each item (index = item number)
	static readonly int[] prices = { 0,
		5000, 10000, 15000, 25000, 40000, 50000, 60000, 80000, 100000, // engines 1-9
		3000, 4000, 5000, 7000, 10000, 5000, // gearboxes 10-15
		3000, 6000, 3000, 3000, 6000, 5000, 5000, 10000, 1500, 4000, 5000, 5000, 50000 }; // 16-28

	public void updateStat ()
	{
		int item = int.Parse (gameObject.name);
		UISprite sprite = GetComponent<UISprite> ();
		UILabel price = transform.FindChild ("price").GetComponent<UILabel> ();
		if (Camera.main.GetComponent<MenuControl> ().isBought (item)) {
			price.text = string.Empty;
			sprite.enabled = true;
			sprite.color = Color.green;
		} else {
			price.text = "$" + prices [item];
			sprite.enabled = false;
		}
	}
}
