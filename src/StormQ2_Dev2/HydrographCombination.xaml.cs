/*
 * Drives a window where the user builds combined hydrographs: each entry in
 * UserProject.ListofCombinedHydrographs names a set of hydrographs from
 * UserProject.ListofGlobalHydrographs and a time step. Selection, checkbox, edit and button
 * handlers update that shared project state and two list boxes, then call Combine. Combine
 * resamples every chosen hydrograph onto one time grid by linear interpolation, sums the flows,
 * and fills the two grids, the OxyPlot chart and the tables stored on the selected entry. The name
 * list lbHydrographsforCombining must stay in the same order as the entry's CombiningHydrographs,
 * because Combine and the uncheck handler index both lists by the same position. Combine also
 * hands the result to Globals, and IsValid checks the time step against
 * Globals.CombinationTimeStep before any combining.
 */
using static SQ2;
using StormQ2_Dev2;
using StormQ2_Dev2.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using OxyPlot.Axes;
using WPF = OxyPlot.Wpf;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Input;
using System.Windows.Data;
using System.Collections;

namespace StormQ2_Dev2
{
    public partial class HydrographCombination : Window
    {
        /// <summary>
        /// Chart shared by every combined hydrograph; Combine clears and refills its axes, series
        /// and annotations each run, so it only ever shows the selected entry.
        /// </summary>
        public PlotModel CombinedHydrographPlot { get; private set; }
        /// <summary>
        /// Starts true while the constructor wires up the list and is reset to false at its end;
        /// Combine sets it true at the start of a successful run and back to false once the chart
        /// image is stored.
        /// </summary>
        public bool IsSwitchingItems = true;
        public HydrographCombination()
        {
            // Created before InitializeComponent so an instance already exists while the window's
            // markup is loaded.
            CombinedHydrographPlot = new PlotModel();
            InitializeComponent();

            // Lets OnCollectionChanged mark the project as changed and attach property listeners
            // whenever combined hydrographs are added, removed or moved.
            UserProject.ListofCombinedHydrographs.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
            listvCombinedHydrographs.ItemsSource = (IEnumerable)UserProject.ListofCombinedHydrographs;
            IsSwitchingItems = false;
        }
        private void dataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Make Star Sizing:
            e.Column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);

            // Also center header:
            // Create a new header style and target the HorizontalContentAlignment property:
            e.Column.HeaderStyle = new Style(typeof(DataGridColumnHeader));
            e.Column.HeaderStyle.Setters.Add(new Setter
                (DataGridColumnHeader.HorizontalContentAlignmentProperty, System.Windows.HorizontalAlignment.Center));
        }

        /// <summary>
        /// Any add, remove or move in the combined list flags the project as changed. New items get
        /// a PropertyChanged listener and removed items lose it; removal with a fresh delegate
        /// works because delegates with the same target and method compare equal.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
            {
                foreach (HydrographCombinationClass item in e.NewItems)
                    item.PropertyChanged += new PropertyChangedEventHandler(MyType_PropertyChanged);
            }

            if (e.OldItems != null)
            {
                foreach (HydrographCombinationClass item in e.OldItems)
                    item.PropertyChanged -= new PropertyChangedEventHandler(MyType_PropertyChanged);
            }
        }

        /// <summary>
        /// Checks which text box holds focus when a combined hydrograph raises PropertyChanged,
        /// comparing its name with EditableText.
        /// </summary>
        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TextBox tb = FocusManager.GetFocusedElement(this) as TextBox;
            if (tb != null)
            {
                bool IsTextBoxValid = (tb.Name == "EditableText") ? true : false;
            }
        }
        /// <summary>
        /// Duplicates the selected combined hydrograph under the same name plus -Copy.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvCombinedHydrographs.SelectedIndex > -1)
            {
                HydrographCombinationClass hydrographCopy = new HydrographCombinationClass();
                hydrographCopy.CombinedHydrographName = (UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombinedHydrographName + "-Copy");
                // A new list holding the same GlobalHydrograph references, so later edits to the
                // copy's membership leave the source's list alone, but the hydrograph objects
                // themselves are shared.
                hydrographCopy.CombiningHydrographs = new List<GlobalHydrograph>();
                foreach (GlobalHydrograph h in UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs)
                {
                    hydrographCopy.CombiningHydrographs.Add(h);
                }
                hydrographCopy.TimeStep = UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep;
                // The master counter is bumped before use, so the copy gets an index no earlier
                // entry has, e.g. 7 becomes 8.
                UserProject.GHValue.MasterGlobalHydrographIndex = (UserProject.GHValue.MasterGlobalHydrographIndex + 1);
                hydrographCopy.GlobalHydrographIndex = UserProject.GHValue.MasterGlobalHydrographIndex;
                UserProject.ListofCombinedHydrographs.Add(hydrographCopy);
                // Changing the selection raises the list's selection-changed event, through which
                // the copy's lists, tables and chart get built.
                listvCombinedHydrographs.SelectedItem = hydrographCopy;
            }
        }
        /// <summary>
        /// Deletes the selected combined hydrograph after a Yes/No confirmation, together with any
        /// global hydrograph carrying its GlobalHydrographIndex.
        /// </summary>
        private void ButtonRemoveHydrograph_Click(object sender, RoutedEventArgs e)
        {
            if (listvCombinedHydrographs.SelectedIndex > -1)
            {
                if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;
                int nId = listvCombinedHydrographs.SelectedIndex;
                for (int id = 0; id < UserProject.ListofGlobalHydrographs.Count; id++)
                {
                    // Combined results are matched to global hydrographs by index, not name, so a
                    // rename does not stop the match.
                    if (UserProject.ListofGlobalHydrographs[id].GlobalIndex == UserProject.ListofCombinedHydrographs[nId].GlobalHydrographIndex)
                        UserProject.ListofGlobalHydrographs.RemoveAt(id);
                }
                UserProject.ListofCombinedHydrographs.Remove(UserProject.ListofCombinedHydrographs[nId]);
                // When entries remain, the first is selected and recombined; when none remain,
                // every grid, the chart and both list boxes are emptied so nothing of the deleted
                // entry stays visible.
                if (listvCombinedHydrographs.Items.Count > 0)
                {
                    listvCombinedHydrographs.SelectedIndex = 0;
                    Combine();
                }
                else
                {
                    dgHydrographCombinationGrid.ItemsSource = null;
                    dgHydrographCombinationOrdinates.ItemsSource = null;
                    CombinedHydrographPlot.Series.Clear();
                    CombinedHydrographPlot.Axes.Clear();
                    CombinedHydrographPlot.Annotations.Clear();
                    CombinedHydrographPlot.InvalidatePlot(true);
                    lbHydrographsforCombining.Items.Clear();
                    lbHydrographs.Items.Clear();
                }
            }
        }
        /// <summary>
        /// Appends a new empty combined hydrograph, numbered one past the current count, e.g. with
        /// 2 entries it is named Combined Hydrograph #3, then selects it.
        /// </summary>
        private void buttonAddCombinedHydrograph_Click(object sender, RoutedEventArgs e)
        {
            HydrographCombinationClass hydrograph = new HydrographCombinationClass();
            if (UserProject.ListofCombinedHydrographs != null)
                hydrograph.CombinedHydrographName = ("Combined Hydrograph #" + (UserProject.ListofCombinedHydrographs.Count + 1).ToString());
            else
                hydrograph.CombinedHydrographName = ("Combined Hydrograph #" + 1.ToString());

            hydrograph.CombiningHydrographs = new List<GlobalHydrograph>();

            // Same counter rule as the copy: increment first, then assign, so each new entry's
            // index is one above the previous highest.
            UserProject.GHValue.MasterGlobalHydrographIndex = (UserProject.GHValue.MasterGlobalHydrographIndex + 1);
            hydrograph.GlobalHydrographIndex = UserProject.GHValue.MasterGlobalHydrographIndex;
            UserProject.ListofCombinedHydrographs.Add(hydrograph);
            // Setting ItemsSource to null and back makes the list view rebuild its items before
            // the new last entry is selected.
            listvCombinedHydrographs.ItemsSource = null;
            listvCombinedHydrographs.ItemsSource = (IEnumerable)UserProject.ListofCombinedHydrographs;
            listvCombinedHydrographs.SelectedIndex = (UserProject.ListofCombinedHydrographs.Count - 1);
        }
        
        /// <summary>
        /// Rebuilds both list boxes for the newly selected combined hydrograph, then combines.
        /// </summary>
        private void CombinedHydrographs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvCombinedHydrographs.SelectedIndex > -1)
            {
                // Keeps the entry's time step only if it is valid now, so it can be written back
                // after the lists are refilled.
                string strSaveTimeStep = null;
                if (IsValid(UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep, grpTimeStep, "Combined Hydrograph Parameters", "Time Step", Globals.CombinationTimeStep.Min, Globals.CombinationTimeStep.Max))
                {
                    strSaveTimeStep = UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep;
                }
                lbHydrographsforCombining.Items.Clear();
                lbHydrographs.Items.Clear();
                lbHydrographs.SelectedItems.Clear();

                //       CHECK FOR DUPLICATES
                for (int j = UserProject.ListofGlobalHydrographs.Count - 1; j >= 0; j--)
                {
                    for (int i = 0; i < j; i++)
                    {
                        if (UserProject.ListofGlobalHydrographs[i].HydrographName == UserProject.ListofGlobalHydrographs[j].HydrographName)
                        {
                            UserProject.ListofGlobalHydrographs.RemoveAt(i);
                            j--;
                            break;
                        }
                    }
                }


                for (int i = 0; i < UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    // A combined hydrograph's own global entry is left out, so it can never be
                    // offered as one of its own inputs.
                    if (UserProject.ListofGlobalHydrographs[i].HydrographName == UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombinedHydrographName)
                        continue;
                    lbHydrographs.Items.Add(UserProject.ListofGlobalHydrographs[i]);
                    for (int j = 0; j < UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs.Count; j++)
                    {
                        // Hydrographs already part of the selected combination are shown selected
                        // in lbHydrographs and listed by name in lbHydrographsforCombining, in
                        // global-list order.
                        if (UserProject.ListofGlobalHydrographs[i].HydrographName == UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs[j].HydrographName)
                        {
                            lbHydrographsforCombining.Items.Add(UserProject.ListofGlobalHydrographs[i].HydrographName);
                            lbHydrographs.SelectedItems.Add(UserProject.ListofGlobalHydrographs[i]);
                        }
                    }
                }
                dgHydrographCombinationGrid.ItemsSource = null;
                dgHydrographCombinationOrdinates.ItemsSource = null;

                Combine();
                // Writes back the time step that was valid on entry, in case anything during the
                // refill and the first combine changed it, then combines again with that step.
                if (strSaveTimeStep != null)
                {
                    UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep = strSaveTimeStep;
                    Combine();
                }
            }
        }
        /// <summary>
        /// Copies the edited name onto the bound combined hydrograph when the box loses focus, then
        /// recombines so the stored tables and global entry carry the new name.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            string strName = textbox.Text;
            ((HydrographCombinationClass)textbox.DataContext).CombinedHydrographName = strName;
            Combine();
        }
        /// <summary>
        /// Runs when a binding pushes a value to its source, such as the time step; marks the
        /// project changed and recomputes.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            UserProject.GHValue.ChangesMade = true;
            Combine();
        }
        private void Event_KeyDown(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// Returns false for any text containing characters other than digits and dots. It also
        /// returns false for a dot when the box already holds exactly one, since splitting "3.2" on
        /// '.' gives two parts. Text with two or more dots already splits into three or more parts
        /// and is not blocked by the first test.
        /// </summary>
        private static bool IsTextAllowed(string text, String totaltext)
        {
            // Disabled decimal input in second location
            // seperates the text at the decimals, if 2 decimals, ie 3,2,3. 
            String[] stringArray = totaltext.Split('.');

            if (stringArray.Length == 2)
                if (text == ".")
                    return false;
            Regex regex = new Regex("[^0-9.]+");
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// Blocks keyboard input that would make a text box or combo box non-numeric. The current
        /// text is read through reflection on the sender's Text property; any other sender is
        /// checked against an empty string.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string totaltext = "";
            // If statement is used to determine if the sender is a combobox or a textbox
            if (sender is ComboBox || sender is TextBox)
            {
                // gets the the type adn therefore properties of sender
                PropertyInfo pi = (Type.GetType(sender.GetType().AssemblyQualifiedName, false, true)).GetProperty("Text");
                // gets the value of the text property to determine the total text in the sender
                object val = pi.GetValue(sender, null);
                // converts object into string.
                if (val != null) totaltext = val.ToString();
            }
            // handled is set to return false if needed, is the command validation method.           
            e.Handled = !IsTextAllowed(e.Text, totaltext);
        }
        /// <summary>
        /// Linear interpolation between (x0, y0) and (x1, y1), e.g. linear(0.25, 0, 0.5, 10, 30) =
        /// 10 + 0.25 × 20 / 0.5 = 20. When x0 equals x1, the slope is undefined and the mean of y0
        /// and y1 is returned instead.
        /// </summary>
        public static double linear(double x, double x0, double x1, double y0, double y1)
        {
            if ((x1 - x0) == 0)
            {
                return (y0 + y1) / 2;
            }
            return y0 + ((x - x0) * (y1 - y0)) / (x1 - x0);

        }
        
        /// <summary>
        /// Rebuilds everything for the selected combined hydrograph: the information table, the
        /// resampled routing table, the display table, the chart with its annotation, the stored
        /// chart image and the global entry. It does nothing without a selection, and clears the
        /// outputs when the time step is invalid or no hydrograph is chosen.
        /// </summary>
        public void Combine()
        {
            if (listvCombinedHydrographs.SelectedIndex < 0)
                return;

            if (!IsValid(UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep, grpTimeStep, "Combined Hydrograph Parameters", "Time Step", Globals.CombinationTimeStep.Min, Globals.CombinationTimeStep.Max))
            {
                dgHydrographCombinationGrid.ItemsSource = null;
                dgHydrographCombinationOrdinates.ItemsSource = null;
                CombinedHydrographPlot.Series.Clear();
                CombinedHydrographPlot.Axes.Clear();
                CombinedHydrographPlot.Annotations.Clear();
                CombinedHydrographPlot.InvalidatePlot(true);
                return;
            }
            HydrographCombinationClass selectedCombinedHydrograph = UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex];
            IsSwitchingItems = true;

            if (lbHydrographsforCombining.Items.Count > 0)
            {
                // Information table with one row per chosen hydrograph; a copy is stored on the
                // entry and the original is shown in the upper grid.
                DataTable dataTable = new DataTable();
                dataTable.TableName = "HydrographInformationTable";
                dataTable.Columns.Add("Hydrograph Name", typeof(string));
                dataTable.Columns.Add("Start Date&#x0a;(DD/MM/YY)", typeof(string));
                dataTable.Columns.Add("Start&#x0a;Time&#x0a;(HH:MM)", typeof(string));
                dataTable.Columns.Add("Origin", typeof(string));
                dataTable.Columns.Add("Duration&#x0a;(hours)", typeof(string));
                dataTable.Columns.Add("Time Step&#x0a;(hours)", typeof(string));
                dataTable.Columns.Add("Volume&#x0a;(cubic ft)", typeof(string));
                dataTable.Columns.Add("Peak&#x0a;(cfs)", typeof(string));
                // These renames replace the captions passed to Add, so the columns end up with
                // these plain identifiers as their names.
                dataTable.Columns[0].ColumnName = "HydrographName";
                dataTable.Columns[1].ColumnName = "StartDate";
                dataTable.Columns[2].ColumnName = "StartTime";
                dataTable.Columns[3].ColumnName = "HydrographOrigin";
                dataTable.Columns[4].ColumnName = "HydrographDuration";
                dataTable.Columns[5].ColumnName = "HydrographTimeStep";
                dataTable.Columns[6].ColumnName = "HydrographVolume";
                dataTable.Columns[7].ColumnName = "HydrographPeak";
                int nItem = 0;
                int nIndex = 0;
                string nName = "";
                string nDate = "";
                string nTime = "";
                double nMaxPeak = 0;
                bool bAddGlobalHydrograph = true;
                DateTime Start;
                DateTime End;
                // Start and End begin inverted so the first start time found sets both. If no
                // chosen hydrograph has a start time, Start stays after End and the routing loop
                // below produces no rows.
                Start = DateTime.MaxValue;
                End = DateTime.MinValue;
                (selectedCombinedHydrograph.CombiningHydrographs).Clear();
                bool IsBefore = true;
                for (int i = 0; i < lbHydrographsforCombining.Items.Count; i++)
                {
                    nItem = i;
                    for (int k = 0; k < UserProject.ListofGlobalHydrographs.Count; k++)
                    {
                        if (UserProject.ListofGlobalHydrographs[k].HydrographName == lbHydrographsforCombining.Items[nItem].ToString())
                        {
                            IsBefore = true;
                            break;
                        }
                        IsBefore = false;
                    }
                }

                for (int i = 0; i < lbHydrographsforCombining.Items.Count; i++ )
                {
                    nItem = i;
                    bAddGlobalHydrograph = true;
                    // Finds the global hydrograph for this name; if several matched, the last one
                    // wins.
                    for (int k = 0; k < UserProject.ListofGlobalHydrographs.Count; k++)
                    {
                        if (UserProject.ListofGlobalHydrographs[k].HydrographName == lbHydrographsforCombining.Items[nItem].ToString())
                        {
                            nIndex = k;
                            nName = UserProject.ListofGlobalHydrographs[k].HydrographName;
                        }
                    }
                
                    if (UserProject.ListofGlobalHydrographs[nIndex].StartTime.HasValue)
                    {
                        DateTime dateTime = UserProject.ListofGlobalHydrographs[nIndex].StartTime.Value;
                        if (dateTime < Start)
                            Start = dateTime;
                        // End becomes the latest finish time, i.e. start plus Duration in hours;
                        // e.g. starts at 01:00 and 02:00 with durations 3 and 1 give End = 04:00.
                        if (dateTime.AddHours(Convert.ToDouble(UserProject.ListofGlobalHydrographs[nIndex].Duration)) > End)
                            End = dateTime.AddHours(Convert.ToDouble(UserProject.ListofGlobalHydrographs[nIndex].Duration));
                        // The date is formatted month first and the time on a 12-hour clock;
                        // without a start time the previous row's date and time are reused.
                        nDate = dateTime.ToString("MM/dd/yyyy");
                        nTime = dateTime.ToString("hh:mm");
                    }

                    dataTable.Rows.Add(nName, nDate, nTime, UserProject.ListofGlobalHydrographs[nIndex].HydrographOrigin, UserProject.ListofGlobalHydrographs[nIndex].Duration.ToString("0.##"), UserProject.ListofGlobalHydrographs[nIndex].Timestep.ToString("0.###"), UserProject.ListofGlobalHydrographs[nIndex].Volume.ToString("###,###,###"), UserProject.ListofGlobalHydrographs[nIndex].Peak.ToString("0.##"));
                    // Only earlier positions are compared, so a name already added to
                    // CombiningHydrographs in this run is not added twice.
                    for (int k = 0; k < i; k++)
                    {
                        if (UserProject.ListofGlobalHydrographs[nIndex].HydrographName == selectedCombinedHydrograph.CombiningHydrographs[k].HydrographName)
                            bAddGlobalHydrograph = false;
                    }
                    if (bAddGlobalHydrograph)
                        selectedCombinedHydrograph.CombiningHydrographs.Add(UserProject.ListofGlobalHydrographs[nIndex]);
                    if (UserProject.ListofGlobalHydrographs[nIndex].Peak > nMaxPeak)
                        nMaxPeak = UserProject.ListofGlobalHydrographs[nIndex].Peak;

                }
                selectedCombinedHydrograph.HydrographInformationTable = dataTable.Copy();

                dgHydrographCombinationGrid.ItemsSource = null;
                dgHydrographCombinationGrid.ItemsSource = dataTable.DefaultView;

                //Combine selected Hydrographs  
                DataTable dataTableRouting = new DataTable();
                dataTableRouting.TableName = "RoutingTable";
                dataTableRouting.Columns.Clear();
                dataTableRouting.Columns.Add("Time (hrs)", typeof(double));
                dataTableRouting.Columns[0].ColumnName = "Time";
                dataTableRouting.Rows.Clear();
                // Grid spacing in hours from the entry's text time step, which IsValid has
                // accepted above.
                double deltatime = Convert.ToDouble(selectedCombinedHydrograph.TimeStep);
                int nRow = 0;
                DateTime st = DateTime.Now;
                double dur = 0;
                for (int i = 0; i < lbHydrographsforCombining.Items.Count; i++)
                {
                    // The caption is replaced by the plain hydrograph name, which is also the
                    // chart series title; DataTable rejects two columns with the same name, which
                    // the name dedup in the selection handler keeps from happening.
                    dataTableRouting.Columns.Add(selectedCombinedHydrograph.CombiningHydrographs[i].HydrographName + " (cfs)", typeof(double));
                    dataTableRouting.Columns[i + 1].ColumnName = selectedCombinedHydrograph.CombiningHydrographs[i].HydrographName;
                    nRow = 0;

                    // Find the start and duration of the hydrograph
                    if (selectedCombinedHydrograph.CombiningHydrographs[i].StartTime.HasValue)
                        st = selectedCombinedHydrograph.CombiningHydrographs[i].StartTime.Value;
                    dur = Convert.ToDouble(selectedCombinedHydrograph.CombiningHydrographs[i].Duration);

                    // Walks the common grid from Start to End inclusive, e.g. Start 00:00, End
                    // 03:00, step 0.5 gives 7 rows at 0, 0.5, … 3.0 hours. Only the first
                    // hydrograph adds rows; the later ones fill their column in the same rows
                    // through nRow.
                    for (DateTime t1 = Start; t1 <= End; t1 = t1.AddHours(deltatime))
                    {
                        if (i == 0) dataTableRouting.Rows.Add((t1 - Start).TotalHours);
                        // Flow is zero before this hydrograph starts and after it ends; in between
                        // it is read from its ordinates.
                        if (t1 < st) dataTableRouting.Rows[nRow][i + 1] = 0.00;
                        if ((t1 >= st) && (t1 <= st.AddHours(dur)))
                        {
                            // The hydrograph's own ordinate spacing in hours, which can differ
                            // from the combination's step.
                            double hydrographId = selectedCombinedHydrograph.CombiningHydrographs[i].Timestep;

                            // Finds the ordinate interval containing t1 and interpolates, or takes
                            // the ordinate directly when t1 falls exactly on one. Example: spacing
                            // 0.5 h with flows 10 then 30 gives 20 cfs at 0.25 h after st. Cells
                            // that no branch sets stay DBNull, which the sum and the chart skip.
                            for (int j = 0; j < selectedCombinedHydrograph.CombiningHydrographs[i].Ordinates.Rows.Count - 1; j++)
                            {
                                if (((st.AddHours(j * hydrographId)) < t1) && ((st.AddHours(j * hydrographId + hydrographId)) > t1))
                                {
                                    dataTableRouting.Rows[nRow][i + 1] = linear((t1 - st).TotalHours, (st.AddHours(j * hydrographId) - st).TotalHours, (st.AddHours(j * hydrographId + hydrographId) - st).TotalHours, Convert.ToDouble(selectedCombinedHydrograph.CombiningHydrographs[i].Ordinates.Rows[j][1]), Convert.ToDouble(selectedCombinedHydrograph.CombiningHydrographs[i].Ordinates.Rows[j + 1][1]));
                                }
                                else if (st.AddHours(j * hydrographId) == t1)
                                {
                                    dataTableRouting.Rows[nRow][i + 1] = Convert.ToDouble(selectedCombinedHydrograph.CombiningHydrographs[i].Ordinates.Rows[j][1]);
                                }
                            }
                        }
                        if (t1 > st.AddHours(dur)) dataTableRouting.Rows[nRow][i + 1] = 0;
                        nRow++;
                    }

                }

                // The Combined column is the sum of all non-null flow columns in each row; it is
                // always the last column.
                dataTableRouting.Columns.Add("Combined Flow (cfs)", typeof(double));
                dataTableRouting.Columns[dataTableRouting.Columns.Count - 1].ColumnName = "Combined";
                double sum = 0;
                for (int i = 0; i < dataTableRouting.Rows.Count; i++)
                {
                    sum = 0;
                    for (int j = 1; j < dataTableRouting.Columns.Count; j++)
                    {
                        if (dataTableRouting.Rows[i][j] is DBNull) continue;

                        sum += Convert.ToDouble(dataTableRouting.Rows[i][j]);
                    }
                    dataTableRouting.Rows[i][dataTableRouting.Columns.Count - 1] = sum;
                }

                // Display copy of the routing table with every value as text to two decimals and
                // two-line headers; DBNull cells format as empty text.
                DataTable dataTableCH = new DataTable();
                dataTableCH.TableName = "CombinedHydrograph";
                dataTableCH.Columns.Add("Time\r\n(hrs)", typeof(string));
                for (int a = 1; a < dataTableRouting.Columns.Count; a++)
                {
                    dataTableCH.Columns.Add(dataTableRouting.Columns[a].ColumnName.ToString() + "\r\n(cfs)", typeof(string));
                }
                string[] myItemArray = new string[dataTableRouting.Columns.Count];
                foreach (DataRow row in dataTableRouting.Rows)
                {
                    for (int i = 0; i < dataTableRouting.Columns.Count; i++)
                        myItemArray[i] = string.Format("{0:0.00}", @row[i]);
                    dataTableCH.Rows.Add(myItemArray);
                }
                selectedCombinedHydrograph.OrdinateTable = dataTableCH.Copy();

                // Create Combined Hydrograph Chart 
                CombinedHydrographPlot.IsLegendVisible = true;
                CombinedHydrographPlot.Axes.Clear();
                CombinedHydrographPlot.Annotations.Clear();
                CombinedHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Time (hrs)" });
                CombinedHydrographPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Flow (cfs)" });
                CombinedHydrographPlot.Series.Clear();
                List<LineSeries> lineSeries = new List<LineSeries>();
               
                // One line series per routing column from 1 on, including Combined, plotted
                // against the hours in column 0.
                for (int i = 1; i < dataTableRouting.Columns.Count; i++)
                {
                    LineSeries serie = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = dataTableRouting.Columns[i].ColumnName };
                    for (int j = 0; j < dataTableRouting.Rows.Count; j++)
                    {
                        if (dataTableRouting.Rows[j][0] != DBNull.Value && dataTableRouting.Rows[j][i] != DBNull.Value )
                            serie.Points.Add(new DataPoint(Convert.ToDouble(dataTableRouting.Rows[j][0]), Convert.ToDouble(dataTableRouting.Rows[j][i])));
                    }
                    lineSeries.Add(serie);
                    CombinedHydrographPlot.Series.Add(lineSeries[i-1]);
                }
                GlobalHydrograph newGH;
                dgHydrographCombinationOrdinates.ItemsSource = dataTableCH.DefaultView;

                newGH = new GlobalHydrograph();
                newGH.Ordinates = dataTableRouting.Copy();
                newGH.HydrographName = UserProject.ListofGlobalHydrographs[nIndex].HydrographName;
                newGH.GlobalIndex = UserProject.ListofGlobalHydrographs[nIndex].GlobalIndex;

                double t = 0;
                double v = 0;
                double pk = 0;
                double pT = dataTableRouting.Rows.Count;
                int col = dataTableRouting.Columns.Count - 1;
                // Time step converted from hours to seconds, so volume comes out in cubic feet
                // from cfs.
                double dTime = Convert.ToDouble(selectedCombinedHydrograph.TimeStep) * 3600;
                for (int i = 0; i < dataTableRouting.Rows.Count; i++)
                {
                    if (i > 0)
                    {
                        // Trapezoid rule on the Combined column: each interval adds dTime × mean
                        // of its end flows, e.g. 0.5 h (1800 s) from 0 to 10 cfs adds 9,000 cubic
                        // feet.
                        t = t + dTime * 0.5 * (Convert.ToDouble(dataTableRouting.Rows[i - 1][col]) + Convert.ToDouble(dataTableRouting.Rows[i][col]));
                        v = v + dTime * 0.5 * (Convert.ToDouble(dataTableRouting.Rows[i - 1][col]) + Convert.ToDouble(dataTableRouting.Rows[i][col]));
                        // The peak and its time are taken from the earlier row of each interval.
                        if (Convert.ToDouble(dataTableRouting.Rows[i - 1][col]) > pk)
                        {
                            pk = Convert.ToDouble(dataTableRouting.Rows[i - 1][col]);
                            pT = Convert.ToDouble(dataTableRouting.Rows[i - 1][0]);
                        }
                    }
                }
                string ann = string.Format("Peak = {0:#,###.00} cfs", pk) + "; " + string.Format("Combined Hydrograph Volume = {0:#,###} cubic feet", v);
                // The summary text is placed 10 pixels from the left and 15 from the bottom of the
                // plot area, as CustomTextAnnotation measures Y upward.
                CombinedHydrographPlot.Annotations.Add(new CustomTextAnnotation { Text = ann, X = 10, Y = 15, Font = "Calibri", FontSize = 12, TextColor = OxyColors.Black });
                CombinedHydrographPlot.InvalidatePlot(true);
                
                // Renders the chart to a fixed 526 × 270 bitmap on white and stores the converted
                // result on the entry, so it goes with the project independent of the window size.
                var pngExporterChart = new WPF.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
                selectedCombinedHydrograph.CombinedHydrographPlot = SQ2GlobalMethods.ReturnBase64String(pngExporterChart.ExportToBitmap(CombinedHydrographPlot));

                IsSwitchingItems = false;
                // Passes the combined name, its GlobalHydrographIndex, the origin label
                // Combination, the grid start and a copy of the routing table (time in column 0,
                // Combined in the last column) to Globals. This makes the result available under
                // the same index the delete button matches on.
                Globals.AddtoGlobalHydrographs(Globals.HydrographPeakFlow(selectedCombinedHydrograph.CombinedHydrographName, selectedCombinedHydrograph.GlobalHydrographIndex, "Combination", Start, dataTableRouting.Copy(), 0, dataTableRouting.Columns.Count - 1), selectedCombinedHydrograph.GlobalHydrographIndex);
            }
            else
            { // Clear all Controls
                dgHydrographCombinationGrid.ItemsSource = null;
                dgHydrographCombinationOrdinates.ItemsSource = null;
                CombinedHydrographPlot.Series.Clear();
                CombinedHydrographPlot.Axes.Clear();
                CombinedHydrographPlot.Annotations.Clear();
                CombinedHydrographPlot.InvalidatePlot(true);
            }
        }

        /// <summary>
        /// Swaps the selected combined hydrograph with the one above by remove-then-insert and
        /// keeps it selected; the top entry cannot move up.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int nSelected = listvCombinedHydrographs.SelectedIndex;
            if (nSelected > 0)
            { // Ensure that the previous item isn't the first item.
                HydrographCombinationClass temp = UserProject.ListofCombinedHydrographs[nSelected];
                UserProject.ListofCombinedHydrographs.RemoveAt(nSelected);
                UserProject.ListofCombinedHydrographs.Insert(nSelected - 1, temp);
                listvCombinedHydrographs.SelectedIndex = nSelected - 1;
            }
        }

        /// <summary>
        /// Moves the selected entry one place down the same way; the last entry and an empty
        /// selection are left alone.
        /// </summary>
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int nSelected = listvCombinedHydrographs.SelectedIndex;
            if (nSelected > -1 && nSelected + 1 < UserProject.ListofCombinedHydrographs.Count)
            { // Ensure that the next item after isn't null.
                HydrographCombinationClass temp = UserProject.ListofCombinedHydrographs[nSelected];
                UserProject.ListofCombinedHydrographs.RemoveAt(nSelected);
                UserProject.ListofCombinedHydrographs.Insert(nSelected + 1, temp);
                listvCombinedHydrographs.SelectedIndex = nSelected + 1;
            }
        }
        /// <summary>
        /// Brings the owner window to the front as this one closes.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Window a = (Window)sender;
            if (a.Owner != null)
                a.Owner.Activate(); //bring the calling window to front    
        }
        /// <summary>
        /// Adds a checked hydrograph to the selected combination, unless there is no selection, the
        /// checkbox is not bound to a GlobalHydrograph, or a hydrograph with the checkbox's caption
        /// is already part of it.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (listvCombinedHydrographs.SelectedIndex < 0) return;

            CheckBox chk = (CheckBox)sender;
            GlobalHydrograph selected = chk.DataContext as GlobalHydrograph;
            bool AddSelectedItem = true;

            if (selected == null)
                AddSelectedItem = false;

            
            for (int id = 0; id < UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs.Count; id++)
            {
                if(UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs[id].HydrographName == chk.Content.ToString())
                    AddSelectedItem = false;
            }
            if (AddSelectedItem)
            {
                lbHydrographsforCombining.Items.Add(selected.HydrographName);

                // If the last ordinate is above zero, a zero-flow ordinate one time step later is
                // appended to the hydrograph's own table, so interpolation falls back to zero
                // after its end. This edits the shared GlobalHydrograph itself.
                double lastTime = Convert.ToDouble(selected.Ordinates.Rows[selected.Ordinates.Rows.Count - 1][0]);
                if (Convert.ToDouble(selected.Ordinates.Rows[selected.Ordinates.Rows.Count - 1][1]) > 0)
                    selected.Ordinates.Rows.Add(lastTime + selected.Timestep, 0);
                UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs.Add(selected);

                // Evaluate Time Step
                if(!IsValid(UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep, grpTimeStep, "Combined Hydrograph Parameters", "Time Step", Globals.CombinationTimeStep.Min, Globals.CombinationTimeStep.Max))
                {
                    UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep = selected.Timestep.ToString("N3");
                }
                else if(selected.Timestep < Convert.ToDouble(UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep))
                {
                    UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].TimeStep = selected.Timestep.ToString("N3");
                }
                Combine();
            }
        }
        /// <summary>
        /// Removes the unchecked hydrograph from the name list and from CombiningHydrographs at the
        /// same position, relying on both lists being in the same order, then recombines.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (listvCombinedHydrographs.SelectedIndex < 0)
                return;
            CheckBox chk = (CheckBox)sender;
            GlobalHydrograph selected = chk.DataContext as GlobalHydrograph;
            if (selected == null)
                return;
            for (int id = 0; id < UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs.Count; id++)
            {
                if (UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs[id].HydrographName == chk.Content.ToString())
                {
                    lbHydrographsforCombining.Items.RemoveAt(id);
                    UserProject.ListofCombinedHydrographs[listvCombinedHydrographs.SelectedIndex].CombiningHydrographs.RemoveAt(id);
                }
                    
            }
            Combine();
        }
        /// <summary>
        /// Checks that a value is numeric and within [min, max], and on failure marks the group box
        /// red with the allowed range. Null, DateTime and non-numeric values return false without
        /// touching the group box. Numeric types and bool are converted directly; strings go
        /// through double.Parse. A value equal to min or max passes and resets the header to
        /// normalTextString with the normal border.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, string normalTextString, string caption, double min, double max)
        {
            Label headerLabel = new Label();
            if (Expression == null || Expression is DateTime)
                return false;

            double value;
            bool isNumeric = Expression is short || Expression is int || Expression is long || Expression is decimal || Expression is float || Expression is double || Expression is bool;
            if (isNumeric)
            {
                value = Convert.ToDouble(Expression);
            }
            else
            {
                if (!(Expression is string))
                    return false;
                try
                {
                    value = double.Parse(Expression as string);
                }
                catch
                {
                    return false;
                }
            }

            if (value < min || value > max)
            {
                // Show the allowed range in red
                headerLabel.Content = "Error : " + min.ToString("N2") + " < " + caption + " <= " + max.ToString("N2");
                headerLabel.Foreground = Brushes.Red;
                groupBox.Header = headerLabel;
                groupBox.BorderThickness = new Thickness(2);
                groupBox.BorderBrush = Brushes.Red;
                return false;
            }

            double.Parse(Expression.ToString());
            headerLabel.Content = normalTextString;
            headerLabel.Foreground = Brushes.Black;
            groupBox.Header = headerLabel;
            groupBox.BorderThickness = new Thickness(1);
            groupBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD5DFE5");
            return true;
        }
        /// <summary>
        /// Selects the first combined hydrograph on load so its lists, tables and chart are shown
        /// at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (listvCombinedHydrographs.Items.Count > 0)
                listvCombinedHydrographs.SelectedIndex = 0;
        }

        /// <summary>
        /// OxyPlot annotation that draws its text at a fixed screen position, X pixels from the
        /// left and Y pixels up from the bottom. For example, Y = 15 on a 270-pixel-high plot draws
        /// at 255 pixels from the top, so the text stays put when the axes rescale.
        /// </summary>
        public class CustomTextAnnotation : Annotation
        {
            public string Text { get; set; }
            public double X { get; set; }
            public double Y { get; set; }

            public override void Render(IRenderContext rc)
            {
                base.Render(rc);
                double pX = X;
                double pY = PlotModel.Height - Y;
                rc.DrawMultilineText(new ScreenPoint(pX, pY), Text, TextColor, Font, FontSize, FontWeight, 12);
            }
        }
    }
}
