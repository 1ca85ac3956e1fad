/*
 * A WPF window for managing the project's energy balance designs: users add, copy, remove, reorder
 * and rename designs, and see an allowable release rate computed from a chosen pre- and
 * post-development hydrograph. The design list and both combos are bound to shared project
 * collections (ListofEnergyBalances and ListofGlobalHydrographs), and the selected indexes are
 * what tie them together. List selection, combo selection and binding updates all lead to Compute.
 * Compute needs a selected design, both hydrographs and a valid site area, then writes formatted
 * result strings back into the selected design. Collection edits also set the project's
 * ChangesMade flag.
 */
using StormQ2_Dev2.Utilities;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;


namespace StormQ2_Dev2
{
    public partial class EnergyBalance : System.Windows.Window
    {
        /// <summary>
        /// Binds the controls to the shared collections, then subscribes to list changes. Only
        /// designs added after this point get a PropertyChanged hook; designs already in the list
        /// when the window opens are not hooked.
        /// </summary>
        public EnergyBalance()
        {
            InitializeComponent();

            listvEnergyBalanceDesigns.ItemsSource = SQ2.UserProject.ListofEnergyBalances;
            comboPredevelopmentHydrographs.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            comboPostdevelopmentHydrographs.ItemsSource = SQ2.UserProject.ListofGlobalHydrographs;
            SQ2.UserProject.ListofEnergyBalances.CollectionChanged += this.OnCollectionChanged;
            // When the project already has designs, the first one is selected and its results are
            // computed so the window opens showing data.
            if (listvEnergyBalanceDesigns.Items.Count > 0)
            {
                listvEnergyBalanceDesigns.SelectedIndex = 0;
                Compute();
            }
        }
        /// <summary>
        /// Runs on every add, remove or move in ListofEnergyBalances. It marks the project as
        /// changed, hooks PropertyChanged on added designs and unhooks it from removed ones, so
        /// hooks stay paired with membership.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any collection change sets the flag, including reorders, which arrive as a removal
            // followed by an insertion.
            SQ2.UserProject.GHValue.ChangesMade = true;
            if (e.NewItems != null)
            {
                // The foreach casts each item to EnergyBalanceClass, so an item of another type
                // would throw InvalidCastException.
                foreach (EnergyBalanceClass item in e.NewItems)
                {
                    //Added item
                    item.PropertyChanged += this.MyType_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (EnergyBalanceClass item in e.OldItems)
                {
                    //Removed item
                    item.PropertyChanged -= this.MyType_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// The body is empty, so hooked property changes do nothing here. Results are recomputed by
        /// Event_SourceUpdated and the selection handlers instead.
        /// </summary>
        private void MyType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }        


        /// <summary>
        /// Creates a design named from the current count plus one. For example, with three designs
        /// the new one is "Energy Balance #4". Names can repeat after a deletion: if #1 of three is
        /// removed, the next design is named #3 again.
        /// </summary>
        private void buttonEnergyBalanceDesign_Click(object sender, RoutedEventArgs e)
        {
            EnergyBalanceClass energybalanceDesign = new EnergyBalanceClass();
            energybalanceDesign.EnergyBalanceName = (SQ2.UserProject.ListofEnergyBalances != null) ? "Energy Balance #" + (SQ2.UserProject.ListofEnergyBalances.Count + 1).ToString() : "Energy Balance #" + 1.ToString();
            SQ2.UserProject.ListofEnergyBalances.Add(energybalanceDesign);
            listvEnergyBalanceDesigns.ItemsSource = SQ2.UserProject.ListofEnergyBalances;
            // These are cleared before the new design is selected so it starts with no hydrograph
            // chosen. With the post-development combo at -1, Compute returns early. The list is
            // deselected first, so the combos' name bindings write no blanks into the old design.
            listvEnergyBalanceDesigns.SelectedIndex = -1;
            comboPostdevelopmentHydrographs.SelectedIndex = -1;
            comboPredevelopmentHydrographs.SelectedIndex = -1;
            // Selecting the new last item fires the list's selection handler. Compute then returns
            // at once because the post-development combo was just cleared.
            listvEnergyBalanceDesigns.SelectedIndex = SQ2.UserProject.ListofEnergyBalances.Count - 1;
        }

        /// <summary>
        /// The null check covers calls that arrive before the list field is assigned. An index of
        /// -1, which the add button sets on purpose, skips Compute.
        /// </summary>
        private void EnergyBalance_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listvEnergyBalanceDesigns != null)
            {
                if (listvEnergyBalanceDesigns.SelectedIndex < 0)
                {
                    return;
                }
                Compute();
            }
        }

        /// <summary>
        /// Whatever text the box holds, including an empty string, becomes the design's name with
        /// no checks.
        /// </summary>
        private void EditableText_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string NewName = tb.Text;
            // The design to rename is the TextBox's own data item, not the list's selected
            // index.
            ((EnergyBalanceClass)tb.DataContext).EnergyBalanceName = NewName;
        }

        /// <summary>
        /// The selected index is captured before the confirmation dialog, so the design removed is
        /// the one that was selected when the button was pressed.
        /// </summary>
        private void ButtonRemoveEnergyBalanceDesign_Click(object sender, RoutedEventArgs e)
        {
            int temp = listvEnergyBalanceDesigns.SelectedIndex;
            if (temp < 0)
            {
                return;
            }
            if (MessageBox.Show("Deletion cannot be undone. Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
            SQ2.UserProject.ListofEnergyBalances.Remove(SQ2.UserProject.ListofEnergyBalances[temp]);
            // After a removal the first design is selected and recomputed. For example, removing
            // index 2 of three designs leaves two and selects index 0. When the list becomes
            // empty, nothing is selected and no results are touched.
            if (listvEnergyBalanceDesigns.Items.Count > 0)
            {
                listvEnergyBalanceDesigns.SelectedIndex = 0;
                Compute();
            }
        }

        /// <summary>
        /// Copy() duplicates the selected design and "-Copy" is appended to its name, so "Energy
        /// Balance #2" becomes "Energy Balance #2-Copy". Selecting the copy by reference fires the
        /// selection handler, so Compute runs on the copy with the combos' current choices.
        /// </summary>
        private void btnCopy_Button_Click(object sender, RoutedEventArgs e)
        {

            if (listvEnergyBalanceDesigns.SelectedIndex >= 0)
            {
                EnergyBalanceClass energyDesign = SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].Copy();
                energyDesign.EnergyBalanceName += "-Copy";
                SQ2.UserProject.ListofEnergyBalances.Add(energyDesign);
                listvEnergyBalanceDesigns.SelectedItem = energyDesign;
            }
        }

        #region ValueChanged
        private void Event_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// text is the newly typed chunk and totaltext is the control's current contents.
        /// </summary>
        private static bool IsTextAllowed(string text, string totaltext)
        {
            // One '.' in the current text splits it into exactly two parts. For example, "12.5"
            // splits into "12" and "5", so another "." is refused and at most one decimal point
            // can be typed.
            if (totaltext.Split('.').Length == 2)
            {
                if (text == ".")
                {
                    return false;
                }
            }
            // Any character other than a digit or '.' fails, so signs, spaces and exponent letters
            // such as "-" or "e" are refused.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9.]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }
        /// <summary>
        /// Reads the current Text of a ComboBox or TextBox through reflection on the sender's
        /// runtime type. Other senders are checked against an empty current text, so only the
        /// character rule applies to them.
        /// </summary>
        private void PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string currenttext = "";
            if (sender is System.Windows.Controls.ComboBox || sender is System.Windows.Controls.TextBox)
            {
                System.Type th = System.Type.GetType(sender.GetType().AssemblyQualifiedName, false, true);

                System.Reflection.PropertyInfo registeredPi = th.GetProperty("Text");

                object objectSource2 = registeredPi.GetValue(sender, null);
                if (objectSource2 != null)
                {
                    currenttext = objectSource2.ToString();
                }
            }
            // Setting Handled to true stops the typed text from reaching the control.
            e.Handled = !IsTextAllowed(e.Text, currenttext); //if disallowed, cancel
        }

        #endregion
        /// <summary>
        /// Called when a binding writes a control's value back to its source. It marks the project
        /// as changed and recomputes, so edited inputs such as site area update the results at
        /// once.
        /// </summary>
        private void Event_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SQ2.UserProject.GHValue.ChangesMade = true;
            Compute();
        }
        /// <summary>
        /// Clears Bad Data
        /// </summary>
        private void BadData()
        {
            // With no design selected there is nothing to clear. Otherwise the six computed fields
            // of the selected design are set to null, while the inputs and hydrograph names stay.
            if (listvEnergyBalanceDesigns.SelectedIndex < 0)
            {
                return;
            }
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].AllowableReleaseRate = null;
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].IFFactor = null;
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PredevelopmentPeak = null;
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PredevelopmentVolume = null;
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PostdevelopmentPeak = null;
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PostdevelopmentVolume = null;
        }

        /// <summary>
        /// Checks run in a fixed order. If no post-development hydrograph is chosen, it returns
        /// without clearing, so the selected design keeps any earlier results. If no design or no
        /// pre-development hydrograph is selected, or the site area is invalid, BadData clears the
        /// results.
        /// </summary>
        public void Compute()
        {
            if(comboPostdevelopmentHydrographs.SelectedIndex < 0)
            {
                return;
            }
            if(listvEnergyBalanceDesigns.SelectedIndex < 0)
            {
                BadData();
                return;
            }
            if(comboPredevelopmentHydrographs.SelectedIndex < 0)
            {
                BadData();
                return;
            }
            // Validates site area against the NRCSDAMinMax range. IsValid also restyles
            // grpEnergyBalanceInput: a red error header when out of range, the normal "Input Data"
            // header when in range.
            if (!IsValid(SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].SiteArea, grpEnergyBalanceInput,
                    "Input Data", "Site Area", StormQ2_Dev2.Utilities.Globals.NRCSDAMinMax.Min,
                    StormQ2_Dev2.Utilities.Globals.NRCSDAMinMax.Max))
            {
                BadData();
                return;
            }
            double improvementfactor = 0;
            double allowedrelease = 0;
            // Conversion here follows validation, so SiteArea is known to parse. A site area of
            // exactly 1 still takes the 0.9 factor, and anything above 1 takes 0.8.
            if (Convert.ToDouble(SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].SiteArea) <= 1)
            {
                improvementfactor = 0.9;
            }
            else
            {
                improvementfactor = 0.8;
            }
            // The combos' SelectedIndex values index ListofGlobalHydrographs directly, which holds
            // because the constructor binds both combos to that same list. Worked example: pre
            // peak 2.0, pre volume 1000, post volume 1250, area 0.5 gives 2.0 × 0.8 × 0.9 = 1.44,
            // stored as "1.440". A zero post volume gives infinity or NaN in double arithmetic
            // rather than an exception.
            allowedrelease = SQ2.UserProject.ListofGlobalHydrographs[comboPredevelopmentHydrographs.SelectedIndex].Peak
                * (SQ2.UserProject.ListofGlobalHydrographs[comboPredevelopmentHydrographs.SelectedIndex].Volume
                / SQ2.UserProject.ListofGlobalHydrographs[comboPostdevelopmentHydrographs.SelectedIndex].Volume) * improvementfactor;
            // Results are stored as strings, the rate with three decimals and the factor with one,
            // for example "1.440" and "0.9".
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].AllowableReleaseRate = allowedrelease.ToString("0.000");
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].IFFactor = improvementfactor.ToString("0.0");
            
            // The combo Text bindings already write the chosen hydrograph names; these assignments
            // store them again with the results.
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PredevelopmentHydrograph = comboPredevelopmentHydrographs.Text;
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PostdevelopmentHydrograph = comboPostdevelopmentHydrographs.Text;
            // The peaks and volumes of both hydrographs are copied into the design as
            // three-decimal strings, so the design shows the values its result was based on.
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PredevelopmentPeak = SQ2.UserProject.ListofGlobalHydrographs[comboPredevelopmentHydrographs.SelectedIndex].Peak.ToString("0.000");
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PredevelopmentVolume = SQ2.UserProject.ListofGlobalHydrographs[comboPredevelopmentHydrographs.SelectedIndex].Volume.ToString("0.000");
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PostdevelopmentPeak = SQ2.UserProject.ListofGlobalHydrographs[comboPostdevelopmentHydrographs.SelectedIndex].Peak.ToString("0.000");
            SQ2.UserProject.ListofEnergyBalances[listvEnergyBalanceDesigns.SelectedIndex].PostdevelopmentVolume = SQ2.UserProject.ListofGlobalHydrographs[comboPostdevelopmentHydrographs.SelectedIndex].Volume.ToString("0.000");
        }

        /// <summary>
        /// Each combo change recomputes. Until both combos have a selection, Compute either returns
        /// early or clears the results.
        /// </summary>
        private void comboPredevelopmentHydrographs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Compute();
        }

        private void comboPostdevelopmentHydrographs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Compute();
        }

        /// <summary>
        /// Moving up is a RemoveAt followed by an Insert one place earlier, which raises two
        /// collection events. The first item cannot move up. The list loses its selection while the
        /// item is out, so the index is set again afterwards, which fires the selection handler and
        /// Compute.
        /// </summary>
        private void Move_Up_Button_Click(object sender, RoutedEventArgs e)
        {
            int temp = listvEnergyBalanceDesigns.SelectedIndex;
            if (temp > 0)
            {
                EnergyBalanceClass itemEnergyBalanceDesigns = SQ2.UserProject.ListofEnergyBalances[temp];
                SQ2.UserProject.ListofEnergyBalances.RemoveAt(temp);
                SQ2.UserProject.ListofEnergyBalances.Insert(temp - 1, itemEnergyBalanceDesigns);
                listvEnergyBalanceDesigns.SelectedIndex = temp - 1;
            }
        }

        private void Move_Down_Button_Click(object sender, RoutedEventArgs e)
        {
            int temp = listvEnergyBalanceDesigns.SelectedIndex;
            // The last item cannot move down. For example, with three designs and index 2, 3 < 3
            // fails and nothing changes.
            if (temp >= 0 && (temp + 1) < SQ2.UserProject.ListofEnergyBalances.Count)
            {
                EnergyBalanceClass itemEnergyBalanceDesigns = SQ2.UserProject.ListofEnergyBalances[temp];
                SQ2.UserProject.ListofEnergyBalances.RemoveAt(temp);
                SQ2.UserProject.ListofEnergyBalances.Insert(temp + 1, itemEnergyBalanceDesigns);
                listvEnergyBalanceDesigns.SelectedIndex = temp + 1;
            }
        }

        /// <summary>
        /// Checks a numeric value to see if it is within a valid range
        /// </summary>
        /// <param name="Expression">1st piece of equation by user</param>
        /// <param name="groupBox">The GroupBox the textbox is within</param>
        /// <param name="normalTextString">Header text shown when the value is valid</param>
        /// <param name="caption">The name of the element</param>
        /// <param name="min">Minimum value allowable</param>
        /// <param name="max">Maximum value allowable</param>
        public static bool IsValid(Object Expression, GroupBox groupBox, string normalTextString, string caption, double min, double max)
        {
            // Numeric types, including Boolean (true as 1, false as 0), are compared against an
            // inclusive range. Strings are parsed first. Out of range, the group box gets a red
            // error label and a thicker red border; in range, it gets the normal header and its
            // usual border. Null, DateTime, other types and unparsable strings return false
            // without changing the group box.
            System.Windows.Controls.Label error = new System.Windows.Controls.Label();

            if (Expression == null || Expression is DateTime)
            {
                return false;
            }

            // Test for type of variable.
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            {
                if (Convert.ToDouble(Expression) < min || Convert.ToDouble(Expression) > max)
                {
                    error.Content = "Error : " + min.ToString("N2") + " < " + caption + " <= " + max.ToString("N2");
                    error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                    groupBox.Header = error;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                    return false;
                }
                else
                {
                    double doubleout = double.Parse(Expression.ToString());
                    //success
                    error.Content = normalTextString;
                    error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Black;
                    groupBox.Header = error;
                    groupBox.BorderThickness = new Thickness(1);
                    // The normal border brush is built from a hex color string.
                    groupBox.BorderBrush = (System.Windows.Media.Brush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
                    return true;
                }
            }
            else
            {
                try
                {
                    double dOutput = 0;
                    if (Expression is string)
                    {
                        // double.Parse uses the current culture. Empty or non-numeric text such as
                        // "abc" throws, the catch below absorbs the exception, and the method
                        // returns false with the header left as it was.
                        dOutput = double.Parse(Expression as string);
                        if (dOutput < min || dOutput > max)
                        {
                            error.Content = "Error : " + min.ToString("N2") + " < " + caption + " <= " + max.ToString("N2");
                            error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            groupBox.Header = error;
                            groupBox.BorderThickness = new Thickness(2);
                            groupBox.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            return false;
                        }
                        else
                        {
                            double doubleout = double.Parse(Expression.ToString());
                            //success
                            error.Content = normalTextString;
                            error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Black;
                            groupBox.Header = error;
                            groupBox.BorderThickness = new Thickness(1);
                            groupBox.BorderBrush = (System.Windows.Media.Brush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
                            return true;
                        }
                    }
                }
                catch
                { }
            }
            return false;
        }

        /// <summary>
        /// Checks a numeric value to see if it is within a valid range
        /// </summary>
        /// <param name="Expression">1st piece of equation by user</param>
        /// <param name="groupBox">The GroupBox the textbox is within</param>
        /// <param name="normalTextString">Header text shown when the value is valid</param>
        /// <param name="caption">The name of the element</param>
        /// <param name="min">Minimum value allowable</param>
        public static bool IsValid(Object Expression, GroupBox groupBox, string normalTextString, string caption, double min)
        {
            // Applies only a lower bound, and the comparison is strict: with min 0, "0" fails and
            // "0.01" passes. Unlike the ranged overload, values that are neither numeric nor
            // strings are also accepted when their ToString() parses as a double.
            System.Windows.Controls.Label error = new System.Windows.Controls.Label();

            if (Expression == null || Expression is DateTime)
            {
                return false;
            }

            // Test for type of variable.
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            {
                if (Convert.ToDouble(Expression) <= min)
                {
                    error.Content = "Error : " + min.ToString("N2") + " < " + caption;
                    error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                    groupBox.Header = error;
                    groupBox.BorderThickness = new Thickness(2);
                    groupBox.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                    return false;
                }
                else
                {
                    double doubleout = double.Parse(Expression.ToString());
                    //success
                    error.Content = normalTextString;
                    error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Black;
                    groupBox.Header = error;
                    groupBox.BorderThickness = new Thickness(1);
                    groupBox.BorderBrush = (System.Windows.Media.Brush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
                    return true;
                }
            }
            else
            {
                try
                {
                    if (Expression is string)
                    {
                        if (double.Parse(Expression as string) <= min)
                        {
                            error.Content = "Error : " + min.ToString("N2") + " < " + caption;
                            error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            groupBox.Header = error;
                            groupBox.BorderThickness = new Thickness(2);
                            groupBox.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            return false;
                        }
                        else
                        {
                            double doubleout = double.Parse(Expression.ToString());
                            //success
                            error.Content = normalTextString;
                            error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Black;
                            groupBox.Header = error;
                            groupBox.BorderThickness = new Thickness(1);
                            groupBox.BorderBrush = (System.Windows.Media.Brush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));

                        }
                    }
                    else
                    {
                        // Values that are neither numeric nor strings reach this branch, and a
                        // value whose text does not parse throws into the catch and returns false.
                        double doubleout = double.Parse(Expression.ToString());
                        //success
                        error.Content = normalTextString;
                        error.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Black;
                        groupBox.Header = error;
                        groupBox.BorderThickness = new Thickness(1);
                        groupBox.BorderBrush = (System.Windows.Media.Brush)(new BrushConverter().ConvertFrom("#FFD5DFE5"));
                    }
                    return true;
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Checks only that the value is numeric or parses as a double, and touches no controls.
        /// Booleans pass, "3.5" passes, and "" or DateTime values fail.
        /// </summary>
        public static bool IsValid(Object Expression)
        {

            if (Expression == null || Expression is DateTime)
            {
                return false;
            }

            // Test for type of variable.
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
            {
                return true;
            }
            else
            {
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
                    //success
                    return true;
                }
                catch { }
            }
            return false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Activates the owner window as this one closes, so focus goes back to the window that
            // opened it.
            var ownerWindow = (Window)sender;
            if (ownerWindow.Owner != null)
            {
                ownerWindow.Owner.Activate();
            }
        }
    }
}
