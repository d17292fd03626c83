// Replacement for MiniJSON, not the library: Deserialize hands the parsing on to System.Text.Json and
// gives objects as Dictionary<string, object>, arrays as List<object>, and null for text that is not JSON.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {
  public static class Json {
    public static object Deserialize (string json) {
      try {
        using (JsonDocument document = JsonDocument.Parse (json)) return Convert (document.RootElement);
      } catch (Exception e) when (e is JsonException || e is ArgumentNullException) {
        return null;
      }
    }

    static object Convert (JsonElement e) {
      switch (e.ValueKind) {
        case JsonValueKind.Object:
          var map = new Dictionary<string, object> ();
          foreach (JsonProperty p in e.EnumerateObject ()) map [p.Name] = Convert (p.Value);
          return map;
        case JsonValueKind.Array:
          var list = new List<object> ();
          foreach (JsonElement item in e.EnumerateArray ()) list.Add (Convert (item));
          return list;
        case JsonValueKind.String: return e.GetString ();
        case JsonValueKind.Number: return e.TryGetInt64 (out long l) ? l : (object) e.GetDouble ();
        case JsonValueKind.True: return true;
        case JsonValueKind.False: return false;
        default: return null;
      }
    }
  }
}
