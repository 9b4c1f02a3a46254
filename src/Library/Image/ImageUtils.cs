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
        /// Merges the given files into a new PDF file in <paramref name="tempFolder"/>: a PDF gives all its pages,
        /// an image one page sized to the image (every frame of a multi-page TIFF one page each).
        /// </summary>
        /// <returns>The path of the new PDF file.</returns>
        public static string MergeToPdf(IList<string> files, string tempFolder)
        {
            Directory.CreateDirectory(tempFolder);
            var tempFiles = new List<string>();
            try
            {
                using (var document = new PdfDocument { Options = { CompressContentStreams = false } })
                {
                    foreach (var file in files)
                    {
                        try
                        {
                            if (string.Equals(Path.GetExtension(file), ".pdf", StringComparison.OrdinalIgnoreCase))
                            {
                                AddPdfPages(document, file);
                            }
                            else
                            {
                                AddImagePages(document, file, tempFolder, tempFiles);
                            }
                        }
                        catch (Exception e)
                        {
                            throw new InvalidDataException(string.Format("Cannot read '{0}': {1}", file, e.Message), e);
                        }
                    }

                    if (document.PageCount == 0)
                    {
                        throw new InvalidOperationException("There is no page to merge.");
                    }

                    var output = Path.Combine(tempFolder, Guid.NewGuid().ToString("N") + ".pdf");
                    document.Save(output);
                    return output;
                }
            }
            finally
            {
                foreach (var tempFile in tempFiles)
                {
                    File.Delete(tempFile);
                }
            }
        }

        private static void AddPdfPages(PdfDocument document, string file)
        {
            using (var source = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                foreach (var page in source.Pages)
                {
                    document.AddPage(page);
                }
            }
        }

        private static void AddImagePages(PdfDocument document, string file, string tempFolder, List<string> tempFiles)
        {
            var extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension == ".jpg" || extension == ".jpeg" || extension == ".png")
            {
                try
                {
                    AddImagePage(document, file);
                    return;
                }
                catch (Exception)
                {
                    // Not readable by PDFsharp itself: converted below.
                }
            }

            foreach (var png in ConvertToPng(file, tempFolder))
            {
                tempFiles.Add(png);
                AddImagePage(document, png);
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

        /// <summary>
        /// Writes each frame of the image (each page of a TIFF, the first frame otherwise) as a PNG file.
        /// </summary>
        private static IList<string> ConvertToPng(string file, string tempFolder)
        {
            var result = new List<string>();
            using (var image = System.Drawing.Image.FromFile(file))
            {
                var pages = image.FrameDimensionsList.Length > 0 && image.RawFormat.Equals(ImageFormat.Tiff)
                    ? image.GetFrameCount(FrameDimension.Page)
                    : 1;
                for (var i = 0; i < pages; i++)
                {
                    if (pages > 1)
                    {
                        image.SelectActiveFrame(FrameDimension.Page, i);
                    }

                    var png = Path.Combine(tempFolder, Guid.NewGuid().ToString("N") + ".png");
                    using (var frame = new Bitmap(image))
                    {
                        if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                        {
                            frame.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        }

                        frame.Save(png, ImageFormat.Png);
                    }

                    result.Add(png);
                }
            }

            return result;
        }
    }
}
