using System;
using System.IO;
using Newtonsoft.Json;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    /// <summary>
    /// Local Scan item to save scanned images and comments based on JSON and file system.
    /// </summary>
    [Serializable]
    public class LocalScanItem
    {
        private string m_scanFilename;
        private DateTime m_commentTimestamp;
        private DateTime m_scanFileTimeStamp;
        private string m_commentFilename;
        private Guid m_commentId;
        private Guid m_binaryItemId;

        public LocalScanItem()
        {
        }

        public LocalScanItem(string scanFilename, string commentFilename)
        {
            m_scanFilename = scanFilename;
            m_commentFilename = commentFilename;
            // FileInfo does not require the file to exist, so a missing file records a fixed
            // default time instead of throwing.
            m_commentTimestamp = new FileInfo(commentFilename).LastWriteTime;
            m_scanFileTimeStamp = new FileInfo(scanFilename).LastWriteTime;
        }

        public LocalScanItem(string scanFilename)
        {
            // Goes through the setter, so a timestamp is captured only if the file exists. ScanDao
            // uses this form as a lookup probe.
            ScanFilename = scanFilename;
        }

        /// <summary>
        /// Gets or sets the scan filename.
        /// </summary>
        /// <value>The scan filename.</value>
        public string ScanFilename
        {
            get
            {
                return m_scanFilename;
            }
            set
            {
                // The baseline timestamp is refreshed only for an existing file, and this happens
                // whenever the setter runs, including during deserialization. For a missing file
                // the previous timestamp is kept.
                if (!string.IsNullOrWhiteSpace(value) && File.Exists(value))
                {
                    m_scanFileTimeStamp = new FileInfo(value).LastWriteTime;
                }
                m_scanFilename = value;
            }
        }

        /// <summary>
        /// Gets or sets the comment filename.
        /// </summary>
        /// <value>The comment filename.</value>
        public string CommentFilename
        {
            get
            {
                return m_commentFilename;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && File.Exists(value))
                {
                    m_commentTimestamp = new FileInfo(value).LastWriteTime;
                }
                m_commentFilename = value;
            }
        }

        /// <summary>
        /// Gets or sets the comment id.
        /// </summary>
        /// <value>The comment id.</value>
        public Guid CommentId
        {
            get
            {
                return m_commentId;
            }
            set
            {
                m_commentId = value;
            }
        }

        /// <summary>
        /// Gets whether JPEG timestamp is changed.
        /// </summary>
        /// <value><c>true</c> if scan file expired; otherwise, <c>false</c>.</value>
        [JsonIgnore]
        public bool ScanFileExpired
        {
            get
            {
                // A deleted or unset scan file counts as not expired; only an existing file whose
                // write time differs from the recorded one does.
                return !string.IsNullOrEmpty(m_scanFilename) && File.Exists(m_scanFilename)
                    && new FileInfo(m_scanFilename).LastWriteTime != m_scanFileTimeStamp;
            }
        }

        /// <summary>
        /// Gets whether comment timestamp is changed.
        /// </summary>
        /// <value><c>true</c> if comment file expired; otherwise, <c>false</c>.</value>
        [JsonIgnore]
        public bool CommentFileExpired
        {
            get
            {
                return !string.IsNullOrWhiteSpace(m_commentFilename) && File.Exists(m_commentFilename)
                    && new FileInfo(m_commentFilename).LastWriteTime != m_commentTimestamp;
            }
        }

        /// <summary>
        /// Gets or sets the binary item ID.
        /// </summary>
        /// <value>The binary item ID.</value>
        public Guid BinaryItemId
        {
            get
            {
                return m_binaryItemId;
            }
            set
            {
                m_binaryItemId = value;
            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            // An exact type match is required, so an instance of a derived type never equals a
            // base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            // Identity is the scan filename alone, compared with ordinal, case-sensitive string
            // equality. Comment file, ids and timestamps are ignored. ScanDao depends on this when
            // it looks up or removes items using a probe built from a filename only.
            return (obj as LocalScanItem).ScanFilename == ScanFilename;
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="A">The left hand side of the operator.</param>
        /// <param name="B">The right hand side of the operator.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(LocalScanItem A, LocalScanItem B)
        {
            if (ReferenceEquals(A, B))
            {
                return true;
            }
            if (ReferenceEquals(A, null) || ReferenceEquals(B, null))
            {
                return false;
            }
            return A.Equals(B);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="A">The left hand side of the operator.</param>
        /// <param name="B">The right hand side of the operator.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(LocalScanItem A, LocalScanItem B)
        {
            return !(A == B);
        }

        public override int GetHashCode()
        {
            // Requires a scan filename. An item made with the parameterless constructor and no
            // filename throws here, so it cannot be used as a hash key.
            return m_scanFilename.GetHashCode();
        }
    }
}
