// Stand-in for JsonFx's JsonReader as bundled with A* Pathfinding (not on NuGet): untyped JSON over System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Pathfinding.Serialization.JsonFx
{
	/// Objects become Dictionary<string,object>; numbers int when integral and in range, else long, else double; an array whose items are
	/// all int becomes int[], any other array object[] (so an empty array is object[]); strings, bool and null as they are.
	public class JsonReader
	{
		readonly string m_Input;

		public JsonReader(string input)
		{
			m_Input = input;
		}

		public object Deserialize()
		{
			using (var doc = JsonDocument.Parse(m_Input))
				return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				var d = new Dictionary<string, object>();
				foreach (var p in e.EnumerateObject())
					d[p.Name] = Convert(p.Value);
				return d;
			case JsonValueKind.Array:
				var items = new List<object>();
				bool allint = e.GetArrayLength() > 0;
				foreach (var x in e.EnumerateArray())
				{
					var v = Convert(x);
					allint &= v is int;
					items.Add(v);
				}
				return allint ? (object)items.ConvertAll(x => (int)x).ToArray() : items.ToArray();
			case JsonValueKind.Number:
				int i;
				long l;
				if (e.TryGetInt32(out i))
					return i;
				if (e.TryGetInt64(out l))
					return l;
				return e.GetDouble();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			}
			return null;
		}
	}
}
