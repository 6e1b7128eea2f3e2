/*
 * Online race tests. OnlineGame holds Bob's player and car and the shared steps, used in the order
 * GoOnline, a created or joined room, BobJoins, Race; OnlineRaceTests and FriendsTests build on
 * it. BobSends sends ints as SendValue and anything else as SendValueStr signed "Bob", and Sent
 * drains Ann's outgoing RPC queue. Money starts at $2,000 after car0: a win adds 220 and a loss
 * takes 110.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The other player, Bob, is played through the Photon stand-in's test hooks as his client and the server would.
public abstract class OnlineGame : Game
{
	protected PhotonPlayer bob;
	protected PhotonView bobCar;

	protected void GoOnline()
	{
		Do("BuyCar", "RaceMenu", "MultiPlayer", "set nameInput Ann", "OkPlayerName");
		Assert.True(WaitFor(() => Values.menuIndex == (int)Values.menuIndexEn.onlineRaceMenu, 3));
	}

	protected void BobSends(int variable, object value)
	{
		// For instance BobSends(0, 1) calls SendValue with {0, 1}, while BobSends(1, "150?...")
		// calls SendValueStr with {1, "150?...", "Bob"}; a race result string therefore goes as
		// SendValueStr.
		PhotonTest.SendRpc(bobCar, value is int ? "SendValue" : "SendValueStr", value is int ? new object[] { variable, value } : new[] { variable, value, "Bob" });
	}

	// Bob joins the room with his car on the other lane and sends its data (150 hp, id 2) as SetCar.SetStrToSend* write them.
	protected void BobJoins()
	{
		bob = PhotonTest.AddPlayer("Bob");
		PhotonTest.JoinRoom(bob);
		bobCar = PhotonTest.Instantiate(bob, "car" + Values.setCar.CarOrder[0], Vector3.zero, Quaternion.identity).GetComponent<PhotonView>();
		Wait(0.1f);
		Racing racing = Values.mainController.racing;
		PhotonTest.SendStream(bobCar, Values.LeftRightPos == 1 ? racing.pos1 : racing.pos2, Quaternion.identity, 0f, 0f, 0f, 0f, 0f, false, false, false, false, Vector3.zero, 0, 900f);
		// Fields one, two and four of variable 1 show as "150(5800) HP" and "150hp | 200Nm" on
		// Ann's screen.
		BobSends(1, "150?5800?1100?200?4000?0.32?6500?RWD?2?1?1");
		BobSends(8, "3");
		BobSends(2, "0?0?1?1?1?1?1?1");
		BobSends(3, "0.5?0.5?0.5?1");
		BobSends(4, "0.2?0.2?40000?40000?0?0?1?1");
		BobSends(9, "2");
	}

	// Both roll to the line and get ready; Ann holds the throttle to the finish. Bob's result, if any, arrives first.
	protected void Race(string bobResult = null)
	{
		Assert.True(WaitFor(() => Values.menuIndex == 10, 3));
		Do("PreStartRacing", "hold throttle");
		// Bob's 0,1 goes out before Ann's car is ready and his 1,1 before the race starts, each
		// once the wait above it has passed.
		BobSends(0, 1);
		Assert.True(WaitFor(() => Values.car.GetComponent<MobileCarController>().ready, 20));
		BobSends(1, 1);
		Assert.True(WaitFor(() => Values.RaceStarted, 10));
		// Only a string result is given, so it goes out as SendValueStr with variable 0 while Ann
		// is still driving.
		if (bobResult != null)
			BobSends(0, bobResult);
		Assert.True(WaitFor(() => Values.menuIndex == 20, 60));
		Do("release throttle");
	}

	protected bool Sent(string method, params object[] args)
	{
		// Matches on the first args only: Sent("SendValueStr", 0) is true for any result string
		// sent under variable 0. Every other RPC taken here is dropped as well.
		return PhotonTest.TakeRpcs().Any(r => r.method == method && r.args.Take(args.Length).SequenceEqual(args));
	}
}

public class OnlineRaceTests : OnlineGame
{
	[Fact]
	public void CreatedRaceIsRacedAgainstTheOpponentToTheCountedResultAndARematch()
	{
		GoOnline();
		Assert.Contains("playerName: Ann", Screen);
		Assert.Equal(host.server.PlayerId("Ann"), PlayerPrefs.GetInt("PlayerID"));
		Do("CreateRacing");
		Assert.True(WaitFor(() => PhotonNetwork.inRoom, 3));
		// The created room is named after Ann and her 110 hp car.
		Assert.Equal("Ann_110_1", PhotonNetwork.room.name);
		Assert.Contains("loadingLabel: Searching for player", Screen);

		BobJoins();
		Assert.True(WaitFor(() => Values.menuIndex == 10, 3));
		Assert.True(Sent("SendValueStr", 1, "110?5800?1050?150?4000?0.34?6500?FWD?2?1?1"));
		Assert.Contains("label(Clone): Bob |  | 150hp | 200Nm", Screen);
		Assert.Contains("150(5800) HP 110(5800)", Screen);
		Assert.Contains("5   Gears   5", Screen);
		Race();
		Assert.True(Sent("SendValueStr", 0));
		Assert.Contains("onlineResult: + $220 | #1 | Ann VS Bob", Screen);
		Assert.Equal(2220, PlayerPrefs.GetInt("money"));
		Assert.Equal(1, PlayerPrefs.GetInt("OnlineRaceWin"));
		Assert.Equal(1, PlayerPrefs.GetInt("OnlineRaceCount"));

		Do("replayYes");
		// Bob's SendValue 2 with 1 and then 3 answers the rematch; after Submit Ann waits, returns
		// to the race screen and sends 2,3 herself.
		BobSends(2, 1);
		BobSends(2, 3);
		Do("Submit");
		Assert.Contains("replayState: Waiting...", Screen);
		Assert.True(WaitFor(() => Values.menuIndex == 10, 2));
		Assert.True(Sent("SendValue", 2, 3));
	}

	[Fact]
	public void ListedRaceIsJoinedAndAGoneOneDropsFromTheList()
	{
		PhotonPlayer cy = PhotonTest.AddPlayer("Cy");
		PhotonTest.CreateRoom(cy, "Cy_90_3", 2);
		PhotonTest.CreateRoom(PhotonTest.AddPlayer("Bob"), "Bob_150_2", 2);
		GoOnline();
		Wait(1.5f);
		// Listed rooms read from their names: Bob_150_2 shows as 150HP/1000m and Cy_90_3 as
		// 90HP/2000m.
		Assert.Contains("label: Cy | 90HP/2000m", Screen);
		Assert.Contains("label: Bob | 150HP/1000m", Screen);

		PhotonTest.RemovePlayer(cy);
		// Cy has gone, so the first selection only drops her row and the second joins Bob's room.
		Do("SelectedFromList RaceRow(Clone)");
		Assert.DoesNotContain("Cy", Screen);
		Do("SelectedFromList RaceRow(Clone)");
		Assert.True(WaitFor(() => PhotonNetwork.inRoom, 3));
		Assert.Equal("Bob_150_2", PhotonNetwork.room.name);
		Assert.Equal(2, Values.raceMode);
		Assert.True(Values.car.GetComponent<PhotonView>().isMine);
		// The server then records player 1, Ann, in that room.
		Assert.True(WaitFor(() => host.server.Room(1) == "Bob_150_2", 2));
	}

	[Fact]
	public void LostRaceIsCountedAndTheOpponentLeavingEndsTheRematch()
	{
		GoOnline();
		Do("CreateRacing");
		Assert.True(WaitFor(() => PhotonNetwork.inRoom, 3));
		BobJoins();
		Race("12.5?6.1?0?12.5?160?0");
		Assert.Contains("onlineResult: - $110 | #2 | Ann VS Bob | ", Screen);
		// 2,000 less 110 for the loss.
		Assert.Equal(1890, PlayerPrefs.GetInt("money"));
		Assert.Equal(1, PlayerPrefs.GetInt("OnlineRaceLose"));

		PhotonTest.RemovePlayer(bob);
		Assert.True(WaitFor(() => Screen.Contains("opponent: Bob left"), 3));
		Assert.Contains("replayState: NO!", Screen);
		// Money is set directly, below what a rematch needs.
		Values.money = 100;
		Do("replayYes", "Submit");
		Assert.Contains("You do not have enough money for a rematch", Screen);
		Do("okButton");
		Assert.Equal((int)Values.menuIndexEn.onlineRaceMenu, Values.menuIndex);
	}

	[Fact]
	public void EmptyNamePoorPlayerAndLeavingOpponentKeepThePlayerOffline()
	{
		// The name "_ " is refused: menuIndex stays 18 and no PlayerName is saved.
		Do("BuyCar", "RaceMenu", "MultiPlayer", "set nameInput _ ", "OkPlayerName");
		Assert.Equal(18, Values.menuIndex);
		Assert.False(PlayerPrefs.HasKey("PlayerName"));

		Do("set nameInput Ann", "OkPlayerName");
		Assert.True(WaitFor(() => Values.menuIndex == (int)Values.menuIndexEn.onlineRaceMenu, 3));
		Values.money = 100;
		Do("CreateRacing");
		Assert.Contains("label: You do not have enough money for an online race", Screen);
		Do("okButton");
		Assert.Equal((int)Values.menuIndexEn.onlineRaceMenu, Values.menuIndex);
		Assert.False(PhotonNetwork.inRoom);

		Values.money = 2000;
		Do("CreateRacing");
		Assert.True(WaitFor(() => PhotonNetwork.inRoom, 3));
		BobJoins();
		Assert.True(WaitFor(() => Values.menuIndex == 10, 3));
		// An opponent leaving before the race brings the message screen (menuIndex 7) and then a
		// disconnect.
		PhotonTest.RemovePlayer(bob);
		Assert.True(WaitFor(() => Values.menuIndex == 7, 3));
		Assert.Contains("label: Your opponent has left the race", Screen);
		Assert.True(WaitFor(() => !PhotonNetwork.connected, 1));
	}

	// Back from the race list on its first visit in a start, before any race was created, leaves it for the race menu.
	[Fact]
	public void BackFromTheListOnAFirstVisitReturnsToTheRaceMenuOffline()
	{
		GoOnline();
		host.Restart();
		Do("RaceMenu", "MultiPlayer");
		Assert.True(WaitFor(() => Values.menuIndex == (int)Values.menuIndexEn.onlineRaceMenu, 3));
		Do("MultiPlayer.Back");
		Assert.Equal(16, Values.menuIndex);
		Assert.False(PhotonNetwork.connected);
	}
}
