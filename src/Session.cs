/// <summary>
/// What the play session shares across screens: the red balloon that tells the player an action
/// was refused.
/// </summary>
public static class Session
{
	public static readonly BalloonText ErrorBalloonText = new BalloonText( "FloatingTextPro_InfoNormal_Red" );
}
