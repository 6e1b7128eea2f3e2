/*
 * Online free-drive tests in which Alice's game talks to Bob, whose client is driven through the
 * PhotonTest hooks. Each test starts with BobJoinsAlicesFreeDrive; Bob calls his car's RPCs, and
 * Sent drains what Alice sent, so every check sees only the RPCs since the previous drain.
 * SendValueStr with variable 6 carries invitations and their answers, 7 the room name and 5 chat,
 * while SendValue 6 carries the chosen bet, which decides whether Alice moves on to loading the
 * race room.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Online free drive: Bob, the other player, is played through the Photon stand-in as the network would.
public class OnlineFreeDriveTests : Game
{
	PhotonPlayer bob;
	PhotonView bobCar;

	MultiPlayer Multi => host.scene.main.multiPlayer;

	// Alice drives in an online free-drive room; Bob joins it and his 200 hp car appears 15 m ahead of hers.
	void BobJoinsAlicesFreeDrive()
	{
		Do("BuyCar", "FreeDrive", "MultiPlayer", "set nameInput Alice", "OkPlayerName");
		Assert.True(WaitFor(() => Values.menuIndex == -1, 10));
		bob = PhotonTest.AddPlayer("Bob");
		PhotonTest.JoinRoom(bob);
		Transform a = Values.car.transform;
		Vector3 at = a.position + a.forward * 15;
		bobCar = PhotonTest.Instantiate(bob, "car1", at, a.rotation).GetComponent<PhotonView>();
		Wait(0.1f);
		PhotonTest.SendStream(bobCar, at, a.rotation, 0f, 0f, 0f, 0f, 0f, false, false, false, false, Vector3.zero, 0, 800f);
		// The '?'-separated car data goes as variable 1; its first and fourth fields show as
		// "200hp" and "250Nm" in Bob's label.
		Bob("SendValueStr", 1, "200?6000?1100?250?4000?0.3?7000?RWD?2?1?1", "Bob");
		Wait(0.5f);
		// Drains Alice's RPCs from the setup, so a test's first Sent call sees only what came
		// after it.
		PhotonTest.TakeRpcs();
	}

	void Bob(string method, params object[] args)
	{
		PhotonTest.SendRpc(bobCar, method, args);
	}

	// what Alice's client sent to the others since the last look
	static string Sent()
	{
		// Each RPC becomes one line "method arg,arg,...", for instance "SendValueStr
		// 6,Invitation,Bob".
		return string.Join("\n", PhotonTest.TakeRpcs().Select(r => r.method + " " + string.Join(",", r.args)));
	}

	[Fact]
	public void TappedCarAcceptsAndAnEqualBetTakesAliceToTheInvitationRoom()
	{
		BobJoinsAlicesFreeDrive();
		Assert.Contains("label(Clone): Bob |  | 200hp | 250Nm", Screen);

		Do("Inviting", "tap car1(Clone)");
		Assert.Contains("message: Invitation has been sent, wait for response", Screen);
		Assert.Contains("SendValueStr 6,Invitation,Bob", Sent());

		Bob("SendValueStr", 6, "AcceptInvitation", "Alice");
		Assert.Contains("stakes: +$310 | -$155", Screen); // the mean of 2 x 200 hp and 2 x 110 hp, half of it lost
		// Alice, as the inviter, picks the room name and sends it to Bob as variable 7.
		string room = Values.RandomRoomToInvite;
		Assert.Contains("SendValueStr 7," + room + ",Bob", Sent());

		Do("SetToggleNeg 1");
		Bob("SendValue", 6, 1);
		Assert.True(WaitFor(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == room, 3));
		Assert.Equal((int)Values.menuIndexEn.loadingInGame, Values.menuIndex);
		Assert.Equal(2, PhotonNetwork.room.maxPlayers);
		Assert.Equal(2, Values.raceMode); // bet 1 is the 1000 m race

		// In the race room Bob joins again with a new car and resends his car data before the race
		// screen (menuIndex 10) comes up.
		PhotonTest.JoinRoom(bob);
		bobCar = PhotonTest.Instantiate(bob, "car1", Vector3.zero, Quaternion.identity).GetComponent<PhotonView>();
		Wait(0.1f);
		PhotonTest.SendStream(bobCar, Values.mainController.racing.pos2, Quaternion.identity, 0f, 0f, 0f, 0f, 0f, false, false, false, false, Vector3.zero, 0, 900f);
		Bob("SendValueStr", 1, "200?6000?1100?250?4000?0.3?7000?RWD?2?1?1", "Bob");
		Bob("SendValueStr", 4, "0.2?0.2?40000?40000?0?0?1?1", "Bob");
		Assert.True(WaitFor(() => Values.menuIndex == 10, 5));
		Assert.Equal(new[] { 310, 155 }, new[] { Values.MoneyIfWin, Values.MoneyIfLose }); // the stake agreed
	}

	[Fact]
	public void InvitedAliceSaysYesAndJoinsTheRoomBobCreates()
	{
		BobJoinsAlicesFreeDrive();
		Bob("SendValueStr", 6, "Invitation", "Alice");
		Do("YES_Button");
		Assert.Contains("SendValueStr 6,AcceptInvitation,Bob", Sent());
		Assert.Contains("stakes: +$310 | -$155", Screen);

		Bob("SendValueStr", 6, "Invitation", "Alice"); // while negotiating she is busy
		Assert.Contains("SendValueStr 6,Negotiating,Bob", Sent());

		// This time the room name comes from Bob, as variable 7.
		Bob("SendValueStr", 7, "Bob#1", "Alice");
		Do("SetToggleNeg 12");
		Bob("SendValue", 6, 10);
		Wait(2);
		Assert.Equal((int)Values.menuIndexEn.loadingInGame, Values.menuIndex);
		Assert.False(PhotonNetwork.inRoom); // waits until Bob's room is listed
		// Bob leaves free drive and creates Bob#1 with two places; only then can Alice join it.
		PhotonTest.LeaveRoom(bob);
		PhotonTest.CreateRoom(bob, "Bob#1", 2);
		Assert.True(WaitFor(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == "Bob#1", 3));
		Assert.Equal(4, Values.raceMode);
	}

	[Fact]
	public void DifferentBetsAgreeOnNothingAndBobsNoClosesTheBet()
	{
		BobJoinsAlicesFreeDrive();
		Bob("SendValueStr", 6, "Invitation", "Alice");
		Do("YES_Button", "SetToggleNeg 0");
		// Alice's bet 0 and Bob's 2 differ, which shows panel 8; Bob's -2 then hides it, shows 9
		// and leaves Alice driving with raceMode 0.
		Bob("SendValue", 6, 2);
		Wait(0.5f);
		Assert.True(Multi.negotiotions[8].activeSelf);

		Bob("SendValue", 6, -2);
		Wait(0.1f);
		Assert.False(Multi.negotiotions[8].activeSelf);
		Assert.True(Multi.negotiotions[9].activeSelf);
		Assert.Equal(0, Values.raceMode);
		Assert.Equal(-1, Values.menuIndex);
	}

	[Fact]
	public void RejectedOrUnansweredInvitationsEndTheInviting()
	{
		BobJoinsAlicesFreeDrive();
		Do("Inviting", "tap car1(Clone)");
		Bob("SendValueStr", 6, "RejectInvitation", "Alice");
		Assert.Contains("message: Invitation was rejected", Screen);
		Assert.True(Multi.negotiotions[9].activeSelf);

		Do("Inviting", "tap car1(Clone)");
		// A new invitation hides the result panel 9 again until the next answer or the timeout.
		Assert.False(Multi.negotiotions[9].activeSelf);
		Assert.True(WaitFor(() => Multi.negotiotions[9].activeSelf, 15)); // 10 s without an answer

		Bob("SendValueStr", 6, "Invitation", "Alice");
		Assert.Contains("yes_no_label: Player 'Bob' (200hp) is invitng you to Race.  | Accept the race?", Screen);
		// Drains the invitation RPCs first so the next check sees only the rejection.
		Sent();
		Do("Cancel_Button");
		Assert.Contains("SendValueStr 6,RejectInvitation,Bob", Sent());
		Assert.Equal(-1, Values.menuIndex);
		Assert.False(Multi.negotiotions[8].activeSelf);
	}

	[Fact]
	public void ChatLineIsSentAndReceived()
	{
		BobJoinsAlicesFreeDrive();
		Do("set chatInput hello Bob", "SendChatMessage");
		// Chat goes out as variable 5 with the sender's name, and both lines show in order.
		Assert.Contains("SendValueStr 5,hello Bob,Alice", Sent());

		Bob("SendValueStr", 5, "hi Alice", "Bob");
		Assert.Contains("chatLines: hello Bob | hi Alice", Screen);
	}

	[Fact]
	public void LeavingTheRoomReturnsToTheGarage()
	{
		BobJoinsAlicesFreeDrive();
		// Leaving disconnects from Photon and brings back the garage with Alice's own car0.
		Do("ExitFromTheRoom", "wait 1");
		Assert.Equal(0, Values.menuIndex);
		Assert.False(PhotonNetwork.connected);
		Assert.Equal("car0", Values.car.name);
	}
}
