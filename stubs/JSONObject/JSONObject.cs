// Stand-in for the global JSONObject class (a third-party JSON asset), over System.Text.Json: only what
// src/GccParser.cs calls, the constructor from JSON text and the ordered key list of an object.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	/// <summary>The keys of a JSON object, in file order; empty for any other JSON value.</summary>
	public List<string> keys = new List<string>();

	/// <summary>Parses the text; `strict` is accepted as the callers pass it (the parser is always strict).</summary>
	public JSONObject(string str, bool strict = false)
	{
		if (string.IsNullOrWhiteSpace(str))
		{
			return;
		}
		using (JsonDocument doc = JsonDocument.Parse(str))
		{
			if (doc.RootElement.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					keys.Add(p.Name);
				}
			}
		}
	}
}
