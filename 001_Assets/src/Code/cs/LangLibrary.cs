/*
 * Static helpers that look up localized text through SmartLocalization, choose a tutorial clip by
 * the player's language, build passion messages and pick plural word forms. Each text result goes
 * through GetText.
 */
using UnityEngine;

    /// <summary>
    /// Библиотека предметов перевода
    /// </summary>
    public static class LangLibrary
    {
        public static string GetText(string key)
        {
            var text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);

            // A null or empty lookup returns the key itself, so a missing entry shows its key
            // instead of blank text.
            return string.IsNullOrEmpty(text) ? key : text;
        }

        public static AudioClip GetTutorial(string name)
        {
            var lang = Alpha.Player.Instance.Language;
            // Only ru-RU has its own tutorial folder; every other language uses en-US.
            if (lang != "ru-RU")
                lang = "en-US";
            return SoundManager.Instance.GetClip(string.Format(@"Audio/Tutorial/{0}/{1}", lang, name));
        }

        public static string GetPassionText(Faction faction, int who = -1)
        {
            // A negative who picks a random variant.
            if (who < 0)
                who = Help.Random.Next(5);
            var key = string.Format("Passion.{0}{1}", faction.KeyName, who);
            return string.Format(GetText("Passion.Text"), GetText(key));
        }

        public static string GetNumeral(int num, string key)
        {
            if (Alpha.Player.Instance.Language == "ru-RU")
            {
                // Russian plural rules. Example: 12 or 112 gives Many (last two digits 10–20), 21
                // gives One, 23 gives Few, and 25 gives Many.
                if (num % 100 >= 10 && num % 100 <= 20)
                {
                    return GetText(key + "Many");
                }
                var n = num%10;
                if (n == 1)
                {
                    return GetText(key + "One");
                }
                if (n > 1 && n < 5)
                {
                    return GetText(key + "Few");
                }
                return GetText(key + "Many");
            }
            // Other languages use One only for exactly 1, and Many for everything else, including
            // 0.
            if (num == 1)
            {
                return GetText(key + "One");
            }
            return GetText(key + "Many");
        }
    }
