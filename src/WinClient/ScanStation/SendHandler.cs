/*
 * Sends each given scan file to each given user as a background job, and remembers server-side ids
 * locally so that a file or comment uploaded once can be reused. `_Run` walks every file-by-user
 * pair in turn. For each pair it looks up the file's local record, builds a scan with any reusable
 * ids, and inserts it through the client's scan database. It then reads the stored scan back,
 * saves the returned ids locally, and notifies the recipient by message. `_Cancel` relies on
 * `_db`, which `_Run` sets before any upload starts.
 */
namespace PELDEBEX.Client.Workstation.ScanStation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using Access.Cache.Shared;
    using Access.Proxy;
    using Framework.Business;
    using Global;
    using Language;
    using Library.FormLibrary;
    using Library.SendItems;
    using ServerCluster.Common;
    using ServerCluster.Core;


    public class SendHandler : AsyncWorker<SendArgs, bool>, ISendHandler
    {
        readonly IScanDao _scanDao;

        readonly IClientImpl _client;
        private IScanDB _db;

        /// <summary>
        /// Exposed through `Items`, but `_Run` iterates `param.Items`, so the arguments passed to
        /// `Send` decide what is sent.
        /// </summary>
        private readonly object[] _items;


        private readonly UserItem[] _users;


        public SendHandler(object[] items, UserItem[] users)
        {
            this._client = ServerProvider.Server;
            this._items = items;
            this._users = users;
            this._scanDao = new ScanDao(Path.Combine(Client.Global.Global.DataPath, LocalDBNames.ScanFolder));
        }

        public object[] Items
        {
            get { return this._items; }
        }

        public UserItem[] Users
        {
            get { return this._users; }
        }

        /// <summary>
        /// Starts the worker with the given arguments; `frm` is the form the run is tied to.
        /// </summary>
        public void Send(SendArgs obj, Form frm)
        {
            this.Run(obj, true, true, frm);
        }

        protected override bool _Run(SendArgs param)
        {
            // With one file, byte-level upload progress is reported instead of per-pair counts.
            var showProgress = param.Items.Length > 1;

            this._db = this._client.ScanDB;

            for (var i = 0; i < param.Items.Length; i++)
            {
                var fileName = ((FileNameHelper) param.Items[i]).FileName;

                for (var j = 0; j < param.Users.Length; j++)
                {
                    if (showProgress)
                    {
                        // Counts finished pairs across all files; with 2 files and 3 users, file
                        // index 1 and user index 0 reports 1*3+0+1 = 4 of 6.
                        this.OnWorkerProgress(i*param.Users.Length + j + 1, param.Items.Length*param.Users.Length,
                            string.Format(LanguageService.GetString(StringId.Transferring5), i + 1,
                                param.Items.Length, j + 1, param.Users.Length));
                    }


                    var user = param.Users[j];


                    // Loaded again for every user, so after the first user's upload has been
                    // saved, later users of the same file can reuse its binary id.
                    var scanItem = this._scanDao.load(fileName);

                    var fileId = Guid.Empty;
                    var commentId = Guid.Empty;


                    if (scanItem != null)
                    {
                        // A comment id is reused only while the scan file itself is also
                        // unexpired; otherwise both ids stay empty.
                        if (!scanItem.ScanFileExpired)
                        {
                            fileId = scanItem.BinaryItemId;

                            if (!scanItem.CommentFileExpired)
                            {
                                commentId = scanItem.CommentId;
                            }
                        }
                    }


                    var scan = new ServerCluster.Scan.Scan();
                    scan.FileName = Path.GetFileName(fileName);
                    scan.FileSize = new FileInfo(fileName).Length;
                    scan.FromId = Client.Global.Global.LoginContactId;
                    scan.ToId = user.ContactId;
                    scan.From = UserDB.CurrentUser().Name;


                    if (commentId != Guid.Empty)
                    {
                        scan.CommentId = commentId;
                    }
                    else if (scanItem != null && !string.IsNullOrEmpty(scanItem.CommentFilename))
                    {
                        var tempPath = Client.Global.Global.TempPath;
                        // There is no reusable comment id, so the HTML body is extracted from the
                        // MHT comment file and stored as a new comment. If there is no comment
                        // file, `CommentId` is left unset.
                        scan.CommentId = this._client.CommentDB.SetComment(
                            Utils.Mail.MhtUtils.GetHtmlBodyFromMhtFile(scanItem.CommentFilename, tempPath), null);
                    }


                    if (fileId != Guid.Empty)
                    {
                        scan.BinaryFileId = fileId;
                    }

                    scan.TransferTime = DateTime.UtcNow;


                    var longScan = new ServerCluster.Scan.ScanLong();
                    longScan.Scan = scan;
                    longScan.FileUploadArgs = new ServerCluster.Object.FileUploadArgs(null,
                        ServerCluster.Object.BinaryFileUploadType.ScanSendTransmit, Path.GetFileName(fileName));
                    longScan.TempLoc = fileName;

                    // This one outbound, unread relation is both stored with the scan and sent to
                    // the recipient.
                    var relates = new ServerCluster.Relation.ItemNew[1];
                    relates[0] = new ServerCluster.Relation.ItemNew
                                 {
                                     ItemId = Guid.Empty,
                                     ItemType = ServerCluster.Object.ItemType.Scan,
                                     Direction = ServerCluster.Object.ItemDirection.Outbound,
                                     IsKnown = true,
                                     IsRead = false,
                                     UserId = user.Id
                                 };

                    Guid idNew;
                    // Byte progress is wired only for single-file sends, matching `showProgress`.
                    if (!showProgress)
                    {
                        this._db.OnProgress += this.ScanHelperOnProgress;
                    }

                    try
                    {
                        idNew = this._db.Insert(longScan, relates);
                    }
                    finally
                    {
                        // Detached in `finally` so the handler does not stay attached when
                        // `Insert` throws.
                        this._db.OnProgress -= this.ScanHelperOnProgress;
                    }

                    // The stored scan is read back to obtain the binary and comment ids the server
                    // assigned.
                    longScan.Scan = this._db.Read(idNew);

                    if (scanItem == null)
                    {
                        scanItem = new LocalScanItem(fileName);
                    }

                    // The returned binary id is always written, while an empty comment id never
                    // overwrites a stored one.
                    scanItem.BinaryItemId = longScan.Scan.BinaryFileId;
                    if (longScan.Scan.CommentId != Guid.Empty)
                    {
                        scanItem.CommentId = longScan.Scan.CommentId;
                    }
                    this._scanDao.saveOrUpdate(scanItem);


                    this.MessageSend(user.Id, longScan, relates);


                    // Cancellation is checked after each completed pair; pairs already sent are
                    // not undone.
                    if (this.IfCancel)
                    {
                        return false;
                    }
                }

                if (this.IfCancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wraps the scan and its relation in a client record and queues it for the single
        /// recipient only.
        /// </summary>
        private void MessageSend(Guid userId, ServerCluster.Scan.ScanLong longScan, ServerCluster.Relation.ItemNew[] relates)
        {
            var clientRecord = new ServerCluster.Scan.ScanClientRecord();
            clientRecord.ScanLong = new[] {longScan};
            clientRecord.ItemNew = relates;

            var messageArgs = new MessageEventArgs(MessageType.ScanClientRecord, clientRecord);
            messageArgs.ToUserIds = new List<Guid> {userId};
            this._client.MessageProxy.SendMessageToClientMSMQ(messageArgs);
        }

        /// <summary>
        /// Forwards upload byte counts and message as worker progress.
        /// </summary>
        private void ScanHelperOnProgress(object sender, FileTransferEventArgs transferEventArgs)
        {
            this.OnWorkerProgress(transferEventArgs.BytesTransferred, transferEventArgs.BytesTotal,
                transferEventArgs.Message);
        }

        /// <summary>
        /// Only has an effect once `_Run` has set `_db`; it stops the file upload in progress.
        /// </summary>
        protected override void _Cancel()
        {
            if (this._db != null)
            {
                this._db.CancelFileUpload();
            }
        }
    }
}
