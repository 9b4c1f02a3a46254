/*
 * Drives the scan settings dialog from the main window to check that Cancel throws away edits.
 * Settings are saved first and the file's text is captured. Then the handler given to Ui.WhenOpen
 * switches the file type, types a new prefix and cancels. Afterwards the in-memory Config.Scan
 * values and the file must both be unchanged.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Workstation.ScanStation;
using Xunit;
using FileType = PELDEBEX.Client.Config.Scan.FileType;

namespace PELDEBEX.Client.Tests
{
    public class ScanConfigTests
    {
        [Fact]
        public void CancelKeepsTheSavedSettingsAndAdvancedIsOfferedOnlyForJpeg()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                Config.Scan.FileNamePrefix = "OLD_";
                Config.Scan.OutputFormat = FileType.PDF;
                Config.Scan.InstanceOf().SaveConfig();
                var file = Path.Combine(Global.Global.DataPath, Config.Scan.ConfigFileName);
                var saved = File.ReadAllText(file);
                // Holds the advanced link's visibility at the start with PDF selected, then after
                // choosing JPEG, then after choosing multi-page TIFF; the expected result is
                // false, true, false.
                var advancedShown = new bool[3];
                frm.Show();

                // Registered before the menu click below, which opens the dialog.
                Ui.WhenOpen<FrmConfig>(dialog =>
                {
                    var types = Ui.Find<ComboBox>(dialog, "cbFileType");
                    var advanced = Ui.Find<LinkLabel>(dialog, "advanced");
                    advancedShown[0] = advanced.Visible;
                    types.SelectedItem = types.Items.Cast<FileTypeHelper>().Single(t => t.FileType == FileType.JPEG);
                    advancedShown[1] = advanced.Visible;
                    types.SelectedItem = types.Items.Cast<FileTypeHelper>().Single(t => t.FileType == FileType.TIFFMultiPage);
                    advancedShown[2] = advanced.Visible;
                    Ui.Find<TextBox>(dialog, "txtFileNamePrefix").Text = "NEW_";
                    Ui.Find<Button>(dialog, "btnCancel").PerformClick();
                });
                frm.ScanConfigMenuItem.PerformClick();

                Assert.Equal(new[] { false, true, false }, advancedShown);
                Assert.Equal("OLD_", Config.Scan.FileNamePrefix);
                // The file text must match exactly, and reloading it must give back the old prefix
                // and PDF, so Cancel neither wrote the edits nor applied them in memory.
                Assert.Equal(saved, File.ReadAllText(file));
                Config.Scan.LoadConfig();
                Assert.Equal("OLD_", Config.Scan.FileNamePrefix);
                Assert.Equal(FileType.PDF, Config.Scan.OutputFormat);
            }
        }
    }
}
