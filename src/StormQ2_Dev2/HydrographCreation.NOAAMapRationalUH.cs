/*
 * Fills the selected hydrograph's NOAA Atlas 14 depth table from a downloaded CSV, drives the Bing
 * Maps control and an address geocoder that sets the hydrograph's coordinates, and computes the
 * triangular/trapezoidal unit hydrograph. Nearly every step reads or writes
 * SQ2.UserProject.ListofHydrographs at listvHydrographs.SelectedIndex, so the list view selection
 * must point at a valid project entry before these methods run. Compute dispatches on the
 * hydrograph's Type string. ComputeRationalUH builds the unit hydrograph, resamples it to the
 * chosen rainfall distribution's step and convolves the two, then stores tables, peaks and PNG
 * plots on the hydrograph. Removing a hydrograph also deletes its entries from the project's
 * global hydrograph list and clears the result displays.
 */
using Microsoft.Maps.MapControl.WPF;
using StormQ2_Dev2.Utilities;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Net;
using System.Windows.Input;
using System.Collections.Generic;
using IO = System.IO;
using System.Linq.Expressions;
using System.IO;
using System.Resources;
using System.Windows.Controls.Primitives;
using OxyPlot.Wpf;
using OxyPlot;
using OxyPlot.Series;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for HydrographCreation.xaml
    /// </summary>
    public partial class HydrographCreation : Window
    {
        #region TR-55 methods
        //--------------------------------------TR-55-----------------------------------------------

        private void generateNOAAData(string latitudeIn, string LongitudeIn)
        {
            //Read in URL from NOAA 14 website
            string csvFile = "http://hdsc.nws.noaa.gov/cgi-bin/hdsc/new/fe_text_mean.csv?lat=" + latitudeIn + "&lon=" + LongitudeIn + "&type=pf&data=depth&units=english&series=pds";
            // GetCSV fetches the text at the query URL built from the two coordinate strings,
            // which are inserted exactly as given. A null result means the site could not be
            // reached, and then only the message in the else branch is shown.
            string csv = GetCSV(csvFile);
            if (csv != null)             //Checks to make sure that the NOAA website is accessible
            {
                //Checks to see if location in NOAA study area, and if so, continues.
                string[] csvStringSplitRaw = csv.Split(new string[] { "PRECIPITATION FREQUENCY ESTIMATES" }, StringSplitOptions.None);
                // The text is cut at the estimates header. When the part before it begins with
                // "result", the location is treated as outside the study area and nothing is
                // changed.
                if (csvStringSplitRaw[0].Substring(0, 6) == "result")
                {
                    MessageBox.Show("Longitude and latitude not within NOAA PFDs study area.  Please correct and try again.");
                    return;
                }
                //Clears existing data
                string[] split = csvStringSplitRaw[1].Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // Existing rows are cleared only after the location check passes, so a point
                // outside the area keeps the previous table.
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows.Clear();
                for (int i = 0; i < 20; i++)
                {
                    var line = split[i].Split(new string[] { ",", }, StringSplitOptions.None);
                    //Convert csv strings to double and assign values to rainfall datagrid
                    //Skips over first line.  Needs to be hard coded to account for weird NOAA csv issue.
                    if (i > 0)
                    {
                        // Numbers are stored as strings formatted with N3, which gives three
                        // decimals and group separators. For example, 1234.5 becomes 1,234.500
                        // under a culture that groups with commas.
                        SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows.Add(new object[]
                        { line[0], Convert.ToDouble(line[1]).ToString("N3"), Convert.ToDouble(line[2]).ToString("N3"), Convert.ToDouble(line[3]).ToString("N3"),
                        Convert.ToDouble(line[4]).ToString("N3"), Convert.ToDouble(line[5]).ToString("N3"), Convert.ToDouble(line[6]).ToString("N3"),
                        Convert.ToDouble(line[7]).ToString("N3"), Convert.ToDouble(line[8]).ToString("N3"), Convert.ToDouble(line[9]).ToString("N3"),
                        Convert.ToDouble(line[10]).ToString("N3")});
                    }
                }
                // Rows[9] is the tenth added row, taken from the eleventh line after the header.
                // Its columns 1 through 7 become the one-year to hundred-year TR-55 depths, still
                // as the N3 strings.
                dgNOAAData.DataContext = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].OneYearTR55 = (string)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows[9][1];
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TwoYearTR55 = (string)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows[9][2];
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FiveYearTR55 = (string)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows[9][3];
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TenYearTR55 = (string)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows[9][4];
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TwentyFiveYearTR55 = (string)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows[9][5];
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FiftyYearTR55 = (string)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows[9][6];
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].OneHundredYearTR55 = (string)SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data.Rows[9][7];
                // Shows the first TR-55 tab once the new values are in place.
                TR55Tabs.SelectedIndex = 0;
            }
            else   //If the website cannot be accessed, shows a message
            {
                MessageBox.Show("NOAA site could not be contacted. Does this computer have access to the internet?");
                return;
            }
        }

        //-------------------------Map interactions-------------------------

        private void satelliteCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Aerial imagery with labels enabled. Unchecking returns the map to the road style.
            myMap.Mode = new AerialMode(true);
        }

        private void satelliteCheckBox_unchecked(object sender, RoutedEventArgs e)
        {
            myMap.Mode = new RoadMode();
        }

        /// <summary>
        /// Each click moves two zoom levels in or out. No bound is applied here.
        /// </summary>
        private void buttomZoomIn_clicked(object sender, RoutedEventArgs e)
        {
            myMap.ZoomLevel += 2;
        }

        private void buttonZoomOut_clicked(object sender, RoutedEventArgs e)
        {
            myMap.ZoomLevel -= 2;
        }

        /// <summary>
        /// On a load failure the map is hidden, and MyMap_Loaded makes it visible again once it
        /// loads.
        /// </summary>
        private void myMap_LoadingError(object sender, LoadingErrorEventArgs e)
        {
            MessageBox.Show("An error occured loading the map. Is this computer connected to the internet?");
            myMap.Visibility = Visibility.Hidden;
        }

        private void MyMap_Loaded(object sender, RoutedEventArgs e)
        {
            myMap.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Only Return starts a lookup, but every key press, including ordinary typing, switches
        /// the tab to the location map. Geocode returns null on a failed request, which
        /// FindAndDisplayNearbyPOI turns into a null result, so a failed lookup shows no message.
        /// </summary>
        private void txt_address_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FindAndDisplayNearbyPOI(Geocode(txt_address.Text));
            }
            tabPartialTR55Hydrographs.SelectedItem = tbItemLocationMap;
        }

        /// <summary>
        /// Reads the first Location in a geocoding response and copies its display point to the
        /// selected hydrograph as latitude and longitude strings with four decimals, then calls
        /// SetPushpin. Parsing uses the invariant culture so a period is the decimal mark. It
        /// returns a new empty Location whether or not a point was found. It returns null when any
        /// step throws, for instance on a null document or a Location without a Display point. The
        /// caller ignores the value.
        /// </summary>
        private Location FindAndDisplayNearbyPOI(XmlDocument xmlDoc)
        {
            try
            {
                Location LocationIntermediateReturn = new Location();

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                // XPath needs this prefix bound to the response's namespace URI. Without it the
                // rest: names match nothing.
                nsmgr.AddNamespace("rest", "http://schemas.microsoft.com/search/local/ws/rest/v1");

                //Get first location node
                XmlNodeList locationNodes = xmlDoc.SelectNodes("//rest:Location", nsmgr);
                // With no Location node the hydrograph keeps its old coordinates and an empty
                // Location is still returned.
                if (locationNodes.Count != 0)
                {
                    XmlNodeList displayPointNodes = locationNodes[0].SelectNodes(".//rest:GeocodePoint/rest:UsageType[.='Display']/parent::node()", nsmgr);
                    var latitude = displayPointNodes[0].SelectSingleNode(".//rest:Latitude", nsmgr).InnerText;
                    var longitude = displayPointNodes[0].SelectSingleNode(".//rest:Longitude", nsmgr).InnerText;
                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude = Convert.ToDouble(longitude, System.Globalization.CultureInfo.InvariantCulture).ToString("0.0000");
                    SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude = Convert.ToDouble(latitude, System.Globalization.CultureInfo.InvariantCulture).ToString("0.0000");
                    if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude != null && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude != null)
                    {
                        SetPushpin();
                    }

                }
                return LocationIntermediateReturn;
            }
            catch (Exception)
            {
                return null;
            }


        }

        /* Geocoder web service */
        public XmlDocument Geocode(string addressQuery)
        {
            // Note users should supply their own Bing Maps key. https://www.bingmapsportal.com
            string Key = "YOUR_BING_MAPS_KEY";
            // addressQuery is appended to the path as typed, and o=xml requests an XML body that
            // GetXmlResponse can load.
            string geocodeRequest = "http://dev.virtualearth.net/REST/v1/Locations/" + addressQuery + "?o=xml&key=" + Key;
            return GetXmlResponse(geocodeRequest);
        }

        /* Method to get xml response from localsearch service */
        private XmlDocument GetXmlResponse(string requestURL)
        {
            // Returns the parsed body of a GET to requestURL, or null on any failure. A non-OK
            // status is turned into an exception and caught along with network and parse errors.
            // XmlResolver is null so the parser resolves no external DTDs or entities while
            // loading.
            HttpWebRequest request = WebRequest.Create(requestURL) as HttpWebRequest;

            try
            {
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new Exception(String.Format("Server error (HTTP {0}: {1}).",
                        response.StatusCode,
                        response.StatusDescription));
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    // The stream is read completely here, inside the using block, before the
                    // response is disposed.
                    xmlDoc.Load(response.GetResponseStream());
                    return xmlDoc;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        //-------------------------End Map interactions-------------------------

        private void dgNOAAData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Both double-click handlers have empty bodies, so double-clicks on the NOAA grid or its
        /// cells trigger nothing here.
        /// </summary>
        void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region Hydrograph generation

        /// <summary>
        /// Deletes the selected hydrograph after a Yes/No prompt. With no selection or a No answer
        /// nothing changes.
        /// </summary>
        private void buttonRemoveHydrograph_Click(object sender, RoutedEventArgs e)
        {
            int selectedIndex = listvHydrographs.SelectedIndex;
            if (selectedIndex < 0)
            {
                return;
            }
            if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
            HydrographClass hydrograph = SQ2.UserProject.ListofHydrographs[selectedIndex];
            //Removes the global hydrographs that belong to the selected hydrograph
            for (int i = SQ2.UserProject.ListofGlobalHydrographs.Count - 1; i > -1; i--)
            {
                // The loop runs from the end so RemoveAt never shifts an entry that has not been
                // checked yet. A TR-55 hydrograph owns seven global entries, one per return period
                // from one to hundred years. Every other type owns one entry, matched on
                // GlobalHydrographIndex.
                var globalIndex = SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex;
                if (hydrograph.Type != "TR-55")
                {
                    if (globalIndex == hydrograph.GlobalHydrographIndex)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
                else if (globalIndex == hydrograph.GlobalHydrographIndex1Year || globalIndex == hydrograph.GlobalHydrographIndex2Year
                    || globalIndex == hydrograph.GlobalHydrographIndex5Year || globalIndex == hydrograph.GlobalHydrographIndex10Year
                    || globalIndex == hydrograph.GlobalHydrographIndex25Year || globalIndex == hydrograph.GlobalHydrographIndex50Year
                    || globalIndex == hydrograph.GlobalHydrographIndex100Year)
                {
                    SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                }
            }
            SQ2.UserProject.ListofHydrographs.Remove(hydrograph);
            if (listvHydrographs.Items.Count > 0)
            {
                // Selecting the first remaining item gives Compute a valid index. Compute returns
                // at its guard whenever the selected index is negative.
                listvHydrographs.SelectedIndex = 0;
            }
            // All result displays are cleared before recomputing, so the views only show output
            // produced for the newly selected hydrograph.
            BadData_Deconvolution();
            BadData_NRCS();
            BadData_User();
            BadData();
            BadData_Snyder();
            Compute();
        }

        /// <summary>
        /// Runs the generator matching the selected hydrograph's Type. A Type not listed falls
        /// through, and nothing is computed or cleared.
        /// </summary>
        public void Compute()
        {
            if (listvHydrographs.SelectedIndex < 0)
            {
                return;
            }
            switch (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Type)
            {
                case "NRCS Curvilinear":
                    ComputeNRCSHydrograph();
                    break;
                case "NRCS Triangular":
                    ComputeTriangularNRCSHydrograph();
                    break;
                case "Deconvolution":
                    Deconvolution();
                    break;
                case "User Input":
                    PlotUserHydrograph();
                    break;
                case "Snyder":
                    ComputeSnyder();
                    break;
                case "Modified Rational (VA)":
                    ComputeModifiedRational();
                    break;
                case "Triangular/Trapezoidal UH":
                    ComputeRationalUH();
                    break;
                case "TR-55":
                    ComputeTR55();
                    break;
            }
        }

        /// <summary>
        /// Empties the final and unit hydrograph plots, redraws them blank, and drops the data
        /// context of the four rational grids. ComputeRationalUH calls it when validation fails.
        /// </summary>
        public void BadData()
        {
            FinalHydrographPlot.Series.Clear();
            FinalHydrographPlot.Axes.Clear();
            FinalHydrographPlot.Annotations.Clear();
            FinalHydrographPlot.InvalidatePlot(true);
            UnitHydrographPlot.Series.Clear();
            UnitHydrographPlot.Axes.Clear();
            UnitHydrographPlot.Annotations.Clear();
            UnitHydrographPlot.InvalidatePlot(true);
            dgRationalHydrographGrid.DataContext = null;
            dgvRationalUH.DataContext = null;
            dgvRationalExtendedConvolution.DataContext = null;
            dgvRationalConvolution.DataContext = null;
        }

        /// <summary>
        /// Does the same clearing for the seven TR-55 return-period plots. It also empties the
        /// ItemsSource of each period's ordinate grid and final-hydrograph grid.
        /// </summary>
        public void BadDataTR55()
        {
            FinalHydrographPlot1Y.Series.Clear();
            FinalHydrographPlot1Y.Axes.Clear();
            FinalHydrographPlot1Y.Annotations.Clear();
            FinalHydrographPlot1Y.InvalidatePlot(true);
            FinalHydrographPlot2Y.Series.Clear();
            FinalHydrographPlot2Y.Axes.Clear();
            FinalHydrographPlot2Y.Annotations.Clear();
            FinalHydrographPlot2Y.InvalidatePlot(true);
            FinalHydrographPlot5Y.Series.Clear();
            FinalHydrographPlot5Y.Axes.Clear();
            FinalHydrographPlot5Y.Annotations.Clear();
            FinalHydrographPlot5Y.InvalidatePlot(true);
            FinalHydrographPlot10Y.Series.Clear();
            FinalHydrographPlot10Y.Axes.Clear();
            FinalHydrographPlot10Y.Annotations.Clear();
            FinalHydrographPlot10Y.InvalidatePlot(true);
            FinalHydrographPlot25Y.Series.Clear();
            FinalHydrographPlot25Y.Axes.Clear();
            FinalHydrographPlot25Y.Annotations.Clear();
            FinalHydrographPlot25Y.InvalidatePlot(true);
            FinalHydrographPlot50Y.Series.Clear();
            FinalHydrographPlot50Y.Axes.Clear();
            FinalHydrographPlot50Y.Annotations.Clear();
            FinalHydrographPlot50Y.InvalidatePlot(true);
            FinalHydrographPlot100Y.Series.Clear();
            FinalHydrographPlot100Y.Axes.Clear();
            FinalHydrographPlot100Y.Annotations.Clear();
            FinalHydrographPlot100Y.InvalidatePlot(true);
            dgTR551YearOrdinates.ItemsSource = null;
            dgTR552YearOrdinates.ItemsSource = null;
            dgTR555YearOrdinates.ItemsSource = null;
            dgTR5510YearOrdinates.ItemsSource = null;
            dgTR5525YearOrdinates.ItemsSource = null;
            dgTR5550YearOrdinates.ItemsSource = null;
            dgTR55100YearOrdinates.ItemsSource = null;
            dgvFinalHydrograph1Year.ItemsSource = null;
            dgvFinalHydrograph2Year.ItemsSource = null;
            dgvFinalHydrograph5Year.ItemsSource = null;
            dgvFinalHydrograph10Year.ItemsSource = null;
            dgvFinalHydrograph25Year.ItemsSource = null;
            dgvFinalHydrograph50Year.ItemsSource = null;
            dgvFinalHydrograph100Year.ItemsSource = null;
        }

        /// <summary>
        /// Builds a triangular or trapezoidal unit hydrograph for the selected entry, convolves it
        /// with the chosen rainfall distribution, and saves the results. Tc, drainage area and
        /// duration must each pass IsValid within their Globals ranges, and a distribution must be
        /// selected, or BadData clears the output. A duration shorter than Tc only shows a message
        /// and leaves the old output in place.
        /// </summary>
        public void ComputeRationalUH()
        {
            HydrographClass hydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
            if (!IsValid(hydrograph.TimeofConcentration, grpRationalUH, "Unit Hydrograph Generation", "Time of Concentration", Globals.RationalTcMinMax.Min, Globals.RationalTcMinMax.Max)
                || !IsValid(hydrograph.DrainageArea, grpRationalUH, "Unit Hydrograph Generation", "Drainage Area", Globals.RationalDAMinMax.Min, Globals.RationalDAMinMax.Max)
                || !IsValid(hydrograph.Duration, grpRationalUH, "Unit Hydrograph Generation", "Duration", Globals.RationalDuration.Min, Globals.RationalDuration.Max))
            {
                BadData();
                return;
            }
            if (comboRationalUHStormDistribution.SelectedIndex < 0)
            {
                BadData();
                return;
            }
            double drainageArea = Convert.ToDouble(hydrograph.DrainageArea);
            double duration = Convert.ToDouble(hydrograph.Duration);
            double timeOfConcentration = Convert.ToDouble(hydrograph.TimeofConcentration);
            if (duration < timeOfConcentration)
            {
                MessageBox.Show("Duration must be equal to or greater than the time of concentration.");
                return;
            }
            // Minutes become hours. The peak is area divided by duration in hours, times 1.008.
            // For example, an area of 10 over 60 minutes gives 10 / 1 * 1.008 = 10.08.
            double durationHours = duration / 60d;
            double tcHours = timeOfConcentration / 60d;
            double peakFlow = drainageArea / durationHours * 1.008;
            // The step is the largest value dividing both Tc and duration, so both breakpoints
            // fall on sampled times; for example, gcd(0.5, 1.0) = 0.5. It is floored at 0.05
            // hours.
            double timeStep = gcd(tcHours, durationHours);
            if (timeStep < 0.05)
            {
                timeStep = 0.05;
            }

            //Builds the triangular/trapezoidal unit hydrograph
            DataTable unitHydrograph = new DataTable();
            unitHydrograph.TableName = "Triangular/Trapezoidal UH";
            unitHydrograph.Columns.Add("Time", typeof(double));
            unitHydrograph.Columns.Add("Flow", typeof(double));
            double flow = 0d;
            // Samples run while time is below duration + Tc + step, so the sample after the
            // falling limb is included. With Tc 0.5, duration 1.0 and step 0.5, the times are 0,
            // 0.5, 1.0 and 1.5. The flow rises to the peak at Tc, stays flat until the duration
            // ends, then falls over another Tc, and equal Tc and duration give a triangle.
            // Math.Max keeps the falling limb from dropping below zero.
            for (double time = 0d; time < durationHours + tcHours + timeStep; time += timeStep)
            {
                if (time <= tcHours)
                {
                    flow = linear(time, 0d, tcHours, 0d, peakFlow);
                }
                else if (time <= durationHours)
                {
                    flow = peakFlow;
                }
                else if (time > durationHours)
                {
                    flow = Math.Max(0d, linear(time, durationHours, durationHours + tcHours, peakFlow, 0d));
                }
                unitHydrograph.Rows.Add(time, flow);
            }

            // A string copy with three decimals is shown in the grid, while the numeric table is
            // kept for computation.
            DataTable unitHydrographOutput = new DataTable();
            unitHydrographOutput.TableName = "FinalConvolutionOutput";
            unitHydrographOutput.Columns.Add("Time", typeof(string));
            unitHydrographOutput.Columns.Add("Flow", typeof(string));
            foreach (DataRow row in unitHydrograph.Rows)
            {
                unitHydrographOutput.Rows.Add(string.Format("{0:0.000}", row[0]), string.Format("{0:0.000}", row[1]));
            }
            dgvRationalUH.ItemsSource = unitHydrographOutput;
            // FinalHydrograph holds the unit hydrograph only until the convolved result replaces
            // it below.
            hydrograph.FinalHydrograph = unitHydrograph.Copy();
            // The unit peak and volume use the hydrograph's StartTime from before it is updated
            // from the distribution further down.
            GlobalHydrograph unitPeak = Globals.HydrographPeakFlow(hydrograph.Name, hydrograph.GlobalHydrographIndex, "Triangular/Trapezoidal UH", hydrograph.StartTime, unitHydrograph, 0, 1);
            HydrographPlotMethod(UnitHydrographPlot, unitHydrograph, unitPeak.Peak, unitPeak.Volume, "Triangular/Trapezoidal UH");
            UnitHydrographPlot.InvalidatePlot(true);

            //Resamples the unit hydrograph to the rainfall distribution time step
            DataTable convolution = new DataTable();
            convolution.TableName = "WorkConvolution";
            convolution.Columns.Add("Time (hours)", typeof(double));
            DataTable resampled = new DataTable();
            resampled.TableName = "ConvertedHydrographTime";
            resampled.Columns.Add("Time (hours)", typeof(double));
            resampled.Columns.Add("Flow (cfs)", typeof(double));
            int distributionIndex = comboRationalUHStormDistribution.SelectedIndex;
            var distribution = SQ2.UserProject.RainfallDistributions[distributionIndex].DistributionforConvolution;
            // The rainfall step is the time difference between the distribution's first two rows.
            // The distribution therefore needs at least two rows and evenly spaced times.
            double rainfallStep = Convert.ToDouble(distribution.Rows[1][0]) - Convert.ToDouble(distribution.Rows[0][0]);
            int lastRow = unitHydrograph.Rows.Count - 1;
            // stepCount is the unit hydrograph's last time divided by the rainfall step and
            // rounded. For example, 1.5 / 0.1 = 15.
            int stepCount = Convert.ToInt32(Math.Round(Convert.ToDouble(unitHydrograph.Rows[lastRow][0]) / rainfallStep));
            // For each step time, every unit-hydrograph segment is checked. A time strictly inside
            // a segment gets the flow returned by linear for that segment, and a time equal to a
            // segment's start takes that row's flow directly. Exact equality on doubles decides
            // the second case.
            for (int step = 0; step < stepCount; step++)
            {
                double stepTime = Convert.ToDouble(step) * rainfallStep;
                for (int row = 0; row < lastRow; row++)
                {
                    double time1 = Convert.ToDouble(unitHydrograph.Rows[row][0]);
                    double time2 = Convert.ToDouble(unitHydrograph.Rows[row + 1][0]);
                    if (time1 < stepTime && time2 > stepTime)
                    {
                        resampled.Rows.Add(stepTime, linear(stepTime, time1, time2, Convert.ToDouble(unitHydrograph.Rows[row][1]), Convert.ToDouble(unitHydrograph.Rows[row + 1][1])));
                    }
                    if (time1 == stepTime)
                    {
                        resampled.Rows.Add(stepTime, Convert.ToDouble(unitHydrograph.Rows[row][1]));
                    }
                }
            }
            // A closing row is placed at stepCount + 1 steps with the unit hydrograph's last flow.
            // In the example above that is 16 × 0.1 = 1.6 hours.
            resampled.Rows.Add(Convert.ToDouble(stepCount + 1) * rainfallStep, Convert.ToDouble(unitHydrograph.Rows[lastRow][1]));

            //Convolutes the resampled unit hydrograph with the rainfall distribution
            for (int row = 0; row < resampled.Rows.Count - 1; row++)
            {
                // First, resampled.Rows.Count - 1 blank rows are created, and the loop below adds
                // one more per distribution row. That gives (R - 1) + D rows, enough for the
                // furthest write at index (R - 1) + (D - 1).
                convolution.Rows.Add();
            }
            // The first distribution increment is set to zero in the project's own distribution
            // table, so the change stays on that shared object.
            distribution.Rows[0][1] = 0d;
            // Each distribution row c gets its own column, holding the resampled flows scaled by
            // that row's increment and shifted down c rows. Column 0 gets the time (row + c) ×
            // step. Cells a column never reaches stay DBNull.
            for (int column = 0; column < distribution.Rows.Count; column++)
            {
                convolution.Rows.Add();
                convolution.Columns.Add("Convo #" + (column + 1).ToString(), typeof(double));
                for (int row = 0; row < resampled.Rows.Count; row++)
                {
                    convolution.Rows[row + column][column + 1] = Convert.ToDouble(distribution.Rows[column][1]) * Convert.ToDouble(resampled.Rows[row][1]);
                    convolution.Rows[row + column][0] = rainfallStep * Convert.ToDouble(row + column);
                }
            }

            DataTable finalHydrograph = new DataTable();
            finalHydrograph.TableName = "FinalConvoluation";
            finalHydrograph.Columns.Add("Time (hours)", typeof(double));
            finalHydrograph.Columns.Add("Flow (cfs)", typeof(double));
            double flowSum = 0d;
            // Each output row sums all convolution columns, skipping DBNull cells. Its time is row
            // × rainfall step.
            for (int row = 0; row < convolution.Rows.Count; row++)
            {
                flowSum = 0d;
                for (int column = 1; column < convolution.Columns.Count; column++)
                {
                    if (convolution.Rows[row][column] != DBNull.Value)
                    {
                        flowSum += Convert.ToDouble(convolution.Rows[row][column]);
                    }
                }
                finalHydrograph.Rows.Add(Convert.ToDouble(row) * rainfallStep, flowSum);
            }
            hydrograph.FinalHydrograph = finalHydrograph.Copy();

            DataTable finalHydrographOutput = new DataTable();
            finalHydrographOutput.TableName = "FinalConvolutionOutput";
            finalHydrographOutput.Columns.Add("Time", typeof(string));
            finalHydrographOutput.Columns.Add("Flow", typeof(string));
            foreach (DataRow row in finalHydrograph.Rows)
            {
                finalHydrographOutput.Rows.Add(string.Format("{0:0.000}", row[0]), string.Format("{0:0.000}", row[1]));
            }
            dgvRationalExtendedConvolution.ItemsSource = convolution;
            dgvRationalConvolution.ItemsSource = finalHydrographOutput;
            // StartTime is copied from the distribution before the final peak is computed. That
            // peak is then added to the global hydrograph list under GlobalHydrographIndex.
            hydrograph.StartTime = SQ2.UserProject.RainfallDistributions[distributionIndex].StartTime;
            GlobalHydrograph finalPeak = Globals.HydrographPeakFlow(hydrograph.Name, hydrograph.GlobalHydrographIndex, "Triangular/Trapezoidal UH", hydrograph.StartTime, finalHydrographOutput, 0, 1);
            Globals.AddtoGlobalHydrographs(finalPeak, hydrograph.GlobalHydrographIndex);
            FinalHydrographandHyetographPlot(finalHydrographOutput, 0, 1, hydrograph, SQ2.UserProject.RainfallDistributions[distributionIndex].HyetographGenerationTable, finalPeak.Peak, finalPeak.Volume);

            //Stores the plots as images for the report
            OxyPlot.Wpf.PngExporter exporter = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
            // Both plots are exported at 526 by 270 pixels on white and stored as Base64 strings
            // for the report, after the final plot has been drawn.
            hydrograph.UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(UnitHydrographPlot));
            hydrograph.FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(exporter.ExportToBitmap(FinalHydrographPlot));
        }

        /// <summary>
        /// Euclid's algorithm on doubles, using the floating-point remainder. The arguments are
        /// ordered so the larger is divided, and the other argument is returned once one becomes
        /// zero. Tracing gcd(0.5, 1.0): a &lt; b, so the call becomes gcd(1.0 % 0.5 = 0, 0.5), then
        /// a is zero and 0.5 is returned. Values without an exact binary form, such as 0.1 and 0.3,
        /// can leave small remainders and end in a very small result.
        /// </summary>
        public double gcd(double a, double b)
        {
            if (a > b)
            {
                if (b == 0d)
                {
                    return a;
                }
                return gcd(b, a % b);
            }
            if (a == 0d)
            {
                return b;
            }
            return gcd(b % a, a);
        }

        #endregion




    }
}
