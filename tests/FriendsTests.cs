/*
 * Friend and online-score tests built on OnlineGame: RaceBob connects as Ann, creates a race room,
 * lets Bob join and races it to Ann's win, and each test goes on from there. A friendship needs a
 * yes from both players, in either order, and is kept in the PlayerPrefs slots Fid and Fname.
 */
using CoupledWheelDrive;
using UnityEngine;
using Xunit;

public class FriendsTests : OnlineGame
{
	void RaceBob()
	{
		GoOnline();
		Do("CreateRacing");
		Assert.True(WaitFor(() => PhotonNetwork.inRoom, 3));
		BobJoins();
		Race();
	}

	[Fact]
	public void FriendAddedByMutualYesIsJoinedInFreeDriveAndDeleted()
	{
		RaceBob();
		Do("SetYesOwn");
		// Ann's yes alone shows no result; Bob's yes completes it and stores his id 2 in slot 0.
		Assert.DoesNotContain("friendResult", Screen);
		BobSends((int)socketValues.friend, (int)socketValues.yesfriend);
		Assert.Contains("friendResult: Done!", Screen);
		Assert.Equal(2, PlayerPrefs.GetInt("Fid0"));
		Assert.Equal("Bob", PlayerPrefs.GetString("Fname0"));

		Do("replayNo", "Submit");
		Assert.True(WaitFor(() => Values.menuIndex == (int)Values.menuIndexEn.onlineRaceMenu, 1));
		Wait(2);
		Assert.Contains("label: Bob", Screen);
		Do("ShowFriendOptions Bob", "JoinFriend Bob");
		Assert.True(WaitFor(() => Screen.Contains("message: Bob is not in free drive now"), 2));
		// The first join fails while the server lists no room for Bob; once his room exists and is
		// recorded for id 2, Ann joins it and the server records her, id 1, there too.
		PhotonTest.CreateRoom(PhotonTest.AddPlayer("Bob"), "Bob_150_0", 10);
		host.server.SetRoom(2, "Bob_150_0");
		Do("JoinFriend Bob");
		Assert.True(WaitFor(() => Values.menuIndex == -1, 3));
		Assert.Equal("Bob_150_0", PhotonNetwork.room.name);
		Assert.True(WaitFor(() => host.server.Room(1) == "Bob_150_0", 2));

		Do("ExitFromTheRoom");
		Assert.True(WaitFor(() => Values.menuIndex == 0, 1));
		Do("RaceMenu", "MultiPlayer", "ShowFriendOptions Bob", "RemoveFriend Bob");
		Assert.DoesNotContain("label: Bob", Screen);
		Assert.False(PlayerPrefs.HasKey("Fid0"));
		Assert.True(WaitFor(() => host.server.Room(1) == "-", 2));
	}

	[Fact]
	public void FullFriendListTakesNoOneMore()
	{
		// Thirty filled slots, loaded by the restart, make the list full; here Bob says yes first
		// and Ann's own yes brings the refusal.
		for (int i = 0; i < 30; i++)
			PlayerPrefs.SetInt("Fid" + i, 100 + i);
		host.Restart();
		RaceBob();
		BobSends((int)socketValues.friend, (int)socketValues.yesfriend);
		Assert.DoesNotContain("friendResult", Screen);
		Do("SetYesOwn");
		Assert.Contains("friendResult: Friend list is full", Screen);
	}

	[Fact]
	public void ScoresArePostedOnQuitAndServerMoneyIsPaidOnTheOnlineMenu()
	{
		RaceBob();
		float best = PlayerPrefs.GetFloat("best0_100");
		Assert.NotEqual(0, best);
		host.Restart();
		host.server.AddMoney(1, 500);
		Do("RaceMenu", "MultiPlayer");
		// 2220 left after the won race plus the 500 the server holds for id 1.
		Assert.True(WaitFor(() => Values.money == 2720, 2));
		Assert.Equal(2720, PlayerPrefs.GetInt("money"));
		Assert.Contains("onlineMoney: $2720", Screen);

		Do("quit");
		Assert.True(WaitFor(() => host.server.ScoresOf("Ann") != null, 2));
		HighScoreServer.Scores s = host.server.ScoresOf("Ann");
		Assert.Equal(new[] { best, 1, 0, 1 }, new[] { s.t100, s.win, s.lose, s.count });
	}
}
