/*
 * Wrappers that control how a file path and a scan file type print as text. FileNameHelper keeps
 * the full path but its ToString returns only the name part, so C:\scan\a.pdf prints as a.pdf;
 * FileTypeHelper's ToString returns Format.GetDescription of its type.
 */
using System.IO;
using PELDEBEX.Client.Global;
using DevExpress.Dialogs.Core.View;
using System.Timers;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    public class FileNameHelper
    {
        public string FileName;

        public FileNameHelper(string fileName)
        {
            FileName = fileName;
        }

        public override string ToString()
        {
            return Path.GetFileName(FileName);
        }
    }

    public class FileTypeHelper
    {
        private readonly Config.Scan.FileType _fileType;

        public Config.Scan.FileType FileType
        {
            get { return _fileType; }
        }

        public FileTypeHelper(Config.Scan.FileType fileType)
        {
            _fileType = fileType;
        }

        public override string ToString()
        {
            return Format.GetDescription(FileType);
        }
    }
}
