namespace BrataRen.Framework.Http
{
	/// <summary>
	/// Outcome of an HTTP request at transport level: None when a response arrived, Client when
	/// the request failed or ended unfinished, Timeout when it took too long.
	/// </summary>
	public enum HttpError
	{
		None,
		Client,
		Timeout
	}
}
