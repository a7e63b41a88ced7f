// Replacement for the JSONObject library: a JSON tree parsed by System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type
    {
        NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL
    }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public bool b;
    string raw;

    public JSONObject(string json)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json ?? ""))
            {
                Read(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
        }
    }

    JSONObject(JsonElement e) => Read(e);

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(new JSONObject(item));
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = (float)e.GetDouble();
                raw = e.GetRawText();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.GetBoolean();
                break;
        }
    }

    public bool IsNull => type == Type.NULL;

    public JSONObject GetField(string name)
    {
        int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return i >= 0 ? list[i] : null;
    }

    public override string ToString()
    {
        MemoryStream ms = new MemoryStream();
        using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
        {
            Write(w);
        }
        return Encoding.UTF8.GetString(ms.ToArray());
    }

    void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int i = 0; i < list.Count; i++)
                {
                    w.WritePropertyName(keys[i]);
                    list[i].Write(w);
                }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                list.ForEach(o => o.Write(w));
                w.WriteEndArray();
                break;
            case Type.STRING:
                w.WriteStringValue(str);
                break;
            case Type.NUMBER:
                if (raw != null)
                {
                    w.WriteRawValue(raw);
                }
                else
                {
                    w.WriteNumberValue(n);
                }
                break;
            case Type.BOOL:
                w.WriteBooleanValue(b);
                break;
            default:
                w.WriteNullValue();
                break;
        }
    }
}
