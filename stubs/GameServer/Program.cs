// Stands in for the studio's game server (the Evrario/Kanga backend): players, settings, levels, economy, GDPR, analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Answers the game's calls on 127.0.0.1 from the JSON files in Data/, and keeps the players and
	/// what is posted in memory. Answers are {"hits": [...], "helpers": [...]}, failures
	/// {"code", "message"} with that HTTP status; the storage host's two files (S3Manager's game
	/// settings for its version and challenges) are the settings document and the levels as they are.
	/// </summary>
	public class Program
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly JsonObject m_game;
		private readonly JsonArray m_levels;
		private readonly JsonObject m_economy;
		private readonly JsonArray m_crossPromotions;
		private readonly Dictionary<string, JsonObject> m_players = new Dictionary<string, JsonObject>();
		private readonly Dictionary<string, JsonArray> m_consents = new Dictionary<string, JsonArray>();
		private readonly JsonArray m_analytics = new JsonArray();
		private readonly Dictionary<string, JsonObject> m_playerObjects = new Dictionary<string, JsonObject>();

		public int Port { get; private set; }

		public JsonArray Analytics
		{
			get { lock (m_players) { return m_analytics.DeepClone().AsArray(); } }
		}

		public static void Main()
		{
			Program server = Start(int.Parse(Environment.GetEnvironmentVariable("PLINKO_SERVER_PORT") ?? "5080"));
			Console.WriteLine("Game server on http://127.0.0.1:" + server.Port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Serves on the port, or on a free one when it is 0, until Stop.
		/// </summary>
		public static Program Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			return new Program(port);
		}

		private Program(int port)
		{
			string data = Path.Combine(AppContext.BaseDirectory, "Data");
			m_game = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "game.json"))).AsObject();
			m_levels = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "levels.json"))).AsArray();
			m_economy = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "economy.json"))).AsObject();
			m_crossPromotions = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "cross-promotions.json"))).AsArray();
			Port = port;
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		// Sets one field of the settings document, as an edit of Data/game.json would.
		public void SetSetting(string name, JsonNode value)
		{
			lock (m_players)
			{
				m_game[name] = value;
			}
		}

		// Lists one more challenge level, as an edit of Data/levels.json would.
		public void AddLevel(string level)
		{
			lock (m_players)
			{
				m_levels.Add(JsonNode.Parse(level));
			}
		}

		// Stops listing a promotion, as an edit of Data/cross-promotions.json would.
		public void RemoveCrossPromotion(string objectID)
		{
			lock (m_players)
			{
				m_crossPromotions.Remove(m_crossPromotions.First(promotion => (string)promotion["objectID"] == objectID));
			}
		}

		public void Stop()
		{
			m_listener.Close();
		}

		private void Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				JsonObject args = new JsonObject();
				foreach (string key in context.Request.QueryString.AllKeys)
				{
					args[key] = context.Request.QueryString[key];
				}
				if (context.Request.HasEntityBody)
				{
					foreach (KeyValuePair<string, JsonNode> arg in JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()).AsObject().ToList())
					{
						args[arg.Key] = arg.Value?.DeepClone();
					}
				}
				int status = 200;
				JsonNode body;
				lock (m_players)
				{
					body = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath.Trim('/').Split('/'), args, ref status);
				}
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + status);
				byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
				try
				{
					context.Response.StatusCode = status;
					context.Response.ContentType = "application/json";
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
				catch (ObjectDisposedException)
				{
					return;
				}
			}
		}

		private JsonNode Answer(string method, string[] path, JsonObject args, ref int status)
		{
			string playerId = (string)args["player_id"];
			JsonObject player = playerId != null && m_players.ContainsKey(playerId) ? m_players[playerId] : null;
			string call = method + " " + path[0] + (path.Length > 1 ? "/" + path[1] : "");

			if (call == "GET games-settings" && (string)args["game_id"] == (string)m_game["gameID"])
			{
				return Hits(m_game);
			}
			if (call == "GET " + m_game["gameID"] + "/levels")
			{
				return Hits(m_levels.ToArray());
			}
			if (method == "GET" && path.Length == 3 && path[2].Contains("Config-"))
			{
				return m_game.DeepClone();
			}
			if (method == "GET" && path.Length == 3 && path[2].Contains("Challenges-"))
			{
				return m_levels.DeepClone();
			}
			if (call == "POST players")
			{
				player = new JsonObject() { ["objectID"] = "player_" + Guid.NewGuid().ToString("N"), ["type"] = "player", ["version"] = 1,
					["country"] = "", ["record_analytics"] = true };
				m_players[(string)player["objectID"]] = player;
				return Hits(player);
			}
			if (call == "GET economy/currencies")
			{
				return Hits(m_economy["currencies"].AsArray().ToArray());
			}
			if (call == "GET economy/special-offers")
			{
				return Hits(m_economy["special_offers"].AsArray().ToArray());
			}
			if (call == "GET economy/inventory-items")
			{
				JsonObject answer = Hits(m_economy["items"].AsArray().ToArray());
				answer["helpers"] = m_economy["helpers"].DeepClone();
				return answer;
			}
			if (call == "GET cross-promotions")
			{
				return Hits(m_crossPromotions.ToArray());
			}
			if (call == "POST analytics")
			{
				m_analytics.Add(args.DeepClone());
				return Hits();
			}
			if (path[0] == "players" && path.Length == 2 && m_players.ContainsKey(path[1]))
			{
				return method == "GET" ? Hits(m_players[path[1]]) : Hits(UpdatePlayer(m_players[path[1]], args));
			}
			if (player != null && (call == "GET economy/bank" || call == "GET economy/inventory" || call == "POST economy/inventory"))
			{
				string objectID = path[1] + "_" + playerId;
				if (!m_playerObjects.ContainsKey(objectID))
				{
					m_playerObjects[objectID] = m_economy[path[1]].DeepClone().AsObject();
					m_playerObjects[objectID]["objectID"] = objectID;
				}
				JsonObject playerObject = m_playerObjects[objectID];
				if (method == "POST")
				{
					JsonNode entry = playerObject["items"].AsArray().FirstOrDefault(i => (string)i["item"] == (string)args["item"]);
					if (entry == null)
					{
						entry = new JsonObject() { ["item"] = (string)args["item"], ["quantity"] = 0 };
						playerObject["items"].AsArray().Add(entry);
					}
					entry["quantity"] = (int)entry["quantity"] + (int)args["quantity"];
					playerObject["version"] = (int)playerObject["version"] + 1;
				}
				return Hits(playerObject);
			}
			if (player != null && call == "POST gdpr")
			{
				if (!m_consents.ContainsKey(playerId))
				{
					m_consents[playerId] = new JsonArray();
				}
				foreach (JsonNode consent in args["consents"].AsArray())
				{
					m_consents[playerId].Add(consent.DeepClone());
				}
				return Hits(new JsonObject() { ["objectID"] = "gdpr_" + playerId, ["type"] = "gdpr_consent_record", ["consents"] = m_consents[playerId].DeepClone() });
			}
			status = 404;
			return new JsonObject() { ["code"] = 404, ["message"] = player == null && playerId != null ? "unknown player" : "nothing at " + call };
		}

		/// <summary>
		/// Keeps each posted field; an acquisition replaces the one with its campaign hash.
		/// </summary>
		private JsonObject UpdatePlayer(JsonObject player, JsonObject args)
		{
			foreach (KeyValuePair<string, JsonNode> arg in args.ToList())
			{
				if (arg.Key == "acquisition")
				{
					JsonArray acquisitions = (player["acquisition"] ??= new JsonArray()).AsArray();
					JsonNode old = acquisitions.FirstOrDefault(a => (string)a["campaign_hash"] == (string)arg.Value["campaign_hash"]);
					acquisitions.Remove(old);
					acquisitions.Add(arg.Value.DeepClone());
				}
				else if (arg.Key != "game_id" && arg.Key != "player_id")
				{
					player[arg.Key] = arg.Value?.DeepClone();
				}
			}
			player["version"] = (int)player["version"] + 1;
			return player;
		}

		private static JsonObject Hits(params JsonNode[] hits)
		{
			return new JsonObject() { ["hits"] = new JsonArray(hits.Select(hit => hit.DeepClone()).ToArray()), ["helpers"] = new JsonArray() };
		}
	}
}
