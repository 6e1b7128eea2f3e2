using System.Collections;
using UnityEngine;

/* A row of the friend list in the online menu (OnLineRaceMenu.updateFriendList sets its id and its
 * name). Choosing it shows PrefabForFriendListOption under it; the option's buttons send JoinFriend
 * or RemoveFriend up to the row*/
public class FriendItem : MonoBehaviour
{
	public int id; //the friend's PlayerID

	//the row was chosen: the options are shown under it
	public void ShowFriendOptions ()
	{
		GameObject option = Values.onLineRaceMenu.PrefabForFriendListOption;
		option.transform.parent = transform;
		option.transform.localPosition = Vector3.zero;
		option.SetActive (true);
	}

	//joins the free drive room the friend is in (the high score server knows it)
	public void JoinFriend ()
	{
		if (isChosen ())
			Camera.main.GetComponent<HSController> ().StartCoroutine (join (id, name));
	}

	public void RemoveFriend ()
	{
		if (isChosen ()) {
			Values.onLineRaceMenu.DeleteFriend (id);
			Values.onLineRaceMenu.updateFriendList ();
		}
	}

	bool isChosen ()
	{
		return Values.onLineRaceMenu.PrefabForFriendListOption.transform.parent == transform;
	}

	IEnumerator join (int friendId, string friendName)
	{
		WWW www = Camera.main.GetComponent<HSController> ().GetPlayerCurrentRoom (friendId);
		yield return www;
		// a free drive room is named "<name>_<hp>_0"
		string room = string.IsNullOrEmpty (www.error) ? www.text.Trim () : string.Empty;
		string[] parts = room.Split ('_');
		if (parts.Length < 3 || parts [2] != "0") {
			Values.StringMessage = friendName + " is not in free drive now";
			Values.mainController.SetMessage (4f, Color.yellow, 40, false, 50);
			yield break;
		}
		Values.RoomNameToJoin = room;
		Values.isJoinFriendsFreeDrive = true;
		Values.isVisibleRoom = true; // MultiPlayer.OnJoinedLobby joins a friend's room only for a visible room
		Values.raceMode = 0;
		Values.onLineRaceMenu.JoinRacing ();
	}
}
