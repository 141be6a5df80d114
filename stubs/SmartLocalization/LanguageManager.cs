// Stands in for SmartLocalization's LanguageManager (small working replacement): the texts of one language, loaded from
// Resources/Localization/<language code> (one JSON object of key -> text); starts with en-US.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private static LanguageManager _instance;
		private Dictionary<string, string> _texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LanguageManager();
					_instance.ChangeLanguage("en-US");
				}
				return _instance;
			}
		}

		// A language without a file keeps the current texts, as SmartLocalization does for a language it does not have.
		public void ChangeLanguage(string languageCode)
		{
			TextAsset file = Resources.Load<TextAsset>("Localization/" + languageCode);
			if (file == null)
			{
				Debug.LogError("Language not available: " + languageCode);
				return;
			}
			_texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text);
		}

		public string GetTextValue(string key)
		{
			string text;
			return _texts.TryGetValue(key, out text) ? text : null;
		}
	}
}
