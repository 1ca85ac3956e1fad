/*
 * Edits the elevation/storage curves and the volume estimates kept in SQ2.UserProject, and turns
 * them into tables and a plot. Each elevation storage holds a list of storage components. Picking
 * or editing a component runs Compute_ES for the geometric types (manhole, media, pipe), or
 * ComputeVolume for the table types, which builds the table and then calls Compute_ES. Either way
 * the component's elevation/volume table, volume and elevation range are written. TotalVolume then
 * merges every component onto one elevation grid and stores the final table, the plot and a PNG of
 * the plot on the storage. ComputeEstimatedVolume compares the pre- and post-development
 * hydrographs picked in the combo boxes and writes an acre-foot estimate. Most methods index the
 * project lists with listvElevationStorage.SelectedIndex and LbListofES.SelectedIndex, so both
 * must point at real items before they run.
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
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using StormQ2_Dev2;
using StormQ2_Dev2.Utilities;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.ComponentModel;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for StorageElevation.xaml
    /// </summary>
    public partial class StorageElevation : Window
    {
        /// <summary>
        /// Graph shown in the window. Selection changes and error paths clear it, and
        /// PlotStorageElevationGraph rebuilds it. TotalVolume exports this same model to PNG, so
        /// the model must hold the current curve before the export line runs.
        /// </summary>
        public PlotModel StorageElevationPlot { get; private set; }
        /// <summary>
        /// Elevation step, in feet, for every grid loop in Compute_ES, TotalVolume and both
        /// manual-table builders. Each step is rounded to hundredths after the addition, so the
        /// step should be a multiple of 0.01 for the loops to keep advancing. With 0.1 and an
        /// invert of 100.0 the grid is 100.0, 100.1, 100.2 and so on.
        /// </summary>
        public double CalculationInterval;

        
        /// <summary>
        /// The plot model is created before InitializeComponent, so it already exists when the XAML
        /// elements are built. The event subscriptions made here are removed again in the Closed
        /// handler.
        /// </summary>
        public StorageElevation()
        {
            // Create the plot model
            StorageElevationPlot = new PlotModel();
            
            this.InitializeComponent();
            
            Syncfusion.UI.Xaml.Grid.SfDataGrid dataTableGrid = new Syncfusion.UI.Xaml.Grid.SfDataGrid();
            // Insert code required on object creation below this point.

            listvElevationStorage.ItemsSource = SQ2.UserProject.ListofElevationStorages;
            // Both list views show the project's collections directly, so adding, removing or
            // moving items in those collections updates the lists without any extra code.
            listvVolumeEstimation.ItemsSource = SQ2.UserProject.ListofVolumeEstimations;
            
            // The project collections are subscribed here so that items added while the window is
            // open get PropertyChanged handlers and the project is marked as changed.
            SQ2.UserProject.ListofElevationStorages.CollectionChanged += OnCollectionChanged;
            SQ2.UserProject.ListofVolumeEstimations.CollectionChanged += OnVolumeCollectionChanged;
            SQ2.UserProject.ListofGlobalHydrographs.CollectionChanged += OnHydrographsCollectionChanged;
            // The Closed handler removes every subscription made by this window, so a closed
            // window no longer reacts to changes in the project collections.
            Closed += (s, args) =>
            {
                SQ2.UserProject.ListofElevationStorages.CollectionChanged -= OnCollectionChanged;
                SQ2.UserProject.ListofVolumeEstimations.CollectionChanged -= OnVolumeCollectionChanged;
                SQ2.UserProject.ListofGlobalHydrographs.CollectionChanged -= OnHydrographsCollectionChanged;
                // Each hydrograph in the list has the handler removed. Hydrographs that were never
                // subscribed are unaffected, because removing a delegate that is not attached does
                // nothing.
                foreach (GlobalHydrograph hydrograph in SQ2.UserProject.ListofGlobalHydrographs)
                    hydrograph.PropertyChanged -= MyHydrograph_PropertyChanged;
            };
            // Both combo boxes share one source, so the pre- and post-development choices come
            // from the same global hydrograph list.
            comboPostDevHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            comboPreDevHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;

            // Sets the 0.1 ft grid used by all volume tables built in this window.
            CalculationInterval = 0.1;

            // Selecting the first item raises SelectionChanged, and its handler computes the first
            // volume estimate as soon as the window opens.
            if (listvVolumeEstimation.Items.Count > 0)
            {
                listvVolumeEstimation.SelectedIndex = 0;
            }

            // Selecting the first storage raises listvElevationStorage_SelectionChanged, which
            // binds its components and computes the first one.
            if (listvElevationStorage.Items.Count > 0)
            {
                listvElevationStorage.SelectedIndex = 0;
            }
        }
        // This method is invoked when the CollectionChanged event is fired.
        // This event is fired when an item is added, removed, changed, moved, or the entire list is refreshed.
        void OnHydrographsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Check if the collection is Add item type.
            if (e.NewItems != null)
            {
                // Iterate through the new items and subscribe to their changes.
                foreach (GlobalHydrograph NewHydrograph in e.NewItems)
                {
                    // A newly added hydrograph is watched so that later edits to it refresh the
                    // combos and recompute the estimate.
                    NewHydrograph.PropertyChanged += MyHydrograph_PropertyChanged;
                }
            }
            // For a Remove or Replace, the old items lose the handler, so deleted hydrographs stop
            // triggering recomputation.
            if (e.OldItems != null)
                foreach (GlobalHydrograph OldHydrograph in e.OldItems)
                {
                    OldHydrograph.PropertyChanged -= MyHydrograph_PropertyChanged;
                }
        }

        /// <summary>
        /// The same collection is assigned again as ItemsSource so the combo boxes refresh their
        /// displayed entries after a hydrograph property changes. The estimate is then recomputed
        /// from the current selections.
        /// </summary>
        void MyHydrograph_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            comboPostDevHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            comboPreDevHydrograph.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            ComputeEstimatedVolume();
        }

        // This method is invoked when the CollectionChanged event is fired.
        // This event is fired when an item is added, removed, changed, moved, or the entire list is refreshed.
        void OnVolumeCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every add, remove or replace on the estimate list marks the project as changed,
            // including the RemoveAt/Insert pairs used by the up and down buttons.
            SQ2.UserProject.GHValue.ChangesMade = true;
            // Check if the collection is Add item type.
            if (e.NewItems != null)
            {
                // Iterate through the new items and subscribe to their changes.
                foreach (VolumeEstimationClass NewEstimation in e.NewItems)
                {
                    // Each added estimate gets the property handler. Moves done with RemoveAt then
                    // Insert drop the handler and add it back.
                    NewEstimation.PropertyChanged += MyVolume_PropertyChanged;

                }
            }

            if (e.OldItems != null)
                foreach (VolumeEstimationClass OldEstimation in e.OldItems)
                {
                    // Removed estimates are unsubscribed, so the list does not keep sending their
                    // change notifications here.
                    OldEstimation.PropertyChanged -= MyVolume_PropertyChanged;
                }
        }

        void MyVolume_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
        }
        
        // This method is invoked when the CollectionChanged event is fired.
        // This event is fired when an item is added, removed, changed, moved, or the entire list is refreshed.
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the storage list, including the reordering done by Move_Up/Move_Down,
            // sets the project's ChangesMade flag.
            SQ2.UserProject.GHValue.ChangesMade = true;
            // Check if the collection is Add item type.
            if (e.NewItems != null)
            {
                // Iterate through the new items and subscribe to their changes.
                foreach (ElevationStorageClass NewElevation in e.NewItems)
                {
                    // Each storage added to the project list, whether new, copied or re-inserted
                    // after a move, gets the property handler.
                    NewElevation.PropertyChanged += MyType_PropertyChanged;

                }
            }

            if (e.OldItems != null)
                foreach (ElevationStorageClass OldElevation in e.OldItems)
                {
                    // Storages taken out of the list lose the handler, which keeps the
                    // Remove-then-Insert move from leaving two handlers attached.
                    OldElevation.PropertyChanged -= MyType_PropertyChanged;
                }
        }
        
        void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Deletes the selected storage after a Yes/No confirmation. Removing it from the
        /// observable list updates the list view and marks the project changed through
        /// OnCollectionChanged.
        /// </summary>
        void buttonRemoveElevationStorage_Click (object sender, RoutedEventArgs e)
        {
            if (listvElevationStorage.SelectedIndex >= 0)
            {
                if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
                
                int deletedIndex = listvElevationStorage.SelectedIndex;
                // The item is removed by reference, looked up by the selected index, so the list
                // view and the project collection stay in step.
                SQ2.UserProject.ListofElevationStorages.Remove(SQ2.UserProject.ListofElevationStorages[deletedIndex]);

                // If storages remain, the first one is selected so its components show. Otherwise
                // the component list and the component table are unbound, so they no longer show
                // the deleted storage's data.
                if (listvElevationStorage.Items.Count > 0)
                { 
                    listvElevationStorage.SelectedIndex = 0;
                } 
                else
                {
                    LbListofES.ItemsSource = null;
                    dgComponentTable.DataContext = null;
                }
            }
        }

        /// <summary>
        /// Creates an empty storage with a two-column double table and appends it. The name is the
        /// list count plus one: with two storages the new one is "Elevation Storage #3". Names can
        /// repeat after deletions.
        /// </summary>
        void buttonAddElevationStorage_Click (object sender, RoutedEventArgs e)
        {
            ElevationStorageClass newElevationStorage = new ElevationStorageClass();

            DataTable tempSurfaceOrdinates;
            tempSurfaceOrdinates = new DataTable();
            tempSurfaceOrdinates.TableName = "ESGeneration";
            tempSurfaceOrdinates.Columns.Add("Elevation (feet)", typeof(double));
            tempSurfaceOrdinates.Columns.Add("Volume (cu. ft.)", typeof(double));
            // Renaming the columns replaces the header text passed to Columns.Add. Only
            // "Elevation" and "Volume" remain as column names.
            tempSurfaceOrdinates.Columns[0].ColumnName = "Elevation";
            tempSurfaceOrdinates.Columns[1].ColumnName = "Volume";
            newElevationStorage.ElevationStorageVolumeTable = tempSurfaceOrdinates;

            if (SQ2.UserProject.ListofElevationStorages != null)
            {
                newElevationStorage.Name = "Elevation Storage #" + (SQ2.UserProject.ListofElevationStorages.Count+1).ToString();
            }
            else
            {
                newElevationStorage.Name = "Elevation Storage #" + (1).ToString();
            }
            SQ2.UserProject.ListofElevationStorages.Add(newElevationStorage);
            // Selecting the new last item raises the storage selection handler, which unbinds and
            // clears the plot because the new storage has no components yet.
            listvElevationStorage.SelectedIndex = SQ2.UserProject.ListofElevationStorages.Count-1;
        }

        /// <summary>
        /// Writes the edited name back when the text box loses focus. The box's DataContext must be
        /// an ElevationStorageClass, or the cast throws.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox TempTextBox = (TextBox)sender;
            String NewValue = TempTextBox.Text;
            ((ElevationStorageClass)TempTextBox.DataContext).Name = NewValue;
        }

        /// <summary>
        /// Same as EditableText_LostFocus but for volume estimates. The DataContext must be a
        /// VolumeEstimationClass.
        /// </summary>
        private void EditableTextVolume_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox TempTextBox = (TextBox)sender;
            String NewValue = TempTextBox.Text;
            ((VolumeEstimationClass)TempTextBox.DataContext).Name = NewValue;
        }

        private void rdoArea_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void rdoVolume_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Rebinds the component list for the newly selected storage and clears the plot. When the
        /// storage has components, the first one is selected and Compute_ES runs for it. Setting
        /// ItemsSource to null first forces the list box to re-read the plain List, which sends no
        /// change notifications.
        /// </summary>
        private void listvElevationStorage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvElevationStorage != null)
            if (listvElevationStorage.SelectedIndex >= 0)
            {
                // With a null component list the box is bound to null, so it shows nothing and no
                // computation runs.
                if (SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents != null)
                {
                    LbListofES.ItemsSource = null;
                    LbListofES.ItemsSource = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents;
                    LbListofES.SelectedIndex = 0;
                    this.StorageElevationPlot.Series.Clear();
                    this.StorageElevationPlot.Axes.Clear();
                    StorageElevationPlot.InvalidatePlot(true);
                    Compute_ES();
                }
                else
                {
                    LbListofES.ItemsSource = null;
                    LbListofES.ItemsSource = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents;
                    this.StorageElevationPlot.Series.Clear();
                    this.StorageElevationPlot.Axes.Clear();
                    StorageElevationPlot.InvalidatePlot(true);
                }
            }
        }

        /// <summary>
        /// Adds a component of the type named by the clicked menu item's header. Compute_ES,
        /// LbListofTt_SelectionChanged and ComputeVolume branch on this exact text, so the headers
        /// must match their case strings, such as "Pipe Storage" or "Contour Area Method".
        /// </summary>
        private void mnu_ElevationStorage_Click(object sender, RoutedEventArgs e)
        {
            if (listvElevationStorage.SelectedIndex > -1)
            {
                String Temp = ((System.Windows.Controls.MenuItem)sender).Header.ToString();
                ElevationStorageClass.StorageComponent component = new ElevationStorageClass.StorageComponent();
                component.StorageType = Temp;

                switch (Temp)
                {
                    case "Pipe Storage":
                        // Pipe diameter and media void ratio start from the user settings. An
                        // empty setting leaves the field empty, and IsValid then fails on it until
                        // the user enters a number.
                        if (Properties.Settings.Default.PipeDiameter != "")
                        {
                            component.PipeDiameter = Properties.Settings.Default.PipeDiameter;
                        }
                        else
                        {
                            component.PipeDiameter = "";
                        }
                        break;
                    case "Media Based BMP":
                        if (Properties.Settings.Default.MediaVoidRatio != "")
                        {
                            component.MediaVoidRatio = Properties.Settings.Default.MediaVoidRatio;
                        }
                        else
                        {
                            component.MediaVoidRatio = "";
                        }
                        break;
                    default:
                        break;
                }

                // The component list is created lazily the first time a component is added to a
                // storage.
                if (SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents == null)
                {
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents = new List<ElevationStorageClass.StorageComponent>();
                }

                // Create a new DataTable.

                DataTable tempSurfaceOrdinates;
                // Each component gets three tables. ComponentElevationAreaTable holds the computed
                // elevation/volume curve, ManualElevationAreaTable holds contour elevation/area
                // input, and ManualVolumeTable holds manual elevation/volume input. The third
                // table's second column ends up named "Volume" after the rename.
                tempSurfaceOrdinates = new DataTable();
                tempSurfaceOrdinates.TableName = "ESGeneration";
                tempSurfaceOrdinates.Columns.Add("Elevation (feet)", typeof(double));
                tempSurfaceOrdinates.Columns.Add("Volume (cu. ft)", typeof(double));
                tempSurfaceOrdinates.Columns[0].ColumnName = "Elevation";
                tempSurfaceOrdinates.Columns[1].ColumnName = "Volume";

                DataTable tempSurfaceOrdinatesTable2;
                tempSurfaceOrdinatesTable2 = new DataTable();
                tempSurfaceOrdinatesTable2.TableName = "EVGeneration";
                tempSurfaceOrdinatesTable2.Columns.Add("Elevation (feet)", typeof(double));
                tempSurfaceOrdinatesTable2.Columns.Add("Area (sq. ft)", typeof(double));
                tempSurfaceOrdinatesTable2.Columns[0].ColumnName = "Elevation";
                tempSurfaceOrdinatesTable2.Columns[1].ColumnName = "Area";

                DataTable tempSurfaceOrdinatesTable3;    //Manual curve entry table
                tempSurfaceOrdinatesTable3 = new DataTable();
                tempSurfaceOrdinatesTable3.TableName = "EVGeneration";
                tempSurfaceOrdinatesTable3.Columns.Add("Elevation (feet)", typeof(double));
                tempSurfaceOrdinatesTable3.Columns.Add("Area (sq. ft)", typeof(double));
                tempSurfaceOrdinatesTable3.Columns[0].ColumnName = "Elevation";
                tempSurfaceOrdinatesTable3.Columns[1].ColumnName = "Volume";

                component.ManualElevationAreaTable = tempSurfaceOrdinatesTable2;
                component.ComponentElevationAreaTable = tempSurfaceOrdinates;
                component.ManualVolumeTable = tempSurfaceOrdinatesTable3;

                // The component is appended to the storage's list. Because that list is a plain
                // List, the box is rebound and the new last entry is selected.
                SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents.Add(component);

                LbListofES.ItemsSource = null;
                LbListofES.ItemsSource = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents;
                LbListofES.SelectedIndex = LbListofES.Items.Count-1;

                
                // The two entry grids are bound to DataViews of the new component's input tables,
                // so cell edits write straight into those tables, which ComputeVolume reads.
                sfdgvElevationStorage.DataContext = null;
                sfdgvElevationStorage.DataContext = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.DefaultView;
                sfdgvManualEntryStorage.DataContext = null;
                sfdgvManualEntryStorage.DataContext = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.DefaultView;
            
            }
        }

        /// <summary>
        /// Reacts to a new component selection. It switches the tab to the input table that fits
        /// the type, binds all three grids to that component, clears the plot and recomputes.
        /// ComputeVolume ends by calling Compute_ES again, so Compute_ES runs twice here.
        /// </summary>
        private void LbListofTt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvElevationStorage.SelectedIndex < 0)
            {
                return;
            }
            if (LbListofES.SelectedIndex >= 0)
            {
                ElevationStorageClass.StorageComponent tempComponent = (ElevationStorageClass.StorageComponent)LbListofES.SelectedItem;
                // Tab 0 is used for the two table-driven types and tab 1 for the geometric types
                // (manhole, media and pipe).
                if(tempComponent.StorageType == "Manual Curve Entry" || tempComponent.StorageType == "Contour Area Method")
                {
                    tabVolumeTables.SelectedIndex = 0;
                }
                else
                {
                    tabVolumeTables.SelectedIndex = 1;
                }
                sfdgvElevationStorage.DataContext = null;
                sfdgvElevationStorage.DataContext = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.DefaultView;
                sfdgvManualEntryStorage.DataContext = null;
                sfdgvManualEntryStorage.DataContext = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.DefaultView;
                dgComponentTable.DataContext = null;
                // The component grid gets the DataTable itself rather than its DefaultView, unlike
                // the two entry grids above.
                dgComponentTable.DataContext = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable;
                this.StorageElevationPlot.Series.Clear();
                this.StorageElevationPlot.Axes.Clear();
                StorageElevationPlot.InvalidatePlot(true);
                Compute_ES();
                ComputeVolume();
            }
        }

        private void LbListofTt_KeyDown(object sender, KeyEventArgs e)
        {
            
        }
       

        /// <summary>
        /// Duplicates the selected storage. Each component is copied one by one into a new list, so
        /// the copy does not share the original's List object, and "-Copy" is appended to the name.
        /// Selecting the copy runs the storage selection handler.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvElevationStorage.SelectedIndex > -1)
            {
                ElevationStorageClass copyElevationStorage;
                copyElevationStorage = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].Copy();

                if (SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents != null)
                { 
                    // The list is pre-sized to the source component count, since exactly one copy
                    // is added per component.
                    List<ElevationStorageClass.StorageComponent> copyComponentList = new List<ElevationStorageClass.StorageComponent>(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents.Count);

                    foreach (ElevationStorageClass.StorageComponent i in SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents)
                    { 
                        copyComponentList.Add(i.Copy());
                    }
                    copyElevationStorage.StorageComponents = copyComponentList;
                }
                copyElevationStorage.Name += "-Copy";
                SQ2.UserProject.ListofElevationStorages.Add(copyElevationStorage);
                listvElevationStorage.SelectedItem = copyElevationStorage;
            }
        }

        // Being used when listview delete button is used.
        void buttonRemoveComponent_Click(object sender, RoutedEventArgs e)
        {
            // Need a selected storage and a selected component.
            if (listvElevationStorage.SelectedIndex < 0 || LbListofES.SelectedIndex < 0 || SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents == null)
            {
                // Nothing is deleted unless a storage and a component are selected and the storage
                // has a component list.
                return;
            }

            // Need at least one item in the list.
            if (SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents.Count > 0)
            {
                // Declining the confirmation returns before anything changes.
                if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                // Three cases follow. Deleting index 2 of three components selects index 1.
                // Deleting index 0 while others remain selects the new index 0. Deleting the only
                // component clears the total text, both tables and the plot.
                int deletedIndex = LbListofES.SelectedIndex;
                if (LbListofES.SelectedIndex > 0)
                {
                    
                    // The component is removed by index, then the box is rebound because the plain
                    // List raises no notification.
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents.RemoveAt(deletedIndex);
                    LbListofES.ItemsSource = null;
                    LbListofES.ItemsSource = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents;
                    LbListofES.SelectedIndex = deletedIndex-1;
                    this.StorageElevationPlot.Series.Clear();
                    this.StorageElevationPlot.Axes.Clear();
                    StorageElevationPlot.InvalidatePlot(true);
                    // TotalVolume rebuilds the storage's summed volume, final table and plot from
                    // the remaining components.
                    TotalVolume();
                }
                else
                {
                    // Items.Count is read before the removal, so a value above 1 means at least
                    // one component will remain.
                    if ((deletedIndex == 0) && (LbListofES.Items.Count > 1))
                    {
                        
                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents.RemoveAt(deletedIndex);
                        LbListofES.ItemsSource = null;
                        LbListofES.ItemsSource = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents;
                        LbListofES.SelectedIndex = deletedIndex;
                        this.StorageElevationPlot.Series.Clear();
                        this.StorageElevationPlot.Axes.Clear();
                        StorageElevationPlot.InvalidatePlot(true);
                        TotalVolume();
                    }
                    else
                    {
                        // The selection is cleared before removing the last component, and the
                        // storage's final table and plot are then emptied because no component is
                        // left to sum.
                        LbListofES.SelectedIndex = -1;
                        //we are deleting the last item, and we have 0 items in the list.
                        
                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents.RemoveAt(deletedIndex);
                        LbListofES.ItemsSource = null;
                        LbListofES.ItemsSource = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents;
                        tb_TotalVolume.Text = "";
                        dgComponentTable.DataContext = null;
                        dgFinalTable.DataContext = null;
                        this.StorageElevationPlot.Series.Clear();
                        this.StorageElevationPlot.Axes.Clear();
                        StorageElevationPlot.InvalidatePlot(true);
                    }
                }
                // Marks the click as handled so it does not bubble further, which the comment
                // above the method ties to the delete button inside the list view.
                e.Handled = true;
            }
        }

        private void tb_TotalVolume_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Builds the selected component's elevation/volume table from its geometry. Each input is
        /// checked with IsValid, which also colours the component's group box. Values are written
        /// as N3 strings, then ComponentVolume, MinimumElevation and MaximumElevation are set and
        /// TotalVolume merges all components. For the table-driven types the switch goes straight
        /// to TotalVolume, using the table ComputeVolume already built.
        /// </summary>
        private void Compute_ES()
        {
            int i;
            double intervalCalc, invertElv, intervalTime, volInterval, Yo, Yi, Cir, Af;
            double PipeLength, elv2, minElv;
            Yo = 0;

            // i is the selected component's index. It is read before the null check, but only used
            // after it.
            i = LbListofES.SelectedIndex;
            minElv = 500000;
            intervalCalc = 0;
            invertElv = 0;
            volInterval = 0;
            intervalTime = 0;
            Af = 0;
            Cir = 0;
            Yi = 0;

            PipeLength = 0;
            elv2 = 0;

            // With no component selected there is nothing to compute, so the plot and tables are
            // left as they are.
            if(LbListofES.SelectedValue == null)
            {
                return;
            }

            // The switch compares this text with the storage type names, so the selected value of
            // the component list must read as the component's type.
            String StorageComponentOption = LbListofES.SelectedValue.ToString();

            ElevationStorageClass.StorageComponent tempComponent = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i];
            
            DataTable ESGeneration;
            
            ESGeneration = new DataTable();
            ESGeneration.TableName = "ESGeneration";
            ESGeneration.Columns.Add("Elevation (feet)", typeof(String));
            ESGeneration.Columns.Add("Volume (cu. ft.)", typeof(String));
            ESGeneration.Columns[0].ColumnName = "Elevation";
            ESGeneration.Columns[1].ColumnName = "Volume";

            bool inputError = false;

            switch(StorageComponentOption)
            {
                case "Manhole Storage":
                    // The checks stop at the first failure, so the group box header shows the
                    // first invalid field only. Each range comes from Globals.
                    if(!IsValid(tempComponent.ManholeBottomArea, grpManhole, "Manhole Storage", "Bottom Area", Globals.ManholeArea.Min, Globals.ManholeArea.Max) ||
                        !IsValid(tempComponent.ManholeHeight, grpManhole, "Manhole Storage", "Manhole Height", Globals.ManholeDepth.Min, Globals.ManholeDepth.Max) ||
                        !IsValid(tempComponent.ManholeInvert, grpManhole, "Manhole Storage", "Manhole Invert", Globals.ManholeInvert.Min, Globals.ManholeInvert.Max))
                    {
                        inputError = true;
                        break;
                    }
                    
                    // The manhole is a prism. Volume at elevation E is (E minus invert) times
                    // bottom area, and the loop runs from the invert up to invert plus height.
                    invertElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ManholeInvert);
                    intervalTime = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ManholeHeight);
                    volInterval = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ManholeBottomArea);
                    
                    intervalCalc = invertElv;
                    // Example with invert 100, height 0.25, area 50 and a 0.1 interval: rows
                    // 100.0→0, 100.1→5, 100.2→10. The loop ends at 100.3, and the top row is added
                    // after it.
                    while (intervalCalc <= (invertElv + intervalTime))
                    {
                        elv2 = intervalCalc;
                        // The exact comparison holds only on the first pass, where intervalCalc
                        // was set to invertElv, so the bottom row is 0.
                        if (intervalCalc == invertElv)
                        {
                            Yo = 0;
                        }
                        else
                        {
                            Yo = (intervalCalc - invertElv) * volInterval;
                        }
                        ESGeneration.Rows.Add(new object[] { elv2.ToString("N3"), Yo.ToString("N3") });
                        // Rounding each step to hundredths stops floating error from building up.
                        // Without it, adding 0.1 repeatedly can drift just past the top and drop a
                        // grid row.
                        intervalCalc = Math.Round(intervalCalc + CalculationInterval, 2);
                    }
                    // When the grid misses the top, a final row is added at the exact top. In the
                    // example, 100.25 − 100.2 > 0 adds 100.25→12.5.
                    if (((invertElv + intervalTime) - Math.Round(elv2, 4)) > 0)
                    {
                        ESGeneration.Rows.Add(new object[] { (invertElv + intervalTime).ToString("N3"), (intervalTime * volInterval).ToString("N3") });
                    }
                    // The stored table is a copy, so the component table and the grid's table are
                    // separate objects.
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ComponentElevationAreaTable = ESGeneration.Copy();
                    dgComponentTable.DataContext = ESGeneration;
                    // ComponentVolume is the full-height volume (12.5 in the example). TotalVolume
                    // uses it above the component's top and sums it into the total.
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ComponentVolume = (intervalTime * volInterval);
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].MaximumElevation = (invertElv + intervalTime);
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].MinimumElevation = invertElv;
                    TotalVolume();
                    break;
                
                case "Media Based BMP":
                    // Media storage is the manhole prism scaled by the void ratio. Its invert uses
                    // the ManholeInvert range.
                    if (!IsValid(tempComponent.FacilityBottomArea, grpMediaBMP, "Media Storage", "Bottom Area", Globals.BMPArea.Min, Globals.BMPArea.Max) ||
                        !IsValid(tempComponent.FacilityHeight, grpMediaBMP, "Media Storage", "Media Depth", Globals.BMPDepth.Min, Globals.BMPDepth.Max) ||
                        !IsValid(tempComponent.FacilityInvert, grpMediaBMP, "Media Storage", "Invert Elevation", Globals.ManholeInvert.Min, Globals.ManholeInvert.Max) ||
                        !IsValid(tempComponent.MediaVoidRatio, grpMediaBMP, "Media Storage", "Void Ratio", Globals.VoidRatio.Min, Globals.VoidRatio.Max))
                    {
                        inputError = true;
                        break;
                    }
                    
                    invertElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].FacilityInvert);
                    intervalTime = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].FacilityHeight);
                    volInterval = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].FacilityBottomArea);
                    Yi = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].MediaVoidRatio);
                    
                    intervalCalc = invertElv;
                    while (intervalCalc <= (invertElv + intervalTime))
                    {
                        elv2 = intervalCalc;
                        if (intervalCalc == invertElv)
                        {
                            Yo = 0;
                        }
                        else
                        {
                            // Example with area 100, void ratio 0.4 and depth 0.5 above invert:
                            // 0.5 × 100 × 0.4 = 20 cu ft. A full depth of 2 gives 80.
                            Yo = (intervalCalc - invertElv) * volInterval * Yi;
                        }
                        ESGeneration.Rows.Add(new object[] { elv2.ToString("N3"), Yo.ToString("N3") });
                        intervalCalc = Math.Round(intervalCalc + CalculationInterval, 2);
                    }
                    if ((invertElv + intervalTime - Math.Round(elv2, 4)) > 0)
                    {
                        ESGeneration.Rows.Add(new object[] { (invertElv + intervalTime).ToString("N3"), (intervalTime * volInterval * Yi).ToString("N3") });
                    }
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ComponentElevationAreaTable = ESGeneration.Copy();
                    dgComponentTable.DataContext = ESGeneration;
                    // The media component's full volume is height × area × void ratio, matching
                    // the top row added just above.
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ComponentVolume = (intervalTime * volInterval * Yi);
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].MaximumElevation = (invertElv + intervalTime);
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].MinimumElevation = invertElv;
                    TotalVolume();
                    break;
                
                case "Pipe Storage":
                    // The pipe's inverts, diameter and length must each lie within their Globals
                    // ranges before any geometry is computed.
                    if (!IsValid(tempComponent.PipeInvertIn, grpPipe, "Pipe Storage", "Invert In", Globals.ManholeInvert.Min, Globals.ManholeInvert.Max) ||
                        !IsValid(tempComponent.PipeInvertOut, grpPipe, "Pipe Storage", "Invert Out", Globals.ManholeInvert.Min, Globals.ManholeInvert.Max) ||
                        !IsValid(tempComponent.PipeDiameter, grpPipe, "Pipe Storage", "Pipe Diameter", Globals.PipeDiameterMinMax.Min, Globals.PipeDiameterMinMax.Max) ||
                        !IsValid(tempComponent.PipeLength, grpPipe, "Pipe Storage", "Pipe Length", Globals.PipeLength.Min, Globals.PipeLength.Max))
                    {
                        inputError = true;
                        break;
                    }

                    // The inlet-minus-outlet difference is checked through IsValid's string branch
                    // against 0 to 20. For example, 101 and 100 gives 1 and passes, while 100 and
                    // 101 gives −1 and fails with an "Invert Difference" header.
                    double PipeSlope = Convert.ToDouble(tempComponent.PipeInvertIn) - Convert.ToDouble(tempComponent.PipeInvertOut);
                    if (IsValid(PipeSlope.ToString(), grpPipe, "Pipe Storage", "Invert Difference", 0, 20) == false) 
                     { inputError = true; break; }

                    Cir = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].PipeDiameter);
                    PipeLength = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].PipeLength);
                    // Yi is the slope, the drop over the length. Inverts of 101 and 100 over a
                    // length of 100 give 0.01.
                    Yi = (Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].PipeInvertIn)
                        - Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].PipeInvertOut)) / PipeLength;
                    invertElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].PipeInvertIn);
                    minElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].PipeInvertOut);

                    var tbError = new TextBlock();
                    
                    // When the outlet invert is above the inlet, the header shows a pipe-specific
                    // message and all results for this component and storage are cleared, the same
                    // way the inputError path clears them.
                    if (minElv > invertElv)
                    {
                        tbError.Text = "Error : Pipe invert in must be > invert out!";
                        tbError.Foreground = Brushes.Red;
                        grpPipe.Header = tbError;
                        grpPipe.BorderThickness = new Thickness(2);
                        grpPipe.BorderBrush = Brushes.Red;
                        
                        tempComponent.ComponentVolume = 0;
                        tempComponent.ComponentElevationAreaTable = null;
                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].ElevationStorageVolumeTable = null;
                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].ElevationStorageVolumeTablePresentation = null;
                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].FinalStoragePlot = null;
                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].TotalVolume = null;
                        dgComponentTable.DataContext = null;
                        dgFinalTable.DataContext = null;
                        this.StorageElevationPlot.Series.Clear();
                        this.StorageElevationPlot.Axes.Clear();
                        StorageElevationPlot.InvalidatePlot(true);
                        tb_TotalVolume.Text = "";
                        break;
                    }
                    else
                    {
                        // For valid inverts the header text, colour and border thickness are reset
                        // to the normal pipe look.
                        tbError.Text = "Pipe Storage";
                        tbError.Foreground = Brushes.Black;
                        grpPipe.Header = tbError;
                        grpPipe.BorderThickness = new Thickness(1);
                        grpPipe.BorderBrush = (SolidColorBrush)new BrushConverter().                    ConvertFrom("#FFD5DFE5");
                    }

                    double elvInterval = 0;         // Elevation of the interval on the surface.
                    double startElv = 0;
                    double volumeInterval = 0;
                    double invertIn = invertElv;    // Pipe invert in elevation.
                    double invertOut = minElv;      // Pipe invert out elevation.
                    // diameter holds half of Cir. The segment formulas below use it as the
                    // circle's radius.
                    double diameter = Cir / 2;
                    double y2 = 0;
                    double angle = 0;
                    double segment = 0;
                    double segmentOne = 0;
                    double segmentTwo = 0;
                    double segmentThree = 0;
                    double y3 = 0;
                    
                    // Steps the water surface from the outlet invert up to the inlet crown (invert
                    // in plus Cir). At each step y3 is the depth at the outlet, and volume is
                    // found from the end areas and the midpoint area over the wetted length.
                    for (elvInterval = invertOut; elvInterval <= (invertIn + Cir); elvInterval = Math.Round(elvInterval + CalculationInterval, 2))
                    {
                        y3 = elvInterval - invertOut;
                        elv2 = elvInterval;
                        // startElv is the wetted length, the depth y3 divided by the slope Yi, and
                        // volumeInterval takes the smaller of it and PipeLength. With equal
                        // inverts Yi is zero, so for a positive depth startElv is infinite and
                        // the full pipe length is always used.
                        startElv = y3 / Yi;
                        // At zero depth 0/0 gives NaN. Both comparisons are then false, so
                        // volumeInterval keeps its starting 0 and the first row is 0.
                        if (startElv >= PipeLength)
                        {
                            volumeInterval = PipeLength;
                        }
                        if (startElv < PipeLength)
                        {
                            volumeInterval = startElv;
                        }
                        // Check to see if upper segment (ie, the full circular area)is filled
                        if ((y3 > 0) && (y3 < 0.5 * Cir))
                        {
                            y2 = y3;
                            // Circular segment area at depth h is r²(θ − sinθ)/2 with θ =
                            // 2·acos((r − h)/r). With r = 1 and h = 1, θ = π and the area is π/2,
                            // half the circle.
                            angle = 2 * Math.Acos((diameter - y2) / diameter);
                            segmentOne = Math.Pow(diameter, 2) * (angle - Math.Sin(angle)) / 2;
                        }
                        if ((y3 >= 0.5 * Cir) && (y3 < Cir))
                        {
                            // Above half depth, the empty segment at the top (depth 2r − y3) is
                            // computed and taken off the full circle area.
                            y2 = 2 * diameter - y3;
                            angle = 2 * Math.Acos((diameter - y2) / diameter);
                            segmentOne = Math.PI * Math.Pow(diameter, 2) - Math.Pow(diameter, 2) * (angle - Math.Sin(angle)) / 2;
                        }
                        if (y3 >= Cir)
                        {
                            segmentOne = Math.PI * Math.Pow(diameter, 2);
                        }

                        // If the backwater ends inside the pipe, the far end is dry, so the end
                        // area is zero. Otherwise the depth at the inlet end is y3 − slope ×
                        // length.
                        if (startElv < PipeLength)
                        {
                            segment = 0;
                            segmentThree = 0;
                        }
                        else
                        {
                            segment = y3 - Yi * volumeInterval;
                            // Check to see if upper segment (ie, the full circular area)is filled
                            if ((segment > 0) && (segment < 0.5 * Cir))
                            {
                                y2 = segment;
                                angle = 2 * Math.Acos((diameter - y2) / diameter);
                                segmentThree = Math.Pow(diameter, 2) * (angle - Math.Sin(angle)) / 2;
                            }
                            if ((segment >= 0.5 * Cir) && (segment < Cir))
                            {
                                y2 = 2 * diameter - segment;
                                angle = 2 * Math.Acos((diameter - y2) / diameter);
                                segmentThree = Math.PI * Math.Pow(diameter, 2) - Math.Pow(diameter, 2) * (angle - Math.Sin(angle)) / 2;
                            }
                            if (segment >= Cir)
                            {
                                segmentThree = Math.PI * Math.Pow(diameter, 2);
                            }
                        }
                        // Compute the area of the midpoint
                        segment = y3 - Yi * (volumeInterval / 2);
                        // Check to see if upper segment (ie, the full circular area)is filled
                        if ((segment > 0) && (segment < 0.5 * Cir))
                        {
                            // The midpoint depth is y3 minus the slope times half the wetted
                            // length. Its area gets weight 4 in the sum below.
                            y2 = segment;
                            angle = 2 * Math.Acos((diameter - y2) / diameter);
                            segmentTwo = Math.Pow(diameter, 2) * (angle - Math.Sin(angle)) / 2;
                        }
                        if ((segment >= 0.5 * Cir) && (segment < Cir))
                        {
                            y2 = 2 * diameter - segment;
                            angle = 2 * Math.Acos((diameter - y2) / diameter);
                            segmentTwo = Math.PI * Math.Pow(diameter, 2) - Math.Pow(diameter, 2) * (angle - Math.Sin(angle)) / 2;
                        }
                        if (segment >= Cir)
                        {
                            segmentTwo = Math.PI * Math.Pow(diameter, 2);
                        }
                        // Simpson's rule over the wetted length: (A_outlet + 4·A_mid + A_end) × L
                        // / 6. With areas 0.4, 0.1 and 0 over 50 ft this gives (0.4 + 0.4 + 0) ×
                        // 50 / 6 ≈ 6.667 cu ft.
                        Af = (segmentOne + 4 * segmentTwo + segmentThree) * volumeInterval / 6;
                        ESGeneration.Rows.Add(new object[] { elvInterval.ToString("N3"), Af.ToString("N3") });
                    }
                    // If the last grid elevation falls short of the inlet crown, a row for the
                    // full pipe is added: length × π × r².
                    if ((invertIn + Cir - Math.Round(elv2, 4)) > 0)
                    {
                        // The table (dt) contains 2 columns
                        ESGeneration.Rows.Add(new object[] { (invertIn + Cir).ToString("N3"), (PipeLength * Math.PI * Math.Pow(diameter, 2)).ToString("N3") });
                    }
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ComponentElevationAreaTable = ESGeneration.Copy();
                    dgComponentTable.DataContext = ESGeneration;
                    // The full pipe volume, the inlet crown and the outlet invert become the
                    // component's total and its elevation range for TotalVolume.
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].ComponentVolume = (PipeLength * Math.PI * Math.Pow(diameter, 2));
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].MaximumElevation = (invertIn + Cir);
                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[i].MinimumElevation = invertOut;
                    TotalVolume();
                    break;

                // Contour Area Method and Manual Curve Entry reach this case. Their component
                // table comes from ComputeManualEntryTable or ComputeManualVolumeTable, so only
                // the totals are rebuilt here.
                default:
                    TotalVolume();
                    break;
            }

            // On invalid input the component's volume and table and the storage's final table,
            // presentation table, plot image and total text are all cleared, so results from
            // earlier valid input no longer show.
            if (inputError)
            {
                tempComponent.ComponentVolume = 0;
                tempComponent.ComponentElevationAreaTable = null;
                SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].ElevationStorageVolumeTable = null;
                SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].ElevationStorageVolumeTablePresentation = null;
                SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].FinalStoragePlot = null;
                SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].TotalVolume = null;
                dgComponentTable.DataContext = null;
                dgFinalTable.DataContext = null;
                this.StorageElevationPlot.Series.Clear();
                this.StorageElevationPlot.Axes.Clear();
                StorageElevationPlot.InvalidatePlot(true);
                tb_TotalVolume.Text = "";
            }
        }

        /// <summary>
        /// Merges all components of the selected storage into one elevation/volume curve. It sums
        /// ComponentVolume for the total, then sets up a grid from the lowest component minimum to
        /// the highest maximum. For each component it looks up the volume at every grid elevation
        /// and adds it into column 1, keeping that component's own value in a further column. It
        /// ends by storing the tables, drawing the plot and saving a PNG.
        /// </summary>
        private void TotalVolume()
        {
            ElevationStorageClass tempESC = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex];
            
            double finalStorageVolume = 0;
            
            // Sum the values in the second column of each row into a label for what seems to be total storage volume. The volume column is being populated in the Compute_ES method.
            for (int tablenumber = 0; tablenumber <= (LbListofES.Items.Count-1); tablenumber++)
            {
                // The loop bound comes from LbListofES.Items.Count, so the list box must be bound
                // to this storage's component list when TotalVolume runs.
                finalStorageVolume += tempESC.StorageComponents[tablenumber].ComponentVolume;
            }
            // The total is stored on the storage as an N3 string, even when it is 0.
            tempESC.TotalVolume = (finalStorageVolume).ToString("N3");
            
            // A zero total hides the text block rather than showing "0.000".
            if (finalStorageVolume > 0)
            {
                tb_TotalVolume.Text = "Total Volume = " + String.Format("{0:N3}", finalStorageVolume) + " cubic feet";
                this.tb_TotalVolume.Visibility = Visibility.Visible;
            }
            else
            {
                tb_TotalVolume.Visibility = Visibility.Hidden;
            }
            
            // Build the final storage vs. elevation table and plot.
            double minElevation = 500000000000000;
            double maxElevation = 0;
            
            // Finds the grid range. Table-driven components with an empty input table and a
            // minimum of 0 are left out of the minimum. For example, a manhole at 100 plus an
            // empty contour component keeps the minimum at 100 rather than 0.
            for (int x = 0; x < tempESC.StorageComponents.Count; x++)
            {
                if (tempESC.StorageComponents[x].MinimumElevation < minElevation)
                {
                    if (tempESC.StorageComponents[x].MinimumElevation == 0 && tempESC.StorageComponents[x].StorageType == "Contour Area Method" && tempESC.StorageComponents[x].ManualElevationAreaTable.Rows.Count < 1)
                    {
                        //Don't set minElevation
                    }
                    else
                        if (tempESC.StorageComponents[x].MinimumElevation == 0 && tempESC.StorageComponents[x].StorageType == "Manual Curve Entry" && tempESC.StorageComponents[x].ManualVolumeTable.Rows.Count < 1)
                    {
                        //Don't set minElevation
                    }
                    else
                    {
                        minElevation = tempESC.StorageComponents[x].MinimumElevation;
                    }
                }
                // The maximum starts at 0, so components whose maximum is still 0 do not raise it.
                if (tempESC.StorageComponents[x].MaximumElevation > maxElevation)
                {
                    maxElevation = tempESC.StorageComponents[x].MaximumElevation;
                }
            }

            // A span over 200 ft asks whether to go on. Answering No clears the tables, plot and
            // total text and returns before any final table is stored.
            if (maxElevation - minElevation > 200 )
            {
                MessageBoxResult continueCalculation = MessageBox.Show("The total elevation change from the lowest elevation to the highest elevation in the elevation/storage curve exceeds 200.0 feet. Exceeding this value can cause " +
                    "long run times or stability issues.  Do you want to continue?", "Continue Calculations?", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (continueCalculation == MessageBoxResult.Yes)
                {
                    ;
                }
                else
                {
                    if (continueCalculation == MessageBoxResult.No)
                    {
                        
                        dgComponentTable.DataContext = null;
                        dgFinalTable.DataContext = null;
                        this.StorageElevationPlot.Series.Clear();
                        this.StorageElevationPlot.Axes.Clear();
                        StorageElevationPlot.InvalidatePlot(true);
                        tb_TotalVolume.Text = "";
                        return;
                    }
                }

            }

            DataTable ESGeneration;

            ESGeneration = new DataTable();
            ESGeneration.TableName = "TotalVolumeGeneration";
            ESGeneration.Columns.Add("Elevation (feet)", typeof(double));
            ESGeneration.Columns.Add("FinalVolume (cu. ft.)", typeof(double));
            ESGeneration.Columns[0].ColumnName = "Elevation";
            ESGeneration.Columns[1].ColumnName = "Volume";

            double Y2 = 0;
            double Yo = 0;

            // One column is added per component after Elevation and Volume, named Volume2, Volume3
            // and so on. Column x+2 holds component x.
            for (int x = 2; x < tempESC.StorageComponents.Count + 2; x++)
            {
                //This simply adds another column to the ESGeneration datatable.
                ESGeneration.Columns.Add("CVolume" + x.ToString() + "(cu. ft.)", typeof(double));    //Current Volume for the component (i.e. manhole storage)
                ESGeneration.Columns[x].ColumnName = "Volume" + x.ToString();
            }

            // Columns.Count − 2 equals the component count, so there is one pass per component.
            // The first pass creates the grid rows and later passes fill the same rows by index.
            // This works because every pass uses the same minimum, maximum and step.
            for (int x = 0; x < ESGeneration.Columns.Count - 2; x++)
            {
                int index = 0;
                for (double elevationInterval = minElevation; elevationInterval <= maxElevation; elevationInterval = Math.Round(elevationInterval + CalculationInterval, 2))
                {
                    if (x == 0)
                    {
                        ESGeneration.Rows.Add(new object[] { elevationInterval, 0d });
                    }
                    Yo = 0;
                    // A component without a table, which happens after an input error, ends the
                    // whole method. The final table, plot and PNG from the previous run stay on
                    // the storage.
                    if (tempESC.StorageComponents[x].ComponentElevationAreaTable == null)
					{
						return;
					}
                    // For each pair of neighbouring rows the checks run in order and the last one
                    // that holds wins. Below the minimum gives 0, strictly between two rows
                    // interpolates, above the maximum gives the full volume, and an exact row
                    // match takes that row. For rows 100.1→5 and 100.2→10, grid 100.15 gives 7.5.
                    for (int y = 1; y < tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows.Count; y++)
                    {
                        if (elevationInterval < tempESC.StorageComponents[x].MinimumElevation)
                        {
                            Yo = 0;
                        }
                        if ((Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y - 1].ItemArray[0]) < elevationInterval) && (Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[0]) > elevationInterval))
                        {
                            Yo = (linear(elevationInterval, Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y - 1].ItemArray[0]),//interpolate in the Y direction
                                Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[0]), Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y - 1].ItemArray[1]),
                                Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[1])));
                        }
                        if (elevationInterval > tempESC.StorageComponents[x].MaximumElevation)
                        {
                            Yo = tempESC.StorageComponents[x].ComponentVolume;  //This restricts the volume to only adding up to where the monolith falls back into the ground based on the input invert of the monolith.
                        }
                        // The exact match compares the rounded grid value with the parsed N3 text,
                        // so it works when table elevations sit on the same hundredths as the
                        // grid.
                        if (elevationInterval == Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[0]))
                        {
                            Yo = Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[1]);
                        }
                    }

                    // Column 1 collects the running total across components, while column x+2
                    // keeps this component's own value at the same elevation.
                    ESGeneration.Rows[index][1] = Convert.ToDouble(ESGeneration.Rows[index][1]) + Yo; //Set the current cell to existing plus (Yo).
                    ESGeneration.Rows[index][x + 2] = Yo;
                    index++;
                    // Y2 keeps the last grid elevation so the next check can tell whether the grid
                    // stopped short of maxElevation.
                    Y2 = elevationInterval;
                }

                // When the grid misses maxElevation, the volume at that exact elevation is found
                // the same way. After the loop, index equals the number of grid rows, which is the
                // position of the extra row that the first component adds.
                if ((maxElevation - Math.Round(Y2, 4)) > 0)
                {
                    for (int y = 1; y < tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows.Count; y++)
                    {
                        if (maxElevation < tempESC.StorageComponents[x].MinimumElevation)
                        {
                            Yo = 0;
                        }
                        if ((Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y - 1].ItemArray[0]) < maxElevation) && (Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[0]) > maxElevation))
                        {
                            //"Interpolated values
                            Yo = (linear(maxElevation, Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y - 1].ItemArray[0]),//Interpolate in the y direction
                                Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[0]), Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y - 1].ItemArray[1]),
                                Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[1])));
                        }
                        if (maxElevation > tempESC.StorageComponents[x].MaximumElevation)
                        {
                            Yo = tempESC.StorageComponents[x].ComponentVolume;  //This sets it equal to the finished row below.
                        }
                        if (maxElevation == Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[0]))
                        {
                            Yo = Convert.ToDouble(tempESC.StorageComponents[x].ComponentElevationAreaTable.Rows[y].ItemArray[1]);
                        }
                        //'Exact matches
                    }
                    //Add the last row of the table to the Total volume
                    if (x == 0)
                    {
                        // The first component appends the extra top row. Later components only add
                        // their volume to that row's total.
                        ESGeneration.Rows.Add(new object[] { maxElevation.ToString("N3"), Yo.ToString("N3") });
                    }
                    else
                    {
                        ESGeneration.Rows[index][1] = Convert.ToDouble(ESGeneration.Rows[index][1]) + Yo;
                    }
                }
            }

            //Now create a filtered version of the dt to grab columns from the dt and add into the consolidated dt
            DataTable finaltable;

            finaltable = new DataTable();
            finaltable.TableName = "TotalVolumeGeneration";
            finaltable.Columns.Add("Elevation (feet)", typeof(string));
            finaltable.Columns.Add("FinalVolume (cu. ft.)", typeof(string));
            finaltable.Columns[0].ColumnName = "Elevation";
            finaltable.Columns[1].ColumnName = "Volume";

            // Builds the presentation copy with both columns as N3 strings for display. The
            // numeric ESGeneration is kept for calculations.
            for (int i = 0; i < ESGeneration.Rows.Count; i++)
            {
                finaltable.Rows.Add(new object[] { Convert.ToDouble(ESGeneration.Rows[i][0]).ToString("N3"), Convert.ToDouble(ESGeneration.Rows[i][1]).ToString("N3") });
            }

            // The numeric table and the display table are both stored on the storage object. The
            // display table is also bound to the final grid.
            tempESC.ElevationStorageVolumeTable = ESGeneration;
            tempESC.ElevationStorageVolumeTablePresentation = finaltable;

            dgFinalTable.DataContext = finaltable;

            PlotStorageElevationGraph(StorageElevationPlot, ESGeneration);
            StorageElevationPlot.InvalidatePlot(true);

            // The plot is rendered at 526×270 on white, and the bitmap is passed to
            // SQ2GlobalMethods.ReturnBase64String. The result is stored in FinalStoragePlot.
            var gd = new OxyPlot.Wpf.PngExporter { Width = 526, Height = 270, Background = OxyColors.White };
            tempESC.FinalStoragePlot = SQ2GlobalMethods.ReturnBase64String(gd.ExportToBitmap(StorageElevationPlot));
        }

                
        /// <summary>
        /// Rebuilds the given plot model as one line series, with volume on the horizontal axis and
        /// elevation on the vertical axis. Rows with a DBNull in either column are skipped. The
        /// caller must call InvalidatePlot to redraw.
        /// </summary>
        public void PlotStorageElevationGraph(PlotModel tmpPlotModel, DataTable Ordinates)
        {
            tmpPlotModel.Series.Clear();
            tmpPlotModel.IsLegendVisible = false;
            tmpPlotModel.Axes.Clear();
            tmpPlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Title = "Elevation (ft)" });
            tmpPlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Storage (cubic ft.)" });
            tmpPlotModel.Series.Clear();
            var CVOLseries = new LineSeries { StrokeThickness = 1, MarkerSize = 2, Title = "Final Storage Elevation" };
            

            for (var i = 0; i < Ordinates.Rows.Count; i++)
            {
                if (Ordinates.Rows[i][0] != DBNull.Value && Ordinates.Rows[i][1] != DBNull.Value)
                {
                    // The point is built as (volume, elevation), so column 1 goes to x and column
                    // 0 goes to y.
                    CVOLseries.Points.Add(new DataPoint(Convert.ToDouble(Ordinates.Rows[i][1]), Convert.ToDouble(Ordinates.Rows[i][0])));
                }
            }
            
            tmpPlotModel.Series.Add(CVOLseries);
        }

        /// <summary>
        /// Straight-line interpolation of y at x between (x0, y0) and (x1, y1). For x = 100.15
        /// between (100.1, 5) and (100.2, 10) it returns 7.5. Two equal elevations would divide by
        /// zero, so the average of y0 and y1 is returned instead.
        /// </summary>
        public static double linear(double x, double x0, double x1, double y0, double y1)
        {
            if (x1 - x0 == 0)
            {
                return (y0 + y1) / 2;
            }
            else
            {
                return y0 + (x - x0) * (y1 - y0) / (x1 - x0); }
        }
        
        /// <summary>
        /// A binding that pushes an edited value into a component marks the project as changed and
        /// recomputes that component.
        /// </summary>
        void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute_ES();
        }

        /// <summary>
        /// Pressing Enter recomputes. The key is marked handled so it goes no further.
        /// </summary>
        void Event_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Compute_ES();
                e.Handled = true;
            }
        }

        // Allow only digits and a single decimal point.
        static bool IsTextAllowed(string text, string totaltext)
        {
            // Split on '.' gives two parts only when the current text already holds exactly one
            // period. A second period is refused, so "12.5" cannot take another ".".
            if ((totaltext.Split(new char[] { '.' }).Length == 2) && (text == "."))     //Don't allow a period for a block if the text contains a period already
            {
                return false;
            }
            else
            {
                // Any character other than a digit or a period is refused, so a minus sign cannot
                // be typed through this check.
                Regex regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
                return !regex.IsMatch(text);
            }
        }

        /// <summary>
        /// Filters typed characters for text boxes and combo boxes. The control's current Text is
        /// read by reflection and passed to IsTextAllowed along with the new input. For any other
        /// sender the current text is treated as empty.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String texttotest = "";
            if (sender is ComboBox || sender is TextBox)
            {
                // Type.GetType with the sender's assembly-qualified name returns the sender's own
                // type, and its Text property is then read.
                var value = Type.GetType(sender.GetType().AssemblyQualifiedName, false, true).GetProperty("Text").GetValue(sender, null);
                if (value != null)
                {
                    texttotest = value.ToString();
                }
            }
            e.Handled = !IsTextAllowed(e.Text, texttotest);
        }
        
		private void dgvElevationStorage_KeyUp(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Checks and prepares the selected table-driven component, then calls Compute_ES. Every
        /// cell of the input table must hold a number. An empty or non-numeric cell clears the plot
        /// and returns. The first row's elevation becomes the minimum and the last row's the
        /// maximum, so rows must be entered in rising elevation.
        /// </summary>
        public void ComputeVolume()
        {
            if (LbListofES.SelectedIndex < 0)
            {
                return;
            }

            // isEmpty stays true for a table with no rows. The table builder is then skipped, but
            // Compute_ES still runs at the end.
            bool isEmpty = true;
            
            // If somehow one of these two menus ends up empty, stop the method.
            if (SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].StorageType == "Contour Area Method")
            {
                for (int i = 0; i < SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows.Count; i++)
                {
                    for (int j = 0; j < SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Columns.Count; j++)
                    {
                        if (SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i][j] != DBNull.Value)
                        {
                            double d;
                            if (double.TryParse(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i][j].ToString(), out d))
                            {
                                if (i == 0)
                                {
                                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].MinimumElevation = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[0][0]);
                                }

                                if (i == SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows.Count - 1)
                                {
                                    SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].MaximumElevation = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i][0]);
                                }

                                isEmpty = false;
                            }
                            else
                            {
                                // A cell that does not parse stops the method before Compute_ES,
                                // so the component's earlier computed table stays as it was.
                                this.StorageElevationPlot.Series.Clear();
                                this.StorageElevationPlot.Axes.Clear();
                                StorageElevationPlot.InvalidatePlot(true);
                                return;
                            }
                        }
                        else
                        {
                            this.StorageElevationPlot.Series.Clear();
                            this.StorageElevationPlot.Axes.Clear();
                            StorageElevationPlot.InvalidatePlot(true);
                            return;
                        }
                    }
                }
                // The contour table is built only if at least one cell was read.
                if(isEmpty == false)
                { 
                    ComputeManualEntryTable();
                }
            }
            else
            {
                if (SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].StorageType == "Manual Curve Entry")
                {
                    // Manual curve entry uses the same cell checks on ManualVolumeTable, whose
                    // columns are elevation and volume.
                    DataTable ESManualCurveEntryTable = SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable;

                    for (int i = 0; i < ESManualCurveEntryTable.Rows.Count; i++)
                    { 
                        for (int j = 0; j < ESManualCurveEntryTable.Columns.Count; j++)
                        {
                            if (ESManualCurveEntryTable.Rows[i][j] != DBNull.Value)
                            {
                                double d;
                                if (double.TryParse(ESManualCurveEntryTable.Rows[i][j].ToString(), out d))
                                {
                                
                                    if (i == 0)
                                    {
                                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].MinimumElevation = Convert.ToDouble(ESManualCurveEntryTable.Rows[0][0]);
                                    }

                                    if (i == ESManualCurveEntryTable.Rows.Count - 1)
                                    {
                                        SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].MaximumElevation = Convert.ToDouble(ESManualCurveEntryTable.Rows[i][0]);
                                    }

                                    isEmpty = false;
                                }
                                else
                                {
                                    this.StorageElevationPlot.Series.Clear();
                                    this.StorageElevationPlot.Axes.Clear();
                                    StorageElevationPlot.InvalidatePlot(true);
                                    return;
                                }
                            }
                            else
                            {
                                this.StorageElevationPlot.Series.Clear();
                                this.StorageElevationPlot.Axes.Clear();
                                StorageElevationPlot.InvalidatePlot(true);
                                return;
                            }
                        }
                    }
                    if (isEmpty == false)
                    {
                        ComputeManualVolumeTable();
                    }
                }
            }
            // For the geometric types this is the only step. For the table types it runs
            // TotalVolume through Compute_ES's default case.
            Compute_ES();
        }

        /// <summary>
        /// Turns the contour elevation/area table into cumulative volumes, V_i = V_{i−1} + (A_i +
        /// A_{i−1})/2 × (E_i − E_{i−1}), rounded to 5 places. Rows 100→1000, 101→2000, 102→4000
        /// give 0, 1500 and 4500. The curve is then resampled at CalculationInterval with linear
        /// interpolation.
        /// </summary>
        private void ComputeManualEntryTable()
        { 
            //selected the table manual curve entry button clicked Or prepopulated
            
            // Reset the computed manual entry data, then rebuild each time for new values.
            SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Clear();


            // The first contour row starts the cumulative curve at zero volume.
            SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Add(new object[] {SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[0][0],0d});

            for (int i = 1; i < SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows.Count; i++)
            {
                SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Add(new object[] { Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i][0]).ToString("N3"), Math.Round(Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[i - 1][1]) + (Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i][1]) + Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i - 1][1])) * (Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i][0]) - Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualElevationAreaTable.Rows[i - 1][0])) / 2,5) });
            }
            
            // The last cumulative value (4500 in the example) becomes the component's total
            // volume.
            SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentVolume = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Count - 1][1]);

            double invertElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[0][0]);
            double maxElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Count-1][0]);
            double Y = 0;

            // A span over 200 ft asks whether to continue. Answering No clears the tables, plot
            // and total text and keeps the unsampled cumulative table.
            if (maxElv - invertElv > 200)
            {
                MessageBoxResult continueCalculation = MessageBox.Show("The total elevation change from the lowest elevation to the highest elevation in the table exceeds 200.0 feet. Exceeding this value can cause " +
                    "long run times or stability issues.  Do you want to continue?", "Continue Calculations?", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (continueCalculation == MessageBoxResult.Yes)
                {
                    ;
                }
                else
                {
                    if (continueCalculation == MessageBoxResult.No)
                    {
                        
                        dgComponentTable.DataContext = null;
                        dgFinalTable.DataContext = null;
                        this.StorageElevationPlot.Series.Clear();
                        this.StorageElevationPlot.Axes.Clear();
                        StorageElevationPlot.InvalidatePlot(true);
                        tb_TotalVolume.Text = "";
                        return;
                    }
                }

            }

            DataTable ESGeneration;

            ESGeneration = new DataTable();
            ESGeneration.TableName = "ESGeneration";
            ESGeneration.Columns.Add("Elevation (feet)", typeof(string));
            ESGeneration.Columns.Add("Volume (cu. ft.)", typeof(string));
            ESGeneration.Columns[0].ColumnName = "Elevation";
            ESGeneration.Columns[1].ColumnName = "Volume";


            // Resamples the cumulative curve on the grid. The last segment that contains the
            // elevation supplies Y, and Y is not reset between steps. In the example, 100.5 gives
            // 750.
            for (double incElev = invertElv; incElev <= maxElv; incElev = Math.Round(incElev + CalculationInterval, 2))
            {
                for (int j = 1; j < SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Count; j++)
                {
                                    //Interpolate in the y direction
                    if ((incElev >= Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[j - 1][0])) &&
                        (incElev <= Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[j][0])))
                    {
                        Y = linear(incElev, Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[j - 1][0]), //Interpolate in the y direction
                            Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[j][0])
                            , Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[j - 1][1])
                            , Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[j][1]));
                    }
                }
                ESGeneration.Rows.Add(new object[] { incElev.ToString("N3"), Y.ToString("N3") });
            }

            //Save the generated table as the 0 Position
            SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable = ESGeneration.Copy();

            //Print the datatable
            dgComponentTable.DataContext = ESGeneration;
        }

        /// <summary>
        /// Copies the manual elevation/volume pairs, rounding volumes to 5 places, and takes the
        /// last volume as the component total. The pairs are then resampled from MinimumElevation
        /// to MaximumElevation, which ComputeVolume set from the first and last rows. Rows 100→0
        /// and 101→500 give 250 at 100.5.
        /// </summary>
        private void ComputeManualVolumeTable()
        {
            //selected the table manual curve entry button clicked Or prepopulated
            
            // Reset the computed manual entry data, then rebuild each time for new values.
            SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Clear();

            for (int i = 0; i < SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows.Count; i++)
            {
                SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Add(new object[] {Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[i][0]).ToString("N3"), Math.Round(Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[i][1]),5) });
            }
            
            SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentVolume = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows[SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable.Rows.Count - 1][1]);

            double invertElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].MinimumElevation);
            double maxElv = Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].MaximumElevation);
            double Y = 0;

            // Same 200 ft warning as the contour builder. Answering No clears the display before
            // any resampled table is stored.
            if (maxElv - invertElv > 200)
            {
                MessageBoxResult continueCalculation = MessageBox.Show("The total elevation change from the lowest elevation to the highest elevation in the table exceeds 200.0 feet. Exceeding this value can cause " +
                    "long run times or stability issues.  Do you want to continue?", "Continue Calculations?", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (continueCalculation == MessageBoxResult.Yes)
                {
                    ;
                }
                else
                {
                    if (continueCalculation == MessageBoxResult.No)
                    {
                        
                        dgComponentTable.DataContext = null;
                        dgFinalTable.DataContext = null;
                        this.StorageElevationPlot.Series.Clear();
                        this.StorageElevationPlot.Axes.Clear();
                        StorageElevationPlot.InvalidatePlot(true);
                        tb_TotalVolume.Text = "";
                        return;
                    }
                }

            }

            DataTable ESGeneration;

            ESGeneration = new DataTable();
            ESGeneration.TableName = "ESGeneration";
            ESGeneration.Columns.Add("Elevation (feet)", typeof(string));
            ESGeneration.Columns.Add("Volume (cu. ft.)", typeof(string));
            ESGeneration.Columns[0].ColumnName = "Elevation";
            ESGeneration.Columns[1].ColumnName = "Volume";


            // Interpolation reads ManualVolumeTable directly, not the copy made above. When
            // segments share an endpoint, the last matching segment wins.
            for (double incElev = invertElv; incElev <= maxElv; incElev = Math.Round(incElev + CalculationInterval, 2))
            {
                for (int j = 1; j < SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows.Count; j++)
                {
                    //Interpolate in the y direction
                    if ((incElev >= Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[j - 1][0])) &&
                        (incElev <= Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[j][0])))
                    {
                        Y = linear(incElev, Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[j - 1][0]), //Interpolate in the y direction
                            Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[j][0])
                            , Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[j - 1][1])
                            , Convert.ToDouble(SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ManualVolumeTable.Rows[j][1]));
                    } 
                }
                ESGeneration.Rows.Add(new object[] { incElev.ToString("N3"), Y.ToString("N3") });
            }
            
            //Save the generated table as the 0 Position
            SQ2.UserProject.ListofElevationStorages[listvElevationStorage.SelectedIndex].StorageComponents[LbListofES.SelectedIndex].ComponentElevationAreaTable = ESGeneration.Copy();

            //Print the datatable
            dgComponentTable.DataContext = ESGeneration;
        }
        
        /// <summary>
        /// When a row other than the grid's last item finishes editing and it is the
        /// second-to-last, focus moves to the first cell of the last item and the component is
        /// recomputed.
        /// </summary>
        private void dgvElevationStorage_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;

            if (dataGrid.Items.IndexOf(dataGrid.CurrentItem) == dataGrid.Items.Count - 2)
            {
                dataGrid.SelectedCells.Clear();
                DataGridCellInfo dataGridCellInfo = new DataGridCellInfo(dataGrid.Items[dataGrid.Items.Count - 1], dataGrid.Columns[0]);
                dataGrid.SelectedCells.Add(dataGridCellInfo);
                dataGrid.CurrentCell = dataGridCellInfo;
                ComputeVolume();
            }
        }

        /// <summary>
        /// Enter or Tab in the contour grid recomputes the selected component.
        /// </summary>
        private void sfdgvElevationStorage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                ComputeVolume();
            }
        }
        /// <summary>
        /// Leaving an edited cell recomputes the selected component.
        /// </summary>
        private void sfdgvElevationStorage_CurrentCellEndEdit(object sender, Syncfusion.UI.Xaml.Grid.CurrentCellEndEditEventArgs e)
        {
            ComputeVolume();
        }

        /// <summary>
        /// Deleting a row recomputes the selected component, so its volume no longer includes the
        /// deleted row.
        /// </summary>
        private void sfdgvElevationStorage_RecordDeleted(object sender, Syncfusion.UI.Xaml.Grid.RecordDeletedEventArgs e)
        {
            ComputeVolume();
        }

        /// <summary>
        /// Moving a storage up uses RemoveAt then Insert. That raises Remove then Add, so
        /// OnCollectionChanged marks the project changed and the handler is dropped and added
        /// again. The moved item stays selected, so index 2 becomes 1.
        /// </summary>
        void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int currentIndex = listvElevationStorage.SelectedIndex;
            if (currentIndex > 0)
            {
                ElevationStorageClass ESClass = SQ2.UserProject.ListofElevationStorages[currentIndex];
                SQ2.UserProject.ListofElevationStorages.RemoveAt(currentIndex);
                SQ2.UserProject.ListofElevationStorages.Insert(currentIndex - 1, ESClass);
                listvElevationStorage.SelectedIndex = currentIndex - 1;
            }
        }
        
        void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int currentIndex = listvElevationStorage.SelectedIndex;
            // A move down needs a next item. With three storages, index 2 cannot move.
            if (currentIndex >= 0 && currentIndex + 1 < SQ2.UserProject.ListofElevationStorages.Count)
            {
                ElevationStorageClass ESClass = SQ2.UserProject.ListofElevationStorages[currentIndex];
                SQ2.UserProject.ListofElevationStorages.RemoveAt(currentIndex);
                SQ2.UserProject.ListofElevationStorages.Insert(currentIndex + 1, ESClass);
                listvElevationStorage.SelectedIndex = currentIndex + 1;
            }
        }
        
        /// <summary>
        /// The selected component is recomputed once more as the window closes, then the owner
        /// window, if there is one, is activated.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ComputeVolume();

            Window HydFac = (Window)sender;

            if (HydFac.Owner != null)
            {
                HydFac.Owner.Activate();
            }
        }

        private void listvVolumeEstimation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComputeEstimatedVolume();
        }
        
        /// <summary>
        /// Adds a volume estimate whose Type is the clicked menu header. ComputeEstimatedVolume
        /// branches on this exact text. Only "NRCS TR-55" gets a default, the "Type II" storm
        /// distribution.
        /// </summary>
        void buttonAddVolumeEstimation_Click(object sender, RoutedEventArgs e)
        {
            String Temp = ((System.Windows.Controls.MenuItem)sender).Header.ToString();
            VolumeEstimationClass volumeEstimation = new VolumeEstimationClass();
            volumeEstimation.Type = Temp;
                        
            switch (Temp)
            {
                case "Natural Storage Loss":

                    break;
                case "General Equation":

                    break;
                case "Rational Method":

                    break;
                case "Baker Method":

                    break;
                case "Abt and Grigg":

                    break;
                case "Wycoff and Singh":

                    break;
                case "NRCS TR-55":
                    volumeEstimation.StormDistributionType = "Type II";
                    break;
                default:

                    break;
            }
            
            if (SQ2.UserProject.ListofVolumeEstimations != null)
            {
                volumeEstimation.Name = "Volume Estimate #" + (SQ2.UserProject.ListofVolumeEstimations.Count+1).ToString();
            }
            // The name is count plus one, so three estimates give "Volume Estimate #4". Selecting
            // the new item recomputes, which returns early until both hydrographs are chosen.
            SQ2.UserProject.ListofVolumeEstimations.Add(volumeEstimation);
            listvVolumeEstimation.SelectedIndex = SQ2.UserProject.ListofVolumeEstimations.Count-1;
        }

        /// <summary>
        /// Deletes the selected estimate after confirmation, then selects the first remaining one,
        /// which recomputes its value.
        /// </summary>
        void buttonRemoveVolumeEstimation_Click(object sender, RoutedEventArgs e)
        {
            if (listvVolumeEstimation.SelectedIndex >= 0)
            {
                if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
                int deletedIndex = listvVolumeEstimation.SelectedIndex;
                SQ2.UserProject.ListofVolumeEstimations.Remove(SQ2.UserProject.ListofVolumeEstimations[deletedIndex]);

                if (listvVolumeEstimation.Items.Count > 0)
                {
                    listvVolumeEstimation.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Reorders by RemoveAt then Insert, keeping the moved estimate selected at its new index.
        /// </summary>
        void VolumeEstimation_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int currentIndex = listvVolumeEstimation.SelectedIndex;
            if (currentIndex > 0)
            {
                VolumeEstimationClass selectedEstimation = SQ2.UserProject.ListofVolumeEstimations[currentIndex];
                SQ2.UserProject.ListofVolumeEstimations.RemoveAt(currentIndex);
                SQ2.UserProject.ListofVolumeEstimations.Insert(currentIndex - 1, selectedEstimation);
                this.listvVolumeEstimation.SelectedIndex = currentIndex - 1;
            }
        }

        void VolumeEstimation_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int currentIndex = listvVolumeEstimation.SelectedIndex;
            if (currentIndex >= 0 && currentIndex + 1 < SQ2.UserProject.ListofVolumeEstimations.Count)
            {
                VolumeEstimationClass selectedEstimation = SQ2.UserProject.ListofVolumeEstimations[currentIndex];
                SQ2.UserProject.ListofVolumeEstimations.RemoveAt(currentIndex);
                SQ2.UserProject.ListofVolumeEstimations.Insert(currentIndex + 1, selectedEstimation);
                this.listvVolumeEstimation.SelectedIndex = currentIndex + 1;
            }
        }

        /// <summary>
        /// Appends a copy of the selected estimate with "-Copy" added to the name and selects it.
        /// </summary>
        private void btnVolumeEstimation_Copy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (listvVolumeEstimation.SelectedIndex > -1)
            {
                VolumeEstimationClass copyVolumeEstimation;
                copyVolumeEstimation = SQ2.UserProject.ListofVolumeEstimations[listvVolumeEstimation.SelectedIndex].Copy();
                copyVolumeEstimation.Name += "-Copy";
                SQ2.UserProject.ListofVolumeEstimations.Add(copyVolumeEstimation);
                listvVolumeEstimation.SelectedItem = copyVolumeEstimation;
            }
        }

        private void Event_SourceUpdated_Volume(object sender, DataTransferEventArgs e)
        {
            ComputeEstimatedVolume();
        }

        /// <summary>
        /// Computes a storage volume in cubic feet from the hydrographs chosen in the two combo
        /// boxes and stores it as an N3 string. The estimate's own hydrograph properties are only
        /// checked for null. peakRatio is pre peak over post peak and peakTimeRatio is pre peak
        /// time over post peak time. A zero post peak or post peak time makes the ratios infinite
        /// or NaN.
        /// </summary>
        public void ComputeEstimatedVolume()
        {
            if (listvVolumeEstimation.SelectedIndex < 0)
            {
                return;
            }
            
            VolumeEstimationClass VEC = SQ2.UserProject.ListofVolumeEstimations[listvVolumeEstimation.SelectedIndex];
            string VECType = SQ2.UserProject.ListofVolumeEstimations[listvVolumeEstimation.SelectedIndex].Type;
            
            if (VEC.PostdevelopmentHydrograph == null || VEC.PredevelopmentHydrograph == null)
            {
                return;
            }

            if (comboPreDevHydrograph.SelectedItem == null || comboPostDevHydrograph.SelectedItem == null)
            {
                return;
            }

            GlobalHydrograph PreHydroGraph;
            GlobalHydrograph PostHydroGraph;
            double peakRatio;
            double peakTimeRatio;
            PreHydroGraph = (GlobalHydrograph)comboPreDevHydrograph.SelectedItem; //The hydrograph object is stored
            PostHydroGraph = (GlobalHydrograph)comboPostDevHydrograph.SelectedItem;     //The hydrograph object is stored

            // For example, a pre peak of 5 and a post peak of 10 give peakRatio 0.5.
            peakRatio = PreHydroGraph.Peak / PostHydroGraph.Peak;
            peakTimeRatio = PreHydroGraph.PeakTime / PostHydroGraph.PeakTime;

            double qv = 0;

            switch (VECType)
            {
                case "Natural Storage Loss":
                    // The volume difference between the two runoffs, so post 10000 and pre 6000
                    // give 4000 cu ft, stored as 0.092.
                    qv = (PostHydroGraph.Volume - PreHydroGraph.Volume);
                    break;
                case "General Equation":
                    // The formula depends on whether peakRatio is below 2 − peakTimeRatio. With
                    // peakRatio 0.5 and peakTimeRatio 1 the first branch applies: (1 + 0.5 + 0.5 ×
                    // (1.5 − 4)) / 0.5 = 0.5 of the post volume.
                    if (peakRatio < 2 - peakTimeRatio)
                    {
                        qv = ((peakTimeRatio + peakRatio + peakRatio * peakTimeRatio * (peakTimeRatio + peakRatio - 4)) / (peakTimeRatio - peakRatio)) * PostHydroGraph.Volume;
                    }
                    else
                    {
                        qv = ((peakTimeRatio - peakRatio) / (peakTimeRatio + peakRatio)) * PostHydroGraph.Volume;
                    }
                    break;
                case "Rational Method":
                    qv = 3599.7984d * PostHydroGraph.PeakTime * (PostHydroGraph.Peak - PreHydroGraph.Peak);
                    break;
                case "Baker Method":
                    // The post volume scaled by one minus the peak ratio. A ratio of 0.4 keeps 0.6
                    // of the post volume.
                    qv = ((1 - peakRatio) * PostHydroGraph.Volume);
                    break;
                case "Abt and Grigg":
                    // a1 is post duration over post peak time minus one. A duration of 3 and a
                    // peak time of 1 give a1 = 2 and a factor (1 + a1)/2 = 1.5.
                    double a1 = (PostHydroGraph.Duration / PostHydroGraph.PeakTime) - 1;
                    qv = 3599.7984d * ((1 + a1) / 2) * PostHydroGraph.Peak * PostHydroGraph.PeakTime * Math.Pow(1 - peakRatio, 2);
                    break;
                case "Wycoff and Singh":
                    DataTable ordinateValue = PostHydroGraph.Ordinates;
                    double Tb2 = 0;
                    // Tb2 ends as the time of the last ordinate after the peak whose flow is above
                    // 5% of the peak. Column 0 is read as time and column 1 as flow. If no
                    // ordinate qualifies, Tb2 stays 0 and the division makes the result infinite.
                    for (var index = 0; index < ordinateValue.Rows.Count; index++)
                    {
                        if (Convert.ToDouble(ordinateValue.Rows[index][0]) > PostHydroGraph.PeakTime && Convert.ToDouble(ordinateValue.Rows[index][1]) > 0.05 * PostHydroGraph.Peak)
                        {
                            Tb2 = Convert.ToDouble(ordinateValue.Rows[index][0]);
                        }
                    }

                    qv = PostHydroGraph.Volume * (1.291 * Math.Pow(1 - peakRatio, 0.753)) / Math.Pow(Tb2 / PostHydroGraph.PeakTime, 0.411);
                    break;
                case "NRCS TR-55":
                    double CIA = 0;
                    double CIB = 0;
                    double CIC = 0;
                    double CID = 0;

                    switch (VEC.StormDistributionType)
                    {
                        case "Type I":
                            CIA = 0.66;
                            CIB = -1.76;
                            CIC = 1.96;
                            CID = -0.73;
                            break;
                        case "Type IA":
                            CIA = 0.66;
                            CIB = -1.76;
                            CIC = 1.96;
                            CID = -0.73;
                            break;
                        case "Type II":
                            CIA = 0.682;
                            CIB = -1.43;
                            CIC = 1.64;
                            CID = -0.804;
                            break;
                        case "Type III":
                            CIA = 0.682;
                            CIB = -1.43;
                            CIC = 1.64;
                            CID = -0.804;
                            break;
                    }
                    // A cubic in peakRatio. For Type II with a ratio of 0.5: 0.682 − 0.715 + 0.41
                    // − 0.1005 = 0.2765 of the post volume.
                    qv = PostHydroGraph.Volume * (CIA + (CIB * peakRatio) + (CIC * (Math.Pow(peakRatio, 2))) + (CID * (Math.Pow(peakRatio, 3))));

                    break;
                default:

                    break;
            }

            // Negative results are stored as "0.000". An unknown Type leaves qv at 0, so it also
            // stores 0.
            if (qv < 0)
            {
                //the max with 0
                VEC.VolumeEstimate = (0).ToString("N3");
            }
            else
            { 
                VEC.VolumeEstimate = ((qv) / 43560d).ToString("N3");    // Convert cubic feet to acre-ft
            }
        }

        /// <summary>
        /// Checks that a value is a number, or numeric text, within min to max with both ends
        /// included. The group box header becomes a black caption on success or red range text on
        /// failure. null and DateTime return false without touching the header. Text that does not
        /// parse throws inside the try and returns false with the header unchanged, so "" fails and
        /// the header keeps its old look.
        /// </summary>
        public static bool IsValid(object Expression, GroupBox groupBox, String normalTextString, String caption, double min, double max)
        {
            var tbError = new TextBlock();
            if (Expression == null || Expression is DateTime) return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            {
                if (Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max)
                {
                    tbError.Text = "Error : " + min.ToString("N3") + " < " + caption + " <= " + max.ToString("N3");
                    tbError.Foreground = Brushes.Red;
                    groupBox.Header = tbError;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = Brushes.Red;
                    return false;
                }
                else
                {
                    double.Parse(Expression.ToString());

                    tbError.Text = normalTextString;
                    tbError.Foreground = Brushes.Black;
                    groupBox.Header = tbError;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush = (SolidColorBrush)new BrushConverter().
                        ConvertFrom("#FFD5DFE5");
                    return true;
                }
            }

            // Only strings reach the parse. Other object types, such as a char, skip it and fall
            // through to return false.
            try { double myDouble = 0; if (Expression is String) { myDouble = double.Parse(Expression as String); ;
                    if (myDouble < min || myDouble > max)
                    {
                        tbError.Text = "Error : " + min.ToString("N3") + " < " + caption + " <= " + max.ToString("N3");
                        tbError.Foreground = Brushes.Red;
                        groupBox.Header = tbError;
                        groupBox.BorderThickness = new Thickness(2);
                        groupBox.BorderBrush = Brushes.Red;
                        return false;
                    }
                    else
                    {
                        double.Parse(Expression.ToString());

                        tbError.Text = normalTextString;
                        tbError.Foreground = Brushes.Black;
                        groupBox.Header = tbError;
                        groupBox.BorderThickness = new Thickness(1);
                        groupBox.BorderBrush = (SolidColorBrush)new BrushConverter().
                            ConvertFrom("#FFD5DFE5");
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// A new pre-development choice recomputes the estimate from the current combo selections.
        /// </summary>
        private void comboPreDevHydrograph_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComputeEstimatedVolume();
        }

    }
}
