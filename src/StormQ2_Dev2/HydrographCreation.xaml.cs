/*
 * Manages the project's list of hydrographs for this window. It adds new hydrographs of a chosen
 * type, each with its own default tables and settings. It also selects, reorders, copies and
 * renames them, and keeps the map pushpin, the NOAA grid and the county a/b coefficient grid in
 * step with the selected one. All handlers share SQ2.UserProject: ListofHydrographs holds the
 * items, GHValue.ChangesMade marks unsaved edits, and GHValue.MasterGlobalHydrographIndex hands
 * out global indexes. listvHydrographs.SelectedIndex is the position every handler uses to index
 * that list, so it must be valid (not -1) before a handler reads from the list. Most edits end by
 * calling Compute so the results reflect the change.
 */
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using StormQ2_Dev2.Properties;
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using Microsoft.Maps.MapControl.WPF;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO.Compression;
using System.Windows.Media.Converters;
using System.Windows.Media.Imaging;

namespace StormQ2_Dev2
{
    public partial class HydrographCreation : Window
    {

        /// <summary>
        /// Rebuilds abTable from scratch as a fixed lookup grid: one row per county or city,
        /// holding an A and a B value for each of three return periods. The values are literals in
        /// this method, so calling it again always gives the same table.
        /// </summary>
        public void PopulateabTable()
        {
            // A new table is created on each call, so any grid bound to an earlier abTable
            // instance keeps showing that old instance until it is rebound.
            abTable = new DataTable();
            abTable.TableName = "abTable";
            abTable.Columns.Add("County", typeof(string));
            abTable.Columns.Add("CountyNumber", typeof(string));
            abTable.Columns.Add("A2Year", typeof(double));
            abTable.Columns.Add("B2Year", typeof(double));
            abTable.Columns.Add("A10Year", typeof(double));
            abTable.Columns.Add("B10Year", typeof(double));
            abTable.Columns.Add("A100Year", typeof(double));
            abTable.Columns.Add("B100Year", typeof(double));

            // The columns are renamed to short names such as A10Y and B10Y. The coefficient grid's
            // double-click handler builds column names as "A" or "B" plus the period text, so
            // these short names must stay in step with it.
            abTable.Columns[0].ColumnName = "County";
            abTable.Columns[1].ColumnName = "CountyNumber";
            abTable.Columns[2].ColumnName = "A2Y";
            abTable.Columns[3].ColumnName = "B2Y";
            abTable.Columns[4].ColumnName = "A10Y";
            abTable.Columns[5].ColumnName = "B10Y";
            abTable.Columns[6].ColumnName = "A100Y";
            abTable.Columns[7].ColumnName = "B100Y";

            abTable.Rows.Clear();

            // CountyNumber is stored as a string because some rows hold two numbers joined by a
            // slash. County names are not unique: "Richmond" appears with number 79 here and again
            // with "127/43" below, so a single-row lookup should match on CountyNumber.
            abTable.Rows.Add(new object[] { "Arlington", "0", 119.34, 17.86, 178.78, 20.66, 267.54, 22.32 });
            abTable.Rows.Add(new object[] { "Accomack", "1", 107.75, 14.69, 175.9, 20.64, 277.44, 24.82 });
            abTable.Rows.Add(new object[] { "Albemarle", "2", 106.02, 15.51, 161.6, 18.73, 244.82, 20.81 });
            abTable.Rows.Add(new object[] { "Allegheny", "3", 95.47, 13.98, 145.89, 17.27, 220.94, 19.29 });
            abTable.Rows.Add(new object[] { "Amelia", "4", 112.68, 15.11, 173.16, 18.81, 266.77, 22.13 });
            abTable.Rows.Add(new object[] { "Amherst", "5", 106.72, 15.39, 162.75, 18.83, 245.52, 21.02 });
            abTable.Rows.Add(new object[] { "Appomattox", "6", 109.11, 15.39, 167.44, 19.12, 254.03, 21.61 });
            abTable.Rows.Add(new object[] { "Augusta", "7", 84.21, 10.44, 135.74, 14.54, 210.02, 16.99 });
            abTable.Rows.Add(new object[] { "Bedford", "9", 114.59, 17.21, 171.51, 20.47, 258.17, 22.80 });
            abTable.Rows.Add(new object[] { "Bland", "10", 105.33, 16.56, 162.75, 20.41, 247.84, 22.87 });
            abTable.Rows.Add(new object[] { "Botetourt", "11", 110.32, 16.95, 164.94, 20.01, 247.92, 22.16 });
            abTable.Rows.Add(new object[] { "Brunswick", "12", 126.74, 17.27, 190.73, 21.52, 287.02, 24.46 });
            abTable.Rows.Add(new object[] { "Buchanan", "13", 87.14, 13.22, 128.51, 15.15, 189.98, 16.22 });
            abTable.Rows.Add(new object[] { "Buckingham", "14", 109.95, 15.41, 168.28, 19.11, 254.59, 21.47 });
            abTable.Rows.Add(new object[] { "Campbell", "15", 110.26, 15.76, 167.27, 19.18, 252.65, 21.56 });
            abTable.Rows.Add(new object[] { "Caroline", "16", 121.21, 17.33, 182.56, 20.88, 275.65, 23.3 });
            abTable.Rows.Add(new object[] { "Carroll", "17", 119.79, 18.65, 188.13, 23.81, 288.94, 27.06 });
            abTable.Rows.Add(new object[] { "Charles City", "18", 124.23, 17.14, 186.52, 21.05, 281.04, 23.85 });
            abTable.Rows.Add(new object[] { "Charlotte", "19", 109.87, 14.71, 171.75, 19.25, 265.18, 22.56 });
            abTable.Rows.Add(new object[] { "Chesterfield", "20", 124.66, 17.55, 186.15, 21.03, 277.94, 23.26 });
            abTable.Rows.Add(new object[] { "Clarke", "21", 94.13, 12.88, 141.03, 15.39, 210.66, 16.85 });
            abTable.Rows.Add(new object[] { "Craig", "22", 106.67, 16.54, 166.19, 20.94, 251.27, 22.95 });
            abTable.Rows.Add(new object[] { "Culpeper", "23", 111.9, 16.25, 169.78, 19.51, 255.26, 21.52 });
            abTable.Rows.Add(new object[] { "Cumberland", "24", 111.34, 15.29, 172.73, 19.29, 271.55, 24.02 });
            abTable.Rows.Add(new object[] { "Dickenson", "25", 87.03, 13.1, 128.09, 14.82, 190.08, 15.98 });
            abTable.Rows.Add(new object[] { "Dinwiddie", "26", 125.08, 17.29, 189.77, 21.51, 284.68, 24.02 });
            abTable.Rows.Add(new object[] { "Essex", "28", 119.7, 16.76, 180.5, 20.18, 271.79, 22.58 });
            abTable.Rows.Add(new object[] { "Fairfax", "29", 117.06, 17.34, 178.32, 20.49, 269.23, 22.4 });
            abTable.Rows.Add(new object[] { "Fauquier", "30", 116.55, 17.52, 172.47, 20.02, 255.06, 21.38 });
            abTable.Rows.Add(new object[] { "Floyd", "31", 121.22, 19.16, 185.59, 23.38, 281.91, 26.26 });
            abTable.Rows.Add(new object[] { "Frederick", "34", 93.79, 13.15, 141.02, 15.77, 211.4, 17.42 });
            abTable.Rows.Add(new object[] { "Giles", "35", 106.14, 16.72, 165.04, 20.8, 252.79, 23.46 });
            abTable.Rows.Add(new object[] { "Gloucester", "36", 119.62, 16.09, 182.54, 20.4, 276.43, 23.35 });
            abTable.Rows.Add(new object[] { "Goochland", "37", 114.42, 15.95, 177.24, 19.93, 269.07, 22.27 });
            abTable.Rows.Add(new object[] { "Grayson", "38", 119.29, 18.94, 176.02, 22.06, 262.24, 24.25 });
            abTable.Rows.Add(new object[] { "Green", "39", 105.71, 15.1, 159.92, 18.2, 241.18, 20.34 });
            abTable.Rows.Add(new object[] { "Greensville", "40", 129.97, 17.8, 194.08, 22.01, 291.37, 24.83 });
            abTable.Rows.Add(new object[] { "Halifax", "41", 111.92, 15.14, 173.81, 19.52, 267.09, 22.7 });
            abTable.Rows.Add(new object[] { "Hanover", "42", 122.8, 17.29, 185.01, 20.91, 278.4, 23.4 });
            abTable.Rows.Add(new object[] { "Henrico", "43", 123.51, 17.35, 185.51, 21.13, 277.61, 23.44 });
            abTable.Rows.Add(new object[] { "Henry", "44", 116.19, 17.33, 177.84, 21.34, 270.32, 24.01 });
            abTable.Rows.Add(new object[] { "Highland", "45", 90.13, 12.61, 134.38, 15.02, 199.74, 16.5 });
            abTable.Rows.Add(new object[] { "Isle of Wight", "46", 125.69, 17.02, 190.34, 21.71, 287.14, 24.73 });
            abTable.Rows.Add(new object[] { "James City", "47", 121.86, 16.58, 185.06, 20.81, 279.14, 23.67 });
            abTable.Rows.Add(new object[] { "King George", "48", 120.31, 17.28, 181.05, 20.5, 273.29, 22.83 });
            abTable.Rows.Add(new object[] { "King & Queen", "49", 113.84, 15.29, 179.09, 19.95, 275.98, 23.15 });
            abTable.Rows.Add(new object[] { "King William", "50", 114.92, 15.58, 180.36, 20.13, 277.03, 23.26 });
            abTable.Rows.Add(new object[] { "Lancaster", "51", 109.8, 14.49, 170.27, 18.72, 259.78, 21.41 });
            abTable.Rows.Add(new object[] { "Lee", "52", 93.78, 14.4, 143.28, 17.58, 215.1, 19.22 });
            abTable.Rows.Add(new object[] { "Loudoun", "53", 104.05, 14.91, 157.67, 17.71, 237.83, 19.65 });
            abTable.Rows.Add(new object[] { "Louisa", "54", 112.63, 15.89, 174.35, 19.72, 265.2, 22.11 });
            abTable.Rows.Add(new object[] { "Lunenberg", "55", 122.01, 16.82, 184.7, 20.8, 278.38, 23.48 });
            abTable.Rows.Add(new object[] { "Madison", "56", 106.87, 15.33, 161.43, 18.49, 242.78, 20.62 });
            abTable.Rows.Add(new object[] { "Mathews", "57", 118.61, 15.83, 180.56, 20.17, 274.12, 23.29 });
            abTable.Rows.Add(new object[] { "Mecklenberg", "58", 121.77, 16.55, 184.54, 20.74, 278.33, 23.48 });
            abTable.Rows.Add(new object[] { "Middlesex", "59", 110.72, 14.57, 172.76, 19.15, 264.49, 22.13 });
            abTable.Rows.Add(new object[] { "Montgomery", "60", 118.78, 19.21, 176.95, 22.39, 262.93, 24.17 });
            abTable.Rows.Add(new object[] { "Nelson", "62", 103.46, 14.52, 160.23, 18.36, 245.04, 20.89 });
            abTable.Rows.Add(new object[] { "New Kent", "63", 121.03, 16.58, 183.93, 20.72, 277.89, 23.51 });
            abTable.Rows.Add(new object[] { "Norfolk", "64", 124.88, 17.02, 190.64, 22.14, 288.73, 25.6 });
            abTable.Rows.Add(new object[] { "Northampton", "65", 111.07, 14.78, 173.72, 19.63, 267.48, 23.04 });
            abTable.Rows.Add(new object[] { "Northumberland", "66", 111.2, 14.99, 171.55, 19.0, 260.59, 21.63 });
            abTable.Rows.Add(new object[] { "Nottoway", "67", 122.38, 17.06, 183.97, 20.87, 275.78, 23.19 });
            abTable.Rows.Add(new object[] { "Orange", "68", 116.77, 16.63, 178.14, 20.19, 270.55, 22.72 });
            abTable.Rows.Add(new object[] { "Page", "69", 84.19, 10.29, 135.43, 14.29, 209.57, 16.86 });
            abTable.Rows.Add(new object[] { "Patrick", "70", 123.68, 19.26, 189.08, 23.6, 284.78, 26.12 });
            abTable.Rows.Add(new object[] { "Powhatan", "72", 114.14, 15.64, 175.93, 19.65, 266.86, 22.15 });
            abTable.Rows.Add(new object[] { "Pittsylvania", "71", 112.3, 16.02, 173.58, 20.27, 263.51, 22.98 });
            abTable.Rows.Add(new object[] { "Prince Edward", "73", 111.01, 15.06, 172.73, 19.29, 264.28, 22.2 });
            abTable.Rows.Add(new object[] { "Prince George", "74", 126.22, 17.46, 188.62, 21.39, 283.12, 24.09 });
            abTable.Rows.Add(new object[] { "Virginia Beach", "75", 129.2, 17.84, 196.25, 22.74, 294.74, 26.33 });
            abTable.Rows.Add(new object[] { "Prince William", "76", 116.04, 17.08, 176.18, 20.19, 266.75, 22.36 });
            abTable.Rows.Add(new object[] { "Pulaski", "77", 117.44, 18.71, 182.33, 23.39, 279.39, 26.49 });
            abTable.Rows.Add(new object[] { "Rappahannock", "78", 104.86, 15.05, 159.4, 18.34, 239.3, 20.19 });
            abTable.Rows.Add(new object[] { "Richmond", "79", 117.41, 16.23, 177.35, 19.85, 267.2, 22.24 });
            abTable.Rows.Add(new object[] { "Roanoke", "80", 117.53, 18.79, 174.97, 21.8, 261.95, 23.81 });
            abTable.Rows.Add(new object[] { "Rockbridge", "81", 84.23, 10.46, 143.41, 15.89, 229.43, 19.56 });
            abTable.Rows.Add(new object[] { "Rockingham", "82", 83.83, 10.55, 128.8, 13.37, 195.24, 15.29 });
            abTable.Rows.Add(new object[] { "Russell", "83", 92.64, 14.17, 143.0, 17.32, 216.4, 19.36 });
            abTable.Rows.Add(new object[] { "Scott", "84", 92.64, 14.17, 143.0, 17.32, 216.4, 19.36 });
            abTable.Rows.Add(new object[] { "Smyth", "86", 106.19, 16.57, 169.3, 21.37, 262.49, 24.57 });
            abTable.Rows.Add(new object[] { "Southampton", "87", 129.91, 17.77, 195.84, 22.34, 294.4, 25.43 });
            abTable.Rows.Add(new object[] { "Spotsylvania", "88", 117.31, 16.86, 179.21, 20.48, 269.84, 22.55 });
            abTable.Rows.Add(new object[] { "Stafford", "89", 118.72, 17.34, 179.62, 20.64, 270.74, 22.79 });
            abTable.Rows.Add(new object[] { "Surry", "90", 124.79, 16.97, 188.62, 21.39, 283.36, 24.16 });
            abTable.Rows.Add(new object[] { "Sussex", "91", 130.37, 18.03, 193.23, 21.91, 287.99, 24.56 });
            abTable.Rows.Add(new object[] { "Tazewell", "92", 91.25, 13.56, 141.61, 17.04, 217.59, 19.48 });
            abTable.Rows.Add(new object[] { "Warren", "93", 89.03, 11.53, 137.69, 14.73, 210.46, 16.87 });
            abTable.Rows.Add(new object[] { "Washington", "95", 106.65, 16.86, 162.19, 20.02, 244.6, 21.98 });
            abTable.Rows.Add(new object[] { "Westmoreland", "96", 114.4, 15.76, 174.96, 19.47, 266.16, 22.12 });
            abTable.Rows.Add(new object[] { "Wise", "97", 89.83, 13.49, 132.05, 15.44, 194.1, 16.35 });
            abTable.Rows.Add(new object[] { "Wythe", "98", 116.78, 18.83, 174.91, 22.13, 261.68, 24.25 });
            abTable.Rows.Add(new object[] { "York", "99", 122.93, 16.72, 186.78, 21.22, 282.8, 24.39 });

            // These rows carry combined numbers such as "127/43". A numeric parse of CountyNumber
            // would fail on them, so the column must be treated as text.
            abTable.Rows.Add(new object[] { "Richmond", "127/43", 122.47, 17.10, 185.51, 21.13, 278.85, 23.60});
            abTable.Rows.Add(new object[] { "Hampton", "114/27", 123.93, 16.94, 186.78, 21.22, 283.18, 24.56 });
            abTable.Rows.Add(new object[] { "Lynchburg", "118/15", 107.39, 15.15, 166.87, 19.37, 255.02, 22.08 });
            abTable.Rows.Add(new object[] { "Suffolk", "133/61", 129.97, 17.80, 196.63, 22.61, 298.69, 26.35 });
            abTable.Rows.Add(new object[] { "Newport News", "121/94", 126.11, 17.37, 189.27, 21.62, 285.24, 24.71 });
        }

        /// <summary>
        /// Any add, remove or move in the hydrograph collection marks the project as changed, and
        /// keeps each item's PropertyChanged subscription in step with its membership in the
        /// collection.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;

            // To register for new items
            if (e.NewItems != null)
            {
                // Every new item must be a HydrographClass; the cast throws for any other type.
                foreach (Object item in e.NewItems)
                    ((HydrographClass)item).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MyType_PropertyChanged);
            }
            // To unregister removed items
            if (e.OldItems != null)
            {
                // Unsubscribing with a freshly built delegate works because delegates compare
                // equal when their target and method match. This detaches removed items so they no
                // longer call back into this window.
                foreach (Object item in e.OldItems)
                    ((HydrographClass)item).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MyType_PropertyChanged);
            }
        }

        /// <summary>
        /// Looks up the TextBox that has keyboard focus within this window, if any, and tests
        /// whether it is the EditableText box. It changes no state.
        /// </summary>
        private void MyType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var textbox = FocusManager.GetFocusedElement(this) as TextBox;
            if (textbox != null)
            {
                if (textbox.Name == "EditableText")
                {
                    // this is our EditableText TextBox
                }
            }
        }

        /// <summary>
        /// The edited text becomes the Name of the hydrograph whose box lost focus, and results
        /// are then recomputed.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            // The box's DataContext must be a HydrographClass, otherwise the cast throws.
            TextBox tb = (TextBox)sender;

            var anotherTestString = tb.Text;
            ((HydrographClass)tb.DataContext).Name = anotherTestString;

            // The recompute runs after the Name is set, so the results use the new name.
            Compute();
        }

        /// <summary>
        /// Loads the selected hydrograph's inputs into the page, stores snapshots of the two plots
        /// on it, restores its map location when it has valid coordinates, then recomputes.
        /// </summary>
        private void listvHydrographs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // SelectedIndex is -1 when nothing is selected (for example after the list is
            // cleared); every step below indexes the list with it, so the handler stops here.
            if (listvHydrographs.SelectedIndex < 0)
                return;
            var tempHG = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
            if (tempHG.Type == "TR-55")
            {
                // Setting ItemsSource to null before assigning the TR-55 table makes the grid
                // rebind even when the same table instance is assigned again.
                sfdgvInputTR55Area.ItemsSource = null;
                sfdgvInputTR55Area.ItemsSource = (DataTable)(tempHG.UserInputTR55);
            }

            // OxyPlot Bitmap
            PngExporter pngExp = new PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
            // The plot images are taken before the Compute call at the end of this handler. They
            // therefore hold whatever the plot controls show at the moment the selection changes,
            // not the result recomputed for this selection.
            System.Windows.Media.Imaging.BitmapSource bitmapSource = pngExp.ExportToBitmap(UnitHydrographPlot);
            // Each 526x270 bitmap with a white background is stored on the hydrograph as a Base64
            // string in a string property.
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UnitHydrographPlot = SQ2GlobalMethods.ReturnBase64String(bitmapSource);

            System.Windows.Media.Imaging.BitmapSource bitmapSource2 = pngExp.ExportToBitmap(FinalHydrographPlot);
            SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FinalHydrographPlot = SQ2GlobalMethods.ReturnBase64String(bitmapSource2);

            // Every selection change returns the view to the first tab.
            tabHydrographs.SelectedIndex = 0;
            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude != null && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude != null && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data != null && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude != "" && SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude != "" && IsDoubleRealNumber(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude) && IsDoubleRealNumber(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude))
            {
                // Clearing DataContext first forces the grid to refresh even when the same NOAA
                // table is assigned again.
                dgNOAAData.DataContext = null;
                dgNOAAData.DataContext = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].NOAAAtlas14Data;
                Location Loc = new Location();
                Loc.Latitude = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude);
                Loc.Longitude = Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude);
                myMap.Center = Loc;
                myPushPin.Visibility = Visibility.Visible;
                myPushPin.Location = Loc;
            }

            // Compute runs on every non-empty selection, even when the map block above was
            // skipped.
            Compute();
        }

        /// <summary>
        /// Returns true only for text that parses to a finite double; null, empty or non-numeric
        /// text gives false. For example, "37.5" gives true and "abc" gives false. The NaN and
        /// infinity checks reject the NaN and infinity symbols, which TryParse otherwise accepts.
        /// </summary>
        public static bool IsDoubleRealNumber(string valueToTest)
        {
            double result;

            if (double.TryParse(valueToTest, out result) &&
                !double.IsNaN(result) &&
                !double.IsInfinity(result))
            {
                // Parsed a valid correct value into result.
                return true;
            }
            else
            {
                // Did not work (result = 0)
                return false;
            }
        }

        /// <summary>
        /// The sender must be a MenuItem: its Header text selects the hydrograph type and must
        /// match one of the literals below exactly. A header that matches none of them still adds a
        /// hydrograph, with no Type set.
        /// </summary>
        private void buttonAddHydrographs_Click(object sender, RoutedEventArgs e)
        {
            string HydroType = ((MenuItem)sender).Header.ToString();
            HydrographClass NewHydrograph = new HydrographClass();
            NewHydrograph.HydrographType = HydroType;
            HydrographClass hydrographCreation = new HydrographClass();

            // The two NRCS types set up the same four-column unit hydrograph table. They differ
            // only in the shape factor used when the UHShapeConstant setting is empty: "484" for
            // curvilinear and an empty string for triangular.
            if (HydroType == "NRCS Curvilinear")
            {
                hydrographCreation.Type = "NRCS Curvilinear";

                // Set Default shape factor
                if (Properties.Settings.Default.UHShapeConstant != "")
                    hydrographCreation.ShapeFactor = Properties.Settings.Default.UHShapeConstant;
                else
                    hydrographCreation.ShapeFactor = "484"; // Set default

                DataTable UHGeneration = new DataTable();
                UHGeneration.TableName = "UHGeneration";
                UHGeneration.Columns.Add("Time ratios (t/Tp)", typeof(double));
                UHGeneration.Columns.Add("Time (hours)", typeof(double));
                UHGeneration.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
                UHGeneration.Columns.Add("Discharges (cfs)", typeof(double));
                hydrographCreation.UnitHydrographTable = UHGeneration;
            }
            else if (HydroType == "NRCS Triangular")
            {
                hydrographCreation.Type = "NRCS Triangular";

                // Set Default shape factor
                if (Properties.Settings.Default.UHShapeConstant != "")
                    hydrographCreation.ShapeFactor = Properties.Settings.Default.UHShapeConstant;
                else
                    hydrographCreation.ShapeFactor = ""; // Set default

                DataTable UHGeneration = new DataTable();
                UHGeneration.TableName = "UHGeneration";
                UHGeneration.Columns.Add("Time ratios (t/Tp)", typeof(double));
                UHGeneration.Columns.Add("Time (hours)", typeof(double));
                UHGeneration.Columns.Add("Discharge Ratios (q/qp)", typeof(double));
                UHGeneration.Columns.Add("Discharges (cfs)", typeof(double));
                hydrographCreation.UnitHydrographTable = UHGeneration;
            }
            else if (HydroType == "Modified Rational (VA)")
            {
                hydrographCreation.Type = "Modified Rational (VA)";
                DateTime hsTime = DateTime.Now;
                DateTime hgTime = Properties.Settings.Default.HydrographStart;

                // The start time is taken from the HydrographStart setting.
                hydrographCreation.StartTime = Properties.Settings.Default.HydrographStart;
            }
            else if (HydroType == "Snyder")
            {
                hydrographCreation.Type = "Snyder";
            }
            else if (HydroType == "TR-55 Tabular")
            {
                // BadDataTR55 is called before the new TR-55 input table exists and before the
                // grid is rebound to it.
                BadDataTR55();

                // The stored Type is "TR-55", not the menu text "TR-55 Tabular". Later checks in
                // this window compare against "TR-55".
                hydrographCreation.Type = "TR-55";

                hydrographCreation.UserInputTR55 = new DataTable();
                hydrographCreation.UserInputTR55.TableName = "InputTR55AreaTable";
                hydrographCreation.UserInputTR55.Columns.Add("Description", typeof(string));
                hydrographCreation.UserInputTR55.Columns.Add("Area", typeof(double));
                hydrographCreation.UserInputTR55.Columns.Add("CN", typeof(double));
                hydrographCreation.UserInputTR55.Columns.Add("TC", typeof(double));
                hydrographCreation.UserInputTR55.Columns.Add("TT", typeof(double));

                hydrographCreation.UserInputTR55.Columns[0].ColumnName = "Description";
                hydrographCreation.UserInputTR55.Columns[1].ColumnName = "Area";
                hydrographCreation.UserInputTR55.Columns[2].ColumnName = "CN";
                hydrographCreation.UserInputTR55.Columns[3].ColumnName = "TC";
                hydrographCreation.UserInputTR55.Columns[4].ColumnName = "TT";
                // The input grid is bound to the new table straight away, before the hydrograph is
                // added to the list.
                sfdgvInputTR55Area.ItemsSource = hydrographCreation.UserInputTR55;
                hydrographCreation.DistributionTypeTR55 = "Type II";

                DateTime hsTime = DateTime.Now;
                DateTime hgTime = Properties.Settings.Default.HydrographStart;

                hydrographCreation.StartTime = Properties.Settings.Default.HydrographStart;

                // The NOAA table's eleven text columns are added with display-style names and then
                // renamed Col0 through Col10. Col0 through Col10 are the names any lookup must
                // use.
                DataTable NOAAtable = new DataTable();
                NOAAtable.TableName = "NOAAtable";
                NOAAtable.Columns.Add("Return Period\r\n(yrs)", typeof(string));
                NOAAtable.Columns.Add("1-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("2-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("5-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("10-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("25-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("50-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("100-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("200-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("500-year\r\n(in.)", typeof(string));
                NOAAtable.Columns.Add("1000-year\r\n(in.)", typeof(string));

                NOAAtable.Columns[0].ColumnName = "Col0";
                NOAAtable.Columns[1].ColumnName = "Col1";
                NOAAtable.Columns[2].ColumnName = "Col2";
                NOAAtable.Columns[3].ColumnName = "Col3";
                NOAAtable.Columns[4].ColumnName = "Col4";
                NOAAtable.Columns[5].ColumnName = "Col5";
                NOAAtable.Columns[6].ColumnName = "Col6";
                NOAAtable.Columns[7].ColumnName = "Col7";
                NOAAtable.Columns[8].ColumnName = "Col8";
                NOAAtable.Columns[9].ColumnName = "Col9";
                NOAAtable.Columns[10].ColumnName = "Col10";
                hydrographCreation.NOAAAtlas14Data = NOAAtable;

                // Coordinates are copied from settings only when both are non-null. An empty
                // string still passes this check.
                if (Properties.Settings.Default.Longitude != null && Properties.Settings.Default.Latitude != null)
                {

                    hydrographCreation.Latitude = Properties.Settings.Default.Latitude;
                    hydrographCreation.Longitude = Properties.Settings.Default.Longitude;
                }
            }
            else if (HydroType == "Triangular/Trapezoidal UH")
            {
                hydrographCreation.Type = "Triangular/Trapezoidal UH";
                DateTime hsTime = DateTime.Now;
                DateTime hgTime = Properties.Settings.Default.HydrographStart;

                hydrographCreation.StartTime = Properties.Settings.Default.HydrographStart;
            }
            else if (HydroType == "Empirical (Deconvolution)")
            {
                // The menu text "Empirical (Deconvolution)" is stored as the shorter Type
                // "Deconvolution".
                hydrographCreation.Type = "Deconvolution";
            }
            else if (HydroType == "User Input")
            {
                hydrographCreation.Type = "User Input";
                DateTime hsTime = DateTime.Now;
                DateTime hgTime = Properties.Settings.Default.HydrographStart;

                hydrographCreation.StartTime = Properties.Settings.Default.HydrographStart;
            }
            // Names count from the current list size. With 3 hydrographs the new one is
            // "Hydrograph #4". After a deletion the count falls, so a later name can repeat an
            // existing one.
            if (SQ2.UserProject.ListofHydrographs != null)
            {
                hydrographCreation.Name = "Hydrograph #" + (SQ2.UserProject.ListofHydrographs.Count + 1).ToString();
            }
            // Each non-TR-55 hydrograph takes the next master index. If the master index is 5, it
            // becomes 6 and the new hydrograph gets 6. TR-55 hydrographs get no single index here;
            // the copy handler gives them one index per checked return period instead.
            if (hydrographCreation.Type != "TR-55")
            {
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                hydrographCreation.GlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }

            // Add appends, so the new hydrograph sits at Count - 1, and selecting that index makes
            // it current.
            SQ2.UserProject.ListofHydrographs.Add(hydrographCreation);
            listvHydrographs.SelectedIndex = SQ2.UserProject.ListofHydrographs.Count - 1;

            // The default return-period checkboxes are applied after the new hydrograph is
            // selected, so they are set while it is the current item. They can only turn boxes on,
            // never off.
            if (HydroType == "TR-55 Tabular")
            {
                if (Properties.Settings.Default.TR551YearChecked)
                    chkTR551Year.IsChecked = true;
                if (Properties.Settings.Default.TR552YearChecked)
                    chkTR552Year.IsChecked = true;
                if (Properties.Settings.Default.TR555YearChecked)
                    chkTR555Year.IsChecked = true;
                if (Properties.Settings.Default.TR5510YearChecked)
                    chkTR5510Year.IsChecked = true;
                if (Properties.Settings.Default.TR5525YearChecked)
                    chkTR5525Year.IsChecked = true;
                if (Properties.Settings.Default.TR5550YearChecked)
                    chkTR5550Year.IsChecked = true;
                if (Properties.Settings.Default.TR55100YearChecked)
                    chkTR55100Year.IsChecked = true;

                // Places the pin from the coordinates copied from settings above. SetPushpin
                // swallows any parse or index error.
                if (Properties.Settings.Default.Longitude != null && Properties.Settings.Default.Latitude != null)
                {
                    SetPushpin();
                }
            }

        }

        /// <summary>
        /// Downloads the body of the given URL as a string. On any failure it shows the full
        /// exception text in a message box and returns null, so callers must check for null.
        /// </summary>
        public string GetCSV(string url)
        {
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.CreateHttp(url);

                HttpWebResponse response = (HttpWebResponse)myReq.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                string CSVFile = sr.ReadToEnd();
                // Closing the reader also closes the response stream beneath it.
                sr.Close();

                return CSVFile;
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads a delimited text file through the Jet OLE DB text driver. The folder is the data
        /// source and the file name is the table, so "C:\data\rain.csv" becomes Data Source
        /// "C:\data" with SELECT * FROM [rain.csv]. The Jet 4.0 provider is available only to
        /// 32-bit processes. Open and query errors are not caught and reach the caller.
        /// </summary>
        public DataTable OpenCsvFileAsDataTable(string fileName, bool firstLineIsHeader)
        {
            DataTable ResultTable = new DataTable();
            ResultTable.TableName = "result";
            FileInfo file = new FileInfo(fileName);
            string tableName = file.Name;
            string dirPath = file.DirectoryName;
            // HDR=Yes makes the driver take column names from the first line; HDR=No makes it
            // assign default column names.
            string headerString = firstLineIsHeader ? "Yes" : "No";

            using (var conn = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OleDb.4.0;Data Source=" + dirPath + ";Extended Properties=\"Text;HDR=" + headerString + ";FMT=Delimited\""))
            {
                conn.Open();

                using (var adapter = new System.Data.OleDb.OleDbDataAdapter("SELECT * FROM [" + tableName + "]", conn))
                {
                    // The table built at the start is replaced here, so the result is named after
                    // the file, not "result".
                    ResultTable = new DataTable(tableName);
                    adapter.Fill(ResultTable);
                }
            }

            return ResultTable;
        }

        /// <summary>
        /// Marking the event handled keeps the map from also applying its own double-click
        /// handling. The clicked point then becomes the map center, the pin and the NOAA lookup
        /// location.
        /// </summary>
        private void MapWithPushpins_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            myMap.Focus();
            // Get the mouse click coordinates.
            Point mousePosition = e.GetPosition(myMap);
            // Convert the mouse coordinates to a Location.
            Location pinLocation = myMap.ViewportPointToLocation(mousePosition);
            myMap.Center = pinLocation;
            myPushPin.Visibility = Visibility.Visible;
            myPushPin.Location = pinLocation;
            // Coordinates are formatted with "N4", so 37.543219 becomes "37.5432". The NOAA data
            // is requested even when no hydrograph is selected.
            generateNOAAData(pinLocation.Latitude.ToString("N4"), pinLocation.Longitude.ToString("N4"));

            // The clicked location is stored only when a hydrograph is selected; otherwise it
            // affects just the map and the NOAA request.
            if (listvHydrographs.SelectedIndex > -1)
            {
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude = pinLocation.Latitude.ToString("N4");
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude = pinLocation.Longitude.ToString("N4");

            }

        }

        /// <summary>
        /// Moves the map and pin to the selected hydrograph's stored coordinates, requests NOAA
        /// data for them and recomputes.
        /// </summary>
        private void SetPushpin()
        {
            try
            {
                // Throws when no hydrograph is selected (index -1) or when a coordinate is null or
                // not numeric. The empty catch then skips every remaining step, including Compute.
                Location pinLocation = new Location(Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Latitude), Convert.ToDouble(SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Longitude));
                myMap.Center = pinLocation;
                myPushPin.Visibility = Visibility.Visible;
                myPushPin.Location = pinLocation;
                generateNOAAData(pinLocation.Latitude.ToString("N4"), pinLocation.Longitude.ToString("N4"));
                tb_Latitude.Visibility = Visibility.Visible;
                tb_Latitude.Visibility = Visibility.Visible;
                Compute();
            }
            catch (Exception)
            {
            }
          
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Activating the owner returns focus to the window that opened this one.
            if (Owner != null)
                Owner.Activate();
        }

        /// <summary>
        /// The travel-time, CN and C lists may have changed while the window was inactive. Null is
        /// set first so that assigning the same collection again refreshes the pick list.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            scb_TimeofConcentration_NRCS.MyItemsSource = null;
            scb_TimeofConcentration_Rational.MyItemsSource = null;
            scb_TimeofConcentration_RationalUH.MyItemsSource = null;
            scb_NRCSCNs.MyItemsSource = null;
            scb_RationalCs.MyItemsSource = null;

            // All three time-of-concentration pickers share the one travel-time list.
            scb_TimeofConcentration_NRCS.MyItemsSource = SQ2.UserProject.ListofTravelTimes;
            scb_TimeofConcentration_Rational.MyItemsSource = SQ2.UserProject.ListofTravelTimes;
            scb_TimeofConcentration_RationalUH.MyItemsSource = SQ2.UserProject.ListofTravelTimes;
            scb_NRCSCNs.MyItemsSource = SQ2.UserProject.CNEntries;
            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;
        }

        /// <summary>
        /// Moves the selected hydrograph one place up. The first item, or no selection (-1), is
        /// left alone.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int currentIndex = listvHydrographs.SelectedIndex;
            if (currentIndex > 0)
            {
                HydrographClass currentHydrograph = SQ2.UserProject.ListofHydrographs[currentIndex];
                SQ2.UserProject.ListofHydrographs.RemoveAt(currentIndex);
                // RemoveAt disturbs the list view's selection, so the moved item is selected again
                // at its new place. For example, index 2 moves to 1 and index 1 becomes selected.
                SQ2.UserProject.ListofHydrographs.Insert(currentIndex - 1, currentHydrograph);
                listvHydrographs.SelectedIndex = currentIndex - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int currentIndex = listvHydrographs.SelectedIndex;
            // The item must not already be last: with 4 items, index 3 fails the test and nothing
            // moves.
            if (currentIndex > -1 && (currentIndex + 1) < SQ2.UserProject.ListofHydrographs.Count)
            {
                HydrographClass currentHydrograph = SQ2.UserProject.ListofHydrographs[currentIndex];
                SQ2.UserProject.ListofHydrographs.RemoveAt(currentIndex);
                SQ2.UserProject.ListofHydrographs.Insert(currentIndex + 1, currentHydrograph);
                listvHydrographs.SelectedIndex = currentIndex + 1;
            }
        }

        /// <summary>
        /// The copy takes fresh global indexes, handed out as the Add handler and the year
        /// checkboxes do, so its results do not overwrite the original's global hydrographs.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvHydrographs.SelectedIndex > -1)
            {
                // The copy is appended to the end of the list and selected, and its name gets
                // "-Copy" appended.
                HydrographClass copy = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].Copy();
                copy.Name = copy.Name + "-Copy";
                GlobalHydrographValues gh = SQ2.UserProject.GHValue;
                if (copy.Type != "TR-55")
                {
                    // The prefix increment raises the master index before assigning it, so each
                    // new index is unused. If the master is 10 and the 1-year and 10-year boxes
                    // are checked, the copy gets 11 and 12.
                    copy.GlobalHydrographIndex = ++gh.MasterGlobalHydrographIndex;
                }
                else
                {
                    if (copy.OneYChecked) copy.GlobalHydrographIndex1Year = ++gh.MasterGlobalHydrographIndex;
                    if (copy.TwoYChecked) copy.GlobalHydrographIndex2Year = ++gh.MasterGlobalHydrographIndex;
                    if (copy.FiveYChecked) copy.GlobalHydrographIndex5Year = ++gh.MasterGlobalHydrographIndex;
                    if (copy.TenYChecked) copy.GlobalHydrographIndex10Year = ++gh.MasterGlobalHydrographIndex;
                    if (copy.TwentyFiveYChecked) copy.GlobalHydrographIndex25Year = ++gh.MasterGlobalHydrographIndex;
                    if (copy.FiftyYChecked) copy.GlobalHydrographIndex50Year = ++gh.MasterGlobalHydrographIndex;
                    if (copy.OneHundredYChecked) copy.GlobalHydrographIndex100Year = ++gh.MasterGlobalHydrographIndex;
                }
                SQ2.UserProject.ListofHydrographs.Add(copy);
                listvHydrographs.SelectedItem = copy;
            }
        }

        /// <summary>
        /// A double-click on a county's A or B cell copies that return period's a and b into the
        /// selected hydrograph (for example A10Y and B10Y), then recomputes.
        /// </summary>
        private void dgabCoefficientGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // GetSelectedCells()[0] throws when no cell is selected. The empty catch then
                // ignores the double-click, as it does any other error in this handler.
                Syncfusion.UI.Xaml.Grid.GridCellInfo cellInfo = dgabCoefficientGrid.GetSelectedCells()[0];
                string columnName = ((Syncfusion.UI.Xaml.Grid.GridColumnBase)dgabCoefficientGrid.CurrentCellInfo.Column).MappingName;
                // The "County" and "CountyNumber" columns start with "C", so a double-click on
                // either does nothing.
                if (listvHydrographs.SelectedIndex > -1 && (columnName.StartsWith("A") || columnName.StartsWith("B")))
                {
                    var itempropertyProvider = dgabCoefficientGrid.View.GetPropertyAccessProvider();
                    // The period is the column name minus its first letter, so "B10Y" gives "10Y".
                    // Both A10Y and B10Y are then read from the same row, whichever of the two
                    // cells was clicked.
                    string period = columnName.Substring(1);
                    HydrographClass hydrograph = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex];
                    hydrograph.aCoefficient = itempropertyProvider.GetValue(cellInfo.RowData, "A" + period).ToString();
                    hydrograph.bCoefficient = itempropertyProvider.GetValue(cellInfo.RowData, "B" + period).ToString();
                    SQ2.UserProject.GHValue.ChangesMade = true;
                    Compute();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs when a bound value is written back to its source, which WPF reports only for
        /// bindings with NotifyOnSourceUpdated set. The project is marked as changed and the
        /// results are recomputed.
        /// </summary>
        private void Event_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute();
        }

        /// <summary>
        /// Only digits and one '.' may be typed into the numeric boxes.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // When the sender is not a TextBox, the current text counts as empty, so only the
            // character check below applies.
            string totaltext = sender is TextBox ? ((TextBox)sender).Text : "";
            // A split into exactly two parts means the box already holds one '.', so another '.'
            // is refused. With "3.5", typing "." is blocked. Any character other than a digit or
            // '.', such as "-" or "e", is always refused.
            e.Handled = (totaltext.Split('.').Length == 2 && e.Text == ".") || System.Text.RegularExpressions.Regex.IsMatch(e.Text, "[^0-9.]+");
        }
    }
}
