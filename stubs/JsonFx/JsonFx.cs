// Stand-in for JsonFx (JsonFx.Json, JsonFx.IO): the static JsonWriter.Serialize / JsonReader.Deserialize<T>
// calls that the game makes, handing the real work on to Newtonsoft.Json with JsonFx's conventions:
// public fields and properties by name, nested classes, arrays, lists, dictionaries, enums and nulls.
using System.Globalization;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public static class JsonWriter
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			Culture = CultureInfo.InvariantCulture,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, Settings);
		}
	}

	public static class JsonReader
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			Culture = CultureInfo.InvariantCulture,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, Settings);
		}
	}
}

namespace JsonFx.IO
{
	// The game only names this namespace; a namespace is seen from another assembly only through a type in it.
	internal static class NamespaceMarker
	{
	}
}
