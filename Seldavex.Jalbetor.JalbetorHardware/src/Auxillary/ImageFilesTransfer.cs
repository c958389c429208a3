using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    internal class ImageFilesTransfer : IImageFilesTransfer
    {
        /// <summary>
        /// Logos are supported, while symbol transfer below throws.
        /// </summary>
        public bool CanTransferPrintLogo { get { return true; } }


        public IFileHandler FileStorage { get; set; }

        /// <summary>
        /// FileStorage must be assigned before this call, because the result is written through it.
        /// </summary>
        public void TransferPrintLogo(Stream imageStream)
        {
            const int width = 576;
            const int height = 96;

            using (var image = Image.FromStream(imageStream))
            using (var newBitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            using (var newGdiBitmap = new Bitmap(width, height, PixelFormat.Format1bppIndexed))
            using (var newGraphics = Graphics.FromImage(newBitmap))
            using (var memStream = new MemoryStream())
            {
                float imageWidth = image.Width;
                float imageHeight = image.Height;

                // The image is scaled to fit 576x96 with its aspect ratio kept and drawn at the
                // top left on white. For example, 1152x96 gives a zoom of min(1, 0.5) = 0.5, which
                // draws it at 576x48.
                var zoomFactor = Math.Min(height/imageHeight, width/imageWidth);

                var rectangle = new Rectangle(0, 0, width, height);

                newGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                newGraphics.FillRectangle(Brushes.White, rectangle);
                newGraphics.DrawImage(image, 0, 0, imageWidth*zoomFactor, imageHeight*zoomFactor);

                var data = newGdiBitmap.LockBits(rectangle, ImageLockMode.WriteOnly, newGdiBitmap.PixelFormat);

                // Each 576-pixel row is 72 bytes, a multiple of 4, so the stride equals 72 and
                // 6912 bytes match what GetBitData returns.
                Marshal.Copy(GetBitData(newBitmap), 0, data.Scan0, data.Stride*height);

                newGdiBitmap.UnlockBits(data);
                newGdiBitmap.Save(memStream, ImageFormat.Bmp);

                memStream.Flush();
                memStream.Position = 0;

                FileStorage.SetFile("logo.bmp", memStream.ToArray());
            }
        }


        public bool CanTransferSymbols { get { return false; } }

        public void TransferSymbols(Stream imageStream)
        {
            throw new NotSupportedException("Transfer of AUD symbols is not supported by AD528");
        }

        /// <summary>
        /// Converts the 24-bit image to 1 bit per pixel, row by row. A pixel's bit is set when its
        /// luminance-weighted gray is above 127.
        /// </summary>
        static byte[] GetBitData(Bitmap bitmap)
        {
            var index = 0;
            var dataSize = bitmap.Height*bitmap.Width;


            var bitArray = new System.Collections.BitArray(dataSize);

            for (var y = 0; y < bitmap.Height; ++y)
                for (var x = 0; x < bitmap.Width; ++x)
                {
                    var pixel = bitmap.GetPixel(x, y);

                    var gray = (int) (pixel.R*0.3 + pixel.G*0.59 + pixel.B*0.11);


                    var byteInDoubleWordIndex = (uint) index/16;
                    // Subtraction binds before the mask, giving (7 - index) & 15. Pixels 0..7 go
                    // to bits 7..0 and pixels 8..15 go to bits 15..8.
                    var bitInByteIndex = 7 - index & 15;

                    // BitArray.CopyTo fills each byte from its lowest bit upward, so this reversal
                    // puts the leftmost pixel in a byte's high bit, as the 1bpp format expects.
                    var actualIndex = (int) ((byteInDoubleWordIndex << 4) | bitInByteIndex);


                    bitArray[actualIndex] = gray > 127;

                    index++;
                }


            var arrayData = new byte[dataSize/8];
            bitArray.CopyTo(arrayData, 0);

            return arrayData;
        }
    }
}
