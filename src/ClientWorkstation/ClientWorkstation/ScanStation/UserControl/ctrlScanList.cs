/*
 * Shows a folder tree and a file list rooted at the scan station path and reports which file the
 * user is working on. Selection changes in the list raise SelectFileChanged at once and restart a
 * short timer. FocusedFileChanged is raised only when that timer fires, with the last single
 * selected file or null, so fast keyboard moves report just the final file. Cut, delete and drag
 * on the root folder are refused with a warning, and RefreshFile selects a file from code while a
 * flag mutes the list's own selection handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LogicNP.FileViewControl;
using LogicNP.FolderViewControl;

using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Config;
using log4net;
using System.Reflection;
using PELDEBEX.Client.Global;
using Application = System.Windows.Forms.Application;
using System.Threading;
using System.Timers;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    /// <summary>
    /// Immutable carrier of the file path, possibly null, passed with SelectFileChanged.
    /// </summary>
    public class SelectFileChangedArgs
    {
        readonly string m_fileName;
        public SelectFileChangedArgs(string filename)
        {
            this.m_fileName = filename;
        }
        public string FileName
        {
            get { return m_fileName; }
        }
    }

    public partial class ctrlScanList : DevExpress.XtraEditors.XtraUserControl
    {
        private const double KeyUpChangeSelectionDuration = 10;
        /// <summary>
        /// True while RefreshFile changes the selection from code, so
        /// m_fileView_AfterSelectionChange ignores those changes.
        /// </summary>
        private bool m_ifSelecting = false;
        /// <summary>
        /// Path the timer reports through FocusedFileChanged; null when no single existing file is
        /// selected.
        /// </summary>
        private string m_prevSelectedFile;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no SynchronizingObject
        /// is set, so FocusedFileChanged raised from it does not arrive on the UI thread.
        /// </summary>
        private System.Timers.Timer m_timerKeyUpChangeSelection;
        private static readonly ILog m_logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ctrlScanList()
        {
            InitializeComponent();
            // InitControls must run before InitEvents, which subscribes to the timer that
            // InitControls creates.
            InitControls();
            InitEvents();
        }

        /// <summary>
        /// Determines whether comment function is available.
        /// </summary>
        public bool EnableComment
        {
            get
            {
                // True only when exactly one item is selected and it is not a folder; with one
                // selected item the loop checks just that item.
                if (m_fileView.SelectedCount == 1)
                {
                    foreach (ListItem item in m_fileView.SelectedItems)
                    {
                        if (!item.IsFolder())
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the name of the selected file in detail mode.
        /// </summary>
        public string SelectedFile
        {
            get
            {
                // Same rule as EnableComment: the path of the only selected item, or null for a
                // folder, several items or none.
                if (m_fileView.SelectedCount == 1)
                {
                    foreach (ListItem item in m_fileView.SelectedItems)
                    {
                        if (!item.IsFolder())
                            return item.Path;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Occurs when <c>SelectedFile</c> property changed.
        /// </summary>
        public event FocusedFileChangedDelegate FocusedFileChanged;

        public event SelectFileChangedDelegate SelectFileChanged;

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitControls()
        {
            this.SuspendLayout();
            m_timerKeyUpChangeSelection = new System.Timers.Timer(KeyUpChangeSelectionDuration);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each call subscribes every handler again; the constructor calls it once.
        /// </summary>
        public void InitEvents()
        {
            Load += ctrlScanList_Load;
            m_fileView.AfterSelectionChange += m_fileView_AfterSelectionChange;
            m_folderView.AfterSelect += m_folderView_AfterSelect;
            m_folderView.BeforeShellCommandExecute += m_folderView_BeforeShellCommandExecute;
            m_folderView.FolderViewDragStart += m_folderView_FolderViewDragStart;
            m_fileView.BeforeShellCommandExecute += m_fileView_BeforeShellCommandExecute;
            m_timerKeyUpChangeSelection.Elapsed += m_timerKeyUpChangeSelection_Elapsed;
        }

        private void InitFolder()
        {
            m_folderView. RootFolder = Global.Global.ScanStationPath;

        }

        private void ctrlScanList_Load(object sender, EventArgs e)
        {
            // Linking the file view to the folder tree lets the list follow the folder selected in
            // the tree.
            m_folderView.FileView = m_fileView;
            m_fileView.ShowHiddenItems = false;
            m_folderView.ShowHiddenObjects = false;
            InitFolder();
        }

        public void RefreshList()
        {
            m_folderView.RefreshView();
            m_fileView.RefreshView();
        }

        private void m_fileView_AfterSelectionChange(object sender, FileViewEventArgs e)
        {
            m_logger.DebugFormat("m_fileView_AfterSelectionChange: {0} {1}", e.Item.Path, e.Item.Selected ? "true" : "false");    
            // Changes made by RefreshFile stop here, raising neither event and leaving the timer
            // alone.
            if (m_ifSelecting)
                return;
            // Disabling and re-enabling the timer restarts its 10 ms countdown, so a burst of
            // changes, such as arrow-key moves, ends in one FocusedFileChanged after the last
            // change.
            m_timerKeyUpChangeSelection.Enabled = false;
            if (m_fileView.SelectedCount == 1)
            {
                // A path is stored only when exactly one item is selected and the event's item is
                // that selected, existing, non-custom, non-folder file; every other case stores
                // null.
                if (e.Item.IsCustom() || e.Item.IsFolder() || !File.Exists(e.Item.Path))
                    m_prevSelectedFile = null;
                else
                {
                    if (e.Item.Selected)
                        m_prevSelectedFile = e.Item.Path;
                    else
                        m_prevSelectedFile = null;
                }
            }
            else
            {
                    m_prevSelectedFile = null;
            }
            m_timerKeyUpChangeSelection.Enabled = true;
            // Unlike FocusedFileChanged, this fires at once on every change and carries
            // SelectedFile, which may be null.
            if (SelectFileChanged != null)
            {
                SelectFileChanged(this, new SelectFileChangedArgs(this.SelectedFile));
            }
        }

        private void m_folderView_AfterSelect(object sender, FolderViewEventArgs e)
        {
            m_logger.DebugFormat("m_folderView_AfterSelect: {0} {1}", e.Node.Path, e.Node.Selected ? "true" : "false");    
            m_timerKeyUpChangeSelection.Enabled = false;
            // Choosing another folder clears the file, so the timer later reports null.
            m_prevSelectedFile = null;
            m_timerKeyUpChangeSelection.Enabled = true;
        }

        private void m_timerKeyUpChangeSelection_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed disables the timer again, so each restart yields one event even though the
            // timer would otherwise repeat.
            m_timerKeyUpChangeSelection.Enabled = false;
            if (this.FocusedFileChanged != null)
                FocusedFileChanged(this, m_prevSelectedFile);
        }

        void m_folderView_BeforeShellCommandExecute(object sender, LogicNP.FolderViewControl.BeforeShellCommandExecuteEventArgs e)
        {
            // Only cut and delete are checked, against the currently selected tree node, which is
            // compared case-insensitively with RootFolder.
            if (e.CommandStr != "cut" && e.CommandStr != "delete")
                return;
            if (m_folderView.SelectedNode.Path.ToLower() == m_folderView.RootFolder.ToLower())
            {
                PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.Scan.3"),
                                 "Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        void m_folderView_FolderViewDragStart(object sender, FolderViewDragStartEventArgs e)
        {
            // File nodes may be dragged; only a folder node equal to the root, ignoring case, is
            // refused.
            if (!e.Node.IsFolder())
                return;
            if (e.Node.Path.ToLower() == m_folderView.RootFolder.ToLower())
            {
                PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.Scan.3"),
                                 LanguageService.GetString("Message.Scan.4"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        void m_fileView_BeforeShellCommandExecute(object sender, LogicNP.FileViewControl.BeforeShellCommandExecuteEventArgs e)
        {
            if (e.CommandStr != "cut" && e.CommandStr != "delete")
                return;
            // The first selected item that is the root folder shows the warning once, cancels the
            // command and stops the loop.
            foreach (ListItem item in m_fileView.SelectedItems)
            {
                if (item.Path.ToLower() == m_folderView.RootFolder.ToLower())
                {
                    PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.Scan.3"),
                                     LanguageService.GetString("Message.Scan.4"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                    return;
                }
            }
        }

        public string FocusedFolder
        {
            get
            {
                return m_folderView.SelectedNode.Path;
            }
        }

        /// <summary>
        /// Builds a new list on each call with the paths of all selected non-folder items; it is
        /// empty when nothing is selected.
        /// </summary>
        public IList<string> SelectedFiles
        {
            get
            {
                IList<string> res = new List<string>();
                foreach (ListItem item in m_fileView.SelectedItems)
                {
                    if (!item.IsFolder())
                        res.Add(item.Path);
                }
                return res;
            }
        }

        public ViewStyles View
        {
            get
            {
                return m_fileView.ViewStyle;
            }
            set
            {
                m_fileView.ViewStyle = value;
            }
        }

        public void RefreshFolder()
        {
            m_folderView.RefreshView();
        }

        /// <summary>
        /// Reloads the list, selects every item whose path equals file ignoring case and deselects
        /// all others, then raises FocusedFileChanged directly, not through the timer, with file or
        /// with null when no item matched.
        /// </summary>
        public void RefreshFile(string file)
        {
            m_fileView.RefreshView();
            // The flag is reset in finally so an exception while selecting does not leave the
            // selection handler muted.
            m_ifSelecting = true;
            bool exists = false;
            try
            {
                foreach (ListItem item in m_fileView.Items)
                {
                    if (item.Path.ToLower() == file.ToLower())
                    {
                        item.Selected = true;
                        exists = true;
                    }
                    else
                        item.Selected = false;
                }
            }finally
            {
                m_ifSelecting = false;
            }
            // DoEvents lets pending messages, including the selection repaints, be handled before
            // the event is raised.
            Application.DoEvents();
            if (exists)
            {
                if (FocusedFileChanged != null)
                    FocusedFileChanged(this, file);
            }
            else
            {
                if (FocusedFileChanged != null)
                    FocusedFileChanged(this, null);
            }
        }

        public void UpdateComment(string path, string comment)
        {
        }
    }
}
