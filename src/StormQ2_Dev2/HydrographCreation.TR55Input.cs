/*
 * Handles the TR55 input part of the hydrograph window, working on the hydrograph picked in
 * listvHydrographs. Activating a cell stores the current row and column. The Delete and Insert key
 * handling later reads them to edit that hydrograph's UserInputTR55 table. Ending a cell edit,
 * deleting a record or pressing Delete calls ComputeTR55 to bring results back in line with the
 * table. The return-period check boxes draw numbers from the project-wide
 * MasterGlobalHydrographIndex counter when checked and, when unchecked, drop the
 * ListofGlobalHydrographs entries that carry the stored number. Ordinate grids get dotted column
 * names bound by indexer and grouped under the first stacked header.
 */
namespace StormQ2_Dev2
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Syncfusion.UI.Xaml.Grid;

    /// <summary>
    /// Interaction logic for HydrographCreation.xaml
    /// </summary>
    public partial class HydrographCreation : Window
    {
        private void sfdgvInputTR55_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Records the grid position the user is on so sfdgvInputTR55_KeyDown knows which row
        /// Delete or Insert acts on; the key handler reads whatever these fields last held, so a
        /// cell must be activated first.
        /// </summary>
        private void sfdgvInputTR55_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
        {
            InputrowIndex = e.CurrentRowColumnIndex.RowIndex;
            // The raw column index is turned into a visible-column index against
            // sfdgvInputTR55Area before it is kept in InputcolumnIndex.
            this.InputcolumnIndex = GridIndexResolver.ResolveToGridVisibleColumnIndex(sfdgvInputTR55Area, e.CurrentRowColumnIndex.ColumnIndex);
        }

        /// <summary>
        /// Keeps computed results in step with the table whenever the grid itself deletes a record.
        /// </summary>
        private void sfdgvInputTR55_RecordDeleted(object sender, RecordDeletedEventArgs e)
        {
            ComputeTR55();
        }

        /// <summary>
        /// Gives the one-year hydrograph a fresh global number. The stored OneYChecked flag is read
        /// before anything is written, so a hydrograph whose flag is already true draws no new
        /// number and keeps the one it has.
        /// </summary>
        private void OneY_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].OneYChecked)
            {
                // Raise the counter first, then copy it: with the counter at 7 it becomes 8 and
                // GlobalHydrographIndex1Year is set to 8, so as long as nothing lowers the
                // counter, each new number differs from those handed out before.
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].GlobalHydrographIndex1Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }
        }

        /// <summary>
        /// Same steps as the one-year handler, gated on TwoYChecked and storing the number in
        /// GlobalHydrographIndex2Year.
        /// </summary>
        private void TwoY_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TwoYChecked)
            {
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].GlobalHydrographIndex2Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }
        }

        /// <summary>
        /// Same steps as the one-year handler, gated on FiveYChecked and storing the number in
        /// GlobalHydrographIndex5Year.
        /// </summary>
        private void FiveY_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FiveYChecked)
            {
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].GlobalHydrographIndex5Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }
        }

        /// <summary>
        /// Same steps as the one-year handler, gated on TenYChecked and storing the number in
        /// GlobalHydrographIndex10Year.
        /// </summary>
        private void TenY_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TenYChecked)
            {
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].GlobalHydrographIndex10Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }
        }

        /// <summary>
        /// Same steps as the one-year handler, gated on TwentyFiveYChecked and storing the number
        /// in GlobalHydrographIndex25Year.
        /// </summary>
        private void TwentyFiveY_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TwentyFiveYChecked)
            {
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].GlobalHydrographIndex25Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }
        }

        /// <summary>
        /// Same steps as the one-year handler, gated on FiftyYChecked and storing the number in
        /// GlobalHydrographIndex50Year.
        /// </summary>
        private void FiftyY_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FiftyYChecked)
            {
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].GlobalHydrographIndex50Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }
        }

        /// <summary>
        /// Same steps as the one-year handler, gated on OneHundredYChecked and storing the number
        /// in GlobalHydrographIndex100Year.
        /// </summary>
        private void OneHundredY_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].OneHundredYChecked)
            {
                SQ2.UserProject.GHValue.MasterGlobalHydrographIndex = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex + 1;
                SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].GlobalHydrographIndex100Year = SQ2.UserProject.GHValue.MasterGlobalHydrographIndex;
            }
        }

        /// <summary>
        /// Undoes the one-year selection by removing from ListofGlobalHydrographs the entry whose
        /// GlobalIndex equals GlobalHydrographIndex1Year. Nothing happens when no hydrograph is
        /// selected or its OneYChecked flag is already false, and the stored year number itself is
        /// left unchanged.
        /// </summary>
        private void OneY_Checkbox_UnChecked(object sender, RoutedEventArgs e)
        {
            // A list with no selection reports SelectedIndex as -1, which would fail on the
            // ListofHydrographs lookup below.
            if (this.listvHydrographs.SelectedIndex < 0)
            {
                return;
            }

            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].OneYChecked)
            {
                int selHydrographIndex = this.listvHydrographs.SelectedIndex;
                if (selHydrographIndex < 0)
                {
                    return;
                }

                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    // Entries are matched by GlobalIndex value, so the position of the entry in
                    // ListofGlobalHydrographs does not matter.
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofHydrographs[selHydrographIndex].GlobalHydrographIndex1Year)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same removal as the one-year handler, gated on TwoYChecked and matching
        /// GlobalHydrographIndex2Year.
        /// </summary>
        private void TwoY_Checkbox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (this.listvHydrographs.SelectedIndex < 0)
            {
                return;
            }

            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TwoYChecked)
            {
                int selHydrographIndex = this.listvHydrographs.SelectedIndex;
                if (selHydrographIndex < 0)
                {
                    return;
                }

                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofHydrographs[selHydrographIndex].GlobalHydrographIndex2Year)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same removal as the one-year handler, gated on FiveYChecked and matching
        /// GlobalHydrographIndex5Year.
        /// </summary>
        private void FiveY_Checkbox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (this.listvHydrographs.SelectedIndex < 0)
            {
                return;
            }

            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FiveYChecked)
            {
                int selHydrographIndex = this.listvHydrographs.SelectedIndex;
                if (selHydrographIndex < 0)
                {
                    return;
                }

                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofHydrographs[selHydrographIndex].GlobalHydrographIndex5Year)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same removal as the one-year handler, gated on TenYChecked and matching
        /// GlobalHydrographIndex10Year.
        /// </summary>
        private void TenY_Checkbox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (this.listvHydrographs.SelectedIndex < 0)
            {
                return;
            }

            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TenYChecked)
            {
                int selHydrographIndex = this.listvHydrographs.SelectedIndex;
                if (selHydrographIndex < 0)
                {
                    return;
                }

                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofHydrographs[selHydrographIndex].GlobalHydrographIndex10Year)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same removal as the one-year handler, gated on TwentyFiveYChecked and matching
        /// GlobalHydrographIndex25Year.
        /// </summary>
        private void TwentyFiveY_Checkbox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (this.listvHydrographs.SelectedIndex < 0)
            {
                return;
            }

            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].TwentyFiveYChecked)
            {
                int selHydrographIndex = this.listvHydrographs.SelectedIndex;
                if (selHydrographIndex < 0)
                {
                    return;
                }

                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofHydrographs[selHydrographIndex].GlobalHydrographIndex25Year)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same removal as the one-year handler, gated on FiftyYChecked and matching
        /// GlobalHydrographIndex50Year.
        /// </summary>
        private void FiftyY_Checkbox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (this.listvHydrographs.SelectedIndex < 0)
            {
                return;
            }

            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].FiftyYChecked)
            {
                int selHydrographIndex = this.listvHydrographs.SelectedIndex;
                if (selHydrographIndex < 0)
                {
                    return;
                }

                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofHydrographs[selHydrographIndex].GlobalHydrographIndex50Year)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Same removal as the one-year handler, gated on OneHundredYChecked and matching
        /// GlobalHydrographIndex100Year.
        /// </summary>
        private void OneHundredY_Checkbox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (this.listvHydrographs.SelectedIndex < 0)
            {
                return;
            }

            if (SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].OneHundredYChecked)
            {
                int selHydrographIndex = this.listvHydrographs.SelectedIndex;
                if (selHydrographIndex < 0)
                {
                    return;
                }

                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    if (SQ2.UserProject.ListofGlobalHydrographs[i].GlobalIndex == SQ2.UserProject.ListofHydrographs[selHydrographIndex].GlobalHydrographIndex100Year)
                    {
                        SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(i);
                    }
                }
            }
        }

        private void DgTR551YearOrdinates_AutoGeneratingColumn(object sender, AutoGeneratingColumnArgs e)
        {
            SfDataGrid sfdg = (SfDataGrid)sender;
            if (e.Column.MappingName.Contains('.'))
            {
                // A WPF binding path reads a dot as a step into a property, so the whole name is
                // wrapped in brackets and used as one indexer key: MappingName "0.5" gives the
                // path "[0.5]".
                e.Column.ValueBinding = new System.Windows.Data.Binding("[" + e.Column.MappingName + "]");

                e.Column.HeaderText = e.Column.MappingName;
                e.Column.Width = 40;
                // Relies on the grid already having at least one stacked header row with at least
                // one stacked column; otherwise the [0] lookups throw.
                StackedHeaderRow header = sfdg.StackedHeaderRows[0];

                // ChildColumns holds a comma-separated list of mapping names. The first dotted
                // column starts it and later ones are appended, so "0.5" then "1.0" give
                // "0.5,1.0", and all dotted columns end up under the one stacked header.
                if (header.StackedColumns[0].ChildColumns == null)
                {
                    header.StackedColumns[0].ChildColumns = e.Column.MappingName;
                }
                else
                {
                    header.StackedColumns[0].ChildColumns = header.StackedColumns[0].ChildColumns + "," + e.Column.MappingName;
                }
            }
        }

        /// <summary>
        /// Recomputes after each finished cell edit, which is also when a row added by Insert first
        /// counts in the results.
        /// </summary>
        private void sfdgvInputTR55_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            ComputeTR55();
        }

        /// <summary>
        /// Delete removes the subarea on the current row and recomputes; Insert puts a blank row
        /// above it. InputrowIndex counts the header as row 0, so the record is InputrowIndex - 1.
        /// Failures, such as no activated cell, are swallowed.
        /// </summary>
        private void sfdgvInputTR55_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Rows are removed from or inserted into the selected hydrograph's UserInputTR55
                // table, not into the grid's view, and the grid shows the table's change.
                System.Data.DataTable areas = SQ2.UserProject.ListofHydrographs[listvHydrographs.SelectedIndex].UserInputTR55;
                if (e.Key == Key.Delete)
                {
                    areas.Rows.RemoveAt(InputrowIndex - 1);
                    // Recompute right after the removal so the results no longer include the
                    // deleted subarea.
                    ComputeTR55();
                }
                if (e.Key == Key.Insert)
                {
                    // Insert does not recompute; the blank row counts only once an edit on it ends
                    // and CurrentCellEndEdit calls ComputeTR55.
                    areas.Rows.InsertAt(areas.NewRow(), InputrowIndex - 1);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
