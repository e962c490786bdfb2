// Stand-in for LeanTween's LeanTweenType: the easing curves a tween can follow (those the game uses).
public enum LeanTweenType
{
	linear, easeOutQuad, easeInQuad, easeInOutQuad, easeOutCubic, easeInOutCubic, easeOutBack
}
