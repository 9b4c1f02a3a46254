/*
 * Builds the scan-station screen: a list of scanned files, a preview module, a user-list business
 * panel and a toolbar. Toolbar clicks all go through menu_ItemClick, which dispatches to scanning,
 * scanner setup, PDF merging, comment editing and the wizard. The shared TWAIN loader raises one
 * event per acquired page, which saves that page into the focused folder. It then raises
 * acquire-done, which merges or refreshes the pages collected so far. m_lastSaveList,
 * m_lastImgFormat and m_currentFolder carry state from the per-page saves to that final step, and
 * comments are kept as MHT files recorded per scanned filename in a local scan cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using log4net;
using LogicNP.FileViewControl;
using THB;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Extension.TorsaRix;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity.UserList.EventArgs;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Scan.Preview.EventArgs;
using PELDEBEX.Client.Framework.Windows.DragItems;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Library;
using PELDEBEX.Client.Workstation.ScanStation.TorsaRix;
using PELDEBEX.ClusterServer.Library.Common;
using PELDEBEX.Library.Chilkat;
using PELDEBEX.Library.Comment;
using PELDEBEX.Library.CommonLibrary;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.SendItems;
using PELDEBEX.ServerCluster.License;

namespace PELDEBEX.Client.Workstation.ScanStation {
    /// <summary>
    /// The module key follows the same dotted string form that ModuleInfoCollection lookups use
    /// elsewhere in this control.
    /// </summary>
    [Module("Workstation.ScanStation.Modules.ctrlMain")]
    public sealed class ctrlMain : BaseUserControl {
        #region Constants, Enums, Statics, Readonly and Constant Fields

        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        /// <summary>
        /// Lets LanguageService_OnLanguageChanged hand ChangeUILanguage to BeginInvoke when the
        /// language event arrives off the UI thread.
        /// </summary>
        private delegate void ChangeUILanguageDlg();

        #region Fields

        private readonly IClientImpl m_server = ServerProvider.Server;
        /// <summary>
        /// Paths of pages saved as PDF or MTF during the current acquire session. They wait here
        /// until m_twainLoader_OnAcquireDone merges or refreshes them, and both paths clear the
        /// list so the next session starts empty.
        /// </summary>
        private readonly IList<string> m_lastSaveList = new List<string>();

        private ctrlScanList m_ctrlScanList;

        /// <summary>
        /// Taken from the list's focused folder at each save or merge. MergeImages reuses the value
        /// stored by the last page save as the folder for a new PDF.
        /// </summary>
        private string m_currentFolder = string.Empty;

        /// <summary>
        /// Format chosen for the last saved page. OnAcquireDone checks it to force a merge for PDF
        /// output even when only one page was saved.
        /// </summary>
        private thbImgFormat m_lastImgFormat;
        /// <summary>
        /// The view menu items, treated as a radio group. It is built in InitControls, so
        /// InitEvents can only iterate it afterwards.
        /// </summary>
        private BarCheckItem[] m_mnuViewGroup;
        private IModule m_modScanViewer;
        private IModule m_modBusinessPanel;
        /// <summary>
        /// Local cache that maps a scanned file's path to its comment file. It is read by
        /// ShowComment and written by Comment_Save.
        /// </summary>
        private IScanDao m_scanDao;

        /// <summary>
        /// A single loader instance is shared through ModuleInfoCollection. Its events are
        /// therefore unsubscribed in Dispose.
        /// </summary>
        private TwainLoader m_twainLoader;

        #endregion

        #region Designer Fields

        private IContainer components = null;
        private DockManager m_dockManager;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlTop;
        private PanelControl m_pnlFileList;
        private PanelControl m_pnlBusinessPanel;
        private PanelControl m_pnlViewer;
        private BarCheckItem m_mnuViewSmallIcons;
        private BarCheckItem m_mnuViewLargeIcons;
        private BarCheckItem m_mnuViewList;
        private BarCheckItem m_mnuViewDetails;
        private BarButtonItem m_mnuComment;
        private BarCheckItem m_mnuViewThumbnails;
        private PopupMenu m_ppuView;
        private BarManager m_barManager;
        private Bar m_barMain;
        private BarButtonItem m_mnuScanConfig;
        private BarButtonItem m_mnuScanDirect;
        private BarButtonItem m_mnuMergeToPDF;
        private BarButtonItem m_mnuView;
        private SplitterControl m_splitterLeftRight;
        private PanelControl m_pnlLeft;
        private SplitterControl m_splitterTopBottom;
        private BarButtonItem m_mnuTorsaRix;

        #endregion

        /// <summary>
        /// The order matters. InitEvents subscribes to the view group array, the scan list and the
        /// TWAIN loader, all created in InitControls. Running it first would fail on the null array
        /// in its foreach.
        /// </summary>
        public ctrlMain() {
            InitializeComponent();
            InitControls();
            InitEvents();

            RegisterHandlers();
        }

        #region Init

        private void InitControls() {
            SuspendLayout();
            
            // The preview module is created with this control as owner and shown inside
            // m_pnlViewer. FocusedFileChanged later drives it through its Load and Reset action
            // keys.
            m_modScanViewer = ModuleInfoCollection.InstanceOf()["Scan.Preview.Modules.ctrlScanPreview"]. CreateModule(this);
            ((Control) m_modScanViewer).Dock = DockStyle.Fill;
            m_modScanViewer.ShowUI(false, m_pnlViewer);

            m_ctrlScanList = new ctrlScanList { Dock = DockStyle.Fill };
            m_pnlFileList.Controls.Add(m_ctrlScanList);

            m_ctrlScanList.View = ViewStyles.LargeIcon;

            // The business panel is created from the default module. One of its load options
            // depends on whether the user upload, download and export feature is enabled.
            m_modBusinessPanel = ModuleInfoCollection.InstanceOf()["Main.BusinessPanel.Modules.ctrlBusinessPanel"].CreateModule(ModuleInfoCollection.DefaultModule, new LoadOptionsArgs(true, true, true, Global.Global.IsEnabled(ClientFeatureType.UploadDownloadUserUpdateUserListExportUser), true), false);
            ((Control) m_modBusinessPanel).Dock = DockStyle.Fill;
            m_modBusinessPanel.ShowUI(false, m_pnlBusinessPanel);

            // Lets OLE file drags be dropped onto the panel's user list. DropFileEffect decides
            // whether the drop is allowed, and DropFile performs it.
            m_modBusinessPanel.PerformAction("Main.BusinessPanel.SupportedKeys.AddSupportedUserListDrop", this, new AddSupportedDropEventArgs(typeof(OleFileDragItem), 10, "file", "files", DropFileEffect, DropFile));

            // Start TWAIN
            if (ModuleInfoCollection.InstanceOf()["Workstation.ScanStation.Modules.TwainLoader"].NumItems == 0) {
                // The TWAIN loader is created only when no instance exists yet. Every ctrlMain
                // then takes the same PrimaryModule instance below.
                ModuleInfoCollection.InstanceOf()["Workstation.ScanStation.Modules.TwainLoader"].CreateModule(true);
            }
            m_twainLoader = (TwainLoader) ModuleInfoCollection.InstanceOf()["Workstation.ScanStation.Modules.TwainLoader"].PrimaryModule;

            m_mnuViewList.Checked = true;
            // view_ItemClick unchecks every member of this array except the clicked one, so only
            // these five items behave as a group.
            m_mnuViewGroup = new[] { m_mnuViewThumbnails, m_mnuViewLargeIcons, m_mnuViewSmallIcons, m_mnuViewList, m_mnuViewDetails };

            // Called before anything is selected, so the comment, merge and wizard buttons start
            // disabled.
            SetButtons();

            m_mnuTorsaRix.Visibility = Global.Global.IsEnabled(ClientFeatureType.TorsaRix)
                                           ? BarItemVisibility.Always
                                           : BarItemVisibility.Never;
            
            ResumeLayout(false);

            // Runs after layout resumes so that localized captions replace the designer captions
            // at startup.
            ChangeUILanguage();

            // Load scan list
            string cacheFile = Path.Combine(Global.Global.DataPath, "scan_local_list.dat");
            // The cache file lives under the data path. It is opened only here, and its readers
            // are reached only through user clicks after construction.
            m_scanDao = new ScanDao(cacheFile);
        }


        /// <summary>
        /// All toolbar buttons share menu_ItemClick, which tells them apart by comparing e.Item
        /// with each field.
        /// </summary>
        private void InitEvents() {
            // Buttons
            m_mnuScanConfig.ItemClick += menu_ItemClick;
            m_mnuScanDirect.ItemClick += menu_ItemClick;
            m_mnuMergeToPDF.ItemClick += menu_ItemClick;
            m_mnuComment.ItemClick +=menu_ItemClick;
            m_mnuTorsaRix.ItemClick += menu_ItemClick;

            // Views
            foreach (BarCheckItem item in m_mnuViewGroup)
                item.ItemClick += view_ItemClick;

            m_ctrlScanList.FocusedFileChanged += m_ctrlScanList_FocusedFileChanged;

            // Twain
            m_twainLoader.OnProcessedDibFinal += m_twainLoader_ProcessedDibFinal;
            // A session raises one ProcessedDibFinal per page and then AcquireDone, which merges
            // what was collected. AcquireTerminated re-enables the scan buttons that Scan
            // disabled.
            m_twainLoader.OnAcquireDone += m_twainLoader_OnAcquireDone;
            m_twainLoader.OnAcquireTerminated += m_twainLoader_OnAcquireTerminated;

            m_ctrlScanList.SelectFileChanged += m_ctrlScanList_SelectFileChanged;

            // Language Changed
            LanguageService.OnLanguageChanged += LanguageService_OnLanguageChanged;
        }


        /// <summary>
        /// Other modules can ask this control to reload its list through PerformAction with the
        /// RefreshList key.
        /// </summary>
        public override void RegisterHandlers() {
            base.RegisterHandlers();
            AddSupportedAction("Workstation.ScanStation.SupportedKeys.RefreshList", OnRefreshList);
        }

        #endregion

        /// <summary>
        /// Reloads the whole list. It returns null because the action produces no result arguments.
        /// </summary>
        private EventArgs OnRefreshList(string key, object sender, EventArgs e) {
            m_ctrlScanList.RefreshList();
            return null;
        }

        #region Menu Actions

        /// <summary>
        /// A missing or empty scanner list only triggers a warning. The configuration dialog still
        /// opens afterwards, modal to this control.
        /// </summary>
        private void ScanConfig() {
            if (m_twainLoader.Scanners == null || m_twainLoader.Scanners.Length == 0) {
                string msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.ScanConfig.Message");
                PELDEBEXMessageBox.Show(msg);
            }

            using (var f = new frmConfig(m_twainLoader))
                f.ShowDialog(this);
        }

        private void Scan() {
            string msg;

            // No scanner is configured, so the scan is abandoned before touching TWAIN.
            if (Config.Scan.Scanner == "") {
                msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.Scan.Message.1");
                string caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.Scan.Caption.1");
                PELDEBEXMessageBox.Show(this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try {
                // If this throws, the failure is logged and shown, but execution still goes on to
                // show the scanner interface.
                m_twainLoader.SetCurrentSource(); // In case any other program has since changed scanner
            } catch (Exception ex) {
                m_logger.Error(string.Format("Failed to set Twain source '{0}'!", Config.Scan.Scanner), ex);
                msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.Scan.Message.2");
                PELDEBEXMessageBox.Show(string.Format(msg, Config.Scan.Scanner));
            }

            try {
                m_twainLoader.ShowUI();
                // The scan buttons are disabled only if ShowUI returned without throwing.
                // m_twainLoader_OnAcquireTerminated turns them back on.
                SetButtons(false);
            } catch (Exception ex) {
                m_logger.Error("Failed to show scanner interface!", ex);
                msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.Scan.Message.3");
                PELDEBEXMessageBox.Show(string.Format(msg, Config.Scan.Scanner));
            }
        }

        /// <summary>
        /// Merges the selected files into one new PDF in the focused folder, after checking that
        /// every file has an accepted extension.
        /// </summary>
        private void MergeToPDF() {
            m_currentFolder = m_ctrlScanList.FocusedFolder;

            IList<string> selected = m_ctrlScanList.SelectedFiles;

            // Each extension is upper-cased. It passes if it is .PDF or if it contains any
            // Config.Scan.FileType name as a substring, compared exactly as written.
            foreach (string file in selected) {
                string ext = Path.GetExtension(file).ToUpper();
                bool found = ext == ".PDF";
                if (ext != ".PDF") {
                    foreach (string name in Enum.GetNames(typeof (Config.Scan.FileType))) {
                        if (ext.IndexOf(name) != -1) {
                            found = true;
                            break;
                        }
                    }
                }
                // The first file that fails the check stops the whole merge, and the message names
                // that file.
                if (!found) {
                    string msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.MergeToPDF.Message.2");
                    string caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.MergeToPDF.Caption.1");
                    PELDEBEXMessageBox.Show(string.Format(msg, Path.GetFileName(file)), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // The target path is the focused folder, a separator and a loader-generated name for
            // the pdf extension.
            var args = new MergeArgs {
                                         Files = selected,
                                         ImgFormat = thbImgFormat.thbifPDF,
                                         SaveTo = string.Format("{0}{1}{2}", m_currentFolder, Path.DirectorySeparatorChar, m_twainLoader.AutoFilename(m_currentFolder, "pdf")),
                                         CleanupRequired = false
                                     };

            var worker = new MergeWorker();
            try {
                worker.Run(args, true, false, Global.Global.FrmMain);
            } catch (Exception ex) {
                m_logger.Error("Failed to merge images!", ex);
                string msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.MergeToPDF.Message.3");
                string caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.MergeToPDF.Caption.1");
                PELDEBEXMessageBox.Show(this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Only the new PDF is refreshed in the list. The source files are left as they were.
            m_ctrlScanList.RefreshFile(args.SaveTo);
        }

        #endregion

        #region Other Actions

        /// <summary>
        /// Handles a single acquired page: it saves the page into the focused folder and then shows
        /// it at once or holds it back for merging.
        /// </summary>
        private void SaveAcquireImage(THBImageEdit ie) {
            m_currentFolder = m_ctrlScanList.FocusedFolder;

            string filename;

            // TIF pages get a fresh GUID name, so the pages of one session never share a path.
            // Other formats take their name from the loader's automatic naming for the folder.
            if (Config.Scan.OutputFormat == Config.Scan.FileType.tif)
                filename = string.Format("{0}.tif", Guid.NewGuid());
            else
                filename = m_twainLoader.AutoFilename(m_currentFolder);

            string saveTo = string.Format("{0}{1}{2}", m_currentFolder, Path.DirectorySeparatorChar, filename);
            thbImgFormat format = GetThbImgFormat(Config.Scan.OutputFormat);

            m_lastImgFormat = format;

            var args = new SaveArgs {
                                        ImgEdit = ie,
                                        ImgFormat = (format == thbImgFormat.thbifPDF) ? thbImgFormat.thbifMTF : format,
                                        SaveTo = saveTo
                                    };

            var worker = new SaveWorker();

            try {
                worker.Run(args, true, false, Global.Global.FrmMain);
            } catch (Exception ex) {
                m_logger.Error("Failed to save image!", ex);
                string msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.SaveAcquireImage.Message");
                string caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.SaveAcquireImage.Caption");
                PELDEBEXMessageBox.Show(this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Multi-page formats are held in m_lastSaveList for OnAcquireDone. Single-page formats
            // appear in the list immediately.
            if (format == thbImgFormat.thbifPDF || format == thbImgFormat.thbifMTF)
                m_lastSaveList.Add(saveTo);
            else
                m_ctrlScanList.RefreshFile(saveTo);
        }

        // By this point all images should already be saved
        // Could either merge to PDF or merge to MTF

        private void MergeImages() {
            // For PDF, a new file is named in m_currentFolder. For MTF, the first saved page's
            // path is reused as the destination: with pages A, B and C, SaveTo is A.
            var args = new MergeArgs {
                                         Files = m_lastSaveList,
                                         ImgFormat = m_lastImgFormat
                                     };

            if (args.ImgFormat == thbImgFormat.thbifPDF)
                args.SaveTo = string.Format("{0}{1}{2}", m_currentFolder, Path.DirectorySeparatorChar, m_twainLoader.AutoFilename(
                                          m_currentFolder));
            else
                args.SaveTo = args.Files[0];

            var worker = new MergeWorker();
            try {
                worker.Run(args, true, false, Global.Global.FrmMain);
            } catch (Exception ex) {
                m_logger.Error("Failed to merge images!", ex);
                string msg = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.MergeImages.Message");
                string caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.MergeImages.Caption");
                PELDEBEXMessageBox.Show(this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The list is cleared on failure too, so a failed merge does not carry old pages
                // into the next scan session.
                m_lastSaveList.Clear();
                return;
            }
            m_ctrlScanList.RefreshFile(args.SaveTo);
            m_lastSaveList.Clear();
        }


        /// <summary>
        /// Maps an output type to the imaging format by name: a FileType value tif becomes the
        /// string thbiftif. Enum.Parse with this overload needs an exact, case-sensitive member
        /// match and throws ArgumentException otherwise.
        /// </summary>
        private static thbImgFormat GetThbImgFormat(Config.Scan.FileType format) {
            var formatName = string.Format("thbif{0}", format);
            return (thbImgFormat)(Enum.Parse(typeof(thbImgFormat), formatName));
        }

        #endregion

        #region Views

        /// <summary>
        /// Maps a menu item to a list view style. An item that matches none of the five leaves the
        /// view unchanged.
        /// </summary>
        private void View(BarCheckItem item) {
            if (item == m_mnuViewThumbnails)
                m_ctrlScanList.View = ViewStyles.Thumbnail;
            else if (item == m_mnuViewLargeIcons)
                m_ctrlScanList.View = ViewStyles.LargeIcon;

            if (item == m_mnuViewSmallIcons)
                m_ctrlScanList.View = ViewStyles.SmallIcon;

            if (item == m_mnuViewList)
                m_ctrlScanList.View = ViewStyles.List;

            if (item == m_mnuViewDetails)
                m_ctrlScanList.View = ViewStyles.Report;
        }

        #endregion

        #region SetButtons

        /// <summary>
        /// Affects only the scanner configuration and start buttons, which are disabled while a
        /// scan is running.
        /// </summary>
        private void SetButtons(bool flag) {
            m_mnuScanConfig.Enabled = flag;
            m_mnuScanDirect.Enabled = flag;
        }

        private void SetButtons() {
            // The comment, merge and wizard buttons depend on there being a selected file.
            m_mnuComment.Enabled = m_mnuMergeToPDF.Enabled = m_mnuTorsaRix.Enabled = (m_ctrlScanList.SelectedFile != null) ? true : false;
            // Once the comments feature is found disabled, the button is hidden and nothing in
            // this control shows it again.
            if (!Global.Global.IsEnabled(ClientFeatureType.Comments))
                m_mnuComment.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Opens the wizard modally on the current selection. Afterwards the whole list is reloaded
        /// instead of a single file.
        /// </summary>
        private void TorsaRix() {
            IList<string> selected = m_ctrlScanList.SelectedFiles;
            using (var torsaRix = new frmWizard(selected)) {
                torsaRix.ShowDialog(this);
            }
            m_ctrlScanList.RefreshList();
        }

        #endregion

        #region Events

        /// <summary>
        /// Each selection change recomputes which selection-dependent buttons are enabled.
        /// </summary>
        private void m_ctrlScanList_SelectFileChanged(object sender, SelectFileChangedArgs args) {
            SetButtons();
        }

        private void menu_ItemClick(object sender, ItemClickEventArgs e) {
            // Custom button click
            if (e.Item == m_mnuScanConfig)
                ScanConfig();
            else if (e.Item == m_mnuScanDirect)
                Scan();
            else if (e.Item == m_mnuMergeToPDF)
                MergeToPDF();
            else if (e.Item == m_mnuComment)
                ShowComment();
            else if (e.Item == m_mnuTorsaRix)
                TorsaRix();
        }

        /// <summary>
        /// Loads any existing comment recorded for the selected file and opens a modeless editor
        /// for it. The editor's Save event is routed to Comment_Save.
        /// </summary>
        private void ShowComment() {
            var filename = m_ctrlScanList.SelectedFile;
            var tempPath = Global.Global.TempPath;
            if (filename == null)
                return;

            LocalScanItem scanItem = m_scanDao.load(filename);
            var htmlTextItem = new HtmlTextItem();
            // Without a cache record or comment file, the editor opens with an empty HtmlTextItem.
            if (scanItem != null && scanItem.CommentFilename != null) {
                string csFilename = m_scanDao.load(filename).CommentFilename;
                htmlTextItem = MhtLib.GetHtmlBody(csFilename, tempPath);
            }

            var frmComment = new frmComment
                                 {
                                     Args = new ScanEventArg(filename)
                                 };
            frmComment.SetHtmlText(htmlTextItem, true);

            frmComment.Save += Comment_Save;
            frmComment.Show();
        }

        /// <summary>
        /// Writes the edited HTML to a new MHT file in the comment cache, then creates or updates
        /// the cache record for the scanned file.
        /// </summary>
        private void Comment_Save(object sender, SaveEventArgs args) {
            var filename = ((ScanEventArg)args.Args).Filename;

            LocalScanItem scanItem = m_scanDao.load(filename);
            string oldCsFilename = null;
            if(scanItem != null && scanItem.CommentFilename != null)
                oldCsFilename = scanItem.CommentFilename;
            string tempPath = Global.Global.CommentCachePath;
            string cfFilename = MhtLib.ConvertHtmlBodyToMht(args.HtmlTextItem, tempPath);
            if (scanItem == null)
                scanItem = new LocalScanItem(filename, cfFilename);
            else
                scanItem.CommentFilename = cfFilename;
            m_scanDao.saveOrUpdate(scanItem);

            // The old comment file is deleted only after the record points at the new one. Its
            // attributes are reset first because File.Delete fails on read-only files.
            if (oldCsFilename != null && File.Exists(oldCsFilename))
            {
                File.SetAttributes(oldCsFilename, FileAttributes.Normal);
                File.Delete(oldCsFilename);
            }
        }

        /// <summary>
        /// Carries the scanned file's path through frmComment.Args, so each open editor saves
        /// against its own file.
        /// </summary>
        private class ScanEventArg : EventArgs {
            private readonly string m_filename;

            public ScanEventArg(string filename) {
                m_filename = filename;
            }

            public string Filename {
                get { return m_filename; }
            }
        }

        /// <summary>
        /// Clicking a checked BarCheckItem toggles it off, so the item is forced back on. For
        /// example, clicking Details unchecks the other four and sets the Report view.
        /// </summary>
        private void view_ItemClick(object sender, ItemClickEventArgs e) {
            var item = (BarCheckItem) e.Item;

            if (!item.Checked)
                item.Checked = true;

            for (int i = 0; i < m_mnuViewGroup.Length; i++)
                if (m_mnuViewGroup[i] != item)
                    m_mnuViewGroup[i].Checked = false;

            // This loop only confirms that the clicked item belongs to the group before applying
            // its view.
            for (int i = 0; i < m_mnuViewGroup.Length; i++)
                if (m_mnuViewGroup[i] == item) {
                    View(item);
                    break;
                }
        }

        #region File List Events

        /// <summary>
        /// The list can raise this event off the UI thread, so the call is marshalled with a
        /// blocking Invoke. The delegate is created on first use and cached.
        /// </summary>
        private void m_ctrlScanList_FocusedFileChanged(object sender, string file) {
            if (InvokeRequired) {
                if (m_focusedFileChanged == null)
                    m_focusedFileChanged = FocusedFileChanged;
                    
                Invoke(m_focusedFileChanged, new[] { sender, file });
            }
            else
                FocusedFileChanged(sender, file);
        }

        private FocusedFileChangedDelegate m_focusedFileChanged;

        /// <summary>
        /// A path that does not exist leaves the preview unchanged. A null focus with exactly one
        /// selected file falls back to that file. A null focus with two selected files resets the
        /// preview.
        /// </summary>
        private void FocusedFileChanged(object sender, string file) {
            m_logger.DebugFormat("Focused file changed {0}", file);
            if (file != null && !File.Exists(file)) return;
                 
            if (file == null && m_ctrlScanList.SelectedFiles.Count == 1)
                file = m_ctrlScanList.SelectedFiles[0];
                
            // When nothing is selected
            if (file == null) {
                m_modScanViewer.PerformAction("Scan.Preview.SupportedKeys.Reset", this, null);
                return;
            }

            string ext = Path.GetExtension(file).ToUpper();
            bool found = false;
            if (ext != ".PDF") {
                foreach(var name in Enum.GetNames(typeof (Config.Scan.FileType))) {   
                    if (ext.IndexOf(name) != -1) {
                        found = true;
                        break;
                    }
                }
            }
            
            // Files with a supported extension, using the same substring test as MergeToPDF, are
            // loaded into the preview. Any other extension resets it.
            if (found || ext == ".PDF") {
                var args = new LoadScanEventArgs(file);
                m_modScanViewer.PerformAction("Scan.Preview.SupportedKeys.Load", this, args);
            } else {
                m_modScanViewer.PerformAction("Scan.Preview.SupportedKeys.Reset", this, null);
            }
        }

        #endregion

        #region Twain Events

        /// <summary>
        /// Runs once per acquired page. Save errors are logged and shown, and the page image is
        /// disposed in every case because this handler is its last user.
        /// </summary>
        private void m_twainLoader_ProcessedDibFinal(object sender, THBImageEdit ie) {
            try {
                SaveAcquireImage(ie);
            } catch (Exception ex) {
                m_logger.Error(ex);
                var caption = LanguageService.GetString("Common.Dialog.13");
                PELDEBEXMessageBox.Show(ex.Message, caption);
            } finally {
                ie.Dispose();
            }
        }


        /// <summary>
        /// With PDF output a merge always runs, even for one page, so the MTF pages can become a
        /// PDF. One MTF or TIF page is only refreshed, and an empty list with a non-PDF format does
        /// nothing.
        /// </summary>
        private void m_twainLoader_OnAcquireDone(object sender, EventArgs e) {
            if (m_lastSaveList.Count > 1 || m_lastImgFormat == thbImgFormat.thbifPDF)
                MergeImages();
            else if (m_lastSaveList.Count == 1) {
                m_ctrlScanList.RefreshFile(m_lastSaveList[0]);
                m_lastSaveList.Clear();
            }
        }

        /// <summary>
        /// Fires when the scanner session ends and undoes the SetButtons(false) call made in Scan.
        /// </summary>
        private void m_twainLoader_OnAcquireTerminated(object sender, EventArgs e) {
            SetButtons(true);
        }

        #endregion

        #endregion

        #region Language Event

        /// <summary>
        /// BeginInvoke posts the caption update to the UI thread without blocking the thread that
        /// raised the language event.
        /// </summary>
        private void LanguageService_OnLanguageChanged(object sender, string newLanguage) {
            if (InvokeRequired)
                BeginInvoke((ChangeUILanguageDlg) ChangeUILanguage);
            else
                ChangeUILanguage();
        }

        private void ChangeUILanguage() {
            // With the language service disabled, the designer captions stay in place.
            if (!LanguageService.Enabled) return;

            m_mnuScanConfig.Caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.m_mnuScanConfig");
            m_mnuScanDirect.Caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.m_mnuScanDirect");
            m_mnuMergeToPDF.Caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.m_mnuMergeToPDF");
            m_mnuComment.Caption = LanguageService.GetString("Common.Menu.Comment");
            m_mnuComment.Hint = LanguageService.GetString("Common.Menu.Comment.Hint"); ;
            m_mnuTorsaRix.Caption = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.m_mnuTorsaRix");

            Text = LanguageService.GetString("Form.Workstation.ScanStation.ctrlMain.Title");
        }

        #endregion

        #region Drag Drop events

        /// <summary>
        /// A drop is allowed as a copy only when the tree reports exactly one target item. Any
        /// other count refuses it.
        /// </summary>
        private static DragDropEffects DropFileEffect(object obj, Framework.DragDrop.IBaseParam param) {
            var treeParam = (Framework.DragDrop.TreeViewParam)param;
            return (treeParam.Count == 1) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Works out the recipients from the drop target, wraps each dropped path and opens the
        /// send dialog modally.
        /// </summary>
        private void DropFile(object obj, Framework.DragDrop.IBaseParam param) {
            var fileObj = (OleFileDragItem)obj;
            var files = (string[])fileObj.Data;

            UserItem[] toUsers = null;

            //These events are written so that when you drag and drop a single user
            //or single group they will get send the file, but you can't drag and drop
            //more then one group or user.

            var treeParam = (Framework.DragDrop.TreeViewParam)param;

            var destItem = (UserTreeItem) treeParam.DestItem;

            // A group target expands to all of its users, and a user target becomes a one-element
            // array. Any other item type leaves toUsers null when it is passed to SendHandler.
            if (destItem.Type == UserTreeItem.ItemType.Group)
                toUsers = UserDB.UsersFromGroupId(destItem.GroupItem.GroupId);
            else if (destItem.Type == UserTreeItem.ItemType.User)
                toUsers = new[] { destItem.UserItem };
            
            var fileNames = new FileNameHelper[files.Length];
            for (int i = 0; i < files.Length; i++) 
                fileNames[i] = new FileNameHelper(files[i]);
            
            var handler = new SendHandler(fileNames, toUsers);
            using (var frm = new frmSendItems(handler))
                frm.ShowDialog(this);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Removes the handlers from the static language service and from the shared TWAIN loader.
        /// Those publishers outlive this control and would otherwise still reference it and call
        /// into it. The removal sits between the module disposing and disposed notifications.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                ModuleInfoCollection.OnModuleDisposing(this, LanguageService.GetString("Form.Main.Shell.Progress.Close.6"));
                LanguageService.OnLanguageChanged -= LanguageService_OnLanguageChanged;
                m_twainLoader.OnProcessedDibFinal -= m_twainLoader_ProcessedDibFinal;
                m_twainLoader.OnAcquireDone -= m_twainLoader_OnAcquireDone;
                m_twainLoader.OnAcquireTerminated -= m_twainLoader_OnAcquireTerminated;
                ModuleInfoCollection.OnModuleDisposed(this, null);
                if (components != null) components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Lays out the control. The left panel holds the file list (Fill), a splitter and the
        /// business panel (Bottom). The viewer panel fills whatever space the left panel, the
        /// vertical splitter and the toolbar dock areas leave.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            m_dockManager = new DockManager(components);
            m_pnlFileList = new PanelControl();
            m_pnlBusinessPanel = new PanelControl();
            m_mnuViewSmallIcons = new BarCheckItem();
            barDockControlLeft = new BarDockControl();
            m_mnuViewLargeIcons = new BarCheckItem();
            barDockControlRight = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            m_mnuViewList = new BarCheckItem();
            m_mnuViewDetails = new BarCheckItem();
            m_mnuComment = new BarButtonItem();
            m_mnuViewThumbnails = new BarCheckItem();
            barDockControlTop = new BarDockControl();
            m_ppuView = new PopupMenu(components);
            m_barManager = new BarManager(components);
            m_barMain = new Bar();
            m_mnuScanConfig = new BarButtonItem();
            m_mnuScanDirect = new BarButtonItem();
            m_mnuMergeToPDF = new BarButtonItem();
            m_mnuView = new BarButtonItem();
            m_mnuTorsaRix = new BarButtonItem();
            m_pnlViewer = new PanelControl();
            m_pnlLeft = new PanelControl();
            m_splitterTopBottom = new SplitterControl();
            m_splitterLeftRight = new SplitterControl();
            ((ISupportInitialize) m_dockManager).BeginInit();
            ((ISupportInitialize) m_pnlFileList).BeginInit();
            ((ISupportInitialize) m_pnlBusinessPanel).BeginInit();
            ((ISupportInitialize) m_ppuView).BeginInit();
            ((ISupportInitialize) m_barManager).BeginInit();
            ((ISupportInitialize) m_pnlViewer).BeginInit();
            ((ISupportInitialize) m_pnlLeft).BeginInit();
            m_pnlLeft.SuspendLayout();
            SuspendLayout();
            // 
            // m_dockManager
            // 
            m_dockManager.DockingOptions.FloatOnDblClick = false;
            m_dockManager.DockingOptions.ShowAutoHideButton = false;
            m_dockManager.DockingOptions.ShowCloseButton = false;
            m_dockManager.DockingOptions.ShowMaximizeButton = false;
            m_dockManager.Form = this;
            m_dockManager.MenuManager = m_barManager;
            m_dockManager.TopZIndexControls.AddRange(new[] {
                                                               "DevExpress.XtraBars.BarDockControl",
                                                               "System.Windows.Forms.StatusBar"
                                                           });
            // 
            // m_pnlFileList
            // 
            m_pnlFileList.BorderStyle = BorderStyles.NoBorder;
            m_pnlFileList.Dock = DockStyle.Fill;
            m_pnlFileList.Location = new Point(0, 0);
            m_pnlFileList.Name = "m_pnlFileList";
            m_pnlFileList.Size = new Size(475, 431);
            m_pnlFileList.TabIndex = 9;
            // 
            // m_pnlBusinessPanel
            // 
            m_pnlBusinessPanel.BorderStyle = BorderStyles.NoBorder;
            m_pnlBusinessPanel.Dock = DockStyle.Bottom;
            m_pnlBusinessPanel.Location = new Point(0, 436);
            m_pnlBusinessPanel.Name = "m_pnlBusinessPanel";
            m_pnlBusinessPanel.Size = new Size(475, 321);
            m_pnlBusinessPanel.TabIndex = 8;
            // 
            // m_mnuViewSmallIcons
            // 
            m_mnuViewSmallIcons.Caption = "Small Icons";
            m_mnuViewSmallIcons.CategoryGuid = new Guid("678aab59-7f82-483e-8f2a-c9cdfef36bfe");
            m_mnuViewSmallIcons.Id = 11;
            m_mnuViewSmallIcons.Name = "m_mnuViewSmallIcons";
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new Point(0, 29);
            barDockControlLeft.Size = new Size(0, 757);
            // 
            // m_mnuViewLargeIcons
            // 
            m_mnuViewLargeIcons.Caption = "Large Icons";
            m_mnuViewLargeIcons.CategoryGuid = new Guid("678aab59-7f82-483e-8f2a-c9cdfef36bfe");
            m_mnuViewLargeIcons.Id = 10;
            m_mnuViewLargeIcons.Name = "m_mnuViewLargeIcons";
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new Point(1052, 29);
            barDockControlRight.Size = new Size(0, 757);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new Point(0, 786);
            barDockControlBottom.Size = new Size(1052, 0);
            // 
            // m_mnuViewList
            // 
            m_mnuViewList.Caption = "List";
            m_mnuViewList.CategoryGuid = new Guid("678aab59-7f82-483e-8f2a-c9cdfef36bfe");
            m_mnuViewList.Id = 14;
            m_mnuViewList.Name = "m_mnuViewList";
            // 
            // m_mnuViewDetails
            // 
            m_mnuViewDetails.Caption = "Details";
            m_mnuViewDetails.CategoryGuid = new Guid("678aab59-7f82-483e-8f2a-c9cdfef36bfe");
            m_mnuViewDetails.Id = 15;
            m_mnuViewDetails.Name = "m_mnuViewDetails";
            // 
            // m_mnuComment
            // 
            m_mnuComment.Caption = "Co&mment";
            m_mnuComment.CategoryGuid = new Guid("95acb9cc-3726-4f75-b89b-8650349285b2");
            m_mnuComment.Id = 16;
            m_mnuComment.ImageIndex = 137;
            m_mnuComment.Name = "m_mnuComment";
            // 
            // m_mnuViewThumbnails
            // 
            m_mnuViewThumbnails.Caption = "Thumbnails";
            m_mnuViewThumbnails.CategoryGuid = new Guid("678aab59-7f82-483e-8f2a-c9cdfef36bfe");
            m_mnuViewThumbnails.Id = 5;
            m_mnuViewThumbnails.Name = "m_mnuViewThumbnails";
            m_mnuViewThumbnails.Visibility = BarItemVisibility.Never;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new Point(0, 0);
            barDockControlTop.Size = new Size(1052, 29);
            // 
            // m_ppuView
            // 
            m_ppuView.LinksPersistInfo.AddRange(new[] {
                                                          new LinkPersistInfo(m_mnuViewThumbnails),
                                                          new LinkPersistInfo(m_mnuViewLargeIcons),
                                                          new LinkPersistInfo(m_mnuViewSmallIcons),
                                                          new LinkPersistInfo(m_mnuViewList),
                                                          new LinkPersistInfo(m_mnuViewDetails)
                                                      });
            m_ppuView.Manager = m_barManager;
            m_ppuView.Name = "m_ppuView";
            // 
            // m_barManager
            // 
            m_barManager.AllowCustomization = false;
            m_barManager.AllowMoveBarOnToolbar = false;
            m_barManager.AllowQuickCustomization = false;
            m_barManager.AllowShowToolbarsPopup = false;
            m_barManager.Bars.AddRange(new[] { m_barMain });
            m_barManager.Categories.AddRange(new[] {
                                                       new BarManagerCategory("Main", new Guid("95acb9cc-3726-4f75-b89b-8650349285b2")),
                                                       new BarManagerCategory("Views", new Guid("678aab59-7f82-483e-8f2a-c9cdfef36bfe"))
                                                   });
            m_barManager.DockControls.Add(barDockControlTop);
            m_barManager.DockControls.Add(barDockControlBottom);
            m_barManager.DockControls.Add(barDockControlLeft);
            m_barManager.DockControls.Add(barDockControlRight);
            m_barManager.DockManager = m_dockManager;
            m_barManager.Form = this;
            m_barManager.Items.AddRange(new BarItem[] {
                                                          m_mnuScanConfig,
                                                          m_mnuScanDirect,
                                                          m_mnuMergeToPDF,
                                                          m_mnuView,
                                                          m_mnuViewThumbnails,
                                                          m_mnuViewLargeIcons,
                                                          m_mnuViewSmallIcons,
                                                          m_mnuViewList,
                                                          m_mnuViewDetails,
                                                          m_mnuComment,
                                                          m_mnuTorsaRix
                                                      });
            m_barManager.MaxItemId = 18;
            // 
            // m_barMain
            // 
            m_barMain.BarName = "Tools";
            m_barMain.CanDockStyle = BarCanDockStyle.Top;
            m_barMain.DockCol = 0;
            m_barMain.DockRow = 0;
            m_barMain.DockStyle = BarDockStyle.Top;
            m_barMain.FloatLocation = new Point(28, 230);
            m_barMain.LinksPersistInfo.AddRange(new[] {
                                                          new LinkPersistInfo(BarLinkUserDefines.PaintStyle, m_mnuScanConfig, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
                                                          new LinkPersistInfo(BarLinkUserDefines.PaintStyle, m_mnuScanDirect, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
                                                          new LinkPersistInfo(BarLinkUserDefines.PaintStyle, m_mnuMergeToPDF, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
                                                          new LinkPersistInfo(BarLinkUserDefines.PaintStyle, m_mnuView, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
                                                          new LinkPersistInfo(BarLinkUserDefines.PaintStyle, m_mnuComment, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
                                                          new LinkPersistInfo(BarLinkUserDefines.PaintStyle, m_mnuTorsaRix, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph)
                                                      });
            m_barMain.OptionsBar.AllowQuickCustomization = false;
            m_barMain.OptionsBar.DisableClose = true;
            m_barMain.OptionsBar.DisableCustomization = true;
            m_barMain.OptionsBar.UseWholeRow = true;
            m_barMain.Text = "Tools";
            // 
            // m_mnuScanConfig
            // 
            m_mnuScanConfig.Caption = "Scan &Config";
            m_mnuScanConfig.CategoryGuid = new Guid("95acb9cc-3726-4f75-b89b-8650349285b2");
            m_mnuScanConfig.Id = 0;
            m_mnuScanConfig.ImageIndex = 50;
            m_mnuScanConfig.Name = "m_mnuScanConfig";
            // 
            // m_mnuScanDirect
            // 
            m_mnuScanDirect.Caption = "Start &Scan";
            m_mnuScanDirect.CategoryGuid = new Guid("95acb9cc-3726-4f75-b89b-8650349285b2");
            m_mnuScanDirect.Id = 2;
            m_mnuScanDirect.ImageIndex = 40;
            m_mnuScanDirect.Name = "m_mnuScanDirect";
            // 
            // m_mnuMergeToPDF
            // 
            m_mnuMergeToPDF.Caption = "Merge to &PDF";
            m_mnuMergeToPDF.CategoryGuid = new Guid("95acb9cc-3726-4f75-b89b-8650349285b2");
            m_mnuMergeToPDF.Id = 3;
            m_mnuMergeToPDF.ImageIndex = 157;
            m_mnuMergeToPDF.Name = "m_mnuMergeToPDF";
            // 
            // m_mnuView
            // 
            m_mnuView.ActAsDropDown = true;
            m_mnuView.ButtonStyle = BarButtonStyle.DropDown;
            m_mnuView.Caption = "&Views";
            m_mnuView.CategoryGuid = new Guid("678aab59-7f82-483e-8f2a-c9cdfef36bfe");
            m_mnuView.DropDownControl = m_ppuView;
            m_mnuView.Hint = "View styles";
            m_mnuView.Id = 4;
            m_mnuView.ImageIndex = 30;
            m_mnuView.Name = "m_mnuView";
            // 
            // m_mnuTorsaRix
            // 
            m_mnuTorsaRix.Caption = "TorsaRix Inc.";
            m_mnuTorsaRix.CategoryGuid = new Guid("95acb9cc-3726-4f75-b89b-8650349285b2");
            m_mnuTorsaRix.Id = 17;
            m_mnuTorsaRix.ImageIndex = 53;
            m_mnuTorsaRix.Name = "m_mnuTorsaRix";
            // 
            // m_pnlViewer
            // 
            m_pnlViewer.BorderStyle = BorderStyles.NoBorder;
            m_pnlViewer.Dock = DockStyle.Fill;
            m_pnlViewer.Location = new Point(480, 29);
            m_pnlViewer.Name = "m_pnlViewer";
            m_pnlViewer.Size = new Size(572, 757);
            m_pnlViewer.TabIndex = 7;
            // 
            // m_pnlLeft
            // 
            m_pnlLeft.BorderStyle = BorderStyles.NoBorder;
            m_pnlLeft.Controls.Add(m_pnlFileList);
            m_pnlLeft.Controls.Add(m_splitterTopBottom);
            m_pnlLeft.Controls.Add(m_pnlBusinessPanel);
            m_pnlLeft.Dock = DockStyle.Left;
            m_pnlLeft.Location = new Point(0, 29);
            m_pnlLeft.Name = "m_pnlLeft";
            m_pnlLeft.Size = new Size(475, 757);
            m_pnlLeft.TabIndex = 0;
            // 
            // m_splitterTopBottom
            // 
            m_splitterTopBottom.Dock = DockStyle.Bottom;
            m_splitterTopBottom.Location = new Point(0, 431);
            m_splitterTopBottom.Name = "m_splitterTopBottom";
            m_splitterTopBottom.Size = new Size(475, 5);
            m_splitterTopBottom.TabIndex = 10;
            m_splitterTopBottom.TabStop = false;
            // 
            // m_splitterLeftRight
            // 
            m_splitterLeftRight.Location = new Point(475, 29);
            m_splitterLeftRight.Name = "m_splitterLeftRight";
            m_splitterLeftRight.Size = new Size(5, 757);
            m_splitterLeftRight.TabIndex = 8;
            m_splitterLeftRight.TabStop = false;
            // 
            // ctrlMain
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_pnlViewer);
            Controls.Add(m_splitterLeftRight);
            Controls.Add(m_pnlLeft);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "ctrlMain";
            Size = new Size(1052, 786);
            ((ISupportInitialize) m_dockManager).EndInit();
            ((ISupportInitialize) m_pnlFileList).EndInit();
            ((ISupportInitialize) m_pnlBusinessPanel).EndInit();
            ((ISupportInitialize) m_ppuView).EndInit();
            ((ISupportInitialize) m_barManager).EndInit();
            ((ISupportInitialize) m_pnlViewer).EndInit();
            ((ISupportInitialize) m_pnlLeft).EndInit();
            m_pnlLeft.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
