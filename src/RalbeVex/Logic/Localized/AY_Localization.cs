using SimpleJSON;
using RalbeVex;

/// <summary>The game's texts: Resources/Data/&lt;language&gt; (a JSON object key -> text); {0}, {1}.. take the arguments.</summary>
public static class AY_Localization
{
	private static JSONNode texts = null;

	public static string GetText(string key, params string[] args)
	{
		if (texts == null)
		{
			texts = JSON.Parse(AY_File.ReadFromResources("Data/" + GameConst.English) ?? "{}") ?? JSON.Parse("{}");
		}
		// A key missing from the loaded texts comes back as itself, so an untranslated key still
		// shows something.
		string text = texts[key] != null ? texts[key].Value : key;
		return args != null && args.Length > 0 ? string.Format(text, args) : text;
	}
}
