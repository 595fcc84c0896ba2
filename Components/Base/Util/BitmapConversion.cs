/*
 * Converts a GDI+ Bitmap into a WPF BitmapImage by encoding it as PNG into a memory stream and
 * decoding it from there.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Components.Base.Util
{
    /// <summary>
    ///  Util functions converting Localization Resources images into System.Windows Media
    /// </summary>
    public static class BitmapConversion
    {
        public static BitmapImage ToBitmapImage(this Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad makes EndInit read the whole stream, so the image stays usable after the
                // using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        } 
    }
}
