/*
 * Event handlers on the outlet-structure window that keep the Mod-Puls detention settings of each
 * routed hydrograph in step with the input controls and rerun routing. Selecting a routed
 * hydrograph rebinds the textboxes and checkboxes to that hydrograph object. When a bound value is
 * written back and the selected outlet structure applies global settings, the selected
 * hydrograph's values are copied to its sibling hydrographs before ModPulsRouting runs. Other
 * handlers unlink unsaved hydrographs from the project's global hydrograph list, or push the
 * control values into the structure and each of its hydrographs. Every handler indexes
 * ListofOutletStructures by lbOutletStructures.SelectedIndex, so an outlet structure must be
 * selected.
 */
using System.Security;
using System.Security.Permissions;

using System.Windows.Controls; //for using Textbox - StormQC
using System.Windows;

using Syncfusion.UI.Xaml.Grid;


namespace StormQ2_Dev2
{
    /// <summary>
    /// Interaction logic for OutletStructure.xaml
    /// </summary>
    public partial class OutletStructure : System.Windows.Window
    {
        #region Event Listeners for Mod-Puls DETENTION SETTINGS
        /// <summary>
        /// Sets the DataContext of the settings controls to the selected hydrograph of the selected
        /// outlet structure, so bindings in those controls read and write that hydrograph's
        /// properties directly. The list index and the RoutedHydrographs index are assumed to line
        /// up one to one.
        /// </summary>
        private void RoutedHydrographs_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Guards against the list having no item collection before Count is read below.
            if (null == RoutedHydrographs.Items)
            {
                return;
            }

            if (RoutedHydrographs.Items.Count > 0)
            {
                // SelectedIndex is -1 when the selection is cleared. In that case the controls
                // keep pointing at whichever hydrograph was bound before.
                if (RoutedHydrographs.SelectedIndex >= 0)
                {
                    tb_input_Infiltration.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    chkInfiltration.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    tb_input_ConstantInflow.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    tb_input_Bypass.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    chkInfiltration.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    chkConstantInflow.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    chkBasinBypass.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    chkBasinDrawDown.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                    tb_input_StartingElevation.DataContext = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex];
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        /// <summary>
        /// Runs after a binding pushes a control value into its source hydrograph. With global
        /// settings on, the eight settings of the selected hydrograph are copied to every other
        /// hydrograph of the structure in two loops, one for the indices below it and one for those
        /// above it, so the selected one is never written onto itself. For example, with 4
        /// hydrographs and index 1 selected, the first loop sets 0 and the second sets 2 and 3.
        /// </summary>
        private void Event_SourceUpdated_ModPuls(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // This if and the nested one carry no braces, so together they govern only the copy
            // block. ModPulsRouting below runs on every source update whatever their result.
            if (RoutedHydrographs.Items.Count > 0)
                if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ApplyGlobalSettings == true)
                {
                    // When SelectedIndex is -1 this loop does not run, and the guard below also
                    // skips the second loop, so nothing is copied.
                    for (int i = 0; i < RoutedHydrographs.SelectedIndex; i++)
                    {
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinBypass = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].BasinBypass;
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].StartingElevation = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].StartingElevation;
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InfiltrationRate = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].InfiltrationRate;
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].ConstantInflow = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].ConstantInflow;
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinDrawdownIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].BasinDrawdownIsChecked;
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InfiltrationRateIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].InfiltrationRateIsChecked;
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].ConstantInflowIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].ConstantInflowIsChecked;
                        SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinBypassIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].BasinBypassIsChecked;
                    }

                    // The selected index must be valid and must not be the last one. With Count 4
                    // and index 3 selected, 3 > 3 is false and there is nothing above to copy to.
                    if ((RoutedHydrographs.SelectedIndex >= 0) && (((SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count - 1)) > (RoutedHydrographs.SelectedIndex)))
                    {
                        for (int i = (RoutedHydrographs.SelectedIndex + 1); i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; i++)
                        {
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinBypass = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].BasinBypass;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].StartingElevation = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].StartingElevation;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InfiltrationRate = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].InfiltrationRate;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].ConstantInflow = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].ConstantInflow;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinDrawdownIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].BasinDrawdownIsChecked;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InfiltrationRateIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].InfiltrationRateIsChecked;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].ConstantInflowIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].ConstantInflowIsChecked;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinBypassIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[RoutedHydrographs.SelectedIndex].BasinBypassIsChecked;
                        }
                    }
                }

            // Routing is recomputed after every source update, including when global settings are
            // off or there are no hydrographs.
            ModPulsRouting();
        }
        /// <summary>
        /// Checking this box only triggers a new routing pass. The checkbox's state itself reaches
        /// the data through its binding.
        /// </summary>
        private void CheckBox_Checked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            ModPulsRouting();
        }
        /// <summary>
        /// Finds hydrographs whose IsSaveChecked is false but which still carry a
        /// GlobalHydrographIndex. It resets each one to -1 and removes the matching entry from the
        /// project's global hydrograph list.
        /// </summary>
        private void CheckBox_Unchecked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the last matching list position is kept. One call therefore removes at most one
            // global entry, even when several hydrographs have their index reset.
            int indexGlobalOutFromList = -1;
            for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; i++)
            {//if hydrograph not checked && has a global index, remove & reset index
                if ((!SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].IsSaveChecked) &&
                    (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].GlobalHydrographIndex >= 0))
                {
                    // The stored index is compared with each entry's GlobalIndex field rather than
                    // used as a list position.
                    for (int j = 0; j < SQ2.UserProject.ListofGlobalHydrographs.Count; j++)
                    {
                        if (SQ2.UserProject.ListofGlobalHydrographs[j].GlobalIndex == SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].GlobalHydrographIndex)
                        {
                            indexGlobalOutFromList = j;
                            SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].GlobalHydrographIndex = -1;
                        }
                    }
                }
            }
            // The removal happens after both loops so the global list is not changed while it is
            // being scanned. It is skipped when no match was found.
            if (indexGlobalOutFromList >= 0)
            {
                SQ2.UserProject.ListofGlobalHydrographs.RemoveAt(indexGlobalOutFromList);
            }
        }
        /// <summary>
        /// Checking this box reruns routing in the same way as CheckBox_Checked_1.
        /// </summary>
        private void CheckBox_Checked_2(object sender, System.Windows.RoutedEventArgs e)
        {
            ModPulsRouting();

        }
        /// <summary>
        /// Unchecking this box does nothing, so routing is not recomputed until another event
        /// triggers it.
        /// </summary>
        private void CheckBox_Unchecked_2(object sender, System.Windows.RoutedEventArgs e)
        { }

        #endregion


        /// <summary>
        /// Reads ApplyGlobalSettings after the click has updated it. If it is true, the current
        /// textbox text and checkbox states become the structure-level settings and are then
        /// written into each routed hydrograph. If it is false, the flag is simply stored as false
        /// and no hydrograph values change.
        /// </summary>
        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The true branch sets the flag it just tested, so the assignment on the next line
            // leaves its value unchanged.
            if (SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ApplyGlobalSettings == true)
            { //global settings = true
                //Change data values too
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ApplyGlobalSettings = true;
                // The Text values are copied as raw strings, with no parsing or validation before
                // they reach the structure and its hydrographs.
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinBypass = tb_input_Bypass.Text;
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].StartingElevation = tb_input_StartingElevation.Text;
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].InfiltrationRate = tb_input_Infiltration.Text;
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ConstantInflow = tb_input_ConstantInflow.Text;
                // Casting IsChecked to bool throws InvalidOperationException if a checkbox is in
                // the indeterminate null state.
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinBypassIsChecked = (bool)chkBasinBypass.IsChecked;
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].InfiltrationRateIsChecked = (bool)chkInfiltration.IsChecked;
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinDrawdownIsChecked = (bool)chkBasinDrawDown.IsChecked;
                SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ConstantInflowIsChecked = (bool)chkConstantInflow.IsChecked;
                // Unlike Event_SourceUpdated_ModPuls, this loop overwrites every hydrograph, the
                // selected one included. It copies from the structure-level fields just set, not
                // from the selected hydrograph. ModPulsRouting is not called here.
                for (int i = 0; i < SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs.Count; i++)
                {
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinBypass = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinBypass;
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].StartingElevation = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].StartingElevation;
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InfiltrationRate = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].InfiltrationRate;
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].ConstantInflow = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ConstantInflow;
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinBypassIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinBypassIsChecked;
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].InfiltrationRateIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].InfiltrationRateIsChecked;
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].BasinDrawdownIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].BasinDrawdownIsChecked;
                    SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].RoutedHydrographs[i].ConstantInflowIsChecked = SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ConstantInflowIsChecked;
                }
            }
            else
            { SQ2.UserProject.ListofOutletStructures[lbOutletStructures.SelectedIndex].ApplyGlobalSettings = false; }
        }
    }

}
