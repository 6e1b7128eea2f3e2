// Stand-in for NGUI 3's UIInput: holds the typed text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	string typed = "";

	public string value
	{
		get { return typed; }
		set { typed = value ?? ""; }
	}
}
