/*
 * A first start opens the shop (menuIndex 8) with car0 at $8,000; after buying it, a restart opens
 * the garage with that car.
 */
using UnityEngine;
using Xunit;

public class StartTests : Game
{
	[Fact]
	public void NewPlayerGetsTheShopAndAReturningOneTheGarageWithTheCar()
	{
		Assert.Equal(8, Values.menuIndex);
		Assert.Contains("carTable: $8,000 | 110hp | 150Nm", Screen);

		Do("BuyCar");
		Assert.Equal(0, Values.menuIndex);
		host.Restart();

		Assert.Equal(0, Values.menuIndex);
		Assert.Equal("car0", Values.car.name);
		Assert.Contains("HP:110hp", Screen);
	}
}
