/*
 * Event handlers for the outlet structure window, working on the structure at
 * lbOutletStructures.SelectedIndex in SQ2.UserProject.ListofOutletStructures. The rating-curve and
 * routing buttons hand off to ComputeRatingCurve and ModPulsRouting. The hydrograph checkboxes and
 * the storage-table picker also call these after they edit the selected structure. Material
 * pickers rebuild the inlet-configuration lists, and menu items add stages to the selected
 * structure. Other buttons reorder or copy structures and their stages. Most handlers index the
 * project list with the structure list's selection, so they rely on that selection tracking the
 * same list, and the checkbox handlers do nothing while IsSwitchingItems is set.
 */
#pragma warning disable CS1591 //Summaries are hidden because documentation is not needed anymore

#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

#endregion

namespace StormQ2_Dev2
{
    public partial class OutletStructure : Window
    {
        /// <summary>
        /// Straight-line interpolation through (x0, y0) and (x1, y1). x is not clamped, so values
        /// outside [x0, x1] extrapolate along the same line.
        /// </summary>
        public static double linear(double x, double x0, double x1, double y0, double y1)
        {
            // When the two x values are equal the slope would divide by zero, so x is ignored and
            // the midpoint of the y values is returned instead.
            if ((x1 - x0) == 0)
            {
                // Example: y0 = 2 and y1 = 4 with x0 = x1 gives 3, whatever x is.
                return (y0 + y1) / 2;
            }
            // Example: x = 5, x0 = 0, x1 = 10, y0 = 100, y1 = 200 gives 100 + 5 * 100 / 10 = 150.
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        /// <summary>
        /// Computes the outlet rating curve based on the given controls (e.g. weirs, orifices, emergency spillway, common edge in plane I type inlet).
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only forwards to ComputeRatingCurve. The same call is also made when a storage table
            // is picked.
            ComputeRatingCurve();
        }

        /// <summary>
        /// Performs the Modified Puls method to route the given hydrographs.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Only forwards to ModPulsRouting. The hydrograph checkbox handlers also rerun it
            // after changing the routed list.
            ModPulsRouting();
        }


        /// <summary>
        /// Rebuilds the inlet-configuration choices for the chosen pipe material. Cases are keyed
        /// only on the material list's SelectedIndex, so the material comments hold only while the
        /// items keep that order.
        /// </summary>
        private void Pipe_Material_Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            // The handler expects its sender to be a ComboBox; with any other sender the cast
            // yields null and the switch below throws.
            ComboBox comboBox = sender as ComboBox;

            switch (comboBox.SelectedIndex)
            {
                //when CMP Round is chosen
                case 0:
                    // Clearing first keeps the previous material's options from piling up in the
                    // list before the new set is added.
                    cb_InletConfiguration.Items.Clear();
                    cb_InletConfiguration.Items.Add("Square Edge with Headwall");
                    cb_InletConfiguration.Items.Add("Grooved End Projecting");
                    cb_InletConfiguration.Items.Add("Grooved End in Headwall");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfiguration.Items.Add("Mitered to Conform to Slope");
                    // Every case lists "Square Edge with Headwall" first and selects it by text,
                    // so a material change resets the configuration to that entry.
                    cb_InletConfiguration.Text = "Square Edge with Headwall";
                    break;

                //when CMP Arch is chosen
                case 1:
                    cb_InletConfiguration.Items.Clear();
                    cb_InletConfiguration.Items.Add("Square Edge with Headwall");
                    cb_InletConfiguration.Items.Add("Thin Edge Projecting");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfiguration.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfiguration.Text = "Square Edge with Headwall";
                    break;

                //when Box/RCP Round is chosen
                case 2:
                    cb_InletConfiguration.Items.Clear();
                    cb_InletConfiguration.Items.Add("Square Edge with Headwall");
                    cb_InletConfiguration.Items.Add("Thin Edge Projecting");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfiguration.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfiguration.Text = "Square Edge with Headwall";
                    break;


                //when PVC/HDPE Round is chosen
                case 3:
                    cb_InletConfiguration.Items.Clear();
                    cb_InletConfiguration.Items.Add("Square Edge with Headwall");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfiguration.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfiguration.Text = "Square Edge with Headwall";
                    break;

                //when RCP Arch is chosen
                case 4:
                    cb_InletConfiguration.Items.Clear();
                    cb_InletConfiguration.Items.Add("Square Edge with Headwall");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1.5:1)");
                    // Unlike the CMP Arch, Box/RCP Round and Steel Round cases, this list puts
                    // "Thin Edge Projecting" after the two bevels. The same configuration
                    // therefore sits at a different position here, and only its text matches
                    // across materials.
                    cb_InletConfiguration.Items.Add("Thin Edge Projecting");
                    cb_InletConfiguration.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfiguration.Text = "Square Edge with Headwall";
                    break;

                //when Steel Round is chosen
                case 5:
                    cb_InletConfiguration.Items.Clear();
                    cb_InletConfiguration.Items.Add("Square Edge with Headwall");
                    cb_InletConfiguration.Items.Add("Thin Edge Projecting");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfiguration.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfiguration.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfiguration.Text = "Square Edge with Headwall";
                    break;
                // Any other index, such as -1 with nothing selected, leaves the current
                // configuration list as it is.
                default:
                    break;
            }
        }

        
        /// <summary>
        /// Mirrors the pipe-material handler for the outfall pipe, filling
        /// cb_InletConfigurationOutfall with the same per-material lists. A change to one handler's
        /// lists needs the same change in the other to keep the two pickers consistent.
        /// </summary>
        private void OutfallPipe_Material_Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox1 = sender as ComboBox;

            switch (comboBox1.SelectedIndex)
            {
                //when CMP Round is chosen
                case 0:
                    // Cleared before refilling so options from the previously chosen outfall
                    // material are not kept.
                    cb_InletConfigurationOutfall.Items.Clear();
                    cb_InletConfigurationOutfall.Items.Add("Square Edge with Headwall");
                    cb_InletConfigurationOutfall.Items.Add("Grooved End Projecting");
                    cb_InletConfigurationOutfall.Items.Add("Grooved End in Headwall");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfigurationOutfall.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfigurationOutfall.Text = "Square Edge with Headwall";
                    break;

                //when CMP Arch is chosen
                case 1:
                    cb_InletConfigurationOutfall.Items.Clear();
                    cb_InletConfigurationOutfall.Items.Add("Square Edge with Headwall");
                    cb_InletConfigurationOutfall.Items.Add("Thin Edge Projecting");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfigurationOutfall.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfigurationOutfall.Text = "Square Edge with Headwall";
                    break;

                //when Box/RCP Round is chosen
                case 2:
                    cb_InletConfigurationOutfall.Items.Clear();
                    cb_InletConfigurationOutfall.Items.Add("Square Edge with Headwall");
                    cb_InletConfigurationOutfall.Items.Add("Thin Edge Projecting");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfigurationOutfall.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfigurationOutfall.Text = "Square Edge with Headwall";
                    break;


                //when PVC/HDPE Round is chosen
                case 3:
                    cb_InletConfigurationOutfall.Items.Clear();
                    cb_InletConfigurationOutfall.Items.Add("Square Edge with Headwall");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfigurationOutfall.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfigurationOutfall.Text = "Square Edge with Headwall";
                    break;

                //when RCP Arch is chosen
                case 4:
                    cb_InletConfigurationOutfall.Items.Clear();
                    cb_InletConfigurationOutfall.Items.Add("Square Edge with Headwall");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1.5:1)");
                    // Same ordering as the non-outfall RCP Arch case: "Thin Edge Projecting"
                    // follows the bevels here.
                    cb_InletConfigurationOutfall.Items.Add("Thin Edge Projecting");
                    cb_InletConfigurationOutfall.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfigurationOutfall.Text = "Square Edge with Headwall";
                    break;

                //when Steel Round is chosen
                case 5:
                    cb_InletConfigurationOutfall.Items.Clear();
                    cb_InletConfigurationOutfall.Items.Add("Square Edge with Headwall");
                    cb_InletConfigurationOutfall.Items.Add("Thin Edge Projecting");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1:1)");
                    cb_InletConfigurationOutfall.Items.Add("Beveled Edge (1.5:1)");
                    cb_InletConfigurationOutfall.Items.Add("Mitered to Conform to Slope");
                    cb_InletConfigurationOutfall.Text = "Square Edge with Headwall";
                    break;
                // An index outside 0 to 5 keeps the existing outfall configuration list.
                default:
                    break;
            }
        }





        //adding new outlet controls

        private void mnu_VNotch_Weir_Click(object sender, RoutedEventArgs e)
        {
            // Each add-control menu item adds a stage only while a structure is selected. AddStage
            // receives the control type as its display string, and with no selection the click
            // does nothing.
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("V-Notch Weir");
            }
        }

        private void mnu_VNotch_Orifice_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("V-Notch Orifice");
            }
        }

        private void mnu_Emergency_Spillway_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("Emergency Spillway");
            }
        }

        private void mnu_Grate_Inlet_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex > -1)
            {
                AddStage("Grate Inlet");
            }
        }

        /// <summary>
        /// Returns false for null and DateTime. Boxed Int16, Int32, Int64, Decimal, Single, Double
        /// and Boolean return true at once, without any min/max check. Strings are parsed and must
        /// fall within [min, max], inclusive. Any other object is parsed from its ToString() text
        /// with no range check. Example with min 0 and max 10: "5" and "10" pass, "12" fails, "abc"
        /// throws inside the try and ends as false.
        /// </summary>
        public static bool IsValid(object Expression, double min, double max)
        {
            if (Expression == null || Expression is DateTime)
                return false;
            // The range only applies to string input. A boxed double of 50 passes here even with
            // max 10.
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;
            // Any parse exception, for example a FormatException on non-numeric text, lands in the
            // empty catch and the method returns false.
            try
            {
                double d = 0;
                if (Expression is string)
                {
                    d = Double.Parse(Expression as string);
                    // The bounds are inclusive: a value equal to min or max is accepted.
                    if (d < min || d > max)
                        return false;
                }
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// Same type handling as the ranged overload, but only a lower bound is applied and it is
        /// strict. Example with min 0: "0" and "-1" fail, "0.5" passes, and a boxed 0 still passes
        /// because numeric types skip the check.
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
                    // Uses <=, so a string exactly equal to min is rejected, unlike the inclusive
                    // check in the ranged overload.
                    if (Double.Parse(Expression as string) <= min)
                        return false;
                }
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// Checks only that the value is a recognized numeric type or parses as a double. There are
        /// no bounds, and null, DateTime and unparseable text give false.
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
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Moves the selected structure one place up by removing it and inserting it at index - 1.
        /// Example: index 2 becomes index 1. The index &gt; 0 test blocks both the top item and the
        /// -1 of no selection.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = lbOutletStructures.SelectedIndex;
            if (index > 0)
            {
                OutletStructureClass temp = SQ2.UserProject.ListofOutletStructures[index];
                SQ2.UserProject.ListofOutletStructures.RemoveAt(index);
                SQ2.UserProject.ListofOutletStructures.Insert(index - 1, temp);
                // Reselects the moved item at its new position, so repeated clicks keep moving the
                // same structure.
                lbOutletStructures.SelectedIndex = index - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int index = lbOutletStructures.SelectedIndex;
            // A move needs an item below. With 3 structures, index 2 fails (2 + 1 is not < 3) and
            // nothing changes.
            if (index >= 0 && (index + 1) < SQ2.UserProject.ListofOutletStructures.Count)
            {
                OutletStructureClass temp = SQ2.UserProject.ListofOutletStructures[index];
                SQ2.UserProject.ListofOutletStructures.RemoveAt(index);
                SQ2.UserProject.ListofOutletStructures.Insert(index + 1, temp);
                lbOutletStructures.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Same remove-and-insert move within the selected structure's Stages. The stage list is
        /// indexed through lbOutletStructures.SelectedIndex, so a structure has to be selected
        /// whenever a stage is.
        /// </summary>
        private void Move_Up_Button_Click_Stages(object sender, RoutedEventArgs e)
        {
            int index = lbStages.SelectedIndex;
            if (index > 0)
            {
                OutletStructureClass.Stage temp = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[index];
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.RemoveAt(index);
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Insert(index - 1, temp);
                lbStages.SelectedIndex = index - 1;
            }
        }

        private void Move_Down_Button_Click_Stages(object sender, RoutedEventArgs e)
        {
            int index = lbStages.SelectedIndex;
            // Bounds are checked against the selected structure's stage count. The last stage
            // cannot move down.
            if (index >= 0 && (index + 1) < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count)
            {
                OutletStructureClass.Stage temp = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[index];
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.RemoveAt(index);
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Insert(index + 1, temp);
                lbStages.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Duplicates the selected structure with Copy. The copy then gets new Stages and
        /// RoutedHydrographs collections filled with per-item copies, so adding or removing entries
        /// on one structure's lists does not change the other's.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {
            if (lbOutletStructures.SelectedIndex >= 0)
            {
                OutletStructureClass temp1 = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Copy<OutletStructureClass>();
                // RoutedHydrographs are rebuilt only inside this block, so when Stages is null the
                // copy keeps whatever RoutedHydrographs Copy produced.
                if(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages != null)
                {
                    ObservableCollection<OutletStructureClass.Stage> temp2 = new ObservableCollection<OutletStructureClass.Stage>();
                    for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Count; i++)
                    {
                        temp2.Add(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[i].Copy<OutletStructureClass.Stage>());
                    }
                    temp1.Stages = temp2;

                    ObservableCollection<OutletStructureClass.RoutedHydrograph> temp3 = new ObservableCollection<OutletStructureClass.RoutedHydrograph>();
                    for (int j = 0; j < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; j++)
                    {
                        temp3.Add(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[j].Copy<OutletStructureClass.RoutedHydrograph>());
                    }
                    temp1.RoutedHydrographs = temp3;


                }
                // The suffix is appended to the current name, so copying a copy gives
                // "Name-Copy-Copy". The copy goes to the end of the list and becomes the
                // selection.
                temp1.Name += "-Copy";
                SQ2.UserProject.ListofOutletStructures.Add(temp1);
                lbOutletStructures.SelectedItem = temp1;
            }
        }

        /// <summary>
        /// Copies the selected stage of the selected structure, adds "-Copy" to its name and
        /// appends it at the end of the stage list, not next to the source, then selects it.
        /// </summary>
        private void btnCopy_Button_Click_Stages(object sender, RoutedEventArgs e)
        {
            int index = lbStages.SelectedIndex;
            if (index >= 0)
            {
                OutletStructureClass.Stage temp = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages[index].Copy<OutletStructureClass.Stage>();
                temp.StageName += "-Copy";
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].Stages.Add(temp);
                lbStages.SelectedItem = temp;
            }
        }

        /// <summary>
        /// Gives focus back to the owning window when this one closes. Windows opened without an
        /// owner skip this.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var window = (Window)sender;
            if (window.Owner != null)
                window.Owner.Activate();
        }

        

        /// <summary>
        /// Adds a routed-hydrograph entry for a checked inflow hydrograph, then reruns routing. It
        /// does nothing while IsSwitchingItems is set or before the selected structure has an
        /// ElevationDischargeTable, so no entry is added without a rating curve to route through.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if(IsSwitchingItems) {
                return;
            }
            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable == null)
            {
                return;
            }

            CheckBox cbx = (sender as CheckBox);
            
            // When the checkbox is not bound to a GlobalHydrograph, no entry is added, but routing
            // still runs at the end.
            GlobalHydrograph swept = cbx.DataContext as GlobalHydrograph;
            bool IsNewInflowCheck = true;
            if (swept == null)
                IsNewInflowCheck = false;

            //check if the routed hydrograph is already added to prevent repeated clicking of the checkbox
            for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; i++)
            {
                // Skips adding when an entry with this checkbox's name already exists, so repeated
                // checking does not create duplicates.
                if(SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InflowHydrographName == (cbx.Content).ToString())
                {
                    IsNewInflowCheck = false;
                }
            }

            if (IsNewInflowCheck)
            {
                // Second duplicate test, by the bound hydrograph's name. On a match the handler
                // returns before ModPulsRouting, unlike the content-name match above, which still
                // reruns routing.
                for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; i++)
                {
                    OutletStructureClass.RoutedHydrograph previousrr = new OutletStructureClass.RoutedHydrograph();
                    previousrr = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i];
                    if (swept.HydrographName == previousrr.InflowHydrographName)
                    {
                        IsNewInflowCheck = false;
                        return;
                    }
                }

                // New entry named after its inflow. Example: inflow "100yr" gives routed name
                // "100yr-Routed". It starts with IsSaveChecked false.
                OutletStructureClass.RoutedHydrograph rr = new OutletStructureClass.RoutedHydrograph();
                rr.InflowHydrographName = swept.HydrographName;
                rr.RoutedHydrographName = swept.HydrographName + "-Routed";
                rr.IsSaveChecked = false;
                // Without global settings, a fresh entry with no starting elevation starts at the
                // structure's MinimumElevation.
                if(rr.StartingElevation == null || rr.StartingElevation == "")
                {
                    if (!SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ApplyGlobalSettings)
                    {
                        rr.StartingElevation = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation;
                    }
                }
                // -1 is stored as the entry's GlobalHydrographIndex here.
                rr.GlobalHydrographIndex = -1;
                // With global settings the entry takes every basin option from the structure. An
                // empty structure StartingElevation is first seeded from MinimumElevation, so the
                // copy below never passes on an empty value.
                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ApplyGlobalSettings)
                {
                    if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].StartingElevation == null || SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].StartingElevation == "")
                    {
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].StartingElevation = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation;
                        rr.StartingElevation = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation;
                    }
                    rr.BasinBypass = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinBypass;
                    rr.StartingElevation = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].StartingElevation;
                    rr.InfiltrationRate = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].InfiltrationRate;
                    rr.ConstantInflow = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ConstantInflow;
                    rr.BasinBypassIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinBypassIsChecked;
                    rr.InfiltrationRateIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].InfiltrationRateIsChecked;
                    rr.ConstantInflowIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ConstantInflowIsChecked;
                    rr.BasinDrawdownIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinDrawdownIsChecked;
                }
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Add(rr);
                
                // Setting ItemsSource to null and back makes the list re-read the collection and
                // show the new entry.
                lbHydrographsforRouting.ItemsSource = null;
                lbHydrographsforRouting.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs;

                // The bound hydrograph object is also kept in RoutingHydrographs, next to the
                // routed entry added above.
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingHydrographs.Add(swept);
            }

            // Routing reruns after any check that passed the guards, including one that matched an
            // existing entry by checkbox name.
            ModPulsRouting();
        }

        /// <summary>
        /// Removes the routed entry for an unchecked inflow hydrograph, adjusts the selection in
        /// RoutedHydrographs, then reruns routing. The guards match the checked handler, and
        /// checkboxes not bound to a GlobalHydrograph are ignored.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

            if (IsSwitchingItems) {
                return;
            }
            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ElevationDischargeTable == null)
            {
                return;
            }

            // The selection is captured before removal, so it can be compared with the position of
            // the removed entry.
            int index = this.RoutedHydrographs.SelectedIndex;
            int sweptindex = -1;
            CheckBox cbx = (sender as CheckBox);
            if (!(cbx.DataContext is GlobalHydrograph))
            {
                return;
            }

            // The hydrograph name is read from the checkbox's TextBlock content. sweptindex keeps
            // the position of the last entry removed, or stays -1 if none matched.
            for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; i++)
            {
                string prev = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InflowHydrographName;
                string curr = ((cbx.Content) as TextBlock).Text;
                if (prev == curr)
                {
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.RemoveAt(i);
                    sweptindex = i;
                    // Reset and rebind so the list shows the shortened collection.
                    lbHydrographsforRouting.ItemsSource = null;
                    lbHydrographsforRouting.ItemsSource = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs;
                }
            }
            // With more than one item in RoutedHydrographs, the selection moves only when the
            // removed entry was the selected one. Removing index 0 or 1 selects the first item,
            // and a higher index selects the one before it. Example: removing the selected entry
            // at 3 selects 2.
            if(RoutedHydrographs.Items.Count > 1)
            {
                if (index != sweptindex)
                {
                    if(RoutedHydrographs.Items.Count == 1)
                    {
                        RoutedHydrographs.SelectedIndex = 0;
                    }
                }
                else
                {
                    if(RoutedHydrographs.Items.Count== 1)
                    {
                        RoutedHydrographs.SelectedIndex = 0;

                    }
                    if(sweptindex == 1 || sweptindex == 0)
                    {
                        RoutedHydrographs.SelectedIndex = 0;

                    }
                    else
                    {
                        RoutedHydrographs.SelectedIndex = sweptindex - 1;
                    }
                }
                
            }
            else
            {
                // With one item or none in RoutedHydrographs, the remaining item, if any, is
                // removed from its Items.
                TabItem i = new TabItem();
                i.Content = null;
                i.Header = null;
                if (RoutedHydrographs.Items.Count > 0)
                {
                    RoutedHydrographs.Items.RemoveAt(0);
                }
            }
            // Routing reruns with the reduced set of hydrographs.
            ModPulsRouting();
        }

        /// <summary>
        /// Links the selected elevation-storage table to the selected structure. Both selections
        /// are required, and a table with no presentation data changes nothing.
        /// </summary>
        private void cbStorageElevation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (lbOutletStructures.SelectedIndex < 0)
            {
                return;
            }

            if (cbStorageElevation.SelectedIndex < 0)
            {
                return;
            }
            
            if (SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTablePresentation != null)
            {
                // Minimum and maximum elevations come from the first column of the table's first
                // and last rows, stored as text. Example: rows running from 100.0 to 108.5 give
                // "100.0" and "108.5". The table needs at least one row for Rows[0] to exist.
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MinimumElevation = SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTablePresentation.Rows[0][0].ToString();
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].MaximumElevation = SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTablePresentation.Rows[SQ2.UserProject.ListofElevationStorages[cbStorageElevation.SelectedIndex].ElevationStorageVolumeTablePresentation.Rows.Count-1][0].ToString();
                // Any routing interval entered earlier is replaced with "0.1" on every table
                // change.
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutingInterval = "0.1";
                // The rating curve is recomputed right away over the new elevation range.
                ComputeRatingCurve();
            }
        }
       
       
    }
}
