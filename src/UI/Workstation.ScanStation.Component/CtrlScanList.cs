/*
 * Combines a folder tree and a file list into one scan-station browser, keeps the two views on the
 * same item and re-raises their changes as three events. Folder navigation and file selection both
 * restart a 10 ms timer, and when it fires it raises FocusedFileChanged with the last single,
 * existing, non-folder file chosen, or null. Selection changes also raise SelectFileChanged at
 * once, without waiting for the timer. SelectFile selects a file from outside while a flag makes
 * the selection handler do nothing, and reports the outcome itself. The tree root is set on Load
 * from the global scan-station path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Global;
using DevExpress.Dialogs.Core.View;
using Timer = System.Timers.Timer;

using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;
using System.Threading.Tasks;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    public partial class CtrlScanList : XtraUserControl
    {
        private static readonly ILogger _logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public event EventHandler<ViewModeChangedEventArgs> ViewModeChanged;
        public event EventHandler<FocusedFileChangedEventArgs> FocusedFileChanged;
        public event EventHandler<SelectFileChangedEventArgs> SelectFileChanged;

        /// <summary>
        /// True only while SelectFile runs; it makes m_ctrlFileView_SelectionChanged return at
        /// once, so a selection made by code neither restarts the timer nor raises
        /// SelectFileChanged.
        /// </summary>
        private bool _suppressFocusedNotification = false;
        /// <summary>
        /// The value the next timer tick reports: the one selected existing file, or null after
        /// folder navigation or any other selection.
        /// </summary>
        private string _lastFocusedFile = null;
        private Timer _focusTimer;

        public CtrlScanList()
        {
            InitializeComponent();
            // Must run before RegisterEvent, which subscribes to _focusTimer.Elapsed and would
            // otherwise hit a null timer.
            InitializeTimer();
            RegisterEvent();
        }

        private void InitializeTimer()
        {
            this.SuspendLayout();
            // AutoReset keeps its default, so FocusTimer_Elapsed switches the timer off itself to
            // make each restart fire only once.
            _focusTimer = new Timer(10); // 防抖，延迟 10ms
            // Marshals Elapsed onto this control's UI thread, so the handler and the code
            // listening to FocusedFileChanged can touch controls.
            _focusTimer.SynchronizingObject = this;
            this.ResumeLayout(false);
        }

        private void RegisterEvent()
        {
            this.Load += CtrlScanList_Load;
            m_ctrlFolderView.CurrentItemChanged += m_ctrlFolderView_CurrentItemChanged;
            m_ctrlFileView.CurrentItemChanged += m_ctrlFileView_CurrentItemChanged;
            m_ctrlFileView.SelectionChanged += m_ctrlFileView_SelectionChanged;
            _focusTimer.Elapsed += FocusTimer_Elapsed;
        }

        public string SelectedFile
        {
            get
            {
                // Exactly one item must be selected; if that one item is a folder the loop finds
                // nothing and null is returned.
                if (m_ctrlFileView.SelectedCount != 1)
                {
                    return null;
                }

                // 获取第一个非文件夹的选择项
                foreach (var item in m_ctrlFileView.SelectedPaths)
                {
                    if (!IsFolder(item))
                    {
                        return item;
                    }
                }
                
                return null;
            }
        }

        public string FocusedFolder => m_ctrlFolderView.CurrentPath;

        public IList<string> SelectedFiles
        {
            get
            {
                IList<string> result = new List<string>();

                // Folders are dropped, so the list is empty, not null, when nothing or only
                // folders are selected.
                foreach (var item in m_ctrlFileView.SelectedPaths)
                {
                    if (!IsFolder(item)) result.Add(item);
                }
                
                return result;
            }
        }

        public ViewMode ViewMode
        {
            get => m_ctrlFileView.ViewMode;
            set => m_ctrlFileView.ViewMode = value;
        }

        private void CtrlScanList_Load(object sender, EventArgs eventArgs)
        {
            // Done on Load rather than in the constructor, after the controls have been created
            // and laid out.
            m_ctrlFolderView.SetRootNode(Global.Global.ScanStationPath);
        }

        private void m_ctrlFolderView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            m_ctrlFileView.SetCurrentItem(e.CurrentItem);
            // Switching the timer off and on again restarts the 10 ms countdown, so clicking
            // through three folders quickly yields one FocusedFileChanged with null, not three.
            _focusTimer.Enabled = false;
            _lastFocusedFile = null;
            _focusTimer.Enabled = true;
        }

        private void m_ctrlFileView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            m_ctrlFolderView.SetCurrentItem(e.CurrentItem);
            // Waits 100 ms on a thread pool thread, then reads ViewMode back on the UI thread
            // through BeginInvoke; without a window handle BeginInvoke cannot be used, so the
            // event is then skipped.
            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromMilliseconds(100));
                if (IsHandleCreated)
                {
                    BeginInvoke(new Action(() =>
                    {
                        var viewMode = m_ctrlFileView.ViewMode;
                        ViewModeChanged?.Invoke(sender, new ViewModeChangedEventArgs(viewMode));
                    }));
                }
            });
        }

        private void m_ctrlFileView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Read before the suppression check so the debug log records every selection change,
            // including ones made through SelectFile.
            string focusedFile = SelectedFile;
            _logger.LogDebug("m_ctrlFileView_SelectionChanged: {PathItem} {SelectedPaths}", focusedFile, m_ctrlFileView.SelectedPaths.Any());

            if (_suppressFocusedNotification)
            {
                return;
            }

            // Stops any pending tick so that only the state after this change is reported.
            _focusTimer.Enabled = false;

            // 只有选中一个文件且不是文件夹时才设置
            if (m_ctrlFileView.SelectedCount == 1)
            {
                // With two files selected, or one folder, the else branches clear the value; a
                // null path passes IsFolder as false and then fails File.Exists, so it also ends
                // as null.
                if (!IsFolder(focusedFile) && File.Exists(focusedFile))
                {
                    _lastFocusedFile = focusedFile;
                }
                else
                {
                    _lastFocusedFile = null;
                }
            }
            else
            {
                _lastFocusedFile = null;
            }
            
            _focusTimer.Enabled = true;
            // Not debounced: raised on every change with SelectedFile read again, so it can be
            // null.
            SelectFileChanged?.Invoke(this, new SelectFileChangedEventArgs(SelectedFile));
        }

        private void FocusTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Turned off first so one restart leads to exactly one event.
            _focusTimer.Enabled = false;
            var args = new FocusedFileChangedEventArgs(_lastFocusedFile);
            FocusedFileChanged?.Invoke(this, args);
        }

        // 供外部调用，选中指定文件
        public void SelectFile(string file)
        {
            // Reset in finally, so an exception from the file view cannot leave later selection
            // changes muted.
            _suppressFocusedNotification = true;
            try
            {
                bool selected = m_ctrlFileView.SelectFile(file);
                // The result is reported at once rather than through the timer, with null when the
                // file view could not select the file.
                if (selected)
                {
                    FocusedFileChanged?.Invoke(this, new FocusedFileChangedEventArgs(file));
                }
                else
                {
                    FocusedFileChanged?.Invoke(this, new FocusedFileChangedEventArgs(null));
                }
            }
            finally
            {
                _suppressFocusedNotification = false;
            }
        }

        // 是否为文件夹
        private bool IsFolder(string filePath)
        {
            // Null, empty or whitespace paths count as files; any other path is read from disk by
            // File.GetAttributes, so it must exist.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return false;
            }
            var attributes = File.GetAttributes(filePath);
            return attributes.HasFlag(FileAttributes.Directory);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The child views and the timer are disposed explicitly, along with the designer
                // container, before the base class cleans up.
                m_ctrlFolderView.Dispose();
                m_ctrlFileView.Dispose();
                _focusTimer.Dispose();

                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
