/*
 * Runs SendHandler end to end against ServerProvider's server and checks what reaches its scan,
 * comment, message and file stores. One test reuses an already uploaded scan through its local
 * ScanDao entry. Another cancels from the progress dialog while an upload is held up. The third
 * checks progress reporting after a failed first attempt. The Send helper wraps each path in a
 * FileNameHelper and calls Send with a null second argument.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Workstation.ScanStation;
using PELDEBEX.Library.SendItems;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.Utils.Mail;
using Xunit;

namespace PELDEBEX.Client.Tests
{
    public class SendHandlerTests
    {
        /// <summary>
        /// Bob is looked up by display name and is the recipient throughout; Single throws if the
        /// name is missing or appears twice.
        /// </summary>
        private static UserItem Bob => UserDB.Users().Single(u => u.Name == "Bob Baker");

        [Fact]
        public void AnUnchangedScanIsSentAgainWithItsStoredFileAndCommentAndAChangedOneIsUploadedAgain()
        {
            using (var env = new TestEnvironment())
            {
                var server = ServerProvider.Server;
                var path = env.AddImage("a.jpeg");
                var comment = MhtUtils.ConvertHtmlBodyToMhtFile("<p>Signed copy</p>", Global.Global.CommentCachePath);
                // Stores the scan and its comment locally, so the sends below find an existing
                // entry.
                new ScanDao(Path.Combine(Global.Global.DataPath, LocalDBNames.ScanFolder)).saveOrUpdate(new LocalScanItem(path, comment));

                Send(new[] { path }, Bob);
                Send(new[] { path }, Bob);
                // Rewrites the same file with new dimensions and moves its write time ahead, so
                // the stored entry counts as expired on the third send.
                env.AddImage("a.jpeg", 80, 60);
                File.SetLastWriteTime(path, DateTime.Now.AddMinutes(5));
                Send(new[] { path }, Bob);

                var scans = server.ScanDB.ScansFromUserId(Bob.Id);
                // Three sends give three scan records. The first two share binary and comment ids.
                // The third has a new binary holding the rewritten file's bytes, and all three
                // keep the comment text.
                Assert.Equal(3, scans.Length);
                Assert.Equal(scans[0].BinaryFileId, scans[1].BinaryFileId);
                Assert.Equal(scans[0].CommentId, scans[1].CommentId);
                Assert.NotEqual(scans[0].BinaryFileId, scans[2].BinaryFileId);
                Assert.Equal(File.ReadAllBytes(path), server.ReadBinaryFile(scans[2].BinaryFileId));
                Assert.All(scans, s => Assert.Equal("<p>Signed copy</p>", server.CommentDB.GetComment(s.CommentId)));
            }
        }

        [Fact]
        public void CancelInTheProgressDialogStopsTheSendWithoutAnErrorOrAnythingStored()
        {
            using (var env = new TestEnvironment())
            {
                var server = ServerProvider.Server;
                var files = new[] { "a.pdf", "b.pdf" }.Select(n => Path.Combine(env.ScanFolder, n)).ToArray();
                // Writes two 300 KB files so the upload is large enough to report progress.
                Array.ForEach(files, f => File.WriteAllBytes(f, new byte[300 * 1024]));
                var cancelClicked = new ManualResetEventSlim();
                // Each progress event waits up to 5 seconds for the Cancel click, which keeps the
                // send running while the dialog handler acts.
                EventHandler<FileTransferEventArgs> slowNetwork = (s, e) => cancelClicked.Wait(5000);
                server.ScanDB.OnProgress += slowNetwork;
                Ui.WhenOpen<Form>(dialog =>
                {
                    Ui.Find<Button>(dialog, "btnCancel").PerformClick();
                    cancelClicked.Set();
                });

                var handler = Send(files, Bob);
                server.ScanDB.OnProgress -= slowNetwork;

                Assert.True(handler.IfCancel);
                Assert.Empty(server.ScanDB.ScansFromUserId(Bob.Id));
                Assert.Empty(server.MessageProxy.MessagesFromUserId(Bob.Id));
                Assert.Empty(Directory.GetFiles(Path.Combine(Global.Global.ServerPath, "files")));
                // After the cancel nothing is stored on the server, and the local scan list file
                // does not exist.
                Assert.False(File.Exists(Path.Combine(Global.Global.DataPath, LocalDBNames.ScanFolder)));
            }
        }

        [Fact]
        public void EachUploadOfASingleScanShowsItsProgressOnceAlsoWhenSentAgainAfterAFailure()
        {
            using (var env = new TestEnvironment())
            {
                var server = ServerProvider.Server;
                var path = Path.Combine(env.ScanFolder, "a.pdf");
                var carol = UserDB.Users().Single(u => u.Name == "Carol Clark");
                var handler = new SendHandler(new object[] { new FileNameHelper(path) }, new[] { Bob, carol });
                // The file does not exist yet, so the first Send throws an IOException. The same
                // handler is then sent again once the file is written.
                Assert.ThrowsAny<IOException>(() => handler.Send(new SendArgs(handler.Items, handler.Users), null));

                File.WriteAllBytes(path, new byte[300 * 1024]);
                int reported = 0, shown = 0;
                EventHandler<FileTransferEventArgs> count = (s, e) => Interlocked.Increment(ref reported);
                server.ScanDB.OnProgress += count;
                // reported is raised with Interlocked.Increment, so concurrent OnProgress calls
                // are each counted exactly.
                handler.WorkerProgress += (s, progress, goal, message) => shown++;
                handler.Send(new SendArgs(handler.Items, handler.Users), null);
                server.ScanDB.OnProgress -= count;

                // One scan per recipient gives two in total. Every server progress event must
                // appear exactly once through WorkerProgress, so the failed try added no extra
                // reports and left none out.
                Assert.Equal(2, server.ScanDB.ScansFromUserId(Bob.Id).Length + server.ScanDB.ScansFromUserId(carol.Id).Length);
                Assert.True(reported >= 2);
                Assert.Equal(reported, shown);
            }
        }

        /// <summary>
        /// Builds a handler for the given files and one recipient, sends with a null second
        /// argument, and returns the handler so callers can read IfCancel after Send returns.
        /// </summary>
        private static SendHandler Send(string[] files, UserItem user)
        {
            var handler = new SendHandler(files.Select(f => (object)new FileNameHelper(f)).ToArray(), new[] { user });
            handler.Send(new SendArgs(handler.Items, handler.Users), null);
            return handler;
        }
    }
}
