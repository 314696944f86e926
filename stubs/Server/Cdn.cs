// Stand-in for the game's download servers (the CDN at GameInfo.CDNUrl / S3Bucket and the server picker at
// serverPickerCDNUrl): the server list, the tables of data/table.json and the map quadrants, LZF-compressed
// (raw liblzf stream, no header) and, for the tables, signed with SHA1 hex of the table key plus the table text.
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public static class Cdn
	{
		/// <summary>The client's table key (TBTable.SECRET): a table's .sig is SHA1 hex (lowercase) of key + table text.</summary>
		public const string TableKey = "YOUR_TABLE_SIGNING_SECRET";

		public static void Register(GameServer server)
		{
			GameState s = server.State;
			string table = s.Table.ToString(Formatting.None);
			server.On("picker", "GET /constants/versionpath.lzf", r => Lzf(Encoding.ASCII.GetBytes(new JObject
			{
				{ "Versions", new JArray(new JObject
				{
					{ "version", s.Settings["version"]["version"] }, { "path", server.ServerUrl }, { "chat_url", server.ChatServerUrl },
					{ "push_url", server.PushServerUrl }, { "bucket", server.CDNUrl }, { "cdn_url", server.CDNUrl }
				}) }
			}.ToString(Formatting.None))));
			server.On("cdn", "GET /constants/{file}", r =>
			{
				if (r["file"].EndsWith(".lzf")) return Lzf(Encoding.ASCII.GetBytes(table));
				if (r["file"].EndsWith(".sig")) return Encoding.UTF8.GetBytes(GameState.Sha1(TableKey + table));
				throw new ApiError(404, 404);
			});
			// A quadrant's file name hides its coordinates, so every quadrant gets the same 64x64 terrain of data/terrain.txt.
			string terrain = System.IO.File.ReadAllText(System.IO.Path.Combine(s.DataDir, "terrain.txt"));
			server.On("cdn", "GET /map/{file}", r => Lzf(Encoding.ASCII.GetBytes(terrain)));
			server.On("cdn", "GET /seasons/hallOfFame", r => s.Settings["hallOfFame"]);
		}

		/// <summary>
		/// liblzf's format: a control byte below 32 is followed by control+1 literal bytes; otherwise its top 3 bits
		/// are the match length - 2 (7: one more byte adds to it) and, with the next byte, its low 5 bits make the
		/// distance - 1 (up to 8192) of a back reference of 3 to 264 bytes.
		/// </summary>
		public static byte[] Lzf(byte[] input)
		{
			List<byte> output = new List<byte>();
			List<byte> literals = new List<byte>();
			Dictionary<int, int> last = new Dictionary<int, int>();
			int i = 0;
			while (i < input.Length)
			{
				int earlier;
				if (i + 2 < input.Length)
				{
					int key = input[i] << 16 | input[i + 1] << 8 | input[i + 2];
					bool found = last.TryGetValue(key, out earlier) && i - earlier <= 8192;
					last[key] = i;
					if (found)
					{
						int length = 3;
						while (length < 264 && i + length < input.Length && input[earlier + length] == input[i + length])
							length++;
						Flush(output, literals);
						int distance = i - earlier - 1;
						if (length - 2 < 7)
							output.Add((byte)((length - 2) << 5 | distance >> 8));
						else
						{
							output.Add((byte)(7 << 5 | distance >> 8));
							output.Add((byte)(length - 2 - 7));
						}
						output.Add((byte)distance);
						i += length;
						continue;
					}
				}
				literals.Add(input[i++]);
			}
			Flush(output, literals);
			return output.ToArray();
		}

		private static void Flush(List<byte> output, List<byte> literals)
		{
			for (int start = 0; start < literals.Count; start += 32)
			{
				int count = System.Math.Min(32, literals.Count - start);
				output.Add((byte)(count - 1));
				output.AddRange(literals.GetRange(start, count));
			}
			literals.Clear();
		}
	}
}
