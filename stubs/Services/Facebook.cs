// Plain stand-in of the Facebook SDK for Unity (a sign-in service). It signs in the user that the
// host sets, answers the two Graph queries the game sends (invitable friends, a user's picture)
// from the host's friend list, and answers app requests with an id and the recipients.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET }
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Text that is not JSON, such as the empty text of a failed request, gives null.
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public FBResult(string text, string error = null) { Text = text; Error = error; }
}

public static class FB
{
	public class Person
	{
		public string id, name, pictureUrl;
	}

	// What the host sets: the player who signs in and his friends.
	public static Person Me = new Person();
	public static List<Person> Friends = new List<Person>();
	// A test can make the next login fail or the next dialog be cancelled.
	public static string NextLoginError;
	public static bool CancelNextDialog;

	static int requests;
	public static bool IsLoggedIn { get; private set; }
	public static string AccessToken { get; private set; } = "";
	public static string UserId { get; private set; } = "";

	public static void Login(string scope, Action<FBResult> callback)
	{
		if (NextLoginError != null)
		{
			callback(new FBResult("", NextLoginError));
			NextLoginError = null;
			return;
		}
		IsLoggedIn = true;
		UserId = Me.id;
		AccessToken = "token-" + Me.id;
		callback(new FBResult(JsonSerializer.Serialize(new { user_id = UserId, access_token = AccessToken })));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = AccessToken = "";
	}

	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
	{
		string[] parts = query.Split('?');
		string[] path = parts[0].Trim('/').Split('/');
		Dictionary<string, string> args = parts.Length < 2 ? new Dictionary<string, string>()
			: parts[1].Split('&').Select(a => a.Split('=')).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : "");
		if (!IsLoggedIn)
			callback(new FBResult("", "not logged in"));
		else if (path.Last() == "invitable_friends")
		{
			int limit = args.ContainsKey("limit") ? int.Parse(args["limit"]) : Friends.Count;
			var data = Friends.Take(limit).Select(f => new { f.id, f.name, picture = new { data = new { url = f.pictureUrl } } });
			callback(new FBResult(JsonSerializer.Serialize(new { data })));
		}
		else if (path.Last() == "picture" && Friends.Concat(new[] { Me }).Any(p => p.id == path[0]))
		{
			Person p = Friends.Concat(new[] { Me }).First(f => f.id == path[0]);
			callback(new FBResult(JsonSerializer.Serialize(new { data = new { url = p.pictureUrl } })));
		}
		else callback(new FBResult("", "unknown query " + query));
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
		string data, string title, Action<FBResult> callback)
	{
		if (CancelNextDialog)
		{
			CancelNextDialog = false;
			callback(new FBResult(JsonSerializer.Serialize(new { cancelled = true })));
			return;
		}
		string request = "request-" + ++requests;
		Debug.Log("FB.AppRequest " + request + " \"" + message + "\" to " + to.Length + ": " + string.Join(",", to));
		callback(new FBResult(JsonSerializer.Serialize(new { request, to })));
	}
}

public static class Util
{
	public static string GetPictureURL(string facebookID)
	{
		return "/" + facebookID + "/picture?type=square&redirect=false";
	}

	public static string DeserializePictureURLString(string response)
	{
		var answer = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(response);
		return DeserializePictureURLObject(answer);
	}

	public static string DeserializePictureURLObject(Dictionary<string, object> picture)
	{
		return (string)((Dictionary<string, object>)picture["data"])["url"];
	}
}
