/*
 * Read-only payloads for CtrlScanList's three events, each holding the single value passed to its
 * constructor. The two file-name payloads may carry null, meaning no single file is focused or
 * selected; only ViewModeChangedEventArgs derives from EventArgs.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Global;
using DevExpress.Dialogs.Core.View;
using Timer = System.Timers.Timer;

using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    public class FocusedFileChangedEventArgs
    {
        private readonly string _fileName;

        public FocusedFileChangedEventArgs(string filename)
        {
            _fileName = filename;
        }

        /// <summary>
        /// Null when the selection is not exactly one file.
        /// </summary>
        public string FileName => _fileName;
    }

    public class SelectFileChangedEventArgs
    {
        private readonly string _fileName;

        public SelectFileChangedEventArgs(string filename)
        {
            _fileName = filename;
        }

        public string FileName => _fileName;
    }

    public class ViewModeChangedEventArgs : EventArgs
    {
        private readonly ViewMode _viewMode;

        public ViewModeChangedEventArgs(ViewMode viewMode)
        {
            _viewMode = viewMode;
        }

        public ViewMode ViewMode => _viewMode;
    }
}
