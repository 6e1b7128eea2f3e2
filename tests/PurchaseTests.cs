/*
 * Purchase and ad tests: StoreTest.Approve completes a purchase, without it buying grants nothing,
 * and Advertisement.shownCount counts the ads played before a race.
 */
using CompleteProject;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

// Purchases and ads: the store stand-in answers unpaid; only StoreTest.Approve pays.
public class PurchaseTests : Game
{
	MainController Main => host.scene.main;

	void Race()
	{
		// Opens the first single-player race, which shows an ad unless no-ads was bought.
		Do("RaceMenu", "SinglePlayer", "RaceButton 0");
		Assert.Equal(10, Values.menuIndex);
	}

	[Fact]
	public void UnpaidPurchasesGrantNothingAndAdsPlayBeforeARace()
	{
		Do("BuyCar", "OpenPurchasMenuWindow", "BuyConsumable50k", "BuyConsumableNoAds");
		Assert.Equal(2000, Values.money);
		Assert.True(Main.RemoveAdsButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Aa23", 1));

		Race();
		Assert.Equal(1, Advertisement.shownCount);
	}

	[Fact]
	public void ApprovedMoneyPacksAndNoAdsAreGrantedAndKeptAfterARestart()
	{
		Do("BuyCar", "OpenPurchasMenuWindow");
		StoreTest.Approve(Purchaser.kProductIDConsumable50k);
		StoreTest.Approve(Purchaser.kProductIDConsumable200k);
		StoreTest.Approve(Purchaser.kProductIDConsumable500k);
		Wait(0.5f);
		Assert.Contains("message: Thank you for purchase!", Screen);
		// 2,000 after car0 plus the 50k, 200k and 500k packs gives 752,000.
		Assert.Equal(752000, Values.money);

		StoreTest.Approve(Purchaser.kProductIDConsumableNoAds);
		// The no-ads purchase hides the remove-ads and watch-ad buttons at once; both stay hidden
		// after a restart, and no ad plays.
		Assert.False(Main.RemoveAdsButton.activeSelf);
		Assert.False(Main.adsControl.WathAndGetButton.activeSelf);

		host.Restart();
		Assert.Equal(752000, Values.money);
		Assert.False(Main.RemoveAdsButton.activeSelf);
		Assert.False(Main.adsControl.WathAndGetButton.activeSelf);
		Race();
		Assert.Equal(0, Advertisement.shownCount);
	}
}
