// Stand-in for the PELDEBEX server (cannot be had): scans sent between users.
namespace PELDEBEX.ServerCluster.Scan
{
    using System;
    using PELDEBEX.ServerCluster.Object;
    using PELDEBEX.ServerCluster.Relation;

    /// <summary>
    /// A scanned file sent from one contact to another.
    /// </summary>
    public class Scan
    {
        public Guid Id { get; set; }

        public string FileName { get; set; }

        public long FileSize { get; set; }

        public Guid FromId { get; set; }

        public Guid ToId { get; set; }

        public string From { get; set; }

        public Guid CommentId { get; set; }

        public Guid BinaryFileId { get; set; }

        public DateTime TransferTime { get; set; }
    }

    /// <summary>
    /// A scan to insert: the scan, its upload arguments and the local file to upload.
    /// </summary>
    public class ScanLong
    {
        public Scan Scan { get; set; }

        public FileUploadArgs FileUploadArgs { get; set; }

        public string TempLoc { get; set; }
    }

    /// <summary>
    /// The message sent to a user about new scans.
    /// </summary>
    public class ScanClientRecord
    {
        public ScanLong[] ScanLong { get; set; }

        public ItemNew[] ItemNew { get; set; }
    }
}
