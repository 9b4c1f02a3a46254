/*
 * Shows one scan file, chosen through the "LoadScan" action or cleared by "UnLoadScan". A file
 * whose extension is in the image list is drawn zoomed in the picture box, and any other file is
 * shown by its name in the label. Both controls fill the panel, and only one of them is visible at
 * a time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Scan.Preview.EventArgs;

namespace PELDEBEX.Client.Framework.Modules
{
    /// <summary>
    /// Preview of a scan: images are shown scaled to fit, other files by their name.
    /// </summary>
    [Module("ScanViewer")]
    public class ScanViewer : BaseUserControl
    {
        /// <summary>
        /// These are matched against the lowercased extension, so entries stay lowercase with the
        /// dot; for example, "Page1.TIF" gives ".tif" and is shown as an image.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };

        private readonly PictureBox m_picture;
        private readonly Label m_lblFileName;

        public ScanViewer()
        {
            m_picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
            m_lblFileName = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(m_picture);
            Controls.Add(m_lblFileName);
        }

        /// <summary>
        /// The file shown, or null.
        /// </summary>
        public string FileName { get; private set; }

        public override object PerformAction(string action, object sender, EventArgs args)
        {
            if (action == "LoadScan")
            {
                LoadScan(((LoadScanEventArgs)args).FileName);
            }
            else if (action == "UnLoadScan")
            {
                LoadScan(null);
            }

            return null;
        }

        private void LoadScan(string fileName)
        {
            var old = m_picture.Image;
            // The old image is detached before it is disposed, so the picture box never paints a
            // disposed image.
            m_picture.Image = null;
            old?.Dispose();
            FileName = fileName;
            m_lblFileName.Text = string.Empty;

            var isImage = fileName != null && Array.IndexOf(ImageExtensions, Path.GetExtension(fileName).ToLowerInvariant()) >= 0;
            // If reading the file throws, FileName is already set and the picture box holds no
            // image.
            if (isImage)
            {
                // Read into memory so that the file stays free to move or delete.
                using (var image = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))))
                {
                    // The copy holds its own pixels, so it stays valid after the stream-backed
                    // image is disposed.
                    m_picture.Image = new Bitmap(image);
                }
            }
            else if (fileName != null)
            {
                m_lblFileName.Text = Path.GetFileName(fileName);
            }

            // With a null name neither branch runs, so the picture is hidden and the label shows
            // empty text.
            m_picture.Visible = isImage;
            m_lblFileName.Visible = !isImage;
        }
    }
}
