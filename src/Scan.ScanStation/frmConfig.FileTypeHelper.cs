/*
 * Wraps a Scan.FileType value so that the output format list in frmConfig can hold the enum value
 * itself while showing a localized name. The list shows each item through ToString. ToString maps
 * the five known formats to their own language keys and any other value to an UNKNOWN key. The
 * value is set once in the constructor and cannot be changed afterwards.
 */
using System.Text;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    public partial class frmConfig: DevExpress.XtraEditors.XtraForm
    {
        #region Nested Classes
        private class FileTypeHelper
        {
            /// <summary>
            /// Set only by the constructor and has no setter, so a different format means a
            /// different helper instance.
            /// </summary>
            private Scan.FileType m_fileType;
            public Scan.FileType FileType
            {
                get
                {
                    return m_fileType;
                }
            }

            public FileTypeHelper(Scan.FileType fileType)
            {
                m_fileType = fileType;
            }

            /// <summary>
            /// Any enum value other than the five checked below falls through to the UNKNOWN text
            /// rather than throwing.
            /// </summary>
            public override string ToString()
            {
                if(FileType == Scan.FileType.JPEG)
                {
                    return LanguageService.GetString("Form.Workstation.ScanStation.FileFormat.JPEG");
                }
                else if(FileType == Scan.FileType.LEAD)
                {
                    return LanguageService.GetString("Form.Workstation.ScanStation.FileFormat.LEAD");
                }
                else if (FileType == Scan.FileType.PDF)
                {
                    return LanguageService.GetString("Form.Workstation.ScanStation.FileFormat.PDF");
                }
                else if (FileType == Scan.FileType.TIFFMultiPage)
                {
                    return LanguageService.GetString("Form.Workstation.ScanStation.FileFormat.TIFFMP");
                }
                else if (FileType == Scan.FileType.TIFFSinglePage)
                {
                    return LanguageService.GetString("Form.Workstation.ScanStation.FileFormat.TIFFSP");
                }
                else
                    return LanguageService.GetString("Form.Workstation.ScanStation.FileFormat.UNKNOWN");
            }
        }
        #endregion
    }
}
