namespace BrataRen.Framework.Http
{
	/// <summary>
	/// Sends HTTP requests and reports each result through its handler.
	/// </summary>
	public interface IHttpAdapter
	{
		void Get(string url, HttpResponseHandler callback, bool i_onlyBytes = false);
		void Post(string url, byte[] payload, HttpResponseHandler callback);
	}
}
