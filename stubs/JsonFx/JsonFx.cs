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
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ContractResolver = new WritableMembers()
		};

		// JsonFx writes a property only when it can be read and written back (anonymous types excepted).
		private class WritableMembers : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
			{
				Newtonsoft.Json.Serialization.JsonProperty property = base.CreateProperty(member, memberSerialization);
				System.Reflection.PropertyInfo info = member as System.Reflection.PropertyInfo;
				if (info != null && !info.CanWrite && !member.DeclaringType.Name.Contains("AnonymousType"))
					property.Ignored = true;
				return property;
			}
		}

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
