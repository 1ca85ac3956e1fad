using System;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Shapes;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Lets the report add the plots stored as "base64:..." PNG strings (SQ2GlobalMethods) or an
    /// image file name, as MigraDoc's Section.AddImage(string) did.
    /// </summary>
    public static class ReportImages
    {
        static ReportImages()
        {
            if (ImageSource.ImageSourceImpl == null)
            {
                ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
            }
        }

        public static Image AddImage(this Section section, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.StartsWith("base64:"))
            {
                byte[] bytes = Convert.FromBase64String(name.Substring("base64:".Length));
                return section.AddImage(ImageSource.FromBinary(name, () => bytes));
            }
            return section.AddImage(ImageSource.FromFile(name));
        }
    }
}
