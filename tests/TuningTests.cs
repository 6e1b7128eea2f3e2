/*
 * Tuning, car-setting and game-setting tests, each checking that a restart keeps what was set.
 * Sliders and toggles are set with "set name value" and applied by the named handler.
 */
using UnityEngine;
using Xunit;

public class TuningTests : Game
{
	/// <summary>
	/// Reads the item's price label, which is empty once the item is owned.
	/// </summary>
	string Price(string item)
	{
		return host.Find(item).transform.FindChild("price").GetComponent<UILabel>().text;
	}

	[Fact]
	public void AnItemIsPaidOnceAndRefusedWithoutMoneyOrOnATooWeakCar()
	{
		// Check 24 previews the item (+3 hp) and Check 0 buys it: 2,000 - 1,500 = 500; checking it
		// again costs nothing.
		Do("BuyCar", "CarUpgrade", "TuningMenu", "Check 24");
		Assert.Equal("$1500", Price("24"));
		Assert.Contains("HP:110hp (+3)", Screen);
		Do("Check 0", "Check 24", "Check 0");
		Assert.Equal(500, Values.money);
		Assert.Equal("", Price("24"));
		Assert.Contains("HP:113hp", Screen);

		Do("Check 1", "Check 0");
		Assert.Contains("label: You do not have enough money to buy this item", Screen);
		// Adds to the remaining 500, giving the 60,500 that both refusals leave untouched.
		Values.UpdateMoney(60000);
		Do("okButton", "Check 7", "Check 0");
		Assert.Contains("label: This item can not be set on this car", Screen);
		Do("okButton");
		Assert.Equal((int)Values.menuIndexEn.tuning, Values.menuIndex);
		Assert.Equal(60500, Values.money);
		host.Restart();
		Assert.Contains("HP:113hp", Screen);
	}

	[Fact]
	public void GearboxAndSuspensionStayForTheNextStart()
	{
		Values.UpdateMoney(7000);
		Do("BuyCar", "CarUpgrade", "TuningMenu", "Check 13", "Check 0", "Back", "CarSettingMenu", "GearBoxSettings");
		// Slider positions become car values: gear1 0.6 gives gearRatios[2] 3.0, final 0.5 a final
		// drive of 4.5, travelFront 0.5 a travel of 0.15, stiffnessRear 0.25 a rate of 20,000 and
		// camberFront 0.2 a camber of -3.
		Do("set gear1 0.6", "SetGear1", "set final 0.5", "SetGearFinal", "set ABS 1", "UpdateTogle", "set FWD 1", "SetDrivingWheel", "Back");
		Do("SuspentionSettings", "set travelFront 0.5", "SetSuspensionTravelFront", "set stiffnessRear 0.25", "SetSuspensionStiffnessRear", "set camberFront 0.2", "SetSuspensionInclineFront", "Back");
		host.Restart();
		Drivetrain dr = Values.car.GetComponent<Drivetrain>();
		Axles axles = Values.car.GetComponent<Axles>();
		Assert.Equal(new[] { 3f, 4.5f }, new[] { dr.gearRatios[2], dr.finalDriveRatio });
		Assert.Equal(Drivetrain.Transmissions.FWD, dr.transmission);
		Assert.True(Values.car.GetComponent<MobileCarController>().ABS);
		Assert.Equal(new[] { 0.15f, 20000f, -3f }, new[] { axles.frontAxle.suspensionTravel, axles.rearAxle.suspensionRate, axles.frontAxle.camber });

		Do("CarUpgrade", "CarSettingMenu", "GearBoxSettings", "ResetDefault", "Back", "SuspentionSettings");
		// Resetting the gearbox leaves the suspension alone: the camber slider still stands at
		// 0.2, shown as 3.00.
		Assert.Equal(0.2f, host.Find("camberFront").GetComponent<UIScrollBar>().value, 3);
		Assert.Contains("camberFrontValue: 3.00", Screen);
		Do("ResetDefaultSuspention", "Back");
		host.Restart();
		// With both reset, the stock 2.66 ratio and 0.22 travel come back.
		Assert.Equal(2.66f, Values.car.GetComponent<Drivetrain>().gearRatios[2]);
		Assert.Equal(0.22f, Values.car.GetComponent<Axles>().frontAxle.suspensionTravel);
	}

	[Fact]
	public void PaintCentreOfGravityAndInteriorStayForTheNextStart()
	{
		// paint 0 0 1 gives blue, cog 0.8 a centre of mass at z -0.3, and YES_NO_Menu 3 answered
		// yes turns the interior on, saved as CarInterierShow0 = 1.
		Do("BuyCar", "CarUpgrade", "ExteriorMenu", "paint 0 0 1", "Back", "OpenCOGSetting", "set cog 0.8", "Back", "YES_NO_Menu 3", "YES_Button");
		Assert.Equal(1, Values.menuIndex);
		Assert.False(host.scene.main.setcar.DownloadInterier.activeSelf);
		host.Restart();
		Assert.Equal(Color.blue, Values.car.GetComponent<BrakeLights>().CarMaterial.color);
		Assert.Equal(-0.3f, Values.car.GetComponent<Rigidbody>().centerOfMass.z, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("CarInterierShow0"));
		Do("CarUpgrade", "OpenCOGSetting");
		Assert.Equal(0.8f, host.Find("cog").GetComponent<UIScrollBar>().value, 3);
	}

	[Fact]
	public void SettingsStayForTheNextStart()
	{
		// Tilt steering, low quality, transparency 0.8 and sensitivity 0.5 come back as 0.8 and
		// 550, with the Arcader component off and the dashboard hidden.
		Do("BuyCar", "ShowSettingMenu", "SetSteeringTilt", "SetQualityLow", "set transparency 0.8", "OnTransparencyBarChanged");
		Do("set sensitivity 0.5", "SetSWsensetivity", "SetArceder", "set hideDash 1", "HideDashBoard", "Back");
		host.Restart();
		Wait(0.3f);
		MainController main = host.scene.main;
		Assert.True(main.SetTiltButton.GetComponent<UIToggle>().value);
		Assert.True(main.LQ_button.GetComponent<UIToggle>().value);
		Assert.Equal(896, UnityEngine.Screen.width);
		Assert.Equal(504 * 0.3f, main.mapC.mapRect.height, 3);
		Assert.Equal(new[] { 0.8f, 550f }, new[] { Values.AlphaOnRealesed, Values.SWsensitivity });
		Assert.False(Values.car.GetComponent<Arcader>().enabled);
		Assert.True(main.dashBoardHide.value);
	}
}
