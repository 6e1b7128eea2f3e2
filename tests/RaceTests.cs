// The single-player drag race, from the race list through the lights to the result.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RaceTests : Game
{
	// A returning player with savings buys the 250 hp RWD model (the sixth in the shop, $36,000) and opens the race list.
	void BuyStrongCar(int savings)
	{
		PlayerPrefs.SetInt("money", savings);
		host.Restart();
		Do("NextCar", "NextCar", "NextCar", "NextCar", "NextCar", "BuyCar", "RaceMenu", "SinglePlayer");
		Assert.Equal(9, Values.menuIndex);
	}

	// Creeps to the line with the throttle held, waits for the lights and holds it on to the result.
	void Drive()
	{
		Do("PreStartRacing");
		Assert.Contains("Move Slowly to the START line", Screen);
		Do("hold throttle");
		Assert.True(WaitFor(() => Screen.Contains("Start on GREEN Light!"), 20));
		Assert.True(WaitFor(() => Values.menuIndex == 11, 60));
		Do("release throttle");
	}

	const string Gap = @"Time: [\d.]+\(([-+][\d.]+)\)";

	// A figure of the result label: the gap after the time ("Time: 25.200(+2.240)s") or the 0-100 km/h time.
	float Shown(string pattern)
	{
		return float.Parse(Regex.Match(Screen, pattern).Groups[1].Value);
	}

	[Fact]
	public void ACarBeatsAWeakerRivalAndLosesToAStrongerOne()
	{
		BuyStrongCar(39000);
		Do("RaceButton 4");
		Assert.Equal(21, Values.menuIndex);
		Do("wait 1.1");
		Assert.Equal(10, Values.menuIndex);
		Assert.Contains("250(6500)", Screen);
		Assert.Contains("210(6300)", Screen);
		Assert.Equal(1, Advertisement.shownCount);
		Drive();
		Assert.Contains("result: + $2,500 | #1 |  Time: ", Screen);
		Assert.Equal(5500, Values.money);
		Assert.Equal(1, PlayerPrefs.GetInt("RacingItemDone4"));
		Assert.Contains("(0-500)m: " + PlayerPrefs.GetFloat("best500m").ToString("F") + "s", Screen);
		Assert.False(host.scene.main.racing.restartButton.activeSelf);
		Assert.True(Shown(@"\(0-100\)km/h: ([\d.]+)") < 7);
		Assert.True(WaitFor(() => Screen.Contains("(+"), 20));
		Assert.True(Shown(Gap) > 1);
		Do("Back");
		Assert.Contains("Done! | 1000m | HP:210", Screen);
		Assert.Contains("1/13 is done", Screen);

		Do("RaceButton 6");
		Drive();
		Assert.Contains("result: - $1,750 | #2 |  Time: ", Screen);
		Assert.True(Shown(Gap) < 0);
		Assert.Contains("Tune Your Car", Screen);
		Assert.Equal(3750, Values.money);
		Assert.Equal(0, PlayerPrefs.GetInt("RacingItemDone6"));
		Assert.True(host.scene.main.racing.restartButton.activeSelf);
	}

	[Fact]
	public void TheRaceListRefusesARaceTheMoneyCannotCoverAndOneTooWeakForTheCar()
	{
		BuyStrongCar(39000);
		Do("RaceButton 12");
		Assert.Equal(7, Values.menuIndex);
		Assert.Contains("You do not have enough money for this race", Screen);
		Do("okButton", "RaceButton 3");
		Assert.Contains("Your car is too powerful for this race", Screen);
		Do("okButton");
		Assert.Equal(9, Values.menuIndex);
		Assert.Null(Values.car2);
		Assert.Equal(3000, Values.money);
	}

	[Fact]
	public void TheOwnModelRaceIsAgainstABlackCopyOfThePlayersCar()
	{
		BuyStrongCar(39000);
		Assert.NotNull(host.Find("-1"));
		Do("RaceButton -1");
		Assert.Equal(10, Values.menuIndex);
		Assert.Equal("car5(Clone)", Values.car2.name);
		Assert.Equal(Color.black, Values.car2.GetComponent<BrakeLights>().body.GetComponent<MeshRenderer>().material.color);
		Assert.Contains("250(6500) HP 250(6500) | 320(4500) Torque 320(4500)", Screen);
		Assert.Contains("1300   Mass   1300", Screen);

		// the rival racing car nearing the end of its lane still steers to a waypoint on it
		MouseCarController rival = Values.car2.GetComponent<MouseCarController>();
		rival.current_tar_index = rival.targets.Length - 3;
		Values.car2.transform.position = rival.targets[rival.targets.Length - 3];
		Wait(0.1f);
		Assert.InRange(rival.angleBetween1, -1f, 1f);
	}

	[Fact]
	public void APausedRaceStandsStillAndGoesOnAndALostOneRestartsWhileTheMoneyLasts()
	{
		BuyStrongCar(41000);
		Do("RaceButton 6", "PreStartRacing", "hold throttle");
		Assert.True(WaitFor(() => Values.RaceStarted, 20));
		Do("wait 2", "tap pause");
		Assert.Equal(12, Values.menuIndex);
		Vector3 at = Values.car.transform.position;
		Do("wait 2");
		Assert.Equal(at, Values.car.transform.position);
		Do("Resume");
		Assert.Equal(10, Values.menuIndex);
		Assert.True(WaitFor(() => Values.menuIndex == 11, 60));
		Assert.Equal(3250, Values.money);

		Do("release throttle", "RestartRace");
		Drive();
		Assert.Contains("#2", Screen);
		Assert.Equal(1500, Values.money);
		Do("RestartRace");
		Assert.Contains("You do not have enough money to restart the race", Screen);
		Do("okButton");
		Assert.Equal(9, Values.menuIndex);
	}
}
