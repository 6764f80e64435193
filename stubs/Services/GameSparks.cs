// Plain stand-in of GameSparks (the game's server), kept in memory: connecting with Facebook makes
// the signed-in Facebook user the player, the "highscore" event keeps each player's best score per
// level, and "highscorebylevel.level.N" answers level N's best entries, highest first. A request
// with no player connected answers with an error.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Core
{
	public class GSData
	{
		readonly Dictionary<string, object> values;
		public GSData(Dictionary<string, object> values) { this.values = values; }
		public string GetString(string key) { return values.ContainsKey(key) ? values[key].ToString() : null; }
	}

	// The server's memory. The host may enter other players' scores, as the live server has them.
	public static class InMemoryServer
	{
		public class Entry
		{
			public string facebookId, name;
			public long score;
		}

		public static FB.Person Player;
		public static readonly Dictionary<int, List<Entry>> Scores = new Dictionary<int, List<Entry>>();

		public static void PostScore(FB.Person player, int level, long score)
		{
			if (!Scores.ContainsKey(level)) Scores[level] = new List<Entry>();
			Entry entry = Scores[level].FirstOrDefault(e => e.facebookId == player.id);
			if (entry == null) Scores[level].Add(new Entry { facebookId = player.id, name = player.name, score = score });
			else entry.score = Math.Max(entry.score, score);
		}
	}
}

namespace GameSparks.Api.Responses
{
	public class GSResponse
	{
		public bool HasErrors { get; internal set; }
	}

	public class AuthenticationResponse : GSResponse { }
	public class LogEventResponse : GSResponse { }

	public class LeaderboardDataResponse : GSResponse
	{
		public IEnumerable<_LeaderboardData> Data { get; internal set; } = new _LeaderboardData[0];

		public class _LeaderboardData
		{
			internal InMemoryServer.Entry entry;
			public string UserName { get { return entry.name; } }
			public GSData ExternalIds { get { return new GSData(new Dictionary<string, object> { { "FB", entry.facebookId } }); } }
			public long? GetNumberValue(string name) { return name == "score" ? entry.score : (long?)null; }
		}
	}
}

namespace GameSparks.Api.Requests
{
	public class FacebookConnectRequest
	{
		string token;
		public FacebookConnectRequest SetAccessToken(string accessToken) { token = accessToken; return this; }

		/// <summary>
		/// Send calls the callback before it returns, unlike the GameSparks SDK, whose requests go
		/// over the network and answer later; the other two requests here answer at once in the
		/// same way.
		/// </summary>
		public void Send(Action<AuthenticationResponse> callback)
		{
			bool valid = FB.IsLoggedIn && token == FB.AccessToken;
			if (valid) InMemoryServer.Player = FB.Me;
			callback(new AuthenticationResponse { HasErrors = !valid });
		}
	}

	public class LogEventRequest
	{
		string key;
		readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
		public LogEventRequest SetEventKey(string eventKey) { key = eventKey; return this; }
		public LogEventRequest SetEventAttribute(string name, string value) { attributes[name] = value; return this; }

		public void Send(Action<LogEventResponse> callback)
		{
			long score = 0;
			int level = 0;
			bool valid = InMemoryServer.Player != null && key == "highscore"
				&& long.TryParse(attributes.GetValueOrDefault("score"), out score) && int.TryParse(attributes.GetValueOrDefault("level"), out level);
			if (valid) InMemoryServer.PostScore(InMemoryServer.Player, level, score);
			callback(new LogEventResponse { HasErrors = !valid });
		}
	}

	public class LeaderboardDataRequest
	{
		const string Prefix = "highscorebylevel.level.";
		int count;
		string shortCode;
		public LeaderboardDataRequest SetEntryCount(int entryCount) { count = entryCount; return this; }
		public LeaderboardDataRequest SetLeaderboardShortCode(string code) { shortCode = code; return this; }

		public void Send(Action<LeaderboardDataResponse> callback)
		{
			int level;
			if (InMemoryServer.Player == null || !shortCode.StartsWith(Prefix) || !int.TryParse(shortCode.Substring(Prefix.Length), out level))
			{
				callback(new LeaderboardDataResponse { HasErrors = true });
				return;
			}
			List<InMemoryServer.Entry> entries = InMemoryServer.Scores.GetValueOrDefault(level) ?? new List<InMemoryServer.Entry>();
			callback(new LeaderboardDataResponse
			{
				Data = entries.OrderByDescending(e => e.score).Take(count)
					.Select(e => new LeaderboardDataResponse._LeaderboardData { entry = e }).ToList()
			});
		}
	}
}
