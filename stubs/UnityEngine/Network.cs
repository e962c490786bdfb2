// Stand-in for the game engine's WWW (HTTP requests). A request is made for real only when the URL's
// host:port equals EngineLoop.AllowedHttpHost (set by the host, or the ENGINE_ALLOWED_HTTP_HOST environment
// variable); any other address is never contacted: the WWW is done at once with an error text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The request runs on a background task; the properties give its bytes, headers, text and
	/// error only once m_done is set, and empty values until then.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool m_done;
		string m_error;
		byte[] m_bytes = new byte[0];
		Dictionary<string, string> m_headers = new Dictionary<string, string>();
		Texture2D m_texture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			string target = null;
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == "http" || uri.Scheme == "https")) target = uri.Host + ":" + uri.Port;
			string allowed = EngineLoop.AllowedHttpHost;
			if (target == null || string.IsNullOrEmpty(allowed) || !string.Equals(target, allowed.Trim(), StringComparison.OrdinalIgnoreCase))
			{
				m_error = "Cannot connect to destination host: network access to " + (target ?? url) + " is not allowed";
				m_done = true;
				return;
			}
			var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage resp = await s_client.SendAsync(request).ConfigureAwait(false))
					{
						var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						m_headers = hs;
						if ((int)resp.StatusCode >= 400) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e) { m_error = e.InnerException?.Message ?? e.Message; }
				finally { m_done = true; }
			});
		}

		public string url { get; }
		public bool isDone => m_done;
		public override bool keepWaiting => !m_done;
		/// <summary>
		/// Only 0 or 1 in this stub, while the engine's WWW reports partial download progress.
		/// </summary>
		public float progress => m_done ? 1f : 0f;
		public string error => m_done ? m_error : null;
		public byte[] bytes => m_done ? m_bytes : new byte[0];
		public string text => m_done ? System.Text.Encoding.UTF8.GetString(m_bytes) : "";
		public Dictionary<string, string> responseHeaders => m_done ? m_headers : new Dictionary<string, string>();
		// As in the engine: bytes that are not an image give an 8x8 texture with an empty name.
		public Texture2D texture
		{
			get
			{
				if (m_texture != null) return m_texture;
				var t = new Texture2D(8, 8);
				if (m_done && t.LoadImage(m_bytes)) t.name = url;
				return m_texture = t;
			}
		}
		/// <summary>
		/// Does nothing in this stub, while the engine's Dispose aborts a download still running.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s);
	}
}
