/*
 * Garage and shop tests: buying, refusals, selling, reset to stock and what a restart keeps.
 * Values.UpdateMoney adds to the $10,000 a new player starts with, as the money traced below
 * shows.
 */
using UnityEngine;
using Xunit;

public class GarageTests : Game
{
	[Fact]
	public void BuyingTakesThePriceAndRefusesWithoutMoneyOrAFreeSlot()
	{
		Values.UpdateMoney(30000);
		// 10,000 + 30,000 less four car0 at $8,000 leaves 8,000, with the fourth purchase in slot
		// 3.
		Do("BuyCar", "ShowCarSell", "BuyCar", "ShowCarSell", "BuyCar", "ShowCarSell", "BuyCar");
		Assert.Equal(0, Values.menuIndex);
		Assert.Equal(8000, Values.money);
		Assert.Equal(3, Values.CurrentCarIndex);
		Assert.All(Values.cars, c => Assert.Equal("car0", c.name));

		Do("ShowCarSell", "NextCar", "BuyCar");
		Assert.Contains("label: You do not have enough money to buy this car", Screen);
		Do("okButton", "PreviousCar", "BuyCar");
		Assert.Contains("label: Your garage is full, sell a car first", Screen);
		Do("okButton");
		Assert.Equal(8, Values.menuIndex);
		Assert.Equal(8000, Values.money);

		Do("NextCar", "NextCar", "Back", "ShowCarSell"); // reopens on the last car bought, the first
		Assert.False(host.scene.main.buttons[4].activeSelf);
		Assert.True(host.scene.main.buttons[3].activeSelf);
	}

	[Fact]
	public void SellingGivesHalfThePriceBackAndResetToStockDropsTheTuning()
	{
		Values.UpdateMoney(8000);
		// Check 24 picks an item and Check 0 pays for it: 18,000 less two cars and $1,500 leaves
		// 500, and the power goes from 110 to 113 hp.
		Do("BuyCar", "ShowCarSell", "BuyCar", "CarUpgrade", "TuningMenu", "Check 24", "Check 0");
		Assert.Contains("HP:113hp", Screen);
		Do("YES_NO_Menu 1", "Cancel_Button");
		Assert.Contains("HP:113hp", Screen);
		// Reset to stock drops the item and offers it again at full price without a refund:
		// selling a car for half of $8,000 then gives 500 + 4,000 = 4,500.
		Do("YES_NO_Menu 1", "YES_Button");
		Assert.Equal((int)Values.menuIndexEn.tuning, Values.menuIndex);
		Assert.Contains("HP:110hp", Screen);
		Assert.Equal("$1500", host.Find("24").transform.FindChild("price").GetComponent<UILabel>().text);

		Do("Back", "Back", "YES_NO_Menu 0");
		Assert.Contains("This car will be sold for $4000", Screen);
		Do("YES_Button");
		Assert.Equal(0, Values.menuIndex);
		Assert.Equal(4500, Values.money);
		Assert.Equal(0, Values.CurrentCarIndex);
		Assert.Null(Values.cars[1]);
		Do("YES_NO_Menu 0", "YES_Button");
		Assert.Equal(8, Values.menuIndex);
		Assert.Equal(8500, Values.money);
		host.Restart();
		Assert.Equal(8, Values.menuIndex);
		Assert.Null(Values.car);
	}

	[Fact]
	public void TheCarsTheCurrentCarAndTheMoneyStayForTheNextStart()
	{
		Values.UpdateMoney(12000);
		Do("BuyCar", "ShowCarSell", "NextCar", "BuyCar", "ChangeCar 0");
		host.Restart();
		// 22,000 less car0 and car1 leaves 2,000, so car1 costs $12,000.
		Assert.Equal(2000, Values.money);
		Assert.Equal(0, Values.CurrentCarIndex);
		Assert.Equal("car1", Values.cars[1].name);
		Assert.Contains("HP:110hp", Screen);
		Do("ChangeCar 1");
		Assert.Contains("HP:130hp", Screen);
	}
}
