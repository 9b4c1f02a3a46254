using System;
using PELDEBEX.Library.Image;
using PELDEBEX.Library.FormLibrary;

using THB;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Workstation.ScanStation
{
	class SaveArgs : EventArgs
	{
        public THBImageEdit ImgEdit;
        public thbImgFormat ImgFormat;
        public string       SaveTo;
	}

	/// <summary>
	/// Saves an image on the worker thread in three reported steps. It changes the image in place
	/// to suit the target format, writes it to SaveTo, then disposes it. Any exception from the
	/// image calls leaves _Run uncaught, so true is the only value returned.
	/// </summary>
	class SaveWorker : AsyncWorker<SaveArgs, bool>
	{
		protected override bool _Run(SaveArgs param)
		{
            OnWorkerProgress(1,3,LanguageService.GetString("Progress.Scan.08"));
            // Runs before SavePictureToFile because these conversions change the pixels that get
            // written. The caller's ImgEdit is changed too.
            PrepareSaveOptions(ref param.ImgEdit, param.ImgFormat);

            OnWorkerProgress(2, 3, LanguageService.GetString("Progress.Scan.06"));
            param.ImgEdit.SavePictureToFile(param.SaveTo, param.ImgFormat);

            OnWorkerProgress(3, 3, LanguageService.GetString("Progress.Scan.07"));
            // The worker owns the image from here on. The caller must not use ImgEdit after the
            // save completes.
            param.ImgEdit.Dispose();
            return true;
		}

		private static void PrepareSaveOptions(ref THBImageEdit ie, thbImgFormat imgform)
		{
            if (imgform == thbImgFormat.imgJPEG)
            {
                // 1-bit images become 8-bit grayscale JPEG. Every other depth becomes 24-bit
                // colour with error-diffusion dithering.
                if (ie.GetBitsPerPixel() == thbBitsPerPixel.bpp1)	// Convert black/white to grayscale 8-Bit
                {
                    ie.Color.Grayscale8Bit();
                    ie.FileFormatSettings.SetJPGGrayscale(true);
                }
                else
                {
                    ie.Color.ConvertToBPP(thbBitsPerPixel.bpp24, thbDither.diErrorDiffusion, true);
                    ie.FileFormatSettings.SetJPGGrayscale(false);
                }
                // some defaults since massive differences in file format occur
                ie.FileFormatSettings.SetJPGProgressive(Scan.JPEGProgressive);
                ie.FileFormatSettings.SetJPGQuality(Scan.JPEGQuality);
            }
            else if (imgform == thbImgFormat.imgBMP)
            {
                ie.FileFormatSettings.SetBMPUseRLE(true);
            }
            else if (imgform == thbImgFormat.imgPNG)
            {
                // 1-bit and 8-bit images keep an indexed palette. Every other depth is written as
                // RGB.
                if (ie.GetBitsPerPixel() == thbBitsPerPixel.bpp1)
                {
                    ie.FileFormatSettings.SetPNGColType(thbPNGColType.pngcIndexedColor);
                }
                else if (ie.GetBitsPerPixel() == thbBitsPerPixel.bpp8)
                {
                    ie.FileFormatSettings.SetPNGColType(thbPNGColType.pngcIndexedColor);
                }
                else
                {
                    ie.FileFormatSettings.SetPNGColType(thbPNGColType.pngcRGBColor);
                }
                ie.FileFormatSettings.SetPNGInterlace(thbPNGInterlace.pniNoInterlace);
            }
            else if (imgform == thbImgFormat.imgPCX)
			{
            }
            else if (imgform == thbImgFormat.imgTIFF)
            {
                // All TIFF depths use PackBits. Only the 1-bit case may change pixels.
                if (ie.GetBitsPerPixel() == thbBitsPerPixel.bpp1)	// Black/white
                {
                    ie.FileFormatSettings.SetTIFFCompression(thbTIFFCompression.tiffPackBits);
                    // Ensure the the first of the both colors available is white
                    // THBImage-2008.NET Library does not ensure this for TIFF (THB Library: v2007: an image with white and black has the same result regardless of first color*)
                    // Otherwise, viewers like Vista-Image-Management check first color index! (other viewers might make it right)
                    if (!ie.Palette.IsLightColFirstAndDarkColSecond)
                    {
                        // Swapping the palette and inverting the pixels together keep the visible
                        // picture the same while putting the light colour first.
                        ie.Palette.ToWhiteBlack();
                        ie.ImageProcessing.Invert();
                    }
                }
                else if (ie.GetBitsPerPixel() == thbBitsPerPixel.bpp8)	// Grayscale
                {
                    ie.FileFormatSettings.SetTIFFCompression(thbTIFFCompression.tiffPackBits);
                }
                else
                {
                    ie.FileFormatSettings.SetTIFFCompression(thbTIFFCompression.tiffPackBits);
                    // some defaults since massive differences in file format occur
                    ie.FileFormatSettings.SetJPGQuality(Scan.JPEGQuality);
                }
            }
            else if (imgform == thbImgFormat.imgGIF)
            {
            }
            else if (imgform == thbImgFormat.imgPSD)
            {
            }
            else if (imgform == thbImgFormat.imgJaiz_JaiZip)
            {
                // Each Jaiz format forces a fixed depth: 1-bit here, 8-bit grayscale for WtbZip,
                // 24-bit for HicZip.
                ie.Color.ConvertToBPP(thbBitsPerPixel.bpp1, thbDither.diErrorDiffusion, true);
            }
            else if (imgform == thbImgFormat.imgJaiz_WtbZip)
            {
                ie.Color.Grayscale8Bit();
            }
            else if (imgform == thbImgFormat.imgJaiz_HicZip)
            {
                ie.Color.ConvertToBPP(thbBitsPerPixel.bpp24, thbDither.diErrorDiffusion, true);
            }
            else if (imgform == thbImgFormat.imgGFS)
            {
                // Convert image to indexed 256 colors, which is the only supported format
                ie.Color.ConvertToBPP(thbBitsPerPixel.bpp8, thbDither.diErrorDiffusion, true);
                // Comment
                THBArrayString comi = THBWrapper.ConvertString(new string[] { "Created by PELDEBEX" });
                // LZW compression with the comment text, no transparent colour (-1), loop count 0
                // and image number 1.
                ie.FileFormatSettings.GIFSettings(
                    thbGIFCompression.gifcLZW,
                    comi,	//file or from string
                    -1,	//Color for transparency, -1 disables transparency
                    100,
                    0,	//loop count is not used for single images
                    0,	//left of image
                    0,	//top of image
                    1,	//image number for images which are gifs
                    false	//picture comments
                );
            }
        }
    }
}
