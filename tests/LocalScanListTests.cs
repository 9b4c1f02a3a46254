/*
 * Exercises ScanDao, which keeps the list of local scans in one file under the data folder. Each
 * check reads through a new ScanDao on the same path, so the assertions pass only if the state
 * reached the file and was not just held by the instance that saved it.
 */
using System;
using System.IO;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Workstation.ScanStation;
using PELDEBEX.Utils.Mail;
using Xunit;

namespace PELDEBEX.Client.Tests
{
    public class LocalScanListTests
    {
        /// <summary>
        /// Every ScanDao in these tests points at this one list file.
        /// </summary>
        private static string ListFile => Path.Combine(Global.Global.DataPath, LocalDBNames.ScanFolder);

        [Fact]
        public void ScanDaoSavesUpdatesAndDeletesItemsAndDeletesItsFileWhenEmpty()
        {
            using (var env = new TestEnvironment())
            {
                var a = env.AddImage("a.jpeg");
                var b = env.AddImage("b.jpeg");
                var dao = new ScanDao(ListFile);
                dao.saveOrUpdate(new LocalScanItem(a) { BinaryItemId = Guid.NewGuid() });
                dao.saveOrUpdate(new LocalScanItem(b));
                var updated = Guid.NewGuid();
                // Saving again for the same path replaces the earlier entry, so the reload sees
                // the newer BinaryItemId.
                dao.saveOrUpdate(new LocalScanItem(a) { BinaryItemId = updated });

                var read = new ScanDao(ListFile);
                Assert.Equal(updated, read.load(a).BinaryItemId);
                // A path that was never saved loads as null.
                Assert.Null(read.load(Path.Combine(env.ScanFolder, "other.jpeg")));

                read.delete(a);
                Assert.Null(new ScanDao(ListFile).load(a));
                Assert.NotNull(new ScanDao(ListFile).load(b));

                // Deleting the last entry removes the list file itself. A later load still returns
                // null instead of failing on the missing file.
                read.delete(b);
                Assert.False(File.Exists(ListFile));
                Assert.Null(new ScanDao(ListFile).load(b));
            }
        }

        [Fact]
        public void ExpiryReadBackByANewScanDaoFollowsChangesOfTheScanAndCommentFiles()
        {
            using (var env = new TestEnvironment())
            {
                var scan = env.AddImage("a.jpeg");
                var comment = MhtUtils.ConvertHtmlBodyToMhtFile("<p>Checked</p>", Global.Global.CommentCachePath);
                new ScanDao(ListFile).saveOrUpdate(new LocalScanItem(scan, comment));

                var unchanged = new ScanDao(ListFile).load(scan);
                Assert.False(unchanged.ScanFileExpired);
                Assert.False(unchanged.CommentFileExpired);
                Assert.Equal(comment, unchanged.CommentFilename);

                // Moving the scan's write time five minutes ahead makes it differ from the time
                // stored at save. That marks only the scan as expired, and the comment file is
                // then changed the same way.
                File.SetLastWriteTime(scan, DateTime.Now.AddMinutes(5));
                var scanChanged = new ScanDao(ListFile).load(scan);
                Assert.True(scanChanged.ScanFileExpired);
                Assert.False(scanChanged.CommentFileExpired);

                File.SetLastWriteTime(comment, DateTime.Now.AddMinutes(5));
                Assert.True(new ScanDao(ListFile).load(scan).CommentFileExpired);
            }
        }
    }
}
