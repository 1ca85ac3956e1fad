using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Shared helpers for the windows. Plots are stored on the project classes as image strings
    /// that the report's AddImage takes: "base64:" followed by the PNG bytes in Base64.
    /// </summary>
    public static class SQ2GlobalMethods
    {
        public static string ReturnBase64String(BitmapSource bitmap)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                return "base64:" + Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string ReturnBase64String(System.Drawing.Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return "base64:" + Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
