// Stands in for the copy of SimpleJSON that the Adjust SDK bundles in namespace com.adjust.sdk (JSON, JSONNode,
// JSONClass), which the project's own AdjustEventSuccess / AdjustSessionSuccess / AdjustSessionFailure read the
// SDK's callback strings with. Parsing hands on to Newtonsoft.Json; a node wraps a JToken.
// As in SimpleJSON: Parse gives null for text that is not JSON, a missing key reads as null, AsObject is null when
// the node is not an object, and Value is the node's text ("" for objects and arrays, null for JSON null).
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.adjust.sdk
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
				return null;
			try
			{
				return JSONNode.Wrap(JToken.Parse(aJSON, new JsonLoadSettings()));
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		internal readonly JToken Token;

		internal JSONNode(JToken token)
		{
			Token = token;
		}

		internal static JSONNode Wrap(JToken token)
		{
			if (token == null)
				return null;
			if (token.Type == JTokenType.Object)
				return new JSONClass((JObject)token);
			return new JSONNode(token);
		}

		public virtual JSONNode this[string aKey]
		{
			get { return null; }
		}

		public JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		public string Value
		{
			get
			{
				switch (Token.Type)
				{
					case JTokenType.Object:
					case JTokenType.Array:
						return "";
					case JTokenType.Null:
					case JTokenType.Undefined:
						return null;
					case JTokenType.String:
						return (string)Token;
					default:
						return Token.ToString(Formatting.None);
				}
			}
		}

		public override string ToString()
		{
			return Token.ToString(Formatting.None);
		}
	}

	public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		internal JSONClass(JObject obj) : base(obj)
		{
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				JToken value;
				return ((JObject)Token).TryGetValue(aKey, out value) ? Wrap(value) : null;
			}
		}

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
		{
			foreach (JProperty p in ((JObject)Token).Properties())
				yield return new KeyValuePair<string, JSONNode>(p.Name, Wrap(p.Value));
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
