// Stand-in for I2 Localization: LocalizationManager, the languages loaded from the "I2Languages" resource and loaded asset (CSV or JSON text) and the current one.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string PrefKey = "I2 Language";

        // Language names and codes used when the loaded source names no code.
        static readonly Dictionary<string, string> KnownCodes = new Dictionary<string, string>
        {
            { "English", "en" }, { "French", "fr" }, { "German", "de" }, { "Dutch", "nl" }, { "Italian", "it" },
            { "Spanish", "es" }, { "Portuguese (Brazil)", "pt-BR" }, { "Chinese (Simplified)", "zh-CN" },
            { "Japanese", "ja" }, { "Korean", "ko" }, { "Russian", "ru" }, { "Thai", "th" },
            { "Indonesian", "id" }, { "Arabic", "ar" }
        };

        static readonly List<string> Languages = new List<string>();
        static readonly Dictionary<string, string> Codes = new Dictionary<string, string>();
        static readonly Dictionary<string, Dictionary<string, string>> Terms = new Dictionary<string, Dictionary<string, string>>();
        static bool _initialized, _bundleLoaded;
        static string _current;

        public static string CurrentLanguage
        {
            get
            {
                Initialize();
                if (_current == null)
                {
                    string saved = PlayerPrefs.GetString(PrefKey, string.Empty);
                    string system = Application.systemLanguage.ToString();
                    if (HasLanguage(saved)) _current = saved;
                    else if (HasLanguage(system)) _current = GetSupportedLanguage(system);
                    else if (Languages.Count > 0) _current = Languages[0];
                    else return saved.Length > 0 ? saved : "English";
                }
                return _current;
            }
            set
            {
                string lang = GetSupportedLanguage(value);
                if (lang == null || lang == _current) return;
                _current = lang;
                PlayerPrefs.SetString(PrefKey, lang);
                // Only the Localize components found in the scene are refreshed. I2 also raises
                // its OnLocalizeEvent for other listeners, and this class has no such event.
                foreach (var loc in Object.FindObjectsOfType<Localize>()) loc.OnLocalize();
            }
        }

        /// <summary>
        /// SkipDisabled is ignored and every loaded language counts, while I2 can leave out
        /// languages disabled in its source.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            if (Initialize) LocalizationManager.Initialize();
            if (string.IsNullOrEmpty(Language)) return false;
            if (Languages.Contains(Language)) return true;
            return AllowDiscartingRegion && Languages.Any(l => WithoutRegion(l) == WithoutRegion(Language));
        }

        public static string GetLanguageCode(string Language)
        {
            Initialize();
            string code;
            if (Language != null && (Codes.TryGetValue(Language, out code) || KnownCodes.TryGetValue(Language, out code))) return code;
            return string.Empty;
        }

        // The loaded language whose code matches; null when none does.
        public static string GetLanguageFromCode(string Code, bool allowDiscartingRegion = true)
        {
            Initialize();
            if (string.IsNullOrEmpty(Code)) return null;
            foreach (string lang in Languages)
                if (string.Equals(GetLanguageCode(lang), Code, System.StringComparison.OrdinalIgnoreCase)) return lang;
            if (!allowDiscartingRegion) return null;
            string shortCode = Code.Split('-')[0];
            foreach (string lang in Languages)
                if (string.Equals(GetLanguageCode(lang).Split('-')[0], shortCode, System.StringComparison.OrdinalIgnoreCase)) return lang;
            return null;
        }

        // Unity draws text left to right, so right-to-left text is reversed for display.
        public static string ApplyRTLfix(string line)
        {
            // Reverses every character once any one of them is right-to-left, so Latin words and
            // digits inside the line also come out reversed. I2's own fix also reshapes Arabic
            // letters into their joined forms.
            if (string.IsNullOrEmpty(line) || !line.Any(IsRTLChar)) return line;
            char[] chars = line.ToCharArray();
            System.Array.Reverse(chars);
            return new string(chars);
        }

        internal static string GetTranslation(string term, bool fixForRTL)
        {
            Initialize();
            Dictionary<string, string> table;
            string text;
            if (term == null || Languages.Count == 0 || !Terms.TryGetValue(CurrentLanguage, out table)) return null;
            if (!table.TryGetValue(term, out text) || string.IsNullOrEmpty(text)) return null;
            return fixForRTL ? ApplyRTLfix(text) : text;
        }

        // The sources are the "I2Languages" resource that the app ships, read at the first call, and then that
        // asset among the loaded ones (a game that ships its table in an asset bundle keeps it loaded), whose
        // terms join the resource's; until the loaded one is there, each call looks again.
        static void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;
                Load(Resources.Load<TextAsset>("I2Languages"));
            }
            if (_bundleLoaded) return;
            var asset = Resources.FindObjectsOfTypeAll<TextAsset>().FirstOrDefault(a => string.Equals(a.name, "I2Languages", System.StringComparison.OrdinalIgnoreCase));
            if (asset == null) return;
            _bundleLoaded = true;
            Load(asset);
        }

        static void Load(TextAsset asset)
        {
            if (asset == null || string.IsNullOrEmpty(asset.text)) return;
            string data = asset.text.TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (data.StartsWith("{")) LoadJson(data);
            else LoadCsv(data);
            Debug.Log("[I2] loaded " + Languages.Count + " languages: " + string.Join(", ", Languages));
            foreach (var loc in Object.FindObjectsOfType<Localize>()) loc.OnLocalize();
        }

        // {"English [en]": {"TERM": "text", ...}, ...}
        static void LoadJson(string data)
        {
            var root = SimpleJson.SimpleJson.DeserializeObject(data) as SimpleJson.JsonObject;
            if (root == null) return;
            foreach (var lang in root)
            {
                var terms = lang.Value as SimpleJson.JsonObject;
                if (terms == null) continue;
                var table = AddLanguage(lang.Key);
                foreach (var t in terms) table[t.Key] = t.Value == null ? null : t.Value.ToString();
            }
        }

        // I2's CSV export: Key[,Type][,Desc],English [en],French [fr],...
        static void LoadCsv(string data)
        {
            List<List<string>> rows = ParseCsv(data);
            if (rows.Count == 0) return;
            List<string> header = rows[0];
            var columns = new Dictionary<int, Dictionary<string, string>>();
            for (int c = 1; c < header.Count; c++)
            {
                string h = header[c].Trim();
                if (h.Length == 0 || h == "Type" || h == "Desc" || h == "Description") continue;
                columns[c] = AddLanguage(h);
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                foreach (var col in columns)
                    if (col.Key < row.Count) col.Value[row[0]] = row[col.Key];
            }
        }

        static Dictionary<string, string> AddLanguage(string header)
        {
            string name = header.Trim();
            string code = null;
            int open = name.LastIndexOf('[');
            if (open > 0 && name.EndsWith("]"))
            {
                code = name.Substring(open + 1, name.Length - open - 2).Trim();
                name = name.Substring(0, open).Trim();
            }
            Dictionary<string, string> table;
            if (!Terms.TryGetValue(name, out table))
            {
                table = new Dictionary<string, string>();
                Terms[name] = table;
                Languages.Add(name);
            }
            if (!string.IsNullOrEmpty(code)) Codes[name] = code;
            return table;
        }

        static List<List<string>> ParseCsv(string data)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < data.Length; i++)
            {
                char ch = data[i];
                if (quoted)
                {
                    if (ch != '"') cell.Append(ch);
                    else if (i + 1 < data.Length && data[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { row.Add(cell.ToString()); cell.Length = 0; }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < data.Length && data[i + 1] == '\n') i++;
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    rows.Add(row);
                    row = new List<string>();
                }
                else cell.Append(ch);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
            return rows;
        }

        static string GetSupportedLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;
            if (Languages.Contains(language)) return language;
            return Languages.FirstOrDefault(l => WithoutRegion(l) == WithoutRegion(language));
        }

        static string WithoutRegion(string language)
        {
            int i = language.IndexOf(" (");
            return i > 0 ? language.Substring(0, i) : language;
        }

        static bool IsRTLChar(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }
    }
}
