// Stand-in for NGUI 3's UILabel: holds its text and font size. Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	string content = "";

	public string text
	{
		get { return content; }
		set { content = value ?? ""; }
	}

	public int fontSize { get; set; } = 16;
}
