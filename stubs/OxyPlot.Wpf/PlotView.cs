// Stand-in for OxyPlot.Wpf, which no registry here serves. A renderer is not rebuilt:
// PlotView holds the PlotModel it is given, and PngExporter returns a bitmap of the asked
// size filled with the background colour.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    public class PlotView : Control
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(PlotModel), typeof(PlotView));

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }
    }

    public class PngExporter
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public OxyColor Background { get; set; }

        public BitmapSource ExportToBitmap(PlotModel model)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                Color c = Color.FromArgb(Background.A, Background.R, Background.G, Background.B);
                dc.DrawRectangle(new SolidColorBrush(c), null, new Rect(0, 0, Width, Height));
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(Width, Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
    }
}
