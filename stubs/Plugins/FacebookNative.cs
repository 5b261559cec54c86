// Stand-in for the phone's Facebook plugin (Java class jp.brarovik.services.social.FacebookNative) together with
// Facebook's SDK and servers: a small social graph read from a JSON file; every answer goes to the
// FacebookReceiver object through UnitySendMessage, in the shapes FacebookReceiver reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Stubs
{
	public class FacebookNative
	{
		public class User { public long uid; public string first_name = "", last_name = ""; public bool is_app_user; public long? score; }
		public class AppRequest { public string request_id = "", message = ""; public long from; }
		public class Graph { public User me = new User(); public List<User> friends = new List<User>(); public List<AppRequest> app_requests = new List<AppRequest>(); }

		const string Receiver = "FacebookReceiver";
		public readonly Graph Data;
		public bool Session;

		public FacebookNative() : this(Path.Combine(AppContext.BaseDirectory, "Plugins", "facebook.json")) { }

		public FacebookNative(string socialGraphJsonPath)
		{
			Data = JsonSerializer.Deserialize<Graph>(File.ReadAllText(socialGraphJsonPath), new JsonSerializerOptions { IncludeFields = true });
		}

		// Prints the call; opens the session a call needs (the user accepts); offline, answers `error` and returns false.
		bool Call(string error, string name, params object[] args)
		{
			EngineHost.Print("FacebookNative." + name + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a is string ? "\"" + a + "\"" : a)) + ")");
			if (EngineHost.Offline) {
				Send(error, "The Internet connection appears to be offline.");
				return false;
			}
			// Every call's login dialog is taken as accepted in this stub, whereas the real SDK
			// shows the dialog and the user may cancel it. The session then stays open until
			// logout.
			if (!Session) {
				Session = true;
				EngineHost.Print("Facebook: login dialog for " + Data.me.first_name + " " + Data.me.last_name + ": accepted");
			}
			return true;
		}

		void Send(string method, string arg) { EngineHost.UnitySendMessage(Receiver, method, arg); }
		static string Json(object o) { return JsonSerializer.Serialize(o); }
		static object Public(User u) { return new { u.uid, u.first_name, u.last_name, u.is_app_user }; }
		IEnumerable<User> All() { return new[] { Data.me }.Concat(Data.friends); }

		IEnumerable<User> ByIds(string ids)
		{
			var set = (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
			return All().Where(u => set.Contains(u.uid.ToString()));
		}

		// The multi-query answer: a "scores" set (users that have a score) and a "users" set.
		void Scores(IEnumerable<User> users)
		{
			var list = users.Distinct().ToList();
			Send("OnGetScoresCompleted", Json(new object[] {
				new { name = "scores", fql_result_set = list.Where(u => u.score != null).Select(u => new { user_id = u.uid, value = u.score.Value }) },
				new { name = "users", fql_result_set = list.Select(Public) } }));
		}

		public void getMe()
		{
			if (Call("OnGetMeError", "getMe")) Send("OnGetMeCompleted", Json(new[] { Public(Data.me) }));
		}

		public void getFriends() { getFriends(false); }

		public void getFriends(bool appUser)
		{
			if (Call("OnGetFriendsError", "getFriends", appUser))
				Send("OnGetFriendsCompleted", Json(Data.friends.Where(u => !appUser || u.is_app_user).Select(Public)));
		}

		public void getUsers(string ids)
		{
			if (Call("OnGetUsersError", "getUsers", ids)) Send("OnGetUsersCompleted", Json(ByIds(ids).Select(Public)));
		}

		public void postToWall(string link_url, string title, string description, string picture_url)
		{
			// The Completed answer comes without anything being posted anywhere.
			if (Call("OnPostToWallError", "postToWall", link_url, title, description, picture_url)) Send("OnPostToWallCompleted", "");
		}

		public void postToWall(string message, string link_url, string title, string caption, string description, string picture_url)
		{
			if (Call("OnPostToWallError", "postToWall", message, link_url, title, caption, description, picture_url)) Send("OnPostToWallCompleted", "");
		}

		public void getFriendScores(bool requestMyScore)
		{
			if (Call("OnGetScoresError", "getFriendScores", requestMyScore)) Scores((requestMyScore ? new[] { Data.me } : new User[0]).Concat(Data.friends));
		}

		public void getMyScore()
		{
			if (Call("OnGetScoresError", "getMyScore")) Scores(new[] { Data.me });
		}

		public void getUserScores(string ids, bool requestMyScore)
		{
			if (Call("OnGetScoresError", "getUserScores", ids, requestMyScore)) Scores((requestMyScore ? new[] { Data.me } : new User[0]).Concat(ByIds(ids)));
		}

		public void postScore(int score)
		{
			if (!Call("OnPostScoreError", "postScore", score)) return;
			Data.me.score = score;
			Send("OnPostScoreCompleted", "");
		}

		public void getAppRequests(string id, string sender_uid)
		{
			if (Call("OnGetAppRequestsError", "getAppRequests", id, sender_uid))
				Send("OnGetAppRequestsCompleted", Json(Data.app_requests
					.Where(r => (string.IsNullOrEmpty(id) || r.request_id == id) && (string.IsNullOrEmpty(sender_uid) || r.from.ToString() == sender_uid))
					.Select(r => new { r.request_id, r.message })));
		}

		public void deleteAppRequest(string id)
		{
			if (!Call("OnDeleteAppRequestError", "deleteAppRequest", id)) return;
			if (Data.app_requests.RemoveAll(r => r.request_id == id) > 0) Send("OnDeleteAppRequestCompleted", "");
			else Send("OnDeleteAppRequestError", "(#100) Unknown request id " + id);
		}

		public void postAppRequest(string data)
		{
			if (Call("OnPostAppRequestError", "postAppRequest", data)) Send("OnPostAppRequestCompleted", "");
		}

		public void postAppRequest(string ids, string title, string message, string data, bool frictionless)
		{
			if (Call("OnPostAppRequestError", "postAppRequest", ids, title, message, data, frictionless)) Send("OnPostAppRequestCompleted", "");
		}

		public void postPhoto(string message, string pngBase64)
		{
			if (Call("OnPostPhotoError", "postPhoto", message, "<" + Convert.FromBase64String(pngBase64).Length + " bytes of PNG>")) Send("OnPostPhotoCompleted", "");
		}

		public void login(string permissions)
		{
			if (Call("OnLoginError", "login", permissions)) Send("OnLoginCompleted", "");
		}

		public void logout()
		{
			EngineHost.Print("FacebookNative.logout()");
			Session = false;
		}

		public string getAccessToken()
		{
			EngineHost.Print("FacebookNative.getAccessToken()");
			// This stub builds the token from the user's id, unlike a real access token, which
			// Facebook's servers issue; with no session it gives an empty string.
			return Session ? "stub-token-" + Data.me.uid : "";
		}

		// Not printed: the game polls it every frame while it connects.
		public bool isVaildSession()
		{
			return Session;
		}
	}
}
