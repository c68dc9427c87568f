/*
 * Loads the text table for the configured language from a JSON resource into a static dictionary
 * and serves lookups by key. Synchronize runs on Awake and can be called again to reload the
 * table.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class Localization : Singleton<Localization>
{
	private static Dictionary<string,string> _gameTexts;

	//Awake is always called before any Start functions
	void Awake()
	{
        Synchronize();
	}

	public static void Synchronize()
	{
		// Drops any previous table first, so a skipped load leaves lookups returning placeholders
		// rather than old texts.
		if (_gameTexts != null)
		{
			_gameTexts.Clear();
			_gameTexts = null;
		}

		string language = Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage;
		// With no language set, the table stays null and every key resolves to its placeholder.
		if (string.IsNullOrEmpty(language) || language == string.Empty)
		{
			return;
		}
		
		DebugHelper.LogError("语言:" + language);
        var json = Resources.Load<TextAsset>("localize/"+language).text;
        var node = JSON.Parse (json);
		_gameTexts = new Dictionary<string,string>(node.Count);
        // Only the top-level entries of the JSON object are copied, each value kept as a string.
        foreach (var item in node.AsObject) {
            _gameTexts.Add(item.Key, item.Value);
		}
	}

    public static string GetText(string key)
    {
        return Singleton<Localization>.Instance.GetTextByKey(key);
    }

    public static string GetTextWithValues(string key, params object[] values)
    {
        var text = Singleton<Localization>.Instance.GetTextByKey(key);

        // A missing key gives a placeholder with no format items, so the values are ignored.
        return string.Format(text,values);
    }

    public string GetTextByKey(string key)
    {
        if (_gameTexts != null && _gameTexts.ContainsKey(key))
        {
            return _gameTexts[key];
        }
        // Missing keys come back wrapped in hashes, for example #ui.homeTapToPlay#, which makes
        // them visible in the UI.
        return "#" + key + "#";
    }
}
