/*
 * Checks two library helpers against real files. The MHT helper must give back an HTML body
 * exactly and write a separate file on each save. MergeToPdf must combine a PDF and two images
 * into one PDF in input order. Each test runs inside a TestEnvironment and uses folders taken from
 * Global.Global paths.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PELDEBEX.Library.Image;
using PELDEBEX.Utils.Mail;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace PELDEBEX.Client.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void MhtFilesGiveBackTheExactTextAndEachSaveIsANewFile()
        {
            using (var env = new TestEnvironment())
            {
                var folder = Global.Global.CommentCachePath;
                // The body mixes non-ASCII text, a quoted word, CRLF and bare LF line breaks and
                // an equals sign, so an exact round trip shows that encoding and line breaks come
                // back unchanged.
                var html = "<p>Grüße – 日本語 € \"quoted\"</p>\r\nsecond line\nthird = line";

                var first = MhtUtils.ConvertHtmlBodyToMhtFile(html, folder);
                var second = MhtUtils.ConvertHtmlBodyToMhtFile(html, folder);

                // Two saves of identical content must return different paths, and the count of 2
                // files shows that neither save overwrote the other.
                Assert.NotEqual(first, second);
                Assert.Equal(2, Directory.GetFiles(folder, "*.mht").Length);
                Assert.Equal(html, MhtUtils.GetHtmlBodyFromMhtFile(first, Global.Global.TempPath));
                Assert.Equal(html, MhtUtils.GetHtmlBodyFromMhtFile(second, Global.Global.TempPath));
                // Reading a path that was never written gives null instead of throwing.
                Assert.Null(MhtUtils.GetHtmlBodyFromMhtFile(Path.Combine(folder, "deleted.mht"), Global.Global.TempPath));
            }
        }

        [Fact]
        public void MergeToPdfGivesEveryPageOfAPdfThenOnePagePerImageAndLeavesOnlyTheResult()
        {
            using (var env = new TestEnvironment())
            {
                var pdf = Path.Combine(env.ScanFolder, "three.pdf");
                using (var document = new PdfDocument())
                {
                    // Adds three blank pages, whose widths are asserted below as 595 points each.
                    Enumerable.Range(0, 3).ToList().ForEach(i => document.AddPage());
                    document.Save(pdf);
                }

                var jpeg = env.AddImage("photo.jpeg", 40, 30);
                var bmp = Path.Combine(env.ScanFolder, "drawing.bmp");
                // The 80x60 bitmap is twice the 40x30 JPEG, so the last page must be twice as wide
                // as the fourth; each image page is sized from its image.
                using (var bitmap = new Bitmap(80, 60))
                {
                    bitmap.Save(bmp, ImageFormat.Bmp);
                }

                var temp = Path.Combine(Global.Global.TempPath, "merge");
                var merged = ImageUtils.MergeToPdf(new[] { pdf, jpeg, bmp }, temp);

                // The merge folder must hold only the merged file, so any files the merge writes
                // there along the way are expected to be gone.
                Assert.Equal(new[] { merged }, Directory.GetFiles(temp));
                using (var result = PdfReader.Open(merged, PdfDocumentOpenMode.Import))
                {
                    // Three pages from the PDF plus one page per image gives 5.
                    Assert.Equal(5, result.PageCount);
                    var widths = result.Pages.Cast<PdfPage>().Select(p => (int)p.Width.Point).ToArray();
                    Assert.Equal(new[] { 595, 595, 595 }, widths.Take(3));
                    Assert.Equal(widths[3] * 2, widths[4]);
                }
            }
        }
    }
}
