// Stand-in for the SimpleJSON library: a read-only JSON node over System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return new JSONNode(document.RootElement.Clone());
			}
		}
	}

	public class JSONNode
	{
		private readonly JsonElement _element;

		internal JSONNode(JsonElement element)
		{
			_element = element;
		}

		public int Count
		{
			get
			{
				if (_element.ValueKind == JsonValueKind.Object)
				{
					int count = 0;
					foreach (JsonProperty property in _element.EnumerateObject())
					{
						count++;
					}
					return count;
				}
				return _element.ValueKind == JsonValueKind.Array ? _element.GetArrayLength() : 0;
			}
		}

		/// <summary>
		/// Any node returns itself here, whereas SimpleJSON does so only for an object.
		/// </summary>
		public JSONNode AsObject
		{
			get { return this; }
		}

		public string Value
		{
			get { return _element.ValueKind == JsonValueKind.String ? _element.GetString() : _element.GetRawText(); }
		}

		/// <summary>
		/// A missing key gives a real null here, while SimpleJSON returns a lazy node that only
		/// compares equal to null.
		/// </summary>
		public JSONNode this[string key]
		{
			get
			{
				JsonElement value;
				if (_element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out value))
				{
					return new JSONNode(value);
				}
				return null;
			}
		}

		// Yields an object's members; other nodes yield nothing.
		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
		{
			if (_element.ValueKind != JsonValueKind.Object)
			{
				yield break;
			}
			foreach (JsonProperty property in _element.EnumerateObject())
			{
				yield return new KeyValuePair<string, JSONNode>(property.Name, new JSONNode(property.Value));
			}
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}
	}
}
