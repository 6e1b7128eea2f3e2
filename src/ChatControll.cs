using System.Collections.Generic;
using UnityEngine;

/* Chat of the online game: the last lines of the room's chat and the line the player types,
 * sent to the other players of the room*/
public class ChatControll : MonoBehaviour
{
	public GameObject chatWindow; //the chat: its lines and its input
	public UILabel chatLabel; //the last lines
	public UIInput chatInput; //the line the player types
	const int linesToShow = 4; //how many of the last lines are shown

	private List<string> lines = new List<string> ();

	//shows the last lines and the input, only while in an online room
	public void ShowPartiallyChat ()
	{
		chatWindow.SetActive (PhotonNetwork.inRoom);
	}

	public void HideAllChat ()
	{
		chatWindow.SetActive (false);
	}

	public void onChatMessageReceived (string text)
	{
		lines.Add (text);
		if (lines.Count > linesToShow)
			lines.RemoveAt (0);
		chatLabel.text = string.Join ("\n", lines.ToArray ());
	}

	//the send button: the typed line goes to the other players and is shown here
	public void SendChatMessage ()
	{
		string text = chatInput.value.Trim ();
		if (text == string.Empty || !PhotonNetwork.inRoom)
			return;
		GetComponent<MultiPlayer> ().sendValueStr (5, text, Values.PlayerName);
		onChatMessageReceived (text);
		chatInput.value = string.Empty;
	}
}
