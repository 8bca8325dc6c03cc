// Stand-in for the I2 Localization plug-in: terms from the game's terms file (Resources/I2Languages.txt) or an
// imported CSV, one column per language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static List<LanguageSourceData> Sources = new List<LanguageSourceData> { LanguageSourceData.FromTermsFile() };

        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>
        /// The right-to-left and parameter arguments are ignored here, while I2 Localization uses
        /// them to fix right-to-left text and fill in parameters.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            foreach (LanguageSourceData source in Sources)
            {
                string text = source.Translate(Term, overrideLanguage ?? CurrentLanguage);
                if (text != null)
                {
                    return text;
                }
            }
            return Term;
        }

        /// <summary>
        /// Empty in this stub; in I2 Localization it refreshes every localized component in the
        /// current language.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
        }
    }

    public class LanguageSourceData
    {
        private List<string> languages = new List<string>();
        private Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        internal static LanguageSourceData FromTermsFile()
        {
            LanguageSourceData source = new LanguageSourceData();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.txt");
            if (File.Exists(path))
            {
                source.Import_CSV("", File.ReadAllText(path), eSpreadsheetUpdateMode.Replace, '\t');
            }
            return source;
        }

        // The language's text, else the first language's, else null.
        internal string Translate(string term, string language)
        {
            string[] texts;
            if (term == null || !terms.TryGetValue(term, out texts))
            {
                return null;
            }
            int index = languages.IndexOf(language);
            if (index >= 0 && !string.IsNullOrEmpty(texts[index]))
            {
                return texts[index];
            }
            return string.IsNullOrEmpty(texts[0]) ? null : texts[0];
        }

        // Header "Key<sep>Language1<sep>..."; columns named Type or Desc are not languages.
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            string[] lines = CSVstring.Replace("\r", "").Split('\n');
            string[] header = lines[0].Split(Separator);
            List<int> columns = new List<int>();
            // Category and UpdateMode are ignored, so each import replaces all languages and
            // terms, unlike the Merge and AddNewTerms modes of I2 Localization.
            languages = new List<string>();
            for (int i = 1; i < header.Length; i++)
            {
                if (header[i] != "Type" && header[i] != "Desc")
                {
                    columns.Add(i);
                    languages.Add(header[i]);
                }
            }
            terms = new Dictionary<string, string[]>();
            for (int l = 1; l < lines.Length; l++)
            {
                string[] cells = lines[l].Split(Separator);
                if (cells[0] == "")
                {
                    continue;
                }
                string[] texts = new string[columns.Count];
                for (int c = 0; c < columns.Count; c++)
                {
                    texts[c] = columns[c] < cells.Length ? cells[columns[c]] : "";
                }
                terms[cells[0]] = texts;
            }
            return "";
        }
    }

    public static class LocalizationReader
    {
        public static string ReadCSVfile(string Path, Encoding encoding)
        {
            return File.Exists(Path) ? File.ReadAllText(Path, encoding) : "";
        }
    }

    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }
}
