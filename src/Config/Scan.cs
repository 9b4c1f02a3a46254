using System;
using System.ComponentModel;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.Client.Config
{
    /// <summary>
    /// The scan settings: output format, file prefix, scanner and JPEG options, kept as JSON in the data folder.
    /// </summary>
    public class Scan
    {
        /// <summary>
        /// Name of the settings file in <see cref="Global.Global.DataPath"/>.
        /// </summary>
        public const string ConfigFileName = "scanconfig.json";

        private static readonly Scan Instance = new Scan();
        private static int _jpegQuality = Settings.DefaultJpegQuality;

        /// <summary>
        /// The output formats of scanned files.
        /// </summary>
        public enum FileType
        {
            [Description("JPEG image (*.jpg)")]
            JPEG,

            [Description("LEAD image (*.cmp)")]
            LEAD,

            [Description("PDF document (*.pdf)")]
            PDF,

            [Description("TIFF multi-page (*.tif)")]
            TIFFMultiPage,

            [Description("TIFF single page (*.tif)")]
            TIFFSinglePage
        }

        private Scan()
        {
        }

        /// <summary>
        /// Prefix of the names of new scan files.
        /// </summary>
        public static string FileNamePrefix { get; set; } = Settings.DefaultPrefix;

        /// <summary>
        /// Output format of new scan files.
        /// </summary>
        public static FileType OutputFormat { get; set; } = FileType.PDF;

        /// <summary>
        /// Name of the selected scanner.
        /// </summary>
        public static string Scanner { get; set; }

        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public static int JPEGQuality
        {
            get { return _jpegQuality; }
            set { _jpegQuality = Math.Max(0, Math.Min(100, value)); }
        }

        /// <summary>
        /// Whether JPEG files are written progressive.
        /// </summary>
        public static bool JPEGProgressive { get; set; }

        /// <summary>
        /// Gets the settings object used to save the settings.
        /// </summary>
        public static Scan InstanceOf()
        {
            return Instance;
        }

        /// <summary>
        /// Reads the settings from the data folder; defaults when there is no file.
        /// </summary>
        public static void LoadConfig()
        {
            var file = ConfigFile;
            var settings = File.Exists(file) ? JsonUtils.FromJsonFile<Settings>(file, null) ?? new Settings() : new Settings();

            FileNamePrefix = settings.FileNamePrefix;
            OutputFormat = settings.OutputFormat;
            Scanner = settings.Scanner;
            JPEGQuality = settings.JPEGQuality;
            JPEGProgressive = settings.JPEGProgressive;
        }

        /// <summary>
        /// Writes the current settings to the data folder.
        /// </summary>
        public void SaveConfig()
        {
            var settings = new Settings
            {
                FileNamePrefix = FileNamePrefix,
                OutputFormat = OutputFormat,
                Scanner = Scanner,
                JPEGQuality = JPEGQuality,
                JPEGProgressive = JPEGProgressive
            };
            JsonUtils.ToJsonFile(settings, ConfigFile, null, true);
        }

        private static string ConfigFile
        {
            get { return Path.Combine(Global.Global.DataPath, ConfigFileName); }
        }

        /// <summary>
        /// The settings as stored in the file.
        /// </summary>
        private class Settings
        {
            public const string DefaultPrefix = "IMG_";
            public const int DefaultJpegQuality = 75;

            public string FileNamePrefix = DefaultPrefix;

            [JsonConverter(typeof(StringEnumConverter))]
            public FileType OutputFormat = FileType.PDF;

            public string Scanner;
            public int JPEGQuality = DefaultJpegQuality;
            public bool JPEGProgressive;
        }
    }
}
