using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace PELDEBEX.Library.Image
{
    /// <summary>
    /// Image helpers: merging scans (PDF documents and images) into one PDF document.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// Merges the files into a new PDF file in <paramref name="tempFolder"/>: a PDF gives all its pages,
        /// an image one page sized to the image (a multi-page TIFF one page per frame).
        /// </summary>
        /// <returns>The path of the new PDF file.</returns>
        public static string MergeToPdf(IList<string> files, string tempFolder)
        {
            Directory.CreateDirectory(tempFolder);
            var tempFiles = new List<string>();
            try
            {
                // Compressed content streams get a bad checksum under Mono: they are written uncompressed.
                using (var document = new PdfDocument { Options = { CompressContentStreams = false } })
                {
                    foreach (var file in files)
                    {
                        try
                        {
                            AddPages(document, file, tempFolder, tempFiles);
                        }
                        catch (Exception e)
                        {
                            throw new InvalidDataException(string.Format("Cannot read '{0}': {1}", file, e.Message), e);
                        }
                    }

                    var output = Path.Combine(tempFolder, Guid.NewGuid().ToString("N") + ".pdf");
                    document.Save(output);
                    return output;
                }
            }
            finally
            {
                tempFiles.ForEach(File.Delete);
            }
        }

        private static void AddPages(PdfDocument document, string file, string tempFolder, List<string> tempFiles)
        {
            var extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension == ".pdf")
            {
                using (var source = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                {
                    foreach (var page in source.Pages)
                    {
                        document.AddPage(page);
                    }
                }

                return;
            }

            // PDFsharp reads JPEG and PNG itself; other images (and what it cannot read) go through PNG files.
            if (extension == ".jpg" || extension == ".jpeg" || extension == ".png")
            {
                try
                {
                    AddImagePage(document, file);
                    return;
                }
                catch (Exception)
                {
                }
            }

            using (var image = System.Drawing.Image.FromFile(file))
            {
                var frames = image.RawFormat.Equals(ImageFormat.Tiff) ? image.GetFrameCount(FrameDimension.Page) : 1;
                for (var i = 0; i < frames; i++)
                {
                    if (frames > 1)
                    {
                        image.SelectActiveFrame(FrameDimension.Page, i);
                    }

                    var png = Path.Combine(tempFolder, Guid.NewGuid().ToString("N") + ".png");
                    tempFiles.Add(png);
                    using (var frame = new Bitmap(image))
                    {
                        if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                        {
                            frame.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        }

                        frame.Save(png, ImageFormat.Png);
                    }

                    AddImagePage(document, png);
                }
            }
        }

        private static void AddImagePage(PdfDocument document, string file)
        {
            using (var image = XImage.FromFile(file))
            {
                var page = document.AddPage();
                page.Width = XUnit.FromPoint(image.PointWidth);
                page.Height = XUnit.FromPoint(image.PointHeight);
                using (var graphics = XGraphics.FromPdfPage(page))
                {
                    graphics.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
                }
            }
        }
    }
}
