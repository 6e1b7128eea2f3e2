using System.Collections;
using System.Globalization;
using UnityEngine;

/* The game's high score server: registers the player's name (menu 18), posts the best results,
 * tells the room the player is in, answers the room of a friend and pays out the money the server
 * holds for the player. Requests are form posts, answers plain text*/
public class HSController : MonoBehaviour
{
	public string url = "http://127.0.0.1:8080/"; //address of the server, ends with '/'
	public UIInput nameInput; //the name typed on menu 18

	public void PostScores (string name, float t100, float t200, float t500, float maxSpeed, int win, int lose, int count)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("name", name);
		form.AddField ("t100", t100.ToString (CultureInfo.InvariantCulture));
		form.AddField ("t200", t200.ToString (CultureInfo.InvariantCulture));
		form.AddField ("t500", t500.ToString (CultureInfo.InvariantCulture));
		form.AddField ("maxSpeed", maxSpeed.ToString (CultureInfo.InvariantCulture));
		form.AddField ("win", win.ToString ());
		form.AddField ("lose", lose.ToString ());
		form.AddField ("count", count.ToString ());
		new WWW (url + "scores", form);
	}

	//"-" when the player is in no room
	public void SetPlayerCurrentRoom (string room)
	{
		if (Values.PlayerID == 0)
			return;
		WWWForm form = new WWWForm ();
		form.AddField ("id", Values.PlayerID.ToString ());
		form.AddField ("room", room);
		new WWW (url + "room", form);
	}

	//the answer is the room the player is in, "-" when none
	public WWW GetPlayerCurrentRoom (int id)
	{
		return new WWW (url + "room?id=" + id);
	}

	public void CheckMoneyToRecieve ()
	{
		if (Values.PlayerID != 0)
			StartCoroutine (receiveMoney ());
	}

	IEnumerator receiveMoney ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("id", Values.PlayerID.ToString ());
		WWW www = new WWW (url + "money", form);
		yield return www;
		int money;
		if (string.IsNullOrEmpty (www.error) && int.TryParse (www.text, out money) && money != 0)
			Values.UpdateMoney (money);
	}

	/* OK of menu 18: registers the typed name, keeps it with the id the server gives and goes on
	 * online; with no name MultiPlayer shows menu 18 again*/
	public void OkPlayerName ()
	{
		// '_' separates the parts of the room names
		string name = nameInput.value.Replace ("_", string.Empty).Trim ();
		if (name == string.Empty) {
			GetComponent<MainController> ().MultiPlayer ();
			return;
		}
		StartCoroutine (register (name));
	}

	IEnumerator register (string name)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("name", name);
		WWW www = new WWW (url + "register", form);
		yield return www;
		int id;
		if (!string.IsNullOrEmpty (www.error) || !int.TryParse (www.text, out id)) {
			Values.StringMessage = "No connection to the server, try again";
			GetComponent<MainController> ().SetMessage (4f, Color.red, 35, false, 50);
			yield break;
		}
		PlayerPrefs.SetString ("PlayerName", name);
		PlayerPrefs.SetInt ("PlayerID", id);
		Values.PlayerName = name;
		Values.PlayerID = id;
		GetComponent<MainController> ().MultiPlayer ();
	}
}
