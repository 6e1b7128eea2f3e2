// Stand-in for NGUI 3's UISprite: a widget(colour, alpha, enabled). Nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
}
