using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace PELDEBEX.Client.Tests
{
    /// <summary>
    /// A fresh start of the program on temporary folders: settings file, server stand-in state, scan folder.
    /// </summary>
    public sealed class TestEnvironment : IDisposable
    {
        public TestEnvironment()
        {
            // A new folder per test, so tests never share settings, data or scans.
            Root = Path.Combine(Path.GetTempPath(), "scanstation-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            SettingsFile = Path.Combine(Root, "settings.json");
            File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(new
            {
                ScanStationPath = "scans",
                DataPath = "data",
                TempPath = "temp",
                CommentCachePath = "comments",
                ServerPath = "server",
                UserName = "alice"
            }));
            // Start runs only after the settings file is written, since it is given that file.
            Program.Start(SettingsFile);
        }

        public string Root { get; }

        public string SettingsFile { get; }

        public string ScanFolder => Global.Global.ScanStationPath;

        /// <summary>
        /// Writes a small JPEG image into the scan folder (or a subfolder of it) and returns its path.
        /// </summary>
        public string AddImage(string name, int width = 40, int height = 30)
        {
            var path = Path.Combine(ScanFolder, name);
            // Lets the name include subfolders; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A new bitmap is blank, so other dimensions are what give a rewrite different bytes.
            using (var bitmap = new System.Drawing.Bitmap(width, height))
            {
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);
            }

            return path;
        }

        public string AddFile(string name, string text)
        {
            var path = Path.Combine(ScanFolder, name);
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            // ToArray copies the list first, because disposing a form removes it from OpenForms
            // during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Dispose();
            }

            // A file still held open makes Delete throw IOException; that is ignored so cleanup
            // never hides the test result, and the folder may then remain.
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Drives the UI as the message loop would.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Pumps messages until the condition holds; fails after the timeout.
        /// </summary>
        public static void PumpUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // The condition is checked before the timeout, so one that already holds returns
                // without pumping.
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    throw new TimeoutException("The condition did not hold in time.");
                }

                Application.DoEvents();
                // The short sleep keeps the wait from spinning a core.
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Pumps messages for a while.
        /// </summary>
        public static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// When a form of the type opens (e.g. a modal dialog), runs the action on it from a UI timer.
        /// </summary>
        public static void WhenOpen<TForm>(Action<TForm> action) where TForm : Form
        {
            // A Windows Forms timer ticks through the message loop, so it still fires while a
            // modal dialog runs its own loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms count, so a form created but not yet shown is skipped.
                var form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
                if (form == null)
                {
                    return;
                }

                // The timer stops before the action, so a modal action is not entered again by a
                // later tick; it runs once.
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        /// <summary>
        /// The control of the name among the control's children, at any depth.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            // First throws InvalidOperationException when no control has the name.
            return (T)parent.Controls.Find(name, true).First();
        }

        /// <summary>
        /// A private field of an object, as the designer code declares it.
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            var type = target.GetType();
            // Base types are walked because GetField with NonPublic does not return private fields
            // declared on a base class.
            while (type != null)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }

                type = type.BaseType;
            }

            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
