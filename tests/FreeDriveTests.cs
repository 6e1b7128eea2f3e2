// Free drive in the city with traffic, from the garage and back.
using System.Linq;
using UnityEngine;
using Xunit;

public class FreeDriveTests : Game
{
	/// <summary>
	/// Counts only enabled MouseCarController components; the test takes these as the traffic, two
	/// after loading and none once the drive has ended in the garage.
	/// </summary>
	static MouseCarController[] Traffic()
	{
		return Object.FindObjectsOfType<MouseCarController>().Where(m => m.enabled).ToArray();
	}

	[Fact]
	public void FreeDriveLoadsWithTrafficTheCarDrivesAndTheGarageTakesItHome()
	{
		Do("BuyCar", "FreeDrive", "SinglePlayer");
		// Choosing single player first gives menuIndex 21, which becomes -1 after 1.1 s of game
		// time.
		Assert.Equal(21, Values.menuIndex);
		Do("wait 1.1");
		Assert.Equal(-1, Values.menuIndex);
		Assert.True(host.scene.main.menues[15].activeSelf);
		Assert.DoesNotContain("Disable TCS", Screen);
		Vector3 spawn = host.scene.main.spawinPoints[0].position;
		Assert.Equal(spawn, Values.car.transform.position);
		MouseCarController[] traffic = Traffic();
		Assert.Equal(2, traffic.Length);
		// With no throttle the player's car stays on its spawn point while the first traffic car
		// moves on to a later waypoint within 5 s.
		int waypoint = traffic[0].current_tar_index;
		Do("wait 5");
		Assert.True(traffic[0].current_tar_index > waypoint);
		Assert.Equal(spawn, Values.car.transform.position);
		traffic[1].transform.position = host.Find("water").transform.position; // only the player's own car ends in the water
		Do("wait 0.1");
		Assert.Equal(-1, Values.menuIndex);
		Assert.DoesNotContain("After the shower", Screen);

		Do("hold throttle", "wait 3");
		Assert.True(Values.car.GetComponent<Drivetrain>().velo > 5);
		Assert.True(Values.car.transform.position.z > spawn.z + 10);
		Do("tap pause");
		Assert.Equal(12, Values.menuIndex);
		Do("Resume");
		Assert.Equal(-1, Values.menuIndex);
		// With the throttle still held after Resume, the car must reach the garage (menuIndex 0,
		// "Welcome home...") within 40 s of game time, which also removes the traffic.
		Assert.True(WaitFor(() => Values.menuIndex == 0, 40));
		Assert.Contains("Welcome home...", Screen);
		Do("release throttle");
		Assert.Empty(Traffic());
	}

	[Fact]
	public void WithTCSOnFreeDriveHintsToTurnItOffForDrifting()
	{
		Do("BuyCar", "CarUpgrade", "CarSettingMenu", "GearBoxSettings", "set TCS 1", "UpdateTogle", "Back", "Back", "Back");
		Do("FreeDrive", "SinglePlayer", "wait 1.1");
		Assert.Contains("Disable TCS and ESP on Gearbox setting for Drifting", Screen);
	}
}
