// Stands in for SimpleJSON: JSON.Parse and JSONNode/JSONArray reading, handing on to System.Text.Json.
using System.Collections;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			try { return JSONNode.Wrap(JsonNode.Parse(aJSON ?? "")); }
			catch (JsonException) { return new JSONNode(null); }
		}
	}

	public class JSONNode
	{
		protected readonly JsonNode node;

		internal JSONNode(JsonNode node) { this.node = node; }

		internal static JSONNode Wrap(JsonNode node) => node is JsonArray ? new JSONArray(node) : new JSONNode(node);

		public virtual JSONNode this[string aKey]
			=> node is JsonObject obj && aKey != null && obj.TryGetPropertyValue(aKey, out JsonNode child) ? Wrap(child) : new JSONNode(null);

		public virtual string Value
		{
			get
			{
				if (node == null) return "";
				if (node is JsonValue v && v.TryGetValue(out string s)) return s;
				return node.ToJsonString();
			}
		}

		public virtual int AsInt
		{
			get
			{
				string s = Value;
				if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
				return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
			}
		}

		/// <summary>
		/// A node that is not an array gives an empty JSONArray here, so enumerating it yields
		/// nothing; SimpleJSON's own AsArray gives null.
		/// </summary>
		public virtual JSONArray AsArray => this as JSONArray ?? new JSONArray(null);
	}

	public class JSONArray : JSONNode, IEnumerable
	{
		internal JSONArray(JsonNode node) : base(node) { }

		public IEnumerator GetEnumerator()
		{
			if (node is JsonArray array)
				foreach (JsonNode item in array) yield return Wrap(item);
		}
	}
}
