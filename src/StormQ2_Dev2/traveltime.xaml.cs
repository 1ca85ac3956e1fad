/*
 * Runs a window for building time-of-concentration paths. Each path in the shared project's
 * ListofTravelTimes holds a list of segments, and each segment's travel time comes from one of
 * seven empirical formulas, picked by matching the selected segment's string form against fixed
 * labels; the segment times are then summed into the path's totals. Selection, Enter-key and
 * binding-update handlers all lead to Compute_Tt, which validates inputs with IsValid (which also
 * paints the matching group box) and then calls TotalTt. Segment lists are plain List objects, so
 * every add, delete or move rebinds LbListofTt by clearing and resetting its ItemsSource. A map
 * panel places a pin by double-click, by address lookup or from saved coordinates, and each
 * placement downloads NOAA Atlas 14 depth and intensity tables into two DataTables shown in grids.
 */
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup.Localizer;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;

using StormQ2_Dev2.Utilities;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for TravelTime.xaml
    /// </summary>
    public partial class TravelTime : Window
    {
        /// <summary>
        /// When true, Compute_Tt returns at once, so no segment or total is recomputed while the
        /// flag is set.
        /// </summary>
        public bool SkipTextChange = false;
        /// <summary>
        /// Depth table refilled by generateNOAAData on each pin placement; the constructor gives it
        /// one label column plus ten return-period columns, each name holding a line break so the
        /// grid header splits over two lines.
        /// </summary>
        public DataTable NOAAAtlas14Data;
        /// <summary>
        /// Same eleven-column layout as the depth table, filled from the intensity download
        /// instead.
        /// </summary>
        public DataTable NOAAAtlas14IntensityData;
        public DataTable kCoefficentData;

        /// <summary>
        /// Regenerates the lookup collections before InitializeComponent, so the searchable combo
        /// boxes bound below receive filled lists. It then builds the two NOAA table schemas, binds
        /// the path list and hooks its change event.
        /// </summary>
        public TravelTime()
        {
            // The four lookup collections are emptied and regenerated in the same order that
            // Window_Activated repeats on every activation.
            SQ2.UserProject.ManningPipeEntries.Clear();
            SQ2.UserProject.ManningChannelEntries.Clear();
            SQ2.UserProject.ManningOverlandEntries.Clear();
            ManningEntryGeneration.CreateManningEntries();

            SQ2.UserProject.KEntries.Clear();
            KEntryGeneration.CreateKEntries();

            SQ2.UserProject.CEntries.Clear();
            CEntryGeneration.CreateCEntries();

            SQ2.UserProject.CNEntries.Clear();
            CNEntryGeneration.CreateCNEntries();

            NOAAAtlas14Data = new DataTable();
            NOAAAtlas14IntensityData = new DataTable();

            InitializeComponent();

            // The map checkbox follows the EnableNOAAData setting; only the chkShowMap handlers
            // change the map tab's visibility, so with the setting off the map stays hidden.
            if (StormQ2_Dev2.Properties.Settings.Default.EnableNOAAData) { chkShowMap.IsEnabled = true; }
            else { chkShowMap.IsEnabled = false; }

            scb_CurveNumbers.MyItemsSource = SQ2.UserProject.CNEntries;
            SkipTextChange = false;

            NOAAAtlas14Data.TableName = "NOAA Depth Table";
            // Column order must match the CSV fields that generateNOAAData reads. Field 0 goes to
            // the first column and fields 1 to 10 to the ten period columns, so each Rows.Add call
            // passes exactly eleven values.
            NOAAAtlas14Data.Columns.Add("Return Period\r\n(yrs)", typeof(string));
            NOAAAtlas14Data.Columns.Add("1-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("2-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("5-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("10-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("25-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("50-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("100-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("200-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("500-year\r\n(in.)", typeof(string));
            NOAAAtlas14Data.Columns.Add("1000-year\r\n(in.)", typeof(string));

            NOAAAtlas14IntensityData.TableName = "NOAA Intensity Table";
            NOAAAtlas14IntensityData.Columns.Add("Return Period\r\n(yrs)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("1-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("2-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("5-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("10-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("25-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("50-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("100-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("200-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("500-year\r\n(in/hr)", typeof(string));
            NOAAAtlas14IntensityData.Columns.Add("1000-year\r\n(in/hr)", typeof(string));

            listviewTravelTimes.ItemsSource = SQ2.UserProject.ListofTravelTimes;
            scb_OverlandManningOne.MyItemsSource = SQ2.UserProject.ManningOverlandEntries;
            scb_OverlandManningTwo.MyItemsSource = SQ2.UserProject.ManningOverlandEntries;
            scb_ChannelManning.MyItemsSource = SQ2.UserProject.ManningChannelEntries;
            scb_KCoefficient.MyItemsSource = SQ2.UserProject.KEntries;
            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;
            // Only paths added after this point get a PropertyChanged subscription; paths already
            // in the list when the window opens are not hooked. Every later add or remove still
            // sets ChangesMade.
            SQ2.UserProject.ListofTravelTimes.CollectionChanged += this.OnCollectionChanged;
            // Selecting the first path fires listviewTravelTimes_SelectionChanged, which binds
            // that path's segments and selects its first segment.
            if (listviewTravelTimes.Items.Count > 0)
            {
                listviewTravelTimes.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs for every add, remove, replace or move in the path collection and marks the project
        /// as changed. The move buttons use RemoveAt then Insert, which raises two events; the
        /// handler is detached and then reattached, so each path still ends with one subscription.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
            {
                foreach (TravelTimeListClass item in e.NewItems)
                {
                    //Added items
                    item.PropertyChanged += MyType_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (TravelTimeListClass item in e.OldItems)
                {
                    //Removed items
                    item.PropertyChanged -= MyType_PropertyChanged;
                }
            }
        }
        private void MyType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Selecting a segment recomputes it, so its time and the path total are refreshed as soon
        /// as the segment is shown.
        /// </summary>
        private void LbListofTt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Compute_Tt();
        }
        #region "Display templates..."
        private void DisplayTtTemplate(string TravelTimeType, int ReceivedIndex)
        {
            SkipTextChange = true;
            switch (TravelTimeType)
            {
                case "NRCS Overland Flow":
                    SkipTextChange = false;
                    break;
                case "NRCS Concentrated Flow":
                    SkipTextChange = false;
                    break;
                case "Mannings (Channelized Flow)":
                    SkipTextChange = false;
                    break;
                case "Seelye Overland Flow":
                    SkipTextChange = false;
                    break;
                case "Kirpich Concentrated Flow":
                    SkipTextChange = false;
                    break;
                case "Kinematic Wave":
                    SkipTextChange = false;
                    break;
                case "Watershed Lag":
                    SkipTextChange = false;
                    break;
                default:
                    SkipTextChange = false;
                    break;
            }
        }
        #endregion
        #region "Text change event..."
        private void Textbox6_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SkipTextChange) { return; }
        }
        /// <summary>
        /// The null check covers Checked events raised while InitializeComponent is still building
        /// the window, before LbListofTt is assigned. Only the Paved flag of the selected segment
        /// in the selected path is written; no time is recomputed here.
        /// </summary>
        private void rdoPaved_Checked(object sender, RoutedEventArgs e)
        {
            if (LbListofTt != null)
            {
                SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].Paved = true;
            }
        }
        private void rdoUnpaved_Checked(object sender, RoutedEventArgs e)
        {
            if (LbListofTt != null)
            {
                SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].Paved = false;
            }
        }
        #endregion

        #region "Algorithms ..."
        /// <summary>
        /// Returns minutes: the part before the factor 60 is the TR-55 sheet-flow time
        /// 0.007(nL)^0.8 / (P^0.5 s^0.4) in hours. Example with n = 0.24, L = 100, P = 3.5, s =
        /// 0.02: 24^0.8 ≈ 12.71, √3.5 ≈ 1.871 and 0.02^0.4 ≈ 0.209, so 0.007 × 12.71 / 0.391 ≈
        /// 0.2275 h, about 13.65 min. A zero slope or rainfall divides by zero and yields Infinity.
        /// </summary>
        static double SCSOverland(double Length, double Slope, double n, double Precip)
        {
            return 0.007 * Math.Pow(n * Length, 0.8) / (Math.Pow(Precip, 0.5) * Math.Pow(Slope, 0.4)) * 60;
        }
        /// <summary>
        /// k·√s is a velocity; dividing Length by it gives seconds, and /60 converts them to
        /// minutes. Example with L = 1000, k = 16.13, s = 0.01: 16.13 × 0.1 = 1.613, 1000 / 1.613 ≈
        /// 620 s ≈ 10.33 min. The parameter order is (Length, k, Slope), unlike the other formulas,
        /// which take slope second.
        /// </summary>
        static double SCSConcentrated(double Length, double k, double Slope)
        {
            return Length / (k * Math.Pow(Slope, 0.5)) / 60;
        }
        /// <summary>
        /// Uses the Manning velocity 1.49/n · R^0.667 · √s, with R = wetted area / wetted
        /// perimeter, then divides Length by that velocity and by 60. Example with L = 1000, s =
        /// 0.01, A = 10, P = 10, n = 0.05: R = 1, velocity = 1.49 × 1 × 0.1 / 0.05 = 2.98, 1000 /
        /// 2.98 ≈ 335.6, /60 ≈ 5.59 min.
        /// </summary>
        static double SCSChannelized(double Length, double Slope, double WettedArea, double WettedPerimeter, double n)
        {
            return Length / (1.49 * Math.Pow((WettedArea / WettedPerimeter), 0.667) * Math.Pow(Slope, 0.5) / n) / 60;
        }
        /// <summary>
        /// 1000/CN − 10 is the NRCS potential maximum retention S. The formula raises S + 1 to 0.7
        /// and turns the slope fraction into a percentage with 100 × Slope before the square root.
        /// Example with L = 1000, CN = 80, slope 0.04: S = 2.5, 3.5^0.7 ≈ 2.403, 1000^0.8 ≈ 251.2,
        /// √4 = 2, so 251.2 × 2.403 / 2280 ≈ 0.2647, × 60 ≈ 15.9 min. A CN of zero divides by zero.
        /// </summary>
        static double WatershedLag(double Length, double Slope, double CurveNumber)
        {
            return Math.Pow(Length, 0.8) * Math.Pow((1000.0 / CurveNumber - 10.0) + 1.0, 0.7) / (1140 * Math.Pow(100 * Slope, 0.5)) * 60;
        }
        /// <summary>
        /// Computes 0.225 · L^0.42 · s^−0.19 / C and applies no unit conversion, so the value
        /// enters the total exactly as computed. Example with L = 100, s = 0.02, C = 0.5: 100^0.42
        /// ≈ 6.918 and 0.02^−0.19 ≈ 2.103, so 0.225 × 6.918 × 2.103 × 2 ≈ 6.55. Doubling C halves
        /// the time.
        /// </summary>
        static double Seelye(double Length, double Slope, double RationalC)
        {
            return 0.225 * Math.Pow(Length, 0.42) * Math.Pow(Slope, -0.19) * Math.Pow(RationalC, -1);
        }
        /// <summary>
        /// Elevation change is the first argument. Time grows as L^1.13 and shrinks as H^0.38, with
        /// no conversion factor. Example with H = 10, L = 1000: 10^−0.38 ≈ 0.417 and 1000^1.13 ≈
        /// 2455, so 0.00948 × 0.417 × 2455 ≈ 9.70. An elevation change of zero gives Infinity
        /// because its exponent is negative.
        /// </summary>
        static double Kirpich(double ElevationChange, double Length)
        {
            return 0.00948 * Math.Pow(ElevationChange, -0.38) * Math.Pow(Length, 1.13);
        }
        /// <summary>
        /// Computes 0.938 / i^0.4 · (L·n/√s)^0.6 with no conversion factor. Example with L = 100, s
        /// = 0.02, n = 0.1, i = 2: 100 × 0.1 / 0.1414 ≈ 70.71, raised to 0.6 ≈ 12.87; 2^0.4 ≈
        /// 1.3195; result 0.7109 × 12.87 ≈ 9.15.
        /// </summary>
        static double Kinematic(double Length, double Slope, double n, double RainfallIntensity)
        {
            return 0.938 / Math.Pow(RainfallIntensity, 0.4) * Math.Pow(Length * n / Math.Pow(Slope, 0.5), 0.6);
        }
        #endregion

        /// <summary>
        /// Sums SegmentTt over the selected path's segments. The ListBox item count is the loop
        /// bound, so this relies on LbListofTt being bound to that same path's list. The sum is
        /// stored as minutes (a double and an "N3" string) and, divided by 60, as TotalTime and a
        /// "0.000" string. Example with segments 13.65 and 10.33: sum 23.98, TotalTimeMinutes
        /// "23.980", TotalTime ≈ 0.3997 shown as "0.400". With no path selected it returns before
        /// touching anything.
        /// </summary>
        private void TotalTt()
        {
            if (listviewTravelTimes.SelectedIndex < 0) { return; }
            double SummationTt = 0;
            for (int z = 0, loopTo = LbListofTt.Items.Count - 1; z <= loopTo; z++)
                SummationTt = SummationTt + SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[z].SegmentTt;

            SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TotalTime = SummationTt / 60;
            SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TotalTimeString = (SummationTt / 60).ToString("0.000");
            SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TotalTimeMinutesDouble = SummationTt;
            SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TotalTimeMinutes = SummationTt.ToString("N3");

        }
        /// <summary>
        /// totaltext is the box's text before the keystroke. Splitting "1.5" or "1." on '.' gives
        /// two parts, so a second '.' is refused. Otherwise the keystroke passes only if it has no
        /// character outside digits and '.'. For example, "3" typed into "12" passes, while "-" or
        /// "e" is refused, so minus signs and exponents cannot be typed.
        /// </summary>
        static bool IsTextAllowed(string text, string totaltext)
        {
            if (totaltext.Split('.').Length == 2 && text == ".")
            {
                return false;
            }

            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9.]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }
        /// <summary>
        /// Reads the sender's Text property through reflection, so one handler serves both TextBox
        /// and ComboBox; any other sender is treated as having empty text. Setting e.Handled stops
        /// a rejected keystroke from reaching the control.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string totalText = "";

            if (sender is ComboBox || sender is TextBox)
            {
                var combobox = Type.GetType(sender.GetType().AssemblyQualifiedName, false, true).GetProperty("Text");
                object value = combobox.GetValue(sender, null);

                if (value != null)
                    totalText = value.ToString();
            }

            e.Handled = !IsTextAllowed(e.Text, totalText);

        }
        /// <summary>
        /// Delete removes the selected segment without asking. It uses the same three cases as
        /// buttonRemoveSegment_Click; other keys pass through untouched.
        /// </summary>
        private void LbListofTt_KeyDown(object sender, KeyEventArgs e)
        {
            // When delete key is pressed...
            if (e.Key == Key.Delete)
            {
                //Make sure the index is > 0
                if (SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.Count > 0)
                {
                    // The cases depend on the removed index: above 0, the previous segment is
                    // selected; at 0 with others left, the new first segment is selected;
                    // otherwise the selection is cleared before removal. Example with three
                    // segments: deleting index 2 selects 1, and deleting index 0 selects the
                    // former second item, now at 0. The total is recomputed in the first two cases
                    // only.
                    int test = LbListofTt.SelectedIndex;
                    //If the deleted item is not the last one...
                    if (LbListofTt.SelectedIndex > 0)
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(test);
                        //Reset items source on ListBox 
                        LbListofTt.ItemsSource = null;
                        // TravelTimes is a List, which raises no change notifications, so
                        // ItemsSource is cleared first to force the ListBox to rebuild its items;
                        // every edit of a segment list follows this pattern.
                        LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                        LbListofTt.SelectedIndex = test - 1;
                        TotalTt();
                    }
                    //If the deleted is the first one
                    else if (test == 0 && LbListofTt.Items.Count > 1)
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(test);
                        //Reset items source on ListBox 
                        LbListofTt.ItemsSource = null;
                        LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                        LbListofTt.SelectedIndex = test;
                        TotalTt();
                    }
                    //If the deleted item is the only one
                    else
                    {
                        // Clearing the selection raises SelectionChanged, and Compute_Tt then
                        // returns because SelectedValue is null.
                        LbListofTt.SelectedIndex = -1;
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(test);

                        //Reset items source on ListBox 
                        LbListofTt.ItemsSource = null;
                        LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                    }
                }
                //Prevent default behavior.
                e.Handled = true;
            }
        }
        #region "Add / Delete Travel Time Lists..."
        /// <summary>
        /// Names a new path "Travel Time #" plus the count plus one, without checking names already
        /// in use. For example, with #1, #2 and #3, deleting #2 and adding gives a second "#3".
        /// Selecting the last item then loads the new, empty path into the segment list.
        /// </summary>
        private void buttonAddTravelTime_Click(object sender, RoutedEventArgs e)
        {
            TravelTimeListClass doneTravelTime = new TravelTimeListClass();
            //Create unique name for the travel time.
            if (SQ2.UserProject.ListofTravelTimes != null)
            {
                doneTravelTime.TravelTimeName = "Travel Time #" + (SQ2.UserProject.ListofTravelTimes.Count + 1).ToString();
            }
            else
            {
                doneTravelTime.TravelTimeName = "Travel Time #" + (1).ToString();
            }

            SQ2.UserProject.ListofTravelTimes.Add(doneTravelTime);

            //Set the travel time ItemsSource
            listviewTravelTimes.ItemsSource = SQ2.UserProject.ListofTravelTimes;

            //After adding item select it.
            listviewTravelTimes.SelectedIndex = SQ2.UserProject.ListofTravelTimes.Count - 1;
        }
        /// <summary>
        /// After confirmation, removes the selected path and selects the one before it. Removing
        /// index 0 leaves index −1, where TotalTt returns at once. Example: removing index 2 of
        /// three selects index 1. The removal raises CollectionChanged, which sets ChangesMade.
        /// </summary>
        private void buttonRemoveTravelTime_Click(object sender, RoutedEventArgs e)
        {
            //Confirm the deletion...
            if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                if (listviewTravelTimes.SelectedIndex >= 0)
                {
                    int index = listviewTravelTimes.SelectedIndex;
                    SQ2.UserProject.ListofTravelTimes.Remove(SQ2.UserProject.ListofTravelTimes[index]);
                    //After removing select the previous item.
                    if (listviewTravelTimes.Items.Count > 0)
                    {
                        listviewTravelTimes.SelectedIndex = index - 1;
                        TotalTt();
                    }
                    else
                        listviewTravelTimes.SelectedIndex = 0;
                }
            }
        }
        #endregion
        /// <summary>
        /// Rebinds the segment list to the newly selected path and selects its first segment, which
        /// runs Compute_Tt for it. A path whose TravelTimes is null gets a null ItemsSource and
        /// shows an empty list; with no path selected the list is cleared.
        /// </summary>
        private void listviewTravelTimes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listviewTravelTimes.SelectedIndex >= 0)
            {
                if (SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes != null)
                {
                    LbListofTt.ItemsSource = null;
                    LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                    LbListofTt.SelectedIndex = 0;

                    double totalTimeMins = Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TotalTimeMinutes);
                }
                else
                {
                    LbListofTt.ItemsSource = null;
                    LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                }
            }
            else
            {
                LbListofTt.ItemsSource = null;
            }
        }

        /// <summary>
        /// The name is written only when focus leaves the box, not on each keystroke.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = ((TextBox)sender).Text;
            // Writes to the path whose row holds the TextBox that lost focus.
            TravelTimeListClass travelTimeRow = ((TextBox)sender).DataContext as TravelTimeListClass;
            if (travelTimeRow != null) { travelTimeRow.TravelTimeName = input; }
        }
        #region "Add segment methods..."
        /// <summary>
        /// Stores the clicked menu item's header text as the new segment's Segmenttype. The path's
        /// segment list is created on first use. The list is then rebound and the new last item
        /// selected, which runs Compute_Tt for it.
        /// </summary>
        private void mnu_TraveTimeSegments_Click(object sender, RoutedEventArgs e)
        {
            if (listviewTravelTimes.SelectedIndex > -1)
            {
                //Get informations about the clicked item
                string TtTypesToInterpret = ((MenuItem)sender).Header.ToString();
                TravelTimeListClass.TravelTimeClass newTtClass = new TravelTimeListClass.TravelTimeClass();
                newTtClass.Segmenttype = TtTypesToInterpret;
                //Check line type menu item. 
                if (SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes == null)
                {
                    SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes = new List<TravelTimeListClass.TravelTimeClass>();
                }
                SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.Add(newTtClass);

                LbListofTt.ItemsSource = null;
                LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                LbListofTt.SelectedIndex = LbListofTt.Items.Count - 1;
            }
        }
        #endregion


        private void tb_TotalTt_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        #region "Keystroke and event events..."
        /// <summary>
        /// Enter recomputes the selected segment, and marking the key handled keeps Return from
        /// reaching the control further.
        /// </summary>
        private void Event_KeyDown(object sender, KeyEventArgs e)
        {
            //Exit on non-return.
            if (e.Key != Key.Return) { return; }
            Compute_Tt();
            e.Handled = true;
        }
        /// <summary>
        /// Runs after a binding writes an edited value back to its source, so every committed edit
        /// marks the project changed and recomputes the segment and the total;
        /// Event_SourceUpdatedGeneric does the same.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute_Tt();
        }
        /// <summary>
        /// Works only on the segment selected in LbListofTt within the path selected in
        /// listviewTravelTimes, and returns when SkipTextChange is set or nothing is selected. For
        /// the matched type, IsValid checks each input in turn with &amp;&amp;, so checking stops
        /// at the first failing input and its group box stays flagged. On success SegmentTt gets
        /// the formula result and TotalTt refreshes the path; on failure SegmentTt is set to 0 and
        /// TotalTt is not called here.
        /// </summary>
        public void Compute_Tt()
        {
            if (SkipTextChange) { return; }
            int index;
            index = LbListofTt.SelectedIndex;
            if (LbListofTt.SelectedValue == null) { return; }
            // A string that matches none of the seven labels falls through the switch and nothing
            // changes.
            string TtTypesToInterpret = LbListofTt.SelectedValue.ToString();

            TravelTimeListClass.TravelTimeClass doneTt = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index];

            switch (TtTypesToInterpret)
            {
                case "NRCS Overland Flow":
                    if (IsValid(doneTt.Length, grpNRCSOverlandFlow, "NRCS Overland Flow", "Length", Globals.LengthFtMinMax.Min, Globals.LengthFtMinMax.Max)
                        && IsValid(doneTt.Overlandaverageslope, grpNRCSOverlandFlow, "NRCS Overland Flow", "Overland Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                            && IsValid(doneTt.OverlandMannings, grpNRCSOverlandFlow, "NRCS Overland Flow", "Manning's n", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)
                                && IsValid(doneTt.Twoyearrainfall, grpNRCSOverlandFlow, "NRCS Overland Flow", "2-year Rainfall", Globals.RainfallMinMax.Min, Globals.RainfallMinMax.Max)
                                    )
                    {
                        // Arguments follow SCSOverland's order: length, slope, Manning's n, then
                        // two-year rainfall.
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = SCSOverland(Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Length),
                            Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Overlandaverageslope),
                            Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].OverlandMannings),
                            Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Twoyearrainfall));
                        TotalTt();
                    }
                    else
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = 0;

                    }
                    break;
                case "NRCS Concentrated Flow":
                    if (IsValid(doneTt.Length, grpNRCSConcentratedFlow, "NRCS Concentrated Flow", "Length", Globals.LengthFtMinMax.Min, Globals.LengthFtMinMax.Max)
                        && IsValid(doneTt.Overlandaverageslope, grpNRCSConcentratedFlow, "NRCS Concentrated Flow", "Slope of Grade Line", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                            && IsValid(doneTt.K, grpNRCSConcentratedFlow, "NRCS Concentrated Flow", "K Coefficient", Globals.CoefficientKMinMax.Min, Globals.CoefficientKMinMax.Max)
                            )
                    {
                        // Passes k before slope, matching SCSConcentrated's parameter order; the
                        // grade-line slope is held in the same Overlandaverageslope field that the
                        // other methods use.
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = SCSConcentrated(Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Length), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].K), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Overlandaverageslope));
                        TotalTt();
                    }
                    else
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = 0;
                    }
                    break;
                case "Mannings (Channelized Flow)":
                    if (IsValid(doneTt.Length, grpNRCSChannelizedFlow, "Mannings (Channelized Flow)", "Length", Globals.LengthFtMinMax.Min, Globals.LengthFtMinMax.Max)
                        && IsValid(doneTt.Overlandaverageslope, grpNRCSChannelizedFlow, "Mannings (Channelized Flow)", "Average Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                        && IsValid(doneTt.OverlandMannings, grpNRCSChannelizedFlow, "Mannings (Channelized Flow)", "Manning's n", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)
                        && IsValid(doneTt.FlowArea, grpNRCSChannelizedFlow, "Mannings (Channelized Flow)", "Channel Flow Area", Globals.FlowAreaMinMax.Min, Globals.FlowAreaMinMax.Max)
                        && IsValid(doneTt.WettedPerimeter, grpNRCSChannelizedFlow, "Mannings (Channelized Flow)", "Wetted Perimeter", Globals.WettedPerimeterMinMax.Min, Globals.WettedPerimeterMinMax.Max)
                        )
                    {
                        // Flow area and wetted perimeter form the hydraulic radius inside
                        // SCSChannelized; n comes from the same OverlandMannings field that the
                        // overland methods use.
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = SCSChannelized(Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].Length), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].Overlandaverageslope), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].FlowArea), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].WettedPerimeter), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].OverlandMannings));
                        TotalTt();
                    }
                    else
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = 0;
                    }

                    break;
                case "Seelye Overland Flow":
                    if (IsValid(doneTt.Length, grpSeelyeOverlandFlow, "Seelye Overland Flow", "Length of Strip", Globals.LengthFtMinMax.Min, Globals.LengthFtMinMax.Max)
                        && IsValid(doneTt.Overlandaverageslope, grpSeelyeOverlandFlow, "Seelye Overland Flow", "Average Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                        && IsValid(doneTt.RationalC, grpSeelyeOverlandFlow, "Seelye Overland Flow", "C Coefficient", Globals.CoefficientCMinMax.Min, Globals.CoefficientCMinMax.Max)
                        )
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = (Seelye(Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].Length), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].Overlandaverageslope), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].RationalC)));
                        TotalTt();
                    }
                    else
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = 0;
                    }
                    break;
                case "Kirpich Concentrated Flow":
                    if (IsValid(doneTt.Length, grpKirpichConcentratedFlow, "Kirpich Concentrated Flow", "Length", Globals.LengthFtMinMax.Min, Globals.LengthFtMinMax.Max)
                        && IsValid(doneTt.ElevationChange, grpKirpichConcentratedFlow, "Kirpich Concentrated Flow", "Elevation Change", Globals.ElevationChangeFt.Min, Globals.ElevationChangeFt.Max)
                        )
                    {
                        // Elevation change goes first. No slope field is read here, only the drop
                        // over the length.
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = Kirpich(Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].ElevationChange), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].Length));
                        TotalTt();
                    }
                    else
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = 0;
                    }
                    break;
                case "Kinematic Wave":
                    if (IsValid(doneTt.Length, grpKinematicWave, "Kinematic Wave", "Length of Strip", Globals.LengthFtMinMax.Min, Globals.LengthFtMinMax.Max)
                        && IsValid(doneTt.Overlandaverageslope, grpKinematicWave, "Kinematic Wave", "Average Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                            && IsValid(doneTt.OverlandMannings, grpKinematicWave, "Kinematic Wave", "Manning's n", Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max)
                                && IsValid(doneTt.RainfallIntensity, grpKinematicWave, "Kinematic Wave", "Rainfall Intensity", Globals.RainfallIntensityMinMax.Min, Globals.RainfallIntensityMinMax.Max)
                                    )
                    {
                        // Each input is converted on its own and passed in Kinematic's order:
                        // length, slope, n, intensity.
                        double d1 = Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Length);
                        double d2 = Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Overlandaverageslope);
                        double d3 = Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].OverlandMannings);
                        double d4 = Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].RainfallIntensity);
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = Kinematic(d1, d2, d3, d4);
                        TotalTt();
                    }
                    else
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = 0;
                    }
                    break;
                case "Watershed Lag":
                    if (IsValid(doneTt.Length, grpWatershedLag, "Watershed Lag", "Length", Globals.LengthFtMinMax.Min, Globals.LengthFtMinMax.Max)
                        && IsValid(doneTt.Overlandaverageslope, grpWatershedLag, "Watershed Lag", "Average Slope", Globals.SlopeFtMinMax.Min, Globals.SlopeFtMinMax.Max)
                            && IsValid(doneTt.CurveNumber, grpWatershedLag, "Watershed Lag", "Curve Number", Globals.CurveNumberMinMax.Min, Globals.CurveNumberMinMax.Max)
                                )
                    {
                        // The curve number comes from the segment's CurveNumber field and feeds
                        // the retention term inside WatershedLag.
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = WatershedLag(Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Length), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].Overlandaverageslope), Convert.ToDouble(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index].CurveNumber));
                        TotalTt();
                    }
                    else
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[LbListofTt.SelectedIndex].SegmentTt = 0;
                    }
                    break;
                    #endregion
            }
        }
        /// <summary>
        /// Uses the same three-case deletion as LbListofTt_KeyDown, but only after a confirmation
        /// and only when the selected path has a non-null, non-empty segment list. e.Handled is set
        /// whether or not the user confirmed.
        /// </summary>
        private void buttonRemoveSegment_Click(object sender, RoutedEventArgs e)
        {
            int index;

            //Confirm the deletion...
            if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                //Make sure the index is > 0
                if (SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes != null && SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.Count > 0)
                {
                    // index keeps the selection from before the removal; after rebinding, it
                    // decides which neighbour is selected.
                    index = LbListofTt.SelectedIndex;
                    //If the deleted item is not the last one...
                    if (LbListofTt.SelectedIndex > 0)
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(index);
                        //Reset items source on ListBox 
                        LbListofTt.ItemsSource = null;
                        LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                        LbListofTt.SelectedIndex = index - 1;
                        TotalTt();
                    }
                    //If the deleted is the first one
                    else if (index == 0 && LbListofTt.Items.Count > 1)
                    {
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(index);
                        //Reset items source on ListBox 
                        LbListofTt.ItemsSource = null;
                        LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                        LbListofTt.SelectedIndex = index;
                        TotalTt();
                    }
                    //If the deleted item is the only one
                    else
                    {
                        LbListofTt.SelectedIndex = -1;
                        SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(index);

                        //Reset items source on ListBox 
                        LbListofTt.ItemsSource = null;
                        LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                    }
                }
            }
            //Prevent default behavior.
            e.Handled = true;
        }
        private void Event_SourceUpdatedGeneric(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute_Tt();
        }


        #region "Map Code"
        /// <summary>
        /// Places the pin where the user double-clicked. Unlike SetPushpin, the map is not
        /// recentred. The "N4" four-decimal strings serve both the labels and the NOAA query.
        /// </summary>
        private void MapWithPushpins_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            myMap.Focus();

            // Disable the default map zoom on double tap
            //Update the pushpin coordinates to the point the user double clicked on the map
            Point mousePosition = e.GetPosition(this.myMap);
            // Convert the mouse coordinates to a locatoin on the map
            Location pinLocation = myMap.ViewportPointToLocation(mousePosition);

            // The pushpin to add to the map.
            myPushPin.Visibility = System.Windows.Visibility.Visible;
            myPushPin.Location = pinLocation;

            tb_Latitude.Text = "Latitude : " + pinLocation.Latitude.ToString("N4");
            tb_Longitude.Text = "Longitude : " + pinLocation.Longitude.ToString("N4");
            tb_Vertical.Visibility = System.Windows.Visibility.Visible;
            generateNOAAData(pinLocation.Latitude.ToString("N4"), pinLocation.Longitude.ToString("N4"));

        }
        /// <summary>
        /// Downloads two CSV texts for the same point, one with depths and one with intensities,
        /// both in English units and for the partial duration series, and loads each into its
        /// DataTable. A reply whose text before the "PRECIPITATION FREQUENCY ESTIMATES" heading
        /// starts with "result" is treated as a point outside the study area, and nothing is
        /// loaded. If either download fails, the unreachable message is shown instead.
        /// </summary>
        private void generateNOAAData(string latitudeIn, string LongitudeIn)
        {
            #region "NOAA Rainfall data"
            // The coordinates are inserted as the "N4" strings built by the callers.
            string urlNOAADepth = "http://hdsc.nws.noaa.gov/cgi-bin/hdsc/new/fe_text_mean.csv?lat=" + latitudeIn + "&lon=" + LongitudeIn + "&type=pf&data=depth&units=english&series=pds";
            string urlNOAAIntensity = "http://hdsc.nws.noaa.gov/cgi-bin/hdsc/new/fe_text_mean.csv?lat=" + latitudeIn + "&lon=" + LongitudeIn + "&type=pf&data=intensity&units=english&series=pds";
            string nadata = GetCSV(urlNOAADepth);
            // The intensity table is fetched only when the depth table came back. If either
            // fetch fails, the site is reported as unreachable below.
            string nadataIntensity = nadata != null ? GetCSV(urlNOAAIntensity) : null;
            if (nadataIntensity != null)
            {
                // Element 0 is the text before the heading and element 1 the text after it.
                // Substring(0, 6) needs at least six characters before the heading.
                string[] aridfdata = nadata.Split(new string[] { "PRECIPITATION FREQUENCY ESTIMATES" }, StringSplitOptions.None);
                if (aridfdata[0].Substring(0, 6) == "result")
                {
                    MessageBox.Show("Longitude and latitude not within NOAA PFDs study area.  Please correct and try again.");
                    return;
                }
                string[] aridfDataline = aridfdata[1].Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                string[] aridfdataIntensity = nadataIntensity.Split(new string[] { "PRECIPITATION FREQUENCY ESTIMATES" }, StringSplitOptions.None);
                if (aridfdataIntensity[0].Substring(0, 6) == "result")
                {
                    MessageBox.Show("Longitude and latitude not within NOAA PFDs study area.  Please correct and try again.");
                    return;
                }

                string[] aridfdataIntensityline = aridfdataIntensity[1].Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                // Both tables are cleared only after both area checks pass, so a rejected point
                // leaves the previous point's tables in place, while an accepted point fully
                // replaces them.
                NOAAAtlas14IntensityData.Rows.Clear();
                NOAAAtlas14Data.Rows.Clear();
                for (int i = 0; i < 20; i++)
                {
                    string[] ardepth = aridfDataline[i].Split(new string[] { "," }, StringSplitOptions.None);

                    if (i > 0)
                    {
                        NOAAAtlas14Data.Rows.Add(ardepth[0],
                                                 Convert.ToDouble(ardepth[1]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[2]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[3]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[4]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[5]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[6]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[7]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[8]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[9]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[10]).ToString("N2"));
                    }
                }
                for (int i = 0; i < 20; i++)
                {
                    string[] ardepth = aridfdataIntensityline[i].Split(new string[] { "," }, StringSplitOptions.None);

                    if (i > 0)
                    {
                        NOAAAtlas14IntensityData.Rows.Add(ardepth[0],
                                                 Convert.ToDouble(ardepth[1]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[2]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[3]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[4]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[5]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[6]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[7]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[8]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[9]).ToString("N2"),
                                                 Convert.ToDouble(ardepth[10]).ToString("N2"));
                    }
                }

                // Each grid receives its table's default view as DataContext, so the refilled rows
                // appear there.
                dgNOAAData.DataContext = NOAAAtlas14Data.DefaultView;
                dgNOAAIntensityData.DataContext = NOAAAtlas14IntensityData.DefaultView;
            }
            else
            {
                MessageBox.Show("The NOAA Precipitation Frequency Data Server (PFDS) site could not be contacted. This computer may not be able to access the internet, or the NOAA site may temporarily be down.", "NOAA Site Unreachable", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            #endregion
        }
        /// <summary>
        /// Sends a request with a 3000 ms timeout and returns the whole body as text. Any
        /// exception, including a timeout or an HTTP error status, yields null, which
        /// generateNOAAData reports as an unreachable site.
        /// </summary>
        public string GetCSV(string url)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.Timeout = 3000;
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                StreamReader sr = new StreamReader(resp.GetResponseStream());
                string results = sr.ReadToEnd();
                sr.Close();
                return results;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads a delimited text file through the Jet OLE DB text driver: the file's folder is the
        /// data source and the file name is the table. Any "]" in the name is doubled so the name
        /// stays inside the brackets. HDR decides whether the first line supplies column names. The
        /// returned table is named after the file and replaces the initial "result" table. The Jet
        /// 4.0 provider runs only in a 32-bit process.
        /// </summary>
        public DataTable OpenCsvFileAsDataTable(string fileName, bool firstLineIsHeader)
        {

            DataTable dt = new DataTable();
            dt.TableName = "result";

            var fileInfo = new FileInfo(fileName);
            string fileNameOnly = fileInfo.Name;
            string filePath = fileInfo.DirectoryName;

            using (OleDbConnection connection = new OleDbConnection(
                      "Provider=Microsoft.Jet.OleDb.4.0;Data Source=" + filePath + ";" +
                      "Extended Properties=\"Text;HDR=" + (firstLineIsHeader ? "Yes" : "No") + ";FMT=Delimited\""))
            {
                connection.Open();
                using (OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM [" + fileNameOnly.Replace("]", "]]") + "]", connection))
                {
                    DataTable dtCSV = new DataTable(fileNameOnly);
                    adapter.Fill(dtCSV);
                    dt = dtCSV;
                    return dt;
                }
            }
        }
        /// <summary>
        /// AerialMode(true) shows aerial imagery with labels; unchecking switches back to road
        /// mode.
        /// </summary>
        private void satelliteCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            myMap.Mode = new AerialMode(true);
        }

        private void satelliteCheckBox_unchecked(object sender, RoutedEventArgs e)
        {
            myMap.Mode = new RoadMode();
        }

        /// <summary>
        /// Each click moves the map zoom level by two steps; the zoom-out button does the reverse.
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
        /// TryParse fails on null, empty and non-numeric strings, and the extra checks reject the
        /// NaN and infinity texts that TryParse accepts. Example: "-77.0365" gives true and "NaN"
        /// gives false. Parsing uses the current culture.
        /// </summary>
        public static bool IsDoubleRealNumber(string valueToTest)
        {
            double x;
            if (Double.TryParse(valueToTest, out x) && (!double.IsNaN(x)) && (!double.IsInfinity(x)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Showing the map also restores the saved Longitude and Latitude settings when both are
        /// numeric. That calls SetPushpin, which starts the two NOAA downloads at once.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (chkShowMap.IsChecked == true)
            {
                tabMapTabs.Visibility = Visibility.Visible;
                if (StormQ2_Dev2.Properties.Settings.Default.Longitude != null && StormQ2_Dev2.Properties.Settings.Default.Latitude != null
                    && StormQ2_Dev2.Properties.Settings.Default.Longitude != "" && StormQ2_Dev2.Properties.Settings.Default.Latitude != ""
                    && IsDoubleRealNumber(StormQ2_Dev2.Properties.Settings.Default.Longitude) && IsDoubleRealNumber(StormQ2_Dev2.Properties.Settings.Default.Latitude))
                {
                    // Longitude is passed first, matching SetPushpin's parameter order.
                    SetPushpin(Convert.ToDouble(StormQ2_Dev2.Properties.Settings.Default.Longitude), Convert.ToDouble(StormQ2_Dev2.Properties.Settings.Default.Latitude));
                }
            }
            else
            {
                tabMapTabs.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Runs on every click, so unchecking hides the map tab, while checking repeats the
        /// show-and-restore steps of CheckBox_Checked.
        /// </summary>
        private void chkShowMap_Click(object sender, RoutedEventArgs e)
        {
            if (chkShowMap.IsChecked == true)
            {
                tabMapTabs.Visibility = Visibility.Visible;
                if (StormQ2_Dev2.Properties.Settings.Default.Longitude != null && StormQ2_Dev2.Properties.Settings.Default.Latitude != null
                    && StormQ2_Dev2.Properties.Settings.Default.Longitude != "" && StormQ2_Dev2.Properties.Settings.Default.Latitude != ""
                    && IsDoubleRealNumber(StormQ2_Dev2.Properties.Settings.Default.Longitude) && IsDoubleRealNumber(StormQ2_Dev2.Properties.Settings.Default.Latitude))
                {
                    SetPushpin(Convert.ToDouble(StormQ2_Dev2.Properties.Settings.Default.Longitude), Convert.ToDouble(StormQ2_Dev2.Properties.Settings.Default.Latitude));
                }
            }
            else
            {
                tabMapTabs.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Copies the selected path with ObjectExtensions.Copy, then builds a new segment List from
        /// per-segment copies, so the copy holds its own List instance. "-Copy" is appended to the
        /// copied name. Adding raises CollectionChanged, which marks the project changed, and
        /// selecting the new item loads its segments.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listviewTravelTimes.SelectedIndex > -1)
            {

                //Make a copy of the currently selected travel time...
                TravelTimeListClass newTT = ObjectExtensions.Copy<TravelTimeListClass>(SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex]);
                //Make a copy of the List of travel times of the one copied...
                if (SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes != null)
                {
                    List<TravelTimeListClass.TravelTimeClass> originalTtList = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                    List<TravelTimeListClass.TravelTimeClass> copyOfOriginalList = new List<TravelTimeListClass.TravelTimeClass>(originalTtList.Count);
                    foreach (TravelTimeListClass.TravelTimeClass ttclass in originalTtList)
                    {
                        copyOfOriginalList.Add(ObjectExtensions.Copy<TravelTimeListClass.TravelTimeClass>(ttclass));
                    }
                    newTT.TravelTimes = copyOfOriginalList;
                }
                //Add the copied item at the end of the list....
                newTT.TravelTimeName += ("-Copy");
                SQ2.UserProject.ListofTravelTimes.Add(newTT);
                //Select the added item after it is added
                listviewTravelTimes.SelectedItem = newTT;
            }
        }

        private void cb_input_Generic_PreviewDrop(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Because the selection is cleared each time the drop-down opens, choosing the entry that
        /// was already selected still counts as a new selection.
        /// </summary>
        private void cb_input_Generic_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox myLocalComboBox = (ComboBox)sender;
            myLocalComboBox.SelectedItem = -1;
            myLocalComboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Enter geocodes the address text and, when a location is found, pins it; the returned
        /// Location is not used.
        /// </summary>
        private void txt_address_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FindAndDisplayNearbyPOI(Geocode(txt_address.Text));
            }
        }
        /// <summary>
        /// Reads a Bing Maps REST Locations reply in XML. It takes the first Location element, that
        /// element's GeocodePoint whose UsageType is Display, and the point's Latitude and
        /// Longitude, parsed with the invariant culture because XML numbers use '.'. It then calls
        /// SetPushpin. It returns a default Location rather than the found one, returns null when
        /// anything throws (including a null document from a failed request), and returns without
        /// pinning when there are no Location elements.
        /// </summary>
        private Microsoft.Maps.MapControl.WPF.Location FindAndDisplayNearbyPOI(XmlDocument xmlDoc)
        {
            try
            {
                Microsoft.Maps.MapControl.WPF.Location rm = new Microsoft.Maps.MapControl.WPF.Location();
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                // The rest prefix must map to the namespace the reply declares, otherwise the
                // XPath queries find nothing.
                nsmgr.AddNamespace("rest", "http://schemas.microsoft.com/search/local/ws/rest/v1");
                XmlNodeList locationElements = xmlDoc.SelectNodes("//rest:Location", nsmgr);
                if (locationElements.Count != 0)
                {
                    //Retrieve the display location for <Location>
                    XmlNodeList displayNodes = locationElements[0].SelectNodes(".//rest:GeocodePoint/rest:UsageType[.='Display']/parent::node()", nsmgr);

                    // Read Coordinates from <Latitude> and <Longitude> nodes in display node
                    string lat = displayNodes[0].SelectSingleNode(".//rest:Latitude", nsmgr).InnerText;
                    string lon = displayNodes[0].SelectSingleNode(".//rest:Longitude", nsmgr).InnerText;
                    try
                    {
                        SetPushpin(Convert.ToDouble(lon, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(lat, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    catch (Exception e)
                    {
                        return null;
                    }
                }
                return rm;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// Takes longitude first, while Location's constructor takes latitude first, so the order
        /// is swapped here. It centres the map on the point, shows the pin and its coordinate
        /// labels, and fetches the NOAA tables, so every pin placement costs two downloads.
        /// </summary>
        private void SetPushpin(double longitude, double latitude)
        {
            myMap.Focus();
            Microsoft.Maps.MapControl.WPF.Location pinLocation = new Microsoft.Maps.MapControl.WPF.Location(latitude, longitude);
            myMap.Center = pinLocation;

            // The pushpin to add to the map.
            myPushPin.Visibility = System.Windows.Visibility.Visible;
            myPushPin.Location = pinLocation;

            tb_Latitude.Text = "Latitude : " + pinLocation.Latitude.ToString("N4");
            tb_Longitude.Text = "Longitude : " + pinLocation.Longitude.ToString("N4");
            tb_Vertical.Visibility = System.Windows.Visibility.Visible;
            generateNOAAData(pinLocation.Latitude.ToString("N4"), pinLocation.Longitude.ToString("N4"));

        }

        /// <summary>
        /// Builds a Locations request with the query in the URL path and XML output, and returns
        /// the parsed reply, or null when the request fails.
        /// </summary>
        public XmlDocument Geocode(string addressQuery)
        {
            //Replace the value assigned to the string variable BingKey with a valid Bing Maps Key as described
            //in the Getting Started Guide on the MSDN Bing Maps Developer Center.
            string BingKey = "YOUR_BING_MAPS_KEY";

            string geocodeRequest = "http://dev.virtualearth.net/REST/v1/Locations/" + addressQuery + "?o=xml&key=" + BingKey;
            return GetXmlResponse(geocodeRequest);

        }

        /// <summary>
        /// A status other than OK is turned into an exception and, like any network or parse error,
        /// ends in a null return. XmlResolver is set to null so the parser does not fetch external
        /// resources referenced by the document.
        /// </summary>
        private XmlDocument GetXmlResponse(string requestURL)
        {
            HttpWebRequest request = WebRequest.Create(requestURL) as HttpWebRequest;
            try
            {
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new Exception(String.Format(
                        "Server error (HTTP {0}: {1}).",
                        response.StatusCode,
                        response.StatusDescription));

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(response.GetResponseStream());
                    return xmlDoc;
                }
            }
            catch (Exception e)
            {
                return null;
            }

        }
        #endregion
        /// <summary>
        /// Moves the selected path one place up with RemoveAt then Insert and keeps it selected;
        /// for example, index 2 goes to index 1. ListofTravelTimes raises its own change events, so
        /// no rebinding is needed, unlike the segment moves below.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = listviewTravelTimes.SelectedIndex;
            if (index > 0)
            {
                TravelTimeListClass travelTimeListClass = SQ2.UserProject.ListofTravelTimes[index];
                SQ2.UserProject.ListofTravelTimes.RemoveAt(index);
                SQ2.UserProject.ListofTravelTimes.Insert(index - 1, travelTimeListClass);
                listviewTravelTimes.SelectedIndex = index - 1;
            }
        }
        /// <summary>
        /// index + 1 &lt; Count keeps the last path from moving past the end; with three paths,
        /// index 1 moves to 2, while index 2 stays where it is.
        /// </summary>
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = listviewTravelTimes.SelectedIndex;
            if (index >= 0 && index + 1 < SQ2.UserProject.ListofTravelTimes.Count)
            {
                TravelTimeListClass travelTimeListClass = SQ2.UserProject.ListofTravelTimes[index];
                SQ2.UserProject.ListofTravelTimes.RemoveAt(index);
                SQ2.UserProject.ListofTravelTimes.Insert(index + 1, travelTimeListClass);
                listviewTravelTimes.SelectedIndex = index + 1;
            }
        }
        /// <summary>
        /// Does the same swap on the selected path's segments. Since they sit in a plain List,
        /// ItemsSource is cleared and reset before the moved segment is selected again. Order does
        /// not change the total, which is a plain sum.
        /// </summary>
        private void Move_Up_Button_Click_Segments(object sender, RoutedEventArgs e)
        {
            int index = LbListofTt.SelectedIndex;
            if (index > 0)
            {
                TravelTimeListClass.TravelTimeClass TravelTime = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index];
                SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(index);
                SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.Insert(index - 1, TravelTime);
                LbListofTt.ItemsSource = null;
                LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                LbListofTt.SelectedIndex = index - 1;
            }
        }
        /// <summary>
        /// The bound check keeps the last segment in place; for example, with three segments, index
        /// 0 moves to 1.
        /// </summary>
        private void Move_Down_Button_Click_Segments(object sender, RoutedEventArgs e)
        {
            int index = LbListofTt.SelectedIndex;
            if (index >= 0 && index + 1 < SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.Count)
            {
                TravelTimeListClass.TravelTimeClass TravelTime = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes[index];
                SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.RemoveAt(index);
                SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes.Insert(index + 1, TravelTime);
                LbListofTt.ItemsSource = null;
                LbListofTt.ItemsSource = SQ2.UserProject.ListofTravelTimes[listviewTravelTimes.SelectedIndex].TravelTimes;
                LbListofTt.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Activates the owner window, if there is one, so focus returns to it when this window
        /// closes.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            Window window = (Window)sender;
            if (window.Owner != null)
            {
                window.Owner.Activate();
            }
        }
        /// <summary>
        /// Regenerates all lookup collections each time the window becomes active. Each combo
        /// source is set to null and then back, so the property value changes twice even though the
        /// same collection object is assigned again.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            SQ2.UserProject.ManningOverlandEntries.Clear();
            SQ2.UserProject.ManningChannelEntries.Clear();
            SQ2.UserProject.ManningPipeEntries.Clear();
            ManningEntryGeneration.CreateManningEntries();

            SQ2.UserProject.KEntries.Clear();
            KEntryGeneration.CreateKEntries();

            SQ2.UserProject.CEntries.Clear();
            CEntryGeneration.CreateCEntries();

            SQ2.UserProject.CNEntries.Clear();
            CNEntryGeneration.CreateCNEntries();

            scb_OverlandManningOne.MyItemsSource = null;
            scb_OverlandManningTwo.MyItemsSource = null;
            scb_ChannelManning.MyItemsSource = null;
            scb_KCoefficient.MyItemsSource = null;
            scb_RationalCs.MyItemsSource = null;
            scb_CurveNumbers.MyItemsSource = null;


            scb_OverlandManningOne.MyItemsSource = SQ2.UserProject.ManningOverlandEntries;
            scb_OverlandManningTwo.MyItemsSource = SQ2.UserProject.ManningOverlandEntries;
            scb_ChannelManning.MyItemsSource = SQ2.UserProject.ManningChannelEntries;
            scb_KCoefficient.MyItemsSource = SQ2.UserProject.KEntries;
            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;
            scb_CurveNumbers.MyItemsSource = SQ2.UserProject.CNEntries;

        }
        /// <summary>
        /// Accepts a value of a numeric type, a bool or a numeric string, and checks min ≤ value ≤
        /// max. On failure it flags groupBox with a red header and a 2-pixel red border; on success
        /// it restores normalTextString with a 1-pixel border. Null or DateTime returns false
        /// without touching the box. A string that fails double.Parse, or any other type, ends in
        /// the empty catch and returns false, also leaving the box as it was.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, string normalTextString, string caption, double min, double max)
        {
            TextBlock tb = new TextBlock();
            if (Expression == null || Expression is DateTime) { return false; }
            if (Expression is short || Expression is int ||
                Expression is long || Expression is decimal ||
                Expression is float || Expression is double || Expression is bool)    //integerRealNumber
            {
                // Example with min 0 and max 1000: 1200 fails and, under an en-US culture, the
                // header reads "Error : 0.00 < Length <= 1,000.00"; exactly 0 or 1000 passes,
                // because both bounds are inclusive.
                if (Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max)
                {
                    tb.Text = $"Error : {min.ToString("N2")} < {caption} <= {max.ToString("N2")}";
                    tb.Foreground = Brushes.Red;
                    groupBox.Header = tb;
                    //Define border
                    groupBox.BorderThickness = new Thickness(2);
                    //Define border brush
                    groupBox.BorderBrush = Brushes.Red;
                    return false; //bypass integerRealNumber methods if it is an error
                }
                //Case where the value entered is correct or incorrect.
                else
                {
                    double.Parse(Expression.ToString());
                    tb.Text = normalTextString;
                    tb.Foreground = Brushes.Black;
                    groupBox.Header = tb;
                    //Define border
                    groupBox.BorderThickness = new Thickness(1);
                    //Define border brush
                    groupBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5");
                    return true;
                }
            }
            else
            {
                try
                {
                    double results = 0;
                    if (Expression is string)
                    {
                        // double.Parse uses the current culture; an empty or non-numeric string
                        // throws and lands in the empty catch below.
                        results = double.Parse(Expression as string);
                        if (results < min || results > max)
                        {
                            tb.Text = $"Error : {min.ToString("N2")} < {caption} <= {max.ToString("N2")}";
                            tb.Foreground = Brushes.Red;
                            groupBox.Header = tb;
                            //Define border
                            groupBox.BorderThickness = new Thickness(2);
                            //Define border brush
                            groupBox.BorderBrush = Brushes.Red;
                            return false;
                        }
                        //Case where the value entered is correct or incorrect.
                        else
                        {
                            double.Parse(Expression.ToString());
                            tb.Text = normalTextString;
                            tb.Foreground = Brushes.Black;
                            groupBox.Header = tb;
                            //Define border
                            groupBox.BorderThickness = new Thickness(1);
                            //Define border brush
                            groupBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5");
                            return true;
                        }
                    }
                    else { throw new Exception(); }
                }
                catch { }
            }
            return false;
        }



        /// <summary>
        /// Hides the map after the message; MyMap_Loaded makes it visible again when a later load
        /// succeeds.
        /// </summary>
        private void MyMap_LoadingError(object sender, LoadingErrorEventArgs e)
        {
            MessageBox.Show($"An error occured loading the map. Is this computer connected to the internet?");
            myMap.Visibility = System.Windows.Visibility.Hidden;
        }

        private void MyMap_Loaded(object sender, RoutedEventArgs e)
        {
            myMap.Visibility = System.Windows.Visibility.Visible;
        }
    }


}
