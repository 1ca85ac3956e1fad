/*
 * Manages the project's list of peak-discharge entries in a window. Each entry has a method Type
 * (Rational, Anderson, USGS Regression VA or PA, Snyder, TR-55), and most types also get their own
 * DataTable of results, which buttonAddPeakFlow_Click builds with fixed return-period rows.
 * Compute dispatches on the selected entry's Type to one compute method, which reads that entry's
 * string inputs from SQ2.UserProject.ListofDischargePeaks, checks them and writes formatted
 * results back into the entry or its table. Selection changes, binding updates, combo choices and
 * BDE grid clicks all end in Compute. The IsValid overloads that take a GroupBox both test a value
 * and repaint that box, so validation has a visible side effect, and every compute path indexes
 * the list with listvPeakFlow.SelectedIndex, so it needs a selected peak.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using StormQ2_Dev2.Utilities;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using DataRow = System.Data.DataRow;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using System.ComponentModel;
using System.Security.Policy;


namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for PeakDischarge.xaml
    /// </summary>
    public partial class PeakDischarge : Window
    {
        public System.Collections.Generic.List<CNEntry> CurveNumbers { get; set; }
        

       /// <summary>
       /// Station lookup table built by PopulateBDETable. The same instance backs both sfdgvBDE and
       /// sfdgvBDESnyder, and the two CurrentCellActivated handlers copy values out of it by column
       /// position rather than by name.
       /// </summary>
       public DataTable bdeTable = null;

        /// <summary>
        /// Builds the window's data sources from SQ2.UserProject. It ends by selecting the first
        /// peak, which raises listvPeakFlow_SelectionChanged and so runs Compute for that peak
        /// before the user does anything.
        /// </summary>
        public PeakDischarge()
        {
            InitializeComponent();
                        
            // The scb_ pickers take their lists through MyItemsSource. The travel-time list bound
            // here is also bound to scb_TimeofConcentration below, and Window_Activated rebinds
            // all of these pickers again.
            scb_TimeofConcentration_Rational.MyItemsSource = SQ2.UserProject.ListofTravelTimes;

            // Each generated list is cleared first and then refilled by its generator. The same
            // Clear-then-Create pairing recurs in ComputeRational and Compute_TR55_Peak after
            // results change, so the pickers show entries built from the current project.
            SQ2.UserProject.PeakEntries.Clear();
            PeakEntryGeneration.CreatePeakEntries();

            //intiialize CNEntries here.
            SQ2.UserProject.CNEntries.Clear();
            CNEntryGeneration.CreateCNEntries();


            SQ2.UserProject.CEntries.Clear();
            CEntryGeneration.CreateCEntries();

            // The BDE table must exist before the two grids are bound to it. Both grids share this
            // single table instance.
            PopulateBDETable();
            sfdgvBDE.ItemsSource = bdeTable;
            sfdgvBDESnyder.ItemsSource = bdeTable;

            //Populates the datagrids when window opens.
            listvPeakFlow.ItemsSource = SQ2.UserProject.ListofDischargePeaks;


            scb_TimeofConcentration.MyItemsSource = SQ2.UserProject.ListofTravelTimes;

            // Inflow and outflow choices both list PeakEntries. Compute_TR55_Peak regenerates that
            // list after every successful TR-55 computation and rebinds these two pickers.
            scb_Outflow.MyItemsSource = SQ2.UserProject.PeakEntries;
            scb_Inflow.MyItemsSource = SQ2.UserProject.PeakEntries;

            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;
            
            scb_CurveNumbers.MyItemsSource = SQ2.UserProject.CNEntries;

            // Hooked after the list is already bound. Peaks present at this point never pass
            // through OnCollectionChanged, so only peaks that are added, copied or moved later get
            // the PropertyChanged subscription.
            SQ2.UserProject.ListofDischargePeaks.CollectionChanged += OnCollectionChanged;

            // Selecting index 0 raises SelectionChanged, which binds that peak's table and runs
            // Compute. An empty list leaves nothing selected, so no compute path runs.
            if (listvPeakFlow.Items.Count > 0) listvPeakFlow.SelectedIndex = 0;
        }




        private void PeaksOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void PeakMyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every add, remove, move or copy in ListofDischargePeaks. It flags unsaved
        /// changes and keeps PropertyChanged subscriptions balanced. Move_Up and Move_Down call
        /// RemoveAt and then Insert, so a moved peak is reported as removed and then added: it is
        /// unsubscribed and then subscribed again.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
            {
                // The foreach cast assumes every item in the list is a DischargePeakClass. An item
                // of any other type throws InvalidCastException here.
                foreach (DischargePeakClass item in e.NewItems)
                {
                    item.PropertyChanged += MyType_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (DischargePeakClass item in e.OldItems)
                {
                    item.PropertyChanged -= MyType_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Returns early when the focused element is the TextBox named EditableText, the inline
        /// name editor. The name itself is written only by EditableText_LostFocus.
        /// </summary>
        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TextBox focusedTextBox = FocusManager.GetFocusedElement(this) as TextBox;
            if (focusedTextBox != null)
            {
                if (focusedTextBox.Name == "EditableText") return;
            }
            
        }

        /// <summary>
        /// Writes the edited name to the entry whose box lost focus.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            // The box's DataContext is the peak it edits. The name is copied only when focus
            // leaves the box, not on every keystroke.
            var fromEditableText = (TextBox)sender;

            var newName = fromEditableText.Text;
            ((DischargePeakClass)fromEditableText.DataContext).Name = newName;
        }

        /// <summary>
        /// Decides whether typed text may enter a numeric box; text is the new input and totaltext
        /// the box's current content. With "3.5" in the box, Split('.') gives two parts, so typing
        /// "." is refused. With "35" it gives one part, and "." passes on to the regex check.
        /// </summary>
        static bool IsTextAllowed(string text, string totaltext)
        {
            if ((totaltext.Split('.').Length == 2) && (text == "."))
            { return false; } else
            {
                // The regex refuses any character other than a digit or '.', so "-", "," and "e"
                // are all blocked. e.Text can hold several characters, for example when text is
                // pasted; one disallowed character anywhere rejects the whole input.
                Regex regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
                return !regex.IsMatch(text);
            }
        }

        /// <summary>
        /// Shared PreviewTextInput handler for numeric boxes. Setting e.Handled to true discards
        /// the input before it reaches the control.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            {
                string totalText = "";

                if (sender is ComboBox || sender is TextBox)
                {
                    // Reads the sender's Text property through reflection, so ComboBox and TextBox
                    // share one path. Type.GetType with the assembly-qualified name resolves back
                    // to the sender's own type. A null Text leaves totalText empty, so only the
                    // character check applies.
                    Object value = Type.GetType(sender.GetType().AssemblyQualifiedName, false, true).GetProperty("Text").GetValue(sender, null);
                    if (value != null)
                    {
                        totalText = value.ToString();
                    }
                }

                e.Handled = !IsTextAllowed(e.Text, totalText);
            }
        }


        /// <summary>
        /// Rebinds the grid that belongs to the newly selected peak's Type and then runs Compute,
        /// so switching peaks refreshes results with no other user action. Anderson and both
        /// regression methods also rebind their own grids inside their compute methods.
        /// </summary>
        private void listvPeakFlow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvPeakFlow.SelectedIndex > -1)
            {
                DischargePeakClass thisDischargePeak = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex];

                // Switching between Peak Discharges should automatically perform the methods. 

                if (thisDischargePeak.Type == "Rational")
                {
                    ///Switching between outputs and inputs for Rational Method. 
                    sfdgvInputBDE.ItemsSource = null;
                    // Setting ItemsSource to null first forces the grid to rebuild from the new
                    // table, even when the column layout is identical.
                    sfdgvInputBDE.ItemsSource = thisDischargePeak.RationalOutputTable;

                } else if (thisDischargePeak.Type == "Snyder")
                {
                    sfdgvSnyderInputBDE.ItemsSource = null;
                    sfdgvSnyderInputBDE.DataContext = null;
                    sfdgvSnyderInputBDE.ItemsSource = thisDischargePeak.SnyderOutputTable;
                    // A Snyder peak is computed here and again by the Compute call at the end of
                    // this method.
                    Compute();
                } else if (thisDischargePeak.Type == "TR-55")
                {

                } else if (thisDischargePeak.Type == "USGS Regression (VA)")
                {
                    // IsUrban, not the radio buttons, decides how the stored table is shown here.
                    // Checking a radio here matters because ComputeRegression chooses its branch
                    // from rdoRural.IsChecked.
                    if (thisDischargePeak.IsUrban)
                    {
                       
                        sfdgvRegressionOutput.ItemsSource = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable;
                        // Column 2 is the Urban column of the VA table. Rural results write "N/A"
                        // there, so the column is hidden in rural mode.
                        sfdgvRegressionOutput.Columns[2].IsHidden = false;
                        rdoUrban.IsChecked = true;
                    } else {
                        sfdgvRegressionOutput.ItemsSource = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable;
                        sfdgvRegressionOutput.Columns[2].IsHidden = true;
                        rdoRural.IsChecked = true;
                    }
                        
                }
                else if (thisDischargePeak.Type == "USGS Regression (PA)")
                {
                    // The PA table has no Urban column, so no visibility switch is needed.
                    sfdgvPARegressionOutput.ItemsSource = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable;
                }


                

                //Compute this guy.
                Compute();

            }
        }

        /// <summary>
        /// Adds a peak of the type named by the clicked MenuItem's Header. The new peak gets a
        /// numbered name, a result table shaped for its type with the return-period rows prefilled,
        /// and the default pond adjustment. Adding it also selects it, which runs Compute.
        /// </summary>
        private void buttonAddPeakFlow_Click(object sender, RoutedEventArgs e)
        {
            // The Header text is the type. "Virginia" and "Pennsylvania" are submenu headers,
            // mapped below to the Type strings that Compute switches on.
            string newPeakName = ((MenuItem)sender).Header.ToString();
            var dischargePeakToAdd = new DischargePeakClass();
            dischargePeakToAdd.Type = newPeakName;
            int peakCount = 1;

            // "USGS Regression" is the parent of the state submenu, so clicking it adds nothing.
            if (newPeakName == "USGS Regression")
                return;
            else if (newPeakName == "Virginia") 
                newPeakName = "USGS Regression (VA)";
            else if (newPeakName == "Pennsylvania")
                newPeakName = "USGS Regression (PA)";

            // listvPeakFlow.Items mirrors ListofDischargePeaks, so the counts agree. The suffix is
            // one more than the number of existing peaks of the same Type: with two Snyder peaks
            // present, the new one is "Snyder Peak #3". Names are not checked for uniqueness. With
            // three Snyder peaks, deleting #1 and adding again counts two and yields a second
            // "Snyder Peak #3".
            for (int i = 0; i < listvPeakFlow.Items.Count; i++)
            {
                if (SQ2.UserProject.ListofDischargePeaks[i].Type == newPeakName)
                {
                    peakCount++;
                }
            }

            var peakToAdd = new DischargePeakClass();
            peakToAdd.Name = newPeakName + " Peak #" + peakCount;
            peakToAdd.Type = newPeakName;
            
            

            // Rational peaks start in BDE mode (CheckBDE true). ComputeRational then reads B, D
            // and E from this table instead of a single rainfall intensity.
            if (newPeakName == "Rational")
            {
                // Checkbox set to true first.
                peakToAdd.CheckBDE = true;

                //Create the table structure.
                peakToAdd.RationalOutputTable = new DataTable();
                // Seven columns by position: 0 Tr, 1 Cf, 2 B, 3 D, 4 E, 5 I, 6 Q. ComputeRational
                // and sfdgvBDE_CurrentCellActivated address them by index, so the order matters.
                // The seven rows cover return periods 1 to 100, with Cf starting at 1.0 and rising
                // to 1.25 on the 100-year row, and they match the seven B/D/E triples the BDE
                // handler copies in.
                peakToAdd.RationalOutputTable.TableName = "OutputbdeTable";
                peakToAdd.RationalOutputTable.Columns.Add("Tr", typeof(string));
                peakToAdd.RationalOutputTable.Columns.Add("Cf", typeof(string));
                peakToAdd.RationalOutputTable.Columns.Add("B", typeof(string));
                peakToAdd.RationalOutputTable.Columns.Add("D", typeof(string));
                peakToAdd.RationalOutputTable.Columns.Add("E", typeof(string));
                peakToAdd.RationalOutputTable.Columns.Add("I", typeof(string));
                peakToAdd.RationalOutputTable.Columns.Add("Q", typeof(string));

                // Assign Columns
                peakToAdd.RationalOutputTable.Columns[0].ColumnName = "Tr";
                peakToAdd.RationalOutputTable.Columns[1].ColumnName = "Cf";
                peakToAdd.RationalOutputTable.Columns[2].ColumnName = "B";
                peakToAdd.RationalOutputTable.Columns[3].ColumnName = "D";
                peakToAdd.RationalOutputTable.Columns[4].ColumnName = "E";
                peakToAdd.RationalOutputTable.Columns[5].ColumnName = "I";
                peakToAdd.RationalOutputTable.Columns[6].ColumnName = "Q";

                // Add Rows
                peakToAdd.RationalOutputTable.Rows.Add("1", "1.0",null, null, null, null, null);
                peakToAdd.RationalOutputTable.Rows.Add("2", "1.0", null, null, null, null, null);
                peakToAdd.RationalOutputTable.Rows.Add("5", "1.0", null, null, null, null, null);
                peakToAdd.RationalOutputTable.Rows.Add("10", "1.0", null, null, null, null, null);
                peakToAdd.RationalOutputTable.Rows.Add("25", "1.1", null, null, null, null, null);
                peakToAdd.RationalOutputTable.Rows.Add("50", "1.2", null, null, null, null, null);
                peakToAdd.RationalOutputTable.Rows.Add("100", "1.25", null, null, null, null, null);

                peakToAdd.Type = "Rational";
                sfdgvInputBDE.ItemsSource = peakToAdd.RationalOutputTable;
                
                
            }
            else if (newPeakName == "Anderson")
            {
                ///Create the table structure.
                peakToAdd.AndersonOutputTable = new DataTable();
                // Columns by position: 0 Tr, 1 Rf, 2 K, 3 A, 4 T, 5 Q, all strings. The seven rows
                // run from 2.33 to 500, and ComputeAnderson writes rows 0 to 6 by fixed index, so
                // it needs exactly this row order.
                peakToAdd.AndersonOutputTable.TableName = "OutputAndersonTable";
                peakToAdd.AndersonOutputTable.Columns.Add("Tr", typeof(string));
                peakToAdd.AndersonOutputTable.Columns.Add("Rf", typeof(string));
                peakToAdd.AndersonOutputTable.Columns.Add("K", typeof(string));
                peakToAdd.AndersonOutputTable.Columns.Add("A", typeof(string));
                peakToAdd.AndersonOutputTable.Columns.Add("T", typeof(string));
                peakToAdd.AndersonOutputTable.Columns.Add("Q", typeof(string));

                // Assign Columns

                peakToAdd.AndersonOutputTable.Columns[0].ColumnName = "Tr";
                peakToAdd.AndersonOutputTable.Columns[1].ColumnName = "Rf";
                peakToAdd.AndersonOutputTable.Columns[2].ColumnName = "K";
                peakToAdd.AndersonOutputTable.Columns[3].ColumnName = "A";
                peakToAdd.AndersonOutputTable.Columns[4].ColumnName = "T";
                peakToAdd.AndersonOutputTable.Columns[5].ColumnName = "Q";



                // Add Rows
                peakToAdd.AndersonOutputTable.Rows.Add("2.33",null, null, null, null, null);
                peakToAdd.AndersonOutputTable.Rows.Add("5", null, null, null, null, null);
                peakToAdd.AndersonOutputTable.Rows.Add("10", null, null, null, null, null);
                peakToAdd.AndersonOutputTable.Rows.Add("25", null, null, null, null, null);
                peakToAdd.AndersonOutputTable.Rows.Add("50", null, null, null, null, null);
                peakToAdd.AndersonOutputTable.Rows.Add("100", null, null, null, null, null);
                peakToAdd.AndersonOutputTable.Rows.Add("500", null, null, null, null, null);

                peakToAdd.Type = "Anderson";
                sfdgvAndersonOutput.ItemsSource = peakToAdd.AndersonOutputTable;

            }
            else if (newPeakName == "USGS Regression (VA)")
            {
                // VA table columns: 0 Tr, 1 A, 2 Urban, 3 Q, with eight rows from 2 to 500.
                // ComputeRegression writes its eight results, A2 through A500, into rows 0 to 7 in
                // this order.
                peakToAdd.RegressionOutputTable = new DataTable();
                peakToAdd.RegressionOutputTable.TableName = "OutputRegressionTable";
                peakToAdd.RegressionOutputTable.Columns.Add("Tr", typeof(string));
                peakToAdd.RegressionOutputTable.Columns.Add("A", typeof(string));
                peakToAdd.RegressionOutputTable.Columns.Add("Urban", typeof(string));
                peakToAdd.RegressionOutputTable.Columns.Add("Q", typeof(string));

                //Assign Columns
                peakToAdd.RegressionOutputTable.Columns[0].ColumnName = "Tr";
                peakToAdd.RegressionOutputTable.Columns[1].ColumnName = "A";
                peakToAdd.RegressionOutputTable.Columns[2].ColumnName = "Urban";
                peakToAdd.RegressionOutputTable.Columns[3].ColumnName = "Q";

                // Add Rows
                peakToAdd.RegressionOutputTable.Rows.Add("2", null, null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("5", null, null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("10", null, null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("25", null, null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("50", null, null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("100", null, null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("200", null, null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("500", null, null, null);
                // New VA peaks are marked rural.
                peakToAdd.IsRural = true;
              
                peakToAdd.Type = "USGS Regression (VA)";
                sfdgvRegressionOutput.ItemsSource = peakToAdd.RegressionOutputTable;

            } else if (newPeakName == "USGS Regression (PA)")
            {
                // PA table columns: 0 Tr, 1 A, 2 Q, with six rows: 2, 5, 10, 50, 100 and 500.
                // ComputePARegression writes Two through FiveHundred into rows 0 to 5 in that
                // order, so there is no 25-year row.
                peakToAdd.RegressionOutputTable = new DataTable();
                peakToAdd.RegressionOutputTable.TableName = "OutputRegressionTable";
                peakToAdd.RegressionOutputTable.Columns.Add("Tr", typeof(string));
                peakToAdd.RegressionOutputTable.Columns.Add("A", typeof(string));
                peakToAdd.RegressionOutputTable.Columns.Add("Q", typeof(string));

                //Assign columns

                peakToAdd.RegressionOutputTable.Columns[0].ColumnName = "Tr";
                peakToAdd.RegressionOutputTable.Columns[1].ColumnName = "A";
                peakToAdd.RegressionOutputTable.Columns[2].ColumnName = "Q";
                
                // Add Rows
                peakToAdd.RegressionOutputTable.Rows.Add("2", null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("5", null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("10", null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("50", null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("100", null, null);
                peakToAdd.RegressionOutputTable.Rows.Add("500", null, null);
                peakToAdd.Type = "USGS Regression (PA)";
                // Region 1 is the default, so ComputePARegression has a region to validate against
                // before the user picks one in comboPennsylvaniaRegion.
                peakToAdd.PhysiographicRegion = "Region 1";

                sfdgvPARegressionOutput.ItemsSource = peakToAdd.RegressionOutputTable;
            }
            else if (newPeakName == "Snyder")
            {
                // Twelve Snyder columns by position: 0 Tr, 1 Ct, 2 Tc, 3 B, 4 D, 5 E, 6 Rainfall,
                // 7 PNatural, 8 PAdjusted, 9 Runoff, 10 Ir, 11 Q. ComputeSnyder reads B, D and E
                // from columns 3 to 5 and writes the others by index. The six rows, 2 to 100
                // years, match the six triples sfdgvBDESnyder_CurrentCellActivated copies in.
                peakToAdd.SnyderOutputTable = new DataTable();
                peakToAdd.SnyderOutputTable.TableName = "OutputSnyderTable";
                peakToAdd.SnyderOutputTable.Columns.Add("Tr", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("Ct", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("Tc", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("B", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("D", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("E", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("Rainfall", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("PNatural", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("PAdjusted", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("Runoff", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("Ir", typeof(string));
                peakToAdd.SnyderOutputTable.Columns.Add("Q", typeof(string));

                //Assign columns
                peakToAdd.SnyderOutputTable.Columns[0].ColumnName = "Tr";
                peakToAdd.SnyderOutputTable.Columns[1].ColumnName = "Ct";
                peakToAdd.SnyderOutputTable.Columns[2].ColumnName = "Tc";
                peakToAdd.SnyderOutputTable.Columns[3].ColumnName = "B";
                peakToAdd.SnyderOutputTable.Columns[4].ColumnName = "D";
                peakToAdd.SnyderOutputTable.Columns[5].ColumnName = "E";
                peakToAdd.SnyderOutputTable.Columns[6].ColumnName = "Rainfall";
                peakToAdd.SnyderOutputTable.Columns[7].ColumnName = "PNatural";
                peakToAdd.SnyderOutputTable.Columns[8].ColumnName = "PAdjusted";
                peakToAdd.SnyderOutputTable.Columns[9].ColumnName = "Runoff";
                peakToAdd.SnyderOutputTable.Columns[10].ColumnName = "Ir";
                peakToAdd.SnyderOutputTable.Columns[11].ColumnName = "Q";
                
                //Add Rows
                peakToAdd.SnyderOutputTable.Rows.Add("2", null, null, null, null, null, null, null, null, null, null, null);
                peakToAdd.SnyderOutputTable.Rows.Add("5", null, null, null, null, null, null, null, null, null, null, null);
                peakToAdd.SnyderOutputTable.Rows.Add("10", null, null, null, null, null, null, null, null, null, null, null);
                peakToAdd.SnyderOutputTable.Rows.Add("25", null, null, null, null, null, null, null, null, null, null, null);
                peakToAdd.SnyderOutputTable.Rows.Add("50", null, null, null, null, null, null, null, null, null, null, null);
                peakToAdd.SnyderOutputTable.Rows.Add("100", null, null, null, null, null, null, null, null, null, null, null);
                peakToAdd.Type = "Snyder";

                sfdgvSnyderInputBDE.ItemsSource = peakToAdd.SnyderOutputTable;


            }
            else if (newPeakName == "TR-55")
            {
                /// For TR-55, there is no output table.

            }

            // Every new peak gets this pond adjustment. It is the first string Compute_TR55_Peak's
            // switch recognises and gives a factor of 1.0; a non-null value is also one of the
            // conditions that method checks before computing.
            peakToAdd.PondAdjustment = "0% of DA, F = 1.0";

            // Adding raises OnCollectionChanged, which flags unsaved changes and subscribes to the
            // new peak's PropertyChanged.
            SQ2.UserProject.ListofDischargePeaks.Add(peakToAdd);
            listvPeakFlow.ItemsSource = SQ2.UserProject.ListofDischargePeaks;
            // Selecting the new last item raises SelectionChanged, which rebinds the peak's grid
            // and runs Compute on it straight away.
            listvPeakFlow.SelectedIndex = SQ2.UserProject.ListofDischargePeaks.Count - 1;

        }

        /// <summary>
        /// Deletes the selected peak after a Yes/No confirmation, then selects the first remaining
        /// peak and recomputes it.
        /// </summary>
        private void buttonRemovePeakFlow_Click(object sender, RoutedEventArgs e)

        // Delete User input data.

        {
            if (listvPeakFlow.SelectedIndex < 0) return;
            else
            {

                // Only an explicit No cancels the deletion.
                MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", System.Windows.MessageBoxButton.YesNo);
                if (messageBoxResult == System.Windows.MessageBoxResult.No) return;

            }

            int selection = listvPeakFlow.SelectedIndex;
            // Remove takes the instance at the selected index. It raises OnCollectionChanged,
            // which unsubscribes the peak and flags the change.
            SQ2.UserProject.ListofDischargePeaks.Remove(SQ2.UserProject.ListofDischargePeaks[selection]);

            // When the list becomes empty, nothing is selected and Compute is not called.
            if (listvPeakFlow.Items.Count > 0)
            {
                listvPeakFlow.SelectedIndex = 0;
                Compute();
            }
        }


        /// <summary>
        /// Builds the station lookup shown in both BDE grids. Column 0 is the station name and
        /// column 1 its ID, followed by seven B/D/E triples for the 1, 2, 5, 10, 25, 50 and
        /// 100-year columns, 23 columns in all. For return-period index rp and item col (1 B, 2 D,
        /// 3 E), the grid handlers find the column at rp*3+col+1.
        /// </summary>
        public void PopulateBDETable()
        {


            // Creates a new table on each call. Anything still bound to an old instance keeps
            // showing it until its ItemsSource is reassigned, as the constructor does right after
            // calling this.
            bdeTable = new DataTable();
            bdeTable.TableName = "abTable";
            
            // Add Columns
            bdeTable.Columns.Add("Station", typeof(string));
            bdeTable.Columns.Add("ID", typeof(string));
            bdeTable.Columns.Add("B1", typeof(string));
            bdeTable.Columns.Add("D1", typeof(string));
            bdeTable.Columns.Add("E1", typeof(string));
            bdeTable.Columns.Add("B2", typeof(string));
            bdeTable.Columns.Add("D2", typeof(string));
            bdeTable.Columns.Add("E2", typeof(string));
            bdeTable.Columns.Add("B5", typeof(string));
            bdeTable.Columns.Add("D5", typeof(string));
            bdeTable.Columns.Add("E5", typeof(string));
            bdeTable.Columns.Add("B10", typeof(string));
            bdeTable.Columns.Add("D10", typeof(string));
            bdeTable.Columns.Add("E10", typeof(string));
            bdeTable.Columns.Add("B25", typeof(string));
            bdeTable.Columns.Add("D25", typeof(string));
            bdeTable.Columns.Add("E25", typeof(string));
            bdeTable.Columns.Add("B50", typeof(string));
            bdeTable.Columns.Add("D50", typeof(string));
            bdeTable.Columns.Add("E50", typeof(string));
            bdeTable.Columns.Add("B100", typeof(string));
            bdeTable.Columns.Add("D100", typeof(string));
            bdeTable.Columns.Add("E100", typeof(string));
            
            


            // Assign Columns
            bdeTable.Columns[0].ColumnName = "Station";
            // Renaming gives each triple a return-period suffix, so B1 becomes B1Year. Values stay
            // strings, and the grid handlers copy them unparsed into the peak tables.
            bdeTable.Columns[1].ColumnName = "ID";
            bdeTable.Columns[2].ColumnName = "B1Year";
            bdeTable.Columns[3].ColumnName = "D1Year";
            bdeTable.Columns[4].ColumnName = "E1Year";
            bdeTable.Columns[5].ColumnName = "B2Year";
            bdeTable.Columns[6].ColumnName = "D2Year";
            bdeTable.Columns[7].ColumnName = "E2Year";
            bdeTable.Columns[8].ColumnName = "B5Year";
            bdeTable.Columns[9].ColumnName = "D5Year";
            bdeTable.Columns[10].ColumnName = "E5Year";
            bdeTable.Columns[11].ColumnName = "B10Year";
            bdeTable.Columns[12].ColumnName = "D10Year";
            bdeTable.Columns[13].ColumnName = "E10Year";
            bdeTable.Columns[14].ColumnName = "B25Year";
            bdeTable.Columns[15].ColumnName = "D25Year";
            bdeTable.Columns[16].ColumnName = "E25Year";
            bdeTable.Columns[17].ColumnName = "B50Year";
            bdeTable.Columns[18].ColumnName = "D50Year";
            bdeTable.Columns[19].ColumnName = "E50Year";
            bdeTable.Columns[20].ColumnName = "B100Year";
            bdeTable.Columns[21].ColumnName = "D100Year";
            bdeTable.Columns[22].ColumnName = "E100Year";
            


            //// Add Rows
            bdeTable.Rows.Clear();
            // One row per station, with every value stored as a string in the column order above.
            // ComputeRational and ComputeSnyder parse these values only after they are copied into
            // a peak's table.
            bdeTable.Rows.Add("Abingdon 3 S", "44-0021", "40.08", "11.76", "0.86", "49.15", "12.35", "0.87", "56.06",  "12.86", "0.85", "59.35",  "12.81", "0.84", "61.55", "12.56", "0.81", "62.63", "12.31", "0.78", "63.71", "12.10", "0.76");
            bdeTable.Rows.Add("Abingdon 7 WSW", "44-0013", "43.34", "12.21", "0.88", "49.59", "12.21", "0.87", "56.26",  "12.74", "0.85", "59.38",  "12.75", "0.84", "62.41", "12.70", "0.81", "63.39", "12.46", "0.79", "65.54", "12.44", "0.77");
            bdeTable.Rows.Add("Allisonia 2 SSE", "44-0135", "41.50", "11.96", "0.87", "49.41", "12.26", "0.87", "55.38",  "12.54", "0.84", "58.04",  "12.32", "0.82", "58.43", "11.84", "0.78", "58.83", "11.53", "0.76", "57.64", "10.99", "0.74");
            bdeTable.Rows.Add("Altavista", "44-0166", "43.03", "10.97", "0.84", "51.76", "11.34", "0.84", "56.95",  "11.46", "0.81", "57.34",  "11.01", "0.78", "55.75", "10.31", "0.74", "53.93", "9.81", "0.71", "52.14", "9.25", "0.69");
            bdeTable.Rows.Add("Amelia 4 SW", "44-0187", "45.68", "11.12", "0.84", "54.40", "11.55", "0.84", "58.09",  "11.54", "0.81", "58.26",  "10.98", "0.78", "56.78", "10.37", "0.74", "55.81", "9.91", "0.71", "53.17", "9.21", "0.68");
            bdeTable.Rows.Add("Amissville", "44-0193", "41.15", "10.45", "0.83", "50.12", "10.79", "0.83", "55.24",  "10.80", "0.81", "56.53",  "10.51", "0.78", "55.74", "9.75", "0.74", "54.80", "9.11", "0.71", "53.96", "8.54", "0.68");
            bdeTable.Rows.Add("Appomattox", "44-0243", "41.20", "10.74", "0.83", "49.67", "11.16", "0.83", "52.95",  "11.08", "0.80", "54.17",  "10.74", "0.77", "52.97", "10.06", "0.73", "51.54", "9.50", "0.70", "49.67", "8.92", "0.67");
            bdeTable.Rows.Add("Ashland 1 SW", "44-0327", "44.60", "10.94", "0.84", "52.62", "11.11", "0.83", "56.33",  "11.15", "0.80", "57.21",  "10.73", "0.77", "56.07", "10.14", "0.73", "55.04", "9.68", "0.71", "52.71", "9.01", "0.68");
            bdeTable.Rows.Add("Back Bay Wildlife Refuge", "44-0385", "53.68", "11.15", "0.85", "59.68", "11.38", "0.84", "54.44",  "11.20", "0.80", "61.10",  "10.84", "0.77", "58.58", "10.07", "0.73", "59.22", "9.46", "0.70", "57.04", "8.76", "0.67");
            bdeTable.Rows.Add("Bedford", "44-0551", "37.67", "10.46", "0.82", "45.85", "10.94", "0.82", "50.40",  "10.91", "0.79", "51.89",  "10.64", "0.77", "51.58", "10.03", "0.73", "50.54", "9.57", "0.70", "48.91", "8.99", "0.68");
            bdeTable.Rows.Add("Berryville", "44-0670", "36.70", "9.20", "0.84", "44.43", "9.46", "0.84", "47.82",  "9.02", "0.80", "49.21",  "8.53", "0.78", "49.83", "7.75", "0.74", "49.99", "7.14", "0.71", "49.54", "6.50", "0.69");
            bdeTable.Rows.Add("Big Meadows 2", "44-0720", "38.14", "9.24", "0.82", "46.37", "9.48", "0.82", "50.45",  "9.27", "0.79", "50.0",  "8.57", "0.75", "49.65", "7.78", "0.72", "48.46", "7.02", "0.69", "47.82", "6.48", "0.66");
            bdeTable.Rows.Add("Big Stone Gap", "44-0733", "41.03", "11.46", "0.86", "49.16", "11.90", "0.86", "55.20", "12.20", "0.83", "59.15", "12.23", "0.82", "61.10", "11.80", "0.78", "62.05", "11.42", "0.76", "63.89", "11.25", "0.74");
            bdeTable.Rows.Add("Blacksburg  ", "44-0765", "39.42", "11.59", "0.86", "46.75", "11.84", "0.85", "52.88",  "12.09", "0.83", "54.67",  "11.84", "0.80", "55.05", "11.37", "0.77", "53.76", "10.89", "0.75", "52.89", "10.48", "0.72");
            bdeTable.Rows.Add("Blacksburg 3 SE", "44-0766", "39.87", "11.64", "0.86", "46.90", "11.80", "0.85", "52.71",  "11.95", "0.83", "54.71",  "11.78", "0.80", "54.72", "11.21", "0.77", "53.42", "10.73", "0.74", "52.88", "10.38", "0.72");
            bdeTable.Rows.Add("Blackstone Water Works", "44-0778", "47.58", "11.18", "0.85", "57.66", "11.62", "0.85", "61.32",  "11.66", "0.81", "61.53",  "11.16", "0.78", "58.93", "10.40", "0.74", "57.64", "9.90", "0.71", "55.04", "9.25", "0.68");
            bdeTable.Rows.Add("Bland", "44-0792", "39.57", "11.80", "0.87", "45.97", "11.89", "0.86", "52.78",  "12.34", "0.84", "55.93",  "12.26", "0.82", "58.71", "12.11", "0.79", "59.90", "11.88", "0.77", "60.64", "11.55", "0.75");
            bdeTable.Rows.Add("Bremo Bluff Power", "44-0993", "41.66", "11.01", "0.84", "45.44", "10.84", "0.82", "47.37",  "10.99", "0.80", "51.96",  "10.83", "0.77", "50.16", "10.06", "0.73", "50.71", "9.67", "0.71", "49.32", "9.16", "0.68");
            bdeTable.Rows.Add("Brookneal", "44-1082", "45.17", "11.34", "0.85", "52.53", "11.38", "0.84", "57.02",  "11.41", "0.81", "57.43",  "11.0",  "0.78", "56.50", "10.42", "0.74", "54.70", "9.87", "0.71", "52.27", "9.16", "0.68");
            bdeTable.Rows.Add("Buchanan", "44-1121", "37.03", "10.79", "0.83", "44.69", "11.09", "0.83", "50.96",  "11.38", "0.81", "51.57",  "10.98", "0.78", "51.57", "10.37", "0.74", "51.0", "9.95", "0.72", "50.15", "9.54", "0.69");
            bdeTable.Rows.Add("Buckingham", "44-1136", "40.38", "10.66", "0.83", "46.68", "10.80", "0.82", "51.25",  "11.10", "0.80", "53.35",  "10.75", "0.77", "51.81", "10.03", "0.73", "50.52", "9.40", "0.70", "49.20", "8.90", "0.67");
            bdeTable.Rows.Add("Buena Vista", "44-1159", "37.49", "11.19", "0.85", "45.39", "11.59", "0.85", "51.46",  "11.77", "0.82", "54.43",  "11.67", "0.80", "53.71", "10.98", "0.76", "54.10", "10.73", "0.74", "53.58", "10.35", "0.72");
            bdeTable.Rows.Add("Burkes Garden", "44-1209", "39.0", "11.45", "0.86", "46.42", "11.74", "0.85", "51.87",  "12.04", "0.83", "55.10",  "11.97", "0.81", "56.42", "11.47", "0.78", "59.60", "11.52", "0.76", "60.81", "11.26", "0.72");
            bdeTable.Rows.Add("Byllesby 3 W", "44-1259", "40.08", "11.76", "0.86", "46.38", "11.80", "0.86", "53.19",  "12.20", "0.83", "55.73",  "12.01", "0.81", "58.62", "11.79", "0.78", "59.61", "11.50", "0.76", "61.47", "11.34", "0.74");
            bdeTable.Rows.Add("Camp Pickett", "44-1322", "48.57", "11.29", "0.85", "57.25", "11.47", "0.84", "61.39",  "11.58", "0.81", "61.86",  "11.13", "0.78", "58.96", "10.27", "0.74", "58.70", "10.01", "0.71", "56.01", "9.35", "0.68");
            bdeTable.Rows.Add("Catawba Sanatorium", "44-1471", "37.71", "10.91", "0.84", "45.37", "11.19", "0.83", "52.26",  "11.55", "0.81", "53.70",  "11.24", "0.79", "53.21", "10.59", "0.75", "52.90", "10.26", "0.73", "52.21", "9.85", "0.70");
            bdeTable.Rows.Add("Charlotte Court House 3W", "44-1585", "47.18", "11.32", "0.85", "54.86", "11.54", "0.84", "58.40",  "11.47", "0.81", "60.03",  "11.22", "0.78", "57.46", "10.35", "0.74", "56.45", "9.93", "0.71", "53.54", "9.19", "0.68");
            bdeTable.Rows.Add("Charlottesville ", "44-1598/1593", "38.82", "10.26", "0.81", "46.43", "10.50", "0.81", "49.30",  "10.45", "0.78", "49.49",  "9.85", "0.75", "49.52", "9.34", "0.71", "49.10", "8.93", "0.69", "47.51", "8.34", "0.66");
            bdeTable.Rows.Add("Chase City", "44-1606", "48.14", "11.33", "0.85", "55.69", "11.52", "0.84", "59.04",  "11.49", "0.81", "60.40",  "11.15", "0.78", "58.34", "10.42", "0.74", "56.82", "9.93", "0.71", "54.19", "9.24", "0.68");
            bdeTable.Rows.Add("Chatham", "44-1614", "43.32", "10.85", "0.84", "53.11", "11.37", "0.84", "57.19",  "11.32", "0.80", "57.03",  "10.78", "0.77", "55.10", "10.09", "0.73", "53.77", "9.68", "0.71", "51.15", "9.01", "0.68");
            bdeTable.Rows.Add("Churchville", "44-1708", "33.15", "10.58", "0.83", "40.88", "11.05", "0.83", "48.66",  "11.55", "0.81", "50.52",  "11.26", "0.79", "51.69", "10.80", "0.76", "52.44", "10.57", "0.74", "51.47", "10.03", "0.71");
            bdeTable.Rows.Add("Clarendon Lyon Park", "44-1729", "46.45", "11.40", "0.85", "57.70", "11.93", "0.86", "62.74",  "11.96", "0.82", "63.92",  "11.66", "0.80", "61.35", "10.75", "0.75", "59.64", "10.21", "0.72", "57.16", "9.49", "0.69");
            bdeTable.Rows.Add("Clarksville", "44-1746", "49.25", "11.51", "0.86", "57.91", "11.84", "0.85", "61.56",  "11.85", "0.82", "62.15",  "11.40", "0.79", "60.87", "10.82", "0.76", "58.72", "10.26", "0.72", "56.40", "9.72", "0.70");
            bdeTable.Rows.Add("Clifton Forge 2 NW", "44-1801", "36.72", "11.27", "0.85", "42.99", "11.46", "0.84", "50.17",  "11.80", "0.82", "52.43",  "11.59", "0.80", "53.47", "11.16", "0.77", "53.34", "10.81", "0.74", "53.08", "10.47", "0.72");
            bdeTable.Rows.Add("Colonial Beach", "44-1913", "46.14", "11.30", "0.85", "55.01", "11.45", "0.84", "59.36",  "11.49", "0.81", "60.10",  "11.05", "0.78", "58.89", "10.39", "0.74", "57.06", "9.79", "0.71", "55.34", "9.22", "0.68");
            bdeTable.Rows.Add("Columbia 2SSE", "44-1929", "42.13", "10.78", "0.84", "49.95", "11.21", "0.83", "52.98",  "11.29", "0.80", "55.50",  "11.01", "0.78", "53.83", "10.29", "0.74", "53.13", "9.81", "0.71", "50.89", "9.15", "0.68");
            bdeTable.Rows.Add("Concord 4 SSW", "44-1955", "41.64", "10.99", "0.84", "49.11", "11.18", "0.83", "52.16",  "10.99", "0.80", "53.67",  "10.74", "0.77", "52.42", "10.02", "0.73", "51.28", "9.62", "0.70", "48.81", "8.85", "0.67");
            bdeTable.Rows.Add("Copper Hill", "44-1999", "39.18", "10.57", "0.82", "46.69", "10.76", "0.82", "51.90",  "10.91", "0.79", "53.32",  "10.63", "0.77", "52.05", "9.93", "0.73", "51.95", "9.61", "0.71", "49.94", "8.98", "0.68");
            bdeTable.Rows.Add("Corbin", "44-2009", "46.26", "11.17", "0.84", "56.32", "11.59", "0.85", "61.07",  "11.74", "0.82", "60.47",  "11.11", "0.78", "59.27", "10.42", "0.74", "57.94", "9.90", "0.71", "56.31", "9.34", "0.69");
            bdeTable.Rows.Add("Covington", "44-2041", "39.87", "11.97", "0.87", "48.06", "12.35", "0.87", "53.81",  "12.46", "0.84", "56.58",  "12.31", "0.82", "56.81", "11.75", "0.79", "57.36", "11.54", "0.76", "56.09", "11.03", "0.74");
            bdeTable.Rows.Add("Covington Filter Plant", "44-2044", "37.45", "11.51", "0.86", "46.17", "12.02", "0.86", "54.30",  "12.47", "0.84", "54.61",  "11.93", "0.81", "56.33", "11.65", "0.78", "56.75", "11.40", "0.76", "55.38", "10.88", "0.73");
            bdeTable.Rows.Add("Craigsville 2 S", "44-2064", "34.19", "10.69", "0.83", "41.07", "11.0", "0.83", "47.80",  "11.29", "0.81", "50.46",  "11.16", "0.79", "51.45", "10.73", "0.75", "51.35", "10.41", "0.73", "49.47", "9.69", "0.70");
            bdeTable.Rows.Add("Crozier", "44-2142", "45.61", "11.13", "0.85", "53.08", "11.36", "0.84", "56.88",  "11.46", "0.81", "58.61",  "11.09", "0.78", "56.55", "10.31", "0.74", "56.04", "9.93", "0.71", "54.05", "9.33", "0.69");
            bdeTable.Rows.Add("Culpeper ", "44-2155", "42.76", "10.88", "0.84", "51.02", "11.09", "0.83", "55.05",  "11.0", "0.80", "56.19",  "10.60", "0.77", "55.55", "9.96", "0.74", "54.58", "9.42", "0.71", "52.82", "8.74", "0.68");
            bdeTable.Rows.Add("Culpeper Riverside CG", "44-2159", "41.81", "10.77", "0.83", "50.10", "11.04", "0.83", "54.99",  "11.26", "0.80", "55.71",  "10.77", "0.77", "53.41", "9.78", "0.73", "53.17", "9.38", "0.70", "52.22", "8.87", "0.68");
            bdeTable.Rows.Add("Dahlgren Proving Ground", "44-2195", "45.40", "11.15", "0.84", "55.01", "11.45", "0.84", "59.96",  "11.56", "0.81", "60.24",  "11.10", "0.78", "60.24", "11.10", "0.78", "57.84", "9.92", "0.71", "55.40", "9.18", "0.68");
            bdeTable.Rows.Add("Dale Enterprise", "44-2208", "33.63", "10.08", "0.84", "40.13", "10.30", "0.83", "45.74",  "10.33", "0.81", "46.93",  "9.83", "0.78", "48.07", "9.37", "0.75", "47.26", "8.70", "0.72", "46.43", "8.11", "0.69");
            bdeTable.Rows.Add("Damascus", "44-2216", "41.72", "11.83", "0.87", "48.39", "12.03", "0.86", "55.16",  "12.60", "0.84", "58.03",  "12.43", "0.82", "60.19", "12.17", "0.79", "61.09", "11.84", "0.77", "62.12", "11.62", "0.75");
            bdeTable.Rows.Add("Dante", "44-2237", "40.59", "11.57", "0.86", "49.26", "12.11", "0.86", "56.46",  "12.59", "0.84", "58.03",  "12.20", "0.82", "61.11", "12.03", "0.79", "61.32", "11.61", "0.76", "62.21", "11.30", "0.74");
            bdeTable.Rows.Add("Danville ", "44-2245", "46.61", "11.13", "0.85", "55.93", "11.49", "0.84", "60.27",  "11.49", "0.81", "60.15",  "11.09", "0.78", "58.22", "10.43", "0.74", "55.97", "9.94", "0.71", "52.67", "9.21", "0.68");
            bdeTable.Rows.Add("Davenport 2 NE", "44-2269", "43.80", "12.0", "0.88", "53.34", "12.45", "0.88", "60.09",  "12.84", "0.85", "63.43",  "12.76", "0.83", "64.88", "12.27", "0.80", "65.09", "11.83", "0.77", "64.73", "11.33", "0.74");
            bdeTable.Rows.Add("Deerfield 1 S", "44-2315", "32.81", "10.33", "0.82", "41.33", "11.03", "0.83", "47.83",  "11.32", "0.81", "50.26",  "11.11", "0.79", "50.79", "10.62", "0.75", "50.75", "10.30", "0.73", "49.48", "9.67", "0.70");
            bdeTable.Rows.Add("Delaplane 1 N", "44-2326", "40.36", "9.90", "0.83", "48.95", "10.19", "0.83", "53.44",  "10.02", "0.80", "56.37",  "9.92", "0.78", "55.41", "9.01", "0.74", "55.43", "8.43", "0.71", "55.17", "7.91", "0.69");
            bdeTable.Rows.Add("Driver 4 NE", "44-2504", "57.41", "11.64", "0.86", "67.21", "11.85", "0.85", "68.11", "11.67", "0.81", "67.05", "10.92", "0.78", "64.86", "10.22", "0.73", "63.82", "9.65", "0.71", "61.07", "8.93", "0.67");
            bdeTable.Rows.Add("Elkwood 7 SE", "44-2729", "44.31", "11.16", "0.85", "52.76", "11.42", "0.84", "56.83",  "11.40", "0.81", "59.21",  "11.23", "0.78", "56.99", "10.36", "0.74", "56.31", "9.91", "0.71", "54.92", "9.37", "0.69");
            bdeTable.Rows.Add("Emporia 1 WNW", "44-2790", "50.22", "11.38", "0.85", "59.16", "11.75", "0.85", "61.55",  "11.65", "0.81", "61.73",  "11.08", "0.78", "59.75", "10.32", "0.74", "58.97", "9.96", "0.71", "55.82", "9.14", "0.68");
            bdeTable.Rows.Add("Farmville 2 N", "44-2941", "44.33", "11.0", "0.84", "52.65", "11.41", "0.84", "56.27",  "11.43", "0.81", "57.34",  "10.96", "0.78", "54.61", "10.11", "0.73", "54.52", "9.81", "0.71", "52.21", "9.14", "0.68");
            bdeTable.Rows.Add("Floyd ", "44-3071", "40.81", "11.12", "0.84", "47.69", "11.21", "0.83", "53.11",  "11.37", "0.81", "54.72",  "11.10", "0.78", "54.31", "10.51", "0.75", "52.84", "9.95", "0.72", "51.49", "9.46", "0.69");
            bdeTable.Rows.Add("Fredericksburg Sewage", "44-3204", "46.35", "11.29", "0.85", "56.02", "11.64", "0.85", "60.87", "11.75", "0.82", "60.89", "11.22", "0.79", "59.48", "10.49", "0.75", "57.99", "9.96", "0.72", "55.77", "9.30", "0.69");
            bdeTable.Rows.Add("Free Union", "44-3213", "37.59", "10.17", "0.81", "45.08", "10.37", "0.81", "50.36",  "10.68", "0.78", "50.36",  "10.68", "0.78", "49.90", "9.49", "0.72", "49.24", "9.0", "0.69", "48.09", "8.48", "0.66");
            bdeTable.Rows.Add("Front Royal 1 ESE", "44-3229", "37.90", "9.41", "0.84", "45.54", "9.61", "0.83", "48.66",  "9.22", "0.80", "50.67",  "8.84", "0.77", "50.79", "8.07", "0.74", "50.63", "7.48", "0.71", "50.80", "6.92", "0.69");
            bdeTable.Rows.Add("Galax Radio WBOB", "44-3267", "38.43", "11.06", "0.84", "45.97", "11.47", "0.84", "50.86",  "11.43", "0.81", "54.24",  "11.34", "0.79", "57.06", "11.02", "0.76", "60.03", "10.97", "0.74", "62.25", "10.80", "0.73");
            bdeTable.Rows.Add("Galax Water Plant", "44-3272", "38.93", "11.16", "0.84", "45.33", "11.30", "0.84", "51.95",  "11.61", "0.81", "54.28",  "11.32", "0.79", "57.77", "11.14", "0.76", "60.03", "10.97", "0.74", "62.07", "10.71", "0.73");
            bdeTable.Rows.Add("Gathright Dam", "44-3310", "35.05", "10.95", "0.84", "42.43", "11.31", "0.84", "50.81",  "11.86", "0.82", "52.65",  "11.64", "0.80", "53.84", "11.20", "0.77", "54.38", "10.96", "0.75", "53.98", "10.57", "0.73");
            bdeTable.Rows.Add("Glasgow", "44-3375", "36.76", "10.76", "0.84", "44.97", "11.31", "0.83", "50.03",  "11.24", "0.80", "52.53",  "11.16", "0.78", "52.33", "10.50", "0.75", "51.95", "10.08", "0.72", "51.03", "9.62", "0.70");
            bdeTable.Rows.Add("Glen Lyn", "44-3397", "39.95", "11.93", "0.87", "51.38", "12.80", "0.89", "57.35",  "13.04", "0.86", "59.20",  "12.85", "0.84", "60.52", "12.51", "0.81", "60.55", "12.33", "0.79", "60.06", "12.01", "0.76");
            bdeTable.Rows.Add("Gordonsville 3 S", "44-3466", "41.14", "10.65", "0.83", "49.89", "11.11", "0.83", "52.73",  "10.92", "0.79", "53.86",  "10.53", "0.77", "53.33", "10.0", "0.73", "52.59", "9.48", "0.70", "51.03", "8.88", "0.67");
            bdeTable.Rows.Add("Goshen", "44-3470", "34.19", "10.69", "0.83", "41.07", "11.0", "0.83", "49.30",  "11.59", "0.81", "49.99",  "11.09", "0.78", "51.35", "10.69", "0.75", "50.53", "10.20", "0.73", "49.78", "9.76", "0.70");
            bdeTable.Rows.Add("Groseclose", "44-3623", "40.12", "11.55", "0.86", "47.25", "11.84", "0.86", "53.15",  "12.26", "0.84", "55.61",  "12.02", "0.81", "57.56", "11.77", "0.79", "60.23", "11.77", "0.77", "62.30", "11.65", "0.75");
            bdeTable.Rows.Add("Grundy", "44-3640", "41.36", "11.37", "0.87", "50.25", "11.88", "0.87", "58.56",  "12.46", "0.85", "59.45",  "11.92", "0.82", "60.68", "11.34", "0.79", "63.55", "11.28", "0.77", "64.08", "10.88", "0.75");
            bdeTable.Rows.Add("Halifax 1 N", "44-3690", "46.57", "11.26", "0.85", "54.66", "11.39", "0.84", "60.0",  "11.54", "0.81", "60.18",  "11.16", "0.78", "58.41", "10.51", "0.74", "55.87", "9.89", "0.71", "53.46", "9.27", "0.69");
            bdeTable.Rows.Add("Hillsville", "44-3991", "40.27", "11.33", "0.85", "48.37", "11.80", "0.85", "52.76", "11.73", "0.82", "55.22", "11.55", "0.80", "55.40", "10.93", "0.76", "57.46", "10.89", "0.74", "57.04", "10.45", "0.72");
            bdeTable.Rows.Add("Holland 1 E", "44-4044", "59.92", "11.72", "0.86", "72.03", "12.17", "0.86", "71.64",  "11.88", "0.82", "71.84",  "11.29", "0.79", "68.93", "10.52", "0.74", "67.04", "9.86", "0.71", "64.87", "9.26", "0.68");
            bdeTable.Rows.Add("Honaker", "44-4078", "44.62", "12.33", "0.88", "51.96", "12.41", "0.87", "58.38",  "12.81", "0.85", "61.46",  "12.66", "0.83", "62.01", "12.07", "0.79", "62.13", "11.58", "0.76", "63.92", "11.39", "0.74");
            bdeTable.Rows.Add("Hopewell", "44-4101", "47.07", "10.99", "0.84", "56.89", "11.48", "0.84", "59.47",  "11.34", "0.80", "60.39",  "10.88", "0.77", "58.31", "10.16", "0.73", "56.79", "9.60", "0.70", "54.74", "8.98", "0.67");
            bdeTable.Rows.Add("Hot Springs", "44-4128", "33.65", "10.58", "0.83", "41.22", "10.99", "0.83", "47.03", "11.19", "0.80", "48.50", "10.86", "0.78", "49.52", "10.44", "0.75", "49.68", "10.14", "0.72", "49.32", "9.73", "0.70");
            bdeTable.Rows.Add("Huddleston 4 SW", "44-4148", "41.10", "11.05", "0.84", "48.72", "11.24", "0.83", "53.17",  "11.23", "0.80", "53.46",  "10.73", "0.77", "53.74", "10.32", "0.74", "52.80", "9.89", "0.71", "50.14", "9.17", "0.68");
            bdeTable.Rows.Add("Hurley", "44-4180", "40.20", "10.74", "0.86", "48.93", "11.12", "0.86", "56.96", "11.56", "0.85", "57.42", "10.91", "0.82", "58.82", "10.41", "0.79", "60.06", "10.11", "0.76", "59.86", "9.54", "0.74");
            bdeTable.Rows.Add("Hurley 1 SE", "44-4185", "39.92", "10.83", "0.86", "49.20", "11.37", "0.86", "56.70", "11.79", "0.85", "58.86", "11.42", "0.82", "60.45", "10.93", "0.79", "61.38", "10.45", "0.77", "64.39", "10.37", "0.75");
            bdeTable.Rows.Add("Independence 2", "44-4234", "40.54", "11.85", "0.87", "48.90", "12.36", "0.87", "55.25", "12.65", "0.85", "58.03", "12.43", "0.82", "59.65", "12.07", "0.79", "61.51", "11.87", "0.77", "62.27", "11.57", "0.75");
            bdeTable.Rows.Add("Indian Valley", "44-4246", "38.75", "10.95", "0.84", "46.81", "11.36", "0.84", "52.40",  "11.47", "0.81", "54.68",  "11.27", "0.79", "54.60", "10.62", "0.75", "54.45", "10.31", "0.73", "53.29", "9.74", "0.70");
            bdeTable.Rows.Add("John Flannagan Reservoir", "44-4410", "41.92", "11.52", "0.87", "50.88", "11.94", "0.87", "59.33", "12.60", "0.85", "60.39", "12.09", "0.82", "61.78", "11.54", "0.79", "62.87", "11.26", "0.76", "62.10", "10.66", "0.73");
            bdeTable.Rows.Add("John H Kerr Dam", "44-4414", "48.04", "11.36", "0.85", "56.91", "11.71", "0.85", "60.35",  "11.69", "0.82", "60.88",  "11.24", "0.79", "59.21", "10.55", "0.75", "57.68", "10.10", "0.72", "55.0", "9.42", "0.69");
            bdeTable.Rows.Add("Jordon Mines", "44-4452", "37.79", "11.37", "0.85", "47.23", "12.0", "0.86", "54.31",  "12.33", "0.84", "56.36",  "12.01", "0.81", "57.24", "11.59", "0.78", "57.60", "11.34", "0.76", "57.67", "11.04", "0.74");
            bdeTable.Rows.Add("Kerrs Creek 1 WSW", "44-4565", "34.55", "10.54", "0.82", "42.09", "10.90", "0.82", "48.82",  "11.24", "0.80", "50.16",  "10.87", "0.78", "51.08", "10.46", "0.75", "50.66", "10.01", "0.72", "50.05", "9.62", "0.70");
            bdeTable.Rows.Add("Lafayette 1 NE", "44-4676", "37.46", "11.18", "0.85", "46.18", "11.73", "0.85", "52.03",  "11.96", "0.83", "53.76",  "11.71", "0.80", "53.84", "11.17", "0.77", "53.44", "10.87", "0.74", "51.37", "10.20", "0.72");
            bdeTable.Rows.Add("Langley Air Force Base", "44-4720", "53.52", "11.35", "0.85", "60.58", "11.30", "0.84", "61.40",  "11.17", "0.80", "62.92",  "10.71", "0.77", "60.11", "9.85", "0.72", "59.43", "9.35", "0.69", "56.83", "8.56", "0.66");
            bdeTable.Rows.Add("Lawrenceville 3 E", "44-4768", "50.43", "11.31", "0.85", "59.85", "11.66", "0.85", "62.69", "11.63", "0.82", "62.92", "11.12", "0.78", "61.03", "10.44", "0.74", "59.88", "9.96", "0.71", "57.07", "9.26", "0.68");
            bdeTable.Rows.Add("Lexington ", "44-4876", "36.49", "11.12", "0.84", "44.47", "11.47", "0.84", "51.48", "11.82", "0.82", "53.93", "11.65", "0.80", "54.0", "11.09", "0.76", "53.54", "10.67", "0.74", "53.09", "10.30", "0.72");
            bdeTable.Rows.Add("Lincoln", "44-4909", "40.83", "10.15", "0.84", "48.62", "10.34", "0.83", "53.84",  "10.36", "0.80", "53.98",  "9.72", "0.77", "53.48", "9.01", "0.73", "52.67", "8.37", "0.70", "51.79", "7.77", "0.68");
            bdeTable.Rows.Add("Louisa", "44-5050", "42.48", "10.88", "0.83", "49.64", "10.98", "0.83", "54.09", "11.15", "0.80", "56.45", "10.94", "0.78", "54.69", "10.19", "0.74", "53.96", "9.70", "0.71", "52.46", "9.15", "0.68");
            bdeTable.Rows.Add("Luray 5 E", "44-5096", "35.98", "9.21", "0.83", "43.12", "9.39", "0.83", "46.81",  "9.05", "0.79", "47.73",  "8.51", "0.77", "47.06", "7.61", "0.73", "47.08", "7.07", "0.70", "46.06", "6.37", "0.67");
            bdeTable.Rows.Add("Lynchburg WSO Airport", "44-5120", "39.65", "10.84", "0.84", "47.72", "11.23", "0.83", "51.39", "11.13", "0.80", "51.92",  "10.70", "0.77", "51.68", "10.17", "0.74", "50.64", "9.73", "0.71", "48.39", "9.0", "0.68");
            bdeTable.Rows.Add("Lynnwood", "44-5142", "33.07", "9.95", "0.82", "41.50", "10.56", "0.82", "48.14",  "10.88", "0.80", "49.59",  "10.38", "0.78", "49.90", "9.76", "0.74", "50.60", "9.48", "0.72", "49.37", "8.85", "0.70");
            bdeTable.Rows.Add("Manassas", "44-5213", "43.15", "11.20", "0.85", "52.92", "11.71", "0.85", "56.91",  "11.62", "0.81", "58.32",  "11.31", "0.79", "57.48", "10.68", "0.75", "54.82", "9.81", "0.72", "52.93", "9.15", "0.69");
            bdeTable.Rows.Add("Marion", "44-5271", "41.12", "11.78", "0.87", "49.24", "12.15", "0.87", "55.97", "12.64", "0.85", "58.39", "12.42", "0.82", "61.68", "12.22", "0.80", "62.62", "11.94", "0.77", "65.03", "11.81", "0.76");
            bdeTable.Rows.Add("Martinsville Filter Plant", "44-5300", "42.43", "10.66", "0.83", "49.13", "10.74", "0.82", "54.66",  "10.94", "0.79", "53.78",  "10.32", "0.76", "53.56", "9.85", "0.72", "51.28", "9.28", "0.69", "49.08", "8.65", "0.67");
            bdeTable.Rows.Add("Mathews 2 ENE", "44-5338", "48.85", "10.96", "0.84", "57.22", "11.17", "0.83", "58.37",  "11.08", "0.80", "59.17",  "10.48", "0.76", "57.56", "9.79", "0.72", "56.81", "9.21", "0.69", "54.84", "8.52", "0.66");
            bdeTable.Rows.Add("MC Gaheysville 3 S", "44-5423", "34.09", "10.19", "0.83", "39.73", "10.16", "0.82", "46.51",  "10.47", "0.80", "48.98",  "10.17", "0.78", "50.91", "9.89", "0.75", "49.93", "9.20", "0.72", "49.93", "8.83", "0.70");
            bdeTable.Rows.Add("Meadows of Dan 5 SW", "44-5453", "37.31", "9.46", "0.78", "44.19", "9.54", "0.78", "47.59",  "9.43", "0.74", "48.75",  "9.11", "0.72", "48.87", "8.54", "0.68", "48.85", "8.19", "0.66", "47.80", "7.63", "0.63");
            bdeTable.Rows.Add("Mendota", "44-5501", "41.72", "11.83", "0.87", "52.64", "12.66", "0.88", "57.0",  "12.76", "0.85", "61.09",  "12.83", "0.84", "63.50", "12.58", "0.81", "64.62", "12.35", "0.79", "65.99", "12.12", "0.77");
            bdeTable.Rows.Add("Millgap 1 NNE", "44-5595", "32.97", "10.62", "0.83", "39.61", "10.90", "0.82", "48.46",  "11.59", "0.82", "50.76",  "11.34", "0.79", "52.44", "11.0", "0.76", "53.37", "10.81", "0.74", "53.65", "10.52", "0.72");
            bdeTable.Rows.Add("Montebello ", "44-5685", "33.38", "9.57", "0.79", "41.05", "9.99", "0.79", "45.94",  "10.01", "0.76", "47.53",  "9.66", "0.74", "48.04", "9.13", "0.70", "47.96", "8.69", "0.68", "46.96", "8.17", "0.65");
            bdeTable.Rows.Add("Montebello Fish Nurser", "44-5690", "33.46", "9.35", "0.78", "40.63", "9.64", "0.78", "46.12",  "9.83", "0.76", "46.69",  "9.26", "0.73", "47.78", "8.82", "0.70", "47.54", "8.38", "0.67", "46.95", "7.93", "0.65");
            bdeTable.Rows.Add("Monterey", "44-5698", "32.89", "10.62", "0.83", "40.89", "11.17", "0.83", "46.60",  "11.41", "0.81", "50.16",  "11.45", "0.79", "51.01", "10.95", "0.76", "50.84", "10.62", "0.74", "50.08", "10.13", "0.71");
            bdeTable.Rows.Add("Mount Weather", "44-5851", "40.22", "9.77", "0.84", "48.94", "10.07", "0.84", "51.83",  "9.66", "0.80", "53.68",  "9.24", "0.78", "53.58", "8.47", "0.74", "53.77", "7.90", "0.71", "52.68", "7.12", "0.68");
            bdeTable.Rows.Add("Mustoe 4 SSW", "44-5880", "33.62", "10.71", "0.83", "41.06", "11.08", "0.83", "49.31",  "11.75", "0.82", "49.55",  "11.15", "0.79", "51.67", "10.96", "0.76", "51.37", "10.57", "0.74", "50.95", "10.19", "0.71");
            bdeTable.Rows.Add("New Castle", "44-6012", "39.37", "11.41", "0.86", "48.42", "12.08", "0.86", "53.04",  "12.04", "0.83", "56.22",  "12.03", "0.81", "57.07", "11.60", "0.78", "56.33", "11.20", "0.76", "55.40", "10.78", "0.73");
            bdeTable.Rows.Add("Newport  2 NNW", "44-6046", "38.91", "11.68", "0.86", "47.47", "12.10", "0.86", "53.31",  "12.37", "0.84", "56.32",  "12.31", "0.82", "57.56", "12.0", "0.79", "55.81", "11.49", "0.76", "53.88", "10.91", "0.74");
            bdeTable.Rows.Add("Newport News Press Bld", "44-6054", "54.86", "11.46", "0.85", "63.46", "11.62", "0.85", "63.77",  "11.35", "0.81", "64.67",  "10.83", "0.77", "61.73", "9.97", "0.73", "60.65", "9.43", "0.70", "58.86", "8.84", "0.67");
            bdeTable.Rows.Add("Norfolk WSO Airport", "44-6139", "52.15", "11.26", "0.85", "59.70", "11.35", "0.84", "60.76",  "11.16", "0.80", "60.37",  "10.45", "0.76", "58.19", "9.67", "0.72", "57.50", "9.19", "0.69", "55.23", "8.48", "0.66");
            bdeTable.Rows.Add("North Fork Reservoir", "44-6173", "41.85", "11.73", "0.86", "50.98", "12.26", "0.87", "57.93",  "12.64", "0.85", "58.91",  "12.15", "0.82", "61.65", "11.90", "0.79", "64.23", "11.81", "0.77", "64.08", "11.29", "0.74");
            bdeTable.Rows.Add("North Garden", "44-6178", "37.82", "10.20", "0.81", "45.45", "10.48", "0.81", "48.48",  "10.48", "0.78", "49.57",  "10.01", "0.75", "48.76", "9.30", "0.71", "48.86", "9.01", "0.69", "47.14", "8.34", "0.66");
            bdeTable.Rows.Add("North River Dam", "44-6199", "33.22", "10.39", "0.83", "41.27", "10.96", "0.83", "47.08",  "11.06", "0.81", "49.12",  "10.88", "0.79", "49.22", "10.27", "0.75", "48.32", "9.78", "0.72", "48.72", "9.51", "0.70");
            bdeTable.Rows.Add("Onley 1 S", "44-6362", "36.59", "9.73", "0.79", "42.32", "9.78", "0.78", "45.90",  "9.93", "0.76", "46.78",  "9.40", "0.73", "45.86", "8.69", "0.69", "45.74", "8.21", "0.66", "44.68", "7.67", "0.63");
            bdeTable.Rows.Add("Oyster 1 W", "44-6456", "38.18", "10.02", "0.80", "46.91", "10.69", "0.81", "43.63",  "10.41", "0.78", "49.35",  "10.17", "0.75", "48.24", "9.50", "0.71", "49.31", "8.95", "0.68", "48.12", "8.32", "0.65");
            bdeTable.Rows.Add("Painter 2 W", "44-6475", "37.27", "9.88", "0.80", "44.27", "10.19", "0.79", "46.59",  "10.01", "0.76", "46.39",  "9.32", "0.72", "46.60", "8.85", "0.69", "46.19", "8.29", "0.66", "45.16", "7.75", "0.63");
            bdeTable.Rows.Add("Palmyra 2", "44-6491", "40.67", "10.77", "0.83", "47.31", "11.02", "0.83", "49.87",  "11.07", "0.80", "51.96",  "10.65", "0.77", "51.58", "10.10", "0.73", "51.09", "9.66", "0.71", "49.88", "9.15", "0.68");
            bdeTable.Rows.Add("Pedlar Dam", "44-6593", "37.16", "10.88", "0.84", "44.92", "11.27", "0.83", "50.23",  "11.38", "0.81", "53.17",  "11.23", "0.79", "52.13", "10.50", "0.75", "52.32", "10.15", "0.72", "51.07", "9.67", "0.70");
            bdeTable.Rows.Add("Pennington Gap 1 W", "44-6626", "36.29", "10.73", "0.83", "43.20", "11.06", "0.83", "49.78",  "11.45", "0.81", "52.48",  "11.31", "0.79", "56.15", "11.17", "0.77", "58.59", "11.07", "0.75", "59.52", "10.68", "0.72");
            bdeTable.Rows.Add("Philpott Dam 2", "44-6692", "40.89", "10.29", "0.81", "47.86", "10.33", "0.80", "52.10",  "10.38", "0.77", "52.58",  "9.94", "0.75", "51.65", "9.32", "0.71", "50.18", "8.82", "0.68", "48.25", "8.21", "0.65");
            bdeTable.Rows.Add("Piedmont Research Stn", "44-6712", "41.58", "10.63", "0.83", "50.68", "11.07", "0.83", "54.16",  "11.0", "0.80", "54.81",  "10.46", "0.77", "53.97", "9.88", "0.73", "53.25", "9.42", "0.70", "51.65", "8.83", "0.68");
            bdeTable.Rows.Add("Pilot 1 ENE", "44-6723", "39.70", "11.25", "0.85", "47.55", "11.60", "0.84", "53.04",  "11.73", "0.82", "54.24",  "11.34", "0.79", "55.31", "10.96", "0.76", "54.34", "10.49", "0.73", "53.40", "10.03", "0.71");
            bdeTable.Rows.Add("Powhatan", "44-6906", "45.14", "11.16", "0.84", "53.84", "11.53", "0.84", "57.71",  "11.61", "0.81", "58.65",  "11.14", "0.78", "55.84", "10.25", "0.74", "55.12", "9.83", "0.71", "53.32", "9.30", "0.68");
            bdeTable.Rows.Add("Pulaski", "44-6955", "42.02", "12.35", "0.89", "50.66", "12.82", "0.88", "56.31", "12.92", "0.85", "57.82", "12.61", "0.83", "58.75", "12.18", "0.79", "58.88", "11.84", "0.77", "58.12", "11.38", "0.75");
            bdeTable.Rows.Add("Quantico 1 S", "44-6979", "45.69", "11.29", "0.85", "56.10", "11.72", "0.85", "59.84",  "11.54", "0.81", "61.60",  "11.34", "0.79", "60.40", "10.68", "0.75", "58.12", "9.99", "0.72", "55.45", "9.25", "0.69");
            bdeTable.Rows.Add("Radford", "44-6999", "40.09", "12.01", "0.88", "49.38", "12.57", "0.88", "56.82",  "12.95", "0.86", "59.46",  "12.88", "0.84", "60.02", "12.40", "0.81", "58.91", "11.98", "0.78", "57.86", "11.54", "0.75");
            bdeTable.Rows.Add("Randolph 5 NNE", "44-7025", "45.81", "11.21", "0.85", "52.73", "11.26", "0.83", "57.91",  "11.41", "0.81", "57.95",  "10.90", "0.78", "56.95", "10.37", "0.74", "55.23", "9.84", "0.71", "52.43", "9.10", "0.68");
            bdeTable.Rows.Add("Rapidan", "44-7033", "41.20", "10.59", "0.83", "49.81", "10.95", "0.83", "53.97",  "10.96", "0.80", "55.05",  "10.58", "0.77", "54.18", "9.97", "0.73", "53.51", "9.48", "0.70", "52.10", "8.94", "0.68");
            bdeTable.Rows.Add("Richardsville", "44-7164", "43.52", "11.05", "0.84", "52.84", "11.40", "0.84", "57.42", "11.52", "0.81", "59.21", "11.23", "0.78", "56.96", "10.38", "0.74", "56.53", "9.94", "0.72", "54.66", "9.31", "0.69");
            bdeTable.Rows.Add("Richmond WB City", "44-7206", "46.49", "11.09", "0.84", "54.21", "11.19", "0.83", "58.15",  "11.23", "0.80", "59.29",  "10.90", "0.77", "57.44", "10.18", "0.73", "55.73", "9.63", "0.70", "53.10", "8.97", "0.67");
            bdeTable.Rows.Add("Richmond WSO Airport", "44-7201", "46.27", "11.01", "0.84", "54.61", "11.24", "0.83", "59.16",  "11.40", "0.80", "59.77",  "10.92", "0.78", "57.15", "10.11", "0.73", "55.88", "9.61", "0.70", "53.69", "9.01", "0.67");
            bdeTable.Rows.Add("Riverton", "44-7254", "37.30", "9.34", "0.84", "44.53", "9.59", "0.83", "48.63",  "9.34", "0.80", "49.29",  "8.68", "0.77", "49.64", "7.90", "0.74", "49.36", "7.29", "0.71", "48.90", "6.60", "0.68");
            bdeTable.Rows.Add("Roanoke", "44-7275", "38.05", "10.85", "0.84", "45.84", "11.22", "0.83", "50.67",  "11.22", "0.80", "52.24",  "10.93", "0.78", "52.34", "10.41", "0.74", "51.84", "10.05", "0.72", "50.33", "9.49", "0.69");
            bdeTable.Rows.Add("Roanoke WSO Airport", "44-7285", "37.89", "10.88", "0.84", "45.50", "11.25", "0.83", "51.74",  "11.44", "0.81", "52.42",  "10.99", "0.78", "53.22", "10.56", "0.75", "53.01", "10.16", "0.72", "50.98", "9.46", "0.69");
            bdeTable.Rows.Add("Rockfish", "44-7312", "36.79", "10.02", "0.81", "43.61", "10.25", "0.80", "47.83",  "10.36", "0.77", "48.82",  "9.87", "0.75", "48.47", "9.31", "0.71", "48.10", "8.85", "0.68", "46.95", "8.33", "0.66");
            bdeTable.Rows.Add("Rocky Knob", "44-7330", "37.63", "9.55", "0.79", "44.65", "9.71", "0.78", "49.54",  "9.75", "0.75", "49.92",  "9.35", "0.72", "49.70", "8.73", "0.69", "79.83", "8.43", "0.67", "48.73", "7.90", "0.64");
            bdeTable.Rows.Add("Rocky Mount", "44-7338", "40.68", "10.55", "0.83", "48.41", "10.83", "0.82", "53.20",  "10.87", "0.79", "53.86",  "10.53", "0.76", "52.02", "9.72", "0.72", "51.24", "9.32", "0.70", "49.34", "8.70", "0.67");
            bdeTable.Rows.Add("Saltville", "44-7501", "40.01", "11.62", "0.86", "50.60", "12.48", "0.88", "56.98",  "12.82", "0.85", "59.22",  "12.58", "0.83", "61.05", "12.15", "0.80", "62.41", "11.93", "0.77", "64.89", "11.84", "0.76");
            bdeTable.Rows.Add("Somerset", "44-7904", "40.03", "10.45", "0.82", "48.82", "10.89", "0.82", "52.48", "10.83", "0.79", "53.27", "10.35", "0.76", "52.94", "9.82", "0.73", "52.59", "9.38", "0.70", "50.99", "8.76", "0.67");
            bdeTable.Rows.Add("Speedwell", "44-7971", "40.35", "11.82", "0.87", "47.18", "12.03", "0.86", "51.69",  "12.17", "0.83", "55.93",  "12.22", "0.82", "58.45", "11.94", "0.79", "59.51", "11.64", "0.76", "61.33", "11.49", "0.75");
            bdeTable.Rows.Add("Spring Creek 2", "44-7997", "39.85", "11.90", "0.87", "47.79", "12.20", "0.87", "54.04",  "12.49", "0.84", "58.31",  "12.46", "0.83", "61.20", "12.16", "0.80", "63.47", "12.01", "0.78", "64.73", "11.66", "0.75");
            bdeTable.Rows.Add("Staffordsville 3 N", "44-8022", "40.44", "11.95", "0.87", "47.98", "12.18", "0.87", "56.06",  "12.75", "0.85", "57.29",  "12.43", "0.82", "58.31", "12.08", "0.79", "58.14", "11.77", "0.77", "56.66", "11.28", "0.74");
            bdeTable.Rows.Add("Star Tannery", "44-8046", "33.90", "8.64", "0.83", "40.98", "8.84", "0.83", "44.88",  "8.49", "0.80", "45.80",  "7.87", "0.77", "47.14", "7.19", "0.74", "47.46", "6.55", "0.72", "47.13", "5.85", "0.69");
            bdeTable.Rows.Add("Staunton Sewage Plant", "44-8062", "34.08", "10.75", "0.83", "40.54", "10.88", "0.83", "48.22",  "11.45", "0.81", "49.32",  "10.98", "0.78", "51.27", "10.72", "0.76", "51.41", "10.42", "0.73", "50.72", "9.95", "0.71");
            bdeTable.Rows.Add("Stony Creek 3 ESE", "44-8129", "51.34", "11.33", "0.85", "60.72", "11.62", "0.85", "62.74", "11.47", "0.81", "62.98", "10.93", "0.78", "61.51", "10.30", "0.74", "59.69", "9.73", "0.71", "57.14", "9.04", "0.68");
            bdeTable.Rows.Add("Strasburg 2 ESE", "44-8149", "34.66", "8.95", "0.83", "41.38", "9.11", "0.83", "44.49",  "8.62", "0.79", "45.18",  "7.97", "0.77", "46.67", "7.39", "0.73", "46.25", "6.63", "0.71", "46.49", "6.09", "0.68");
            bdeTable.Rows.Add("Stuart 1 SSE", "44-8170", "39.76", "9.88", "0.80", "46.59", "9.95", "0.79", "50.19",  "9.82", "0.76", "51.49",  "9.57", "0.73", "50.62", "8.92", "0.70", "49.90", "8.53", "0.67", "47.97", "7.88", "0.64");
            bdeTable.Rows.Add("Stuart's Draft", "44-8172", "36.05", "10.57", "0.83", "41.78", "10.61", "0.82", "47.64",  "10.94", "0.79", "49.66",  "10.64", "0.77", "50.80", "10.23", "0.74", "50.66", "9.87", "0.71", "49.62", "9.33", "0.69");
            bdeTable.Rows.Add("Suffolk Lake Kilby", "44-8192", "60.33", "11.72", "0.86", "70.33", "11.91", "0.86", "71.21", "11.73", "0.82", "71.38", "11.15", "0.78", "68.08", "10.31", "0.74", "66.66", "9.76", "0.71", "64.58", "9.13", "0.68");
            bdeTable.Rows.Add("Tangier Island", "44-8323", "40.42", "10.25", "0.81", "48.76", "10.62", "0.81", "51.41",  "10.58", "0.78", "52.60",  "10.13", "0.75", "51.21", "9.36", "0.71", "50.53", "8.79", "0.68", "49.14", "8.20", "0.65");
            bdeTable.Rows.Add("Tazewell", "44-8354", "39.70", "11.89", "0.87", "47.17", "12.31", "0.87", "53.55", "12.64", "0.85", "56.80", "12.47", "0.83", "58.38", "12.03", "0.79", "60.70", "11.94", "0.77", "62.25", "11.70", "0.75");
            bdeTable.Rows.Add("The Plains 2 NNE", "44-8396", "43.37", "10.59", "0.84", "52.84", "10.98", "0.84", "56.98",  "10.93", "0.81", "57.60",  "10.48", "0.78", "54.98", "9.46", "0.73", "53.73", "8.90", "0.70", "52.20", "8.26", "0.67");
            bdeTable.Rows.Add("Timberville 3 E", "44-8448", "33.39", "9.05", "0.83", "40.49", "9.37", "0.83", "43.99",  "8.92", "0.80", "44.78",  "8.30", "0.77", "45.74", "7.61", "0.74", "44.81", "6.90", "0.71", "44.05", "6.22", "0.68");
            bdeTable.Rows.Add("Trout Dale 3 SSE", "44-8547", "38.67", "10.88", "0.84", "47.29", "11.45", "0.84", "52.47",  "11.82", "0.82", "55.31",  "11.70", "0.80", "57.92", "11.52", "0.78", "58.92", "11.24", "0.76", "60.25", "11.09", "0.74");
            bdeTable.Rows.Add("Tye River 1 SE", "44-8600", "37.81", "10.29", "0.82", "46.12", "10.75", "0.82", "49.76",  "10.72", "0.79", "51.85",  "10.47", "0.76", "51.64", "9.92", "0.73", "51.10", "9.44", "0.70", "49.29", "8.82", "0.67");
            bdeTable.Rows.Add("Vienna Tysons Corner", "44-8737", "44.85", "11.13", "0.85", "54.58", "11.50", "0.84", "60.33",  "11.70", "0.82", "61.48",  "11.37", "0.79", "60.17", "10.68", "0.75", "58.24", "10.02", "0.72", "55.82", "9.34", "0.69");
            bdeTable.Rows.Add("Wakefield 2", "44-8800", "52.40", "11.33", "0.85", "62.55", "11.66", "0.85", "63.04",  "11.44", "0.81", "64.17",  "10.94", "0.78", "61.96", "10.23", "0.74", "60.82", "9.72", "0.71", "58.63", "9.06", "0.68");
            bdeTable.Rows.Add("Walkerton 2 NW", "44-8829", "45.88", "10.95", "0.84", "55.33", "11.35", "0.84", "58.04",  "11.31", "0.80", "59.43",  "10.90", "0.77", "57.42", "10.14", "0.73", "55.91", "9.56", "0.70", "54.01", "8.95", "0.67");
            bdeTable.Rows.Add("Wallaceton LK Drumond", "44-8837", "63.89", "11.84", "0.87", "73.86", "12.0", "0.86", "72.94",  "11.68", "0.82", "73.73",  "11.16", "0.78", "70.31", "10.31", "0.74", "68.75", "9.70", "0.71", "65.94", "8.99", "0.67");
            bdeTable.Rows.Add("Wallops Island WSSF", "44-8849", "44.13", "11.06", "0.84", "52.61", "11.34", "0.84", "56.92",  "11.37", "0.80", "55.92",  "10.66", "0.77", "54.88", "10.02", "0.73", "54.25", "9.55", "0.70", "52.51", "8.89", "0.67");
            bdeTable.Rows.Add("Warrenton 3 SE", "44-8888", "44.95", "11.37", "0.85", "53.02", "11.52", "0.84", "58.30",  "11.53", "0.81", "59.0",  "11.10", "0.79", "57.33", "10.27", "0.74", "56.88", "9.86", "0.72", "55.65", "9.27", "0.69");
            bdeTable.Rows.Add("Warsaw 2 N", "44-8894", "45.98", "10.98", "0.84", "54.91", "11.29", "0.84", "58.57",  "11.32", "0.80", "59.01",  "10.81", "0.77", "57.09", "9.98", "0.73", "56.65", "9.61", "0.70", "54.41", "8.88", "0.67");
            bdeTable.Rows.Add("Washington Reagan AP", "44-8906", "48.41", "11.64", "0.86", "59.17", "12.12", "0.86", "64.60",  "12.16", "0.83", "65.80",  "11.88", "0.80", "62.99", "10.95", "0.76", "60.95", "10.35", "0.73", "58.74", "9.73", "0.70");
            bdeTable.Rows.Add("Washington WB Chantill", "44-8903", "43.11", "11.17", "0.85", "52.08", "11.51", "0.84", "57.55",  "11.60", "0.82", "57.91",  "11.16", "0.79", "55.81", "10.28", "0.74", "55.52", "9.90", "0.72", "54.59", "9.38", "0.69");
            bdeTable.Rows.Add("West Point 2 SW", "44-9025", "48.52", "11.11", "0.84", "56.84", "11.21", "0.83", "59.14",  "11.15", "0.80", "60.65",  "10.79", "0.77", "58.96", "10.10", "0.73", "57.21", "9.43", "0.70", "55.77", "8.92", "0.67");
            bdeTable.Rows.Add("White Gate", "44-9060", "40.13", "11.92", "0.87", "47.61", "12.12", "0.87", "54.07",  "12.40", "0.84", "55.89",  "12.13", "0.82", "57.17", "11.82", "0.79", "57.71", "11.59", "0.76", "56.51", "11.08", "0.74");
            bdeTable.Rows.Add("Williamsburg 2 N", "44-9151", "49.10", "10.95", "0.84", "59.56", "11.34", "0.84", "60.95",  "11.13", "0.80", "59.67",  "10.41", "0.76", "58.0", "9.71", "0.72", "56.12", "9.04", "0.69", "54.53", "8.47", "0.66");
            bdeTable.Rows.Add("Williamsville 2 S", "44-9159", "34.09", "10.81", "0.83", "41.03", "11.13", "0.83", "47.91",  "11.45", "0.81", "50.29",  "11.27", "0.79", "50.19", "10.66", "0.75", "51.06", "10.47", "0.73", "50.13", "9.99", "0.71");
            bdeTable.Rows.Add("Willis", "44-9169", "38.12", "10.73", "0.83", "46.18", "11.08", "0.83", "52.77",  "11.45", "0.81", "53.55",  "11.01", "0.78", "53.18", "10.33", "0.74", "53.29", "10.03", "0.72", "52.23", "9.53", "0.69");
            bdeTable.Rows.Add("Winchester 3 ESE", "44-9186", "34.80", "8.75", "0.83", "41.67", "9.0", "0.83", "45.89",  "8.65", "0.80", "47.04",  "8.04", "0.77", "47.39", "7.22", "0.74", "47.88", "6.68", "0.71", "47.74", "6.05", "0.68");
            bdeTable.Rows.Add("Wise 1 SE", "44-9215", "42.80", "11.95", "0.87", "50.92", "12.34", "0.87", "58.80", "12.90", "0.85", "59.64", "12.42", "0.82", "61.08", "11.94", "0.79", "62.13", "11.58", "0.76", "62.93", "11.25", "0.74");
            bdeTable.Rows.Add("Woodstock 2 NE", "44-9263", "32.91", "8.48", "0.82", "40.73", "8.92", "0.83", "43.92",  "8.42", "0.79", "45.40",  "7.87", "0.77", "45.39", "6.97", "0.73", "44.97", "6.26", "0.70", "45.0", "5.68", "0.68");
            bdeTable.Rows.Add("Woolwine 4 S", "44-9272", "38.07", "9.51", "0.79", "44.50", "9.54", "0.78", "48.24",  "9.47", "0.74", "49.68",  "9.22", "0.72", "48.64", "8.55", "0.68", "48.0", "8.12", "0.66", "46.17", "7.45", "0.63");
            bdeTable.Rows.Add("Wytheville Post Office", "44-9301", "40.44", "11.99", "0.88", "50.04", "12.70", "0.88", "53.06",  "12.58", "0.84", "55.24",  "12.30", "0.82", "58.72", "12.09", "0.79", "61.32", "12.02", "0.77", "62.68", "11.62", "0.75");


        }

        /// <summary>
        /// Bound input changes land here: unsaved work is flagged, then the selected peak is
        /// recomputed with the new value.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute();
        }

        /// <summary>
        /// Swaps the selected peak with the one above it using RemoveAt and Insert, then reselects
        /// it at its new index. Index 0, or no selection (-1), does nothing.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)

        //Move the currently selected Discharge Peak up in order
        {
            var selectedIndex = listvPeakFlow.SelectedIndex;

            if (selectedIndex > 0)
            {
                var selectedItem = SQ2.UserProject.ListofDischargePeaks[selectedIndex];
                // RemoveAt followed by Insert reaches OnCollectionChanged twice: the same peak is
                // unsubscribed, then resubscribed, and the project is marked changed.
                SQ2.UserProject.ListofDischargePeaks.RemoveAt(selectedIndex);
                SQ2.UserProject.ListofDischargePeaks.Insert(selectedIndex - 1, selectedItem);
                // Reselecting raises SelectionChanged, so the moved peak is recomputed.
                listvPeakFlow.SelectedIndex = selectedIndex - 1;
            }

        }


        /// <summary>
        /// Mirror of the move-up handler. The bound check keeps the last peak, and a selection of
        /// -1, from moving.
        /// </summary>
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)

        //Move the currently selected Discharge peak down in order
        {
            var selectedIndex = listvPeakFlow.SelectedIndex;

            if (selectedIndex >= 0 && selectedIndex + 1 < SQ2.UserProject.ListofDischargePeaks.Count)
            {
                var selectedItem = SQ2.UserProject.ListofDischargePeaks[selectedIndex];
                SQ2.UserProject.ListofDischargePeaks.RemoveAt(selectedIndex);
                SQ2.UserProject.ListofDischargePeaks.Insert(selectedIndex + 1, selectedItem);
                listvPeakFlow.SelectedIndex = selectedIndex + 1;
            }
        }

        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvPeakFlow.SelectedIndex >= 0)
            {
                // Copy is defined on DischargePeakClass. The copy is appended at the end of the
                // list, not placed next to the original.
                var selected_Item = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].Copy();
                // "Rational Peak #2" becomes "Rational Peak #2-Copy"; copying that copy appends
                // another "-Copy".
                selected_Item.Name = selected_Item.Name + "-Copy";
                SQ2.UserProject.ListofDischargePeaks.Add(selected_Item);
                // Selecting by item raises SelectionChanged, which binds the copy's table and runs
                // Compute on it.
                listvPeakFlow.SelectedItem = selected_Item;
            }
        }

        private void sfdgvInputBDE_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
        {
        }

        /// <summary>
        /// Copies the clicked station's B, D and E values for all seven return periods into the
        /// selected peak's RationalOutputTable, records the station name and recomputes. The
        /// selected peak is expected to be a Rational peak, because the values go into that table.
        /// </summary>
        private void sfdgvBDE_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
        {
            int thisRowIndex = e.CurrentRowColumnIndex.RowIndex;
            // Turns the grid's row index into the bound record behind that row.
            object abRecord = SelectionHelper.GetRecordAtRowIndex(sfdgvBDE, thisRowIndex);
            // The accessor reads a record's value by column MappingName, so values come back
            // exactly as stored in bdeTable, as strings.
            ItemPropertiesProvider propertiesProvider = sfdgvBDE.View.GetPropertyAccessProvider();
            object storedValue;

            

            // rp walks the seven return periods (row 0 is 1-year, row 6 is 100-year), and col
            // walks the B, D, E triple.
            for (int rp = 0; rp < 7; rp++)
            {
                for (int col = 1; col < 4; col++ )
                {
                    // For rp = 2 (5-year) and col = 2 (D), the handler reads grid column 2*3+2+1 =
                    // 9, D5Year, and stores it in row 2, column 3 of the Rational table, its D
                    // column.
                    object cellValue = propertiesProvider.GetValue(abRecord, sfdgvBDE.Columns[rp * 3 + col + 1].MappingName);
                    // Assign values

                    int rpPlus = rp;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RationalOutputTable.Rows[rpPlus][col + 1] = cellValue;
                }
            
            }
            // Column 0 holds the station name. It is saved on the peak so the station choice
            // travels with it.
            storedValue = propertiesProvider.GetValue(abRecord, sfdgvBDE.Columns[0].MappingName);
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SelectedBDELocation = storedValue.ToString();
            Compute();
        }

        /// <summary>
        /// Range check with no UI side effect, used for BDE table cells. Numbers and Boolean pass
        /// at once without a range test. Strings must parse, using the current culture, and fall in
        /// (min, max], so min itself is refused. With min 0 and max 1.500001, "0" fails, "1.5"
        /// passes, "1.6" fails, and "abc" throws inside the try and returns false.
        /// </summary>
        public static bool IsValid(object Expression, double min, double max)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;

            try { 
                double parse_double = 0.0;
                if (Expression is string)
                {
                    parse_double = double.Parse(Expression as string);
                    if (parse_double <= min || parse_double > max) return false;
                }
                else
                {
                    // Non-string values are only tested for parseability; the range is ignored for
                    // them.
                    double.Parse(Expression.ToString());
                }
                
                return true; 
            }
            catch { } 
            return false; 
        }


        /// <summary>
        /// Same rules with only a lower bound: a string must parse to a value strictly above min.
        /// It is used for B, D and E cells, where min 0 refuses "0" and negative values.
        /// </summary>
        public static bool IsValid(object Expression, double min)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;


            try
            {
                if (Expression is string)
                {
                    if (double.Parse(Expression as string) <= min) return false;
                }
                else
                {
                    double.Parse(Expression.ToString());
                }

                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Parse-only check. It returns true for numeric and Boolean values and for any text
        /// double.Parse accepts, and false for null, DateTime and unparsable text.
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
                {
                    double.Parse(Expression as string);
                }
                else
                {
                    double.Parse(Expression.ToString());
                }

                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Runs the compute method that matches the selected peak's Type. The case strings must
        /// match exactly the Type strings set in buttonAddPeakFlow_Click; any other Type does
        /// nothing.
        /// </summary>
        public void Compute()
        {
            
            // Every compute method indexes ListofDischargePeaks with SelectedIndex. This guard
            // keeps -1 from reaching them when they are called through here.
            if (listvPeakFlow.SelectedIndex < 0) return;

            string currentPeakType = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].Type ;
            switch (currentPeakType)
            {
                case "Rational":
                    ComputeRational();
                    break;
                case "Anderson":
                    ComputeAnderson();
                    break;
                case "USGS Regression (VA)":
                    ComputeRegression();
                    break;
                case "USGS Regression (PA)":
                    ComputePARegression();
                    break;
                case "Snyder":
                    ComputeSnyder();
                    break;
                case "TR-55":
                    Compute_TR55_Peak();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Computes the Snyder peak flow for each return-period row of the selected peak. Seven
        /// basin inputs and row 0's B, D and E are validated first; any failure blanks the computed
        /// columns instead. For each row, Ct and Tc come from the basin data, a value Units from
        /// that row's B, D and E, and a percentage from a polynomial search, and the results go
        /// into columns 1, 2 and 6 to 11.
        /// </summary>
        public void ComputeSnyder()
        {
            double DA_square_miles, Channel_length, Channel_slope, manningn, SeweredPortion, ChannelEliminated, Impervious;
            double Ct;
            double Tr;
            double Tc;
            double Units;
            double b, d, e;
            double PNatural;
            double PFinalPercent;
            double rainFinal;

            DischargePeakClass snyderDischargePeak = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex];

            // The checks use short-circuit &&, so the first failure marks grpSnyder with its range
            // message and the later checks are skipped; the box shows one error at a time. When
            // all pass, the last group-box check leaves the header normal. Only row 0's B, D and E
            // are checked here; the other rows are checked inside the loop.
            if (IsValid(
                    (object) snyderDischargePeak.DrainageArea, grpSnyder, "Snyder Method Data", "Drainage Area",
                    Globals.DASquareMilesMinMax.Min, Globals.DASquareMilesMinMax.Max) &&
                IsValid(
                    (object) snyderDischargePeak.ChannelLength, grpSnyder, "Snyder Method Data", "Channel Length",
                    Globals.LengthMilesMinMax.Min, Globals.LengthMilesMinMax.Max) &&
                IsValid((object) snyderDischargePeak.ChannelSlope, grpSnyder, "Snyder Method Data", "Channel Slope", .01,
                    100) &&
                IsValid((object) snyderDischargePeak.Manningn, grpSnyder, "Snyder Method Data", "Manning n",
                    Globals.ManningnMinMax.Min, Globals.ManningnMinMax.Max) &&
                IsValid(
                    (object) snyderDischargePeak.Imperviousness, grpSnyder, "Snyder Method Data", "Imperviousness", 0,
                    100) &&
                IsValid(
                    (object) snyderDischargePeak.SeweredPercent, grpSnyder, "Snyder Method Data", "Sewered Portion", 0,
                    100) &&
                IsValid(
                    (object) snyderDischargePeak.ChannelEliminatedPercent, grpSnyder, "Snyder Method Data",
                    "Channel Eliminated Percent", 0, 100) &&
                IsValid((object) snyderDischargePeak.SnyderOutputTable.Rows[0][3], 0) &&
                IsValid((object) snyderDischargePeak.SnyderOutputTable.Rows[0][4], 0) &&
                IsValid((object) snyderDischargePeak.SnyderOutputTable.Rows[0][5], 0))
            {
                DA_square_miles =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DrainageArea);
                Channel_length =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].ChannelLength);
                Channel_slope =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].ChannelSlope);
                manningn = Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].Manningn);
                SeweredPortion =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SeweredPercent);
                ChannelEliminated =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex]
                        .ChannelEliminatedPercent);
                Impervious =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].Imperviousness);

                for (int i = 0; i < snyderDischargePeak.SnyderOutputTable.Rows.Count; i++)
                {
                    // Ct falls from 1.7 as the sewered and channel-eliminated percentages grow.
                    // With 50 and 50, 100 * 1.28 / 200 = 0.64, so Ct = 1.06; with both at 0, Ct =
                    // 1.7. Ct and Tc do not depend on the row, so every row gets the same two
                    // values.
                    Ct = 1.7 - (SeweredPortion + ChannelEliminated) * 1.28 / 200;
                    snyderDischargePeak.SnyderOutputTable.Rows[i][1] = Ct.ToString("N2");

                    // Tc = Ct * (10 * L * n / sqrt(slope))^0.6. For Ct 1.7, L 2, n 0.05 and slope
                    // 4, the base is 10*2*0.05/2 = 0.5, 0.5^0.6 ≈ 0.660, and Tc ≈ 1.12.
                    Tc = Ct * (Math.Pow(10 * Channel_length * manningn / Math.Sqrt(Channel_slope), 0.6));
                    snyderDischargePeak.SnyderOutputTable.Rows[i][2] = Tc.ToString("N2");

                    // Each row's B, D and E must parse and be above 0. A failing row stops the
                    // method with a message box, leaving the rows already processed updated and
                    // the later rows as they were.
                    if (IsValid(snyderDischargePeak.SnyderOutputTable.Rows[i][3], 0) &&
                        IsValid(snyderDischargePeak.SnyderOutputTable.Rows[i][4], 0) &&
                        IsValid(snyderDischargePeak.SnyderOutputTable.Rows[i][5], 0))
                    {
                        b = Convert.ToDouble(snyderDischargePeak.SnyderOutputTable.Rows[i][3]);
                        d = Convert.ToDouble(snyderDischargePeak.SnyderOutputTable.Rows[i][4]);
                        e = Convert.ToDouble(snyderDischargePeak.SnyderOutputTable.Rows[i][5]);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Check BDE values and try again.");
                        return;
                    }

                    // Units = B / (Tc*60 + D)^E, with Tc multiplied by 60 before D is added. For B
                    // 50, D 11, E 0.8 and Tc 1: 71^0.8 ≈ 30.3, so Units ≈ 1.65 and Tr = Tc * Units
                    // ≈ 1.65.
                    Units = b / Math.Pow(Tc * 60 + d, e);
                    Tr = Tc * Units;

                    double Fi = 0;
                    double Tr_low_decreasing = 0;

                    // Scans tr upward from 0 in steps of 0.1 while it stays below 63.6, switching
                    // polynomials at 13. The last tr whose polynomial value Fi is at most Tr is
                    // kept, so the result is the largest such tr, not the first. If no step
                    // qualifies, the result stays 0. The step accumulates in floating point, so tr
                    // is close to, not exactly, a multiple of 0.1.
                    for (double tr = 0; tr < 63.6; tr = tr + .1)
                    {
                        if (tr < 13)
                        {
                            Fi = fLess13(tr);
                        }
                        else
                        {
                            Fi = fGreater13(tr);
                        }

                        if (Fi <= Tr) Tr_low_decreasing = tr;
                    }


                    // PNatural counts the impervious share in full and the rest at
                    // Tr_low_decreasing percent. With Tr_low_decreasing 20 and Impervious 50: 0.8
                    // * 50 + 20 = 60.
                    PNatural = ((100 - Tr_low_decreasing) / 100) * Convert.ToDouble(Impervious) + Tr_low_decreasing;

                    // Because Tr = Tc * Units, Tr / Tc equals Units, so PFinalPercent is
                    // PNatural/100 times Units. PNatural 60 and Units 1.65 give 0.99.
                    PFinalPercent = (PNatural / 100.0) * Tr / Tc;

                     // Scales that by 500 and by the drainage area in square miles: 0.99 * 500 * 2
                     // = 990 for 2 square miles.
                     rainFinal = (PFinalPercent) * 500 * DA_square_miles;
                    // Column mapping by index: 6 gets Units, 7 Tr_low_decreasing, 8 PNatural, 9
                    // Tr, 10 PFinalPercent and 11 rainFinal, all formatted N2.
                    snyderDischargePeak.SnyderOutputTable.Rows[i][6] = Units.ToString("N2");
                    snyderDischargePeak.SnyderOutputTable.Rows[i][7] = Tr_low_decreasing.ToString("N2");
                    snyderDischargePeak.SnyderOutputTable.Rows[i][8] = PNatural.ToString("N2");
                    snyderDischargePeak.SnyderOutputTable.Rows[i][9] = Tr.ToString("N2");
                    snyderDischargePeak.SnyderOutputTable.Rows[i][10] = PFinalPercent.ToString("N2");
                    snyderDischargePeak.SnyderOutputTable.Rows[i][11] = rainFinal.ToString("N2");
                }
            }
            else
            {
                // On invalid input, the computed columns 1, 2 and 6 to 11 are blanked on every
                // row. Tr in column 0 and the user's B, D and E in columns 3 to 5 are kept.
                for (int i = 0; i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows.Count; i++)
                {
              
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][1] = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][2] = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][6] = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][7] = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][8] = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][9] = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][10] = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[i][11] = null;

                }
            }
            

        }

        /// <summary>
        /// Cubic polynomial in x, used by the Snyder search for x below 13. Each term is a
        /// coefficient times x to a power, with x^0 = 1.
        /// </summary>
        private double fLess13(double x)
        {
            return (0.22976383361860309*Math.Pow(x, 0)) + (0.001970260429056507*Math.Pow(x, 1)) + (-0.00025403420930303344*Math.Pow(x, 2)) + (0.00015498934627187623*Math.Pow(x, 3));
        }

        /// <summary>
        /// Quartic polynomial used by the same search for x of 13 and above.
        /// </summary>
        private double fGreater13(double x)
        {
            return (-0.5411458863866225*Math.Pow(x, 0)) + (0.06560887799850446*Math.Pow(x, 1)) + (0.0018185740146643866*Math.Pow(x, 2)) + (-0.00003168072603986603*Math.Pow(x, 3)) + (0.0000003150225497269371*Math.Pow(x, 4)); 
        }

        /// <summary>
        /// Computes the Virginia USGS regression for the selected peak, choosing the rural or urban
        /// branch from rdoRural's checked state. Invalid inputs blank the result columns and return
        /// early without rebinding the grid. Valid inputs fill columns 1 to 3 of all eight rows and
        /// then rebind sfdgvRegressionOutput.
        /// </summary>
        public void ComputeRegression()
        {
            
            // Virginia

            double A2 = 0;
            double A5 = 0;
            double A10 = 0;
            double A25 = 0;
            double A50 = 0;
            double A100 = 0;
            double A200 = 0;
            double A500 = 0;
            double DAre;
            double UrbanPer;

            // RegressionPeak is read for validation. Results are written through the list index,
            // which refers to the same peak object.
            DischargePeakClass RegressionPeak = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex];


            // == true is needed because IsChecked is a nullable bool; null counts as not rural and
            // takes the urban branch.
            if (rdoRural.IsChecked == true)
            {
                // Rural needs a drainage area within Globals.DASquareMilesMinMax and a region.
                // Only the Q column is blanked on failure, so an earlier drainage area stays in
                // column 1.
                if (!IsValid(
                        (object) RegressionPeak.DrainageArea, grpRegression, "Regression Method Data", "Drainage Area",
                        Globals.DASquareMilesMinMax.Min, Globals.DASquareMilesMinMax.Max) ||
                    RegressionPeak.PhysiographicRegion == null)
                {
                    for (int i = 0; i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows.Count; i++)
                    {
                        
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][3] =null;
                        
                    }

                    return;
                }
            } else {
                // Urban needs a drainage area in [1.2, 2400] and an urban percentage in [0.01,
                // 100]; the group-box checks are inclusive at both ends. Failure blanks the Urban
                // and Q columns.
                if (!IsValid(
                        (object) RegressionPeak.DrainageArea, grpRegression, "Regression Method Data", "Drainage Area",
                        1.2, 2400) ||
                    !IsValid((object) RegressionPeak.UrbanPercentage, grpRegression, "Regression Method Data",
                        "Urban Percentage", .01, 100))
                {
                    for (int j = 0; j < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows.Count; j++)
                    {
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[j][2] = null;
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[j][3] = null;
                    }

                    return;
                }
            }

            if (rdoRural.IsChecked == true)
            {
                DAre =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DrainageArea);
                // Each rural equation is Q = 10^(a + b * log10(DA)), which equals 10^a * DA^b. For
                // the Piedmont 2-year flow with DA = 10, log10(10) = 1, so Q = 10^(2.197 + 0.593)
                // = 10^2.79 ≈ 617. A region string that matches none of the six cases leaves every
                // A at 0, and 0.00 is written.
                switch (RegressionPeak.PhysiographicRegion)
                {
                    case "Coastal Plain":
                        A2 = Math.Pow(10, 1.758 + .659 * Math.Log10(DAre));
                        A5 = Math.Pow(10, 1.918 + .644 * Math.Log10(DAre));
                        A10 = Math.Pow(10, 2.107 + .626 * Math.Log10(DAre));
                        A25 = Math.Pow(10, 2.315 + .609 * Math.Log10(DAre));
                        A50 = Math.Pow(10, 2.457 + .594 * Math.Log10(DAre));
                        A100 = Math.Pow(10, 2.58 + .583 * Math.Log10(DAre));
                        A200 = Math.Pow(10, 2.698 + .573 * Math.Log10(DAre));
                        A500 = Math.Pow(10, 2.918 + .554 * Math.Log10(DAre));
                        break;
                    case "Piedmont":
                        A2 = Math.Pow(10, 2.197 + .593 * Math.Log10(DAre));
                        A5 = Math.Pow(10, 2.54 + .551 * Math.Log10(DAre));
                        A10 = Math.Pow(10, 2.719 + .534 * Math.Log10(DAre));
                        A25 = Math.Pow(10, 2.916 + .514 * Math.Log10(DAre));
                        A50 = Math.Pow(10, 3.043 + .501 * Math.Log10(DAre));
                        A100 = Math.Pow(10, 3.157 + .49 * Math.Log10(DAre));
                        A200 = Math.Pow(10, 3.263 + .48 * Math.Log10(DAre));
                        A500 = Math.Pow(10, 3.42 + .466 * Math.Log10(DAre));
                        break;
                    case "Mesozoic Basin":
                        A2 = Math.Pow(10, 2.002 + .722 * Math.Log10(DAre));
                        A5 = Math.Pow(10, 2.416 + .66 * Math.Log10(DAre));
                        A10 = Math.Pow(10, 2.656 + .624 * Math.Log10(DAre));
                        A25 = Math.Pow(10, 2.923 + .586 * Math.Log10(DAre));
                        A50 = Math.Pow(10, 3.097 + .561 * Math.Log10(DAre));
                        A100 = Math.Pow(10, 3.265 + .537 * Math.Log10(DAre));
                        A200 = Math.Pow(10, 3.401 + .521 * Math.Log10(DAre));
                        A500 = Math.Pow(10, 3.623 + .487 * Math.Log10(DAre));
                        break;
                    case "Blue Ridge":
                        A2 = Math.Pow(10, 2.127 + .709 * Math.Log10(DAre));
                        A5 = Math.Pow(10, 2.49 + .668 * Math.Log10(DAre));
                        A10 = Math.Pow(10, 2.689 + .647 * Math.Log10(DAre));
                        A25 = Math.Pow(10, 2.893 + .629 * Math.Log10(DAre));
                        A50 = Math.Pow(10, 3.03 + .616 * Math.Log10(DAre));
                        A100 = Math.Pow(10, 3.184 + .593 * Math.Log10(DAre));
                        A200 = Math.Pow(10, 3.288 + .586 * Math.Log10(DAre));
                        A500 = Math.Pow(10, 3.477 + .563 * Math.Log10(DAre));
                        break;
                    case "Valley and Ridge":
                        A2 = Math.Pow(10, 2.053 + .733 * Math.Log10(DAre));
                        A5 = Math.Pow(10, 2.382 + .689 * Math.Log10(DAre));
                        A10 = Math.Pow(10, 2.557 + .665 * Math.Log10(DAre));
                        A25 = Math.Pow(10, 2.741 + .642 * Math.Log10(DAre));
                        A50 = Math.Pow(10, 2.862 + .626 * Math.Log10(DAre));
                        A100 = Math.Pow(10, 2.963 + .615 * Math.Log10(DAre));
                        A200 = Math.Pow(10, 3.063 + .603 * Math.Log10(DAre));
                        A500 = Math.Pow(10, 3.208 + .588 * Math.Log10(DAre));
                        break;
                    case "Appalachian Plateau":
                        A2 = Math.Pow(10, 1.98 + .833 * Math.Log10(DAre));
                        A5 = Math.Pow(10, 2.289 + .798 * Math.Log10(DAre));
                        A10 = Math.Pow(10, 2.45 + .781 * Math.Log10(DAre));
                        A25 = Math.Pow(10, 2.631 + .759 * Math.Log10(DAre));
                        A50 = Math.Pow(10, 2.74 + .75 * Math.Log10(DAre));
                        A100 = Math.Pow(10, 2.89 + .734 * Math.Log10(DAre));
                        A200 = Math.Pow(10, 3.025 + .719 * Math.Log10(DAre));
                        A500 = Math.Pow(10, 3.187 + .685 * Math.Log10(DAre));
                        break;
                }
                for (int i = 0; i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows.Count; i++)
                {

                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][1] = DAre.ToString("N2");
                    // Rural results do not use the urban percentage, so column 2 shows "N/A";
                    // rdoRural_Checked hides that column.
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][2] = "N/A";
                }
                // Row order must match the table built in buttonAddPeakFlow_Click: rows 0 to 7 are
                // the 2, 5, 10, 25, 50, 100, 200 and 500-year rows.
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[0][3] = A2.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[1][3] = A5.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[2][3] = A10.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[3][3] = A25.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[4][3] = A50.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[5][3] = A100.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[6][3] = A200.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[7][3] = A500.ToString("N2");

            } else {
                DAre =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DrainageArea);
                UrbanPer =
                    Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].UrbanPercentage);

                // Each urban equation is 10^(a + (U - u0) * (log10 DA - l0) * c + k * U + m *
                // log10 DA) * DA, where U is the urban percentage. For the 2-year flow with DA =
                // 10 and U = 40.29, the cross term is 0, so the exponent is 2.027 + 0.18856 -
                // 0.366 = 1.84956; 10^1.84956 ≈ 70.7, and Q ≈ 707.
                A2 = Math.Pow(10, 2.027 + (UrbanPer - 40.29) * ((Math.Log10(DAre) - 1.216) * -.00414) + (UrbanPer * .00468) + (Math.Log10(DAre)* -.366)) * DAre;
                A5 = Math.Pow(10, 2.229 + (UrbanPer - 39.37) * ((Math.Log10(DAre) - 1.139) * -.00346) + (UrbanPer * .00487) + (Math.Log10(DAre) * -.338)) * DAre;
                A10 = Math.Pow(10, 2.373 + (UrbanPer - 38.706) * ((Math.Log10(DAre) - 1.103) * -.00313) + (UrbanPer * .00470) + (Math.Log10(DAre) * -.334)) * DAre;
                A25 = Math.Pow(10, 2.557 + (UrbanPer - 39.168) * ((Math.Log10(DAre) - 1.083) * -.00224) + (UrbanPer * .00434) + (Math.Log10(DAre) * -.332)) * DAre;
                A50 = Math.Pow(10, 2.697 + (UrbanPer - 39.168) * ((Math.Log10(DAre) - 1.083) * -.00219) + (UrbanPer * .00390) + (Math.Log10(DAre) * -.343)) * DAre;
                A100 = Math.Pow(10, 2.776 + (UrbanPer - 38.765) * ((Math.Log10(DAre) - 1.070) * -.00242) + (UrbanPer * .00434) + (Math.Log10(DAre) * -.342)) * DAre;
                A200 = Math.Pow(10, 2.863 + (UrbanPer - 39.063) * ((Math.Log10(DAre) - 1.057) * -.00223) + (UrbanPer * .00465) + (Math.Log10(DAre) * -.329)) * DAre; 
                A500 = Math.Pow(10, 2.961 + (UrbanPer - 39.287) * ((Math.Log10(DAre) - .904) * -.00049) + (UrbanPer * .00636) + (Math.Log10(DAre) * -.317)) * DAre;

                for (int i = 0; i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows.Count; i++)
                {

                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][1] =
                        DAre.ToString("N2");
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][2] =
                        UrbanPer.ToString("N2");
                }
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[0][3] = A2.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[1][3] = A5.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[2][3] = A10.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[3][3] = A25.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[4][3] = A50.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[5][3] = A100.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[6][3] = A200.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[7][3] = A500.ToString("N2");

            }
            // Setting ItemsSource to null and then back to the same table forces the grid to
            // redraw the values just written.
            sfdgvRegressionOutput.ItemsSource = null;
            sfdgvRegressionOutput.ItemsSource = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable;
        }

        /// <summary>
        /// Computes the Pennsylvania USGS regression for the selected peak. The first switch
        /// validates only the inputs that the selected region's equation uses; on failure it blanks
        /// columns 1 and 2 and returns. The second switch evaluates that region's six equations,
        /// the results go into rows 0 to 5, and the grid is rebound.
        /// </summary>
        public void ComputePARegression()
        {
            // Pennsylvania
            string Region;
            double Two, Five, Ten, Fifty, Hundred, FiveHundred;
            double DArea, StorPer, MeanElevation, CarbPer, Urban;

            Two = 0;
            Five = 0;
            Ten = 0;
            Fifty = 0;
            Hundred = 0;
            FiveHundred = 0;

            DischargePeakClass PennsylvaniaRegression = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex];

            Region = PennsylvaniaRegression.PhysiographicRegion;
            // A region string outside these four skips validation entirely and falls through to
            // the reads and the second switch, where it leaves every flow at 0.
            switch (Region)
            {
                case "Region 1":
                    // Region 1 uses the drainage area and the basin storage percent.
                    if (!IsValid((object) PennsylvaniaRegression.DrainageArea, grpPARegression,
                            "Pennsylvania Regression Method Data", "Drainage Area", Globals.DASquareMilesMinMax.Min,
                            Globals.DASquareMilesMinMax.Max) || !IsValid((object) PennsylvaniaRegression.StoragePercent,
                            grpPARegression, "Pennsylvania Regression Method Data", "Basin Storage", 0, 100) ||
                        PennsylvaniaRegression.PhysiographicRegion == null)
                    {
                        for (int i = 0;
                            i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows.Count;
                            i++)
                        {
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][1] = null;
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][2] = null;
                        }

                        return;
                    }
                    break;
                case "Region 2":
                    // Region 2 uses the drainage area, the urban percent and the carbonate bedrock
                    // percent.
                    if (!IsValid((object) PennsylvaniaRegression.DrainageArea, grpPARegression,
                            "Pennsylvania Regression Method Data", "Drainage Area", Globals.DASquareMilesMinMax.Min,
                            Globals.DASquareMilesMinMax.Max) ||
                        !IsValid((object) PennsylvaniaRegression.UrbanPercentage, grpPARegression,
                            "Pennsylvania Regression Method Data", "Urban Area", 0, 100) ||
                        !IsValid((object) PennsylvaniaRegression.CarbonatePercent, grpPARegression,
                            "Pennsylvania Regression Method Data", "Carbonate Bedrock", 0, 100) ||
                        PennsylvaniaRegression.PhysiographicRegion == null)
                    {
                        for (int i = 0;
                            i <
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows.Count;
                            i++)
                        {
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][1] = null;
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][2] = null;
                        }

                        return;
                    }
                    break;
                case "Region 3":
                    // Region 3 uses the drainage area, storage, mean elevation (0 to 15000) and
                    // the carbonate percent.
                    if (!IsValid((object) PennsylvaniaRegression.DrainageArea, grpPARegression,
                            "Pennsylvania Regression Method Data", "Drainage Area", Globals.DASquareMilesMinMax.Min,
                            Globals.DASquareMilesMinMax.Max) || !IsValid((object) PennsylvaniaRegression.StoragePercent,
                            grpPARegression, "Pennsylvania Regression Method Data", "Basic Storage", 0, 100) ||
                        !IsValid((object) PennsylvaniaRegression.MeanElevation, grpPARegression,
                            "Pennsylvania Regression Method Data", "Mean Elevation", 0, 15000) ||
                        !IsValid((object) PennsylvaniaRegression.CarbonatePercent, grpPARegression,
                            "Pennsylvania Regression Method Data", "Carbonate Bedrock", 0, 100) ||
                        !IsValid((object) PennsylvaniaRegression.CarbonatePercent, grpPARegression,
                            "Pennsylvania Regression Method Data", "Carbonate Bedrock", 0, 100) ||
                        PennsylvaniaRegression.PhysiographicRegion == null)
                    {
                        for (int i = 0;
                            i <
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows
                                .Count;
                            i++)
                        {
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][1] = null;
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][2] = null;
                        }

                        return;
                    }
                    break;
                case "Region 4":
                    // Region 4 depends only on the drainage area.
                    if (!IsValid((object) PennsylvaniaRegression.DrainageArea, grpPARegression,
                            "Pennsylvania Regression Method Data", "Drainage Area", Globals.DASquareMilesMinMax.Min,
                            Globals.DASquareMilesMinMax.Max) || PennsylvaniaRegression.PhysiographicRegion == null)
                    {
                        for (int i = 0;
                            i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows.Count;
                            i++)
                        {
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][1] = null;
                            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][2] = null;
                        }

                        return;
                    }
                    break;
            }

            // All five inputs are read whatever the region. The drainage area is validated for
            // every region. Another input that the region's equation ignores was not validated,
            // and empty or unreadable text reads as 0.
            DArea = Convert.ToDouble(PennsylvaniaRegression.DrainageArea);
            Double.TryParse(PennsylvaniaRegression.MeanElevation, out MeanElevation);
            Double.TryParse(PennsylvaniaRegression.CarbonatePercent, out CarbPer);
            Double.TryParse(PennsylvaniaRegression.UrbanPercentage, out Urban);
            Double.TryParse(PennsylvaniaRegression.StoragePercent, out StorPer);

            Region = PennsylvaniaRegression.PhysiographicRegion;
            switch (Region)
            {
                case "Region 1":

                    // Region 1 form: 10^a * DA^b * (1 + 0.1 * storage)^c. Storage 0 makes the last
                    // factor 1; storage 10 makes it 2^c, for example 2^-0.4918 ≈ 0.711 for the
                    // 2-year flow.
                    Two = Math.Pow(10, 1.84257) * Math.Pow(DArea, .86396) * Math.Pow(1 + .1 * StorPer, -.4918);
                    Five = Math.Pow(10, 2.10658) * Math.Pow(DArea, .84127) * Math.Pow(1 + .1 * StorPer, -.49148);
                    Ten = Math.Pow(10, 2.24305) * Math.Pow(DArea, .83197) * Math.Pow(1 + .1 * StorPer, -.47595);
                    Fifty = Math.Pow(10, 2.47845) * Math.Pow(DArea, .81981) * Math.Pow(1 + .1 * StorPer, -.43501);
                    Hundred = Math.Pow(10, 2.56172) * Math.Pow(DArea, .81626) * Math.Pow(1 + .1 * StorPer, -.41724);
                    FiveHundred = Math.Pow(10, 2.73185) * Math.Pow(DArea, .81002) * Math.Pow(1 + .1 * StorPer, -.3755);
                    break;

                case "Region 2":

                    // Region 2 form: 10^a * DA^b * (1 + 0.01 * carbonate)^c * (1 + 0.01 *
                    // urban)^d. Both percentages enter as fractions added to 1, so 0 percent gives
                    // a factor of 1.
                    Two = Math.Pow(10, 2.2034) * Math.Pow(DArea, .69782) * Math.Pow(1 + .01 * CarbPer, -.47534) *
                          Math.Pow(1 + .01 * Urban, .91196);
                    Five = Math.Pow(10, 2.50745) * Math.Pow(DArea, .66365) * Math.Pow(1 + .01 * CarbPer, -.65666) *
                           Math.Pow(1 + .01 * Urban, .56109);
                    Ten = Math.Pow(10, 2.66804) * Math.Pow(DArea, .64853) * Math.Pow(1 + .01 * CarbPer, -.75941) *
                          Math.Pow(1 + .01 * Urban, .39037);
                    Fifty = Math.Pow(10, 2.94676) * Math.Pow(DArea, .62615) * Math.Pow(1 + .01 * CarbPer, -.92098) *
                            Math.Pow(1 + .01 * Urban, .111);
                    Hundred = Math.Pow(10, 3.04617) * Math.Pow(DArea, .61864) * Math.Pow(1 + .01 * CarbPer, -.97299) *
                              Math.Pow(1 + .01 * Urban, .00947);
                    FiveHundred = Math.Pow(10, 3.25362) * Math.Pow(DArea, .60294) * Math.Pow(1 + .01 * CarbPer, -1.0778) *
                                  Math.Pow(1 + .01 * Urban, -.21084);
                    break;

                case "Region 3":

                    // Region 3 adds mean elevation raised to a negative power and uses the same
                    // forms of storage and carbonate factors as Regions 1 and 2.
                    Two = Math.Pow(10, 3.27469) * Math.Pow(DArea, .82143) * Math.Pow(MeanElevation, -.4517) *
                          Math.Pow(1 + .01 * CarbPer, -1.96079) * Math.Pow(1 + .1 * StorPer, -.74815);
                    Five = Math.Pow(10, 3.73436) * Math.Pow(DArea, .79492) * Math.Pow(MeanElevation, -.51761) *
                           Math.Pow(1 + .01 * CarbPer, -1.78595) * Math.Pow(1 + .1 * StorPer, -.90039);
                    Ten = Math.Pow(10, 3.98972) * Math.Pow(DArea, .78127) * Math.Pow(MeanElevation, -.55653) *
                          Math.Pow(1 + .01 * CarbPer, -1.6644) * Math.Pow(1 + .1 * StorPer, -.9942);
                    Fifty = Math.Pow(10, 4.42545) * Math.Pow(DArea, .75816) * Math.Pow(MeanElevation, -.62224) *
                            Math.Pow(1 + .01 * CarbPer, -1.45536) * Math.Pow(1 + .1 * StorPer, -1.15401);
                    Hundred = Math.Pow(10, 4.5808) * Math.Pow(DArea, .75043) * Math.Pow(MeanElevation, -.64613) *
                              Math.Pow(1 + .01 * CarbPer, -1.38215) * Math.Pow(1 + .1 * StorPer, -1.20941);
                    FiveHundred = Math.Pow(10, 4.90955) * Math.Pow(DArea, .735) * Math.Pow(MeanElevation, -.69814) *
                                  Math.Pow(1 + .01 * CarbPer, -1.22437) * Math.Pow(1 + .1 * StorPer, -1.32521);
                    break;

                case "Region 4":
                    // Region 4 is a pure power law in drainage area. DA = 10 gives a 2-year flow
                    // of 10^1.8233 * 10^0.84471 = 10^2.668 ≈ 466.
                    Two = Math.Pow(10, 1.8233) * Math.Pow(DArea, .84471);
                    Five = Math.Pow(10, 2.09191) * Math.Pow(DArea, .81363);
                    Ten = Math.Pow(10, 2.23878) * Math.Pow(DArea, .79689);
                    Fifty = Math.Pow(10, 2.50038) * Math.Pow(DArea, .77079);
                    Hundred = Math.Pow(10, 2.59407) * Math.Pow(DArea, .76279);
                    FiveHundred = Math.Pow(10, 2.78822) * Math.Pow(DArea, .74809);
                    break;

            }

            // The drainage area is repeated in column 1 of every row. Column 2 receives the six
            // flows in the table's row order: 2, 5, 10, 50, 100 and 500 years.
            for (int i = 0;
                    i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows
                        .Count;
                    i++)
            {
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[i][1] = DArea.ToString("N2");
            }

            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[0][2] = Two.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[1][2] = Five.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[2][2] = Ten.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[3][2] = Fifty.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[4][2] = Hundred.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable.Rows[5][2] = FiveHundred.ToString("N2");

            sfdgvPARegressionOutput.ItemsSource = null;
            sfdgvPARegressionOutput.ItemsSource = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RegressionOutputTable;
        }

    
        /// <summary>
        /// Computes Anderson peak flows for the selected peak. After validation, W comes from basin
        /// length and slope according to the watershed type, Fa comes from imperviousness, and one
        /// ratio is computed per return period. Each flow is ratio * 230 * Fa * DA^0.82 * W^-0.48.
        /// Results fill the table, and Fa and W are also stored as KCoefficient and TimeLag.
        /// </summary>
        public void ComputeAnderson()
        {
            double Q2, Q5, Q10, Q25, Q50, Q100, Q500, Q510;
            double I;
            double DA;
            double BL;
            double BS;

            DischargePeakClass thisAndersonPeak = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex];

            // The checks use short-circuit ||, so the first failing group-box check sets its error
            // header and the rest are skipped. A null WatershedType, meaning no combo choice yet,
            // also fails.
            if (!IsValid((object) thisAndersonPeak.Imperviousness, grpAnderson, "Anderson Method Data", "Imperviousness",
                    0, 100) ||
                !IsValid((object) thisAndersonPeak.BasinLength, grpAnderson, "Anderson Method Data", "Basin Length",
                    Globals.LengthMilesMinMax.Min, Globals.LengthMilesMinMax.Max) ||
                !IsValid((object) thisAndersonPeak.BasinSlope, grpAnderson, "Anderson Method Data", "Basin Slope",
                    Globals.SlopeFtMileMinMax.Min, Globals.SlopeFtMileMinMax.Max) ||
                !IsValid((object) thisAndersonPeak.DrainageArea, grpAnderson, "Anderson Method Data", "Drainage Area",
                    Globals.DASquareMilesMinMax.Min, Globals.DASquareMilesMinMax.Max) ||
                thisAndersonPeak.WatershedType == null)
            {
              
                // On failure, columns 1 to 5 of every row are blanked along with KCoefficient and
                // TimeLag; Tr in column 0 stays.
                for (int i = 0;
                    i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows.Count;
                    i++)
                {
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][1] =
                        null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][2] =
                        null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][3] =
                        null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][4] =
                        null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][5] =
                        null;

                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].KCoefficient = null;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].TimeLag = null;
                }
                return;
            }

            BS = Convert.ToDouble(thisAndersonPeak.BasinSlope);
            BL = Convert.ToDouble(thisAndersonPeak.BasinLength);
            I = Convert.ToDouble(thisAndersonPeak.Imperviousness);
            DA = Convert.ToDouble(thisAndersonPeak.DrainageArea);

            // W = coefficient * (BL / sqrt(BS))^exponent, with the coefficient and exponent set by
            // the watershed type string, which must match comboWatershedType_SelectionChanged's
            // strings exactly. For Natural Rural with BL 4 and BS 16, 4 / 4 = 1, so W = 4.64. An
            // unmatched type leaves W at 0.
            double W = 0;
            string watershedType = thisAndersonPeak.WatershedType;
            switch (watershedType)
            {
                case "Natural Rural":
                    W = 4.64 * Math.Pow((BL / Math.Sqrt(BS)), .42);
                    break;
                case "Developed, partially channelized":
                    W = .9 * Math.Pow((BL / Math.Sqrt(BS)), .50);
                    break;
                case "Developed, completely sewered":
                    W = .56 * Math.Pow((BL / Math.Sqrt(BS)), .52);
                    break;
            }

            // Fa = 1 + 0.015 * I; I = 40 gives Fa = 1.6.
            double Fa = 1 + .015 * I;


            // Each ratio is (base + 0.01 * I * k) / Fa, with base rising from 1 (2-year) to 5.5
            // (100-year). With I = 0 the ratios are exactly 1, 1.65, 2.2, 3.3, 4.4 and 5.5.
            // Because each flow multiplies the ratio by Fa again, Fa cancels, and a flow equals
            // (base + 0.01 * I * k) * 230 * DA^0.82 * W^-0.48.
            var Ki = (1 + .01 * I * 1.500) / (1 + .015 * I);
            var Ai = (1.65 + .01 * I * 1.45) / (1 + .015 * I);
            var Bi = (2.2 + .01 * I * 1.425) / (1 + .015 * I);
            var Ci = (3.3 + .010 * I * 1.2) / (1 + .015 * I);
            var Di = (4.4 + .01 * I * 0.6) / (1 + .015 * I);
            var Ei = (5.50 + .01 * I * 0.0) / (1 + .015 * I);

            // With I = 0, DA = 1 and W = 1, Q2 = 230 and Q100 = 5.5 * 230 = 1265.
            Q2 = Ki * 230 * Fa * Math.Pow(DA, .82) * Math.Pow(W, -.48);
            Q5 = Ai * 230 * Fa * Math.Pow(DA, .82) * Math.Pow(W, -.48);
            Q10 = Bi * 230 * Fa * Math.Pow(DA, .82) * Math.Pow(W, -.48);
            Q25 = Ci * 230 * Fa * Math.Pow(DA, .82) * Math.Pow(W, -.48);
            Q50 = Di * 230 * Fa * Math.Pow(DA, .82) * Math.Pow(W, -.48);
            Q100 = Ei * 230 * Fa * Math.Pow(DA, .82) * Math.Pow(W, -.48);
            // The 500-year row gets 1.7 times the 100-year flow: Q500 copies Q100 and Q510
            // multiplies it by 1.7, so 1265 becomes 2150.5.
            Q500 = Q100;
            Q510 = Q500 * (1.7);

            // Fa, the drainage area and W do not vary by row, so columns 2, 3 and 4 (K, A, T) hold
            // the same values on every row.
            for (int i = 0;
                    i < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows.Count;
                    i++)
            {
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][2] = Fa.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][3] = DA.ToString("N2");
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[i][4] = W.ToString("N2");
            }

            // Column 1 (Rf) gets the ratios for rows 0 to 5. Row 6, the 500-year row, has no ratio
            // and is set to null.
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[0][1] = Ki.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[1][1] = Ai.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[2][1] = Bi.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[3][1] = Ci.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[4][1] = Di.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[5][1] = Ei.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[6][1] = null;
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[0][5] = Q2.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[1][5] = Q5.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[2][5] = Q10.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[3][5] = Q25.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[4][5] = Q50.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[5][5] = Q100.ToString("N2");
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable.Rows[6][5] = Q510.ToString("N2");
            sfdgvAndersonOutput.ItemsSource = null; // Clears the datagrid
            sfdgvAndersonOutput.ItemsSource = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].AndersonOutputTable; // Repopulates datagrid

            // Outputs
            thisAndersonPeak.KCoefficient = Fa.ToString("N2");
            // TimeLag receives W, and KCoefficient, set just above, receives Fa.
            thisAndersonPeak.TimeLag = W.ToString("N2");
        }

        /// <summary>
        /// Computes the Rational peak flow for the selected peak in one of two modes, chosen by
        /// CheckBDE. With BDE, each of the seven return-period rows computes an intensity from Tc
        /// and that row's B, D and E, then a flow. Without BDE, a single flow comes from one
        /// rainfall intensity and Cf. Both modes use Q = Cf * C * I * A, or I * A once Cf * C
        /// reaches 1, and success rebuilds the C entry list.
        /// </summary>
        public void ComputeRational()
        {
            int i;
            double Cf, D, E;
            double Tc, C, Iten, A, I;
            double Qpeak;

            DischargePeakClass currentRationalPeak = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex];

            //  Validates all the data based on the ranges
            if (currentRationalPeak.CheckBDE)
            {


                // Checks C, DA and Tc
                if (!IsValid(
                        (object) currentRationalPeak.CCoefficient, grpRational, "Rational Method Data",
                        "C Coefficient", Globals.CoefficientCMinMax.Min, Globals.CoefficientCMinMax.Max) ||
                    !IsValid(
                        (object) currentRationalPeak.DrainageArea, grpRational, "Rational Method Data", "Drainage Area",
                        Globals.RationalDAMinMax.Min, Globals.RationalDAMinMax.Max) ||
                    !IsValid(
                        (object) currentRationalPeak.TimeofConcentration, grpRational, "Rational Method Data",
                        "Time of Concentration", Globals.RationalTcMinMax.Min, Globals.RationalTcMinMax.Max))
                {
                    for (int z = 0;
                            z < SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RationalOutputTable.Rows.Count;
                            z++)
                    {
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RationalOutputTable.Rows[z][5] = null;
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RationalOutputTable.Rows[z][6] = null;
                    }

                    return;
                }
                else
                {
                    // Row 0 is checked without UI side effects: Cf must be in (0, 1.500001] and B,
                    // D and E above 0. A failure here returns silently, with no message and no
                    // clearing, for example before any station has been picked.
                    if (!IsValid(
                            currentRationalPeak.RationalOutputTable.Rows[0][1], 0, 1.500001) ||
                        !IsValid(currentRationalPeak.RationalOutputTable.Rows[0][2], 0) ||
                        !IsValid(currentRationalPeak.RationalOutputTable.Rows[0][3], 0) ||
                        !IsValid(currentRationalPeak.RationalOutputTable.Rows[0][4], 0))
                        return;

                    Tc = Convert.ToDouble(
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].TimeofConcentration);
                    C = Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].CCoefficient);
                    A = Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DrainageArea);

                    for (i = 0; i < currentRationalPeak.RationalOutputTable.Rows.Count; i++)
                    {
                        // Later rows are checked too. A bad row shows a message box and stops the
                        // method, leaving earlier rows computed.
                        if (IsValid(currentRationalPeak.RationalOutputTable.Rows[i][1], 0, 1.500001) &&
                            IsValid(currentRationalPeak.RationalOutputTable.Rows[i][2], 0) &&
                            IsValid(currentRationalPeak.RationalOutputTable.Rows[i][3], 0) &&
                            IsValid(currentRationalPeak.RationalOutputTable.Rows[i][4], 0))
                        {
                            Cf = Convert.ToDouble(currentRationalPeak.RationalOutputTable.Rows[i][1]);
                            D = Convert.ToDouble(currentRationalPeak.RationalOutputTable.Rows[i][2]);
                            E = Convert.ToDouble(currentRationalPeak.RationalOutputTable.Rows[i][3]);
                            I = Convert.ToDouble(currentRationalPeak.RationalOutputTable.Rows[i][4]);

                            Iten = D / Math.Pow(Tc + E, I);
                            currentRationalPeak.RationalOutputTable.Rows[i][5] = Iten.ToString("N2");


                            // Caps the product Cf * C at 1. C 0.5 and Cf 1.1 give 0.55, so Q =
                            // 0.55 * I * A; C 0.9 and Cf 1.25 give 1.125, so Q = I * A.
                            if (Cf * C < 1)
                            {
                                Qpeak = Cf * C * Iten * A;
                            }
                            else
                            {
                                Qpeak = Iten * A;
                            }

                            currentRationalPeak.RationalOutputTable.Rows[i][6] = Qpeak.ToString("N2");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Check BDE values and try again.");
                            return;
                        }
                    }
                }
            } // BDE checkbox is NOT checked
            else
            {
                    
                // Non-BDE mode: C, area and rainfall intensity use their Globals ranges, and Cf
                // must lie in [1, 1.5], inclusive at both ends.
                if (!IsValid( (object) currentRationalPeak.CCoefficient, grpRational, "Rational Method Data", "C Coefficient",Globals.CoefficientCMinMax.Min, Globals.CoefficientCMinMax.Max) ||
                    !IsValid( (object) currentRationalPeak.DrainageArea, grpRational, "Rational Method Data", "Drainage Area", Globals.RationalDAMinMax.Min, Globals.RationalDAMinMax.Max) ||
                    !IsValid( (object) currentRationalPeak.RainfallIntensity, grpRational, "Rational Method Data", "Rainfall Intensity", Globals.RainfallIntensityMinMax.Min, Globals.RainfallIntensityMinMax.Max) ||
                    !IsValid((object) currentRationalPeak.CfCoefficient, grpRational, "Rational Method Data", "Cf Coefficient", 1, 1.5)
                    )
                {
                    // Invalid input clears only the Discharge result. The C entries are not
                    // rebuilt, because this return skips the code below.
                    currentRationalPeak.Discharge = null;
                    return;
                } else {

                    Cf = Convert.ToDouble(currentRationalPeak.CfCoefficient);
                    C = Convert.ToDouble(currentRationalPeak.CCoefficient);
                    Iten = Convert.ToDouble(currentRationalPeak.RainfallIntensity);
                    A = Convert.ToDouble(currentRationalPeak.DrainageArea);


                    if (Cf * C < 1) { Qpeak = Cf * C * Iten * A; }
                    else { Qpeak = Iten * A; }

                    // C 0.6, Cf 1.0, intensity 4 and area 5 give 0.6 * 4 * 5 = 12.00.
                    currentRationalPeak.Discharge = Qpeak.ToString("N2");

                }
            }
            //Add updated CEntry
            SQ2.UserProject.CEntries.Clear();
            // Reached only after a successful computation: the C entries are regenerated and
            // rebound, so scb_RationalCs reflects the current project.
            CEntryGeneration.CreateCEntries();
            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;

            // The Rational time-of-concentration picker is rebound to the travel-time list as
            // well.
            scb_TimeofConcentration_Rational.MyItemsSource = SQ2.UserProject.ListofTravelTimes;


        }

        /// <summary>
        /// Recomputes once a cell edit in the Rational BDE grid is committed, so hand-typed Cf, B,
        /// D or E values take effect at once.
        /// </summary>
        private void sfdgvInputBDE_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {

            Compute();
        }

        private void cb_input_Generic_DropDownOpened(object sender, EventArgs e)
        // When Drop Down is Opened, Clears the Display
        //to avoid "Coefficient" displaying inappropriately.
        {
            ComboBox thisObj = (ComboBox)sender;
            thisObj.SelectedItem = -1;
            // Clearing the selection each time the list opens means that picking the same entry
            // again still raises a selection change.
            thisObj.SelectedIndex = -1;
        }

        /// <summary>
        /// Same behaviour as Event_SourceUpdated: changes are flagged, then the selected peak is
        /// recomputed.
        /// </summary>
        private void Event_SourceUpdatedvalueTC(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute();
        }

        /// <summary>
        /// Maps the combo position to the exact strings ComputeAnderson switches on, so positions 0
        /// to 2 must stay in the same order as the combo's items. An index of -1, as after a
        /// cleared selection, leaves WatershedType unchanged but still recomputes.
        /// </summary>
        private void comboWatershedType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (comboWatershedType.SelectedIndex)
            {
                case 0:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].WatershedType = "Natural Rural";
                    break;
                case 1:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].WatershedType = "Developed, partially channelized";
                    break;
                case 2:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].WatershedType = "Developed, completely sewered";
                    break;
            }

            Compute();
        }

        private void comboWatershedType_dropDownClosed(object sender, EventArgs e)
        {
            
        }

        private void comboPhysiographic_dropDownClosed(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Maps positions 0 to 5 to the six Virginia region strings that ComputeRegression's rural
        /// switch matches. An index of -1, or any other index, leaves the region unchanged before
        /// Compute runs.
        /// </summary>
        private void comboPhysiographic_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (comboPhysiographicRegion.SelectedIndex)
            {
                case 0:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Coastal Plain";
                    break;
                case 1:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Piedmont";
                    break;
                case 2:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Mesozoic Basin";
                    break;
                case 3:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Blue Ridge";
                    break;
                case 4:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Valley and Ridge";
                    break;
                case 5:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Appalachian Plateau";
                    break;
            }

            Compute();
        }

        /// <summary>
        /// Urban radio: marks the peak urban, shows the Urban column and recomputes.
        /// ComputeRegression picks its branch from rdoRural.IsChecked, not from these flags.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].IsRural = false;
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].IsUrban = true;
            sfdgvRegressionOutput.Columns[2].IsHidden = false;
            Compute();

        }

        /// <summary>
        /// Rural radio, the mirror of RadioButton_Checked. It hides the Urban column that the rural
        /// branch fills with "N/A".
        /// </summary>
        private void rdoRural_Checked(object sender, RoutedEventArgs e)
        {
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].IsUrban = false;
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].IsRural = true;
            sfdgvRegressionOutput.Columns[2].IsHidden = true;
            Compute();
        }

        /// <summary>
        /// Copies a station's B, D and E values for the 2- to 100-year periods into the selected
        /// Snyder peak's table, stores the station name and recomputes.
        /// </summary>
        private void sfdgvBDESnyder_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
        {
            int thisRowIndex = e.CurrentRowColumnIndex.RowIndex;
            object abRecord = SelectionHelper.GetRecordAtRowIndex(sfdgvBDESnyder, thisRowIndex);


            ItemPropertiesProvider propertiesProvider = sfdgvBDESnyder.View.GetPropertyAccessProvider();
            object storedValue;



            // Only six rows are filled because the Snyder table has six rows. Row rp receives the
            // station's B/D/E for its return period (the 1-year triple is skipped). Values land in
            // Snyder columns 3, 4 and 5 (col+2), which are B, D and E.
            for (int rp = 0; rp < 6; rp++)
            {
                for (int col = 1; col < 4; col++)
                {
                    // For rp = 0 and col = 1, the handler reads grid column (0+1)*3+1+1 = 5,
                    // B2Year, and stores it in row 0, column 3 (B). For rp = 5 and col = 3, it
                    // reads column 22, E100Year, into row 5, column 5.
                    object cellValue = propertiesProvider.GetValue(abRecord, sfdgvBDESnyder.Columns[(rp + 1) * 3 + col + 1].MappingName);
                    // Assign values

                    int rpPlus = rp;
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SnyderOutputTable.Rows[rpPlus][col + 2] = cellValue;
                }

            }
            storedValue = propertiesProvider.GetValue(abRecord, sfdgvBDESnyder.Columns[0].MappingName);
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].SelectedBDELocation = storedValue.ToString();
            Compute();
        }

        /// <summary>
        /// Brings the owner window forward as this one closes, so focus returns to the owner.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var thisWindow = (Window)sender;
            if (thisWindow.Owner != null)
            {
                thisWindow.Owner.Activate();
            }
        }

        private void Event_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        /// <summary>
        /// Estimates a volume for the selected peak from its outflow and inflow peaks. Both must be
        /// non-null and non-empty, must parse, and must be above 0. Their difference must also pass
        /// a group-box range check, and outflow must not exceed inflow; every failure except the
        /// range check blanks VolumeEstimate. The estimate is a cubic in outflow/inflow times 53.33
        /// * DA/640 * RunoffDepth.
        /// </summary>
        public void Compute_Volume_Estimate()
        {
            // The single & evaluates both comparisons, which has no visible effect with plain null
            // checks.
            if ((SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak != null) & (SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak != null))
            {
                if ((SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak != "") & (SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak != ""))
                {
                    if ((Double.TryParse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak, out var temp)) & (Double.TryParse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak, out temp)))
                    {

                        if ((Double.Parse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak) > 0) &(Double.Parse( SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak) >0))
                        {
                            // inflow minus outflow must lie in [0.001, inflow]. A failure marks
                            // grpPeaks red and returns, leaving VolumeEstimate as it was, unlike
                            // the other failures. Inflow 100 with outflow 100 gives 0, which is
                            // below 0.001.
                            if (!IsValid(
                                Double.Parse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak) - Double.Parse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak), grpPeaks, "Volume Estimation", "Outflow Peak",
                                .001, Double.Parse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak))) { return; }


                            if (Double.Parse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak) <= Double.Parse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak))
                            {
                                double B, C, D, E;
                                B = 0;
                                C = 0;
                                D = 0;
                                E = 0;
                                switch (SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DistributionType)
                                {
                                    case "Type I":
                                    case "Type IA":
                                        B = .66;
                                        C = -1.76;
                                        D = 1.96;
                                        E = -.73;
                                        break;

                                    case "Type II":
                                    case "Type III":
                                        B = .682;
                                        C = -1.43;
                                        D = 1.64;
                                        E = -.804;
                                        break;
                                }

                                // Ratio = B + C*r + D*r^2 + E*r^3, where r = outflow / inflow. For
                                // Type II with r = 0.5: 0.682 - 0.715 + 0.41 - 0.1005 = 0.2765.
                                var Ratio = B + C * Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak) / Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak) + D * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak) / Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak), 2) + E * Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].OutflowPeak) / Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].InflowPeak), 3);
                                // K = 53.33 * (DA / 640) * RunoffDepth, where RunoffDepth is the
                                // value Compute_TR55_Peak writes. DA 640 and runoff 2 give K =
                                // 106.66; with Ratio 0.2765, the estimate is about 29.491.
                                var K = 53.33 * (Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DrainageArea) / 640) * Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RunoffDepth);
                                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].VolumeEstimate = ((Ratio * K)).ToString("N3");
                            }
                            else
                            {
                                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].VolumeEstimate = "";
                                return;
                            }
                        }
                    else
                    {
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].VolumeEstimate = "";
                        return;
                    }

                        }
                    else
                    {
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].VolumeEstimate = "";
                        return;
                    }
                }
                else
                {
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].VolumeEstimate = "";
                    return;
                }
            }
            else
            {
                SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].VolumeEstimate = "";
            }
        }

        /// <summary>
        /// Computes the TR-55 peak for the selected peak. After validating the inputs, it computes
        /// S from the curve number and the ratio S / P, checks that the ratio lies in [0.1, 0.5],
        /// and interpolates three coefficients from the distribution's table. Those coefficients
        /// are combined with Tc, runoff depth, area and a pond factor. Success writes QPeak and
        /// RunoffDepth, regenerates the peak and curve-number entry lists, and runs
        /// Compute_Volume_Estimate; failure clears the outputs through DeleteOutput.
        /// </summary>
        public void Compute_TR55_Peak()
        {
            double Units;

            // Table location.  Each item contains interpolation instructions.
            double[,] T1 = {{0.10, 2.30550, -0.51429, -0.11750},
                {0.20, 2.23537, -0.50387, -0.08929},
                {0.25, 2.18219, -0.48488, -0.06589},
                {0.30, 2.10624, -0.45695, -0.02835},
                {0.35, 2.00303, -0.40769, 0.01983},
                {0.40, 1.87733, -0.32274, 0.05754},
                {0.45, 1.76312, -0.15644, 0.00453},
                {0.50, 1.67889, -0.06930, 0.00000}};
            // Each table row is {ratio, K1, K2, K3}, with ratios ascending from 0.10 to 0.50, an
            // order ExtractCoefficient relies on. The tables differ only in how many ratio rows
            // they list.
            double[,] T1A = {{0.10, 2.03250, -0.31583, -0.13748},
                {0.20, 1.91978, -0.28215, -0.07020},
                {0.25, 1.83842, -0.25543, -0.02597},
                {0.30, 1.72657, -0.19826, 0.02633},
                {0.50, 1.63417, -0.09100, 0.00000}};
            double[,] T2 = {{0.10, 2.55323, -0.61512, -0.16403},
                {0.30, 2.46532, -0.62257, -0.11657},
                {0.35, 2.41896, -0.61594, -0.08820},
                {0.40, 2.36409, -0.59857, -0.05621},
                {0.45, 2.29238, -0.57005, -0.02281},
                {0.50, 2.20282, -0.51599, -0.01259}};
            double[,] T3 = {{0.10, 2.47317, -0.51848, -0.17083},
                {0.30, 2.39628, -0.51202, -0.13245},
                {0.35, 2.35477, -0.49735, -0.11985},
                {0.40, 2.30726, -0.46541, -0.11094},
                {0.45, 2.24876, -0.41314, -0.11508},
                {0.50, 2.17772, -0.36803, -0.09525}};

            // These defaults are kept when a switch below finds no match. K values of 0 make Units
            // 10^0 = 1, and an Rf of 0 makes the peak 0.
            double K1 = 0.0;
            double K2 = 0.0;
            double K3 = 0.0;
            double Rf = 0.0;

            // Validation below uses short-circuit &&, and all four fields share grpInput_Data, so
            // the header reports only the first failing field. Distribution type and pond
            // adjustment must also be set.
            DischargePeakClass tr55Peak = SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex];

            // Check if peak is blank.
            if (IsValid(
                    (object) tr55Peak.PrecipitationDepth, grpInput_Data, "User Input Data", "Precipitation Depth",
                    Globals.RainfallMinMax.Min, Globals.RainfallMinMax.Max) &&
                IsValid(
                    (object) tr55Peak.TimeofConcentration, grpInput_Data, "User Input Data", "Time of Concentration",
                    Globals.NRCSTcMinMax.Min, Globals.NRCSTcMinMax.Max) &&
                IsValid(
                    (object) tr55Peak.DrainageArea, grpInput_Data, "User Input Data", "Drainage Area",
                    Globals.NRCSDAMinMax.Min, Globals.NRCSDAMinMax.Max) &&
                IsValid(
                    (object) tr55Peak.CurveNumber, grpInput_Data, "User Input Data", "CurveNumber",
                    Globals.CurveNumberMinMax.Min, Globals.CurveNumberMinMax.Max) && tr55Peak.DistributionType != null &&
                tr55Peak.PondAdjustment != null)
            {
                double S, IaOverP;
                // The single & makes all four TryParse calls run; temp is a throwaway that each
                // call overwrites.
                if (Double.TryParse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PrecipitationDepth, out var temp) &
                    Double.TryParse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].TimeofConcentration, out temp) &
                    Double.TryParse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DrainageArea, out temp) &
                    Double.TryParse(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].CurveNumber, out temp))
                {
                    // S here is 0.2 * (1000 / CN - 10). For CN 80: 1000/80 = 12.5, minus 10 is
                    // 2.5, and times 0.2 is 0.5.
                    S = .2 * (1000 / Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].CurveNumber) - 10); // S in Inches
                    // With P = 3 inches, IaOverP = 0.5 / 3 ≈ 0.167, which lies inside [0.1, 0.5].
                    IaOverP = S / Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PrecipitationDepth);

                    // The range [0.1, 0.5] matches the ratios the coefficient tables cover, so
                    // ExtractCoefficient always finds a match or a bracket. The ratio is passed as
                    // a double, so the error text also shows S labelled "IA".
                    if (!IsValidIAOverP(IaOverP, grpInput_Data,
                            "User Input Data", "IA/P", .1, .5, S))
                    {
                        // Blanks runoff, peak and volume, so no stale result remains beside an
                        // out-of-range ratio.
                        DeleteOutput();
                        return;
                    }
                    else
                    {
                        // ExtractCoefficient interpolates linearly between bracketing rows. For
                        // Type II with IaOverP 0.2, the bracket is 0.10 to 0.30, so K1 = 2.55323 +
                        // 0.5 * (2.46532 - 2.55323) ≈ 2.50928.
                        switch (SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DistributionType)
                        {
                            case "Type I":
                                K1 = ExtractCoefficient(T1, IaOverP, 1);
                                K2 = ExtractCoefficient(T1, IaOverP, 2);
                                K3 = ExtractCoefficient(T1, IaOverP, 3);
                                break;

                            case "Type IA":
                                K1 = ExtractCoefficient(T1A, IaOverP, 1);
                                K2 = ExtractCoefficient(T1A, IaOverP, 2);
                                K3 = ExtractCoefficient(T1A, IaOverP, 3);
                                break;

                            case "Type II":
                                K1 = ExtractCoefficient(T2, IaOverP, 1);
                                K2 = ExtractCoefficient(T2, IaOverP, 2);
                                K3 = ExtractCoefficient(T2, IaOverP, 3);
                                break;

                            case "Type III":
                                K1 = ExtractCoefficient(T3, IaOverP, 1);
                                K2 = ExtractCoefficient(T3, IaOverP, 2);
                                K3 = ExtractCoefficient(T3, IaOverP, 3);
                                break;
                        }
                        
                        // The pond factor is chosen by exact string. The five strings must match
                        // the options the pond combo offers and the default set in
                        // buttonAddPeakFlow_Click.
                        switch (SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PondAdjustment)
                        {
                            case "0% of DA, F = 1.0":
                                Rf = 1.00;
                                break;
                            case "0.2% of DA, F = 0.97":
                                Rf = .97;
                                break;
                            case "1.0% of DA, F = 0.87":
                                Rf = .87;
                                break;
                            case "3.0% of DA, F = 0.75":
                                Rf = .75;
                                break;
                            case "5.0% of DA, F = 0.72":
                                Rf = .72;
                                break;
                        }

                        // Units = 10^(K1 + K2 * log10 Tc + K3 * (log10 Tc)^2). With Tc = 1, log10
                        // 1 = 0, so Units = 10^K1.
                        Units = Math.Pow(10,
                            K1 + K2 * Math.Log10(Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].TimeofConcentration)) + K3 * Math.Pow(Math.Log10(Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].TimeofConcentration)), 2));

                        // Runoff depth rd = (P - S)^2 / (P + 4S). P 3 and S 0.5 give 2.5^2 / 5 =
                        // 1.25.
                        var rd = Math.Pow(Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PrecipitationDepth) - S, 2) / (Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PrecipitationDepth) + 4 * S);

                        // Qpeak = Units * (DA / 640) * rd * Rf. Units 300, DA 640, rd 1.25 and Rf
                        // 1 give 375.
                        var Qpeak = Units * (Convert.ToDouble(SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].DrainageArea) / 640) * rd * Rf;

                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].QPeak = Qpeak.ToString("N3");
                        SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RunoffDepth = rd.ToString("N3"); // inches

                        // The peak and curve-number entry lists are regenerated from the project
                        // after the new results are stored, then rebound to the inflow, outflow
                        // and curve-number pickers.
                        SQ2.UserProject.PeakEntries.Clear();
                        PeakEntryGeneration.CreatePeakEntries();

                        //intiialize CNEntries here.
                        SQ2.UserProject.CNEntries.Clear();
                        CNEntryGeneration.CreateCNEntries();
                        
                        scb_Inflow.MyItemsSource = SQ2.UserProject.PeakEntries;
                        scb_Outflow.MyItemsSource = SQ2.UserProject.PeakEntries;
                        scb_CurveNumbers.MyItemsSource = SQ2.UserProject.CNEntries;

                        // Runs after RunoffDepth is updated, because the volume estimate reads
                        // that value.
                        Compute_Volume_Estimate();
                    }
                }
            }
            else DeleteOutput();
        }

        /// <summary>
        /// Clears the three TR-55 outputs of the selected peak.
        /// </summary>
        public void DeleteOutput()
        {
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].RunoffDepth = null;
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].QPeak = null;
            SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].VolumeEstimate = null;
        }

        /// <summary>
        /// Returns column CoefficientPosition for Ratio from a table sorted by column 0. An exact
        /// match returns the stored value, a value strictly between rows i and i+1 is interpolated
        /// with linear, and Ratio == 0.5 returns the last row. Any other value, including one below
        /// the first row or above the last, returns 0.0.
        /// </summary>
        public static double ExtractCoefficient(double[,] InputArray, double Ratio, int CoefficientPosition)
        {
            // Stops at the second-to-last row, because each step compares row i with row i+1.
            for (int i = 0; i < ((InputArray.GetLength(0) - 1)); i++)
            {
                if (Ratio == InputArray[i, 0]) return InputArray[i, CoefficientPosition];
                if ((Ratio > InputArray[i, 0]) && (Ratio < InputArray[i + 1, 0]))
                {
                    return linear(Ratio, InputArray[i, 0], InputArray[i + 1, 0],
                        InputArray[i, CoefficientPosition], InputArray[i + 1, CoefficientPosition]);
                    
                }
                    // This check runs inside the loop, so 0.5 returns the last row on the first
                    // pass once the first two checks fail. It relies on every table ending at
                    // 0.50.
                    if (Ratio == .5) return (InputArray[InputArray.GetLength(0) - 1, CoefficientPosition]);
            }
            return 0.0;
        }

        public static double linear (double x, double x0, double x1, double y0, double y1)
        {
            // Equal x0 and x1 would mean dividing by zero, so the midpoint of y0 and y1 is
            // returned instead.
            if (x1 - x0 == 0) return (y0 + y1) / 2;
            // With x 0.2 between 0.1 and 0.3, and y values 2.55323 and 2.46532, the result is
            // 2.55323 + 0.1 * (-0.08791) / 0.2 ≈ 2.50928.
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        private void cb_input_PondAdjustment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }


        /// <summary>
        /// Recomputes on a binding update without marking the project changed, unlike
        /// Event_SourceUpdated.
        /// </summary>
        private void Event_SourceUpdated_TriggerDropdownListUpdate(object sender, DataTransferEventArgs e)
        {
            Compute();

        }

        /// <summary>
        /// Range check that also paints a GroupBox, inclusive at both ends. Failure replaces the
        /// box's header with a red "Error : min &lt;= caption &lt;= max" text and a 2-pixel red
        /// border; success restores normalTextString in black with a 1-pixel border. Null,
        /// DateTime, unparsable text and non-string objects return false without touching the box.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, string normalTextString,
            string caption, double min, double max)
        {
            // A fresh TextBlock is built on each call and becomes the box's header, replacing
            // whatever header object was there.
            var errorMessageTextBlock = new System.Windows.Controls.TextBlock();

            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal ||
                Expression is Single || Expression is Double || Expression is Boolean)
            {
                if (Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max)
                {
                    // With min 0, max 100 and caption "Imperviousness", the text reads "Error :
                    // 0.000 <= Imperviousness <= 100.000", with the N3 format following the
                    // current culture.
                    errorMessageTextBlock.Text = "Error : " + min.ToString("N3") + " <= " + caption + " <= " + max.ToString("N3");
                    errorMessageTextBlock.Foreground = System.Windows.Media.Brushes.Red;
                    groupBox.Header = errorMessageTextBlock;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                    return false;
                }
                else
                {
                    double.Parse(Expression.ToString());
                    errorMessageTextBlock.Text = normalTextString;
                    errorMessageTextBlock.Foreground = System.Windows.Media.Brushes.Black;
                    groupBox.Header = errorMessageTextBlock;
                    groupBox.BorderThickness = new Thickness(1);
                    // The normal border colour is given as a hex ARGB string and converted to a
                    // brush on every call.
                    groupBox.BorderBrush =
                        (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom(
                            "#FFD5DFE5");
                    return true;
                }
            }

            try
            {
                double temp = 0;
                // Only strings reach the parse. double.Parse throws on empty or non-numeric text,
                // and the empty catch turns that into false without changing the box.
                if (Expression is string)
                {
                    temp = double.Parse(Expression as string);
                    if (temp < min || temp > max)
                    {
                        errorMessageTextBlock.Text = "Error : " + min.ToString("N3") + " <= " + caption + " <= " + max.ToString("N3");
                        errorMessageTextBlock.Foreground = System.Windows.Media.Brushes.Red;
                        groupBox.Header = errorMessageTextBlock;
                        groupBox.BorderThickness = new Thickness(2);
                        groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                        return false;
                    }

                    double.Parse(Expression.ToString());
                    errorMessageTextBlock.Text = normalTextString;
                    errorMessageTextBlock.Foreground = System.Windows.Media.Brushes.Black;
                    groupBox.Header = errorMessageTextBlock;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush =
                        (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom(
                            "#FFD5DFE5");
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Same behaviour as the GroupBox IsValid, except that the numeric branch appends the IA
        /// value to the error text. Compute_TR55_Peak passes the ratio as a double, so that is the
        /// branch it uses.
        /// </summary>
        public static bool IsValidIAOverP(object Expression, GroupBox groupBox, string normalTextString,
            string caption, double min, double max, double IA)
        {
            var calcInvalidTextBlock = new System.Windows.Controls.TextBlock();

            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal ||
                Expression is Single || Expression is Double || Expression is Boolean)
            {
                if (Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max)
                {
                    calcInvalidTextBlock.Text = "Error : " + min.ToString("N3") + " <= " + caption + " <= " + max.ToString("N3") + "  IA=" + IA.ToString("N2");
                    calcInvalidTextBlock.Foreground = System.Windows.Media.Brushes.Red;
                    groupBox.Header = calcInvalidTextBlock;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                    return false;
                }
                else
                {
                    double.Parse(Expression.ToString());
                    calcInvalidTextBlock.Text = normalTextString;
                    calcInvalidTextBlock.Foreground = System.Windows.Media.Brushes.Black;
                    groupBox.Header = calcInvalidTextBlock;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush =
                        (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom(
                            "#FFD5DFE5");
                    return true;
                }
            }

            try
            {
                double temp = 0;
                if (Expression is string)
                {
                    temp = double.Parse(Expression as string);
                    if (temp < min || temp > max)
                    {
                        calcInvalidTextBlock.Text = "Error : " + min.ToString("N3") + " <= " + caption + " <= " + max.ToString("N3");
                        calcInvalidTextBlock.Foreground = System.Windows.Media.Brushes.Red;
                        groupBox.Header = calcInvalidTextBlock;
                        groupBox.BorderThickness = new Thickness(2);
                        groupBox.BorderBrush = System.Windows.Media.Brushes.Red;
                        return false;
                    }

                    double.Parse(Expression.ToString());
                    calcInvalidTextBlock.Text = normalTextString;
                    calcInvalidTextBlock.Foreground = System.Windows.Media.Brushes.Black;
                    groupBox.Header = calcInvalidTextBlock;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush =
                        (System.Windows.Media.SolidColorBrush) new System.Windows.Media.BrushConverter().ConvertFrom(
                            "#FFD5DFE5");
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }
        /// <summary>
        /// Each time the window is activated, every scb_ picker is set to null and then back to the
        /// project lists, so each picker rebuilds from the current lists.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            scb_TimeofConcentration.MyItemsSource = null;
            scb_Outflow.MyItemsSource = null;
            scb_Inflow.MyItemsSource = null;
            scb_CurveNumbers.MyItemsSource = null;
            scb_RationalCs.MyItemsSource = null;
            scb_TimeofConcentration_Rational.MyItemsSource = null;

            scb_RationalCs.MyItemsSource = SQ2.UserProject.CEntries;
            scb_TimeofConcentration_Rational.MyItemsSource = SQ2.UserProject.ListofTravelTimes;
            scb_TimeofConcentration.MyItemsSource = SQ2.UserProject.ListofTravelTimes;
            scb_Outflow.MyItemsSource = SQ2.UserProject.PeakEntries;
            scb_Inflow.MyItemsSource = SQ2.UserProject.PeakEntries;
            scb_CurveNumbers.MyItemsSource = SQ2.UserProject.CNEntries;

        }

        /// <summary>
        /// Maps positions 0 to 3 to the strings "Region 1" to "Region 4", which both switches in
        /// ComputePARegression match.
        /// </summary>
        private void comboPhysiographicPA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (comboPennsylvaniaRegion.SelectedIndex)
            {
                case 0:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Region 1";
                    break;
                case 1:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Region 2";
                    break;
                case 2:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Region 3";
                    break;
                case 3:
                    SQ2.UserProject.ListofDischargePeaks[listvPeakFlow.SelectedIndex].PhysiographicRegion = "Region 4";
                    break;
            }

            Compute();
        }
    }
}
