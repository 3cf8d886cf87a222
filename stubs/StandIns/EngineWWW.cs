// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, doing real HTTP with System.Net.Http on a background task.
// When EngineHost.ServerUrl (GAME_SERVER_URL) is set, every request's scheme, host and port are replaced by it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task m_task;
		private volatile bool m_bDone;
		private byte[] m_bytes = new byte[0];
		private string m_strError;

		public WWW(string a_strUrl) : this(a_strUrl, null, null) { }
		public WWW(string a_strUrl, WWWForm a_form) : this(a_strUrl, a_form.data, a_form.headers) { }
		public WWW(string a_strUrl, byte[] a_postData, Dictionary<string, string> a_headers)
		{
			url = a_strUrl;
			m_task = Task.Run(() => Send(a_strUrl, a_postData, a_headers));
		}

		public string url { get; private set; }
		public bool isDone { get { return m_bDone; } }
		public string error { get { return m_bDone ? m_strError : null; } }
		public byte[] bytes { get { return m_bDone ? m_bytes : new byte[0]; } }
		/// <summary>
		/// Does nothing in this stub, so the request's task runs on to its end, unlike Unity, where
		/// disposing a WWW that is still downloading aborts it.
		/// </summary>
		public void Dispose() { }
		internal void Wait(int a_nMilliseconds) { m_task.Wait(a_nMilliseconds); }

		public static string EscapeURL(string a_str) { return Uri.EscapeDataString(a_str).Replace("%20", "+"); }

		private static string Rewrite(string a_strUrl)
		{
			string strServer = EngineHost.ServerUrl;
			if (string.IsNullOrEmpty(strServer)) return a_strUrl;
			Uri server = new Uri(strServer);
			UriBuilder ub = new UriBuilder(a_strUrl) { Scheme = server.Scheme, Host = server.Host, Port = server.Port };
			return ub.Uri.AbsoluteUri;
		}

		private void Send(string a_strUrl, byte[] a_postData, Dictionary<string, string> a_headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(a_postData == null ? HttpMethod.Get : HttpMethod.Post, Rewrite(a_strUrl));
				if (a_postData != null)
				{
					req.Content = new ByteArrayContent(a_postData);
					req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
				}
				if (a_headers != null)
					foreach (KeyValuePair<string, string> kv in a_headers)
					{
						if (req.Content != null && kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
							req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(kv.Value);
						else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				using (HttpResponseMessage res = s_client.Send(req))
				{
					if (res.IsSuccessStatusCode)
					{
						using (MemoryStream ms = new MemoryStream()) { res.Content.ReadAsStream().CopyTo(ms); m_bytes = ms.ToArray(); }
					}
					else m_strError = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception ex) { m_strError = ex.Message; }
			m_bDone = true;
		}
	}

	public class WWWForm
	{
		private readonly List<string[]> m_fields = new List<string[]>();
		private readonly List<object[]> m_files = new List<object[]>();
		private readonly string m_strBoundary = "----EngineFormBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string a_strName, string a_strValue) { m_fields.Add(new[] { a_strName, a_strValue ?? "" }); }
		public void AddBinaryData(string a_strName, byte[] a_data, string a_strFileName = null, string a_strMime = null)
		{
			m_files.Add(new object[] { a_strName, a_data, a_strFileName ?? "file.dat", a_strMime ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_strBoundary + "\"" } };
			}
		}

		public byte[] data
		{
			get
			{
				if (m_files.Count == 0)
				{
					List<string> lt = new List<string>();
					foreach (string[] f in m_fields) lt.Add(WWW.EscapeURL(f[0]) + "=" + WWW.EscapeURL(f[1]));
					return Encoding.UTF8.GetBytes(string.Join("&", lt));
				}
				MemoryStream ms = new MemoryStream();
				Action<string> put = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (string[] f in m_fields)
					put("--" + m_strBoundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f[0] + "\"\r\n\r\n" + f[1] + "\r\n");
				foreach (object[] f in m_files)
				{
					put("--" + m_strBoundary + "\r\nContent-Type: " + f[3] + "\r\nContent-disposition: form-data; name=\"" + f[0] + "\"; filename=\"" + f[2] + "\"\r\n\r\n");
					byte[] b = (byte[])f[1] ?? new byte[0];
					ms.Write(b, 0, b.Length);
					put("\r\n");
				}
				put("--" + m_strBoundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}
