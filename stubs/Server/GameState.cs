// Stand-in for the game server's storage: the players (their login and player JSON in the shape the client reads,
// changed in place by the requests), guilds and chat rooms, and the game data read from data/. Given a file, the
// state lasts between starts, as a server's does: read from it at start, written to it after each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public class Player
	{
		public string Id;
		public string Token;
		public string ClaimId;
		public JObject Login;   // SchemaLogin
		public JObject Data;    // SchemaPlayer
		public JObject Server = new JObject { { "chests", new JArray() }, { "timers", new JObject() }, { "invites", new JArray() }, { "vaultGifts", new JArray() }, { "facebookFriends", new JArray() }, { "collectedPrizes", new JArray() } };
	}

	public class GameState
	{
		public readonly string DataDir;
		public readonly JObject Table;      // data/table.json, the SchemaTBTable the CDN serves
		public readonly JObject Settings;   // data/server.json
		public readonly JObject NewPlayer;  // data/player.json, a new player's { login, player }
		public readonly List<Player> Players = new List<Player>();
		public readonly Dictionary<string, JObject> Guilds = new Dictionary<string, JObject>();
		public readonly Dictionary<string, List<JObject>> Rooms = new Dictionary<string, List<JObject>>();
		/// <summary>Key of Identifiers.GetSignature on the client (GameInfo.Secret): signature = SHA1 hex of value + key.</summary>
		public string Secret;
		/// <summary>How many of Players are the others data/server.json places (a new player's place does not count them).</summary>
		public int Others;
		/// <summary>Where the players, guilds and rooms are kept between starts (null: in memory only).</summary>
		public readonly string StateFile;
		private int _next;

		public GameState(string dataDir, string stateFile = null)
		{
			DataDir = dataDir;
			Table = Load("table.json");
			Settings = Load("server.json");
			NewPlayer = Load("player.json");
			Secret = (string)Settings["secret"];
			StateFile = stateFile;
			if (stateFile == null || !File.Exists(stateFile))
				return;
			JObject kept = JObject.Parse(File.ReadAllText(stateFile));
			_next = (int)kept["next"];
			Others = (int)kept["others"];
			Players.AddRange(kept["players"].ToObject<List<Player>>());
			foreach (JProperty guild in ((JObject)kept["guilds"]).Properties())
				Guilds[guild.Name] = (JObject)guild.Value;
			foreach (JProperty room in ((JObject)kept["rooms"]).Properties())
				Rooms[room.Name] = room.Value.ToObject<List<JObject>>();
		}

		/// <summary>Writes the players, guilds and rooms to StateFile.</summary>
		public void Save()
		{
			if (StateFile != null)
				File.WriteAllText(StateFile, JsonConvert.SerializeObject(new { next = _next, others = Others, players = Players, guilds = Guilds, rooms = Rooms }));
		}

		public JObject Load(string name)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(DataDir, name)));
		}

		public string NewId()
		{
			return (++_next).ToString("x8") + Guid.NewGuid().ToString("N").Substring(0, 16);
		}

		public static string Now(double addSeconds = 0)
		{
			return DateTime.UtcNow.AddSeconds(addSeconds).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
		}

		public static DateTime Time(JToken t)
		{
			return t == null || t.Type == JTokenType.Null ? DateTime.MinValue : DateTime.Parse((string)t, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
		}

		public static string Sha1(string text)
		{
			StringBuilder hex = new StringBuilder();
			foreach (byte b in SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(text)))
				hex.Append(b.ToString("x2"));
			return hex.ToString();
		}

		public string Sign(string value)
		{
			return Sha1(value + Secret);
		}

		public Player Create(string claimId)
		{
			Player p = new Player { Id = NewId(), Token = NewId(), ClaimId = claimId };
			p.Login = (JObject)NewPlayer["login"].DeepClone();
			p.Data = (JObject)NewPlayer["player"].DeepClone();
			p.Login["_id"] = p.Id;
			p.Login["token"] = p.Token;
			p.Login["username"] = "Player" + _next;
			p.Login["created"] = Now();
			int spot = Players.Count - Others;
			p.Data["x"] = (int)p.Data["x"] + 7 * (spot % 5);
			p.Data["y"] = (int)p.Data["y"] + 7 * (spot / 5);
			p.Data["groupCoords"] = new JArray((float)p.Data["x"], (float)p.Data["y"]);
			p.Login["castleCoords"] = new JArray(p.Data["x"], p.Data["y"]);
			foreach (JObject hero in p.Data["completeCharInfos"])
			{
				hero["_id"] = NewId();
				foreach (JToken item in hero["charInfo"]["inventory"])
					if (item.Type == JTokenType.Object) item["_id"] = NewId();
			}
			JArray team = new JArray();
			JArray heroes = (JArray)p.Data["completeCharInfos"];
			for (int i = 0; i < heroes.Count && i < 3; i++)
				team.Add(new JObject { { "completeCharInfoId", heroes[i]["_id"] }, { "teamIndex", i } });
			p.Data["currentTeam"] = team;
			p.Data["defenseTeam"] = team.DeepClone();
			foreach (JProperty res in ((JObject)p.Data["lastCollected"]).Properties())
				foreach (JValue v in (JArray)res.Value)
					v.Value = Now();
			p.Data["lastActivity"] = Now();
			// A guild vault's gift chest is of the vault's level and comes from a member's purchase: the new player has no
			// guild, so the first level (a vault of no credits, Guild.VaultLevel) and the first pack; other chests have neither.
			foreach (JToken type in (JArray)NewPlayer["chests"] ?? new JArray())
			{
				int gift = (string)type == "GuildVaultGiftChest" ? 1 : 0;
				((JArray)p.Server["chests"]).Add(new JObject { { "_id", NewId() }, { "type", type }, { "vaultLevel", gift }, { "giftFromPurchase", gift } });
			}
			Players.Add(p);
			return p;
		}

		public Player ById(string id) { return Players.Find(p => p.Id == id); }

		public Player ByToken(string token) { return Players.Find(p => p.Token == token); }

		/// <summary>Finishes the building and research upgrades whose time has come, and updates the ratios of the others.</summary>
		public void Tick(Player p)
		{
			JObject timers = (JObject)p.Server["timers"];
			foreach (JProperty timer in new List<JProperty>(timers.Properties()))
			{
				JObject upgradeable = Upgradeable(p, timer.Name);
				DateTime start = Time(timer.Value["start"]), end = Time(timer.Value["end"]);
				if (DateTime.UtcNow >= end)
				{
					upgradeable["level"] = (int)upgradeable["level"] + 1;
					upgradeable["upgradeRatio"] = 0;
					timer.Remove();
				}
				else
				{
					upgradeable["upgradeRatio"] = Math.Max(1e-5, (DateTime.UtcNow - start).TotalSeconds / (end - start).TotalSeconds);
				}
			}
			p.Data["lastActivity"] = Now();
		}

		/// <summary>"Keep/0" is a floor of player.buildings, "archer" an entry of player.researches.</summary>
		public JObject Upgradeable(Player p, string key)
		{
			string[] parts = key.Split('/');
			if (parts.Length == 1)
				return (JObject)p.Data["researches"][key]["current"];
			JArray floors = (JArray)p.Data["buildings"][parts[0]];
			int floor = int.Parse(parts[1]);
			while (floors.Count <= floor)
			{
				floors.Add(new JObject { { "current", new JObject { { "level", 0 }, { "upgradeRatio", 0 } } } });
				if (parts[0] == "Silvermint" || parts[0] == "Stonecutter")
					((JArray)p.Data["lastCollected"][parts[0] == "Silvermint" ? "silver" : "stone"]).Add(Now());
			}
			return (JObject)floors[floor]["current"];
		}

		public int Balance(Player p, string currency)
		{
			return (int)p.Data["bankBalances"][currency.ToLowerInvariant()];
		}

		/// <summary>Adds (or, negative, takes) an amount of "gold", "silver" or "stone"; 601 when there is not enough.</summary>
		public int Pay(Player p, string currency, int amount)
		{
			string key = currency.ToLowerInvariant();
			int balance = Balance(p, key) - amount;
			if (balance < 0)
				throw new ApiError(601);
			p.Data["bankBalances"][key] = balance;
			return balance;
		}

		/// <summary>Price of a table row (SchemaTBTable.UpgradeableConsts): silver, else stone, else gold.</summary>
		public void PayUpgrade(Player p, JToken row)
		{
			if ((int)row["upgradeCostSilver"] > 0) Pay(p, "silver", (int)row["upgradeCostSilver"]);
			else if ((int)row["upgradeCostStone"] > 0) Pay(p, "stone", (int)row["upgradeCostStone"]);
			else Pay(p, "gold", (int)row["upgradeCostGold"]);
		}

		public JArray Heroes(Player p) { return (JArray)p.Data["completeCharInfos"]; }

		public JObject Hero(Player p, string id)
		{
			foreach (JObject hero in Heroes(p))
				if ((string)hero["_id"] == id) return hero;
			throw new ApiError(602);
		}
	}
}
