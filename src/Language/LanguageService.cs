using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PELDEBEX.Client.Language
{
    /// <summary>
    /// Handler of a change of the user interface language.
    /// </summary>
    public delegate void LanguageChangedDlg(object sender, string language);

    /// <summary>
    /// The texts of the user interface, read from the embedded English strings file.
    /// </summary>
    public static class LanguageService
    {
        private const string ResourceName = "PELDEBEX.Client.Language.Strings.en.txt";

        private static readonly Dictionary<string, string> Strings = Load();

        /// <summary>
        /// Raised when the user interface language changes.
        /// </summary>
        public static event LanguageChangedDlg LanguageChanged;

        /// <summary>
        /// Name of the product shown in titles.
        /// </summary>
        public static string ProductName
        {
            get { return "Scan Station"; }
        }

        /// <summary>
        /// Gets the text of a key; an unknown key gives the key itself.
        /// </summary>
        public static string GetString(string key)
        {
            string value;
            return key != null && Strings.TryGetValue(key, out value) ? value : key;
        }

        /// <summary>
        /// Opens the strings file: MSBuild takes "Strings.en.txt" for an English resource and may put it in the
        /// "en" satellite assembly instead of the program's assembly.
        /// </summary>
        private static Stream OpenResource()
        {
            var assembly = typeof(LanguageService).Assembly;
            var stream = assembly.GetManifestResourceStream(ResourceName);
            if (stream != null)
            {
                return stream;
            }

            try
            {
                return assembly.GetSatelliteAssembly(CultureInfo.GetCultureInfo("en")).GetManifestResourceStream(ResourceName);
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the key=value lines of the strings file; '#' starts a comment line, "\n" in a value is a new line.
        /// </summary>
        private static Dictionary<string, string> Load()
        {
            var strings = new Dictionary<string, string>(StringComparer.Ordinal);
            using (var stream = OpenResource())
            {
                if (stream == null)
                {
                    return strings;
                }

                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var separator = line.IndexOf('=');
                        if (separator <= 0 || line.TrimStart().StartsWith("#"))
                        {
                            continue;
                        }

                        var key = line.Substring(0, separator).Trim();
                        strings[key] = line.Substring(separator + 1).Replace("\\n", "\n");
                    }
                }
            }

            return strings;
        }
    }
}
