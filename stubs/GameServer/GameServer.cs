// Stand-in for the game's server (Property.ApiUrl: rankings, recommended apps and their icons) and for
// Facebook's picture server (/{uid}/picture?width=..&height=..): an HttpListener on 127.0.0.1 at a free
// port, rankings kept in memory, ads read from GameServer/ads.json, images drawn as small PNGs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Stubs
{
	public class GameServer : IDisposable
	{
		class Entry { public string App, Name, Track; public long Score; public DateTime Time; }
		public class Ad { public string app = "", url = "", title = "", color = "#808080"; public int size = 57; }
		class AdList { public List<Ad> ads = new List<Ad>(); }

		public readonly int Port;
		public readonly string Url;
		public Func<DateTime> Now = () => DateTime.UtcNow;
		readonly HttpListener listener = new HttpListener();
		readonly List<Entry> entries = new List<Entry>();
		readonly List<Ad> ads;

		public GameServer() : this(Path.Combine(AppContext.BaseDirectory, "GameServer", "ads.json")) { }

		public GameServer(string adsJsonPath)
		{
			ads = JsonSerializer.Deserialize<AdList>(File.ReadAllText(adsJsonPath), new JsonSerializerOptions { IncludeFields = true }).ads;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + Port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public void Dispose() { listener.Close(); }

		void Serve()
		{
			while (true) {
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				string type = "application/json";
				byte[] body;
				try { body = Handle(ctx.Request, ref type); }
				catch (Exception e) { ctx.Response.StatusCode = 500; body = Encoding.UTF8.GetBytes(Json(new { result = "error", message = e.Message })); }
				if (body == null) { ctx.Response.StatusCode = 404; type = "application/json"; body = Encoding.UTF8.GetBytes(Json(new { result = "not found" })); }
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				try { ctx.Response.OutputStream.Write(body, 0, body.Length); ctx.Response.Close(); } catch (Exception) { }
			}
		}

		static string Json(object o) { return JsonSerializer.Serialize(o); }

		byte[] Handle(HttpListenerRequest req, ref string type)
		{
			var q = req.QueryString;
			string path = req.Url.AbsolutePath.Trim('/');
			string[] parts = path.Split('/');
			switch (path) {
			case "ranking/send":
				lock (entries) entries.Add(new Entry { App = q["app"] ?? "", Name = q["name"] ?? "", Score = long.Parse(q["score"]), Track = q["track"] ?? "", Time = Now() });
				return Encoding.UTF8.GetBytes(Json(new { result = "ok" }));
			case "ranking/get":
				return Encoding.UTF8.GetBytes(Ranking(q["app"] ?? "", q["name"] ?? "", q["order"] == "asc", int.TryParse(q["num"], out int n) ? n : 100));
			case "ads/recommendations":
				return Encoding.UTF8.GetBytes(Json(new { ads = ads.Select((a, i) => new { a, i }).Where(x => x.a.app != q["app"])
					.Select(x => new { x.a.url, x.a.title, icon = Url + "ads/icon/" + x.i + ".png" }) }));
			}
			type = "image/png";
			if (parts.Length == 3 && parts[0] == "ads" && parts[1] == "icon") {
				Ad ad = ads[int.Parse(Path.GetFileNameWithoutExtension(parts[2]))];
				return Png(ad.size, ad.size, Convert.ToUInt32(ad.color.TrimStart('#'), 16));
			}
			// Facebook's picture endpoint answers with the user's profile photo. Here each uid
			// gets a plain square in a colour derived from its characters, sized by the width and
			// height query values, or 50 when they are missing.
			if (parts.Length == 2 && parts[1] == "picture") {
				// A colour of the uid's own, stable between runs.
				uint rgb = 0x404040;
				foreach (char c in parts[0]) rgb = (rgb * 31 + c) & 0xFFFFFF;
				return Png(int.TryParse(q["width"], out int w) ? w : 50, int.TryParse(q["height"], out int h) ? h : 50, rgb | 0x404040);
			}
			return null;
		}

		// Each name's best entry of `from`, best first; ties keep the earlier entry first and share a rank.
		List<object> Ranked(IEnumerable<Entry> from, bool asc, out List<Entry> order)
		{
			order = from.GroupBy(e => e.Name)
				.Select(g => g.OrderBy(e => asc ? e.Score : -e.Score).ThenBy(e => e.Time).First())
				.OrderBy(e => asc ? e.Score : -e.Score).ThenBy(e => e.Time).ToList();
			var list = new List<object>();
			int rank = 0;
			for (int i = 0; i < order.Count; i++) {
				if (i == 0 || order[i].Score != order[i - 1].Score) rank = i + 1;
				list.Add(new { rank, name = order[i].Name, score = order[i].Score, track_record = order[i].Track });
			}
			return list;
		}

		string Ranking(string app, string name, bool asc, int num)
		{
			List<Entry> all, week;
			List<object> top, weekly;
			lock (entries) {
				DateTime since = Now().AddDays(-7);
				top = Ranked(entries.Where(e => e.App == app), asc, out all);
				weekly = Ranked(entries.Where(e => e.App == app && e.Time > since), asc, out week);
			}
			int me = all.FindIndex(e => e.Name == name);
			object my = me < 0 ? new { rank = 0, name, score = 0L, track_record = "" } : top[me];
			var around = me < 0 ? new List<object>() : top.Skip(Math.Max(0, me - 5)).Take(11).ToList();
			return Json(new { total = all.Count, my, weekly = weekly.Take(num), top = top.Take(num), around });
		}

		// A w x h PNG (8-bit RGBA) filled with one colour, with a darker one-pixel border.
		public static byte[] Png(int w, int h, uint rgb)
		{
			var raw = new byte[(w * 4 + 1) * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) {
					int o = y * (w * 4 + 1) + 1 + x * 4;
					uint c = x == 0 || y == 0 || x == w - 1 || y == h - 1 ? (rgb >> 1) & 0x7F7F7F : rgb;
					raw[o] = (byte)(c >> 16); raw[o + 1] = (byte)(c >> 8); raw[o + 2] = (byte)c; raw[o + 3] = 255;
				}
			return UnityEngine.Texture2D.Png(w, h, raw, true);
		}
	}
}
