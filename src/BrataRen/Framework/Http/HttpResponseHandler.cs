namespace BrataRen.Framework.Http
{
	/// <summary>
	/// Result of an HTTP request: the response text (or the error text), the transport error,
	/// the response bytes and, on error, the body the server sent.
	/// </summary>
	public delegate void HttpResponseHandler(string i_responseAsText, HttpError i_httpError, byte[] i_responseAsBytes, string i_errorPayload);
}
