using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Drawing;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using OxyPlot.Wpf;
using System.Text.RegularExpressions;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using Microsoft.Win32;
using MigraDocCore.Rendering;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using System.Windows.Ink;
using Xceed.Wpf.Toolkit;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for OutletStructure.xaml
    /// </summary>
    public partial class OutletStructure : Window
    {

        /// <summary>
        /// Resets the plot and list displays to an empty state before another outlet structure is
        /// shown. Both plots lose their series and axes, but only the large plot also loses its
        /// annotations. InvalidatePlot(true) makes each plot refresh its data and redraw now, so
        /// the old image does not stay on screen.
        /// </summary>
        private void BadData()
        {
            DischargeElevationPlot.Series.Clear();
            DischargeElevationPlot.Axes.Clear();
            DischargeElevationPlot.Annotations.Clear();        
            SmallDischargeElevationPlot.Series.Clear();
            SmallDischargeElevationPlot.Axes.Clear();            
            DischargeElevationPlot.InvalidatePlot(true);
            SmallDischargeElevationPlot.InvalidatePlot(true);
            // The rating grids and the routing list are unbound rather than cleared, so the
            // structure's own ElevationDischargeTable and RoutedHydrographs collections keep their
            // contents and only the views detach from them.
            dgRatingTable.ItemsSource = null;
            dgRatingTableJr.ItemsSource = null;
            lbHydrographsforRouting.ItemsSource = null;
            // lbHydrographs is filled through Items.Add rather than ItemsSource, so it has to be
            // emptied through Items. Clearing SelectedItems as well drops selections left over
            // from the previous structure.
            lbHydrographs.Items.Clear();
            lbHydrographs.SelectedItems.Clear();
        }


        /// <summary>
        /// Events handler for changes in a collection containing OutletStructuresClass items.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove, replace or reset of the watched collection counts as an unsaved
            // project change.
            SQ2.UserProject.GHValue.ChangesMade = true;

            // Each incoming structure is subscribed so that edits to its properties reach
            // MyType_PropertyChanged. A replace carries both NewItems and OldItems, so the new
            // item is subscribed here and the replaced one is unsubscribed below.
            if (e.NewItems != null)
            {
                foreach (OutletStructureClass item in e.NewItems)
                {
                    //Add listener for each item on PropertyChanged event
                    item.PropertyChanged += new PropertyChangedEventHandler(MyType_PropertyChanged);
                }
            }

            // Removed structures are unsubscribed so the event no longer holds a reference to this
            // window through them. A Reset, such as the one Clear raises, carries no OldItems, so
            // nothing is unsubscribed in that case.
            if (e.OldItems != null)
            {
                foreach (OutletStructureClass item in e.OldItems)
                {
                    //Remove listener for each item on PropertyChanged event
                    item.PropertyChanged -= MyType_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Event handler for the item's PropertyChanged event.
        /// </summary>
        private void MyType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // GetFocusedElement returns the element with logical focus in this window's focus
            // scope. Anything that is not a TextBox casts to null and skips the name check.
            var TextBoxInFocus = FocusManager.GetFocusedElement(this) as TextBox;
            if (TextBoxInFocus != null)
            {
                // Both branches leave the graph as it is, so a property change on a structure does
                // not redraw anything by itself; Event_SourceUpdated is where the rating curve
                // gets recomputed.
                if (TextBoxInFocus.Name == "EditableText")
                {
                    // Do nothing.  We want to avoid refreshing the graph after every key stroke.
                }
                else
                {
                    // do nothing
                }

            }
        }


        /// <summary>
        /// Builds a new structure with a numbered default name, a constant tailwater and empty
        /// hydrograph collections, appends it to the project and makes it the selected entry.
        /// </summary>
        private void buttonAddOutletStructure_Click(object sender, RoutedEventArgs e)
        {
            OutletStructureClass os = new OutletStructureClass();
            if (SQ2.UserProject.ListofOutletStructures != null)
            {
                // The number comes from the current count, so with two structures the new one is
                // "Outlet Structure #3". After a deletion the count can repeat a number already in
                // use: removing #1 of two and then adding gives a second "#2".
                os.Name = "Outlet Structure #" + (SQ2.UserProject.ListofOutletStructures.Count + 1).ToString();
            }
            else
            {
                os.Name = "Outlet Structure #" + 1.ToString();
            }
            os.IsTailwaterConstant = true;
            os.IsTailwaterChannel = false;            
            // Both hydrograph collections exist from creation, so
            // lbOutletStructures_SelectionChanged finds a non-null RoutedHydrographs to bind for a
            // new structure.
            os.RoutingHydrographs = new List<GlobalHydrograph>();
            os.RoutedHydrographs = new ObservableCollection<OutletStructureClass.RoutedHydrograph>();
            SQ2.UserProject.ListofOutletStructures.Add(os);
            lbOutletStructures.ItemsSource = SQ2.UserProject.ListofOutletStructures;
            // Selecting the last index picks the new structure. The selection change raises
            // lbOutletStructures_SelectionChanged, which rebuilds the hydrograph list, binds the
            // empty stage list and computes the rating curve before the outfall combo boxes below
            // are reset.
            lbOutletStructures.SelectedIndex = SQ2.UserProject.ListofOutletStructures.Count - 1;
            
            // Every new structure starts with a circular outfall pipe and the first material and
            // inlet configuration entries.
            cb_PipeShapeOutfallPipe.Text = "Circular";
            cb_PipeMaterialOutfallPipe.SelectedIndex = 0;
            cb_InletConfigurationOutfall.SelectedIndex = 0;

            // Empties the routed hydrograph display left over from the previously shown structure.
            RoutedHydrographs.Items.Clear();

        }

        /// <summary>
        /// Removes the selected structure after a Yes answer; with nothing selected the click does
        /// nothing.
        /// </summary>
        private void buttonRemoveOutletStructure_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex >= 0)
            {
                // User confirmation to perform this action.
                if (System.Windows.MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
                // Removing the selected item changes the list box selection, so the index is
                // captured before the removal.
                int index = lbOutletStructures.SelectedIndex;
                SQ2.UserProject.ListofOutletStructures.Remove(SQ2.UserProject.ListofOutletStructures[index]);
                RoutedHydrographs.Items.Clear();

            }
        }

        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Rejects any text that contains a character other than a digit, '.' or '-'. "12.5" and
        /// "-3" pass, while "1e5" and "abc" fail. Each call checks only the text passed in, so a
        /// value such as "1-2" passes when it is typed one character at a time.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9.-]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// Setting Handled to true cancels the typed input before the control receives it, so a
        /// disallowed character never appears in the box.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Type.GetType(sender.GetType().AssemblyQualifiedName, false, true);
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Rebuilds every panel for the newly selected structure. A selection of -1 leaves the
        /// panels as they are.
        /// </summary>
        private void lbOutletStructures_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {         

                // IsSwitchingItems stays true from here until the rating curve is recomputed,
                // marking the window as partway through a switch while its controls are rebound.
                IsSwitchingItems = true;
                // Clearing first keeps the previous structure's plot data and hydrograph
                // selections from mixing with the new ones.
                BadData();
                // Every global hydrograph is listed, and one is preselected when its
                // HydrographName equals the InflowHydrographName of any routed hydrograph of the
                // structure. With globals A, B and C and routed inflows B and C, three entries
                // appear with B and C selected. Matching is by name only, so two globals sharing a
                // name are both selected.
                for (int i = 0; i < SQ2.UserProject.ListofGlobalHydrographs.Count; i++)
                {
                    
                    lbHydrographs.Items.Add(SQ2.UserProject.ListofGlobalHydrographs[i]);
                    if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs !=null)
                    {
                        for (int j = 0; j < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; j++)
                        {
                            if (SQ2.UserProject.ListofGlobalHydrographs[i].HydrographName == SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[j].InflowHydrographName)
                            {                                
                                lbHydrographs.SelectedItems.Add(SQ2.UserProject.ListofGlobalHydrographs[i]);
                            }
                        }
                        // The routing list is set to null and bound again so it shows this
                        // structure's RoutedHydrographs. This step sits inside the loop, so with
                        // no global hydrographs the list stays unbound after BadData.
                        lbHydrographsforRouting.ItemsSource = null;
                        lbHydrographsforRouting.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs;
                    }

                }


                // When the structure has stages, the first is selected. That raises
                // lbStages_SelectionChanged, which binds the rating grids.
                lbStages.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages;
                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages !=null && SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count > 0)
                {
                    lbStages.SelectedIndex = 0;
                }
                RoutedHydrographs.Items.Clear();
                

                // The rating curve is computed last, once the stage and hydrograph lists reflect
                // the new structure.
                ComputeRatingCurve();

                IsSwitchingItems = false;
            }

        }

        /// <summary>
        /// Both rating grids show the same ElevationDischargeTable. It belongs to the structure as
        /// a whole, so the grids show the same rows whichever stage is picked. With no structure
        /// selected or no table yet, the grids keep their current source.
        /// </summary>
        private void lbStages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (lbOutletStructures.SelectedIndex >= 0 && SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable !=null)
            {
                dgRatingTable.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable;
                dgRatingTableJr.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable;           
            }


        }


        /// <summary>
        /// Each stage menu handler requires a selected structure because AddStage indexes the
        /// project list by lbOutletStructures.SelectedIndex.
        /// </summary>
        private void mnu_Circular_Orifice_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("Circular Orifice");

            }
        }

        private void mnu_Rectangular_Orifice_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("Rectangular Orifice");
            }
        }

        private void mnu_Rectangular_Weir_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("Rectangular Weir");
            }
        }

        private void mnu_Riser_Structure_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("Riser Structure");
            }
        }

        private void mnu_Discharge_Pipe_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                // AddStage has no "Discharge Pipe" case, so no coefficient default is set. Once
                // the new stage is selected, the pipe shape, material and inlet configuration
                // boxes are reset to their first entries.
                AddStage("Discharge Pipe");
                cb_PipeShape.SelectedIndex = 0;
                cb_PipeMaterial.SelectedIndex = 0;
                cb_InletConfiguration.SelectedIndex = 0;

            }
        }

        private void mnu_Outlet_Culvert_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                // The stage type here is "Outlet Pipe", which has no case in AddStage or
                // computeCanvas. The stage is added without defaults and is not drawn.
                AddStage("Outlet Pipe");
            }
        }

        /// <summary>
        /// Appends a stage of the given type to the selected structure, fills defaults from user
        /// settings and then selects it. StageName and StageType both take the passed text;
        /// StageType is the value computeCanvas switches on.
        /// </summary>
        private void AddStage(string Stagetype)
        {
            // A structure that has no stage collection gets an empty one before the new stage is
            // added to it.
            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages == null)
            {
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages = new ObservableCollection<OutletStructureClass.Stage>();
            }
            OutletStructureClass.Stage gp = new OutletStructureClass.Stage();
            if (SQ2.UserProject.ListofOutletStructures != null && lbOutletStructures.SelectedIndex >= 0)
            {
                gp.StageName = Stagetype;
                gp.StageType = Stagetype;

                // Each case uses the saved user setting when it is not empty and a built-in value
                // otherwise. For a rectangular weir with an empty RWCoeff setting, the coefficient
                // becomes "3.1". Values stay as strings and are parsed later, for example by
                // computeCanvas.
                switch (Stagetype)
                {
                    case "Circular Orifice":

                        if (Properties.Settings.Default.COCoeff != "")
                        {
                            gp.DischargeCoefficient = Properties.Settings.Default.COCoeff;
                        }
                        else
                        {
                            gp.DischargeCoefficient = "0.6";
                        }

                        break;
                    case "Rectangular Orifice":
                        if (Properties.Settings.Default.ROCoeff != "")
                        {
                            gp.DischargeCoefficient = Properties.Settings.Default.ROCoeff;
                        }
                        else
                        {
                            gp.DischargeCoefficient = "0.6";
                        }
                        break;
                    case "V-Notch Orifice":
                        if (Properties.Settings.Default.VOCoeff != "")
                        {
                            gp.DischargeCoefficient = Properties.Settings.Default.VOCoeff;
                        }
                        else
                        {
                            gp.DischargeCoefficient = "0.6";
                        }
                        break;
                    case "Rectangular Weir":
                        if (Properties.Settings.Default.RWCoeff != "")
                        {
                            gp.DischargeCoefficient = Properties.Settings.Default.RWCoeff;
                        }
                        else
                        {
                            gp.DischargeCoefficient = "3.1";
                        }
                        break;
                    case "V-Notch Weir":
                        if (Properties.Settings.Default.VWCoeff != "")
                        {
                            gp.DischargeCoefficient = Properties.Settings.Default.VWCoeff;
                        }
                        else
                        {
                            gp.DischargeCoefficient = "2.5";
                        }
                        break;
                    case "Riser Structure":
                        if (Properties.Settings.Default.RiserCoeff != "")
                        {
                            gp.DischargeCoefficient = Properties.Settings.Default.RiserCoeff;
                        }
                        else
                        {
                            gp.DischargeCoefficient = "3.1";
                        }
                        // Riser structures also take area and perimeter from settings, falling
                        // back to empty strings when the settings are blank.
                        if (Properties.Settings.Default.RiserArea != "")
                        {
                            gp.Area = Properties.Settings.Default.RiserArea;
                        }
                        else
                        {
                            gp.Area = "";
                        }
                        if (Properties.Settings.Default.RiserPerimeter != "")
                        {
                            gp.Perimeter = Properties.Settings.Default.RiserPerimeter;
                        }
                        else
                        {
                            gp.Perimeter = "";
                        }
                        break;
                    // Grate inlets get only area and perimeter here; their discharge coefficient
                    // is left unset.
                    case "Grate Inlet":
                        if (Properties.Settings.Default.GrateArea != "")
                        {
                            gp.Area = Properties.Settings.Default.GrateArea;
                        }
                        else
                        {
                            gp.Area = "";
                        }
                        if (Properties.Settings.Default.GratePerimeter != "")
                        {
                            gp.Perimeter = Properties.Settings.Default.GratePerimeter;
                        }
                        else
                        {
                            gp.Perimeter = "";
                        }
                        break;
                    case "Emergency Spillway":
                        if (Properties.Settings.Default.SpillwayCoeff != "")
                        {
                            gp.DischargeCoefficient = Properties.Settings.Default.SpillwayCoeff;
                        }
                        else
                        {
                            gp.DischargeCoefficient = "3.0";
                        }
                        break;
                }



                // The stage is added and lbStages is rebound so the new entry shows. Selecting the
                // last index makes it the active stage, which in turn runs
                // lbStages_SelectionChanged.
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Add(gp);
                lbStages.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages;
                lbStages.SelectedIndex = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count - 1;

            }
        }

        /// <summary>
        /// Marking Return as handled stops any other element further along the event route from
        /// acting on Enter.
        /// </summary>
        private void Event_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Raised when a binding writes an edited value back to its source. The project is flagged
        /// as changed and the rating curve is recomputed with the new value.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            ComputeRatingCurve();
        }

        /// <summary>
        /// Removes the selected stage of the selected structure after confirmation, discards the
        /// structure's rating table and computes it again.
        /// </summary>
        private void buttonRemoveStage_Click(object sender, RoutedEventArgs e)
        {
            if (lbStages.SelectedIndex >= 0 && lbOutletStructures.SelectedIndex >= 0)
            {
                // User confirmation to perform this action.
                if (System.Windows.MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
                // The stage index is captured first because removing the selected stage changes
                // lbStages' selection.
                int index = lbStages.SelectedIndex;

                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Remove(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[index]);
                // Clearing and then nulling the table drops rows computed with the removed stage,
                // so ComputeRatingCurve starts without a table instead of showing stale values.
                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable != null)
                {
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable.Clear();
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable = null;
                }

                DischargeElevationPlot.InvalidatePlot(true);
                SmallDischargeElevationPlot.InvalidatePlot(true);
                
                ComputeRatingCurve();
                // The first remaining stage, if any, is selected so lbStages_SelectionChanged
                // binds the rebuilt table.
                if (lbStages.Items.Count > 0)
                {
                    lbStages.SelectedIndex = 0;
                }
            }
        }



        /// <summary>
        /// Draws the selected structure on the outletStructureManhole canvas. It draws a gray frame
        /// 244 wide and 334 tall, then each stage scaled so that MinimumElevation sits at y 345 and
        /// MaximumElevation sits 330 pixels higher at y 15. Every shape is centred horizontally on
        /// x 146, the middle of the frame (24 + 244 / 2).
        /// </summary>
        public void computeCanvas()
        {
            outletStructureManhole.Children.Clear();
            // The structure drawn is the one at lbOutletStructures.SelectedIndex; the count check
            // only confirms the project has structures.
            if (SQ2.UserProject.ListofOutletStructures.Count > 0)
            {
                OutletStructureClass os = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex];
                double minElevation = Convert.ToDouble(os.MinimumElevation);
                // A maximum below the minimum is clamped to a zero span.
                double totalHeight = Convert.ToDouble(os.MaximumElevation) - minElevation;
                if (totalHeight < 0) { totalHeight = 0; }
                //Draw overall manhole details
                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                rect.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                rect.StrokeThickness = 2;
                rect.Fill = new SolidColorBrush(System.Windows.Media.Colors.White);
                rect.Width = 244;
                rect.Height = 334;
                Canvas.SetLeft(rect, 24);
                Canvas.SetTop(rect, 13);
                outletStructureManhole.Children.Add(rect);
                // With no span between the elevations only the frame is drawn.
                if (totalHeight <= 0) { return; }

                //Ratio of the drawing height (330) to the stage values to draw graphic stages at proportional heights
                double ratio = 330 / totalHeight;

                //Loop chronologically through stages and draw proportionally
                foreach (OutletStructureClass.Stage stage in os.Stages)
                {
                    // A recognized stage is drawn only if its fields parse as numbers and pass
                    // range checks: inverts and sizes at least 0, orifice coefficients above 0 and
                    // weir coefficients above 0.1. A stage that fails makes the method return, so
                    // it and every later stage stay undrawn while earlier shapes remain.
                    string stageType = stage.StageType;
                    switch (stageType)
                    {
                        case "Circular Orifice":
                            // Worked example: with a minimum of 100 and a maximum of 110, the
                            // ratio is 33 px per unit. An orifice of diameter 1 at invert 102
                            // becomes a 33 px circle with its top at 345 - 33 - 66 = 246 and its
                            // left edge at 146 - 16.5 = 129.5.
                            if (Double.TryParse(stage.Invert, out double COInvert) && Double.TryParse(stage.Diameter, out double CODiameter) && Double.TryParse(stage.DischargeCoefficient, out double COCoefficient) && Convert.ToDouble(stage.Invert) >= 0 && Convert.ToDouble(stage.Diameter) >= 0 && Convert.ToDouble(stage.DischargeCoefficient) > 0 && stage.Invert.ToString() != "." && stage.Diameter.ToString() != "." && stage.DischargeCoefficient.ToString() != ".")
                            {
                                System.Windows.Shapes.Ellipse C0 = new System.Windows.Shapes.Ellipse();
                                C0.Height = CODiameter * ratio;
                                C0.Width = CODiameter * ratio;
                                C0.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Black);
                                C0.StrokeThickness = 1;
                                SolidColorBrush C0brush = new SolidColorBrush();
                                C0brush.Color = System.Windows.Media.Color.FromArgb(255, 78, 142, 239);
                                C0.Fill = C0brush;
                                Canvas.SetLeft(C0, 146 - 0.5 * C0.Width);
                                Canvas.SetTop(C0, 345 - C0.Height - (COInvert - minElevation) * ratio);
                                outletStructureManhole.Children.Add(C0);
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case "Rectangular Orifice":
                            // Width and height are both scaled by the ratio, and the bottom edge
                            // sits at the scaled invert, just as for the circular orifice.
                            if (Double.TryParse(stage.Invert, out double RORecInvert) && Double.TryParse(stage.Height, out double RORectangularHeight) && Double.TryParse(stage.DischargeCoefficient, out double ROCoefficient) && Double.TryParse(stage.Width, out double RORectangularWidth) && Convert.ToDouble(stage.Invert) >= 0 && Convert.ToDouble(stage.Height) >= 0 && Convert.ToDouble(stage.DischargeCoefficient) > 0 && Convert.ToDouble(stage.Width) > 0 && stage.Invert.ToString() != "." && stage.Height.ToString() != "." && stage.DischargeCoefficient.ToString() != "." && stage.Width.ToString() != ".")
                            {
                                System.Windows.Shapes.Rectangle RectO = new System.Windows.Shapes.Rectangle();
                                RectO.Height = RORectangularHeight * ratio;
                                RectO.Width = RORectangularWidth * ratio;
                                RectO.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Black);
                                RectO.StrokeThickness = 1;
                                SolidColorBrush RectObrush = new SolidColorBrush();
                                RectObrush.Color = System.Windows.Media.Color.FromArgb(255, 78, 142, 239);
                                RectO.Fill = RectObrush;
                                Canvas.SetLeft(RectO, 146 - 0.5 * RectO.Width);
                                Canvas.SetTop(RectO, 345 - RectO.Height - (RORecInvert - minElevation) * ratio);
                                outletStructureManhole.Children.Add(RectO);
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case "Rectangular Weir":
                            // The weir rectangle runs from the invert up to the top of the drawing
                            // area. Its height is 330 minus the scaled invert offset, so its top
                            // is always 345 - 330 = 15 whatever the invert.
                            if (Double.TryParse(stage.Invert, out double RWInvert) && Double.TryParse(stage.DischargeCoefficient, out double RWCoefficient) && Double.TryParse(stage.Width, out double RWWidth) && Convert.ToDouble(stage.Invert) >= 0 && Convert.ToDouble(stage.DischargeCoefficient) > 0.1 && Convert.ToDouble(stage.Width) > 0 && stage.Invert.ToString() != "." && stage.DischargeCoefficient.ToString() != "." && stage.Width.ToString() != ".")
                            {
                                System.Windows.Shapes.Rectangle RW = new System.Windows.Shapes.Rectangle();
                                RW.Height = 330 - (RWInvert - minElevation) * ratio;
                                RW.Width = RWWidth * ratio;
                                RW.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Black);
                                RW.StrokeThickness = 1;
                                SolidColorBrush RWbrush = new SolidColorBrush();
                                RWbrush.Color = System.Windows.Media.Color.FromArgb(255, 78, 142, 239);
                                RW.Fill = RWbrush;
                                Canvas.SetLeft(RW, 146 - 0.5 * RW.Width);
                                Canvas.SetTop(RW, 345 - RW.Height - (RWInvert - minElevation) * ratio);
                                outletStructureManhole.Children.Add(RW);
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case "V-Notch Weir":
                            if (Double.TryParse(stage.Invert, out double VOInvert) && Double.TryParse(stage.DischargeCoefficient, out double VOCoefficient) && Double.TryParse(stage.InteriorAngle, out double INTAngle) && Convert.ToDouble(stage.Invert) >= 0 && Convert.ToDouble(stage.DischargeCoefficient) > 0.1 && Convert.ToDouble(stage.InteriorAngle) > 0 && stage.Invert.ToString() != "." && stage.DischargeCoefficient.ToString() != "." && stage.InteriorAngle.ToString() != ".")
                            {
                                System.Windows.Shapes.Line AV1 = new System.Windows.Shapes.Line();
                                System.Windows.Shapes.Line AV2 = new System.Windows.Shapes.Line();
                                System.Windows.Shapes.Line Av3 = new System.Windows.Shapes.Line();
                                AV1.StrokeThickness = 1;
                                AV1.Stroke = System.Windows.Media.Brushes.Black;
                                AV2.StrokeThickness = 1;
                                AV2.Stroke = System.Windows.Media.Brushes.Black;
                                Av3.StrokeThickness = 1;
                                Av3.Stroke = System.Windows.Media.Brushes.Black;
                                // rectHeight is 120·tan(90° − θ/2), that is 120 / tan(θ/2). The
                                // half-width rectHeight·tan(θ/2) is then 120, so an unclamped
                                // notch always spans x 26 to 266; at θ = 90 the notch is 120 px
                                // tall. When this exceeds the room above the invert, the height is
                                // clamped and the notch narrows: a clamp to 60 at 90° gives a
                                // half-width of 60.
                                Double rectHeight = 120 * Math.Tan((90 - INTAngle / 2) * Math.PI / 180);
                                Double maxHeight = 330 - (VOInvert - minElevation) * ratio;
                                if (rectHeight > maxHeight)
                                {
                                    rectHeight = maxHeight;
                                }
                                //Line 1 
                                AV1.X1 = 146;
                                AV1.Y1 = 345 - (VOInvert - minElevation) * ratio;
                                AV1.X2 = 146 - rectHeight * Math.Tan(INTAngle * Math.PI / 360);
                                AV1.Y2 = 345 - rectHeight - (VOInvert - minElevation) * ratio;
                                //Line 2
                                AV2.X1 = 146;
                                AV2.Y1 = 345 - (VOInvert - minElevation) * ratio;
                                AV2.X2 = 146 + rectHeight * Math.Tan(INTAngle * Math.PI / 360);
                                AV2.Y2 = 345 - rectHeight - (VOInvert - minElevation) * ratio;
                                //Line 3
                                Av3.X1 = 146 - rectHeight * Math.Tan(INTAngle * Math.PI / 360);
                                Av3.Y1 = 345 - rectHeight - (VOInvert - minElevation) * ratio;
                                Av3.X2 = 146 + rectHeight * Math.Tan(INTAngle * Math.PI / 360);
                                Av3.Y2 = 345 - rectHeight - (VOInvert - minElevation) * ratio;

                                // The polygon fills the triangle without a stroke. It is added
                                // before the three lines, so the outlines render on top of the
                                // fill.
                                System.Windows.Shapes.Polygon VOpg = new System.Windows.Shapes.Polygon();
                                VOpg.Stroke = System.Windows.Media.Brushes.Black;
                                VOpg.StrokeThickness = 0;
                                SolidColorBrush VOBrush = new SolidColorBrush();
                                VOBrush.Color = System.Windows.Media.Color.FromArgb(255, 78, 142, 239);
                                VOpg.Fill = VOBrush;
                                System.Windows.Point d1 = new System.Windows.Point(Av3.X1, Av3.Y1);
                                System.Windows.Point d2 = new System.Windows.Point(Av3.X2, Av3.Y2);
                                System.Windows.Point d3 = new System.Windows.Point(146, 345 - (VOInvert - minElevation) * ratio);
                                PointCollection VOCol = new PointCollection();
                                VOCol.Add(d1);
                                VOCol.Add(d2);
                                VOCol.Add(d3);
                                VOpg.Points = VOCol;



                                outletStructureManhole.Children.Add(VOpg);
                                outletStructureManhole.Children.Add(AV1);
                                outletStructureManhole.Children.Add(AV2);
                                outletStructureManhole.Children.Add(Av3);
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case "V-Notch Orifice":
                            if (Double.TryParse(stage.Invert, out double VNInvert) && Double.TryParse(stage.Height, out double VNHeight) && Double.TryParse(stage.DischargeCoefficient, out double VNCoefficient) && Double.TryParse(stage.InteriorAngle, out double VNIntAngle) && Convert.ToDouble(stage.Invert) >= 0 && Convert.ToDouble(stage.Height) >= 0 && Convert.ToDouble(stage.DischargeCoefficient) > 0 && Convert.ToDouble(stage.InteriorAngle) > 0 && stage.Invert.ToString() != "." && stage.Height.ToString() != "." && stage.DischargeCoefficient.ToString() != "." && stage.InteriorAngle.ToString() != ".")
                            {
                                System.Windows.Shapes.Line AV1 = new System.Windows.Shapes.Line();
                                System.Windows.Shapes.Line AV2 = new System.Windows.Shapes.Line();
                                System.Windows.Shapes.Line Av3 = new System.Windows.Shapes.Line();
                                AV1.StrokeThickness = 1;
                                AV1.Stroke = System.Windows.Media.Brushes.Black;
                                AV2.StrokeThickness = 1;
                                AV2.Stroke = System.Windows.Media.Brushes.Black;
                                Av3.StrokeThickness = 1;
                                Av3.Stroke = System.Windows.Media.Brushes.Black;
                                // Here the notch height comes from the stage Height scaled by the
                                // ratio, with no clamp, and the width follows from the angle. A
                                // height of 1 at ratio 33 and 60° gives a half-width of 33·tan 30°
                                // ≈ 19.05.
                                Double rectHeight = ratio * VNHeight;
                                //Line 1 
                                AV1.X1 = 146;
                                AV1.Y1 = 345 - (VNInvert - minElevation) * ratio;
                                AV1.X2 = 146 - rectHeight * Math.Tan(VNIntAngle * Math.PI / 360);
                                AV1.Y2 = 345 - rectHeight - (VNInvert - minElevation) * ratio;
                                //Line 2
                                AV2.X1 = 146;
                                AV2.Y1 = 345 - (VNInvert - minElevation) * ratio;
                                AV2.X2 = 146 + rectHeight * Math.Tan(VNIntAngle * Math.PI / 360);
                                AV2.Y2 = 345 - rectHeight - (VNInvert - minElevation) * ratio;
                                //Line 3
                                Av3.X1 = 146 - rectHeight * Math.Tan(VNIntAngle * Math.PI / 360);
                                Av3.Y1 = 345 - rectHeight - (VNInvert - minElevation) * ratio;
                                Av3.X2 = 146 + rectHeight * Math.Tan(VNIntAngle * Math.PI / 360);
                                Av3.Y2 = 345 - rectHeight - (VNInvert - minElevation) * ratio;

                                System.Windows.Shapes.Polygon VOpg = new System.Windows.Shapes.Polygon();
                                VOpg.Stroke = System.Windows.Media.Brushes.Black;
                                VOpg.StrokeThickness = 0;
                                SolidColorBrush VOBrush = new SolidColorBrush();
                                VOBrush.Color = System.Windows.Media.Color.FromArgb(255, 78, 142, 239);
                                VOpg.Fill = VOBrush;
                                System.Windows.Point d1 = new System.Windows.Point(Av3.X1, Av3.Y1);
                                System.Windows.Point d2 = new System.Windows.Point(Av3.X2, Av3.Y2);
                                System.Windows.Point d3 = new System.Windows.Point(146, 345 - (VNInvert - minElevation) * ratio);
                                PointCollection VOCol = new PointCollection();
                                VOCol.Add(d1);
                                VOCol.Add(d2);
                                VOCol.Add(d3);
                                VOpg.Points = VOCol;

                                outletStructureManhole.Children.Add(VOpg);
                                outletStructureManhole.Children.Add(AV1);
                                outletStructureManhole.Children.Add(AV2);
                                outletStructureManhole.Children.Add(Av3);
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case "Discharge Pipe":
                            // The pipe is drawn as a circle, like the circular orifice. Slope and
                            // Manning must parse and be above 0 for it to be drawn, even though
                            // neither affects the shape.
                            if (Double.TryParse(stage.Invert, out double DPInvert) && Double.TryParse(stage.Diameter, out double DPDiameter) && Double.TryParse(stage.Slope, out double DPSlope) && Double.TryParse(stage.Manning, out double DPManning) && Convert.ToDouble(stage.Invert) >= 0 && Convert.ToDouble(stage.Diameter) >= 0 && Convert.ToDouble(stage.Slope) > 0 && Convert.ToDouble(stage.Manning) > 0 && stage.Invert.ToString() != "." && stage.Diameter.ToString() != "." && stage.Slope.ToString() != "." && stage.Manning.ToString() != ".")
                            {
                                System.Windows.Shapes.Ellipse DP = new System.Windows.Shapes.Ellipse();
                                DP.Height = DPDiameter * ratio;
                                DP.Width = DPDiameter * ratio;
                                DP.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Black);
                                DP.StrokeThickness = 1;
                                SolidColorBrush DPcbrush = new SolidColorBrush();
                                DPcbrush.Color = System.Windows.Media.Color.FromArgb(255, 78, 142, 239);
                                DP.Fill = DPcbrush;
                                Canvas.SetLeft(DP, 146 - 0.5 * DP.Width);
                                Canvas.SetTop(DP, 345 - DP.Height - (DPInvert - minElevation) * ratio);
                                outletStructureManhole.Children.Add(DP);
                            }
                            else
                            {
                                return;
                            }
                            break;
                        // Grate inlets, and any type without a case such as Riser Structure,
                        // Emergency Spillway or Outlet Pipe, draw nothing and let the loop
                        // continue.
                        case "Grate Inlet":

                            break;
                        default:
                            break;
                    }

                }
            }
        }
    }
}
