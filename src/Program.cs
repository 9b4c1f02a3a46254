using System;
using System.IO;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Access.Proxy;

namespace PELDEBEX.Client
{
    /// <summary>
    /// The start of the Scan Station client.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Reads the settings (the file given, else settings.json beside the program), opens the server on its
        /// folder, signs in the user the settings name and shows the main window.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var settingsFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");
            Start(settingsFile);

            Application.EnableVisualStyles();
            Application.Run(new FrmMain());
        }

        /// <summary>
        /// Everything the start does before the main window is shown.
        /// </summary>
        public static void Start(string settingsFile)
        {
            Global.Global.LoadSettings(settingsFile);
            LocalServer.Open(Global.Global.ServerPath);
            UserDB.SignIn(Global.Global.UserName);
            Config.Scan.LoadConfig();
        }
    }
}
