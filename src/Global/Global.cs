using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.ServerCluster.License;

namespace PELDEBEX.Client.Global
{
    /// <summary>
    /// The client's global state: the folders from the settings file, the signed-in user and the main window.
    /// </summary>
    public static class Global
    {
        public static string ScanStationPath { get; set; }
        public static string DataPath { get; set; }
        public static string TempPath { get; set; }
        public static string CommentCachePath { get; set; }
        public static string ServerPath { get; set; }
        public static string UserName { get; set; }

        public static Guid LoginUserId { get; set; }
        public static Guid LoginContactId { get; set; }

        public static Form FrmMain { get; set; }

        /// <summary>
        /// Asks the server's licence whether a feature may be used.
        /// </summary>
        public static bool IsEnabled(ClientFeatureType feature)
        {
            return ServerProvider.Server.LicenseDB.IsEnabled(feature);
        }

        /// <summary>
        /// Reads the settings file (JSON; relative folders are taken from the file's folder) and creates the folders.
        /// </summary>
        public static void LoadSettings(string settingsFile)
        {
            var baseFolder = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
            var settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(settingsFile));
            string Folder(string key) => Directory.CreateDirectory(Path.Combine(baseFolder, settings[key])).FullName;

            ScanStationPath = Folder("ScanStationPath");
            DataPath = Folder("DataPath");
            TempPath = Folder("TempPath");
            CommentCachePath = Folder("CommentCachePath");
            ServerPath = Folder("ServerPath");
            UserName = settings["UserName"];
        }
    }

    /// <summary>
    /// Names of the local data files in <see cref="Global.DataPath"/>.
    /// </summary>
    public static class LocalDBNames
    {
        public const string ScanFolder = "filescanlog.mapdb";
    }
}
