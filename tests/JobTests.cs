/*
 * Runs each scan station job through the main window and checks its effects on the scan folder,
 * the local scan records, the comment cache and the server returned by ServerProvider.Server. Each
 * test opens a TestEnvironment and an FrmMain, calls Start to show the window and wait for the
 * scan folder to load, then selects files in the scan list. Helpers find controls by name or text,
 * read private fields through Ui.Field and call non-public methods through Invoke, so jobs whose
 * toolbar item is hidden can still be started. Modal dialogs are handled by Drive, which registers
 * the steps through Ui.WhenOpen before running the action that opens the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Modules;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Workstation.ScanStation;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.SendItems;
using PELDEBEX.ServerCluster.Entity;
using Xunit;

namespace PELDEBEX.Client.Tests
{
    /// <summary>
    /// One test per job of the scan station, driven through the main window as a user would.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Read again at each use, so it returns whatever server was last stored in
        /// ServerProvider.Server, which LocalServer.Open sets.
        /// </summary>
        private static IClientImpl Server => ServerProvider.Server;

        [Fact]
        public void BrowseShowsTheScanFolderAndSelectsFiles()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var a = env.AddImage("a.jpeg");
                var b = env.AddImage("b.jpeg");
                var inSub = env.AddImage(Path.Combine("Sub", "c.jpeg"));
                var main = Start(frm);
                var list = ScanList(main);
                var changes = new List<string>();
                list.SelectFileChanged += (s, e) => changes.Add(e.FileName);

                var tree = Ui.Find<TreeView>(list, "treeFolders");
                // The folder tree's first node lists only the subfolder, not the files.
                Assert.Equal(new[] { "Sub" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Only the scan folder's own entries are listed: the subfolder and the two images,
                // but not c.jpeg, which lies in Sub.
                Assert.Equal(new[] { "Sub", "a.jpeg", "b.jpeg" }, Entries(list));
                // Add stays hidden until at least one file is selected.
                Assert.False(ToolItem(main, "Add").Available);

                Select(list, a);
                Assert.Equal(a, list.SelectedFile);
                Assert.Equal(new[] { a }, list.SelectedFiles);
                Assert.Equal(a, changes.Last());
                Assert.True(ToolItem(main, "Add").Available);

                Select(list, a, b);
                // With two files selected there is no single selected file, while SelectedFiles
                // holds both in list order.
                Assert.Null(list.SelectedFile);
                Assert.Equal(new[] { a, b }, list.SelectedFiles);

                OpenFolder(list, Path.GetDirectoryName(inSub));
                Assert.Equal(Path.GetDirectoryName(inSub), list.FocusedFolder);
                Assert.Equal(new[] { "c.jpeg" }, Entries(list));
                // Opening another folder clears the selection, which hides Add again.
                Assert.Empty(list.SelectedFiles);
                Assert.False(ToolItem(main, "Add").Available);
            }
        }

        [Fact]
        public void PreviewShowsTheFocusedImageAndUnloadsOtherFiles()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var image = env.AddImage("a.jpeg");
                var text = env.AddFile("notes.txt", "not a scan");
                var main = Start(frm);
                var list = ScanList(main);
                var viewer = Ui.Field<ScanViewer>(main, "m_viewer");
                var threads = new List<int>();
                // Records the thread of each FocusedFileChanged call, so the check below can
                // compare them with the test's own thread.
                list.FocusedFileChanged += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);

                Select(list, image);
                Ui.PumpUntil(() => viewer.FileName == image);
                Assert.NotNull(Ui.Field<PictureBox>(viewer, "m_picture").Image);

                Select(list, text);
                // A text file is not previewed: the viewer drops its file name and clears the
                // picture.
                Ui.PumpUntil(() => viewer.FileName == null);
                Assert.Null(Ui.Field<PictureBox>(viewer, "m_picture").Image);

                // The focused file is reported on the UI thread.
                Assert.NotEmpty(threads);
                Assert.All(threads, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));

                // A list disposed while its focus timer runs stops the timer.
                Ui.Find<ListView>(list, "listFiles").Items[image].Selected = true;
                list.Dispose();
                Ui.Pump(100);
                // Reads the private System.Timers.Timer of the list; after Dispose and a pump it
                // must no longer be enabled.
                Assert.False(Ui.Field<System.Timers.Timer>(list, "_focusTimer").Enabled);
            }
        }

        [Fact]
        public void ViewMenuSetsTheListViewModeAndTheCheckedItemFollows()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var main = Start(frm);
                var list = ScanList(main);
                var details = (ToolStripMenuItem)ToolItem(main, "Details");

                // The start checks Small Icons; the list's Medium Icons wins once the list reports its mode.
                Ui.PumpUntil(() => ((ToolStripMenuItem)ToolItem(main, "Medium Icons")).Checked);
                Assert.False(((ToolStripMenuItem)ToolItem(main, "Small Icons")).Checked);

                details.PerformClick();
                // The list's ViewMode and the inner ListView's View use different enums, and both
                // must report Details after the click.
                Assert.Equal(DevExpress.Dialogs.Core.View.ViewMode.Details, list.ViewMode);
                Assert.Equal(View.Details, Ui.Find<ListView>(list, "listFiles").View);
                Assert.True(details.Checked);
                // Exactly one entry of the View drop-down is checked, so clicking Details
                // unchecked Medium Icons.
                Assert.Equal(1, ((ToolStripDropDownButton)ToolItem(main, "View")).DropDownItems.Cast<ToolStripMenuItem>().Count(i => i.Checked));
            }
        }

        [Fact]
        public void AddMergesTheSelectedScansIntoANewPdfInTheFocusedFolder()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var image = env.AddImage(Path.Combine("Sub", "a.jpeg"));
                // Writes a PDF with two blank pages into Sub.
                var pdf = AddPdf(env, Path.Combine("Sub", "b.pdf"), 2);
                var main = Start(frm);
                var list = ScanList(main);
                OpenFolder(list, Path.GetDirectoryName(image));
                Select(list, image, pdf);

                ToolItem(main, "Add").PerformClick();

                // The merged file goes into the focused folder, Sub, under the first free name
                // with the default prefix, here IMG_001.pdf.
                var merged = Path.Combine(Path.GetDirectoryName(image), "IMG_001.pdf");
                Assert.True(File.Exists(merged));
                // One page from the image plus two from b.pdf gives 3.
                Assert.Equal(3, PdfReader.Open(merged, PdfDocumentOpenMode.Import).PageCount);
                // After the merge the new PDF becomes the selected file.
                Ui.PumpUntil(() => list.SelectedFile == merged);
            }
        }

        [Fact]
        public void CommentIsSavedAsMhtRecordedAndShownAgain()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var image = env.AddImage("a.jpeg");
                var main = Start(frm);
                var list = ScanList(main);
                Select(list, image);
                // The Comment toolbar item stays unavailable here, so the helpers open the comment
                // form by calling the non-public ShowComment directly.
                Assert.False(ToolItem(main, "Comment").Available);

                var first = SaveComment(main, "First note");
                // The cache holds exactly the new .mht file, and the local scan record of the
                // image names it.
                Assert.Equal(new[] { first }, Directory.GetFiles(Global.Global.CommentCachePath));
                Assert.Equal(first, LocalScans().load(image).CommentFilename);

                Assert.Equal("First note", ShowComment(main).Text);
                // Cancel closes the form without writing a new file.
                CloseComment("btnCancel");

                var second = SaveComment(main, "Second note");
                // After the second save only the new file is left in the cache, so the first
                // comment file was removed.
                Assert.Equal(new[] { second }, Directory.GetFiles(Global.Global.CommentCachePath));
                Assert.Equal(second, LocalScans().load(image).CommentFilename);
            }
        }

        [Fact]
        public void CheckKnowledgeFilesTheScansUnderANewClientsNewPolicy()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var files = new[] { env.AddImage("a.jpeg"), env.AddImage("b.jpeg") };
                var main = Start(frm);
                var list = ScanList(main);
                Select(list, files);
                // The Check Knowledge item is unavailable, so the wizard is opened by calling
                // InitialKnowledgeInfo directly.
                Assert.False(ToolItem(main, "Check Knowledge").Available);

                Drive<Workstation.ScanStation.TorsaRix.frmWizard>(
                    () => Invoke(main, "InitialKnowledgeInfo"),
                    wizard =>
                    {
                        var next = Ui.Find<Button>(wizard, "btnNext");
                        Ui.Find<TextBox>(wizard, "m_txtFirstName").Text = "Mary";
                        Ui.Find<TextBox>(wizard, "m_txtLastName").Text = "Jones";
                        Ui.Find<TextBox>(wizard, "txtPolicyNumber").Text = "POL-2002";
                        next.PerformClick();
                        // For the names and policy number entered, the wizard is expected to tick
                        // the new client and policy box on its second page.
                        Assert.True(Ui.Find<CheckBox>(wizard, "m_chkNewClientAndPolicy").Checked);
                        next.PerformClick();
                        Ui.Find<ComboBox>(wizard, "m_cboDocType").SelectedItem = "Claim";
                        next.PerformClick();
                        // The third page, where the document type is chosen, is the last: its
                        // button reads Finish and the fourth click completes the wizard.
                        Assert.Equal("Finish", next.Text);
                        next.PerformClick();
                    });

                // Single throws unless the wizard created exactly one project named after the
                // policy number and exactly one contact with those names.
                var policy = Server.ProjectDB.Projects().Single(p => p.Name == "POL-2002");
                var client = Server.ContactDB.Contacts().Single(c => c.FirstName == "Mary" && c.LastName == "Jones");
                Assert.Contains(Server.ProjectDB.Participants(policy.Id), e => e.Type == EntityType.Contact && e.Id == client.Id);
                var root = Server.FolderDB.RootFolder(new Entity(EntityType.Project, policy.Id));
                // The project's root folder gets exactly one subfolder, named after the chosen
                // document type, holding one document per selected scan.
                var folder = Server.FolderDB.FoldersFromParentId(root.Id).Single();
                Assert.Equal("Claim", folder.Name);
                var documents = Server.DocumentDB.DocumentsFromFolderId(folder.Id);
                Assert.Equal(2, documents.Length);
                Assert.All(documents, d => Assert.Equal("Imported from the Scan Station.", Server.CommentDB.GetComment(d.CommentId)));
                // Filing the scans removes the local files from the scan folder.
                Assert.All(files, f => Assert.False(File.Exists(f)));
            }
        }

        [Fact]
        public void SendUploadsTheDroppedScansToTheUser()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var image = env.AddImage("a.jpeg");
                var main = Start(frm);
                var list = ScanList(main);
                Select(list, image);
                var tree = Ui.Field<BusinessPanel>(main, "m_businessPanel").Tree;
                var bobNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Bob Baker");
                // Each user node of the business panel carries a UserTreeItem in its Tag, which
                // holds the user record.
                var bob = ((UserTreeItem)bobNode.Tag).UserItem;

                // Dropping the selected files on the user's node opens frmSendItems; pressing Send
                // there uploads them.
                Drive<frmSendItems>(() => Drop(tree, bobNode, list.SelectedFiles.ToArray()), send => Ui.Find<Button>(send, "btnSend").PerformClick());

                var scan = Server.ScanDB.ScansFromUserId(bob.Id).Single();
                Assert.Equal("a.jpeg", scan.FileName);
                Assert.Equal(bob.ContactId, scan.ToId);
                // The stored binary file must match the local image byte for byte.
                Assert.Equal(File.ReadAllBytes(image), Server.ReadBinaryFile(scan.BinaryFileId));
                // Sending also posts exactly one message, addressed to that user.
                Assert.Contains(bob.Id, Server.MessageProxy.MessagesFromUserId(bob.Id).Single().ToUserIds);
                // The local scan record keeps the id of the uploaded binary file.
                Assert.Equal(scan.BinaryFileId, LocalScans().load(image).BinaryItemId);
            }
        }

        [Fact]
        public void ScanConfigSavesTheJpegOptionsAndThePrefixThatAddUses()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                var image = env.AddImage("a.jpeg");
                var main = Start(frm);
                // Set before the dialog opens; the dialog must keep it, as checked in
                // AssertScanConfig.
                Config.Scan.Scanner = "Flatbed";

                Drive<FrmConfig>(
                    () => frm.ScanConfigMenuItem.PerformClick(),
                    config =>
                    {
                        var formats = Ui.Find<ComboBox>(config, "cbFileType");
                        // Single throws unless exactly one listed format is JPEG.
                        formats.SelectedItem = formats.Items.Cast<FileTypeHelper>().Single(i => i.FileType == Config.Scan.FileType.JPEG);
                        Ui.Find<TextBox>(config, "txtFileNamePrefix").Text = "SCAN_";
                        // The config form is expected to have exactly one LinkLabel, the link to
                        // the advanced options.
                        var advanced = All(config).OfType<LinkLabel>().Single();
                        Assert.True(advanced.Visible);
                        Drive<FrmAdvanced>(
                            () => Invoke(advanced, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(advanced.Links[0])),
                            options =>
                            {
                                Assert.Equal("JPEG Codec", options.Text);
                                Assert.Equal("JPEG Codec", Ui.Find<Control>(options, "m_grpOptions").Text);
                                Ui.Find<TrackBar>(options, "m_sliderJpegQuality").Value = 40;
                                Ui.Find<CheckBox>(options, "m_chkProgressive").Checked = true;
                                Ui.Find<Button>(options, "m_btnOK").PerformClick();
                            });
                        Ui.Find<Button>(config, "btnOK").PerformClick();
                    });

                AssertScanConfig();
                Config.Scan.FileNamePrefix = "OTHER_";
                Config.Scan.OutputFormat = Config.Scan.FileType.PDF;
                Config.Scan.JPEGQuality = 75;
                Config.Scan.JPEGProgressive = false;
                Config.Scan.Scanner = null;
                // Changing every value in memory and then reloading proves that OK saved the
                // settings rather than only setting them.
                Config.Scan.LoadConfig();
                AssertScanConfig();

                Select(ScanList(main), image);
                ToolItem(main, "Add").PerformClick();
                // Add writes a PDF with the saved prefix SCAN_ and the first number, 001.
                Assert.True(File.Exists(Path.Combine(env.ScanFolder, "SCAN_001.pdf")));
            }
        }

        private static void AssertScanConfig()
        {
            Assert.Equal(Config.Scan.FileType.JPEG, Config.Scan.OutputFormat);
            Assert.Equal("SCAN_", Config.Scan.FileNamePrefix);
            Assert.Equal(40, Config.Scan.JPEGQuality);
            Assert.True(Config.Scan.JPEGProgressive);
            // No device is listed, so OK keeps the configured scanner.
            Assert.Equal("Flatbed", Config.Scan.Scanner);
        }

        private static CtrlMain Start(FrmMain frm)
        {
            frm.Show();
            var main = (CtrlMain)frm.MainModule;
            // The window is ready once the scan list has focused the scan station folder; the
            // extra pump lets pending UI work run before the test goes on.
            Ui.PumpUntil(() => ScanList(main).FocusedFolder == Global.Global.ScanStationPath);
            Ui.Pump(200);
            return main;
        }

        private static CtrlScanList ScanList(CtrlMain main)
        {
            return Ui.Field<CtrlScanList>(main, "m_ctrlScanList");
        }

        private static ScanDao LocalScans()
        {
            // Opens the local scan records kept under DataPath, where the station stores a scan's
            // comment file and uploaded binary id.
            return new ScanDao(Path.Combine(Global.Global.DataPath, LocalDBNames.ScanFolder));
        }

        private static IEnumerable<string> Entries(CtrlScanList list)
        {
            return Ui.Find<ListView>(list, "listFiles").Items.Cast<ListViewItem>().Select(i => i.Text);
        }

        /// <summary>
        /// Selects exactly these entries of the file list, as a click (with Ctrl) would.
        /// </summary>
        private static void Select(CtrlScanList list, params string[] paths)
        {
            // Waits until each path is a key of the list's items; matching then uses the item's
            // Tag, which holds the full path, and deselects every other entry.
            var listView = Ui.Find<ListView>(list, "listFiles");
            Ui.PumpUntil(() => paths.All(p => listView.Items.ContainsKey(p)));
            foreach (ListViewItem item in listView.Items)
            {
                item.Selected = paths.Contains((string)item.Tag);
            }

            Ui.Pump(100);
        }

        private static void OpenFolder(CtrlScanList list, string folder)
        {
            var tree = Ui.Find<TreeView>(list, "treeFolders");
            // Find searches the whole tree for nodes whose key equals the folder path; Single
            // throws unless exactly one matches.
            tree.SelectedNode = tree.Nodes.Find(folder, true).Single();
            Ui.Pump(100);
        }

        private static ToolStripItem ToolItem(Control root, string text)
        {
            // Searches every ToolStrip among the descendants of root, including drop-down
            // sub-items; First throws if no item has this text.
            return All(root).OfType<ToolStrip>().SelectMany(s => Items(s.Items)).First(i => i.Text == text);
        }

        /// <summary>
        /// Yields each item before its drop-down items, depth first: for example View, then Details
        /// and the other view entries beneath it.
        /// </summary>
        private static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                if (item is ToolStripDropDownItem dropDown)
                {
                    foreach (var sub in Items(dropDown.DropDownItems))
                    {
                        yield return sub;
                    }
                }
            }
        }

        private static IEnumerable<Control> All(Control root)
        {
            // Lists all descendants of root in depth-first order, each control before its
            // children; root itself is not included.
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static object Invoke(object target, string method, params object[] args)
        {
            var type = target.GetType();
            MethodInfo info = null;
            // GetMethod with these flags finds no private method declared in a base class, so the
            // loop moves up the base types until it finds one; if no class up to object declares
            // the method, type becomes null and the next GetMethod throws a
            // NullReferenceException.
            while (info == null)
            {
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
                type = type.BaseType;
            }

            return info.Invoke(target, args);
        }

        /// <summary>
        /// Opens a dialog and drives it once shown; a failing step closes it and fails the test.
        /// </summary>
        private static void Drive<TForm>(Action open, Action<TForm> steps) where TForm : Form
        {
            // Set by the callback, so a dialog that never opens fails the test with a clear
            // message instead of passing.
            var shown = false;
            Exception error = null;
            Ui.WhenOpen<TForm>(form =>
            {
                shown = true;
                try
                {
                    steps(form);
                }
                catch (Exception e)
                {
                    error = e;
                    // Closing the form lets open return after a failed step, so the error can be
                    // reported.
                    form.Close();
                }
            });
            open();
            if (error != null)
            {
                // Rethrows the step's exception with its original stack trace, so the test reports
                // the assertion that failed inside the dialog.
                ExceptionDispatchInfo.Capture(error).Throw();
            }

            Assert.True(shown, typeof(TForm).Name + " did not open.");
        }

        private static TextBox ShowComment(CtrlMain main)
        {
            Invoke(main, "ShowComment");
            return Ui.Find<TextBox>(OpenComment(), "txtComment");
        }

        private static FrmComment OpenComment()
        {
            FrmComment form = null;
            // Waits until a visible FrmComment is open and returns the first one found.
            Ui.PumpUntil(() => (form = Application.OpenForms.OfType<FrmComment>().FirstOrDefault(f => f.Visible)) != null);
            return form;
        }

        private static void CloseComment(string button)
        {
            Ui.Find<Button>(OpenComment(), button).PerformClick();
            // Waits until no FrmComment is open any longer, so the next step sees the saved state.
            Ui.PumpUntil(() => !Application.OpenForms.OfType<FrmComment>().Any());
        }

        /// <summary>
        /// Writes a comment for the selected scan through the comment form; returns the new comment file.
        /// </summary>
        private static string SaveComment(CtrlMain main, string text)
        {
            var before = Directory.GetFiles(Global.Global.CommentCachePath);
            ShowComment(main).Text = text;
            CloseComment("btnSave");
            // Comparing the listings before and after finds the file written by this save; Single
            // demands exactly one new file, even when the old comment file was removed meanwhile.
            var created = Directory.GetFiles(Global.Global.CommentCachePath).Except(before).Single();
            Assert.EndsWith(".mht", created);
            return created;
        }

        private static void Drop(TreeView tree, TreeNode node, string[] files)
        {
            // Aims at a point inside the node, 5 pixels from its left edge at half its height,
            // converted to screen coordinates as DragEventArgs expects: bounds (20, 40, 80, 16)
            // give the client point (25, 48).
            var point = tree.PointToScreen(new System.Drawing.Point(node.Bounds.X + 5, node.Bounds.Y + node.Bounds.Height / 2));
            var data = new DataObject(DataFormats.FileDrop, files);
            // Calls the tree's non-public OnDragDrop directly with a file drop of the given paths,
            // no modifier keys and Copy as the allowed and chosen effect.
            Invoke(tree, "OnDragDrop", new DragEventArgs(data, 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        private static string AddPdf(TestEnvironment env, string name, int pages)
        {
            var path = Path.Combine(env.ScanFolder, name);
            // Creates the subfolder in name, such as Sub, if it does not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var document = new PdfDocument { Options = { CompressContentStreams = false } })
            {
                for (var i = 0; i < pages; i++)
                {
                    // Each page added is blank; the file has exactly pages pages.
                    document.AddPage();
                }

                document.Save(path);
            }

            return path;
        }
    }
}
