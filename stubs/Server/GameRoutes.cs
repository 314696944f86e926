// Stand-in for the game's server: the route table of every path that a request class of the game sends to
// GameInfo.ServerUrl (and the push server), each answering in the JSON shape its response class reads, from and to
// the per-player state of GameState. Refusals carry the error numbers the ReactOnFailure methods look for.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public static class GameRoutes
	{
		static readonly string[] BuildingTypes = { "Tavern", "Petshop", "GoldSeller", "Blacksmith", "Armory", "Warehouse", "Warmaster", "Silvermint", "Stonecutter", "Keep", "Bazaar" };
		static readonly string[] Researches = { "Catapult", "Archer", "Gate", "Trap", "WorldMapSpeed", "SafeResources", "Fortress", "Spell", "Tower", "FastTravel" };
		static readonly string[] CharTypes = { "Melee", "Healer", "Archer", "Summon", "Summoner", "Pikeman", "Mounted", "Cannoneer", "Wizard" };
		static readonly string[] Slots = { "Weapon", "Armor", "Helm", "Accessory", "Sidearm" };

		internal static GameState S;

		/// <summary>An enum sent by number (JsonWriter's default) or by name.</summary>
		static string Name(JToken t, string[] names)
		{
			return t.Type == JTokenType.Integer ? names[(int)t] : (string)t;
		}

		static Player Me(Req r)
		{
			Player p = S.ByToken(r["token"]);
			if (p == null)
				throw new ApiError(642);
			S.Tick(p);
			return p;
		}

		static Player Target(string id)
		{
			Player p = S.ById(id);
			if (p == null)
				throw new ApiError(602);
			return p;
		}

		static JObject Ok() { return new JObject(); }

		static JToken Level(Player p) { return p.Data["playerLevel"]; }

		static JObject Keep(Player p) { return (JObject)p.Data["buildings"]["Keep"][0]["current"]; }

		static JToken ResearchRow(Player p, string name)
		{
			string key = char.ToLowerInvariant(name[0]) + name.Substring(1);
			return S.Table["WarmasterResearches"][name][(int)p.Data["researches"][key]["current"]["level"]];
		}

		static JObject LoginResponse(Player p)
		{
			JObject login = (JObject)p.Login.DeepClone();
			login["exchange"] = S.Settings["exchange"];
			login["castleCoords"] = new JArray(p.Data["x"], p.Data["y"]);
			return new JObject
			{
				{ "login", login }, { "player", p.Data }, { "attacksReceived", p.Server["attacks"] ?? new JArray() },
				{ "worldRect", S.Settings["worldRect"] }, { "rankingRates", S.Settings["rankingRates"] }, { "banners", S.Settings["banners"] }
			};
		}

		/// <summary>A daily reward is due once a calendar day (UTC): to a registered player that has claimed none today.</summary>
		static bool DailyRewardDue(Player p)
		{
			return GameState.Time(p.Server["dailyRewardClaimed"]).Date < DateTime.UtcNow.Date;
		}

		static readonly Random Draw = new Random();

		/// <summary>The prize of the day after the last claimed (the Daily table's 28 days, round after round) as a loot
		/// bag: a resource in a bag, or a chest's lottery (ChestDraw).</summary>
		static JObject DailyPrize(Player p)
		{
			JToken prize = S.Table["Daily"]["Prizes"]["Day" + ((int)p.Data["lastDailyRewardDay"] % 28 + 1)];
			string kind = (string)prize["prizeType2"];
			if ((string)prize["prizeType1"] != "Chest")
				return new JObject { { "type", 1 }, { "item", kind }, { "desc", new JObject { { "value", prize["amount"] } } } };
			return ChestDraw(kind);
		}

		/// <summary>A chest's lottery: one of the resources its Bazaar entry holds, drawn.</summary>
		static JObject ChestDraw(string kind)
		{
			JProperty[] contents = ((JObject)S.Table["Bazaar"][kind]).Properties().Where(x => x.Name == "gold" || x.Name == "silver" || x.Name == "stone").ToArray();
			JProperty drawn = contents[Draw.Next(contents.Length)];
			return new JObject { { "type", 4 }, { "item", char.ToUpperInvariant(drawn.Name[0]) + drawn.Name.Substring(1) }, { "desc", new JObject { { "value", drawn.Value } } } };
		}

		/// <summary>The login response of a new player that no server knows yet (the client's "anonLogin" asset).</summary>
		public static string AnonLoginJson(GameState state)
		{
			lock (GameServer.Gate)
			{
				S = state;
				Player p = state.Create(string.Empty);
				state.Players.Remove(p);
				p.Login["_id"] = string.Empty;
				return LoginResponse(p).ToString();
			}
		}

		/// <summary>A registered player: the tutorial version the client plays, and its battle tutorial recorded done,
		/// as the client registers only after it (on entering the home castle); version A's next step, the truce the
		/// battle earns (HomeTutorial's truce step), with it.</summary>
		static JObject Registered(Player p, Req r)
		{
			if (r.Body["tutorial"] != null) p.Data["tutorialVersion"] = r.Body["tutorial"];
			// The main tutorial's state (MainTutorialType: Battle 10, PeaceTreaty 15), then the tavern's.
			bool a = Name(p.Data["tutorialVersion"], new[] { "tutorialA", "tutorialB", "Count", "Undefined" }) == "tutorialA";
			p.Data["tutorialState"] = new JArray(a ? 15 : 10, 0);
			return new JObject { { "_id", p.Id }, { "signature", S.Sign(p.Id) } };
		}

		static string Ranking(Player p)
		{
			return p.Id + ":" + p.Login["username"] + ":" + p.Data["honor"] + ":" + Level(p)["level"] + ":" + p.Data["x"] + ":" + p.Data["y"];
		}

		/// <summary>Adds the currencies of a loot bag of data/server.json to the bank ("item" Gold, Silver or Stone, amount in desc.value).</summary>
		static JToken GiveLoot(Player p, JToken loot)
		{
			string item = (string)loot["item"];
			if (item == "Gold" || item == "Silver" || item == "Stone")
				S.Pay(p, item, -(int)(float)loot["desc"]["value"]);
			return loot.DeepClone();
		}

		/// <summary>A quest's descriptor: what every quest has ("questDescriptor": terrain, loot, time), then the quest's own
		/// entry: its mode, stage and the enemies of that mode.</summary>
		static JObject Descriptor(JToken quest)
		{
			JObject descriptor = (JObject)S.Settings["questDescriptor"].DeepClone();
			foreach (JProperty field in S.Settings["quests"][(int)quest["kind"]].Children<JProperty>().Where(f => f.Name != "dx" && f.Name != "dy"))
				descriptor[field.Name] = field.Value.DeepClone();
			descriptor["_id"] = quest["_id"];
			return descriptor;
		}

		/// <summary>Puts a new item of the data/server.json template into a hero's first free backpack slot (5..12).</summary>
		static JObject GiveItem(Player p, JObject hero, string slot)
		{
			JObject info = (JObject)hero["charInfo"];
			JArray order = (JArray)info["inventoryOrder"];
			int free = Enumerable.Range(5, 8).FirstOrDefault(i => (int)order[i] == -1);
			if (free == 0)
				return null;
			JObject item = (JObject)S.Settings["item"].DeepClone();
			int position = order.Max(t => (int)t) + 1;
			foreach (JToken old in (JArray)info["inventory"])
				if (old.Type == JTokenType.Object) position = Math.Max(position, (int)old["position"] + 1);
			item["_id"] = S.NewId();
			item["level"] = info["level"];
			item["slot"] = slot;
			item["charType"] = info["charType"];
			item["position"] = position;
			((JArray)info["inventory"]).Add(item);
			order[free] = position;
			return item;
		}

		/// <summary>Stores the heroes' life left after a battle (BattleEndRequest.Parameters.RemainingLife[]).</summary>
		static void SetLife(Player p, JToken remainingLife)
		{
			foreach (JToken life in (JArray)remainingLife ?? new JArray())
				foreach (JObject hero in S.Heroes(p))
					if ((string)hero["_id"] == (string)life["charId"])
					{
						hero["charInfo"]["lifeRatio"] = life["life"];
						hero["charInfo"]["dead"] = (float)life["life"] <= 0;
					}
		}

		/// <summary>Team heroes gain the xp of data/server.json "xpPerBattle"; the award in XPAward's shape.</summary>
		static JObject Award(Player p, JToken remainingLife)
		{
			float xp = (float)S.Settings["xpPerBattle"];
			int cap = (int)S.Table["Constants"]["heroLevelCap"];
			JArray awards = new JArray();
			foreach (JToken member in (JArray)p.Data["currentTeam"])
			{
				JObject info = (JObject)S.Hero(p, (string)member["completeCharInfoId"])["charInfo"];
				JObject start = new JObject { { "level", info["level"] }, { "xp", info["xpRatio"] } };
				float ratio = (float)info["xpRatio"] + xp;
				if (ratio >= 1 && (int)info["level"] < cap) { info["level"] = (int)info["level"] + 1; ratio -= 1; }
				info["xpRatio"] = Math.Min(ratio, 1f);
				awards.Add(new JObject { { "_id", member["completeCharInfoId"] }, { "starting", start }, { "final", new JObject { { "level", info["level"] }, { "xp", info["xpRatio"] } } }, { "totalAmount", 1 } });
			}
			SetLife(p, remainingLife);
			JToken level = Level(p);
			float playerRatio = (float)level["xpRatio"] + xp / 2;
			if (playerRatio >= 1) { level["level"] = (int)level["level"] + 1; playerRatio -= 1; }
			level["xpRatio"] = playerRatio;
			return new JObject { { "awardForChar", awards }, { "playerLevel", level.DeepClone() } };
		}

		/// <summary>Counts toward the player's accepted missions of this objective as the game's Mission does: from its
		/// questLevelMin up, never past its quantity.</summary>
		static void Progress(Player p, string objective, int amount, int questLevel)
		{
			foreach (JToken m in p.Data["missions"])
				if ((string)m["startedTime"] != null && (string)m["objective"] == objective && questLevel >= (int)m["questLevelMin"])
					m["leftQuantity"] = Math.Max(0, (int)m["leftQuantity"] - amount);
		}

		/// <summary>The mission after table Missions row "id", in SchemaMissionLogin's shape; null past the last row.</summary>
		static JObject NextMission(int id)
		{
			JToken row = S.Table["Missions"]["Missions"].FirstOrDefault(x => (int)x["id"] == id + 1);
			if (row == null) return null;
			return new JObject
			{
				{ "_id", S.NewId() }, { "startedTime", null }, { "endTime", null }, { "leftQuantity", row["quantity"] }, { "missionId", row["id"] },
				{ "questLevelMin", row["questlevelmin"] }, { "missionType", row["missiontype"] }, { "text", row["text"] }, { "objective", row["objective"] },
				{ "reward", row["reward"] }, { "rewardType", row["rewardtype"] }, { "amount", row["amount"] }, { "expiration", GameState.Now(3600.0 * (int)row["expiretimehours"]) },
				{ "category", row["category"] }, { "finished", false }, { "quantity", row["quantity"] }, { "missionTimeHours", row["missiontimehours"] }, { "craftForHero", null }, { "staticId", row["id"] }
			};
		}

		/// <summary>Why a castle can't be attacked (the error PVPCastleStartRequest reads), or 0: the player's own, one
		/// below the lowest level the Pvp table lets the attacker's level fight, one under a peace treaty, an ally's.</summary>
		static int Refusal(Player p, Player t)
		{
			if (t == p || (int)Level(t)["level"] < (int)S.Table["Pvp"]["BattleLevel"][(int)Level(p)["level"] - 1]["lowestEnemyLevel"]) return 644;
			if (GameState.Time(t.Data["peaceTreaties"]["expiration"]) > DateTime.UtcNow) return 615;
			return GuildOf(p) != null && GuildOf(p) == GuildOf(t) ? 677 : 0;
		}

		/// <summary>The Pvp table's row for a raid's result: the last whose share of defenders killed and castle
		/// destruction the raid reached.</summary>
		static JToken Outcome(int killed, int defenders, float castleRemainingLife)
		{
			float share = defenders == 0 ? 1 : (float)killed / defenders;
			return S.Table["Pvp"]["Attacking"]["DefendingHeroesKilledPercent"]
				.Last(row => share >= (float)row["defendingHeroesKilledPercent"] && 1 - castleRemainingLife >= (float)row["minimumCastleDestructionRatio"]);
		}

		/// <summary>The honour a win over the target gives (HonorCalculator.GetBestPossibleResult): the Elo chance of the
		/// win and the attacker's K factor of the ranking rates, at most the target's honour and credit.</summary>
		static int HonorForWin(Player p, Player t)
		{
			int honor = (int)p.Data["honor"], enemy = (int)t.Data["honor"];
			double chance = 1 / (1 + Math.Pow(10, (enemy - honor) / (double)S.Table["Constants"]["powDivisorForElo"]));
			JToken rate = S.Settings["rankingRates"].FirstOrDefault(x => honor >= (float)x["honor"]);
			int k = rate == null ? 0 : (int)rate["kFactor"];
			return Math.Min((int)Math.Round(k * (1 - chance)), enemy + (int)Castle(t)["honorBonus"]["honorExtraCredit"]);
		}

		static JObject Castle(Player p)
		{
			return new JObject
			{
				{ "x", p.Data["x"] }, { "y", p.Data["y"] }, { "_id", p.Id }, { "username", p.Login["username"] },
				{ "playerLevel", new JObject { { "level", Level(p)["level"] } } }, { "honor", p.Data["honor"] },
				{ "honorBonus", new JObject { { "honorExtraCredit", 0 } } },
				{ "bankBalances", new JObject { { "silver", S.Balance(p, "silver") }, { "stone", S.Balance(p, "stone") } } },
				{ "storageLimit", new JObject { { "safeResources", 0 }, { "silver", 0 }, { "stone", 0 } } },
				{ "peaceTreaties", new JObject { { "start", (string)p.Data["peaceTreaties"]["expiration"] ?? GameState.Now() }, { "expiration", (string)p.Data["peaceTreaties"]["expiration"] ?? GameState.Now() }, { "reason", "" } } },
				{ "guild", p.Data["guild"] == null || p.Data["guild"].Type == JTokenType.Null ? null : new JObject { { "id", p.Data["guild"]["_id"] } } }
			};
		}

		/// <summary>The quests around a player's castle, made from data/server.json "quests" (offsets from the castle);
		/// "kind" is the entry each was made from.</summary>
		static JArray Quests(Player p)
		{
			if (p.Server["quests"] == null)
			{
				JArray quests = new JArray();
				foreach (JObject q in S.Settings["quests"])
					quests.Add(new JObject { { "_id", S.NewId() }, { "x", (int)p.Data["x"] + (int)q["dx"] }, { "y", (int)p.Data["y"] + (int)q["dy"] }, { "ratio", q["ratio"] }, { "mode", q["mode"] }, { "stage", q["stage"] }, { "kind", quests.Count } });
				p.Server["quests"] = quests;
			}
			return (JArray)p.Server["quests"];
		}

		static JObject Upgrade(Player p, string key, JToken row)
		{
			JObject upgradeable = S.Upgradeable(p, key);
			if (p.Server["timers"][key] != null || row == null)
				throw new ApiError(600);
			S.PayUpgrade(p, row);
			double seconds = 60.0 * (int)row["upgradeTimeInMinutes"];
			p.Server["timers"][key] = new JObject { { "start", GameState.Now() }, { "end", GameState.Now(seconds) } };
			upgradeable["upgradeRatio"] = 1e-5;
			S.Tick(p);
			return Ok();
		}

		static void Hurry(Player p, string key, int cost)
		{
			S.Pay(p, "gold", cost);
			if (p.Server["timers"][key] != null)
				p.Server["timers"][key]["end"] = GameState.Now(-1);
			else
				S.Upgradeable(p, key)["level"] = (int)S.Upgradeable(p, key)["level"] + 1;
			S.Tick(p);
		}

		static string BuildingKey(Req r)
		{
			return Name(r.Body["buildingType"], BuildingTypes) + "/" + (int)r.Body["floor"];
		}

		/// <summary>The hurry's price of a second (the Speedup table's gold for its minutes).</summary>
		static float GoldPerSecond()
		{
			return (float)S.Table["Speedup"]["costInGold"] / (60 * (float)S.Table["Speedup"]["timeInMinutes"]);
		}

		static JToken BuildingNext(Player p, string key)
		{
			string[] parts = key.Split('/');
			JArray rows = (JArray)S.Table["Building"][parts[0]];
			int next = (int)S.Upgradeable(p, key)["level"] + 1;
			return next < rows.Count ? rows[next] : null;
		}

		static JToken ResearchNext(Player p, string name)
		{
			string key = char.ToLowerInvariant(name[0]) + name.Substring(1);
			JArray rows = (JArray)S.Table["WarmasterResearches"][name];
			int next = (int)p.Data["researches"][key]["current"]["level"] + 1;
			return next < rows.Count ? rows[next] : null;
		}

		static JObject GuildOf(Player p)
		{
			JToken g = p.Data["guild"];
			return g == null || g.Type == JTokenType.Null ? null : S.Guilds[(string)g["_id"]];
		}

		static string Role(JObject guild, string id)
		{
			if ((string)guild["leader"]["playerId"] == id) return "leader";
			return guild["guardians"].Any(m => (string)m["playerId"] == id) ? "guardians" : guild["ordinaries"].Any(m => (string)m["playerId"] == id) ? "ordinaries" : null;
		}

		static JObject Member(Player p)
		{
			return new JObject { { "playerId", p.Id }, { "level", Level(p)["level"] }, { "x", p.Data["x"] }, { "y", p.Data["y"] }, { "username", p.Login["username"] }, { "honor", p.Data["honor"] } };
		}

		static void Join(Player p, JObject guild, string role)
		{
			if (GuildOf(p) != null)
				throw new ApiError(668);
			if (role != "leader")
				((JArray)guild[role]).Add(Member(p));
			p.Data["guild"] = new JObject
			{
				{ "_id", guild["_id"] }, { "crest", guild["crest"] }, { "guildName", guild["guildName"] }, { "role", role == "ordinaries" ? 0 : role == "guardians" ? 1 : 2 },
				{ "chatToken", guild["chatToken"] }, { "chatRoomId", guild["chatRoomId"] }, { "guildStatus", guild["guildStatus"] }, { "seasonRewardTotalEarned", 0 }
			};
			Changed(guild);
		}

		static void Leave(Player p, JObject guild)
		{
			foreach (string role in new[] { "guardians", "ordinaries" })
				foreach (JToken m in ((JArray)guild[role]).Where(m => (string)m["playerId"] == p.Id).ToList())
					m.Remove();
			p.Data["guild"] = null;
			Changed(guild);
		}

		static int MemberHonor(JToken member)
		{
			Player p = S.ById((string)member["playerId"]);
			return (int)(p == null ? member["honor"] : p.Data["honor"]);
		}

		/// <summary>The guilds and other players of data/server.json: each castle at its offset from a new player's, in its guild.</summary>
		static void Others()
		{
			// A state kept from an earlier start holds them already.
			if (S.Players.Count > 0) return;
			foreach (JObject guild in S.Settings["guilds"] ?? new JArray())
				S.Guilds[(string)guild["_id"]] = (JObject)guild.DeepClone();
			foreach (JObject other in S.Settings["others"] ?? new JArray())
			{
				Player p = S.Create(null);
				S.Others++;
				p.Login["username"] = other["username"];
				p.Data["honor"] = other["honor"];
				p.Data["x"] = (int)S.NewPlayer["player"]["x"] + (int)other["dx"];
				p.Data["y"] = (int)S.NewPlayer["player"]["y"] + (int)other["dy"];
				p.Data["groupCoords"] = new JArray((float)p.Data["x"], (float)p.Data["y"]);
				p.Login["castleCoords"] = new JArray(p.Data["x"], p.Data["y"]);
				if (other["guild"] == null) continue;
				JObject guild = S.Guilds[(string)other["guild"]];
				if ((string)other["role"] == "leader") guild["leader"] = Member(p);
				Join(p, guild, (string)other["role"]);
			}
		}

		static void Changed(JObject guild) { guild["versionControl"] = (int)guild["versionControl"] + 1; }

		/// <summary>A purchase fills the buyer's guild vault with the package's gold as credits and gives each other
		/// member a gift signed by the buyer, of the vault's level (the table's rule, as SchemaTBTableGuild's), named
		/// after the package (GuildVaultGiftReason); it lasts the settings' vaultGiftHours.</summary>
		static void VaultGifts(Player buyer, string package, int gold)
		{
			JObject guild = GuildOf(buyer);
			int reason = Array.IndexOf(new[] { "Unknown", "Inapp1", "Inapp2", "Inapp3", "Inapp4", "Inapp5", "Inapp6" }, package);
			if (guild == null || reason < 0) return;
			int credits = (int)guild["vaultCredits"] + gold;
			guild["vaultCredits"] = credits;
			int[] next = S.Table["Guild"]["VaultLevel"].Select(l => (int)l["nextLevel"]).ToArray();
			int level = credits >= next[next.Length - 2] ? next.Length : Math.Max(1, Array.FindIndex(next, n => credits < n) + 1);
			foreach (JToken member in new[] { guild["leader"] }.Concat(guild["guardians"]).Concat(guild["ordinaries"]).Where(m => (string)m["playerId"] != buyer.Id))
				((JArray)Target((string)member["playerId"]).Server["vaultGifts"]).Add(new JObject
				{
					{ "_id", S.NewId() }, { "vaultLevel", level }, { "signedBy", buyer.Login["username"] }, { "expireAt", GameState.Now(3600 * (double)S.Settings["vaultGiftHours"]) },
					{ "giftFromPurchase", reason }, { "giftRedeemed", false }
				});
			Changed(guild);
		}

		static JObject SearchInfo(JObject guild)
		{
			return new JObject { { "_id", guild["_id"] }, { "crest", guild["crest"] }, { "guildName", guild["guildName"] }, { "honorPoints", guild["honorPoints"] }, { "level", 1 } };
		}

		static JObject GuildManager(Player p)
		{
			JObject guild = GuildOf(p);
			if (guild == null || Role(guild, p.Id) == "ordinaries")
				throw new ApiError(673);
			return guild;
		}

		public static void Register(GameServer server)
		{
			S = server.State;
			Others();
			Action<string, Func<Req, object>> on = (route, handler) => server.On("game", route, handler);

			// version check, registration and login
			on("GET /version/{platform}", r =>
			{
				// The store's download link, a path of this server's address where data/ gives one.
				JObject version = new JObject((JObject)S.Settings["version"]) { { "spreadsheetVersion", S.Table["Constants"]["spreadsheetVersion"] } };
				version["download"] = new Uri(new Uri(server.BaseUrl), (string)version["download"]).ToString();
				return version;
			});
			// The A/B test's tutorial versions go to the new players in turn.
			on("POST /a-b-testing/tutorial/define-version", r => new JObject { { "tutorial", (S.Players.Count - S.Others) % 2 } });
			on("POST /players/register", r => Registered(S.Create((string)r.Body["claimId"]), r));
			on("POST /players/register/playservices", r =>
			{
				Player p = S.Create((string)r.Body["claimId"]);
				p.Login["playServicesId"] = r.Body["playServicesId"];
				p.Login["playServicesUsername"] = r.Body["playServicesUsername"];
				return Registered(p, r);
			});
			on("POST /players/claim", r =>
			{
				Player p = S.Players.Find(x => x.ClaimId == (string)r.Body["claimId"] && !string.IsNullOrEmpty(x.ClaimId));
				if (p == null) throw new ApiError(602);
				return new JObject { { "playerId", p.Id }, { "signature", S.Sign(p.Id) } };
			});
			on("GET /players/playservices/{id}/signature/{signature}", r =>
			{
				Player p = S.Players.Find(x => (string)x.Login["playServicesId"] == r["id"]);
				return p == null ? Ok() : new JObject { { "_id", p.Id }, { "signature", S.Sign(p.Id) } };
			});
			on("GET /players/token/{token}/playservices/{id}/details", r =>
			{
				Me(r);
				Player p = S.Players.Find(x => (string)x.Login["playServicesId"] == r["id"]);
				if (p == null) throw new ApiError(602);
				return new JObject { { "_id", p.Id }, { "username", p.Login["username"] }, { "playServicesUsername", p.Login["playServicesUsername"] }, { "honor", p.Data["honor"] }, { "playerLevel", Level(p) }, { "bankBalances", p.Data["bankBalances"] } };
			});
			on("POST /players/connectPlayServices", r => { Player p = Me(r); p.Login["playServicesId"] = r.Body["playServicesId"]; p.Login["playServicesUsername"] = r.Body["playServicesUsername"]; return Ok(); });
			// The caller's game-service link moves to the target account.
			on("POST /players/playservices/migrate", r =>
			{
				Player p = Me(r), target = Target((string)r.Body["targetId"]);
				foreach (string key in new[] { "playServicesId", "playServicesUsername" })
				{
					target.Login[key] = p.Login[key];
					p.Login[key] = null;
				}
				return Ok();
			});
			Func<string, string, object> login = (id, signature) =>
			{
				Player p = S.ById(id);
				if (p == null || S.Sign(p.Id) != signature) throw new ApiError(602);
				S.Tick(p);
				p.Login["hasDailyReward"] = DailyRewardDue(p);
				return LoginResponse(p);
			};
			on("POST /players/{id}/login", r => login(r["id"], (string)r.Body["signature"]));
			// The signed login by address alone, which the security test tries.
			on("GET /players/{id}/signature/{signature}", r => login(r["id"], r["signature"]));
			on("POST /players/keepmealive", r => { Me(r); return Ok(); });
			on("POST /players/identifier-for-advertising", r => Ok());
			on("POST /players/rating", r => { Me(r).Data["rating"] = true; return Ok(); });
			on("POST /players/rename", r =>
			{
				Player p = Me(r);
				string name = ((string)r.Body["username"] ?? "").Trim();
				if (name.Length == 0 || name.Length > (int)S.Table["Constants"]["usernameMaxCharsAllowed"]) throw new ApiError(636);
				if (name == (string)p.Login["username"] || S.Players.Any(x => (string)x.Login["username"] == name)) throw new ApiError(623);
				if ((int)p.Data["renamedTimes"] > 0) S.Pay(p, "gold", (int)S.Table["Constants"]["costForRename"]);
				p.Login["username"] = name;
				p.Data["renamedTimes"] = (int)p.Data["renamedTimes"] + 1;
				return Ok();
			});
			on("POST /players/tutorialState", r => { Me(r).Data["tutorialState"] = r.Body["tutorialState"]; return Ok(); });
			on("POST /players/dailyReward", r =>
			{
				Player p = Me(r);
				if (!DailyRewardDue(p)) throw new ApiError(600);
				JObject loot = DailyPrize(p);
				p.Login["hasDailyReward"] = false;
				p.Server["dailyRewardClaimed"] = GameState.Now();
				p.Data["lastDailyRewardDay"] = (int)p.Data["lastDailyRewardDay"] + 1;
				return new JObject { { "loot", GiveLoot(p, loot) } };
			});

			// resources and the world map
			on("GET /players/token/{token}/resource", r => Me(r).Data["bankBalances"]);
			on("POST /players/resource/collect", r =>
			{
				Player p = Me(r);
				string res = ((string)r.Body["resource"]).ToLowerInvariant();
				int floor = (int)r.Body["floor"];
				string building = res == "silver" ? "Silvermint" : "Stonecutter";
				string production = res == "silver" ? "productionSilverPerHour" : "productionStonePerHour";
				JArray floors = (JArray)p.Data["buildings"][building];
				// A floor the building lacks (the client sends 10) collects them all, as the client then restarts every floor.
				int collected = 0;
				for (int f = 0; f < floors.Count; f++)
				{
					if (floor >= 0 && floor < floors.Count && f != floor) continue;
					JToken row = S.Table["Building"][building][(int)floors[f]["current"]["level"]];
					JValue last = (JValue)p.Data["lastCollected"][res][f];
					double hours = (DateTime.UtcNow - GameState.Time(last)).TotalHours;
					collected += (int)Math.Min((float)row[production] * hours, (int)row[res == "silver" ? "storageLimitSilver" : "storageLimitStone"]);
					last.Value = GameState.Now();
				}
				return new JObject { { "collectedNow", collected }, { "newBalance", S.Pay(p, res, -collected) } };
			});
			on("POST /players/convert/resource/value", r =>
			{
				Player p = Me(r);
				int gold = (int)r.Body["value"];
				S.Pay(p, "gold", gold);
				S.Pay(p, (string)r.Body["resource"], -gold * (int)S.Settings["exchange"][(string)r.Body["resource"]]);
				return Ok();
			});
			on("POST /players/builders/buy", r =>
			{
				Player p = Me(r);
				JToken builder = S.Table["Builder"]["builder" + ((int)p.Data["numOfBuilders"] + 1)];
				if (builder == null) throw new ApiError(600);
				S.Pay(p, "gold", (int)builder["price"]);
				p.Data["numOfBuilders"] = (int)p.Data["numOfBuilders"] + 1;
				return Ok();
			});
			on("POST /players/gotoposition", r => { Me(r).Data["groupCoords"] = new JArray(r.Body["x"], r.Body["y"]); return Ok(); });
			on("GET /players/token/{token}/gotomycastle", r => { Player p = Me(r); p.Data["groupCoords"] = new JArray((float)p.Data["x"], (float)p.Data["y"]); return Ok(); });
			on("POST /terrains/fastTravel", r =>
			{
				Player p = Me(r);
				// The table's price of the player's level, in the currency the travel UI asks (WorldMapTravelUI: silver).
				S.Pay(p, "silver", (int)S.Table["FastTravel"]["PricePerLevel"][(int)Level(p)["level"] - 1]);
				p.Data["groupCoords"] = new JArray(r.Body["x"], r.Body["y"]);
				return Ok();
			});
			on("GET /players/token/{token}/terrainOccupation/x/{x}/y/{y}/radius/{radius}", r =>
			{
				Player me = Me(r);
				int x = int.Parse(r["x"]), y = int.Parse(r["y"]), radius = int.Parse(r["radius"]);
				Func<JToken, bool> near = t => Math.Abs((int)t["x"] - x) <= radius && Math.Abs((int)t["y"] - y) <= radius;
				JArray castles = new JArray(S.Players.Select(Castle).Where(near));
				JArray guilds = new JArray(S.Guilds.Values.Where(g => castles.Any(c => c["guild"].Type != JTokenType.Null && (string)c["guild"]["id"] == (string)g["_id"]))
					.Select(g => new JObject { { "_id", g["_id"] }, { "crest", g["crest"] }, { "guildName", g["guildName"] } }));
				return new JObject { { "quests", new JArray(Quests(me).Where(near)) }, { "castles", castles }, { "guilds", guilds } };
			});
			on("POST /players/bookmarks/add", r =>
			{
				Player p = Me(r), t = Target((string)r.Body["targetId"]);
				JArray marks = (JArray)p.Data["bookmarks"];
				if (marks.Any(m => (string)m["targetId"] == t.Id) || marks.Count >= (int)S.Table["Constants"]["bookmarksLimit"]) throw new ApiError(659);
				JObject c = Castle(t);
				marks.Add(new JObject { { "x", c["x"] }, { "y", c["y"] }, { "username", c["username"] }, { "playerLevel", c["playerLevel"] }, { "honor", c["honor"] }, { "honorBonus", c["honorBonus"] }, { "bankBalances", c["bankBalances"] }, { "storageLimit", c["storageLimit"] }, { "targetId", t.Id }, { "note", r.Body["note"] } });
				return Ok();
			});
			on("POST /players/bookmarks/remove", r =>
			{
				JArray marks = (JArray)Me(r).Data["bookmarks"];
				foreach (JToken gone in (JArray)r.Body["removedBookmarks"])
					foreach (JToken m in marks.Where(m => (string)m["targetId"] == (string)gone["targetId"]).ToList()) m.Remove();
				return Ok();
			});
			on("POST /players/bookmarks/edit", r =>
			{
				JArray marks = (JArray)Me(r).Data["bookmarks"];
				foreach (JToken edit in (JArray)r.Body["updatedBookmarks"])
					foreach (JToken m in marks.Where(m => (string)m["targetId"] == (string)edit["targetId"])) m["note"] = edit["note"];
				return Ok();
			});

			// heroes, items, team, pets and mercenaries
			on("POST /players/chars/restoration", r =>
			{
				Player p = Me(r);
				JObject hero = S.Hero(p, (string)r.Body["charId"]);
				S.Pay(p, "gold", (int)r.Body["value"]);
				hero["charInfo"]["lifeRatio"] = 1;
				hero["charInfo"]["dead"] = false;
				return Ok();
			});
			on("POST /players/chars/items/sell", r =>
			{
				Player p = Me(r);
				JObject info = (JObject)S.Hero(p, (string)r.Body["char"])["charInfo"];
				foreach (string id in r.Body["items"].Select(t => (string)t))
				{
					JToken item = info["inventory"].FirstOrDefault(i => i.Type == JTokenType.Object && (string)i["_id"] == id);
					if (item == null) throw new ApiError(600);
					JArray order = (JArray)info["inventoryOrder"];
					for (int i = 0; i < order.Count; i++)
						if ((int)order[i] == (int)item["position"]) order[i] = -1;
					S.Pay(p, "silver", -(int)item["cost"]);
					item.Remove();
				}
				return Ok();
			});
			on("POST /players/inventory/update", r =>
			{
				JArray order = (JArray)S.Hero(Me(r), (string)r.Body["char"])["charInfo"]["inventoryOrder"];
				int a = (int)r.Body["item1"], b = (int)r.Body["item2"];
				JToken first = order[a];
				order[a] = order[b];
				order[b] = first;
				return Ok();
			});
			on("POST /players/warehouse/unlock", r =>
			{
				Player p = Me(r);
				JObject info = (JObject)S.Hero(p, (string)r.Body["char"])["charInfo"];
				JArray costs = (JArray)S.Table["Building"]["WarehouseSlots"]["slot"];
				int slots = (int)info["inventorySlots"];
				S.Pay(p, "gold", slots == 0 ? 0 : (int)costs[Math.Min(slots - 1, costs.Count - 1)]["costInGold"]);
				info["inventorySlots"] = slots + 1;
				for (int i = 0; i < 6; i++) ((JArray)info["inventoryOrder"]).Add(-1);
				return Ok();
			});
			Func<Req, object> inventory = r => new JObject { { "characters", new JArray(S.Heroes(Me(r)).Select(h => new JObject { { "_id", h["_id"] }, { "charInfo", new JObject { { "charType", h["charInfo"]["charType"] }, { "inventoryOrder", h["charInfo"]["inventoryOrder"] }, { "inventory", h["charInfo"]["inventory"] } } } })) } };
			on("GET /player/{token}/inventory/armory", inventory);
			on("GET /player/{token}/inventory/warehouse", inventory);
			on("POST /players/currentteam/update", r => { Me(r).Data["currentTeam"] = r.Body["currentTeam"]; return Ok(); });
			on("POST /players/defenseTeam/team/update", r => { Me(r).Data["defenseTeam"] = r.Body["defenseTeam"]; return Ok(); });
			on("POST /players/pet/use", r => { Me(r).Data["pet"] = r.Body["pet"]; return Ok(); });
			on("POST /players/defenseTeam/pet/use", r => { Me(r).Data["defensePet"] = r.Body["pet"]; return Ok(); });
			on("POST /players/mercenary/use", r => { Me(r).Data["mercenary"] = r.Body["mercenary"]; return Ok(); });
			on("POST /players/defenseTeam/mercenary/use", r => { Me(r).Data["mercenaryDefense"] = r.Body["mercenary"]; return Ok(); });
			on("POST /players/pet/buy", r =>
			{
				Player p = Me(r);
				JToken row = S.Table["Building"]["Petshop"].Concat(S.Table["Set"]["Pets"]["pets"]).FirstOrDefault(x => (int)x["petId"] == (int)r.Body["pet"] && (string)x["petName"] != "");
				if (row == null) throw new ApiError(600);
				if ((int)row["gold"] > 0) S.Pay(p, "gold", (int)row["gold"]); else S.Pay(p, "silver", (int)row["silver"]);
				// The player's list holds the shop's pets; the one bought becomes owned (a pet not listed joins the list).
				JArray pets = (JArray)p.Data["playerPets"];
				JObject pet = (JObject)pets.FirstOrDefault(x => (string)x["petType"] == (string)row["petType"]);
				if (pet == null) pets.Add(pet = new JObject { { "petType", row["petType"] }, { "xpRatio", 0 } });
				pet["_id"] = S.NewId();
				pet["level"] = 1;
				pet["owned"] = true;
				return new JObject { { "_id", pet["_id"] } };
			});
			on("GET /players/token/{token}/mercenaries/generate", r =>
			{
				Player p = Me(r);
				JArray offers = new JArray();
				foreach (JToken merc in S.Settings["mercenaries"])
				{
					JObject m = (JObject)merc.DeepClone();
					m["_id"] = S.NewId();
					m["completeCharInfos"]["_id"] = m["_id"];
					offers.Add(m);
				}
				p.Server["mercenaries"] = offers;
				return offers;
			});
			on("POST /players/mercenary/buy", r =>
			{
				Player p = Me(r);
				JToken m = (p.Server["mercenaries"] ?? new JArray()).FirstOrDefault(x => (string)x["_id"] == (string)r.Body["mercenary"]);
				if (m == null) throw new ApiError(600);
				S.Pay(p, "gold", (int)m["gold"]);
				m["owned"] = true;
				((JArray)p.Data["playerMercenaries"]).Add(m.DeepClone());
				return Ok();
			});

			// missions
			on("POST /players/missions/accept", r =>
			{
				Player p = Me(r);
				JToken m = p.Data["missions"].FirstOrDefault(x => (string)x["_id"] == (string)r.Body["missionId"]);
				if (m == null) throw new ApiError(602);
				m["startedTime"] = GameState.Now();
				m["endTime"] = GameState.Now(3600.0 * (int)m["missionTimeHours"]);
				return Ok();
			});
			on("POST /players/missions/finish", r =>
			{
				Player p = Me(r);
				JToken m = p.Data["missions"].FirstOrDefault(x => (string)x["_id"] == (string)r.Body["missionId"]);
				if (m == null) throw new ApiError(602);
				if ((string)m["startedTime"] == null || (int)m["leftQuantity"] > 0) throw new ApiError(600);
				JToken loot = GiveLoot(p, new JObject { { "type", 1 }, { "item", m["rewardType"] }, { "desc", new JObject { { "value", m["amount"] } } } });
				JObject next = NextMission((int)m["missionId"]);
				if (next == null) m.Remove(); else m.Replace(next);
				return new JObject { { "reward", new JObject { { "loot", loot } } }, { "newMission", next } };
			});

			// buildings, researches, keep and armory
			on("GET /players/token/{token}/buildings/status", r => { Player p = Me(r); return new JObject { { "buildings", p.Data["buildings"] }, { "exchange", S.Settings["exchange"] }, { "playerLevel", Level(p) } }; });
			on("GET /players/token/{token}/buildings/warmaster/status", r => new JObject { { "researches", Me(r).Data["researches"] } });
			on("POST /players/buildings/upgrade", r => { Player p = Me(r); string key = BuildingKey(r); return Upgrade(p, key, BuildingNext(p, key)); });
			on("POST /players/buildings/upgrade/instantly", r =>
			{
				Player p = Me(r);
				Hurry(p, BuildingKey(r), (int)r.Body["cost"]);
				return new JObject { { "exchange", S.Settings["exchange"] }, { "playerLevel", Level(p) } };
			});
			on("POST /players/buildings/upgrade/premium", r =>
			{
				Player p = Me(r);
				string key = BuildingKey(r);
				JToken row = BuildingNext(p, key);
				if (row == null) throw new ApiError(600);
				// The time's gold, and the resource cost turned into gold at the exchange rate (rounded up).
				int gold = (int)Math.Ceiling((int)row["upgradeTimeInMinutes"] * 60 * GoldPerSecond());
				int silver = (int)row["upgradeCostSilver"], stone = (int)row["upgradeCostStone"];
				gold += silver > 0 ? (int)Math.Ceiling((float)silver / (float)S.Settings["exchange"]["silver"])
					: stone > 0 ? (int)Math.Ceiling((float)stone / (float)S.Settings["exchange"]["stone"]) : (int)row["upgradeCostGold"];
				Hurry(p, key, gold);
				return new JObject { { "buildings", p.Data["buildings"] }, { "exchange", S.Settings["exchange"] }, { "playerLevel", Level(p) } };
			});
			on("POST /players/buildings/warmaster/research", r =>
			{
				Player p = Me(r);
				string name = Name(r.Body["research"], Researches);
				return Upgrade(p, char.ToLowerInvariant(name[0]) + name.Substring(1), ResearchNext(p, name));
			});
			on("POST /players/buildings/warmaster/research/instantly", r =>
			{
				string name = Name(r.Body["research"], Researches);
				Hurry(Me(r), char.ToLowerInvariant(name[0]) + name.Substring(1), (int)r.Body["cost"]);
				return Ok();
			});
			on("POST /players/buildings/keep/archers/buy", r =>
			{
				Player p = Me(r);
				int count = (int)r.Body["qtt"];
				// The towers hold three archers each (CachePVP.GetMaxNumberOfArchersInGarrison).
				if (count < 1 || (int)Keep(p)["archerCount"] + count > 3 * (int)ResearchRow(p, "Tower")["towerQuantity"]) throw new ApiError(600);
				S.Pay(p, "silver", count * (int)ResearchRow(p, "Archer")["archerCostInSilver"]);
				Keep(p)["archerCount"] = (int)Keep(p)["archerCount"] + count;
				Progress(p, "HireArcher", 1, int.MaxValue);
				return Ok();
			});
			on("POST /players/buildings/keep/archers/buy/instantly", r => { S.Pay(Me(r), "gold", (int)r.Body["cost"]); return Ok(); });
			on("POST /players/buildings/keep/catapult/reload", r =>
			{
				Player p = Me(r);
				S.Pay(p, "silver", (int)ResearchRow(p, "Catapult")["reloadCostInSilver"]);
				Keep(p)["catapultNeedsReload"] = false;
				return Ok();
			});
			on("POST /players/buildings/keep/catapult/reload/instantly", r => { Player p = Me(r); S.Pay(p, "gold", (int)r.Body["cost"]); Keep(p)["catapultNeedsReload"] = false; return Ok(); });
			on("POST /players/buildings/armory/training", r =>
			{
				Player p = Me(r);
				JObject hero = S.Hero(p, (string)r.Body["charId"]);
				JToken row = S.Table["TrainingHero"][(int)hero["charInfo"]["level"] - 1];
				S.Pay(p, "silver", (int)row["costInSilver"]);
				p.Data["buildings"]["Armory"][0]["current"]["training"] = new JObject { { "startedAt", GameState.Now() }, { "charId", hero["_id"] }, { "charLevel", hero["charInfo"]["level"] } };
				return Ok();
			});
			on("GET /players/token/{token}/buildings/armory/status", r =>
			{
				Player p = Me(r);
				JObject armory = (JObject)p.Data["buildings"]["Armory"][0]["current"];
				JToken training = armory["training"];
				if (training == null || training.Type == JTokenType.Null) return new JObject { { "training", false } };
				JObject hero = S.Hero(p, (string)training["charId"]);
				double hours = (float)S.Table["TrainingHero"][(int)hero["charInfo"]["level"] - 1]["timeInHours"];
				if (DateTime.UtcNow < GameState.Time(training["startedAt"]).AddHours(hours)) return new JObject { { "_id", hero["_id"] }, { "training", true } };
				hero["charInfo"]["level"] = (int)hero["charInfo"]["level"] + 1;
				armory["training"] = null;
				return new JObject { { "_id", hero["_id"] }, { "training", false } };
			});
			// Training now costs the table's gold price; hurrying a training costs the time left, as the client prices it.
			Func<Req, bool, object> trainNow = (r, hurry) =>
			{
				Player p = Me(r);
				JObject hero = S.Hero(p, (string)r.Body["charId"]);
				JToken row = S.Table["TrainingHero"][(int)hero["charInfo"]["level"] - 1], training = p.Data["buildings"]["Armory"][0]["current"]["training"];
				double left = hurry && training != null && training.Type != JTokenType.Null ? (GameState.Time(training["startedAt"]).AddHours((float)row["timeInHours"]) - DateTime.UtcNow).TotalSeconds : 0;
				S.Pay(p, "gold", hurry ? (int)Math.Ceiling(Math.Max(0, (int)left) * GoldPerSecond()) : (int)row["costInGold"]);
				hero["charInfo"]["level"] = (int)hero["charInfo"]["level"] + 1;
				hero["charInfo"]["xpRatio"] = 0;
				p.Data["buildings"]["Armory"][0]["current"]["training"] = null;
				return new JObject { { "exchange", S.Settings["exchange"] }, { "playerLevel", Level(p) } };
			};
			on("POST /players/buildings/armory/training/premium", r => trainNow(r, false));
			on("POST /players/buildings/armory/training/instantly", r => trainNow(r, true));

			// bazaar, scrolls, purchases, rewards and crafting
			on("GET /players/token/{token}/buildings/bazaar/chests", r => Me(r).Server["chests"]);
			on("POST /players/buildings/bazaar/chest/buy", r =>
			{
				Player p = Me(r);
				string type = (string)r.Body["chestType"];
				S.Pay(p, "gold", (int)S.Table["Bazaar"][type]["costInGold"]);
				string id = S.NewId();
				((JArray)p.Server["chests"]).Add(new JObject { { "_id", id }, { "type", type }, { "vaultLevel", 0 }, { "giftFromPurchase", 0 } });
				return new JObject { { "chest", id } };
			});
			on("POST /players/buildings/bazaar/chest/use", r =>
			{
				Player p = Me(r);
				string type = (string)r.Body["chestType"];
				JToken chest = p.Server["chests"].FirstOrDefault(c => (string)c["_id"] == (string)r.Body["chestId"]);
				if (chest == null) throw new ApiError(602);
				// A lottery chest: a vault's gift chest, of whatever level, draws as the Treasure (the tables give a vault
				// level no contents of its own).
				if (type == "Treasure" || type == "GuildVaultGiftChest")
				{
					chest.Remove();
					return new JObject { { "loot", GiveLoot(p, ChestDraw("Treasure")) } };
				}
				JObject answer = new JObject();
				if (type == "ScrollChest" || type == "BigScrollChest")
				{
					JArray scrolls = (JArray)p.Data["activeScrolls"];
					foreach (JProperty kind in ((JObject)S.Table["Bazaar"][type]).Properties().Where(x => x.Name.StartsWith("scroll") && (int)x.Value > 0))
					{
						JToken have = scrolls.FirstOrDefault(s => (string)s["name"] == kind.Name);
						if (have == null) scrolls.Add(new JObject { { "name", kind.Name }, { "type", "Inferior" }, { "count", (int)kind.Value }, { "start", "" }, { "expiration", "" } });
						else have["count"] = (int)have["count"] + (int)kind.Value;
					}
					if (type == "ScrollChest") p.Login["starterPackAlreadyUsed"] = true;
				}
				else
				{
					JArray full = new JArray();
					foreach (JObject hero in S.Heroes(p))
					{
						JObject item = GiveItem(p, hero, "Weapon");
						if (item == null) full.Add(hero["charInfo"]["charType"]);
						else answer[Name(hero["charInfo"]["charType"], CharTypes)] = new JArray(item);
					}
					if (full.Count > 0) return new JObject { { "inventoryFullCharacters", full } };
				}
				chest.Remove();
				return answer;
			});
			on("POST /players/buildings/bazaar/scroll/use", r =>
			{
				Player p = Me(r);
				JToken scroll = p.Data["activeScrolls"].FirstOrDefault(s => (string)s["name"] == (string)r.Body["scrollName"] && (int)s["count"] > 0);
				if (scroll == null) throw new ApiError(600);
				scroll["count"] = (int)scroll["count"] - 1;
				scroll["start"] = GameState.Now();
				scroll["expiration"] = GameState.Now(3600);
				return Ok();
			});
			on("GET /inapps/token/{token}", r => { Me(r); return S.Settings["inapps"]; });
			Func<Req, bool, object> buy = (r, receipted) =>
			{
				Player p = Me(r);
				JToken package = S.Settings["inapps"][(string)r.Body["inapp"] ?? ""];
				string receipt = (string)r.Body["receipt"];
				// A store purchase is credited once, for its receipt of a known pack.
				if (package == null || (receipted && string.IsNullOrEmpty(receipt))) throw new ApiError(641);
				if (receipted)
				{
					if (p.Server["receipts"] == null) p.Server["receipts"] = new JArray();
					if (p.Server["receipts"].Any(x => (string)x == receipt)) throw new ApiError(642);
					((JArray)p.Server["receipts"]).Add(receipt);
				}
				S.Pay(p, "gold", -(int)package["gold"]);
				VaultGifts(p, (string)r.Body["inapp"], (int)package["gold"]);
				return Ok();
			};
			on("POST /players/inAppBuy/android", r => buy(r, true));
			on("POST /inapps/simulate", r => buy(r, false));
			// Rewarded views, as the ad networks report them: every watchVideos.quantity views in a row earn its reward in gold to collect.
			Func<Player, JObject> videos = p => (JObject)(p.Server["videos"] ?? (p.Server["videos"] = new JObject { { "goldToCollect", 0 }, { "totalVideosWatched", 0 }, { "videosWatchedInARow", 0 } }));
			on("GET /video-ads/status/{token}", r =>
			{
				Player p = Me(r);
				JObject status = (JObject)videos(p).DeepClone();
				status["gold"] = S.Balance(p, "gold");
				status["silver"] = S.Balance(p, "silver");
				return status;
			});
			on("POST /video-ads/postback", r =>
			{
				string[] user = ((string)r.Body["user"] ?? "").Split(':');
				Player p = S.ById(user[0]);
				if (p == null || user.Length < 2 || p.Token != user[1]) throw new ApiError(602);
				JObject v = videos(p);
				JToken watch = S.Table["RewardedActions"]["watchVideos"];
				v["totalVideosWatched"] = (int)v["totalVideosWatched"] + 1;
				v["videosWatchedInARow"] = (int)v["videosWatchedInARow"] + 1;
				if ((int)v["videosWatchedInARow"] >= (int)watch["quantity"])
				{
					v["videosWatchedInARow"] = 0;
					v["goldToCollect"] = (int)v["goldToCollect"] + (int)watch["reward"];
				}
				return Ok();
			});
			on("POST /video-ads/collect", r =>
			{
				Player p = Me(r);
				JObject v = videos(p);
				int collected = (int)v["goldToCollect"];
				v["goldToCollect"] = 0;
				S.Pay(p, "gold", -collected);
				return new JObject { { "collected", collected } };
			});
			on("POST /craft", r =>
			{
				Player p = Me(r);
				JObject hero = S.Hero(p, (string)r.Body["charId"]);
				string slot = Name(r.Body["itemSlot"], Slots);
				JObject mastery = (JObject)p.Data["masteryLevel"][slot];
				// The price is the hero's level's (the game's CraftingExpectationsCalculator).
				JToken cost = S.Table["Crafting"]["Cost"][(int)hero["charInfo"]["level"] - 1];
				int count = Math.Max(1, (int)r.Body["numOfCraft"]);
				bool gold = Name(r.Body["craftCost"], new[] { "Silver", "Gold" }) == "Gold";
				S.Pay(p, gold ? "gold" : "silver", count * (int)cost[gold ? "gold" : "silver"]);
				JArray crafted = new JArray(), order = (JArray)hero["charInfo"]["inventoryOrder"];
				for (int i = 0; i < count; i++)
				{
					JObject item = GiveItem(p, hero, slot);
					if (item == null) throw new ApiError(603);
					// Where the item went: its index in the hero's inventory order (the backpack's are 5 to 12).
					crafted.Add(new JObject { { "item", item }, { "position", order.ToList().FindIndex(t => (int)t == (int)item["position"]) } });
				}
				float ratio = (float)mastery["xpRatio"] + 0.25f * count;
				if (ratio >= 1) { mastery["level"] = (int)mastery["level"] + 1; ratio -= 1; }
				mastery["xpRatio"] = ratio;
				return new JObject { { "craftedItems", crafted }, { "xpAward", new JObject { { "awardedNow", count }, { "level", mastery["level"] }, { "xpRatio", ratio } } } };
			});

			// quests and battles
			on("GET /quests/start/token/{token}/{id}", r =>
			{
				Player p = Me(r);
				JToken quest = Quests(p).FirstOrDefault(q => (string)q["_id"] == r["id"]);
				if (quest == null) throw new ApiError(676);
				return Descriptor(quest);
			});
			on("POST /quests/finish", r =>
			{
				Player p = Me(r);
				JToken quest = Quests(p).FirstOrDefault(q => (string)q["_id"] == (string)r.Body["questId"]);
				if (quest == null) throw new ApiError(676);
				JObject award = Award(p, r.Body["remainingLife"]);
				if ((bool)r.Body["won"])
				{
					quest["_id"] = S.NewId();
					S.Pay(p, "silver", -(int)r.Body["silverCollected"]);
					S.Pay(p, "stone", -(int)r.Body["stoneCollected"]);
					S.Pay(p, "gold", -(int)r.Body["goldCollected"]);
					// The treasure the won quest's result screen draws (ResultScreen: its descriptor's loot, when there is one).
					JToken loot = Descriptor(quest)["loot"];
					if (loot.Type == JTokenType.Object) GiveLoot(p, loot);
					Progress(p, (string)quest["mode"], 1, (int)S.Settings["questDescriptor"]["level"]);
				}
				award["collectedResources"] = new JObject { { "silver", r.Body["silverCollected"] }, { "stone", r.Body["stoneCollected"] } };
				return award;
			});
			on("POST /pvp/battleinterrupt", r =>
			{
				SetLife(Target((string)r.Body["_id"]), r.Body["remainingLife"]);
				return Ok();
			});
			on("GET /pvp/token/{token}/attackslog", r => { Player p = Me(r); return new JObject { { "attacks", p.Login["attacks"] }, { "logs", p.Server["attacks"] ?? new JArray() } }; });
			on("POST /pvp/attack/start", r =>
			{
				Player p = Me(r), t = Target((string)r.Body["targetId"]);
				if (Refusal(p, t) != 0) throw new ApiError(Refusal(p, t));
				if ((string)r.Body["mode"] == "on") Keep(p)["catapultNeedsReload"] = true;
				p.Data["peaceTreaties"]["expiration"] = null;
				JObject descriptor = (JObject)S.Settings["pvpDescriptor"].DeepClone();
				JArray defenders = new JArray(((JArray)(t.Data["defenseTeam"].Any() ? t.Data["defenseTeam"] : t.Data["currentTeam"])).Select(m => S.Hero(t, (string)m["completeCharInfoId"])));
				descriptor["_id"] = t.Id;
				descriptor["enemyTeamInfo"] = new JObject { { "schemaCharacters", defenders } };
				descriptor["keepLevel"] = Keep(t)["level"];
				descriptor["archerCount"] = Keep(t)["archerCount"];
				descriptor["totalHp"] = S.Table["Building"]["Keep"][(int)Keep(t)["level"]]["baseHp"];
				descriptor["gateLevel"] = t.Data["researches"]["gate"]["current"]["level"];
				// A bombard opens the raid with the attacker's catapult's damage to the gate.
				descriptor["gateHp"] = Math.Max(0, (float)ResearchRow(t, "Gate")["hp"] - ((string)r.Body["mode"] == "on" ? (float)ResearchRow(p, "Catapult")["damage"] : 0));
				descriptor["archerLevel"] = t.Data["researches"]["archer"]["current"]["level"];
				descriptor["archerDamage"] = ResearchRow(t, "Archer")["damage"];
				descriptor["towerCount"] = ResearchRow(t, "Tower")["towerQuantity"];
				return descriptor;
			});
			on("POST /pvp/attack/finish", r =>
			{
				Player p = Target((string)r.Body["playerId"]), t = Target((string)r.Body["targetId"]);
				JObject award = Award(p, r.Body["remainingLife"]);
				JToken outcome = Outcome((int)r.Body["defendingHeroesKilled"], (int)r.Body["totalDefendingHeroes"], (float)r.Body["castleRemainingLife"]);
				bool won = (bool)outcome["victory"];
				float raided = (float)outcome["raidedResources"];
				int silver = (int)(S.Balance(t, "silver") * raided), stone = (int)(S.Balance(t, "stone") * raided);
				int honor = (int)Math.Round(HonorForWin(p, t) * (float)outcome["honorPointsFactor"]);
				t.Data["honor"] = Math.Max(0, (int)t.Data["honor"] - honor);
				S.Pay(t, "silver", silver);
				S.Pay(t, "stone", stone);
				S.Pay(p, "silver", -silver);
				S.Pay(p, "stone", -stone);
				p.Data["honor"] = (int)p.Data["honor"] + honor;
				t.Login["attacks"] = (int)t.Login["attacks"] + 1;
				award["collectedResources"] = new JObject { { "silver", silver }, { "stone", stone } };
				award["gainedHonor"] = new JObject { { "honorPoints", honor }, { "honorBonus", 0 } };
				if (t.Server["attacks"] == null) t.Server["attacks"] = new JArray();
				((JArray)t.Server["attacks"]).Add(new JObject
				{
					{ "_id", S.NewId() }, { "attackerId", p.Id }, { "attackerWon", won }, { "gainedHonor", award["gainedHonor"] }, { "collectedResources", award["collectedResources"] },
					{ "attackerName", p.Login["username"] }, { "attackerLevel", Level(p)["level"] }, { "attackerHonor", p.Data["honor"] }, { "attackerHeroesKilled", 0 },
					{ "defendingHeroesKilled", r.Body["defendingHeroesKilled"] }, { "attackerCastleCoords", new JArray(p.Data["x"], p.Data["y"]) }, { "attackerTeam", new JArray() },
					{ "startedDate", GameState.Now() }, { "castleRemainingLife", r.Body["castleRemainingLife"] }, { "avenged", false }
				});
				return award;
			});
			on("GET /pvp/token/{token}/findenemies", r =>
			{
				Player p = Me(r);
				// The castles that can be attacked, nearest first; the richest and the one worth the most honour.
				List<Player> targets = S.Players.Where(x => x != p && Refusal(p, x) == 0).OrderBy(x => Math.Abs((int)x.Data["x"] - (int)p.Data["x"]) + Math.Abs((int)x.Data["y"] - (int)p.Data["y"])).ToList();
				Func<Player, JObject> suggestion = t => t == null ? null : new JObject { { "enemyId", t.Id }, { "x", t.Data["x"] }, { "y", t.Data["y"] } };
				return new JObject
				{
					{ "resource", suggestion(targets.OrderByDescending(t => S.Balance(t, "silver") + S.Balance(t, "stone")).FirstOrDefault()) },
					{ "honor", suggestion(targets.OrderByDescending(t => HonorForWin(p, t)).FirstOrDefault()) }, { "distance", suggestion(targets.FirstOrDefault()) }
				};
			});
			on("POST /pvp/peacetreaty/buy", r =>
			{
				Player p = Me(r);
				string name = "peaceTreaty" + r.Body["type"];
				JToken row = S.Table["PeaceTreaty"][name];
				if (row == null) throw new ApiError(600);
				S.Pay(p, "gold", (int)row["costInGold"]);
				DateTime from = GameState.Time(p.Data["peaceTreaties"]["expiration"]);
				double start = Math.Max(0, (from - DateTime.UtcNow).TotalSeconds);
				p.Data["peaceTreaties"]["expiration"] = GameState.Now(start + 3600.0 * (int)row["timeInHours"]);
				((JArray)p.Data["peaceTreaties"]["packages"]).Add(new JObject { { "_id", S.NewId() }, { "name", name }, { "started", GameState.Now() }, { "reason", "bought" }, { "timeInMilliseconds", (3600000L * (int)row["timeInHours"]).ToString() }, { "cooldownExpiration", GameState.Now(3600.0 * (int)row["cooldownInHours"]) } });
				return Ok();
			});
			on("POST /pvp/resetattacks", r => { Me(r).Login["attacks"] = 0; return Ok(); });

			// rankings, searches, seasons and friends
			// A region is a square of 64 tiles (CompleteQuadrantCache.serverQuadrantSize); the regional rankings hold the players whose castle is in the one of x, y.
			Func<Req, Func<Player, bool>> region = r => x => r["x"] == null || ((int)x.Data["x"] / 64 == int.Parse(r["x"]) / 64 && (int)x.Data["y"] / 64 == int.Parse(r["y"]) / 64);
			Func<Req, object> ranks = r =>
			{
				Player p = Me(r);
				List<Player> order = S.Players.Where(region(r)).OrderByDescending(x => (int)x.Data["honor"]).ToList();
				return new JObject { { "topRanks", new JArray(order.Take(50).Select(Ranking)) }, { "reallyClosePlayers", new JArray(Ranking(p)) }, { "yourRank", order.IndexOf(p) }, { "timeRankingWasProcessed", GameState.Now() } };
			};
			on("GET /rankings/global/getTopRanks/player/token/{token}", ranks);
			on("GET /rankings/local/getTopRanks/player/token/{token}/x/{x}/y/{y}", ranks);
			on("GET /rankings/local/getFirstRanks/player/token/{token}/x/{x}/y/{y}", r => { Me(r); Player first = S.Players.Where(region(r)).OrderByDescending(x => (int)x.Data["honor"]).FirstOrDefault(); return new JObject { { "localFirst", first == null ? null : Ranking(first) } }; });
			// The players signed in to the game service under the ids sent ("id, id"), as the friends ranking reads them: level before honor.
			on("POST /rankings/gameCenterFriends", r =>
			{
				Me(r);
				HashSet<string> ids = new HashSet<string>(((string)r.Body["playersIds"] ?? "").Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries));
				return new JObject { { "players", new JArray(S.Players.Where(x => ids.Contains((string)x.Login["playServicesId"])).Select(x => Ranking(x).Split(':'))
					.Select(f => string.Join(":", f[0], f[1], f[3], f[2], f[4], f[5]))) } };
			});
			on("GET /rankings/guild/season/token/{token}", r =>
			{
				Player p = Me(r);
				List<JObject> order = S.Guilds.Values.OrderByDescending(g => (int)g["honorPoints"]).ToList();
				return new JObject { { "guilds", new JArray(order.Select(g => new JObject { { "_id", g["_id"] }, { "honorPoints", g["honorPoints"] }, { "guildName", g["guildName"] }, { "crest", g["crest"] }, { "vaultCredits", g["vaultCredits"] } })) }, { "yourRank", order.IndexOf(GuildOf(p)) } };
			});
			on("POST /searches/username", r =>
			{
				string text = ((string)r.Body["searchBy"] ?? "").ToLowerInvariant();
				return new JArray(S.Players.Where(x => ((string)x.Login["username"]).ToLowerInvariant().Contains(text)).Select(x => x.Login["username"] + ":" + x.Id + ":" + x.Data["honor"]));
			});
			on("POST /searches/guildname", r =>
			{
				string text = ((string)r.Body["searchBy"] ?? "").ToLowerInvariant();
				JArray found = new JArray();
				foreach (JObject g in S.Guilds.Values.Where(g => ((string)g["guildName"]).ToLowerInvariant().Contains(text)))
				{
					found.Add(g["guildName"] + ":" + g["_id"] + ":" + g["crest"]["backIndex"] + ":" + g["crest"]["colorIndex"] + ":" + g["crest"]["frontIndex"]);
					found.Add(((int)g["honorPoints"]).ToString());
				}
				return found;
			});
			on("POST /seasons/markSeasonResultsAsSeen", r => { Player p = Me(r); p.Data["lastSeasonResultsSeen"] = p.Data["season"]["seasonNumber"]; return Ok(); });
			on("GET /seasons/winners", r =>
			{
				// The last season's top three guilds by honor, each with its leader, its best player and the gold table Guild.Season pays its members.
				List<JObject> top = S.Guilds.Values.OrderByDescending(g => (int)g["honorPoints"]).Take(3).ToList();
				return new JArray(new JObject { { "seasonNumber", (int)S.NewPlayer["player"]["season"]["seasonNumber"] - 1 }, { "topGuilds", new JArray(top.Select((g, i) =>
				{
					List<JToken> members = new[] { g["leader"] }.Concat(g["guardians"]).Concat(g["ordinaries"]).OrderByDescending(MemberHonor).ToList();
					JToken gold = S.Table["Guild"]["Season"]["GuildRank" + (i + 1)];
					return new JObject
					{
						{ "guildId", g["_id"] }, { "guildName", g["guildName"] }, { "leaderName", g["leader"]["username"] }, { "topPlayerName", members[0]["username"] }, { "honor", g["honorPoints"] },
						{ "crest", g["crest"] }, { "earnedGold", members.Take(5).Select((m, rank) => (int)gold["MemberRank" + (rank + 1)]["gold"]).Sum() }
					};
				})) } });
			});
			on("POST /facebook/connect", r =>
			{
				Player p = Me(r);
				if (S.Players.Any(x => x != p && (string)x.Login["facebookId"] == (string)r.Body["facebookId"])) throw new ApiError(614);
				p.Login["facebookId"] = r.Body["facebookId"];
				return Ok();
			});
			on("GET /players/token/{token}/facebook/{id}/details", r =>
			{
				Me(r);
				Player p = S.Players.Find(x => (string)x.Login["facebookId"] == r["id"]);
				if (p == null) throw new ApiError(602);
				return new JObject { { "_id", p.Id }, { "username", p.Login["username"] }, { "playServicesUsername", p.Login["playServicesUsername"] }, { "honor", p.Data["honor"] }, { "playerLevel", Level(p) }, { "bankBalances", p.Data["bankBalances"] } };
			});
			// The friends who play: players linked to the Facebook ids the player saved last.
			Func<Req, JArray> friends = r =>
			{
				Player me = Me(r);
				if (r.Body["facebookIds"] != null) me.Server["facebookFriends"] = r.Body["facebookIds"];
				HashSet<string> ids = new HashSet<string>(me.Server["facebookFriends"].Select(t => (string)t));
				return new JArray(S.Players.Where(x => ids.Contains((string)x.Login["facebookId"])).Select(x => new JObject { { "_id", x.Id }, { "username", x.Login["username"] }, { "x", x.Data["x"] }, { "y", x.Data["y"] }, { "honor", x.Data["honor"] }, { "playerLevel", Level(x) }, { "facebookId", x.Login["facebookId"] } }));
			};
			on("POST /facebook/saveFriends", r => new JObject { { "friends", friends(r) }, { "collectedPrizes", Me(r).Server["collectedPrizes"] } });
			on("GET /facebook/friends/{token}", r => new JObject { { "friends", friends(r) } });
			on("GET /facebook/prizes/{token}", r => new JObject { { "collectedPrizes", Me(r).Server["collectedPrizes"] } });
			// The invitation prizes (the table's Friend prizes, as SchemaTBTableFriend reads them): every prize up to the
			// highest whose friends the invited friends who play reach, not collected yet.
			on("POST /facebook/prizes/collect", r =>
			{
				Player p = Me(r);
				int invitations = friends(r).Count;
				JArray collected = (JArray)p.Server["collectedPrizes"];
				List<string> due = Enumerable.Range(1, 5).Select(i => "Prize" + i).TakeWhile((prize, i) => i == 0 || invitations >= (int)S.Table["Friend"]["Prizes"][prize]["friends"])
					.Where(prize => !collected.Any(c => (string)c == prize)).ToList();
				if (invitations == 0 || due.Count == 0) throw new ApiError(600);
				int gold = due.Sum(prize => (int)S.Table["Friend"]["Prizes"][prize]["gold"]);
				foreach (string prize in due) collected.Add(prize);
				S.Pay(p, "gold", -gold);
				return new JObject { { "gold", gold } };
			});

			// guilds
			on("POST /guilds/create", r =>
			{
				Player p = Me(r);
				string name = ((string)r.Body["guildName"] ?? "").Trim();
				JToken constants = S.Table["Guild"]["Constants"];
				if ((int)Level(p)["level"] < (int)constants["minLevelGuildLeader"]) throw new ApiError(663);
				if (name.Length == 0 || name.Length > (int)constants["maxNameGuildLength"]) throw new ApiError(665);
				string[] statuses = { "closed", "atwar", "open" };
				int status = Array.IndexOf(statuses, (string)r.Body["guildStatus"]);
				if (status < 0) throw new ApiError(664);
				if (S.Guilds.Values.Any(g => (string)g["guildName"] == name)) throw new ApiError(667);
				if (GuildOf(p) != null) throw new ApiError(668);
				S.Pay(p, "silver", (int)constants["guildCostInSilver"]);
				string id = S.NewId();
				JObject guild = new JObject
				{
					{ "_id", id }, { "crest", r.Body["crest"] }, { "guildName", name }, { "honorPoints", 0 }, { "guildStatus", status }, { "description", "" },
					{ "leader", Member(p) }, { "guardians", new JArray() }, { "ordinaries", new JArray() }, { "vaultCredits", 0 },
					{ "recruitmentConstraints", new JObject { { "minimumHonor", 0 } } }, { "versionControl", 1 }, { "chatToken", S.NewId() }, { "chatRoomId", "guild-" + id }, { "vaultRatio", 0 }
				};
				S.Guilds[id] = guild;
				Join(p, guild, "leader");
				return Ok();
			});
			on("POST /guilds/enter", r =>
			{
				Player p = Me(r);
				JObject guild;
				if (!S.Guilds.TryGetValue((string)r.Body["guildId"] ?? "", out guild)) throw new ApiError(678);
				if (GuildOf(p) != null) throw new ApiError(668);
				if ((int)guild["guildStatus"] != 2) throw new ApiError(670);
				if ((int)p.Data["honor"] < (int)guild["recruitmentConstraints"]["minimumHonor"]) throw new ApiError(688);
				Join(p, guild, "ordinaries");
				return Ok();
			});
			on("POST /guilds/info", r =>
			{
				Player p = Me(r);
				JObject guild = GuildOf(p);
				if (guild != null && (int)guild["versionControl"] == (int)r.Body["versionControl"]) return "OK";
				return new JObject { { "guild", guild }, { "report", new JArray() }, { "vaultGifts", guild == null ? new JArray() : p.Server["vaultGifts"] } };
			});
			// before "/guilds/{guildId}/...", which would take "suggested" for a guild id
			on("GET /guilds/suggested/token/{token}", r => { Me(r); return new JObject { { "guilds", new JArray(S.Guilds.Values.Where(g => (int)g["guildStatus"] == 2).Select(SearchInfo)) } }; });
			on("GET /guilds/{guildId}/token/{token}", r =>
			{
				Me(r);
				JObject guild;
				if (!S.Guilds.TryGetValue(r["guildId"], out guild)) throw new ApiError(678);
				return guild;
			});
			on("GET /guilds/invites/info/token/{token}", r => new JArray(Me(r).Server["invites"].Select(id => S.Guilds.ContainsKey((string)id) ? SearchInfo(S.Guilds[(string)id]) : null).Where(g => g != null)));
			on("POST /guilds/invite", r =>
			{
				JObject guild = GuildManager(Me(r));
				Player t = Target((string)r.Body["invitePlayer"]);
				if (GuildOf(t) != null) throw new ApiError(668);
				JArray invites = (JArray)t.Server["invites"];
				if (invites.Any(i => (string)i == (string)guild["_id"])) throw new ApiError(672);
				invites.Add(guild["_id"]);
				return Ok();
			});
			on("POST /guilds/invite/accept", r =>
			{
				Player p = Me(r);
				JObject guild;
				if (!S.Guilds.TryGetValue((string)r.Body["guildId"] ?? "", out guild)) throw new ApiError(678);
				JToken c = S.Table["Guild"]["Constants"];
				if (((JArray)guild["guardians"]).Count + ((JArray)guild["ordinaries"]).Count + 1 >= (int)c["maxLeaders"] + (int)c["maxGuardians"] + (int)c["maxOrdinaries"]) throw new ApiError(669);
				Join(p, guild, "ordinaries");
				foreach (JToken i in p.Server["invites"].Where(i => (string)i == (string)guild["_id"]).ToList()) i.Remove();
				return Ok();
			});
			on("POST /guilds/invite/refuse", r => { foreach (JToken i in Me(r).Server["invites"].Where(i => (string)i == (string)r.Body["guildId"]).ToList()) i.Remove(); return Ok(); });
			on("POST /guilds/kick", r => { JObject guild = GuildManager(Me(r)); Leave(Target((string)r.Body["kickPlayerId"]), guild); return Ok(); });
			on("POST /guilds/promote", r =>
			{
				Player p = Me(r);
				JObject guild = GuildManager(p);
				string id = (string)r.Body["promotedPlayerId"];
				string role = Role(guild, id);
				if (role == "guardians" && Role(guild, p.Id) == "leader")
				{
					JToken member = guild["guardians"].First(m => (string)m["playerId"] == id);
					member.Remove();
					((JArray)guild["guardians"]).Add(guild["leader"]);
					guild["leader"] = member;
				}
				else if (role == "ordinaries")
				{
					if (((JArray)guild["guardians"]).Count >= (int)S.Table["Guild"]["Constants"]["maxGuardians"]) throw new ApiError(674);
					JToken member = guild["ordinaries"].First(m => (string)m["playerId"] == id);
					member.Remove();
					((JArray)guild["guardians"]).Add(member);
				}
				else throw new ApiError(673);
				Changed(guild);
				return Ok();
			});
			on("POST /guilds/demote", r =>
			{
				JObject guild = GuildManager(Me(r));
				JToken member = guild["guardians"].FirstOrDefault(m => (string)m["playerId"] == (string)r.Body["demotedPlayerId"]);
				if (member == null) throw new ApiError(673);
				member.Remove();
				((JArray)guild["ordinaries"]).Add(member);
				Changed(guild);
				return Ok();
			});
			on("POST /guilds/description", r => { JObject g = GuildManager(Me(r)); g["description"] = r.Body["description"]; Changed(g); return Ok(); });
			on("POST /guilds/recruitment-constraints", r => { JObject g = GuildManager(Me(r)); g["recruitmentConstraints"] = r.Body["constraints"]; Changed(g); return Ok(); });
			on("POST /guilds/status", r => { JObject g = GuildManager(Me(r)); g["guildStatus"] = int.Parse((string)r.Body["status"]); Changed(g); return Ok(); });
			on("POST /guilds/waiver", r =>
			{
				Player p = Me(r);
				JObject guild = GuildOf(p);
				if (guild == null) throw new ApiError(678);
				if (Role(guild, p.Id) == "leader")
				{
					JToken heir = guild["guardians"].Concat(guild["ordinaries"]).FirstOrDefault();
					if (heir == null) S.Guilds.Remove((string)guild["_id"]);
					else { heir.Remove(); guild["leader"] = heir; }
					p.Data["guild"] = null;
					Changed(guild);
				}
				else Leave(p, guild);
				return Ok();
			});
			// A claimed gift becomes a vault chest of the player's bazaar and stays listed as redeemed (the game drops
			// those); an expired one is gone. Both can no longer be claimed (680).
			on("POST /guilds/redeem-gift", r =>
			{
				Player p = Me(r);
				JToken gift = p.Server["vaultGifts"].FirstOrDefault(g => (string)g["_id"] == (string)r.Body["giftId"]);
				if (gift == null) throw new ApiError(602);
				if ((bool)gift["giftRedeemed"]) throw new ApiError(680);
				if (GameState.Time(gift["expireAt"]) <= DateTime.UtcNow) { gift.Remove(); throw new ApiError(680); }
				gift["giftRedeemed"] = true;
				((JArray)p.Server["chests"]).Add(new JObject { { "_id", gift["_id"] }, { "type", "GuildVaultGiftChest" }, { "vaultLevel", gift["vaultLevel"] }, { "giftFromPurchase", gift["giftFromPurchase"] } });
				return Ok();
			});

			// debug routes of ServerTester, and the push server
			on("GET /200", r => "OK");
			on("GET /500", r => { throw new ApiError(500, 500); });
			server.On("push", "POST /users/{id}/devices", r => Ok());
		}
	}
}
