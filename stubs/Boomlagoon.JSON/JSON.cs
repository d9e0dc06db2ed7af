// Stand-in for the Boomlagoon JSON library (JSONObject, JSONArray, JSONValue) that the Engine and View call.
// Only the members they use; parsing hands on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Boomlagoon.JSON
{
    internal enum JSONValueType { String, Number, Object, Array, Boolean, Null }

    /// <summary>
    /// In Boomlagoon the Type, Array and Boolean members and the bool, object and array
    /// constructors are public, with implicit conversions from those types too; in this stub they
    /// are internal or absent, so outside code can build only string and number values.
    /// </summary>
    public class JSONValue
    {
        internal JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        internal JSONArray Array { get; private set; }
        internal bool Boolean { get; private set; }

        public JSONValue(string value) { Type = value == null ? JSONValueType.Null : JSONValueType.String; Str = value; }
        public JSONValue(double value) { Type = JSONValueType.Number; Number = value; }
        internal JSONValue(bool value) { Type = JSONValueType.Boolean; Boolean = value; }
        internal JSONValue(JSONObject value) { Type = JSONValueType.Object; Obj = value; }
        internal JSONValue(JSONArray value) { Type = JSONValueType.Array; Array = value; }

        public static implicit operator JSONValue(string value) { return new JSONValue(value); }
        public static implicit operator JSONValue(double value) { return new JSONValue(value); }

        internal static JSONValue FromNode(JsonNode node)
        {
            switch (node)
            {
                case null: return new JSONValue((string)null);
                case JsonObject o: return new JSONValue(JSONObject.FromNode(o));
                case JsonArray a: return new JSONValue(new JSONArray(a.Select(FromNode)));
            }
            JsonValue v = node.AsValue();
            switch (v.GetValueKind())
            {
                case JsonValueKind.String: return new JSONValue(v.GetValue<string>());
                case JsonValueKind.Number: return new JSONValue(v.GetValue<double>());
                case JsonValueKind.True: return new JSONValue(true);
                case JsonValueKind.False: return new JSONValue(false);
                default: return new JSONValue((string)null);
            }
        }

        internal JsonNode ToNode()
        {
            switch (Type)
            {
                case JSONValueType.String: return JsonValue.Create(Str);
                case JSONValueType.Number: return JsonValue.Create(Number);
                case JSONValueType.Boolean: return JsonValue.Create(Boolean);
                case JSONValueType.Object: return Obj.ToNode();
                case JSONValueType.Array: return new JsonArray(Array.Select(x => x.ToNode()).ToArray());
                default: return null;
            }
        }

        public override string ToString() { var node = ToNode(); return node == null ? "null" : node.ToJsonString(); }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> values;

        internal JSONArray(IEnumerable<JSONValue> items) { values = items.ToList(); }

        /// <summary>Parses JSON text; returns null when the text is not a JSON array, as the library does.</summary>
        public static JSONArray Parse(string jsonString)
        {
            try
            {
                return JsonNode.Parse(jsonString) is JsonArray a ? new JSONArray(a.Select(JSONValue.FromNode)) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        /// <summary>Parses JSON text; returns null when the text is not a JSON object, as the library does.</summary>
        public static JSONObject Parse(string jsonString)
        {
            try
            {
                return JsonNode.Parse(jsonString, documentOptions: new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }) is JsonObject o ? FromNode(o) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        internal static JSONObject FromNode(JsonObject node)
        {
            var result = new JSONObject();
            foreach (var pair in node)
            {
                result.values[pair.Key] = JSONValue.FromNode(pair.Value);
            }
            return result;
        }

        internal JsonObject ToNode()
        {
            var node = new JsonObject();
            foreach (var pair in values)
            {
                node[pair.Key] = pair.Value?.ToNode();
            }
            return node;
        }

        public void Add(string key, JSONValue value) { values[key] = value; }
        public bool ContainsKey(string key) { return values.ContainsKey(key); }
        private JSONValue GetValue(string key) { JSONValue v; return values.TryGetValue(key, out v) ? v : null; }
        public string GetString(string key) { return GetValue(key)?.Str; }
        public double GetNumber(string key) { var v = GetValue(key); return v == null ? double.NaN : v.Number; }
        public bool GetBoolean(string key) { var v = GetValue(key); return v != null && v.Boolean; }
        public JSONArray GetArray(string key) { return GetValue(key)?.Array; }
        public JSONObject GetObject(string key) { return GetValue(key)?.Obj; }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString() { return ToNode().ToJsonString(); }
    }
}
