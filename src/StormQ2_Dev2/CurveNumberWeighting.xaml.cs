/*
 * Lets the user build a list of weighting items for the project, each holding a table of areas and
 * either curve numbers or rational coefficients, and shows the area-weighted value for the
 * selected item. Two fixed reference tables are built in code and bound to side grids. Clicking a
 * value there copies it and its cover type into the active row of the matching input grid. Adding,
 * removing, reordering and copying items all act on SQ2.UserProject.ListofWeightings, whose change
 * event flags the project as modified. Cell edits, row deletions and selection changes all lead to
 * Compute, which dispatches on the item's Type and writes WeightedValue, while the active input
 * row index is shared state set by cell activation and read by the key and click handlers.
 */
using Microsoft.Win32;
using StormQ2_Dev2.Utilities;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using static StormQ2_Dev2.Utilities.Globals;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for CurveNumberWeighting.xaml
    /// </summary>
    public partial class CurveNumberWeighting : Window
    {
        /// <summary>
        /// Reference table of curve numbers by group, cover type and condition, with one text
        /// column for each letter A to D; rebuilt by PopulateCNTable and bound to sfdgvCNList.
        /// </summary>
        public DataTable CNTable;
        /// <summary>
        /// Reference table of rational coefficients by cover type, with text columns A, B and C;
        /// rebuilt by PopulateCTable and bound to sfdgvCList.
        /// </summary>
        public DataTable CTable;
        public CurveNumberWeighting()
        {
            InitializeComponent();
            // -1 marks that no input cell has been activated yet; the reference-grid click
            // handlers only copy values when the index is above 0.
            InputrowIndex = -1;
            InputcolumnIndex = -1;
            listvWeightings.ItemsSource = SQ2.UserProject.ListofWeightings;

            // Each Populate call replaces its field with a new DataTable, so both must run before
            // the grids below are bound to them.
            PopulateCNTable();
            PopulateCTable();

            sfdgvCNList.ItemsSource = CNTable;
            sfdgvCList.ItemsSource = CTable;
            // When the curve-number reference grid is grouped, each group caption shows only its
            // key value.
            sfdgvCNList.GroupCaptionTextFormat = "{Key}";

            // Subscribed here, after the initial binding, so only items added or moved from now on
            // get the property handler; items already in the loaded list are not hooked by this
            // method.
            SQ2.UserProject.ListofWeightings.CollectionChanged += OnCollectionChanged;

            // Selecting the first item raises SelectionChanged, which binds that item's table to
            // its input grid and computes its weighted value.
            if (listvWeightings.Items.Count > 0)
                listvWeightings.SelectedIndex = 0;
        }
        /// <summary>
        /// Any add, remove or move on the weightings list flags the project as changed. Moves are
        /// done as a remove then an insert, so a moved item is unhooked and then rehooked and keeps
        /// a single subscription. Unsubscribing with a new delegate works because delegates compare
        /// by target and method.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
                foreach (WeightingClass item in e.NewItems)
                    item.PropertyChanged += (new PropertyChangedEventHandler(MyType_PropertyChanged));
            if (e.OldItems != null)
                foreach (WeightingClass item in e.OldItems)
                    item.PropertyChanged -= (new PropertyChangedEventHandler(MyType_PropertyChanged));
        }

        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var x = FocusManager.GetFocusedElement(this) as TextBox;
            if (x != null)
            {
                if (x.Name == "EditableText")
                {
                }
            }
        }
        /// <summary>
        /// Builds the rational-coefficient reference table: one row per cover type, with
        /// coefficients in columns A, B and C stored as strings such as ".80". Replacing CTable
        /// means a grid bound earlier keeps the old instance until it is rebound, as the
        /// constructor does right after calling this.
        /// </summary>
        public void PopulateCTable()
        {
            // Create new DataTable.
            CTable = new DataTable();
            CTable.TableName = "CTable";

            // Create new DataColumn, set DataType,
            // ColumnName and add to DataTable.
            CTable.Columns.Add("CoverType", typeof(String));
            CTable.Columns.Add("A", typeof(String));
            CTable.Columns.Add("B", typeof(String));
            CTable.Columns.Add("C", typeof(String));

            // Set the ColumnName
            CTable.Columns[0].ColumnName = "CoverType";
            CTable.Columns[1].ColumnName = "A";
            CTable.Columns[2].ColumnName = "B";
            CTable.Columns[3].ColumnName = "C";

            CTable.Rows.Clear();

            // Values are text; when copied into an input table's Double column they are converted,
            // so ".80" becomes 0.8.
            CTable.Rows.Add("Business, Commercial & Industrial", ".80", ".85", ".90");
            CTable.Rows.Add("Apartments and Townhomes", ".65", ".70", ".75");
            CTable.Rows.Add("Schools", ".50", ".55", ".60");
            CTable.Rows.Add("Residential lots: 10,000 sq. ft.", ".40", ".45", ".50");
            CTable.Rows.Add("Residential lots: 12,000 sq. ft.", ".40", ".43", ".45");
            CTable.Rows.Add("Residential lots: 17,000 sq. ft.", ".35", ".40", ".45");
            CTable.Rows.Add("Residential lots: 0.5 ac. or more", ".30", ".35", ".40");
            CTable.Rows.Add("Parks, Cemeteries and Unimproved Areas", ".20", ".28", ".35");
            CTable.Rows.Add("Paved and Roof Areas", ".90", ".90", ".90");
            CTable.Rows.Add("Cultivated Areas", ".50", ".60", ".70");
            CTable.Rows.Add("Pasture", ".35", ".40", ".45");
            CTable.Rows.Add("Lawns", ".25", ".30", ".35");
            CTable.Rows.Add("Forest", ".20", ".25", ".30");
            CTable.Rows.Add("Railroad Yard Areas", ".20", ".30", ".40");
            CTable.Rows.Add("Roadway Slopes (2:1) w/Little Cover", ".70", ".70", ".70");
            CTable.Rows.Add("Roadway Shoulder/Ditches w/Little Cover", ".50", ".50", ".50");
            CTable.Rows.Add("Roadway Slopes (2:1) w/Established Cover", ".40", ".40", ".40");
            CTable.Rows.Add("Roadway Shoulder/Ditches w/Established Cover", ".35", ".35", ".35");
        }

        /// <summary>
        /// Builds the curve-number reference table with seven string columns. Each row gives a
        /// group label, a cover description, an optional condition and four values in columns A to
        /// D. The group label goes in the column named Group and the description in the column
        /// named CoverType, which the click handler copies.
        /// </summary>
        public void PopulateCNTable()
        {
            // Create new DataTable.
            CNTable = new DataTable();
            CNTable.TableName = "CNTable";

            // Create new DataColumn, set DataType,
            // ColumnName and add to DataTable.
            CNTable.Columns.Add("Group", typeof(String));
            CNTable.Columns.Add("CoverType", typeof(String));
            CNTable.Columns.Add("Condition", typeof(String));
            CNTable.Columns.Add("A", typeof(String));
            CNTable.Columns.Add("B", typeof(String));
            CNTable.Columns.Add("C", typeof(String));
            CNTable.Columns.Add("D", typeof(String));

            // Set the ColumnName
            CNTable.Columns[0].ColumnName = "Group";
            CNTable.Columns[1].ColumnName = "CoverType";
            CNTable.Columns[2].ColumnName = "Condition";
            CNTable.Columns[3].ColumnName = "A";
            CNTable.Columns[4].ColumnName = "B";
            CNTable.Columns[5].ColumnName = "C";
            CNTable.Columns[6].ColumnName = "D";

            CNTable.Rows.Clear();

            // Condition is empty where the description already states it, and holds "----" in a
            // few rows further down.
            CNTable.Rows.Add("1) Open space (Lawns,parks etc.)", "Poor condition; grass cover < 50%", "", "68", "79", "86", "89");
            CNTable.Rows.Add("1) Open space (Lawns,parks etc.)", "Fair condition; grass cover 50% - 75 %", "", "49", "69", "79", "84");
            CNTable.Rows.Add("1) Open space (Lawns,parks etc.)", "Good condition; grass cover > 75%", "", "39", "61", "74", "80");
            CNTable.Rows.Add("2) Impervious Areas", "Paved parking lots, roofs, driveways", "", "98", "98", "98", "98");
            CNTable.Rows.Add("2) Impervious Areas", "Paved; curbs and storm sewers", "", "98", "98", "98", "98");
            CNTable.Rows.Add("2) Impervious Areas", "Paved; open ditches (w/right-of-way)", "", "83", "89", "92", "93");
            CNTable.Rows.Add("2) Impervious Areas", "Gravel (w/ right-of-way)", "", "76", "85", "89", "91");
            CNTable.Rows.Add("2) Impervious Areas", "Dirt   (w/ right-of-way)", "", "72", "82", "87", "89");
            CNTable.Rows.Add("3) Urban Districts", "Commercial & business", "85% imp.", "89", "92", "94", "95");
            CNTable.Rows.Add("3) Urban Districts", "Industrial", "72% imp. ", "81", "88", "91", "93");
            CNTable.Rows.Add("4) Residential districts by average lot size", "1/8 acre (town houses)", "65% imp.", "77", "85", "90", "92");
            CNTable.Rows.Add("4) Residential districts by average lot size", "1/4 acre", "38% imp.", "61", "75", "83", "87");
            CNTable.Rows.Add("4) Residential districts by average lot size", "1/3 acre", "30% imp.", "57", "72", "81", "86");
            CNTable.Rows.Add("4) Residential districts by average lot size", "1/2 acre", "25% imp.", "54", "70", "80", "85");
            CNTable.Rows.Add("4) Residential districts by average lot size", "1 acre", "20% imp.", "51", "68", "79", "84");
            CNTable.Rows.Add("4) Residential districts by average lot size", "2 acre", "12% imp.", "46", "65", "77", "82");
            CNTable.Rows.Add("5) Developing Urban Area (No Vegetation)", "Newly graded area (pervious only) ", "", "77", "86", "91", "94");
            CNTable.Rows.Add("6) Fallow", "Bare soil", "", "77", "86", "91", "94");
            CNTable.Rows.Add("6) Fallow", "Crop residue (CR)", "Poor", "76", "85", "90", "93");
            CNTable.Rows.Add("6) Fallow", "Crop residue (CR)", "Good", "74", "83", "88", "90");
            CNTable.Rows.Add("7) Row Crops", "Straight row (SR)", "Poor", "72", "81", "88", "91");
            CNTable.Rows.Add("7) Row Crops", "Straight row (SR)", "Good", "67", "78", "85", "89");
            CNTable.Rows.Add("7) Row Crops", "SR + Crop residue", "Poor", "71", "80", "87", "90");
            CNTable.Rows.Add("7) Row Crops", "SR + Crop residue", "Good", "64", "75", "82", "85");
            CNTable.Rows.Add("7) Row Crops", "Contoured (C)", "Poor", "70", "79", "84", "88");
            CNTable.Rows.Add("7) Row Crops", "Contoured (C)", "Good", "65", "75", "82", "86");
            CNTable.Rows.Add("7) Row Crops", "C + Crop residue", "Poor", "69", "78", "83", "87");
            CNTable.Rows.Add("7) Row Crops", "C + Crop residue", "Good", "64", "74", "81", "85");
            CNTable.Rows.Add("7) Row Crops", "Cont & terraced(C&T)", "Poor", "66", "74", "80", "82");
            CNTable.Rows.Add("7) Row Crops", "Cont & terraced(C&T)", "Good", "62", "71", "78", "81");
            CNTable.Rows.Add("7) Row Crops", "C&T + Crop residue", "Poor", "65", "73", "79", "81");
            CNTable.Rows.Add("7) Row Crops", "C&T + Crop residue", "Good", "61", "70", "77", "80");
            CNTable.Rows.Add("7) Small Grain", "Straight row (SR)", "Poor", "65", "76", "84", "88");
            CNTable.Rows.Add("8) Small Grain", "Straight row (SR)", "Good", "63", "75", "83", "87");
            CNTable.Rows.Add("8) Small Grain", "SR + Crop residue", "Poor", "64", "75", "83", "86");
            CNTable.Rows.Add("8) Small Grain", "SR + Crop residue", "Good", "60", "72", "80", "84");
            CNTable.Rows.Add("8) Small Grain", "Contoured (C)", "Poor", "63", "74", "82", "85");
            CNTable.Rows.Add("8) Small Grain", "Contoured (C)", "Good", "61", "73", "81", "84");
            CNTable.Rows.Add("8) Small Grain", "C + Crop residue", "Poor", "62", "73", "81", "84");
            CNTable.Rows.Add("8) Small Grain", "C + Crop residue", "Good", "60", "72", "80", "83");
            CNTable.Rows.Add("8) Small Grain", "Cont & terraced(C&T)", "Poor", "61", "72", "79", "82");
            CNTable.Rows.Add("8) Small Grain", "Cont & terraces(C&T)", "Good", "59", "70", "78", "81");
            CNTable.Rows.Add("8) Small Grain", "C&T + Crop residue", "Poor", "60", "71", "78", "81");
            CNTable.Rows.Add("8) Small Grain", "C&T + Crop residue", "Good", "58", "69", "77", "80");
            CNTable.Rows.Add("9) Close-seeded or broadcast legumes or rotation meadow", "Straight row", "Poor", "66", "77", "85", "89");
            CNTable.Rows.Add("9) Close-seeded or broadcast legumes or rotation meadow", "Straight row", "Good", "58", "72", "81", "85");
            CNTable.Rows.Add("9) Close-seeded or broadcast legumes or rotation meadow", "Contoured", "Poor", "64", "75", "83", "85");
            CNTable.Rows.Add("9) Close-seeded or broadcast legumes or rotation meadow", "Contoured", "Good", "55", "69", "78", "83");
            CNTable.Rows.Add("9) Close-seeded or broadcast legumes or rotation meadow", "Cont & terraced", "Poor", "63", "73", "80", "83");
            CNTable.Rows.Add("9) Close-seeded or broadcast legumes or rotation meadow", "Cont & terraced", "Good", "51", "67", "76", "80");
            CNTable.Rows.Add("10) Other agricultural lands", "Pasture, grassland or range ", "Poor", "68", "79", "86", "89");
            CNTable.Rows.Add("10) Other agricultural lands", "Pasture, grassland or range ", "Fair", "49", "69", "79", "84");
            CNTable.Rows.Add("10) Other agricultural lands", "Pasture, grassland or range ", "Good", "39", "61", "74", "80");
            CNTable.Rows.Add("10) Other agricultural lands", "Meadow -cont. grass (non grazed) ", "----", "30", "58", "71", "78");
            CNTable.Rows.Add("10) Other agricultural lands", "Brush - brush, weed, grass mix ", "Poor", "48", "67", "77", "83");
            CNTable.Rows.Add("10) Other agricultural lands", "Brush - brush, weed, grass mix ", "Fair", "35", "56", "70", "77");
            CNTable.Rows.Add("10) Other agricultural lands", "Brush - brush, weed, grass mix ", "Good", "30", "48", "65", "73");
            CNTable.Rows.Add("10) Other agricultural lands", "Woods - grass combination ", "Poor", "57", "73", "82", "86");
            CNTable.Rows.Add("10) Other agricultural lands", "Woods - grass combination ", "Fair", "43", "65", "76", "82");
            CNTable.Rows.Add("10) Other agricultural lands", "Woods - grass combination ", "Good", "32", "58", "72", "79");
            CNTable.Rows.Add("10) Other agricultural lands", "Woods ", "Poor", "45", "66", "77", "83");
            CNTable.Rows.Add("10) Other agricultural lands", "Woods ", "Fair", "36", "60", "73", "79");
            CNTable.Rows.Add("10) Other agricultural lands", "Woods ", "Good", "30", "55", "70", "77");
            CNTable.Rows.Add("10) Other agricultural lands", "Farmsteads ", "----", "59", "74", "82", "86");
        }

        /// <summary>
        /// Adds a new weighting item from a menu entry, chosen by the entry's header text. The
        /// counter starts at 1 and rises once for each existing item of the same type. With two CN
        /// items already listed, the new name is "CN Weighting #3". Removed items are not
        /// remembered, so names can repeat. The new item gets an empty table with Description,
        /// Area, value and product columns, is appended to the list, and is then selected.
        /// </summary>
        private void buttonAddPeakFlow_Click(object sender, RoutedEventArgs e)
        {                 // Get the Header's name.
            string menuheader = ((MenuItem)sender).Header.ToString();

            WeightingClass w = new WeightingClass();
            w.Type = menuheader;
            int counter = 1;
            for (int k = 0; k < listvWeightings.Items.Count; k++)
            {
                // Type codes are "CN" and "C" while menu headers are the full names, so each
                // header is matched to its code here.
                if (menuheader == "Curve Number" && SQ2.UserProject.ListofWeightings[k].Type == "CN")
                    counter++;
                if (menuheader == "Rational Coefficient" && SQ2.UserProject.ListofWeightings[k].Type == "C")
                    counter++;
            }

            WeightingClass weightingitem = new WeightingClass();

            if (menuheader == "Curve Number")
            {
                weightingitem.Name = "CN Weighting #" + counter.ToString();
                weightingitem.Type = "CN";
                // Columns 1, 2 and 3 are Area, CN and CNA; ComputeCurveNumber and the
                // reference-grid click handler address them by these positions, so the order must
                // stay.
                weightingitem.CurveNumberWeightingTable = new DataTable();
                weightingitem.CurveNumberWeightingTable.TableName = "OutputCNWeightingTable";
                weightingitem.CurveNumberWeightingTable.Columns.Add("Description", typeof(string));
                weightingitem.CurveNumberWeightingTable.Columns.Add("Area", typeof(Double));
                weightingitem.CurveNumberWeightingTable.Columns.Add("CN", typeof(Double));
                weightingitem.CurveNumberWeightingTable.Columns.Add("CNA", typeof(Double));

                weightingitem.CurveNumberWeightingTable.Columns[0].ColumnName = "Description";
                weightingitem.CurveNumberWeightingTable.Columns[1].ColumnName = "Area";
                weightingitem.CurveNumberWeightingTable.Columns[2].ColumnName = "CN";
                weightingitem.CurveNumberWeightingTable.Columns[3].ColumnName = "CNA";
                sfdgvInputCN.ItemsSource = weightingitem.CurveNumberWeightingTable;
                // Clears any sort the user applied to the curve-number reference grid.
                sfdgvCNList.View.SortDescriptions.Clear();
                // An empty string is the shown value until Compute has a valid result.
                weightingitem.WeightedValue = "";
            }
            else if (menuheader == "Rational Coefficient")
            {
                weightingitem.Name = "C Weighting #" + counter.ToString();
                weightingitem.Type = "C";
                // Same layout as the curve-number table, with C and CA at positions 2 and 3.
                weightingitem.RationalCoefficientWeightingTable = new DataTable();
                weightingitem.RationalCoefficientWeightingTable.TableName = "OutputCWeightingTable";
                weightingitem.RationalCoefficientWeightingTable.Columns.Add("Description", typeof(string));
                weightingitem.RationalCoefficientWeightingTable.Columns.Add("Area", typeof(Double));
                weightingitem.RationalCoefficientWeightingTable.Columns.Add("C", typeof(Double));
                weightingitem.RationalCoefficientWeightingTable.Columns.Add("CA", typeof(Double));

                weightingitem.RationalCoefficientWeightingTable.Columns[0].ColumnName = "Description";
                weightingitem.RationalCoefficientWeightingTable.Columns[1].ColumnName = "Area";
                weightingitem.RationalCoefficientWeightingTable.Columns[2].ColumnName = "C";
                weightingitem.RationalCoefficientWeightingTable.Columns[3].ColumnName = "CA";
                sfdgvInputC.ItemsSource = weightingitem.RationalCoefficientWeightingTable;
                weightingitem.WeightedValue = "";
            }

            SQ2.UserProject.ListofWeightings.Add(weightingitem);
            listvWeightings.ItemsSource = SQ2.UserProject.ListofWeightings;
            // Selecting the last index picks the item just appended and raises SelectionChanged,
            // which rebinds the input grid and runs Compute.
            listvWeightings.SelectedIndex = SQ2.UserProject.ListofWeightings.Count - 1;
        }

        /// <summary>
        /// Removes the selected item after a Yes/No confirmation; with no selection it returns at
        /// once. If items remain, the first one is selected and recomputed. If the list is now
        /// empty, nothing is selected and the input grids keep whatever table was last bound.
        /// </summary>
        private void buttonRemovePeakFlow_Click(object sender, RoutedEventArgs e)
        {
            int index = listvWeightings.SelectedIndex;
            if (index < 0)
                return;
            if (System.Windows.MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation"
            , System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
            // Removal raises CollectionChanged, which flags the project as changed and unhooks the
            // item.
            SQ2.UserProject.ListofWeightings.Remove(SQ2.UserProject.ListofWeightings[index]);

            if (listvWeightings.Items.Count > 0)
            {
                listvWeightings.SelectedIndex = 0;
                Compute();
            }
        }

        /// <summary>
        /// Moves the selected item one place earlier by removing and reinserting it, then keeps it
        /// selected; the first item or no selection leaves the list alone.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int selection = listvWeightings.SelectedIndex;
            if (selection > 0)
            {
                WeightingClass temp = SQ2.UserProject.ListofWeightings[selection];
                SQ2.UserProject.ListofWeightings.RemoveAt(selection);
                SQ2.UserProject.ListofWeightings.Insert(selection - 1, temp);
                listvWeightings.SelectedIndex = selection - 1;
            }
        }

        /// <summary>
        /// Moves the selected item one place later in the same way. The check keeps the last item
        /// in place: with 3 items, only indices 0 and 1 can move down.
        /// </summary>
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int selection = listvWeightings.SelectedIndex;
            if (selection >= 0 && selection + 1 < SQ2.UserProject.ListofWeightings.Count)
            {
                WeightingClass temp = SQ2.UserProject.ListofWeightings[selection];
                SQ2.UserProject.ListofWeightings.RemoveAt(selection);
                SQ2.UserProject.ListofWeightings.Insert(selection + 1, temp);
                listvWeightings.SelectedIndex = selection + 1;
            }
        }

        /// <summary>
        /// Appends the item returned by the selected item's Copy method, with "-Copy" added to its
        /// name. Selecting the copy binds its table through SelectionChanged.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvWeightings.SelectedIndex >= 0)
            {
                WeightingClass s = (WeightingClass)SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex].Copy();
                s.Name += "-Copy";
                SQ2.UserProject.ListofWeightings.Add(s);
                listvWeightings.SelectedItem = s;
            }
        }

        /// <summary>
        /// Computes the area-weighted curve number of the selected item as the sum of Area times CN
        /// over the sum of Area. Each row is checked for Area and then CN, and the product is
        /// written back into the CNA column. For example, areas 2 and 3 with CN 70 and 80 give CNA
        /// 140 and 240, sums 5 and 380, and a value of "76.00". The first invalid row stops the
        /// loop and blanks the result, but the CNA values of earlier rows are already updated.
        /// </summary>
        public void ComputeCurveNumber()
        {
            WeightingClass r = SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex];
            Double Sum1 = 0;
            Double Sum2 = 0;
            for (int i = 0; i < r.CurveNumberWeightingTable.Rows.Count; i++)
            {
                // A blank row holds DBNull, which this IsValid overload rejects without touching
                // the group box, so an empty row left in the table blanks the result.
                if (IsValid(r.CurveNumberWeightingTable.Rows[i][1], grpCN, "Curve Number Weighting", "Area", NRCSDAMinMax.Min, NRCSDAMinMax.Max))
                {
                    // An out-of-range value also marks grpCN with a red error header, and a valid
                    // one restores its normal header.
                    if (IsValid(r.CurveNumberWeightingTable.Rows[i][2], grpCN, "Curve Number Weighting", "CN", Globals.CurveNumberMinMax.Min, Globals.CurveNumberMinMax.Max))
                    {
                        {
                            r.CurveNumberWeightingTable.Rows[i][3] = Convert.ToDouble(r.CurveNumberWeightingTable.Rows[i][1]) * Convert.ToDouble(r.CurveNumberWeightingTable.Rows[i][2]);
                            Sum1 += Convert.ToDouble(r.CurveNumberWeightingTable.Rows[i][1]);
                            Sum2 += Convert.ToDouble(r.CurveNumberWeightingTable.Rows[i][3]);
                        }
                    }
                    else
                    {
                        r.WeightedValue = "";
                        return;
                    }
                }
                else
                {
                    r.WeightedValue = "";
                    return;
                }
            }
            // An empty table leaves both sums at zero, so nothing is shown rather than dividing by
            // zero.
            if (Sum1 == 0 || Sum2 == 0)
            {
                r.WeightedValue = "";
                return;
            }
            else
                r.WeightedValue = (Sum2 / Sum1).ToString("N2");
        }

        // Rational Formula
        public void ComputeRationalCoefficient()
        {
            // Uses the same weighting as ComputeCurveNumber, with Area and C, and writes CA. For
            // example, areas 1 and 3 with C 0.9 and 0.3 give CA 0.9 and 0.9, sums 4 and 1.8, and
            // "0.45". Validation messages go to grpC, using the rational area and coefficient
            // limits.
            WeightingClass r = SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex];
            Double Sum1 = 0;
            Double Sum2 = 0;
            for (int i = 0; i < r.RationalCoefficientWeightingTable.Rows.Count; i++)
            {
                if (IsValid(r.RationalCoefficientWeightingTable.Rows[i][1], grpC, "Rational C Weighting", "Area", RationalDAMinMax.Min, RationalDAMinMax.Max))
                {
                    if (IsValid(r.RationalCoefficientWeightingTable.Rows[i][2], grpC, "Rational C Weighting", "C", CoefficientCMinMax.Min, CoefficientCMinMax.Max))
                    {
                        {
                            r.RationalCoefficientWeightingTable.Rows[i][3] = Convert.ToDouble(r.RationalCoefficientWeightingTable.Rows[i][1]) * Convert.ToDouble(r.RationalCoefficientWeightingTable.Rows[i][2]);
                            Sum1 += Convert.ToDouble(r.RationalCoefficientWeightingTable.Rows[i][1]);
                            Sum2 += Convert.ToDouble(r.RationalCoefficientWeightingTable.Rows[i][3]);
                        }
                    }
                    else
                    {
                        r.WeightedValue = "";
                        return;
                    }
                }
                else
                {
                    r.WeightedValue = "";
                    return;
                }
            }
            // Zero total area or zero total CA leaves the result blank.
            if (Sum1 == 0 || Sum2 == 0)
            {
                r.WeightedValue = "";
                return;
            }
            else
                r.WeightedValue = (Sum2 / Sum1).ToString("N2");
        }

        /// <summary>
        /// Routes to the calculation matching the selected item's Type, "CN" or "C"; any other type
        /// does nothing. Both calculations index the list by SelectedIndex, so with no selection
        /// the indexer throws. The catch then shows the exception text in a message box, and the
        /// window stays open.
        /// </summary>
        public void Compute()
        {
            try
            {
                switch (SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex].Type)
                {
                    case "CN":
                        ComputeCurveNumber();
                        break;
                    case "C":
                        ComputeRationalCoefficient();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Binds the selected item's table to its input grid and recomputes. Setting ItemsSource to
        /// null first makes the grid rebind even when the same table is assigned again.
        /// </summary>
        private void listvPeakFlow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvWeightings.SelectedIndex > -1)
            {
                WeightingClass weightingItem = SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex];
                if (weightingItem.Type == "CN")
                {
                    sfdgvInputCN.ItemsSource = null;
                    sfdgvInputCN.ItemsSource = weightingItem.CurveNumberWeightingTable;

                }
                else if (weightingItem.Type == "C")
                {
                    sfdgvInputC.ItemsSource = null;
                    sfdgvInputC.ItemsSource = weightingItem.RationalCoefficientWeightingTable;
                    Compute();
                }
                Compute();
            }
        }

        /// <summary>
        /// Commits an in-place rename when focus leaves the text box. Its DataContext must be the
        /// WeightingClass shown in that row, or the cast throws; the item's Name then takes the
        /// text.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            var text = (TextBox)sender;

            string comment = text.Text;
            ((WeightingClass)text.DataContext).Name = comment;
        }

        /// <summary>
        /// Records the activated input cell. The code elsewhere treats grid row N as table row N-1.
        /// The column index is resolved to a visible-column index.
        /// </summary>
        private void sfdgvInputCN_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
        {
            InputrowIndex = e.CurrentRowColumnIndex.RowIndex;
            InputcolumnIndex = GridIndexResolver.ResolveToGridVisibleColumnIndex(sfdgvInputCN, e.CurrentRowColumnIndex.ColumnIndex);
        }

        private void sfdgvInputC_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
        {
            InputrowIndex = e.CurrentRowColumnIndex.RowIndex;
            InputcolumnIndex = GridIndexResolver.ResolveToGridVisibleColumnIndex(sfdgvInputC, e.CurrentRowColumnIndex.ColumnIndex);
        }
        /// <summary>
        /// Row of the last activated cell in either input grid, shared by both grids; -1 until a
        /// cell is activated.
        /// </summary>
        public int InputrowIndex;
        /// <summary>
        /// Visible-column index of that cell, set together with InputrowIndex.
        /// </summary>
        public int InputcolumnIndex;

        /// <summary>
        /// Each finished cell edit recomputes, so the weighted value follows the user's typing.
        /// </summary>
        private void sfdgvInputCN_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            Compute();
        }
        private void sfdgvInputC_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            Compute();
        }

        /// <summary>
        /// Deleting a record through the grid also recomputes, so the sums drop that row.
        /// </summary>
        private void sfdgvInputCN_RecordDeleted(object sender, RecordDeletedEventArgs e)
        {
            Compute();
        }
        private void sfdgvInputC_RecordDeleted(object sender, RecordDeletedEventArgs e)
        {
            Compute();
        }

        /// <summary>
        /// Checks that a value is numeric and lies in [min, max] inclusive, and shows the outcome
        /// on the group box. A failure gives a red header with the limits and a thick red border; a
        /// success gives normalTextString and the usual thin border. Numbers are compared directly
        /// and strings are parsed first. Null, DateTime, unparsable strings and any other type,
        /// such as DBNull, return false without changing the group box.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, string normalTextString, string caption, Double min, Double max)
        {
            TextBlock header = new TextBlock();
            if (Expression == null || Expression is DateTime)
                return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            {
                if (Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max)
                {
                    header.Text = "Error : " + min.ToString("N2") + " < " + caption + " <= " + max.ToString("N2");
                    header.Foreground = System.Windows.Media.Brushes.Red;
                    groupBox.Header = header;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                    return false;
                }

                double tempDouble = Double.Parse(Expression.ToString());
                header.Text = normalTextString;
                header.Foreground = System.Windows.Media.Brushes.Black;
                groupBox.Header = header;
                groupBox.BorderThickness = new Thickness(1);
                // The hex string is the ARGB colour of the normal border.
                groupBox.BorderBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD5DFE5");
                return true;
            }
            try
            {
                Double number = 0;
                if (Expression is string)
                {
                    // Double.Parse follows the current culture; a string that does not parse
                    // throws and lands in the catch below.
                    number = Double.Parse(Expression as string);
                    if (number < min || number > max)
                    {
                        header.Text = "Error : " + min.ToString("N2") + " < " + caption + " <= " + max.ToString("N2");
                        header.Foreground = System.Windows.Media.Brushes.Red;
                        groupBox.Header = header;
                        groupBox.BorderThickness = new Thickness(2);
                        groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                        return false;
                    }

                    double tempDouble = Double.Parse(Expression.ToString());
                    header.Text = normalTextString;
                    header.Foreground = System.Windows.Media.Brushes.Black;
                    groupBox.Header = header;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD5DFE5");
                    return true;
                }
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Works like the range overload but with only a lower bound that is exclusive, so a value
        /// equal to min fails. It uses a Label header. A value of any other non-null, non-DateTime
        /// type passes if its ToString text parses as a number.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, string normalTextString, string caption, Double min)
        {
            Label header = new Label();
            if (Expression == null || Expression is DateTime)
                return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            {
                if (Convert.ToDouble(Expression) <= min)
                {
                    header.Content = "Error : " + min.ToString("N2") + " < " + caption;
                    header.Foreground = System.Windows.Media.Brushes.Red;
                    groupBox.Header = header;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                    return false;
                }

                double tempDouble = Double.Parse(Expression.ToString());
                header.Content = normalTextString;
                header.Foreground = System.Windows.Media.Brushes.Black;
                groupBox.Header = header;
                groupBox.BorderThickness = new Thickness(1);
                groupBox.BorderBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD5DFE5");
                return true;
            }
            try
            {
                if (Expression is string)
                {
                    if (Double.Parse(Expression as string) <= min)
                    {
                        header.Content = "Error : " + min.ToString("N2") + " < " + caption;
                        header.Foreground = System.Windows.Media.Brushes.Red;
                        groupBox.Header = header;
                        groupBox.BorderThickness = new Thickness(2);
                        groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                    double tempDouble = Double.Parse(Expression.ToString());
                    header.Content = normalTextString;
                    header.Foreground = System.Windows.Media.Brushes.Black;
                    groupBox.Header = header;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD5DFE5");
                }
                else
                {
                    double i = Double.Parse(Expression.ToString());
                    header.Content = normalTextString;
                    header.Foreground = System.Windows.Media.Brushes.Black;
                    groupBox.Header = header;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFD5DFE5");
                }
                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Tests for a number with no UI changes: true for numeric types and booleans, or for any
        /// other non-null, non-DateTime value whose text parses as a double.
        /// </summary>
        public static bool IsValid(object Expression)
        {
            if (Expression == null || Expression is DateTime)
                return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;
            try
            {
                if (Expression is string)
                    Double.Parse(Expression as string);
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Bound-source updates flag the project as modified and refresh the weighted value.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute();
        }

        private void sfdgvInputCN_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void sfdgvInputC_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Delete removes the table row under the last activated cell and recomputes; Insert adds a
        /// blank row at that position, pushing the current row down. Grid row N maps to table row
        /// N-1, so grid row 1 is the first table row. With no activated cell the index is -2, the
        /// call throws, and the empty catch ignores it, as it does every other failure here.
        /// </summary>
        private void sfdgvInputCN_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                {
                    SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex].CurveNumberWeightingTable.Rows.RemoveAt(InputrowIndex - 1);
                    Compute();
                }

                if (e.Key == Key.Insert)
                {
                    WeightingClass weightingItem = SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex];
                    DataRow row;
                    row = weightingItem.CurveNumberWeightingTable.NewRow();
                    // The new row is empty, so ComputeCurveNumber treats it as invalid and shows
                    // no result until it is filled.
                    weightingItem.CurveNumberWeightingTable.Rows.InsertAt(row, InputrowIndex - 1);
                }
            }
            catch (Exception)
            {
            }

        }

        private void SfdgvInputC_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void sfdgvCList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Does the same as the curve-number key handler, for the rational table of the selected
        /// item.
        /// </summary>
        private void sfdgvInputC_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                {
                    SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex].RationalCoefficientWeightingTable.Rows.RemoveAt(InputrowIndex - 1);
                    Compute();
                }

                if (e.Key == Key.Insert)
                {
                    WeightingClass weightingItem = SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex];
                    DataRow row;
                    row = weightingItem.RationalCoefficientWeightingTable.NewRow();
                    weightingItem.RationalCoefficientWeightingTable.Rows.InsertAt(row, InputrowIndex - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies a clicked reference value into the input table. When the clicked column is A to D
        /// and an input row has been activated, that row gets the value in its CN column and the
        /// reference row's CoverType text in Description. If the activated row lies past the
        /// table's end, one row is appended first: with 2 rows and InputrowIndex 3, a third row is
        /// added and filled. Focus then moves to that row's Area cell in edit mode, and the result
        /// updates when that edit ends.
        /// </summary>
        private void SfdgvCNList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var grid = ((SfDataGrid)sender);
                // The first selected cell supplies the row data; with no selection the index
                // throws and the catch ignores it.
                GridCellInfo cellInfo = grid.GetSelectedCells()[0];
            // The MappingName of the current cell's column decides whether a value column was
            // clicked.
            var columnName = ((GridColumnBase)grid.CurrentCellInfo.Column).MappingName;

            GridIndexResolver.ResolveToRowIndex(grid, cellInfo.RowData); ;

            WeightingClass R = (SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex]);

                if (columnName == "A" || columnName == "B" || columnName == "C"  || columnName == "D")
                {
                    var itempropertyProvider = grid.View.GetPropertyAccessProvider();

                    if (this.InputrowIndex > 0)
                    {
                        // Only one row is appended, so an index two or more past the end still
                        // fails and the catch swallows it.
                        if (R.CurveNumberWeightingTable.Rows.Count < this.InputrowIndex)
                            R.CurveNumberWeightingTable.Rows.Add();
                        // The reference value is text; the Double CN column converts it on
                        // assignment, so "68" becomes 68.
                        R.CurveNumberWeightingTable.Rows[this.InputrowIndex - 1][2] = itempropertyProvider.GetValue(cellInfo.RowData, columnName);
                        R.CurveNumberWeightingTable.Rows[this.InputrowIndex - 1][0] = itempropertyProvider.GetValue(cellInfo.RowData, "CoverType");
                        // Marks the mouse event handled so it is not processed further.
                        e.Handled = true;
                        sfdgvInputCN.Focus();
                        // Column 1 is Area, the field the user still has to type.
                        sfdgvInputCN.MoveCurrentCell(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(this.InputrowIndex, 1));
                        this.sfdgvInputCN.SelectionController.CurrentCellManager.BeginEdit();
                    }

                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Does the same as the curve-number click handler for the rational reference grid,
        /// accepting columns A to C and writing into the C column of the rational input table.
        /// </summary>
        private void SfdgvCList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var grid = ((SfDataGrid)sender);
                GridCellInfo cellInfo = grid.GetSelectedCells()[0];
                var columnName = ((GridColumnBase)this.sfdgvCList.CurrentCellInfo.Column).MappingName;
                GridIndexResolver.ResolveToRowIndex(grid, cellInfo.RowData); ;

                WeightingClass R = (SQ2.UserProject.ListofWeightings[listvWeightings.SelectedIndex]);

                if (columnName == "A" || columnName == "B" || columnName == "C" )
                {
                    var itempropertyProvider = grid.View.GetPropertyAccessProvider();

                    if (this.InputrowIndex > 0)
                    {
                        if (R.RationalCoefficientWeightingTable.Rows.Count < this.InputrowIndex)
                            R.RationalCoefficientWeightingTable.Rows.Add();
                        // Column 2 of the rational table is C and column 0 is Description.
                        R.RationalCoefficientWeightingTable.Rows[this.InputrowIndex - 1][2] = itempropertyProvider.GetValue(cellInfo.RowData, columnName);
                        R.RationalCoefficientWeightingTable.Rows[this.InputrowIndex - 1][0] = itempropertyProvider.GetValue(cellInfo.RowData, "CoverType");
                        e.Handled = true;
                        sfdgvInputC.Focus();
                        sfdgvInputC.MoveCurrentCell(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(this.InputrowIndex, 1));
                        this.sfdgvInputC.SelectionController.CurrentCellManager.BeginEdit();
                    }
                }
            }
            catch 
            {
            }
        }

        private void sfdgvCNList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Activates the owner window when this one closes, so the owner comes to the front.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Window w = (Window)sender;
            if (w.Owner != null)
                w.Owner.Activate();
        }
    }
}
