/*
 * Stands in for HTTP in tests: each Get or Post records its URL and body, then answers at once
 * with the fields set beforehand.
 */
using System.Collections.Generic;
using BrataRen.Framework.Http;

namespace Tests.Framework
{
    /// <summary>
    /// Answers every request at once with the configured response and records what was sent.
    /// </summary>
    public class FakeHttpAdapter : IHttpAdapter
    {
        public string Text;
        public HttpError Error = HttpError.None;
        public string ErrorPayload;
        public readonly List<string> Urls = new List<string>();
        public readonly List<byte[]> Payloads = new List<byte[]>();

        public void Get(string url, HttpResponseHandler callback, bool i_onlyBytes = false)
        {
            // Sent as a Post with a null body, so Payloads gains a null entry and stays
            // index-aligned with Urls.
            Post(url, null, callback);
        }

        public void Post(string url, byte[] payload, HttpResponseHandler callback)
        {
            Urls.Add(url);
            Payloads.Add(payload);
            // Called before Post returns, so a test can check the result right after the call.
            callback(Text, Error, null, ErrorPayload);
        }
    }
}
