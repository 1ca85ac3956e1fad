/*
 * Edits the project's shared list of discharge/elevation tables. A list view picks a table, a
 * DataGrid edits that table's rows through its DataTable DefaultView, and an OxyPlot view draws
 * the rows with Discharge on the x axis and Elevation on the y axis. The add, copy, remove and
 * move buttons change SQ2.UserProject.ListofDischargeElevations and then set the list selection.
 * Setting the selection runs the selection handler, which reloads the grid and redraws the plot.
 * Every handler reads the selected list view index as an index into that same collection.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
namespace StormQ2_Dev2
{
    public partial class DischargeElevation : Window
    {
        #region Init

        /// <summary>
        /// The list view's ItemsSource is the project collection itself, so list view indices equal
        /// collection indices, which every handler below relies on.
        /// </summary>
        public DischargeElevation()
        {
            // InitializeComponent must run first so the named controls exist before they are
            // bound.
            InitializeComponent();
            listvElevationDischarge.ItemsSource = SQ2.UserProject.ListofDischargeElevations;
            // Only tables that arrive through CollectionChanged get a PropertyChanged hook.
            SQ2.UserProject.ListofDischargeElevations.CollectionChanged += OnCollectionChanged;
        }

        #endregion
        #region "Automatic Load/Update methods"
        /// <summary>
        /// Keeps the item subscriptions in step with the collection: added tables are hooked and
        /// removed tables are unhooked, so a removed table stops calling this window.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or move in the table list marks the project as changed.
            SQ2.UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
            {
                foreach (DischargeElevationClass i in e.NewItems)
                {
                    i.PropertyChanged += MyType_PropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (DischargeElevationClass i in e.OldItems)
                {
                    i.PropertyChanged -= MyType_PropertyChanged;
                }
            }
        }
        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        #endregion

        private void dgvElevationDischarge_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }
        /// <summary>
        /// Builds a new PlotModel on every call instead of updating the old one. The selection
        /// handler calls this with null event args, so the event args must not be read here.
        /// </summary>
        private void dgvElevationDischarge_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // A negative index means nothing is selected, for example after the last table has
            // been removed.
            if (listvElevationDischarge.SelectedIndex < 0) { return; }
            PlotModel plot = new PlotModel();
            plot.Axes.Add(new LinearAxis() { Position = AxisPosition.Bottom, Title = "Discharge (cfs)" });
            plot.Axes.Add(new LinearAxis() { Position = AxisPosition.Left, Title = "Elevation (ft)" });
            var dischargeElevation = new LineSeries { Title = "Discharge/Elevation", StrokeThickness = 2, MarkerSize = 2 };
            // The view leaves out deleted rows; rows still missing a value are not drawn.
            foreach (DataRowView row in SQ2.UserProject.ListofDischargeElevations[listvElevationDischarge.SelectedIndex].DischargeElevationTable.DefaultView)
            {
                if (row["Elevation"] != DBNull.Value && row["Discharge"] != DBNull.Value)
                {
                    // Points keep the row order of the view. For example, the rows (Elevation 100,
                    // Discharge 5) and (Elevation 101, Discharge empty) give the single point (5,
                    // 100).
                    dischargeElevation.Points.Add(new DataPoint(Convert.ToDouble(row["Discharge"]), Convert.ToDouble(row["Elevation"])));
                }
            }
            plot.Series.Add(dischargeElevation);
            Plotview1.Model = plot;
        }
        /// <summary>
        /// Commits any row still in edit when the grid unloads, so a value being typed reaches the
        /// DataTable.
        /// </summary>
        private void dgvElevationDischarge_Unloaded(object sender, RoutedEventArgs e)
        {
            var grid = (DataGrid)sender;
            grid.CommitEdit(DataGridEditingUnit.Row, true);
        }
        /// <summary>
        /// Writes the typed name to the item bound to this TextBox when it loses focus; the cast
        /// expects that DataContext to be a DischargeElevationClass.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            var changedTextBox = (TextBox)sender;
            ((DischargeElevationClass)changedTextBox.DataContext).Name = changedTextBox.Text;
        }
        private void listvElevationDischarge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the -1 index that a cleared selection reports.
            if (listvElevationDischarge.SelectedIndex > -1)
            {
                dgvElevationDischarge.ItemsSource = SQ2.UserProject.ListofDischargeElevations[listvElevationDischarge.SelectedIndex].DischargeElevationTable.DefaultView;
                // Redraws the plot right away, so the plot always shows the table now in the grid.
                dgvElevationDischarge_SelectedCellsChanged(sender, null);
            }
        }
        private void buttonAddElevationDischarge_Click(object sender, RoutedEventArgs e)
        {
            // The default name follows the list count, e.g. with 2 tables the new one is
            // "Discharge Elevation #3".
            var dischargeelevation = new DischargeElevationClass();
            dischargeelevation.Name = "Discharge Elevation #" + (SQ2.UserProject.ListofDischargeElevations.Count + 1).ToString();
            // The column names "Elevation" and "Discharge" must match the names that the plot
            // handler reads, and typing them as double lets that handler convert them.
            dischargeelevation.DischargeElevationTable = new DataTable("DischargeElevation");
            dischargeelevation.DischargeElevationTable.Columns.Add("Elevation", typeof(double));
            dischargeelevation.DischargeElevationTable.Columns.Add("Discharge", typeof(double));
            SQ2.UserProject.ListofDischargeElevations.Add(dischargeelevation);
            // Selecting the new table shows its empty rows in the grid and an empty plot.
            listvElevationDischarge.SelectedIndex = SQ2.UserProject.ListofDischargeElevations.Count - 1;
        }
        private void buttonRemoveElevationDischarge_Click(object sender, RoutedEventArgs e)
        {
            int index = listvElevationDischarge.SelectedIndex;
            if (index < 0) { return; }
            // Only an answer of No cancels the delete.
            MessageBoxResult result = MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No) { return; }
            // RemoveAt raises CollectionChanged, which unhooks the removed table and sets
            // ChangesMade.
            SQ2.UserProject.ListofDischargeElevations.RemoveAt(index);

            // The first remaining table is selected, which loads it into the grid and the plot;
            // with none left both are cleared.
            if (listvElevationDischarge.Items.Count > 0)
            {
                listvElevationDischarge.SelectedIndex = 0;
            }
            else
            {
                dgvElevationDischarge.ItemsSource = null;
                Plotview1.Model = null;
            }
        }
        /// <summary>
        /// The copy is named after its source with "-Copy" appended, for example "Discharge
        /// Elevation #2-Copy". It is selected by item, which moves the list selection to it and
        /// loads it.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvElevationDischarge.SelectedIndex >= 0)
            {
                DischargeElevationClass s2 = SQ2.UserProject.ListofDischargeElevations[listvElevationDischarge.SelectedIndex].Copy();
                s2.Name = s2.Name + "-Copy";
                SQ2.UserProject.ListofDischargeElevations.Add(s2);
                listvElevationDischarge.SelectedItem = s2;
            }
        }
        /// <summary>
        /// Moves a table one place up by removing it and inserting it again. Both calls raise
        /// CollectionChanged, so the table is unhooked and hooked again and ChangesMade is set. For
        /// example, index 2 is reinserted at 1, and selecting 1 keeps the moved table selected and
        /// reloaded.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = listvElevationDischarge.SelectedIndex;
            if (index > 0)
            {
                DischargeElevationClass c = SQ2.UserProject.ListofDischargeElevations[index];
                SQ2.UserProject.ListofDischargeElevations.RemoveAt(index);
                SQ2.UserProject.ListofDischargeElevations.Insert(index - 1, c);
                listvElevationDischarge.SelectedIndex = index - 1;
            }
        }
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = listvElevationDischarge.SelectedIndex;
            // The upper bound stops the last table from moving down; for example, with 3 tables,
            // index 2 fails the test because 3 is not less than 3.
            if (index >= 0 && index + 1 < SQ2.UserProject.ListofDischargeElevations.Count)
            {
                DischargeElevationClass c = SQ2.UserProject.ListofDischargeElevations[index];
                SQ2.UserProject.ListofDischargeElevations.RemoveAt(index);
                SQ2.UserProject.ListofDischargeElevations.Insert(index + 1, c);
                listvElevationDischarge.SelectedIndex = index + 1;
            }
        }

    }
}
