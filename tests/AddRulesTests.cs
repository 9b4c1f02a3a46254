/*
 * Tests the Add tool of the scan station window: the warnings it shows for a file that is neither
 * a scanned image nor a PDF and for files that cannot be merged, and the number it picks when a
 * PDF with the default name already exists. Each test fills the scan folder through a
 * TestEnvironment, shows FrmMain, selects list entries by their displayed text and clicks the
 * toolbar item whose text is "Add". AddWithWarning registers a handler for the next
 * PELDEBEXMessageBox before that click; the handler reads the box's message and presses OK.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Workstation.ScanStation;
using PELDEBEX.Library.FormLibrary;
using PdfSharp.Pdf.IO;
using Xunit;

namespace PELDEBEX.Client.Tests
{
    public class AddRulesTests
    {
        [Fact]
        public void AddWarnsOfAFileOfAnotherTypeAndOfAFailedMergeAndWritesNoPdf()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                env.AddImage("a.jpeg");
                env.AddFile("notes.txt", "not a scan");
                env.AddFile("broken.pdf", "not a PDF");
                frm.Show();

                Assert.Equal("The file 'notes.txt' is not a scanned image or PDF and cannot be added.", AddWithWarning(frm, "a.jpeg", "notes.txt"));
                Assert.Equal("The selected files could not be merged into a PDF document.", AddWithWarning(frm, "a.jpeg", "broken.pdf"));
                // GetFiles looks only at the top folder, where broken.pdf is an input file; that
                // it is the only PDF shows neither failed Add wrote a merged document.
                Assert.Equal(new[] { "broken.pdf" }, Directory.GetFiles(env.ScanFolder, "*.pdf").Select(Path.GetFileName));
            }
        }

        [Fact]
        public void AddNumbersPastAnExistingFileWithTheDefaultPrefixWhenNoneIsSet()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                env.AddImage("a.jpeg");
                env.AddFile("IMG_001.pdf", "taken");
                // With the prefix empty, the expected name IMG_002.pdf shows Add falls back to the
                // prefix "IMG_" and skips 001 because IMG_001.pdf is already taken.
                Config.Scan.FileNamePrefix = string.Empty;
                frm.Show();

                Select(frm, "a.jpeg");
                ClickAdd(frm);

                var list = Ui.Field<CtrlScanList>(frm.MainModule, "m_ctrlScanList");
                Ui.PumpUntil(() => Path.GetFileName(list.SelectedFile ?? string.Empty) == "IMG_002.pdf");
                // The single JPEG selected becomes exactly one page of the new PDF.
                Assert.Equal(1, PdfReader.Open(list.SelectedFile, PdfDocumentOpenMode.Import).PageCount);
                // The file that held the number 001 keeps its text, so Add did not overwrite it.
                Assert.Equal("taken", File.ReadAllText(Path.Combine(env.ScanFolder, "IMG_001.pdf")));
            }
        }

        private static string AddWithWarning(FrmMain frm, params string[] names)
        {
            string message = null;
            Select(frm, names);
            // The handler is registered before ClickAdd so that it is in place when the message
            // box opens; message stays null if no box appears.
            Ui.WhenOpen<PELDEBEXMessageBox>(box =>
            {
                message = Ui.Find<Label>(box, "lblMessage").Text;
                Ui.Find<Button>(box, "btnOK").PerformClick();
            });
            ClickAdd(frm);
            return message;
        }

        private static void Select(FrmMain frm, params string[] names)
        {
            var files = Ui.Find<ListView>((Control)frm.MainModule, "listFiles");
            // Entries can show up after the form is shown, so selection waits until each requested
            // name is listed.
            Ui.PumpUntil(() => names.All(n => files.Items.Cast<ListViewItem>().Any(i => i.Text == n)));
            foreach (ListViewItem item in files.Items)
            {
                // Matches on the item's text (the file name), unlike the Select helper of
                // JobTests, which matches the full path in the item's Tag; every entry not named
                // is deselected.
                item.Selected = names.Contains(item.Text);
            }
        }

        private static void ClickAdd(FrmMain frm)
        {
            var tools = Ui.Find<ToolStrip>((Control)frm.MainModule, "Tools");
            // First throws if the Tools strip has no item with the text "Add".
            tools.Items.Cast<ToolStripItem>().First(i => i.Text == "Add").PerformClick();
        }
    }
}
