/*
 * Gives the toolbar one image list shared by all callers, built on first use, with a 16 by 16
 * image for each index constant below.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELDEBEX.Client.Icon
{
    /// <summary>
    /// The images of the toolbar buttons. The art is missing: each image is a blank placeholder.
    /// </summary>
    public static class ControlIconList
    {
        public const int Adobe = 0;
        public const int Comment = 1;
        public const int Process = 2;
        public const int ExtraLargeIcon = 3;
        public const int LargeIcon = 4;
        public const int MediumIcon = 5;
        public const int SmallIcon = 6;
        public const int List = 7;
        public const int Detail = 8;
        public const int Tiles = 9;
        public const int Content = 10;

        private static ImageList s_imageList;

        public static ImageList ImageList
        {
            get
            {
                if (s_imageList == null)
                {
                    s_imageList = new ImageList { ImageSize = new Size(16, 16) };
                    // The bound follows the last constant, Content (10), so eleven images are
                    // added for indices 0 to 10; a new constant after Content needs this bound
                    // moved to it.
                    for (var i = 0; i <= Content; i++)
                    {
                        s_imageList.Images.Add(new Bitmap(16, 16));
                    }
                }

                return s_imageList;
            }
        }
    }
}
