// Stand-in for the MiniJSON helper class: jsonDecode gives Hashtable / ArrayList / string /
// double / bool / null, jsonEncode writes them back. The parsing is System.Text.Json's.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return From(doc.RootElement);
        }
        catch (JsonException) { return null; }
    }

    private static object From(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var h = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = From(p.Value);
                return h;
            case JsonValueKind.Array:
                var a = new ArrayList();
                foreach (JsonElement i in e.EnumerateArray()) a.Add(From(i));
                return a;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    public static string jsonEncode(object json) { return To(json)?.ToJsonString() ?? "null"; }

    private static JsonNode To(object o)
    {
        switch (o)
        {
            case null: return null;
            case string s: return JsonValue.Create(s);
            case bool b: return JsonValue.Create(b);
            case IDictionary d:
                var obj = new JsonObject();
                foreach (DictionaryEntry kv in d) obj[kv.Key.ToString()] = To(kv.Value);
                return obj;
            case IEnumerable list:
                var arr = new JsonArray();
                foreach (object i in list) arr.Add(To(i));
                return arr;
            default: return JsonValue.Create(System.Convert.ToDouble(o));
        }
    }
}
