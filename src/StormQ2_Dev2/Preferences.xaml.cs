/*
 * Lets the user pick a default rainfall distribution and a site location, and keeps both in the
 * application settings. The constructor turns the saved distribution name into a combo box
 * position and draws a pin at any saved coordinates. A location can come from an address typed
 * into the search box, geocoded by the Bing Maps REST Locations service, or from a double-click on
 * the map. Every path writes latitude and longitude as formatted strings into the shared settings
 * and then places the pin with SetPushpin, and closing the window saves those settings. The small
 * notifying classes that follow are bindable items and containers of item lists, each with a name
 * and a selection flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Maps.MapControl.WPF;
using System.Net;
using System.Xml;
using StormQ2_Dev2;
using StormQ2_Dev2.Properties;
using System.IO;


namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : Window
    {
        /// <summary>
        /// Runs InitializeComponent first, because the combo box and map fields it fills in do not
        /// exist until the XAML has been loaded.
        /// </summary>
        public Preferences()
        {
            this.InitializeComponent();
            // Maps the stored distribution name to a fixed combo position, so the order of these
            // cases must match the order of the combo items. A name that matches no case, such as
            // an empty string, leaves the selection at whatever the XAML set.
            switch (StormQ2_Dev2.Properties.Settings.Default.DistributionType)
            {
                // A stored "NRCS Type I" selects the first item, index 0; each later case moves
                // one position down.
                case "NRCS Type I": comboDistributionType.SelectedIndex = 0;
                    break;
                case "NRCS Type IA":
                    comboDistributionType.SelectedIndex = 1;
                    break;
                case "NRCS Type II":
                    comboDistributionType.SelectedIndex = 2;
                    break;
                case "NRCS Type III":
                    comboDistributionType.SelectedIndex = 3;
                    break;
                case "NOAA A":
                    comboDistributionType.SelectedIndex = 4;
                    break;
                case "NOAA B":
                    comboDistributionType.SelectedIndex = 5;
                    break;
                case "NOAA C":
                    comboDistributionType.SelectedIndex = 6;
                    break;
                case "NOAA D":
                    comboDistributionType.SelectedIndex = 7;
                    break;
                case "NRCS NEH-2015":
                    comboDistributionType.SelectedIndex = 8;
                    break;
                case "User Defined":
                    // "User Defined" is the last mapped entry, at index 9, ten entries in all.
                    comboDistributionType.SelectedIndex = 9;
                    break;
            }

            // Both coordinates must be present before a pin is drawn; with either one null the map
            // opens without a pin.
            if (StormQ2_Dev2.Properties.Settings.Default.Longitude != null && StormQ2_Dev2.Properties.Settings.Default.Latitude != null)
            {
                this.SetPushpin();
            }
        }
        #region Window Events
        /// <summary>
        /// Saves on close, so coordinates picked on the map or found by address persist to the next
        /// run.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            StormQ2_Dev2.Properties.Settings.Default.Save();
            Window window = (Window)sender;

            // Hands focus back to the owning window when there is one; a preferences window opened
            // without an owner just closes.
            if (window.Owner != null)
            {
                window.Owner.Activate();
            }
        }
        #endregion
        #region Map Functions and Event Handlers
        /// <summary>
        /// Only the Return key starts a search; other keys just edit the address text.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Geocodes the typed address, then reads the reply and moves the pin. The search
                // blocks the UI thread until the web request returns. The returned Location is not
                // used here, because the useful result is the change to the settings and the pin.
                this.FindAndDisplayNearbyPOI(this.Geocode(this.txt_address.Text));
            }
        }

        /// <summary>
        /// Reads a geocode XML reply and, when it holds a location, stores its coordinates in the
        /// settings and redraws the pin. A null document, a reply with no Location, or a Location
        /// with no Display point throws inside the try, so the method returns null and leaves the
        /// settings unchanged.
        /// </summary>
        private Location FindAndDisplayNearbyPOI(XmlDocument xmlDoc)
        {
            try
            {
                Location res = new Location();
                //Create namespace manager
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                // The REST reply puts every element in this namespace, so each XPath query below
                // uses the "rest" prefix bound here.
                nsmgr.AddNamespace("rest", "http://schemas.microsoft.com/search/local/ws/rest/v1");
                
                //Get the location nodes
                XmlNodeList bestViewNodes = xmlDoc.SelectNodes("//rest:Location", nsmgr);

                // An empty reply skips the update. Otherwise the first Location is used, and the
                // XPath picks GeocodePoint elements whose UsageType child is 'Display', climbing
                // from UsageType back to its parent point.
                if (bestViewNodes.Count != 0)
                {
                    //Get the display geocode points of the first location
                    XmlNodeList locationNodes = bestViewNodes[0].SelectNodes(".//rest:GeocodePoint/rest:UsageType[.='Display']/parent::node()", nsmgr);

                    //Extract geo-code
                    string lat = locationNodes[0].SelectSingleNode(".//rest:Latitude", nsmgr).InnerText;
                    // The service writes numbers with a dot, so the coordinate text is parsed with
                    // the invariant culture.
                    string lon = locationNodes[0].SelectSingleNode(".//rest:Longitude", nsmgr).InnerText;
                    // Rounds to four decimals and formats with the current culture. For example,
                    // "47.60970001" becomes "47.6097", the same shape the double-click handler
                    // stores, and SetPushpin parses it back with the current culture.
                    StormQ2_Dev2.Properties.Settings.Default.Longitude = Convert.ToDouble(lon, System.Globalization.CultureInfo.InvariantCulture).ToString("0.0000");
                    StormQ2_Dev2.Properties.Settings.Default.Latitude = Convert.ToDouble(lat, System.Globalization.CultureInfo.InvariantCulture).ToString("0.0000");
                    // Both values were just assigned, so this check holds here; the pin moves to
                    // the geocoded point.
                    if (StormQ2_Dev2.Properties.Settings.Default.Longitude != null && StormQ2_Dev2.Properties.Settings.Default.Latitude != null)
                    {
                        this.SetPushpin();
                    }
                }

                // Reached when the reply held no Location, and after a successful update.
                return res;
            }
            catch (Exception)
            {
                // Any failure while parsing the reply ends in a null result, with no message to
                // the user.
                return null;
            }
        }

        /// <summary>
        /// Centers the map and shows the pin at the coordinates in the settings. It is the one
        /// place the stored strings turn back into a map location.
        /// </summary>
        private void SetPushpin()
        {
            try
            {
                // Parses with the current culture, matching how the stored strings were formatted.
                // Text that does not parse throws, and the catch leaves the map as it was.
                Location point = new Location(Convert.ToDouble(StormQ2_Dev2.Properties.Settings.Default.Latitude), Convert.ToDouble(StormQ2_Dev2.Properties.Settings.Default.Longitude));
                // Centers the map before the pin is shown, so a pin far from the current view
                // still comes into sight.
                this.myMap.Center = point;
                //Sets the location of the pushpin
                this.myPushPin.Visibility = Visibility.Visible;
                this.myPushPin.Location = point;
            }
            catch (Exception)
            {
                // A bad stored coordinate is ignored without notice, and the pin keeps its
                // previous state.
                return;
            }

        }

        /**
         * A Geocode request is a URL that sends an address or location query to the Bing Maps service.
         * The geocode response contains the longitude and latitude of the location,
         * a display name, confidence factor, and other useful information.
         * The response can be in XML or JSON and the request takes one of the two following formats:
         * http://dev.virtualearth.net/REST/v1/Locations/QUERY?output=output&key=BingMapsKey
         * http://dev.virtualearth.net/REST/v1/Locations?countryRegion=CountryRegion&adminDistrict=AdminDistrict&locality=Locality&postalCode=PostalCode&addressLine=AddressLine&userLocation=userLat,userLon&userIp=IPAddress&usermapView=bbox&includeNeighborhood=IncludeNeighborhood&maxResults=MaxResults&key=BingMapsKey
         */
        public XmlDocument Geocode(string addressQuery)
        {
            // The key is sent as a query parameter on every geocode request.
            string key = "YOUR_BING_MAPS_KEY";

            //Construct the URI 
            string requestUri = "http://dev.virtualearth.net/REST/v1/Locations/" + addressQuery + "?o=xml&key=" + key;

            // Builds the request by adding the raw address text to the Locations path, asks for
            // XML output with o=xml, and passes the URL on to be fetched. The return value is null
            // when the request fails.
            return this.GetXmlResponse(requestUri);

        }

        /// <summary>
        /// Sends a GET request and loads the body as XML. Any error (network, HTTP status, or XML
        /// that does not parse) ends in a null return instead of an exception.
        /// </summary>
        private XmlDocument GetXmlResponse(string requestURL)
        {
            HttpWebRequest request = WebRequest.Create(requestURL) as HttpWebRequest;
            try
            {
                // The using block disposes the response, and with it the response stream, once the
                // XML has been read or an exception leaves the block.
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    // A reply with any status other than 200 is turned into an exception, which
                    // the catch below turns into null.
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new Exception(String.Format(
                        "Server error (HTTP {0}: {1}).",
                        response.StatusCode,
                        response.StatusDescription));
                    // Loads straight from the response stream, so the XML is parsed while the
                    // response is still open.
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(response.GetResponseStream());
                    return xmlDoc;
                }
            }
            catch (Exception)
            {
                // A null here makes FindAndDisplayNearbyPOI fail in its own try block, so a failed
                // lookup changes nothing.
                return null;
            }
        }

        /// <summary>
        /// On Return or Tab, redraws the pin from whatever coordinates the settings hold at that
        /// moment. An edit that has already reached the settings then shows on the map.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                // Skips the redraw until both coordinates exist; SetPushpin itself ignores values
                // that do not parse.
                if (StormQ2_Dev2.Properties.Settings.Default.Longitude != null && StormQ2_Dev2.Properties.Settings.Default.Latitude != null)
                {
                    this.SetPushpin();
                }
            } 
        }

        /// <summary>
        /// Same Return or Tab rule as TextBox_KeyUp, for a second text box, so editing either
        /// coordinate can move the pin.
        /// </summary>
        private void TextBox_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                if (StormQ2_Dev2.Properties.Settings.Default.Longitude != null && StormQ2_Dev2.Properties.Settings.Default.Latitude != null)
                {
                    this.SetPushpin();
                }
            }
        }

        /// <summary>
        /// Each click raises the zoom level by two steps, for example from 10 to 12.
        /// </summary>
        private void buttomZoomIn_clicked(object sender, RoutedEventArgs e)
        {
            this.myMap.ZoomLevel += 2;
        }
        /// <summary>
        /// Lowers the zoom level by two steps per click, the reverse of the zoom-in button.
        /// </summary>
        private void buttonZoomOut_clicked(object sender, RoutedEventArgs e)
        {
            this.myMap.ZoomLevel -= 2;
        }
        /// <summary>
        /// Runs when the map control cannot load. It tells the user and hides the map, so an empty
        /// map area is not left on screen.
        /// </summary>
        private void myMap_LoadingError(object sender, Microsoft.Maps.MapControl.WPF.LoadingErrorEventArgs e)
        {
            MessageBox.Show("An error occured loading the map. Is this computer connected to the internet?");
            // MyMap_Loaded shows the map again once it does load.
            this.myMap.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Makes the map visible once it has loaded, undoing a hide set by an earlier loading
        /// error.
        /// </summary>
        private void MyMap_Loaded(object sender, RoutedEventArgs e)
        {
            this.myMap.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Double-clicking picks a location directly. The pin moves under the cursor, and its
        /// coordinates are written to the settings without going through the geocoder.
        /// </summary>
        private void MapWithPushpins_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks the routed event handled, so it is not passed further along the event route.
            e.Handled = true;
            this.myMap.Focus();
            // The position is taken relative to the map, because ViewportPointToLocation expects
            // coordinates in the map's own viewport.
            Point mousePosition = e.GetPosition(this.myMap);
            // Converts the clicked pixel into a latitude and longitude at the current zoom and
            // center.
            Location pinLocation = this.myMap.ViewportPointToLocation(mousePosition);
            this.myMap.Center = pinLocation;
            this.myPushPin.Visibility = Visibility.Visible;
            this.myPushPin.Location = pinLocation;
            // "N4" keeps four decimals, for example -122.33 is stored as "-122.3300". Coordinates
            // stay below 1000 in magnitude, so no group separator appears, and SetPushpin can
            // parse the value back.
            StormQ2_Dev2.Properties.Settings.Default.Latitude = pinLocation.Latitude.ToString("N4");
            StormQ2_Dev2.Properties.Settings.Default.Longitude = pinLocation.Longitude.ToString("N4");
        }

        /// <summary>
        /// Switches to aerial imagery with labels turned on.
        /// </summary>
        private void satelliteCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.myMap.Mode = new AerialMode(true);
        }

        /// <summary>
        /// Goes back to the road map when the satellite box is cleared.
        /// </summary>
        private void satelliteCheckBox_unchecked(object sender, RoutedEventArgs e)
        {
            this.myMap.Mode = new RoadMode();
        }
        #endregion

        private void TabItem_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }

    /// <summary>
    /// A bindable list item with a display name and a selection flag, for lists of sub-components
    /// where each entry can be ticked.
    /// </summary>
    public class SubComponentListClass : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for ComponentName. Writing it directly skips the change notification, so
        /// code should set the property instead.
        /// </summary>
        private string componentName;
        private bool isselected = false;

        public string ComponentName
        {
            get { return componentName; }
            set
            {
                componentName = value;
                // Notifies listeners on every assignment, even when the new value equals the old
                // one.
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ComponentName"));
            }
        }

        /// <summary>
        /// The selection flag starts false, so new items begin unticked until something sets it.
        /// </summary>
        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        /// <summary>
        /// Raised by both setters with the name of the property that changed, so a binding can
        /// refresh just that value.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Pairs the list of rainfall entries with a list of sub-components. Both are public fields
    /// that stay null until some caller assigns collections to them.
    /// </summary>
    public class RainfallFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// An observable collection reports items being added or removed; changes inside an item
        /// come from that item's own PropertyChanged.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<rainfallListClass> rainfallStormList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the hydrograph entries and their sub-components, in the same layout as
    /// RainfallFormPrinting.
    /// </summary>
    public class HydrographFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<hydrographListClass> hydrographList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the TR55 entries and their sub-components; both fields start null.
    /// </summary>
    public class TR55FormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<TR55ListClass> TR55List;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the travel-time entries next to a sub-component list, in the same layout as the other
    /// printing holders.
    /// </summary>
    public class TravelTimeFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<travelTimeListClass> travelTimeList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the routed-hydrograph entries and their sub-components.
    /// </summary>
    public class RoutedHydrographFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<routedHydrographListClass> routedHydrographList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the energy-balance entries and their sub-components; the item type keeps its own
    /// selection flag.
    /// </summary>
    public class EnergyBalanceFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<energyBalanceListClass> EnergyBalanceList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the storage-elevation entries and their sub-components.
    /// </summary>
    public class StorageElevationFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<storageElevationListClass> StorageElevationList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the hydrograph-combination entries and their sub-components.
    /// </summary>
    public class HydrographCombinationFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<hydrographCombinationListClass> HydrographCombinationList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the modified-rational entries and their sub-components.
    /// </summary>
    public class ModifiedRationalFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<modifiedRationalListClass> ModifiedRationalList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the circular-pipe entries and their sub-components.
    /// </summary>
    public class CircularPipeFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<circularPipeListClass> CircularPipeList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the swale-design entries and their sub-components.
    /// </summary>
    public class SwaleDesignFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<swaleDesignListClass> SwaleDesignList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the outlet-structure entries and their sub-components.
    /// </summary>
    public class OutletStructureFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<outletStructureListClass> OutletStructureList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the reservoir-routing entries and their sub-components.
    /// </summary>
    public class ReservoirRoutingFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<reservoirRoutingListClass> ReservoirRoutingList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the peak-discharge entries and their sub-components.
    /// </summary>
    public class PeakDischargeFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<peakDischargeListClass> PeakDischargeList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the curve-number-weighting entries and their sub-components.
    /// </summary>
    public class CurveNumberWeightingFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<curveNumberWeightingListClass> CurveNumberWeightingList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// Holds the volume-estimation entries and their sub-components, the last of these printing
    /// holders.
    /// </summary>
    public class VolumeEstimationFormPrinting : System.ComponentModel.INotifyPropertyChanged
    {

        public System.Collections.ObjectModel.ObservableCollection<volumeEstimationListClass> VolumeEstimationList;
        public System.Collections.ObjectModel.ObservableCollection<SubComponentListClass> ComponentList;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    }

    /// <summary>
    /// A rainfall entry that can be bound: a name and a selection flag, each raising
    /// PropertyChanged when set through its property.
    /// </summary>
    public class rainfallListClass : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The field is public, so code can write it directly, but only writes through
        /// DistributionName notify a bound view.
        /// </summary>
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                // Fires on every set, even when the value is unchanged, so bound views refresh
                // each time.
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A hydrograph entry with the same name-and-flag shape and the same notification rules as
    /// rainfallListClass.
    /// </summary>
    public class hydrographListClass : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A direct write to this public field bypasses the notification in the DistributionName
        /// setter.
        /// </summary>
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A TR55 entry; setting either property through its setter raises PropertyChanged with that
    /// property's name.
    /// </summary>
    public class TR55ListClass : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A direct write to this public field bypasses the notification in the DistributionName
        /// setter.
        /// </summary>
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A travel-time entry with a name and a selection flag that starts false.
    /// </summary>
    public class travelTimeListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A routed-hydrograph entry; notifications carry "DistributionName" or "IsSelected" so a
    /// binding can refresh only that value.
    /// </summary>
    public class routedHydrographListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// An energy-balance entry with a bindable name and selection flag.
    /// </summary>
    public class energyBalanceListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A storage-elevation entry; its name field is public, so only writes through the property are
    /// announced.
    /// </summary>
    public class storageElevationListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A hydrograph-combination entry with the same notifying name and selection flag.
    /// </summary>
    public class hydrographCombinationListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A modified-rational entry; each setter fires its event whenever it runs.
    /// </summary>
    public class modifiedRationalListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A circular-pipe entry with a bindable name and a selection flag that starts unticked.
    /// </summary>
    public class circularPipeListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A swale-design entry with the same two notifying properties.
    /// </summary>
    public class swaleDesignListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// An outlet-structure entry; a direct write to distributionName skips the change event.
    /// </summary>
    public class outletStructureListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A reservoir-routing entry with a bindable name and selection flag.
    /// </summary>
    public class reservoirRoutingListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A peak-discharge entry; the selection flag starts false and is announced on each set.
    /// </summary>
    public class peakDischargeListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A curve-number-weighting entry with the same notifying name and selection flag.
    /// </summary>
    public class curveNumberWeightingListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A volume-estimation entry, the last item type here, with the same notifying name and
    /// selection flag.
    /// </summary>
    public class volumeEstimationListClass : System.ComponentModel.INotifyPropertyChanged
    {
        public string distributionName;
        private bool isselected = false;

        public string DistributionName
        {
            get { return distributionName; }
            set
            {
                distributionName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DistributionName"));
            }
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            }
        }
        /// <summary>
        /// Stays null until a listener subscribes, which is why each setter checks for null before
        /// raising it.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
