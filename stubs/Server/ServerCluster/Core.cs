// Stand-in for the PELDEBEX server (cannot be had): file transfer progress.
namespace PELDEBEX.ServerCluster.Core
{
    using System;

    /// <summary>
    /// Progress of a file transfer.
    /// </summary>
    public class FileTransferEventArgs : EventArgs
    {
        public FileTransferEventArgs(long bytesTransferred, long bytesTotal, string message)
        {
            BytesTransferred = bytesTransferred;
            BytesTotal = bytesTotal;
            Message = message;
        }

        public long BytesTransferred { get; }

        public long BytesTotal { get; }

        public string Message { get; }
    }
}
