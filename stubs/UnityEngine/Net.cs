// Stand-in for UnityEngine.WWW: real HTTP GET through HttpClient, finished when constructed;
// file:// reads a local file; hosts named in EngineHost.HostMap are sent to loopback.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		/// <summary>
		/// Unity's WWW downloads in the background. This stub's constructor blocks until the
		/// response or error arrives, so isDone is fixed at true.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public WWW(string url)
		{
			if (url.StartsWith("file://"))
			{
				string path = url.Substring(7);
				if (File.Exists(path)) bytes = File.ReadAllBytes(path);
				else { error = "Couldn't open file " + path; bytes = new byte[0]; }
				return;
			}
			Uri uri = new Uri(url);
			string mapped;
			if (EngineHost.HostMap.TryGetValue(uri.Host, out mapped)) uri = new Uri("http://" + mapped + uri.PathAndQuery);
			bytes = new byte[0];
			if (EngineHost.Offline) { error = "Could not resolve host: " + uri.Host; return; }
			try
			{
				using (HttpResponseMessage res = client.Send(new HttpRequestMessage(HttpMethod.Get, uri)))
				{
					MemoryStream m = new MemoryStream();
					res.Content.ReadAsStream().CopyTo(m);
					bytes = m.ToArray();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public void Dispose() { }
	}
}
