// Stand-in for the Bing Maps WPF control, which no registry here serves. A map service is not
// rebuilt: the Map holds its Center, ZoomLevel, Mode and Children (pushpins), and turns a
// point of the control into a Location around Center at ZoomLevel (Web Mercator, 256 px tiles).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    public abstract class MapMode { }

    public class AerialMode : MapMode
    {
        public AerialMode(bool labels) { }
    }

    public class RoadMode : MapMode { }

    public class LoadingErrorEventArgs : EventArgs { }

    public class Pushpin : Control
    {
        public Location Location { get; set; }
    }

    [ContentProperty("Children")]
    public class Map : Control
    {
        /// <summary>
        /// Only a light grey background is drawn here. No map tiles load, unlike Bing Maps, and
        /// children are laid out by this Grid rather than placed at their Pushpin Location.
        /// </summary>
        private readonly Grid host = new Grid { Background = Brushes.LightGray };

        public Map()
        {
            AddVisualChild(host);
            Center = new Location();
            ZoomLevel = 1;
            Mode = new RoadMode();
        }

        public UIElementCollection Children { get { return host.Children; } }
        public Location Center { get; set; }
        public double ZoomLevel { get; set; }
        public MapMode Mode { get; set; }
        public object CredentialsProvider { get; set; }

        /// <summary>
        /// This stub never raises LoadingError. Bing Maps raises it when the map cannot load, for
        /// example with invalid credentials.
        /// </summary>
        public event EventHandler<LoadingErrorEventArgs> LoadingError;

        public Location ViewportPointToLocation(Point viewportPoint)
        {
            double worldSize = 256 * Math.Pow(2, ZoomLevel);
            double sinLat = Math.Sin(Center.Latitude * Math.PI / 180);
            double cx = (Center.Longitude + 180) / 360 * worldSize;
            double cy = (0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI)) * worldSize;
            double x = cx + viewportPoint.X - ActualWidth / 2;
            double y = cy + viewportPoint.Y - ActualHeight / 2;
            double longitude = x / worldSize * 360 - 180;
            double latitude = 90 - 360 * Math.Atan(Math.Exp((y / worldSize - 0.5) * 2 * Math.PI)) / Math.PI;
            return new Location(latitude, longitude);
        }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index) { return host; }

        protected override Size MeasureOverride(Size constraint)
        {
            host.Measure(constraint);
            return host.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            host.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
