/*
 * Converts bitmaps from System.Drawing or WPF into a BitmapImage by encoding them into an
 * in-memory stream and letting the BitmapImage decode that stream.
 */
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace EasyPay.Tool
{
    public static class BitmapTool
    {
        /// <summary>
        /// BitmapSource 转 BitmapImage
        /// </summary>
        public static BitmapImage BitmapSource2BitmapImage(BitmapSource bitmapSource)
        {
            // Re-encoding as JPEG is lossy and drops any transparency in the source.
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            var memoryStream = new MemoryStream();
            BitmapImage bImg = new BitmapImage();

            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(memoryStream);

            // After Save the stream sits at its end, and BitmapImage reads from the current
            // position, so it must be rewound first.
            memoryStream.Position = 0;
            bImg.BeginInit();
            bImg.StreamSource = memoryStream;
            bImg.EndInit();

            return bImg;
        }

        /// <summary>
        /// Bitmap图片转成可用于wpf的BitmapImage图片
        /// </summary>
        /// <param name="bmp">转换的Bitmap图片</param>
        /// <returns>转换之后的BitmapImage图片</returns>
        public static BitmapImage ToBitmapImage(this Bitmap bmp)
        {
            var ms = new MemoryStream();
            // PNG keeps transparency and is lossless, unlike the JPEG path above.
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = ms;
            image.EndInit();
            return image;
        }
    }
}
