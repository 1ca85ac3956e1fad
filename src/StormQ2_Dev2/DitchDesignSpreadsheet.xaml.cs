/*
 * Edits the project's shared list of ditch designs. A list view picks a design, and a Syncfusion
 * SfDataGrid with a custom stacked header renderer edits that design's DitchEntries collection.
 * The add, copy, remove and move buttons change SQ2.UserProject.ListofDitchDesigns and then set
 * the list selection, which rebinds the grid. Finishing a cell edit or deleting a record reruns
 * ComputeEntries on the selected design. Collection changes mark the project as changed, and
 * stacked header rows are held at 30 pixels both at load and whenever the grid asks for row
 * heights.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using Series = OxyPlot.Series;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;
using System.ComponentModel;
namespace StormQ2_Dev2
{
    public partial class DitchDesignSpreadsheet : Window
    {
        enum structureType
        {
            None, Circle, Square, Pyramid
        }
        #region Init
        private string[] DitchTypes { get; set; }
        private List<string> ItemList { get; set; }

        public DitchDesignSpreadsheet()
        {
            InitializeComponent();
            // Puts GridCustomStackedRenderer in place of the grid's "StackedHeader" renderer, so
            // header cells get their styles by column index.
            sfdgvInputData.CellRenderers.Remove("StackedHeader");
            sfdgvInputData.CellRenderers.Add("StackedHeader", new GridCustomStackedRenderer());
            listvDitchDesigns.ItemsSource = SQ2.UserProject.ListofDitchDesigns;
            // Only designs that arrive through CollectionChanged get a PropertyChanged hook.
            SQ2.UserProject.ListofDitchDesigns.CollectionChanged += OnCollectionChanged;

        }
        #endregion
        #region "Automatic Load/Update methods"

        /// <summary>
        /// Any add, remove or move in the design list sets ChangesMade, and the PropertyChanged
        /// hooks follow the designs in and out of the list.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
            {
                foreach (DitchDesignClass i in e.NewItems)
                {
                    i.PropertyChanged += MyType_PropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (DitchDesignClass i in e.OldItems)
                {
                    i.PropertyChanged -= MyType_PropertyChanged;
                }
            }
        }
        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        #endregion
        #region "Ditch Design Methods"
        /// <summary>
        /// Binds the grid to the selected design's DitchEntries. Nothing happens when the index is
        /// -1, as when the selection is cleared.
        /// </summary>
        private void DitchDesign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvDitchDesigns.SelectedIndex > -1)
            {
                var ss = SQ2.UserProject.ListofDitchDesigns[listvDitchDesigns.SelectedIndex];
                sfdgvInputData.ItemsSource =null;
                sfdgvInputData.ItemsSource = SQ2.UserProject.ListofDitchDesigns[listvDitchDesigns.SelectedIndex].DitchEntries;

            }
        }
        /// <summary>
        /// The as-cast leaves names alone when the TextBox is not bound to a DitchDesignClass.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            var changedTextBox = (TextBox)sender;
            var textx = changedTextBox.Text;
            // The new name goes to the design bound to the edited TextBox through its DataContext.
            var editedDesign = changedTextBox.DataContext as DitchDesignClass;
            if (editedDesign != null)
            {
                editedDesign.Name = textx;
            }
        }
        /// <summary>
        /// The default name follows the list count; for example, with 3 designs the new one is
        /// "Ditch Design #4".
        /// </summary>
        private void buttonDitchDesignDesign_Click(object sender, RoutedEventArgs e)
        {
            var ditchdesign = new DitchDesignClass();
            //Check for Null
            if (SQ2.UserProject.ListofDitchDesigns  != null)
            {

                //Create Unique Ditch Design Names
                ditchdesign.Name = "Ditch Design #" + (SQ2.UserProject.ListofDitchDesigns.Count + 1).ToString();
            }
            //else Create Ditch Design 1 Default Name
            else
            {
                ditchdesign.Name = "Ditch Design #"+ 1.ToString();
            }
            // The new design gets an empty entries collection, so the grid has something to bind
            // to and shows no rows.
            ditchdesign.DitchEntries = new ObservableCollection<DitchDesignClass.DitchEntry>();
            SQ2.UserProject.ListofDitchDesigns.Add(ditchdesign);
            listvDitchDesigns.ItemsSource = SQ2.UserProject.ListofDitchDesigns;
            // Selecting the new design runs DitchDesign_SelectionChanged, which binds its entries;
            // the next line binds the same collection directly.
            listvDitchDesigns.SelectedIndex = SQ2.UserProject.ListofDitchDesigns.Count - 1;


            sfdgvInputData.ItemsSource = SQ2.UserProject.ListofDitchDesigns[SQ2.UserProject.ListofDitchDesigns.Count-1].DitchEntries;
        }
        /// <summary>
        /// Removes the selected design only after a Yes answer in the confirmation dialog; with
        /// nothing selected it returns at once.
        /// </summary>
        private void ButtonRemoveDitchDesignDesign_Click(object sender, RoutedEventArgs e)
        {
            int index = listvDitchDesigns.SelectedIndex;
            if (index < 0) { return; }
            MessageBoxResult result = MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No) { return; }
            // RemoveAt raises CollectionChanged, which unhooks the removed design and sets
            // ChangesMade.
            SQ2.UserProject.ListofDitchDesigns.RemoveAt(index);

            // The first remaining design is selected, which loads it into the grid; with none left
            // the grid is cleared.
            if (listvDitchDesigns.Items.Count > 0)
            {
                listvDitchDesigns.SelectedIndex = 0;
            }
            else
            {
                sfdgvInputData.ItemsSource = null;
            }
        }
        #endregion
        #region Ditch Design Button Events
        /// <summary>
        /// The copy gets "-Copy" added to its name and is selected by item, which moves the list
        /// selection to it and rebinds the grid to its entries.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvDitchDesigns.SelectedIndex >= 0)
            {
                DitchDesignClass s2 = SQ2.UserProject.ListofDitchDesigns[listvDitchDesigns.SelectedIndex].Copy();
                s2.Name = s2.Name + "-Copy";
                SQ2.UserProject.ListofDitchDesigns.Add(s2);
                listvDitchDesigns.SelectedItem = s2;
            }
        }
        /// <summary>
        /// Moves a design one place up by removing it and inserting it again. For example, index 2
        /// goes back in at 1, and selecting 1 keeps it selected and bound.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            listvDitchDesigns.ItemsSource = SQ2.UserProject.ListofDitchDesigns;
            int index = listvDitchDesigns.SelectedIndex;
            if (index > 0)
            {
                DitchDesignClass c = SQ2.UserProject.ListofDitchDesigns[index];
                SQ2.UserProject.ListofDitchDesigns.RemoveAt(index);
                SQ2.UserProject.ListofDitchDesigns.Insert(index - 1, c);
                listvDitchDesigns.SelectedIndex = index - 1;
            }
        }
        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = listvDitchDesigns.SelectedIndex;
            // The upper bound stops the last design from moving down; for example, with 3 designs,
            // index 2 fails because 3 is not less than 3.
            if (index >= 0 && index + 1 < SQ2.UserProject.ListofDitchDesigns.Count)
            {
                DitchDesignClass c = SQ2.UserProject.ListofDitchDesigns[index];
                SQ2.UserProject.ListofDitchDesigns.RemoveAt(index);
                SQ2.UserProject.ListofDitchDesigns.Insert(index + 1, c);
                listvDitchDesigns.SelectedIndex = index + 1;
            }
        }
        #endregion
        #region SFDataGrid
        private void sfdgvInputData_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
        {
        }

        /// <summary>
        /// Recomputes the selected design each time a cell edit ends, so computed values follow the
        /// new input.
        /// </summary>
        private void sfdgvInputData_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            Compute();
        }


        private void sfdgvInputData_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void sfdgvInputData_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// A deleted record changes the entries, so the design is recomputed as well.
        /// </summary>
        private void sfdgvInputData_RecordDeleted(object sender, RecordDeletedEventArgs e)
        {
            Compute();
        }

        /// <summary>
        /// Runs ComputeEntries on the design that matches the selected list index; it does nothing
        /// when no design is selected.
        /// </summary>
        private void Compute()
        {
            if (listvDitchDesigns.SelectedIndex < 0) { return; }
            DitchDesignClass ditchdesign = SQ2.UserProject.ListofDitchDesigns[listvDitchDesigns.SelectedIndex];
            ditchdesign.ComputeEntries();
        }

        private void SfdgvInputData_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            // Rows whose index is below the header index are the stacked header rows. For example,
            // with two stacked rows, rows 0 and 1 get 30 pixels, and setting Handled makes the
            // grid use that height.
            if (e.RowIndex < GridIndexResolver.GetHeaderIndex(sfdgvInputData))
            {
                e.Height = 30;
                e.Handled = true;
            }
        }

        /// <summary>
        /// At load, sets the first StackedHeaderRows.Count rows of the visual container to 30
        /// pixels, then calls InvalidateMeasure so the layout is measured again with those heights.
        /// </summary>
        private void SfdgvInputData_Loaded(object sender, RoutedEventArgs e)
        {
            var visualcontainer = GridHelper.GetVisualContainer(sfdgvInputData);
            for (int i = 0; i < sfdgvInputData.StackedHeaderRows.Count; i++)
            {
                visualcontainer.RowHeights[i] = 30;
            }
            visualcontainer.InvalidateMeasure();
        }



        /// <summary>
        /// Opens the combo box's drop-down as soon as the box loads, so its choices are already
        /// showing.
        /// </summary>
        private void CbCoverType_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                ComboBox cb = sender as ComboBox;
                cb.IsDropDownOpen = true;
            }
        }

        #endregion
    }
}
