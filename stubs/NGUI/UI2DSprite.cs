// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite. The game only shows and hides
// these, so it adds nothing to UIWidget; nothing is drawn.
using UnityEngine;

public class UI2DSprite : UIWidget
{
}
